/*
 * Drives the options screen, bank, gold popup, recap and weapon popup with Player clicks and timed
 * waits, then checks the singletons, PlayerPrefs and on-screen text. Every test starts with
 * inVillage. Tests that switch a setting or log in to Facebook put it back in finally blocks,
 * since PlayerInfo and FB outlive a test. Whether something lasts to the next start is checked
 * with play, which runs the start command in a separate process on this test's PlayerPrefs folder
 * and returns what it printed. Google Play sign-in happens only inside those child processes,
 * through the SignIn script.
 */
using System;
using System.Diagnostics;
using System.IO;
using Facebook.Unity;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

/// <summary>
/// The options screen, in-app purchases, the ad between days, Facebook and Google Play. Settings,
/// share day and paid products live in static singletons: each test puts back what it changed.
/// Signing in to Google Play lasts for the process, so those tests run the start command apart.
/// </summary>
public class OptionsTests : GameTest
{
	/// <summary>
	/// Path of the message text that Facebook and purchase results are written to.
	/// </summary>
	const string Message = "Main Camera/textMessage/message";

	/// <summary>
	/// Clicks away the reward popup that follows startAfterTutorial, leaving the village ready for
	/// clicks.
	/// </summary>
	void inVillage()
	{
		startAfterTutorial();
		Player.Click("popupReward(Clone)/btOk");
		Player.Wait(1f);
	}

	/// <summary>
	/// Waits 2 seconds so the screen the button opens has finished arriving before the next click.
	/// </summary>
	static void open(string button)
	{
		Player.Click(button);
		Player.Wait(2f);
	}

	// Opens the options screen from the village and presses one of its buttons.
	static void option(string action)
	{
		open("btOptions");
		Player.Click("options(Clone)/" + action);
		Player.Wait(0.5f);
	}

	/// <summary>
	/// Player.Find throws ArgumentException for a path with no object, so an absent object reads as
	/// hidden, the same as an inactive one.
	/// </summary>
	static bool shown(string path)
	{
		try { return Player.Find(path).activeInHierarchy; } catch (ArgumentException) { return false; }
	}

	/// <summary>
	/// Reads one field from the blacksmithData JSON last written to PlayerPrefs, so it checks what
	/// was saved rather than the live singleton.
	/// </summary>
	static JSONNode saved(string key) { return JSON.Parse(PlayerPrefs.GetString("blacksmithData"))[key]; }

	static void pay(Action buy)
	{
		// BuyingGemsIsRefusedUnpaid shows a purchase failing while this flag is off. The finally
		// clears it even when buy throws, so no later click pays.
		StoreStandIn.PayNextPurchases = true;
		try { buy(); } finally { StoreStandIn.PayNextPurchases = false; }
	}

	// Day 1 (the hero and one guard) sent away with No thanks; the recap follows.
	static void endTheDay()
	{
		open("village/btPlay");
		Player.Wait(2f);
		// Only customers actually on screen are served; an absent or inactive npc is skipped, so
		// the loop fits days with two or three visitors.
		foreach (string npc in new[] { "npc0(Clone)", "npc1(Clone)", "npc2(Clone)" })
		{
			if (shown(npc))
			{
				Player.Click(npc);
				Player.Wait(0.5f);
				Player.Click("btNoThanks");
				Player.Wait(3f);
			}
		}
		// Leaves time for the day to close and the recap to appear.
		Player.Wait(8f);
	}

	/// <summary>
	/// Commands for play: tap Google Play, confirm its popup and let sign-in finish, so the sign-in
	/// exists only in that child process.
	/// </summary>
	const string SignIn = "click btGooglePlay\nwait 1\nclick popupGooglePlay(Clone)/btOk\nwait 4\n";

	// ------------------------------------------------------------------ options (I1 to I6)

	[Fact]
	public void MusicSwitchedOffStaysOffAtTheNextStart()
	{
		inVillage();
		try
		{
			option("music");
			Assert.False(shown("options(Clone)/music/checkMark"));
			// One press both hides the checkmark and stops the music manager.
			Assert.False(game.musicManager.isMusicActive());
			Player.Click("options(Clone)/btBack");
			Player.Wait(2f);

			// The new process opens the options screen and dumps it. The music checkmark is
			// absent, while the untouched sound one is still ticked.
			string next = play("click btOptions\nwait 1\nshow");
			Assert.DoesNotContain("options(Clone)/music/checkMark", next);
			Assert.Contains("options(Clone)/sound/checkMark: [x]", next);
		}
		finally { PlayerInfo.Instance.setMusicOn(true); }
	}

	[Fact]
	public void BatterySaverLimitsTheFrameRate()
	{
		inVillage();
		try
		{
			option("battery");
			// Battery saver on caps the frame rate at 30 and stores batteryConserveOn as 1; a
			// second press goes back to 60.
			Assert.Equal(30, Application.targetFrameRate);
			Assert.Equal(1, PlayerPrefs.GetInt("batteryConserveOn"));
			Player.Click("options(Clone)/battery");
			Assert.Equal(60, Application.targetFrameRate);
		}
		finally { PlayerInfo.Instance.setBatteryConserve(false); PlayerInfo.Instance.checkLimitFrameRate(); }
	}

	[Fact]
	public void CloudSaveSwitchIsKept()
	{
		inVillage();
		try
		{
			option("cloudsave");
			// Cloud save starts on, so one press turns it off and stores 0.
			Assert.False(shown("options(Clone)/cloudsave/checkMark"));
			Assert.Equal(0, PlayerPrefs.GetInt("cloudSaveActive"));
		}
		finally { PlayerInfo.Instance.setCloudSaveActive(true); }
	}

	[Fact]
	public void CreditsAndFacebookLogOut()
	{
		inVillage();
		// Logged in first, so the Facebook button has a session to end.
		FB.LogInWithReadPermissions();
		option("facebook_connection");
		Assert.False(FB.IsLoggedIn);
		Assert.Equal("Disconnected from Facebook", text(Message));

		Player.Click("options(Clone)/team");
		Player.Wait(1f);
		Player.Click("popupCredits(Clone)/btClose");
		Player.Wait(1f);
		// With the credits closed, no popup is current.
		Assert.Null(game.currentPopup);
	}

	[Fact]
	public void RestartAsksFirstThenStartsANewRun()
	{
		inVillage();
		endTheDay();
		Player.Click("recap(Clone)/btNext");
		Player.Wait(4f);
		// Gold added on day 2 lets the restart show that gold survives it.
		PlayerInfo.Instance.addGold(300);
		Assert.Equal("Year 1, Spring, Day 2", text("village/dayValue"));

		option("restart_game");
		Player.Click("popupRestartGame(Clone)/btClose");
		Player.Wait(1f);
		// Closing the confirmation leaves the run alone: the session id is still 2.
		Assert.Equal(2, game.session.getId());

		Player.Click("options(Clone)/restart_game");
		Player.Wait(1f);
		Player.Click("popupRestartGame(Clone)/btRestart");
		Player.Wait(4f);
		Assert.Equal("Year 1, Spring, Day 1", text("village/dayValue"));
		// The new run is back on day 1 but keeps the 300 gold.
		Assert.Equal(300, PlayerInfo.Instance.getGold());
	}

	// ------------------------------------------------------------------ purchases (G1 to G3)

	[Fact]
	public void BuyingGemsIsRefusedUnpaid()
	{
		inVillage();
		open("btAcademy");
		open("academy(Clone)/btAddGem");
		Assert.Equal("Buy gems", text("popupGold(Clone)/title"));
		Player.Click("popupGold(Clone)/gem_pack_small");
		Assert.Equal("The purchase did not go through", text(Message));
		// 2 is the gem count of a new game, unchanged by the refused purchase.
		Assert.Equal(2, Blacksmith.Instance.getSkillGemNumber());
	}

	[Fact]
	public void PaidPacksGrantGoldAndGems()
	{
		inVillage();
		open("btBank");
		pay(() => { Player.Click("bank(Clone)/gold_pack_small"); Player.Click("bank(Clone)/gem_pack_medium"); });
		Player.Wait(1f);
		// From 0 gold, the small gold pack gives 1000. The medium gem pack adds 30 to the starting
		// 2, giving 32. The saved gold matches, so the purchase reached the save.
		Assert.Equal(1000, PlayerInfo.Instance.getGold());
		Assert.Equal(32, Blacksmith.Instance.getSkillGemNumber());
		Assert.Equal("1000", text("popupReward(Clone)/goldRewardValue"));
		Assert.Equal(1000, saved("gold").AsInt);
	}

	[Fact]
	public void RemovingAdsNeedsPaymentAndThenHidesTheButton()
	{
		inVillage();
		open("btBank");
		// An unpaid press leaves ads on.
		Player.Click("bank(Clone)/btNoAds");
		Assert.True(PlayerInfo.Instance.shouldDisplayAds());

		pay(() => Player.Click("bank(Clone)/btNoAds"));
		Assert.False(PlayerInfo.Instance.shouldDisplayAds());
		// The paid removal also grants 1000 gold and writes ads as true into the save.
		Assert.Equal(1000, PlayerInfo.Instance.getGold());
		Assert.True(saved("ads").AsBool);
		Player.Wait(10f);
		Assert.False(shown("bank(Clone)/btNoAds"));
	}

	[Fact]
	public void RestoreGivesTheAdsRemovalBack()
	{
		inVillage();
		open("btBank");
		pay(() => Player.Click("bank(Clone)/btNoAds"));
		// The same player on a new install.
		Blacksmith.Instance.initSave();
		inVillage();
		Assert.True(PlayerInfo.Instance.shouldDisplayAds());

		option("restore");
		Assert.False(PlayerInfo.Instance.shouldDisplayAds());
	}

	// ------------------------------------------------------------------ ad between days (E4)

	[Fact]
	public void AdBetweenDaysThenNextStartsTheDay()
	{
		inVillage();
		// Four level-ups are made before the day ends. The recap's Next is then followed by the
		// full-screen ad, and the ad's own Next starts day 2.
		for (int i = 0; i < 4; i++) Blacksmith.Instance.levelUp();
		endTheDay();
		Player.Click("recap(Clone)/btNext");
		Player.Wait(1f);
		Assert.True(shown("fullAdView(Clone)/btNext"));

		Player.Click("fullAdView(Clone)/btNext");
		Player.Wait(4f);
		Assert.Equal("Year 1, Spring, Day 2", text("village/dayValue"));
		Assert.False(shown("fullAdView(Clone)/btNext"));
	}

	// ------------------------------------------------------------------ Facebook (H1 to H4)

	[Fact]
	public void SharingWithFriendsPaysOnceADay()
	{
		inVillage();
		open("btAddGold");
		Player.Click("popupGold(Clone)/btShareFacebook");
		Player.Wait(1f);
		// The first share of the day pays 200 gold and stores today's day of year in
		// lastFacebookShare.
		Assert.Equal("200", text("popupReward(Clone)/goldRewardValue"));
		Assert.Equal(200, PlayerInfo.Instance.getGold());
		Assert.Equal(DateTime.Now.DayOfYear, PlayerPrefs.GetInt("lastFacebookShare"));

		Player.Click("popupReward(Clone)/btOk");
		Player.Wait(1f);
		open("btAddGold");
		// On a second visit the same day, the share is marked done. Tapping it pays nothing, and
		// the popup stays on Buy gold.
		Assert.True(shown("popupGold(Clone)/btShareFacebook/checkMark"));
		Player.Click("popupGold(Clone)/btShareFacebook");
		Player.Wait(1f);
		Assert.Equal(200, PlayerInfo.Instance.getGold());
		Assert.Equal("Buy gold", text("popupGold(Clone)/title"));
	}

	[Fact]
	public void PostingTheScoreLogsInFirst()
	{
		inVillage();
		endTheDay();
		try
		{
			// Feeding the score from the recap while logged out logs in first, then posts. The
			// finally logs out because FB's login outlives the test.
			Player.Click("recap(Clone)/btFeedFacebook");
			Assert.True(FB.IsLoggedIn);
			Assert.Equal("Message sent!", text(Message));
		}
		finally { FB.LogOut(); }
	}

	// A sword on the board, tapped: its popup.
	static void swordPopup()
	{
		open("village/btPlay");
		// The sword is put straight into slot 0, and the Step lets it appear before it is tapped.
		game.board.getSlot(0).addElement(Weapon.createWeapon((short)Constants.WEAPON_ID.Sword, 1, 1, 1).transform);
		Player.Step();
		Player.Click("sword(Clone)");
		Player.Wait(1f);
	}

	[Fact]
	public void WeaponScreenshotIsPosted()
	{
		inVillage();
		swordPopup();
		try
		{
			Player.Click("popupWeapon(Clone)/btScreenFacebook");
			Player.Wait(0.5f);
			Assert.Equal("Picture sent!", text(Message));
		}
		finally { FB.LogOut(); }
	}

	[Fact]
	public void ChallengeWithAWeaponIsSent()
	{
		inVillage();
		swordPopup();
		try
		{
			Player.Click("popupWeapon(Clone)/btChallengeFacebook");
			Assert.Equal("Message sent!", text(Message));
		}
		finally { FB.LogOut(); }
	}

	// ------------------------------------------------------------------ Google Play (H5, H6)

	static void saveByLeavingTheBank()
	{
		// Leaving the bank writes the save, which the Google Play tests read back.
		open("btBank");
		Player.Click("bank(Clone)/btBack");
		Player.Wait(2f);
	}

	[Fact]
	public void SignInUploadsAndAFurtherCloudCopyIsRestoredAtTheNextStart()
	{
		inVillage();
		saveByLeavingTheBank();
		// The save from before the gains, kept so it can later be put back as a copy behind the
		// cloud's.
		string behind = PlayerPrefs.GetString("blacksmithData");
		Blacksmith.Instance.addXp(100);
		Blacksmith.Instance.createMineral(game.board.mineralGun.mineralsQueue[0]);
		PlayerInfo.Instance.addGold(500);
		// The save now holds 100 xp, one crafted mineral and 500 gold.
		saveByLeavingTheBank();

		// Signing in and leaving the board in the child process uploads this save. The sign-in
		// flag is read back from PlayerPrefs afterwards.
		string uploaded = play(SignIn + "click btPlay\nwait 4\nclick board/btBack\nwait 0.5");
		Assert.Contains("+ Main Camera/saveInTheCloudIcon: Saved in the cloud", uploaded);
		Assert.Equal(1, PlayerPrefs.GetInt("logOnGooglePlay"));

		// This device's copy falls behind the cloud's.
		PlayerPrefs.SetString("blacksmithData", behind);
		// At the next start, the older local save gives way to the cloud copy: 500 gold is shown
		// and 100 xp is saved.
		string next = play("wait 3\nshow");
		Assert.Contains("village/goldValue: 500", next);
		Assert.Equal(100, saved("xp").AsInt);
	}

	static JSONNode cloudCopy(int xp, int crafts)
	{
		// Starts from the current full save data and overrides xp and nbMineralCraft under
		// blacksmithData.
		JSONNode copy = JSON.Parse(PlayerInfo.Instance.getStringSaveData());
		copy["blacksmithData"]["xp"].AsInt = xp;
		copy["blacksmithData"]["nbMineralCraft"].AsInt = crafts;
		return copy;
	}

	[Fact]
	public void TheCloudCopyWinsOnlyWhenFurtherInXpAndInCrafts()
	{
		inVillage();
		saveByLeavingTheBank();
		// The local save has 0 xp and 0 crafts. More xp alone, 50 with 0 crafts, is refused, and
		// no synchro popup appears.
		PlayerInfo.Instance.setDataFromCloud(0, cloudCopy(50, 0));
		Player.Wait(4f);
		Assert.Equal(0, saved("xp").AsInt);
		Assert.False(shown("popupGoogleSynchroDone(Clone)/btOk"));

		// 50 xp with 3 crafts is further on both counts, so both values are saved. Confirming the
		// popup quits the game.
		PlayerInfo.Instance.setDataFromCloud(0, cloudCopy(50, 3));
		Player.Wait(1f);
		Assert.Equal(50, saved("xp").AsInt);
		Assert.Equal(3, saved("nbMineralCraft").AsInt);
		Player.Click("popupGoogleSynchroDone(Clone)/btOk");
		Assert.True(Player.HasQuit);
	}

	[Fact]
	public void AchievementsAreReportedOnceSignedIn()
	{
		inVillage();
		// A weapon forged: the stats screen counts its price for the collection achievement.
		Blacksmith.Instance.createWeapon(Weapon.createWeapon((short)Constants.WEAPON_ID.Sword, 1, 1, 1));
		// Forging one weapon records 1 in achievementsValue_0 before any sign-in.
		Assert.Equal(1, PlayerPrefs.GetInt("achievementsValue_0"));
		saveByLeavingTheBank();

		string log = play(SignIn + "click btStats\nwait 2\nclick stats(Clone)/btBack\nwait 2\nclick btAchievements");
		// After sign-in, the child process opens stats and then achievements, and the collection
		// achievement is reported in its log.
		Assert.Contains("achievement achievement_deluxe_collection: ", log);
	}
}
