/*
 * Drives the game through `Player` clicks and checks three things: the text in the interface, the
 * state of the `Blacksmith` singleton, and the JSON save kept in PlayerPrefs. `start` and
 * `startWithContracts` set up a player before any click. `click`, `buySkill`, `mergeThreeMinerals`
 * and `endDay` then act through the interface, each waiting after every click so the next lookup
 * finds the new screen. Most tests compare the singleton's state with the reparsed save, so both
 * the live value and the persisted one are checked.
 */
using System.Linq;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>The academy, master Korek and rewards; the contracts, legendary recipes and statistics.</summary>
public class VillageTests : GameTest
{
	/// <summary>
	/// Reads `Blacksmith.Instance` on every use, so every helper and test works on one shared
	/// player.
	/// </summary>
	static Blacksmith smith { get { return Blacksmith.Instance; } }

	// A player past the tutorial at level pLevel, the unlock notices and the first gift already seen.
	void start(int pLevel, int pGems, int pGold)
	{
		// Gives exactly the minimum XP of the target level, then the loop calls `levelUp` until
		// `getLevel` reaches `pLevel`.
		smith.addXp(smith.getXpMinForLevel((short)pLevel));
		while (smith.getLevel() < pLevel) smith.levelUp();
		smith.setSkillGemNumber((short)pGems);
		smith.setGold(pGold);
		// The chained assignment sets all four flags to true; `RewardsAndNoticesWaitTheirTurn`
		// sets three of them back to false afterwards.
		smith.hasSeenContract = smith.hasSeenKorek = smith.hasSeenTournament = smith.HasReceiveEarlyAdopter = true;
		startAfterTutorial();
	}

	/// <summary>
	/// Every click is followed by a wait, 1 second by default, which callers raise where a screen
	/// takes longer to appear.
	/// </summary>
	static void click(string pPath, float pWait = 1f) { Player.Click(pPath); Player.Wait(pWait); }

	static void buySkill(int pSkill, int pLevel = 0)
	{
		click("academy(Clone)/skillViewPrefab(Clone)#" + pSkill);
		// A `pLevel` of 0 clicks no level button, so the popup's own selection is bought.
		if (pLevel > 0) click("popupSkill(Clone)/btLevel" + pLevel);
		click("popupSkill(Clone)/btBuy");
	}

	/// <summary>
	/// `Range(0, 48)` yields item ids 0 to 47, and their quantities are summed into one total.
	/// </summary>
	static int itemCount() { return Enumerable.Range(0, 48).Sum(i => game.getInventory().getItemQte((short)i)); }

	/// <summary>
	/// Parses the stored string anew on every access, so each assertion sees the latest save.
	/// </summary>
	static JSONNode saved { get { return JSON.Parse(PlayerPrefs.GetString("blacksmithData", "")); } }

	// Every customer of the day is sent away, then the recap leads to the next day's village.
	static void endDay()
	{
		click("village/btPlay", 4f);
		// Runs at most 40 passes and stops early once the camera's y reaches 10.
		for (int i = 0; i < 40 && Camera.main.transform.position.y < 10f; i++)
		{
			// Takes the first line of `Player.Show` that either starts with a click on a customer
			// at the top of the game view or ends with an OK button.
			string line = Player.Show().Split('\n').Select(l => l.Trim()).FirstOrDefault(l => l.StartsWith("click: gameView(Clone)/bgTop/npc") || l.EndsWith("/btOk"));
			if (line == null) { Player.Wait(1f); continue; }
			// `Substring(7)` drops the seven characters of "click: ", so "click:
			// gameView(Clone)/bgTop/npc3" becomes "gameView(Clone)/bgTop/npc3".
			click(line.Substring(7));
			// A customer is refused with `btNoThanks`; an OK button needs only the one click.
			if (line.Contains("npc")) click("btNoThanks", 3f);
		}
		Player.Wait(10f);
		click("recap(Clone)/btNext", 2f);
		// The ad screen is closed only when it is showing.
		if (Player.Show().Contains("fullAdView(Clone)/btNext")) click("fullAdView(Clone)/btNext");
		Player.Wait(8f);
	}

	[Fact]
	public void ASkillLearntAtTheAcademyLastsIntoTheNextDay()
	{
		// With 3 gems, three skills bought at their first level cost 1 gem each, which leaves the
		// gem count shown as "0".
		start(12, 3, 0);
		click("village/btAcademy", 2f);
		buySkill(1); buySkill(3); buySkill(5);
		Assert.Equal("0", text("academy(Clone)/gemValue"));
		Assert.Equal(1, saved["skill"][5].AsInt);
		click("academy(Clone)/btBack", 3f);
		Assert.Equal("3/3", text("village/lifeValue"));
		endDay();
		Assert.EndsWith("Day 2", text("village/dayValue"));
		Assert.Equal("3/3", text("village/lifeValue"));
	}

	[Fact]
	public void TooFewGemsOpenTheGemShopInsteadOfASkillOrAChest()
	{
		start(12, 2, 0);
		click("village/btAcademy", 2f);
		// Going from level 0 to level 3 costs 1+2+3 = 6 gems, more than the 2 held, so the gem
		// shop opens instead.
		buySkill(0, 3);
		Assert.Contains("You need more gems", Player.Show());
		Player.Wait(1f);
		Assert.Equal("2", text("popupGold(Clone)/playerValue"));
		Assert.Equal(0, smith.getSkillLevel(0));
		click("popupGold(Clone)/btClose");
		click("academy(Clone)/btMasterKorek");
		// The chest costs 5 gems, as the next test shows, so 2 gems again lead to the gem shop.
		click("popupKorek(Clone)/btGreatChest", 2f);
		Assert.Equal("2", text("popupGold(Clone)/playerValue"));
		Assert.False(smith.HasBoughtKorekChest);
	}

	// Each level costs its number in gems; the reset costs 200 gold a level and gives every gem back.
	[Fact]
	public void SkillPricesAddUpAndTheResetRefundsThemForGold()
	{
		start(12, 6, 500);
		click("village/btAcademy", 2f);
		// Level 1 costs 1 gem, which leaves 5 gems.
		buySkill(0);
		click("academy(Clone)/skillViewPrefab(Clone)#0");
		Player.Key("escape");   // the back key closes the skill's popup, the academy stays
		Player.Wait(1f);
		Assert.Null(game.currentPopup);
		Assert.True(Player.Find("academy(Clone)").activeInHierarchy);
		click("academy(Clone)/skillViewPrefab(Clone)#0");
		click("popupSkill(Clone)/btLevel3");
		// Going from level 1 to level 3 costs 2+3 = 5, exactly the gems left.
		Assert.Equal("5", text("popupSkill(Clone)/price"));
		click("popupSkill(Clone)/btBuy");
		Assert.Equal(3, smith.getSkillLevel(0));
		Assert.Equal("0", text("academy(Clone)/gemValue"));
		// 3 levels × 200 gold = 600.
		Assert.Equal("600", text("academy(Clone)/btReinit/priceLabel"));
		click("academy(Clone)/btReinit");
		// 500 gold is less than 600, so the reset does nothing.
		Assert.Equal(3, smith.getSkillLevel(0));
		smith.setGold(700);
		click("academy(Clone)/btReinit");
		Assert.Equal(0, smith.getSkillLevel(0));
		Assert.Equal(6, smith.getSkillGemNumber());
		// 700 − 600 = 100 gold left.
		Assert.Equal(100, smith.getGold());
		Assert.Equal(6, saved["skillGem"].AsInt);
		// Once no skill level is left to reset, the reset button is hidden.
		Assert.False(Player.Find("academy(Clone)/btReinit").activeSelf);
	}

	[Fact]
	public void MasterKorekSellsOneChestADayOpenedInTheRewardPopup()
	{
		// 5 gems is exactly the chest's price, so buying it leaves 0.
		start(5, 5, 0);
		click("village/btAcademy", 2f);
		click("academy(Clone)/btMasterKorek");
		click("popupKorek(Clone)/btGreatChest", 2f);
		Assert.Equal("Chest bought!", text("popupReward(Clone)/title"));
		Assert.Equal(0, smith.getSkillGemNumber());
		// The OK button stays hidden until the chest is opened.
		Assert.False(Player.Find("popupReward(Clone)/btOk").activeSelf);
		int items = itemCount();
		click("popupReward(Clone)/chestBoss", 2f);
		Assert.Equal(items + 5, itemCount());
		// Cross-checks the same total in the inventory JSON that `PlayerInfo` produces.
		JSONNode qte = JSON.Parse(PlayerInfo.Instance.getInventoryData())["qte"];
		Assert.Equal(items + 5, Enumerable.Range(0, 48).Sum(i => qte[i].AsInt));
		click("popupReward(Clone)/btOk");
		click("academy(Clone)/btMasterKorek");
		Assert.DoesNotContain("btGreatChest", Player.Show());
		click("popupKorek(Clone)/btClose");
		click("academy(Clone)/btBack", 3f);
		endDay();
		click("village/btAcademy", 2f);
		click("academy(Clone)/btMasterKorek");
		Assert.Contains("popupKorek(Clone)/btGreatChest", Player.Show());
	}

	[Fact]
	public void RewardsAndNoticesWaitTheirTurn()
	{
		start(6, 0, 0);
		// Clearing the gift flag and the two notice flags makes all three come due on returning to
		// the village.
		smith.HasReceiveEarlyAdopter = smith.hasSeenKorek = smith.hasSeenTournament = false;
		click("village/btPlay", 4f);
		click("gameView(Clone)/board/btBack", 4f);
		// The gift of 2 stones shows first, and no notice appears until it is closed.
		Assert.Equal("2", text("popupReward(Clone)/stoneRewardValue"));
		Assert.DoesNotContain("popupTutoEvent", Player.Show());
		click("popupReward(Clone)/btOk");
		Assert.Contains("Korek", text("popupTutoEvent(Clone)/description"));
		click("popupTutoEvent(Clone)/btClose");
		Assert.Contains("Tournaments", text("popupTutoEvent(Clone)/description"));
		click("popupTutoEvent(Clone)/btClose");
		Assert.Null(game.currentPopup);
		Assert.Equal(2, smith.getSkillGemNumber());
	}

	// --------------------------------------------------------------- contracts

	static string contract(int type, int target, int goal, int progress, bool legendary = false, bool claimed = false)
	{
		// Doubled braces print literal ones. For example, `contract(2, 2, 5, 4)` gives
		// {"type":2,"target":2,"goal":5,"progress":4,"xp":100,"legendary":false,"claimed":false};
		// every contract is worth 100 XP.
		return string.Format("{{\"type\":{0},\"target\":{1},\"goal\":{2},\"progress\":{3},\"xp\":100,\"legendary\":{4},\"claimed\":{5}}}", type, target, goal, progress, legendary ? "true" : "false", claimed ? "true" : "false");
	}

	// Level 12 with the fusion skill, and the week's contracts replaced by these.
	void startWithContracts(params string[] pContracts)
	{
		smith.setSkillLevel(0, 1);
		start(12, 0, 0);
		// Needs at least three strings: extra ones are ignored, and fewer throw
		// `IndexOutOfRangeException`.
		for (short i = 0; i < 3; i++) game.questPanel.loadQuest(i, JSON.Parse(pContracts[i]));
	}

	// Three nature 1 minerals fired next to each other (two in a row, one under the second) merge
	// into one of nature 2.
	static void mergeThreeMinerals(int pSlot = 0)
	{
		click("village/btPlay", 4f);
		// With the default `pSlot` the slots clicked are 0, 1 and 6; with `pSlot` 10 they are 10,
		// 11 and 16.
		foreach (int slot in new[] { pSlot, pSlot + 1, pSlot + 6 }) click("gameView(Clone)/board/slot(Clone)#" + slot, 1.5f);
		click("gameView(Clone)/board/btBack", 4f);
	}

	/// <summary>
	/// Reads the quest panel's live contract, not the saved one.
	/// </summary>
	static JSONNode quest(int i) { return game.questPanel.getJSONQuest((short)i); }

	[Fact]
	public void AContractDoneDuringTheDayIsClaimedForItsXp()
	{
		// The first contract stands at 4 of 5, so a single merge into nature 2 completes it.
		startWithContracts(contract(2, 2, 5, 4), contract(0, 3, 5, 0), contract(0, 4, 5, 0));
		mergeThreeMinerals();
		click("village/btQuest", 2f);
		Assert.Equal("5/5", text("questPanel/questPrefab(Clone)/progressText#0"));
		int xp = smith.getXp();
		click("questPanel/questPrefab(Clone)/btReclame", 2f);
		Assert.Equal(xp + 100, smith.getXp());
		Assert.Equal(1, smith.getNbQuestsAchieved());
		Assert.DoesNotContain("btReclame", Player.Show());
		Assert.True(saved["quest"][0]["claimed"].AsBool);
	}

	[Fact]
	public void ContractsCountOnlyWhatTheyAskUpToTheirGoal()
	{
		startWithContracts(contract(2, 3, 5, 0), contract(2, 2, 5, 0, false, true), contract(2, 1, 2, 2));
		mergeThreeMinerals();
		Assert.Equal(0, quest(0)["progress"].AsInt);   // nature 2 is below the contract's 3
		Assert.Equal(0, quest(1)["progress"].AsInt);   // claimed
		Assert.Equal(2, quest(2)["progress"].AsInt);   // already at its goal
		// After reloading, contract 0 asks for nature 2 and contract 1 is of type 0.
		game.questPanel.loadQuest(0, JSON.Parse(contract(2, 2, 5, 0)));
		game.questPanel.loadQuest(1, JSON.Parse(contract(0, 0, 5, 0)));
		mergeThreeMinerals(10);
		Assert.Equal(1, quest(0)["progress"].AsInt);
		Assert.Equal(0, quest(1)["progress"].AsInt);   // a weapon contract
	}

	[Fact]
	public void ANewWeekPaysTheDoneContractsAndBringsNewOnes()
	{
		// Only contract 0 is complete (5/5); contract 1 stands at 1/5.
		startWithContracts(contract(2, 2, 5, 5), contract(0, 3, 5, 1), contract(0, 4, 5, 0));
		click("village/btPlay", 4f);
		click("gameView(Clone)/board/btBack", 4f);
		Assert.Equal(1, quest(1)["progress"].AsInt);   // same week: kept
		int week = game.questPanel.getTuesdayWeek();
		int xp = smith.getXp();
		// Moving the stored week back by one makes the next return to the village count as a new
		// week.
		game.questPanel.setTuesdayWeek(week - 1);
		click("village/btPlay", 4f);
		click("gameView(Clone)/board/btBack", 4f);
		// Only the completed contract pays, so the XP rises by 100 and not by 200.
		Assert.Equal(xp + 100, smith.getXp());
		Assert.Equal(week, saved["tuesdayWeek"].AsInt);
		Assert.All(Enumerable.Range(0, 3), i => Assert.True(saved["quest"][i]["progress"].AsInt == 0 && saved["quest"][i]["goal"].AsInt > 0));
		Assert.True(quest(2)["legendary"].AsBool);
	}

	// --------------------------------------------------------------- legendary recipes and statistics

	[Fact]
	public void ALegendaryContractGivesARecipePartThatFliesIntoTheStatistics()
	{
		startWithContracts(contract(2, 2, 5, 0), contract(0, 3, 5, 0), contract(2, 1, 3, 3, true));
		click("village/btQuest", 2f);
		// The longer wait leaves time for the recipe part to reach the statistics.
		click("questPanel/questPrefab(Clone)/btReclame", 8f);
		// `Single` also asserts that exactly one legendary weapon is partly unlocked.
		short id = smith.getListOfLegendaryWeaponUnlockedPartialy().Single();
		Assert.NotEqual(0, saved["legendaryRecip"][id].AsInt);
		Assert.Equal("1/7", text("legendaryWeapon" + id + "/nbPartsValue"));
		Assert.Equal("1/7", text("legendaryWeapon" + id + "/legentaryRecipeViewPrefab(Clone)/nbPartsText"));
		click("legendaryWeapon" + id + "/legentaryRecipeViewPrefab(Clone)");
		// Clicking a recipe that is only partly known opens no popup.
		Assert.Null(game.currentPopup);
	}

	[Fact]
	public void WithEveryRecipeKnownTheLegendaryContractPaysGold()
	{
		startWithContracts(contract(2, 2, 5, 0), contract(0, 3, 5, 0), contract(2, 1, 3, 3, true));
		// With every part of every legendary recipe unlocked, claiming the legendary contract pays
		// gold instead of a part.
		for (short i = 0; i < Constants.LEGENDARY_WEAPON_NUMBER; i++) smith.unlockAllRecip(i);
		click("village/btQuest", 2f);
		click("questPanel/questPrefab(Clone)/btReclame", 2f);
		Assert.Equal("1000", text("popupReward(Clone)/goldRewardValue"));
		// The player starts with 0 gold, so the balance equals the reward.
		Assert.Equal(1000, smith.getGold());
		Assert.Equal(1000, saved["gold"].AsInt);
		Assert.True(saved["quest"][2]["claimed"].AsBool);
	}

	[Fact]
	public void TheStatisticsShowWhatThePlayerMadeAndTheForgedLegendary()
	{
		start(12, 0, 0);
		Weapon sword = Weapon.createWeapon(0, 6, 5, 4);
		sword.setLegendary(0, false);
		smith.createWeapon(sword);
		smith.setHighscoreTournament(Constants.LEAGUE_ID.IRON, 3500);
		click("village/bottomButtons/btStats", 2f);
		Assert.Equal("1", text("stats(Clone)/general/weaponsForged"));
		int natures = smith.getMaxWeaponNature(0);
		// The division is on integers. With 6 natures and a `MINERAL_NATURE_MAX` of 10, for
		// example, 600 / 100 gives "6%".
		Assert.Equal((natures * 100 / (Constants.MINERAL_NATURE_MAX * 10)) + "%", text("stats(Clone)/general/catalogPercentage"));
		Assert.Equal(sword.getPrice().ToString(), text("stats(Clone)/general/goldForBestWeapons"));
		Assert.Equal(natures, PlayerPrefs.GetInt("achievementsValue_15"));
		Assert.True(Player.Find("pennants/ironIcon").activeSelf);
		Assert.Same(game.hudSO.pennantIronSprites[2], Player.Find("pennants/ironIcon").GetComponent<SpriteRenderer>().sprite);
		Assert.False(Player.Find("pennants/goldIcon").activeSelf);
		click("stats(Clone)/tabLegendary");
		Assert.Equal("7/7", text("legendaryWeapon0/nbPartsValue"));
		click("legendary/legendaryWeapon0");
		Assert.Equal(Color.white, Player.Find("legendaryWeapon0/legentaryRecipeViewPrefab(Clone)/weaponSprite").GetComponent<SpriteRenderer>().color);
	}

	[Fact]
	public void TheHeroGalleryTurnsPageByPage()
	{
		start(12, 0, 0);
		click("village/btPlay", 4f);
		// Entering a day and leaving it at once is enough for `hasMeetThisNpc` to report at least
		// one hero as met.
		click("gameView(Clone)/board/btBack", 4f);
		click("village/bottomButtons/btStats", 2f);
		click("stats(Clone)/tabHeroes");
		Assert.False(Player.Find("heroes/btPrev").activeSelf);
		// `Range(2, 22)` yields ids 2 to 23.
		Assert.Contains(Enumerable.Range(2, 22), id => smith.hasMeetThisNpc((short)id));
		for (short id = 2; id < 24; id++)
		{
			Assert.Contains("stats(Clone)/heroes/npc" + id + "(Clone)", Player.Show());
			// A hero that has been met shows its localized name; any other shows "???".
			Assert.Equal(smith.hasMeetThisNpc(id) ? LanguageManager.Instance.getStringArray("heros_names[]", id) : "???", text("heroes/nameText"));
			// The next button is shown on every page except the last one, id 23.
			Assert.Equal(id < 23, Player.Find("heroes/btNext").activeSelf);
			if (id < 23) click("stats(Clone)/heroes/btNext", 0.5f);
		}
		// Going back one page from id 23 lands on id 22.
		click("stats(Clone)/heroes/btPrev");
		Assert.Contains("stats(Clone)/heroes/npc22(Clone)", Player.Show());
	}
}
