/*
 * Keeps player settings and the game's serialized save state in a single shared instance backed by
 * PlayerPrefs. The constructor reads the settings, while the save strings (boards, game,
 * tournament, blacksmith, inventory, session) and achievements are loaded only by initData or a
 * cloud restore, so they stay null until one of those runs. Setters change memory only.
 * saveCurrentData writes the strings to PlayerPrefs and can push them to the cloud, and
 * getStringSaveData bundles them into one JSON document. setDataFromCloud decides whether a
 * downloaded save replaces the local one, then moves on to GameScene.
 */
using System;
using UnityEngine;
using UnityEngine.iOS;

using Facebook.Unity;
using SimpleJSON;
using System.Collections.Generic;
using System.Text;



public class PlayerInfo
{
	private static readonly PlayerInfo instance = new PlayerInfo();
	public string debug_sessionToEdit = "1";

	private bool musicOn;
	private bool soundOn;
	private int lastFacebookShare;
	private bool logOnGooglePlay;
	private bool batteryConserveOn;
	private bool cloudSaveActive;
	private bool duringCloudSync;
	private string board;
	private string tournamentBoard;
	private string inventoryData;
	private string gameData;
	private string tournamentGameData;
	private string blacksmithData;
	private int[] achievementsValue;
	private int highScore;
	private string sessionData;

	GooglePlayCloudManager googlePlayCloudManager;

	/// <summary>
	/// Only preference flags are read here, and a missing key falls back to its default: music,
	/// sound and cloud save default to on, battery saving to off. The frame-rate cap is applied
	/// immediately.
	/// </summary>
	private PlayerInfo ()
	{
		googlePlayCloudManager = new GooglePlayCloudManager ();
		musicOn = PlayerPrefs.GetInt ("music_on", 1) == 1 ? true : false;
		soundOn = PlayerPrefs.GetInt ("sound_on", 1) == 1 ? true : false;
		batteryConserveOn = PlayerPrefs.GetInt ("batteryConserveOn", 0) == 1 ? true : false;
		cloudSaveActive = PlayerPrefs.GetInt ("cloudSaveActive", 1) == 1 ? true : false;
		lastFacebookShare = PlayerPrefs.GetInt ("lastFacebookShare", 0);
		logOnGooglePlay = PlayerPrefs.GetInt ("logOnGooglePlay", 0) == 1 ? true : false;

		checkLimitFrameRate ();
	}

	public void initData ()
	{
		board = PlayerPrefs.GetString ("board", string.Empty);
		tournamentBoard = PlayerPrefs.GetString ("tournamentBoard", string.Empty);
		gameData = PlayerPrefs.GetString ("gameData", string.Empty);
		tournamentGameData = PlayerPrefs.GetString ("tournamentGameData", string.Empty);
		blacksmithData = PlayerPrefs.GetString ("blacksmithData", string.Empty);
		inventoryData = PlayerPrefs.GetString ("inventoryData", string.Empty);
		highScore = PlayerPrefs.GetInt ("highScore", 0);
		sessionData = PlayerPrefs.GetString ("sessionData", string.Empty);
		// The fixed count of 17 bounds every index passed to getAchievementValue and
		// setAchievementValue. Each value sits under its own key, "achievementsValue_" plus the
		// index.
		achievementsValue = new int[17];
		for (int i = 0; i < 17; i++) {
			achievementsValue [i] = PlayerPrefs.GetInt ("achievementsValue_" + i, 0);
		}
	
	}

	public void saveInTheCloud ()
	{
		GoogleSave.instance.SaveToCloud (GoogleSave.instance.mAutoSaveName);
	}

	/// <summary>
	/// Returns null when gameData is null, empty or a single space. Otherwise each stored string is
	/// parsed back into JSON, so the bundle nests objects rather than quoted strings. Tournament
	/// entries are left out when empty, and the high score goes under "hiscore".
	/// </summary>
	public string getStringSaveData ()
	{
		if (gameData != null && gameData != string.Empty && gameData != " ") {
			JSONNode allData = JSON.Parse ("{}");
			allData ["gameData"] = JSON.Parse (gameData);
			allData ["board"] = JSON.Parse (board);
			if (tournamentBoard != null && tournamentBoard != string.Empty) {
				allData ["tournamentBoard"] = JSON.Parse (tournamentBoard);
			}
			if (tournamentGameData != null && tournamentGameData != string.Empty) {
				allData ["tournamentGameData"] = JSON.Parse (tournamentGameData);
			}
			allData ["blacksmithData"] = JSON.Parse (blacksmithData);
			allData ["inventoryData"] = JSON.Parse (inventoryData);
			allData ["sessionData"] = JSON.Parse (sessionData);
			allData ["hiscore"].AsInt = highScore;
			if (allData != null) {
				string strData = allData.ToString ();
				if (strData != null) {
					return strData;
				}
			}
		}
		return null;
	}

	public void setDataFromCloud (int pSlot, byte[] pBynaries)
	{
		if (pBynaries != null) {
			// The payload is decoded as ASCII before parsing, so it is expected to be the JSON
			// text that getStringSaveData produces.
			JSONNode returnNode = JSON.Parse (Encoding.ASCII.GetString (pBynaries));
			setDataFromCloud (pSlot, returnNode);

		} else {
			SplashScene splashScene = Camera.main.GetComponent<SplashScene> ();
			if (splashScene != null) {
				splashScene.cloudCheckBad.gameObject.SetActive (true);
			}
			initData ();
			Application.LoadLevel ("GameScene");
		}
	}

	/// <summary>
	/// A cloud save is adopted only when its xp and its nbMineralCraft are both strictly greater
	/// than the local values and its tuto flag is set. For example, local xp 500 / crafts 10
	/// against cloud xp 800 / crafts 10 keeps the local save, because crafts are equal. A rejected
	/// save causes the local data to be uploaded instead; any rejected or unreadable case reloads
	/// local data through initData.
	/// </summary>
	public void setDataFromCloud (int pSlot, JSONNode pJSONNode)
	{
		bool onWarningDisplayed = false;
		bool messageDisplayed = false;
		duringCloudSync = false;
		Game game = Camera.main.GetComponent<Game> ();
		if (pJSONNode != null && pJSONNode ["blacksmithData"] != null) {
			
			JSONNode blacksmithDataCloudSave = JSON.Parse (pJSONNode ["blacksmithData"].ToString ());

			if (blacksmithDataCloudSave != null) {
				// Local values come from PlayerPrefs, not the in-memory string. A missing local
				// record compares as 0 xp and 0 crafts, so a valid cloud save still replaces it
				// and clears the warning.
				JSONNode blacksmithDataCurrent = JSON.Parse (PlayerPrefs.GetString ("blacksmithData", string.Empty));
				int xp = 0;
				int crafts = 0;

				if (blacksmithDataCurrent != null) {

					xp = blacksmithDataCurrent ["xp"].AsInt;
					crafts = blacksmithDataCurrent ["nbMineralCraft"].AsInt;
				} else {
					onWarningDisplayed = true;
				}
				if (blacksmithDataCloudSave ["xp"].AsInt > xp && blacksmithDataCloudSave ["nbMineralCraft"].AsInt > crafts && blacksmithDataCloudSave ["tuto"].AsBool) {
					duringCloudSync = true;
					gameData = pJSONNode ["gameData"].ToString ();
					tournamentGameData = pJSONNode ["tournamentGameData"].ToString ();
					board = pJSONNode ["board"].ToString ();
					tournamentBoard = pJSONNode ["tournamentBoard"].ToString ();
					blacksmithData = pJSONNode ["blacksmithData"].ToString ();
					inventoryData = pJSONNode ["inventoryData"].ToString ();
					sessionData = pJSONNode ["sessionData"].ToString ();
					highScore = pJSONNode ["hiscore"].AsInt;
					// Achievements are not part of the cloud bundle; they are reloaded from local
					// PlayerPrefs.
					achievementsValue = new int[17];
					for (int i = 0; i < 17; i++) {
						achievementsValue [i] = PlayerPrefs.GetInt ("achievementsValue_" + i, 0);
					}
					// Passing false keeps this write local, so the data just downloaded is not
					// uploaded again.
					saveCurrentData (false);
					duringCloudSync = false;
					onWarningDisplayed = false;
					SplashScene splashScene = Camera.main.GetComponent<SplashScene> ();
					if (splashScene != null) {
						splashScene.cloudCheckOk.gameObject.SetActive (true);
					} else if (game != null) {
						game.displayPopupGoogleSynchroDone ();
						messageDisplayed = true;
					}
				} else {
					saveInTheCloud ();
					onWarningDisplayed = true;
				}
			} else {
				onWarningDisplayed = true;
			}

		} else {
			onWarningDisplayed = true;
		}
		if (onWarningDisplayed) {
			SplashScene splashScene = Camera.main.GetComponent<SplashScene> ();
			if (splashScene != null) {
				splashScene.cloudCheckBad.gameObject.SetActive (true);
			}
			initData ();
		}
		if (!messageDisplayed) {
			// GameScene loads when no Game is on the main camera or the game is in village mode.
			if (game == null || game.getVillageMode ())
			Application.LoadLevel ("GameScene");
		}
	}

	public void getCloudData ()
	{
		GoogleSave.instance.LoadAtStartFromCloud ();
	}

	public static PlayerInfo Instance {
		get {
			return instance;
		}
	}

	/// <summary>
	/// Ties count as a new high score: an equal pScore returns true and is reported again. The
	/// Facebook score is posted only when pScore is strictly greater and the user is logged in. The
	/// Google Play report is sent before the value is written to PlayerPrefs.
	/// </summary>
	public bool checkAndsetHighScore (int pScore)
	{
		if (pScore >= highScore) {
			if (FB.IsLoggedIn) {
				if (pScore > highScore) {
					var scoreData = new Dictionary<string, string> ();
					scoreData ["score"] = pScore.ToString ();
					FB.API ("/me/scores", HttpMethod.POST, delegate(IGraphResult r) {
						Debug.Log ("Result: " + r.RawResult);
					}, scoreData);
				}
			}
			highScore = pScore;
			postHighscore ();
			PlayerPrefs.SetInt ("highScore", highScore);
			PlayerPrefs.Save ();
			return true;
		}
		return false;
	}

	public void postHighscore ()
	{
		// Reports only when the persisted Google Play sign-in flag is set and the social user is
		// authenticated; the callback ignores the result.
		if (canUseSocial () && Social.Active.localUser.authenticated) {
			Social.Active.ReportScore (highScore, Constants.GOOGLE_PLAY_HIGHSCORE, (bool success) => {
			});
		}
	}

	public void postHighscore (Constants.LEAGUE_ID pLeagueId)
	{
		if (canUseSocial () && Social.Active.localUser.authenticated) {
			// The leaderboard id is taken from GOOGLE_PLAY_HIGHSCORE_LEAGUE_ID, indexed by the
			// league enum value.
			Social.Active.ReportScore (Blacksmith.Instance.getHighscoreTournament (pLeagueId), Constants.GOOGLE_PLAY_HIGHSCORE_LEAGUE_ID [(int)pLeagueId], (bool success) => {
			});
		}
	}

	public int getHighScore ()
	{
		return highScore;
	}


	public bool isMusicOn ()
	{
		return musicOn;
	}

	public void setMusicOn (bool pMusicOn)
	{
		musicOn = pMusicOn;
		if (pMusicOn) {
			PlayerPrefs.SetInt ("music_on", 1);
		} else {
			PlayerPrefs.SetInt ("music_on", 0);
		}
		PlayerPrefs.Save ();
	}

	public void setBatteryConserve (bool pBatteryConserve)
	{
		batteryConserveOn = pBatteryConserve;
		if (pBatteryConserve) {
			PlayerPrefs.SetInt ("batteryConserveOn", 1);
		} else {
			PlayerPrefs.SetInt ("batteryConserveOn", 0);
		}
		PlayerPrefs.Save ();
	}

	public void setCloudSaveActive (bool pCloudSaveActive)
	{
		cloudSaveActive = pCloudSaveActive;
		if (cloudSaveActive) {
			PlayerPrefs.SetInt ("cloudSaveActive", 1);
		} else {
			PlayerPrefs.SetInt ("cloudSaveActive", 0);
		}
		PlayerPrefs.Save ();
	}

	public void checkLimitFrameRate ()
	{
		if (batteryConserveOn) {
			Application.targetFrameRate = 30;
		} else {
			Application.targetFrameRate = 60;
		}
	}

	public void setSoundOn (bool pSoundOn)
	{
		soundOn = pSoundOn;
		if (pSoundOn) {
			PlayerPrefs.SetInt ("sound_on", 1);
		} else {
			PlayerPrefs.SetInt ("sound_on", 0);
		}
		PlayerPrefs.Save ();
	}

	public bool isSoundOn ()
	{
		return soundOn;
	}

	public int getAchievementValue (int pIndex)
	{
		return achievementsValue [pIndex];
	}

	/// <summary>
	/// Values only rise: a lower or equal value is neither stored nor saved.
	/// </summary>
	public void setAchievementValue (int pIndex, int pValue)
	{
		int valueStored = achievementsValue [pIndex];
		if (valueStored < pValue) {
			achievementsValue [pIndex] = pValue;
			PlayerPrefs.SetInt ("achievementsValue_" + pIndex, pValue);
			PlayerPrefs.Save ();
		}
	}

	public bool shouldDisplayAds ()
	{
	
		return !Blacksmith.hasBoughtAds;
	}

	/// <summary>
	/// The flag lives on Blacksmith. The on-screen change (bottom buttons moved to the lower edge
	/// of the orthographic view and the banner destroyed) happens only when a Game with village,
	/// bottom buttons and game view is present at that moment.
	/// </summary>
	public void disableAds ()
	{
		Blacksmith.hasBoughtAds = true;
		if (Camera.main != null) {
			Game game = Camera.main.GetComponent<Game> ();
			if (game != null && game.village != null && game.village.bottomButtons != null && game.getGameView () != null) {
				game.village.bottomButtons.setYLocalPosition(-Camera.main.orthographicSize);
				game.getGameView ().destroyBanner ();

			}
		}
	}

	public int getGold ()
	{
		return Blacksmith.Instance.getGold ();
	}

	public void setGold (int pGold)
	{
		Blacksmith.Instance.setGold (pGold);
	}

	/// <summary>
	/// Gold is read and written through Blacksmith, so PlayerInfo keeps no copy of it; a negative
	/// amount subtracts.
	/// </summary>
	public void addGold (int goldToAdd)
	{
		Blacksmith.Instance.setGold (this.getGold () + goldToAdd);
	}

	/// <summary>
	/// These setters change memory only; nothing reaches PlayerPrefs until saveCurrentData runs.
	/// </summary>
	public void setBoard (string pBoard)
	{
		board = pBoard;
	}

	public void setTournamentBoard (string pTournamentBoard)
	{
		tournamentBoard = pTournamentBoard;
	}

	public void setBlacksmithData (string pBlacksmithData)
	{
		blacksmithData = pBlacksmithData;
	}

	public string getBlacksmithData ()
	{
		return blacksmithData;
	}

	public void setSession (string pSessionData)
	{
		sessionData = pSessionData;
	}

	public void setGameData (string pGameData)
	{
		gameData = pGameData;
	}

	public void setTournamentGameData (string pGameData)
	{
		tournamentGameData = pGameData;
	}

	public string getTournamentData ()
	{
		return tournamentGameData;
	}

	public void setInventoryData (string pInventoryData)
	{
		inventoryData = pInventoryData;
	}

	public string getInventoryData ()
	{
		return inventoryData;
	}

	/// <summary>
	/// Clears the regular board, game and session data and saves at once; tournament, blacksmith
	/// and inventory data remain.
	/// </summary>
	public void reinitBoardAndSession ()
	{
		board = string.Empty;
		sessionData = string.Empty;
		gameData = string.Empty;
		PlayerPrefs.SetString ("board", board);
		PlayerPrefs.SetString ("gameData", gameData);
		PlayerPrefs.SetString ("sessionData", sessionData);
		PlayerPrefs.Save ();
	}

	public void reinitTournamentBoard ()
	{
		Debug.Log ("reinitTournamentBoard");
		tournamentBoard = string.Empty;
		tournamentGameData = string.Empty;
		PlayerPrefs.SetString ("tournamentBoard", tournamentBoard);
		PlayerPrefs.SetString ("tournamentGameData", tournamentGameData);
		PlayerPrefs.Save ();
	}

	/// <summary>
	/// Writes every save string, but not the high score or achievements, which their own methods
	/// store. The cloud upload is skipped while a cloud save is being adopted.
	/// </summary>
	public void saveCurrentData (bool pSaveInTheCloud)
	{
		PlayerPrefs.SetString ("board", board);
		PlayerPrefs.SetString ("tournamentBoard", tournamentBoard);
		PlayerPrefs.SetString ("blacksmithData", blacksmithData);
		PlayerPrefs.SetString ("sessionData", sessionData);
		PlayerPrefs.SetString ("gameData", gameData);
		PlayerPrefs.SetString ("tournamentGameData", tournamentGameData);
		PlayerPrefs.SetString ("inventoryData", inventoryData);

		PlayerPrefs.Save ();
		if (pSaveInTheCloud && !duringCloudSync) {
			saveInTheCloud ();
		}


	}

	public string getSessionData ()
	{
		return sessionData;
	}

	public string getBoard ()
	{
		return board;
	}

	public string getTournamentBoard ()
	{
		return tournamentBoard;
	}

	public string getGameData ()
	{
		return gameData;
	}

	public bool canShareOnFacebook ()
	{
		// Only the day-of-year number is compared, which allows one share per calendar day.
		return !(lastFacebookShare == System.DateTime.Now.DayOfYear);
	}

	public void hasShareOnFacebook ()
	{
		lastFacebookShare = System.DateTime.Now.DayOfYear;
		PlayerPrefs.SetInt ("lastFacebookShare", lastFacebookShare);
	}

	public bool canUseSocial ()
	{
		return logOnGooglePlay;
	}

	/// <summary>
	/// Nothing in this class clears the flag, so canUseSocial stays true on later launches.
	/// </summary>
	public void hasLogOnGooglePlayGameService ()
	{
		logOnGooglePlay = true;
		PlayerPrefs.SetInt ("logOnGooglePlay", 1);
	}

	public bool isDuringCloudSync ()
	{
		// True only while setDataFromCloud is copying an adopted cloud save and writing it
		// locally.
		return duringCloudSync;
	}

	public bool IsBatteryConserve ()
	{
		return batteryConserveOn;
	}

	public bool IsCloudSaveActive ()
	{
		return cloudSaveActive;
	}
}
