using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>A day at the forge: launch, merge, cast, forge and sell; the customers, bosses, turns and weather.</summary>
public class ForgeTests : GameTest
{
	// A player past the tutorial (fusion learnt if pFusion), on the board of his day: day 1 holds the squire, who
	// asks for a copper sword, and a guard.
	// pForcedDay: the customers of a day started through the session's own call.
	void play(bool pFusion = true, int pLevel = 1, string pSavedDay = null, short[] pForcedDay = null)
	{
		if (pFusion) Blacksmith.Instance.addSkillLevel(0, 1);
		while (Blacksmith.Instance.getLevel() < pLevel) Blacksmith.Instance.levelUp();
		Blacksmith.Instance.HasReceiveEarlyAdopter = Blacksmith.Instance.hasSeenShop = true;
		startAfterTutorial();
		if (pForcedDay != null) game.session.startNewSession(pForcedDay[0], pForcedDay.Skip(1).ToArray());
		if (pSavedDay != null)
		{
			// A saved game whose day holds these customers, as the start command continues it.
			PlayerInfo.Instance.setSession(pSavedDay);
			PlayerInfo.Instance.setGameData("{\"mineralsGun\":[1,1,1,1,1],\"molds\":[0,1,2],\"life\":2}");
			Application.LoadLevel("GameScene");
			Player.Wait(4f);
		}
		Player.Click("village/btPlay");
		Player.Wait(3f);
	}

	static Slot slot(int i) { return game.board.getSlot((short)i); }
	static Npc npc(int id) { return Player.Find("bgTop/npc" + id + "(Clone)").GetComponent<Npc>(); }
	static string score { get { return text("gameView(Clone)/scoreValue"); } }

	// A tap, and the half second a player gives the screen to answer (popups open with a tween).
	static void tap(string path) { Player.Click(path); Player.Wait(0.5f); }

	static void launch(params int[] slots)
	{
		foreach (int s in slots) { Player.Click("slot(Clone)#" + s); Player.Wait(0.5f); }
	}

	// Two minerals side by side, then the front mould dragged next to them.
	static void cast(int mould, int a, int b)
	{
		launch(a, b);
		Player.Drag("slotMolds", "slot(Clone)#" + mould);
		Player.Wait(1f);
	}

	// Moulds as they come at 25 and 27, then 26: the weapon lands on 26. For a sword (two blades, a handle)
	// the other moulds are parked apart, at 0, 3 and 12.
	static Weapon forge(bool pSword)
	{
		int[][] parts = { new[] { 25, 19, 20 }, new[] { 27, 21, 22 }, new[] { 26, 20, 21 } };
		int[][] parked = { new[] { 0, 1, 2 }, new[] { 3, 4, 5 }, new[] { 12, 13, 14 } };
		int[] wanted = { 2, 1, 0 };
		int next = 0, park = 0;
		while (next < 3)
		{
			short type = game.board.slotMolds.getCurrentMold().getType();
			bool part = !pSword || (type < 2 && wanted[type] > 0);
			if (pSword && part) wanted[type]--;
			int[] at = part ? parts[next++] : parked[park++];
			cast(at[0], at[1], at[2]);
		}
		Player.Wait(3f);
		return slot(26).getWeapon();
	}

	static string weaponPath(Weapon w) { return "slot(Clone)/" + w.name; }

	[Fact]
	public void TappedSlotsReceiveTheGunsMineralsAndThreeInARowMerge()
	{
		play();
		launch(14, 15);
		Assert.Equal(1, slot(14).getMineralNature());
		Assert.Equal(1, slot(15).getMineralNature());
		Assert.Equal(2, game.session.getNbTurn());
		Assert.Equal(5, game.board.mineralGun.mineralsQueue.Count(m => m != null && m.getNature() == 1));

		launch(16);
		Assert.Equal(2, slot(16).getMineralNature());
		Assert.True(slot(14).isEmpty() && slot(15).isEmpty());
		Assert.Equal("2", score);
	}

	[Fact]
	public void ASwordForgedFromThreeMouldsSellsToTheSquireWhoOrderedIt()
	{
		play();
		Weapon sword = forge(true);
		Assert.Equal((short)Constants.WEAPON_ID.Sword, sword.getType());
		Assert.True(slot(25).isBurnt() && slot(26).isBurnt() && slot(27).isBurnt());
		int before = int.Parse(score);

		tap(weaponPath(sword));
		Assert.Equal("Sword", text("popupWeapon(Clone)/weaponTypeName"));
		Assert.Contains("popupWeapon(Clone)/weaponName: ", Player.Show());   // its name is drawn in its quality's colour
		tap("popupWeapon(Clone)/btClose");

		Player.Drag(weaponPath(sword), "bgTop/npc2(Clone)");
		Player.Wait(3f);
		Assert.Equal("4", text("gameView(Clone)/goldValue"));
		Assert.Equal(4, Blacksmith.Instance.getGold());
		Assert.Equal(before + 40, int.Parse(score));
		Assert.Equal(1, game.session.getListOfFinishNpc()[2]);
		Assert.True(slot(26).isEmpty());
	}

	// Filled blade moulds above (8), left (13), right (15) and on both upper diagonals (7, 9) of 14, two
	// minerals below it (20, 26): the mould cast at 14 makes seven weapons that share six slots; the
	// last weapon and the bonus mineral take other empty slots.
	[Fact]
	public void AMouldAmongFiveFilledOnesMakesSevenWeaponsThatAllFindASlot()
	{
		play();
		foreach (int at in new[] { 7, 8, 9, 13, 15 })
		{
			Molt part = Object.Instantiate(game.board.slotMolds.moldPrefab);
			part.setType(0);
			part.setNature(1);
			slot(at).addElementDirect(part.transform);
		}
		launch(20, 26);
		game.board.slotMolds.getCurrentMold().setType(0);
		Player.Drag("slotMolds", "slot(Clone)#14");
		Player.Wait(12f);
		Assert.Equal(7, game.board.nbWeaponOnBoard());
		Assert.Equal(1, game.board.nbMineralOnBoard());
	}

	// Two magic slots to place on a board with one free slot: the next day starts with that slot magic.
	[Fact(Timeout = 30000)]
	public async System.Threading.Tasks.Task MagicSlotsOnANearlyFullBoardTakeWhatIsFree()
	{
		await System.Threading.Tasks.Task.Run(() =>
		{
			play(false);
			Blacksmith.Instance.addSkillLevel(2, 2);
			launch(Enumerable.Range(0, 29).ToArray());
			game.displayRecap(0f);
			Player.Wait(10f);
			Player.Click("recap(Clone)/btNext");
			Player.Wait(5f);
			Assert.Contains("Day 2", text("village/dayValue"));
			Assert.Equal(new[] { 29 }, Enumerable.Range(0, 30).Where(i => slot(i).isMagic()));
		});
	}

	[Fact]
	public void TheSquireRefusesAnAxeThatAGuardTakes()
	{
		play();
		Weapon axe = forge(false);
		Assert.Equal((short)Constants.WEAPON_ID.Axe, axe.getType());
		int guard = game.session.getListOfWaitingAndCurrentNpc().First(id => id < 2);

		Player.Drag(weaponPath(axe), "bgTop/npc2(Clone)");
		Assert.Equal("That is not what I ordered!", text("npc2(Clone)/bubblePrefab(Clone)"));
		Player.Wait(1f);
		Assert.Same(axe, slot(26).getWeapon());
		Assert.Equal(0, Blacksmith.Instance.getGold());

		Player.Drag(weaponPath(axe), "bgTop/npc" + guard + "(Clone)");
		Player.Wait(3f);
		Assert.Equal(5, Blacksmith.Instance.getGold());
		Assert.Equal(new short[] { 2 }, game.session.getListOfWaitingAndCurrentNpc());
	}

	[Fact]
	public void TappingACustomerShowsHisOrderAndNoThanksSendsHimAway()
	{
		play();
		tap("bgTop/npc2(Clone)");
		Assert.Equal("Pip the Squire", text("popupBubbleWeapon(Clone)/npcName"));
		tap("popupBubbleWeapon(Clone)/btNoThanks");
		Player.Wait(3f);
		Assert.Equal(0, game.session.getListOfFinishNpc()[2]);
		Assert.DoesNotContain((short)2, game.session.getListOfWaitingAndCurrentNpc());
	}

	[Fact]
	public void AHeavyMineralIsHeldNotTapped()
	{
		play();
		game.board.mineralGun.init(new[] { 2, 1, 1, 1, 1 });
		Player.Click("slot(Clone)#14");
		Player.Wait(0.5f);
		Assert.True(slot(14).isEmpty());
		Assert.Equal("Hold to launch heavy minerals!", text("holdMessage/message"));

		Player.Hold("slot(Clone)#14", 0.5f);
		Player.Wait(0.5f);
		Assert.Equal(2, slot(14).getMineralNature());
		Assert.Equal(1, game.session.getNbTurn());
	}

	[Fact]
	public void AMouldWithNoPairOfMineralsGoesBack()
	{
		play();
		launch(14);
		Molt front = game.board.slotMolds.getCurrentMold();
		Player.Drag("slotMolds", "slot(Clone)#15");
		Player.Wait(1f);
		Assert.True(slot(15).isEmpty());
		Assert.Same(front, game.board.slotMolds.getCurrentMold());
		Assert.Equal(1, game.session.getNbTurn());
	}

	[Fact]
	public void AFullBoardEndsTheGame()
	{
		play(false);
		launch(Enumerable.Range(0, 30).ToArray());
		Player.Wait(1f);
		Assert.True(game.gameIsOver());
		Assert.Equal("Game over", text("textMessage/message"));
	}

	[Fact]
	public void TheChestTakesInventoryItemsOntoASlotOrACustomer()
	{
		play(true, 3);
		game.getInventory().addQte(16, 1);
		launch(1, 2);
		tap("board/btInventory");
		tap("inventorySlot(Clone)/mold(Clone)#0");
		Assert.Equal("Blade mold", text("popupItem(Clone)/title"));
		tap("popupItem(Clone)/btUse");
		Player.Wait(1.5f);

		Player.Drag("board/btInventory", "slot(Clone)#7");
		Player.Wait(1f);
		Assert.Equal(1, slot(7).getMolt().getNature());
		Assert.True(slot(1).isEmpty() && slot(2).isEmpty());
		Assert.Null(game.board.btInventory.getItem());
		Assert.Equal(2, game.getInventory().getItemQte(6));

		// Stone 16 given to a customer: he waits 50 turns more (less the turn it takes).
		int turns = npc(2).getNbTurn();
		tap("board/btInventory");
		tap("inventorySlot(Clone)/stone(Clone)");
		tap("popupItem(Clone)/btUse");
		Player.Wait(1.5f);
		Player.Drag("board/btInventory", "bgTop/npc2(Clone)");
		Player.Wait(1f);
		Assert.Equal(turns + 49, npc(2).getNbTurn());
		Assert.Equal(0, game.getInventory().getItemQte(16));
	}

	[Fact]
	public void AHeroWhoWaitsTooLongCostsALife()
	{
		play();
		npc(2).setNbTurn(1);
		launch(0);
		Player.Wait(1f);
		Assert.Equal(1, game.getNbLife());
		Assert.Equal(0, game.session.getListOfFinishNpc()[2]);
	}

	[Fact]
	public void TheHobbitEatsTheSausagesOfBurningSlots()
	{
		play(true, 1, "{\"id\":\"5\",\"NpcsDisplayed\":[{\"id\":\"6\",\"pos\":\"0\",\"nbTurn\":\"-1\",\"sQte\":\"1\"}]}");
		forge(false);
		Sausage sausage = slot(25).getElement().GetComponent<Sausage>();
		BubbleWeapon wants = npc(6).getBubbleWeapon();
		Player.Wait(1f);   // cooked

		Player.Drag("slot(Clone)/" + sausage.name, "bgTop/npc6(Clone)");
		Player.Wait(3f);
		Assert.Equal(0, wants.getQte());
		Assert.Equal(1, game.session.getListOfFinishNpc()[6]);
	}

	[Fact]
	public void TheAdventurerTakesAnyWeaponForHisQuest()
	{
		play(true, 1, null, new short[] { 6, 23 });
		Weapon axe = forge(false);
		short stat = npc(23).getAdventurerStat();
		Player.Drag(weaponPath(axe), "bgTop/npc23(Clone)");
		Player.Wait(2f);
		Assert.Equal(Blacksmith.Instance.getGoldWithModificator(axe.getPrice()), Blacksmith.Instance.getGold());
		Player.Wait(8f);
		Assert.Equal(Weapon.getWeaponStatName(stat), text("recapAdventurer(Clone)/statName"));
	}

	[Fact]
	public void TheDragonBurnsAColumnOnHisCountdown()
	{
		play(false, 1, null, new short[] { 20, 20 });
		Npc dragon = npc(20);
		// He breathes fire when his waiting turns reach 2 modulo 20: within twenty launches.
		for (int s = 0; dragon.getNbTurn() % 20 != 2; s++) launch(s);
		Player.Wait(1f);
		Assert.Contains(Enumerable.Range(0, 6), c => Enumerable.Range(0, 5).All(r => slot(r * 6 + c).isBurnt()));
	}

	[Fact]
	public void WinterWeatherFreezesASlot()
	{
		// Day 31 is in winter (season 4); on a weather day a slot freezes on turn 1, then every 20 turns.
		for (int d = 0; d < 30; d++) Blacksmith.Instance.addOneDayFromBeginning();
		play(true, 1, "{\"id\":\"31\",\"weather\":\"true\",\"NpcsDisplayed\":[{\"id\":\"0\",\"pos\":\"0\"}]}");
		launch(0, 1);
		Assert.Equal(1, Enumerable.Range(0, 30).Count(i => slot(i).isFrozen()));
	}
}
