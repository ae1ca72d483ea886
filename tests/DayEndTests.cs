/*
 * Drives whole days through to their end with scripted clicks and waits, then checks the recap
 * screen, saves, popups and camera position. Helpers work in a fixed order. `inVillage` passes the
 * tutorial and its reward popup. `almostLevel3` sets the xp. `play` opens the day board.
 * `swordOnBoard` puts a weapon with a chosen attack on slot 0. `sellAndSendAway` chains these: it
 * sells to a guard, sends the hero away, and records the `gems` count and the score before the
 * recap. The tests then run to the recap or beyond it, into day 2, the next season, game over, the
 * day-50 victory, the adventurer's quest result, queued reward popups and the fast-forward.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The end of the day: the recap (xp, score, levels, chests, high score), Next to the next day,
/// game over and restart, the victory of day 50, the adventurer's quest and the fast-forward.
/// </summary>
public class DayEndTests : GameTest
{
	/// <summary>
	/// Prefix of each customer's row in the recap; rows are picked by a "#n" suffix in recap order,
	/// so row 0 is the first customer served.
	/// </summary>
	const string Row = "recap(Clone)/npcRecap(Clone)/";

	// Past the tutorial, the early adopter's stones taken.
	void inVillage()
	{
		// The tutorial ends on a reward popup that must be closed before the village buttons
		// respond.
		startAfterTutorial();
		Player.Click("popupReward(Clone)/btOk");
		Player.Wait(1f);
	}

	/// <summary>
	/// Four seconds lets the board and the first customers arrive before any tap.
	/// </summary>
	static void play()
	{
		Player.Click("village/btPlay");
		Player.Wait(4f);
	}

	/// <summary>
	/// `Player.Find` throws `ArgumentException` for a path that is absent; that is turned into
	/// false so tests can probe optional objects.
	/// </summary>
	static bool shown(string path)
	{
		try { return Player.Find(path).activeInHierarchy; } catch (ArgumentException) { return false; }
	}

	// Day 1 has hero 2 and one of the guards 0 and 1.
	static string guard() { return shown("npc0(Clone)") ? "npc0(Clone)" : "npc1(Clone)"; }

	/// <summary>
	/// Tapping the customer opens his order popup, whose No Thanks button sends him off; the three
	/// seconds cover his exit.
	/// </summary>
	static void sendAway(string npc)
	{
		Player.Click(npc);
		Player.Wait(0.5f);
		Player.Click("btNoThanks");
		Player.Wait(3f);
	}

	/// <summary>
	/// `initFromSave` overwrites the new sword's stats so its attack is exactly `pAttack`.
	/// `Player.Step` runs a frame so the slot takes the sword before it is dragged.
	/// </summary>
	static void swordOnBoard(short pAttack)
	{
		Weapon sword = Weapon.createWeapon((short)Constants.WEAPON_ID.Sword, 1, 1, 1);
		sword.initFromSave((short)Constants.WEAPON_ID.Sword, 1, 1, 1, 1, pAttack, 5, 5);
		game.board.getSlot(0).addElement(sword.transform);
		Player.Step();
	}

	// Level 2 with 75 xp: 7 short of level 3, the shop's level.
	static void almostLevel3()
	{
		Blacksmith.Instance.addXp(75);
		Blacksmith.Instance.levelUp();
	}

	/// <summary>
	/// Gem count read before the day, so the recap test can check that the level up added exactly
	/// one.
	/// </summary>
	short gems;

	// Day 1: a sword sold to the guard (10 xp), the hero sent away; the day's score is returned.
	int sellAndSendAway()
	{
		// Worked example: 75 xp at level 2, plus 10 xp for the guard's sword, gives 85. That
		// crosses into level 3, which the recap shows as "85/156".
		inVillage();
		almostLevel3();
		gems = Blacksmith.Instance.getSkillGemNumber();
		play();
		swordOnBoard(20);
		Player.Drag("sword(Clone)", guard());
		Player.Wait(3f);
		// Score read before the hero leaves, so the recap total can be checked as this value plus
		// the guard's 500.
		int score = game.getScore();
		sendAway("npc2(Clone)");
		return score;
	}

	[Fact]
	public void TheRecapCountsEachCustomersXpAndScoreAndLevelsUp()
	{
		// Signing in to the Google Play game service is what makes the day's end be written to the
		// cloud save file read below.
		PlayerInfo.Instance.hasLogOnGooglePlayGameService();
		Social.localUser.Authenticate(ok => { });
		int score = sellAndSendAway();
		int gold = Blacksmith.Instance.getGold();
		Player.Wait(6f);
		// The day's end is saved to the cloud as the recap comes.
		string cloud = System.IO.File.ReadAllText(System.IO.Path.Combine(PlayerPrefs.Folder, "cloud", "blacksmith_autosave.sav"));
		// The gold in the cloud file must equal the gold held after the sale, so the save happens
		// after the sword's gold is counted.
		Assert.Equal(gold, SimpleJSON.JSON.Parse(cloud)["blacksmithData"]["gold"].AsInt);

		Assert.Equal(13.85f, Camera.main.transform.position.y, 2);
		Assert.StartsWith("Guard", text(Row + "npcName#0"));
		Assert.Equal("+10", text(Row + "xpValue#0"));
		Assert.Equal("+500", text(Row + "scoreValue#0"));
		Assert.Equal("Pip the Squire", text(Row + "npcName#1"));
		Assert.Equal("0", text(Row + "xpValue#1"));
		// Sending the squire away lowers his satisfaction by one, shown on the recap.
		Assert.Equal("-1", text(Row + "satisfactionDelta"));
		Assert.Equal((score + 500).ToString(), text("recap(Clone)/scoreValue"));
		Assert.Equal("3", text("recap(Clone)/xpGauge/levelValue"));
		Assert.Equal("85/156", text("recap(Clone)/xpGauge/xpValue"));
		// Reaching level 3 in the recap is expected to add one skill gem.
		Assert.Equal(gems + 1, Blacksmith.Instance.getSkillGemNumber());
	}

	[Fact]
	public void ReachingTheShopLevelGivesAChestThenNextStartsDay2AndSaves()
	{
		// The guard's 500 makes this the day's final score, which the test expects to become the
		// stored high score.
		int score = sellAndSendAway() + 500;
		Player.Wait(8f);
		Assert.Equal("New high score!", text("recap(Clone)/newHighscore"));
		Assert.Equal(score, PlayerPrefs.GetInt("highScore"));
		Assert.Equal("A gift from @!", text("popupReward(Clone)/title"));

		// Next waits for the chest's popup.
		Player.Click("recap(Clone)/btNext");
		Player.Wait(1f);
		Assert.Equal(13.85f, Camera.main.transform.position.y, 2);

		Inventory inventory = game.getInventory();
		int stones = 0;
		for (short id = 10; id <= 17; id++) stones += inventory.getItemQte(id);
		int items = 0;
		// Total of item ids 0 to 47 before the chest opens; the difference after opening must be 3
		// or 5.
		for (short id = 0; id < 48; id++) items += inventory.getItemQte(id);
		// Either chest type may be offered, so whichever one is active is the one opened.
		Player.Click(shown("popupReward(Clone)/chestNormal") ? "popupReward(Clone)/chestNormal" : "popupReward(Clone)/chestBoss");
		Player.Wait(1f);
		int now = 0;
		for (short id = 0; id < 48; id++) now += inventory.getItemQte(id);
		Assert.True(now - items == 3 || now - items == 5, "items from the chest: " + (now - items));
		Player.Click("popupReward(Clone)/btOk");
		Player.Wait(1f);
		Assert.Null(game.currentPopup);

		// The second Next, with no popup left, leaves the recap and starts day 2.
		Player.Click("recap(Clone)/btNext");
		Player.Wait(3f);
		Assert.Equal(-9.85f, Camera.main.transform.position.x, 2);
		Assert.Equal("Year 1, Spring, Day 2", text("village/dayValue"));
		Assert.Equal("3", text("village/levelValue"));
		Assert.Equal(2, game.session.getId());
		Assert.Empty(game.session.getListOfFinishNpc());
		Assert.NotEmpty(game.session.getListOfWaitingAndCurrentNpc());
		// The saved session, game and blacksmith data already hold day 2, the carried score and
		// the 85 xp.
		Assert.Contains("\"id\":\"2\"", PlayerPrefs.GetString("sessionData"));
		Assert.Contains("\"score\":\"" + score + "\"", PlayerPrefs.GetString("gameData"));
		Assert.Contains("\"xp\":\"85\"", PlayerPrefs.GetString("blacksmithData"));
		Assert.Contains("shopItem", PlayerPrefs.GetString("inventoryData"));

		// The shop, reached in this session, opens from the village and closes the board's chest.
		Player.Click("village/btShop");
		Player.Wait(2f);
		List<SoundManager.SOUND_ID> sounds = game.musicManager.LastSounds;
		Assert.Equal(SoundManager.SOUND_ID.CLOSE_CHEST, sounds[sounds.Count - 2]);   // before the shop's notice
	}

	[Fact]
	public void TheLastDayOfASeasonIsFollowedByTheNextSeason()
	{
		// Day 40, the last of winter and of year 1, with a guard and the squire.
		inVillage();
		// Days are counted from zero, so a remainder of 39 over four seasons marks the last day of
		// a year.
		while (Blacksmith.Instance.getDayFromBeginning() % (4 * Session.NB_SESSION_PER_SEASON) != 39)
		{
			Blacksmith.Instance.addOneDayFromBeginning();
		}
		// The day's customers are forced to guard 0 and the squire 2, matching the two sends
		// below.
		game.session.startNewSession(40, new short[] { 0, 2 });
		Assert.Equal("Year 1, Winter, Day 10", game.session.getSessionName(game.session.getId()));
		// Cleared so the assertion after the season change proves the new season grants a free
		// tournament entry again.
		Blacksmith.Instance.freeTournament = false;
		play();
		sendAway("npc0(Clone)");
		sendAway("npc2(Clone)");
		Player.Wait(8f);
		Player.Click("recap(Clone)/btNext");
		Player.Wait(3f);

		Assert.Equal(1, game.session.getSeasonId());
		Assert.True(Blacksmith.Instance.freeTournament);
		Assert.True(shown("seasonChangeVIewPrefab(Clone)"));
		// During the season change view the camera has not yet reached the village; it arrives
		// within the next six seconds.
		Assert.NotEqual(-9.85f, Camera.main.transform.position.x, 2);
		Player.Wait(6f);
		Assert.Equal(-9.85f, Camera.main.transform.position.x, 2);
		Assert.Equal("Year 2, Spring, Day 1", text("village/dayValue"));
	}

	[Fact]
	public void LosingTheLastLifeEndsTheGameAndContinueRestarts()
	{
		inVillage();
		play();
		// A line of customers: the first fills the counter's empty place, four stay waiting.
		List<short> waiting = (List<short>)typeof(Session).GetField("listOfWaitingNpcId", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(game.session);
		waiting.AddRange(new short[] { 3, 0, 4, 5, 6 });
		// With one life taken here, the squire's wait running out is the last life.
		game.decrementLife();
		// His wait set to 1, the next launch at slot 20 ends it and triggers game over.
		Player.Find("npc2(Clone)").GetComponent<Npc>().setNbTurn(1);
		Player.Click("slot(Clone)#20");
		Player.Wait(1f);
		Assert.True(game.gameIsOver());
		Assert.Equal("Game over", text("Main Camera/textMessage/message"));
		// At game over the waiting customer 6 is closed as not served, shown by a 0.
		Assert.Equal(0, game.session.getListOfFinishNpc()[6]);
		Assert.Equal(2, game.session.getNbGuardFinishId());

		Player.Wait(12f);
		Player.Click("recap(Clone)/btNext");
		Player.Wait(1f);
		Assert.Equal("Game over", text("gameover(Clone)/title"));
		Assert.Equal(13.85f, Camera.main.transform.position.y, 2);

		Player.Click("gameover(Clone)/btContinue");
		Player.Wait(5f);
		Assert.False(game.gameIsOver());
		Assert.Equal(1, game.session.getId());
		Assert.Equal(0, game.getScore());
		Assert.Equal("Year 1, Spring, Day 1", text("village/dayValue"));
		Assert.Equal("2/2", text("village/lifeValue"));
		// Continue wipes the day's session and game saves, yet the tutorial flag below survives.
		Assert.Equal("", PlayerPrefs.GetString("sessionData"));
		Assert.Equal("", PlayerPrefs.GetString("gameData"));
		Assert.True(Blacksmith.Instance.HasDoneTuto);
	}

	[Fact]
	public void Day50ShowsTheVictoryAndPlaysOn()
	{
		inVillage();
		// Starting session 50 directly; its single customer is 22.
		game.session.startNewSession(50);
		play();
		sendAway("npc22(Clone)");
		Player.Wait(8f);
		Player.Click("recap(Clone)/btNext");
		Player.Wait(1f);
		Assert.Equal("Victory! Day 50 reached.", text("victory(Clone)/title"));

		Player.Click("victory(Clone)/btContinue");
		Player.Wait(3f);
		Assert.Equal(-9.85f, Camera.main.transform.position.x, 2);
		Assert.Equal(51, game.session.getId());
		Assert.Contains("\"id\":\"51\"", PlayerPrefs.GetString("sessionData"));
	}

	// He asks for attack (stat 0): 12 at quest level 1.
	[Theory]
	[InlineData(20, true)]
	[InlineData(5, false)]
	public void TheAdventurersQuestIsJudgedOnTheStatHeAskedFor(short pAttack, bool pDone)
	{
		// The quest asks for 12 attack, so 20 succeeds and 5 fails. Success raises the quest level
		// from 1 to 2 and offers the adventurer's chest.
		inVillage();
		almostLevel3();
		game.session.startNewSession(5, new short[] { 23 });
		play();
		swordOnBoard(pAttack);
		Player.Drag("sword(Clone)", "npc23(Clone)");
		Player.Wait(6f);
		Assert.Equal("Attack", text("recapAdventurer(Clone)/statName"));
		Assert.Equal("12", text("recapAdventurer(Clone)/wantedValue"));
		Assert.Equal(pAttack.ToString(), text("recapAdventurer(Clone)/weaponValue"));

		Player.Wait(2f);
		Player.Click("recapAdventurer(Clone)/btNext");
		Player.Wait(5f);
		Assert.Equal(pDone, game.session.AdventurerQuestDone);
		Assert.Equal(pDone ? 2 : 1, Blacksmith.Instance.getAdventurerQuestLevel());
		Assert.Equal("+10", text(Row + "xpValue"));
		Assert.Equal(pDone, shown("popupReward(Clone)/chestAdventurer"));
	}

	[Fact]
	public void RewardPopupsWaitInLineAndEachOkShowsTheNext()
	{
		inVillage();
		// The second call is queued: only one reward popup exists until the first is closed.
		game.displayPopupRewardGold(100, "first");
		game.displayPopupRewardGold(200, "second");
		Player.Wait(1f);
		Assert.Equal("first", text("popupReward(Clone)/title"));
		Assert.False(shown("popupReward(Clone)#1"));

		Player.Click("popupReward(Clone)/btOk");
		Player.Wait(1f);
		Assert.Equal("second", text("popupReward(Clone)/title"));
		Assert.Equal("200", text("popupReward(Clone)/goldRewardValue"));
		Player.Click("popupReward(Clone)/btOk");
		Player.Wait(1f);
		Assert.Null(game.currentPopup);
		Assert.False(shown("popupReward(Clone)"));
	}

	[Fact]
	public void HoldingFastPlaysTheRecapOutThenTimeIsNormal()
	{
		inVillage();
		play();
		sendAway(guard());
		sendAway("npc2(Clone)");
		Player.Wait(2f);
		// Two seconds into the recap, it is still playing and Next is not yet there.
		Assert.False(shown("recap(Clone)/btNext"));

		// Holding the fast button for 0.1 s plays the rest of the recap, and time scale returns to
		// 1 afterwards.
		Player.Hold("recap(Clone)/btRecapFast", 0.1f);
		Assert.True(shown("recap(Clone)/btNext"));
		Assert.Equal(1f, Time.timeScale);
	}
}
