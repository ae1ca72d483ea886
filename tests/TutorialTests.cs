using UnityEngine;
using Xunit;

/// <summary>The tutorial a new game starts with, up to the real day 1; the unlock notices that follow it.</summary>
public class TutorialTests : GameTest
{
	const string TIP = "popupTutoEvent(Clone)/btClose";
	static Blacksmith smith { get { return Blacksmith.Instance; } }
	static Slot slot(int i) { return game.board.getSlot((short)i); }
	static string step { get { return text("popupTutoPrefab(Clone)/description"); } }

	static void tap(string path, float wait = 1f) { Player.Click(path); Player.Wait(wait); }
	static void fire(params int[] slots) { foreach (int s in slots) tap("slot(Clone)#" + s); }

	// The front mould dragged onto a slot, once the minerals it takes are fired beside it.
	static void mould(int at, params int[] minerals)
	{
		fire(minerals);
		Player.Drag("slotMolds", "slot(Clone)#" + at);
		Player.Wait(2f);
	}

	static void sell(int at, string npc)
	{
		Player.Drag("slot(Clone)/" + slot(at).getWeapon().name, "bgTop/" + npc + "(Clone)");
		Player.Wait(2f);
	}

	static void nextDay() { Player.Wait(6f); tap("recap(Clone)/btNext", 4f); }

	// Day 1 up to step 5, as the hints lead: the welcome read, two minerals, the first mould, two more minerals.
	static void toStep5()
	{
		Player.Wait(4f);
		Assert.Contains("Tap Play", text("popupTutoEvent(Clone)/description"));
		tap(TIP);
		tap("village/btPlay", 8f);
		Assert.Contains("glowing slots", step);
		fire(14, 15);
		Player.Wait(6f);
		tap(TIP);
		mould(9);
		fire(14, 16);
		Assert.Equal("Place the next mold between them.", step);
	}

	// The rest of day 1: the sword looked at and sold to the first guard, a weapon of one's own for the second.
	static void endOfDay1()
	{
		mould(15);
		fire(7, 13);
		mould(8);
		tap("slot(Clone)/" + slot(8).getWeapon().name);
		tap("popupWeapon(Clone)/btClose", 6f);
		tap(TIP);
		sell(8, "npc0");
		Assert.StartsWith("Another customer", step);
		mould(18, 24, 25); mould(19, 25, 26); mould(20, 26, 27);
		Player.Wait(3f);
		sell(20, "npc1");
		Assert.Equal("Well done! That is all for today.", step);
		Player.Wait(10f);
		Assert.StartsWith("Guard", text("recap(Clone)/npcRecap(Clone)/npcName#0"));
		Assert.StartsWith("Guard", text("recap(Clone)/npcRecap(Clone)/npcName#1"));
	}

	// Day 2: the squire's order, a sword of two blades and a handle cast side by side at 0, 1 and 2, the other
	// moulds parked apart at 29 and 27.
	static void day2()
	{
		tap("village/btPlay", 10f);
		tap("bgTop/npc2(Clone)");
		Assert.Equal("Sword", text("popupBubbleWeapon(Clone)/weaponName"));
		tap("bgTop/npc2(Clone)");
		int[][] site = { new[] { 0, 6, 7 }, new[] { 1, 7, 8 }, new[] { 2, 7, 8 } }, park = { new[] { 29, 22, 23 }, new[] { 27, 28, 22 } };
		int[] wanted = { 2, 1 };
		int next = 0, parked = 0;
		while (next < 3)
		{
			short type = game.board.slotMolds.getCurrentMold().getType();
			bool fits = wanted[type] > 0;
			int[] at = fits ? site[next++] : park[parked++];
			if (fits) wanted[type]--;
			mould(at[0], at[1], at[2]);
		}
		Player.Wait(3f);
		sell(2, "npc2");
		Assert.StartsWith("Well done! Heroes pay well", step);
		Player.Wait(8f);
		Assert.Equal("Pip the Squire", text("recap(Clone)/npcRecap(Clone)/npcName"));
		Assert.Equal("2", text("recap(Clone)/xpGauge/levelValue"));
	}

	[Fact]
	public void TheTutorialLeadsToTheRealDay1WhichTheNextStartContinues()
	{
		toStep5();
		endOfDay1();
		nextDay();
		Assert.Equal("Year 1, Spring, Day 2", text("village/dayValue"));
		day2();
		nextDay();

		// Day 3: the board waits until the skill gem is spent on mineral fusion at the academy.
		tap("village/btPlay", 5f);
		Assert.Contains("academy", step);
		tap("gameView(Clone)/board/btBack", 4f);
		tap("village/btAcademy", 2f);
		tap("academy(Clone)/skillViewPrefab(Clone)#0");
		tap("popupSkill(Clone)/btBuy");
		tap("academy(Clone)/btBack", 2f);
		tap("village/btPlay", 6f);
		Assert.StartsWith("Put three minerals", step);
		tap(TIP);
		fire(16, 17);                  // with the mineral left at 15 since day 1: three merge into iron at 17
		Player.Wait(2f);
		tap(TIP);
		Assert.StartsWith("Fill a mold with iron", step);
		fire(9, 10, 11);               // three more merge at 11, beside 17
		mould(5);
		Assert.Equal(2, slot(5).getMolt().getNature());
		Assert.False(smith.HasDoneTuto);
		Player.Wait(10f);

		Assert.True(smith.HasDoneTuto);
		string board = Player.Show();
		foreach (string npc in new[] { "npc0", "npc1", "npc2" }) Assert.Contains("click: gameView(Clone)/bgTop/" + npc + "(Clone)", board);
		Assert.DoesNotContain("popupTutoPrefab", board);
		tap("gameView(Clone)/board/btBack", 4f);
		Assert.Equal("Year 1, Spring, Day 1", text("village/dayValue"));

		string shown = play("wait 4\nshow\nclick village/btPlay\nwait 4\nshow");
		Assert.Contains("village/dayValue: Year 1, Spring, Day 1", shown);
		Assert.Contains("village/levelValue: 2", shown);
		Assert.DoesNotContain("Tap Play", shown);
		Assert.Contains("click: gameView(Clone)/bgTop/npc2(Clone)", shown);
		Assert.DoesNotContain("popupTutoPrefab", shown);
	}

	// Only the glowing slots answer; a mineral fired where the mould should go is taken back, the step stays.
	[Fact]
	public void AMoveOffTheScriptIsUndone()
	{
		toStep5();
		string board = Player.Show();
		Assert.Contains("slot(Clone)#15\n", board);
		Assert.DoesNotContain("slot(Clone)#14\n", board);
		Assert.DoesNotContain("slot(Clone)#0\n", board);
		string score = text("gameView(Clone)/scoreValue");

		tap("slot(Clone)#15");
		Assert.Null(slot(15).getElement());
		Assert.Equal(2, game.board.nbMineralOnBoard());
		Assert.Equal(5, game.session.getCurrentTutoState());
		Assert.Equal("Place the next mold between them.", step);
		Assert.Equal(score, text("gameView(Clone)/scoreValue"));

		mould(15);
		Assert.Equal("Fire two more minerals.", step);
	}

	// Nothing is kept before the tutorial ends: leaving it midway and starting again begins it anew.
	[Fact]
	public void LeavingMidTutorialStartsItAgain()
	{
		toStep5();
		Player.Key("escape");
		Player.Wait(4f);
		Assert.False(PlayerPrefs.HasKey("blacksmithData"));
		Assert.False(PlayerPrefs.HasKey("sessionData"));
		string shown = play("wait 4\nshow");
		Assert.Contains("Tap Play to open the forge", shown);
		Assert.Contains("village/dayValue: Year 1, Spring, Day 1", shown);
	}

	// After the tutorial each feature's notice comes once, on the way back to the village at its level.
	[Fact]
	public void EachUnlockNoticeComesOnceAtItsLevel()
	{
		startAfterTutorial();
		tap("popupReward(Clone)/btOk");
		string[] notices = { null, null, "contracts board", "Master Korek", "Tournaments", null };
		for (int level = 2; level <= 7; level++)
		{
			smith.levelUp();
			tap("village/btPlay", 4f);
			tap("gameView(Clone)/board/btBack", 4f);
			Assert.Equal(level >= TutorialManager.LEVEL_FOR_UNLOCK_SHOP, Player.Find("board/btInventory").activeSelf);
			Assert.Equal(level >= TutorialManager.LEVEL_FOR_UNLOCK_SHOP, Player.Show().Contains("click: village/btShop"));
			string notice = notices[level - 2];
			if (notice == null) Assert.DoesNotContain("popupTutoEvent", Player.Show());
			else
			{
				Assert.Contains(notice, text("popupTutoEvent(Clone)/description"));
				tap(TIP);
			}
			// The shop's own notice comes the first time the player goes in.
			if (level == TutorialManager.LEVEL_FOR_UNLOCK_SHOP || level == TutorialManager.LEVEL_FOR_UNLOCK_SHOP + 1)
			{
				tap("village/btShop", 2f);
				Assert.Equal(level == TutorialManager.LEVEL_FOR_UNLOCK_SHOP, Player.Show().Contains("Welcome to the shop!"));
				if (level == TutorialManager.LEVEL_FOR_UNLOCK_SHOP) tap(TIP);
				tap("inventory(Clone)/btShopBack", 4f);
				Assert.DoesNotContain("popupTutoEvent", Player.Show());
			}
		}
		Assert.True(smith.freeTournament);
	}
}
