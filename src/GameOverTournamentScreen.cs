/*
 * Shows the end-of-tournament results. On Start it clears any open popup, shows the final
 * tournament score and session message, records a league highscore and schedules staggered
 * scale-in animations for the panel, pennants and XP label. showPennant picks the league's pennant
 * sprites, lights those at or above the rank and stores the XP award in
 * Game.Instance.tournamentXpTmp. After 3.5 seconds showReward grants gold equal to the displayed
 * score and only then reveals the victory button, which stays hidden until that point.
 */
using UnityEngine;

public class GameOverTournamentScreen : MonoBehaviour
{
	public IncrementalText scoreValue;
	public TextMesh gameOverMessage;
	public TextMesh newHighscore;
	public SpriteRenderer[] pennants;
	public Sprite[] leagueIcons;
	public TextMesh xpValue;

	public Transform gameoverTransform;
	public Transform gameoverbgShake;

	public SpriteRenderer leagueIcon;
	public GameObject xpGameObject;
	public Button victoryButton;


	void Start ()
	{
		Game.Instance.hideBlackTransparentBG ();
		newHighscore.gameObject.SetActive (false);
		Game game = Game.Instance;
		// The popup is closed through its own component before Game drops it, and only when the
		// object actually carries a Popup component.
		if (game.currentPopup != null && game.currentPopup.GetComponent<Popup> () != null) {
			game.currentPopup.GetComponent<Popup>().close();
			game.closePopup();
		}
		scoreValue.setTextDirect (game.tournamentScore);
		string sGameOverMessage = LanguageManager.Instance.getString ("gameover_message");
		// Every "@" in the localized message is replaced by the current session id.
		sGameOverMessage = sGameOverMessage.Replace ("@", game.session.getId ().ToString ());
		gameOverMessage.text = TextUtilsTQ.formatString(sGameOverMessage, 120, 3);
		// setHighscoreTournament returns true when it stored a new best for this league. Only then
		// does the badge pop in, one second after the panel animation starts.
		if (Blacksmith.Instance.setHighscoreTournament(game.league, game.tournamentScore))
		{
			newHighscore.gameObject.SetActive (true);
			iTween.ScaleFrom (newHighscore.gameObject, iTween.Hash ("x", 0.5f, "y", 0.5f, "time", 0.3f, "delay", 1.5f));
		}
		
		float delayAnimationStart = 0.5f;
		
		iTween.ScaleFrom (gameoverTransform.gameObject, iTween.Hash ("x", 0.0f, "y", 0.0f, "time", 0.3f, "delay", delayAnimationStart, "easeType", "easeOutBack"));
		
		game.playSoundDelay(SoundManager.SOUND_ID.MINERAL_COMBO_3, delayAnimationStart);
		// The finished tournament's board and game data are wiped from memory and PlayerPrefs
		// here.
		PlayerInfo.Instance.reinitTournamentBoard ();

		// leagueIcons is indexed by the league enum's integer value, so its order must match
		// Constants.LEAGUE_ID.
		leagueIcon.sprite = leagueIcons[(int)game.league];
		showPennant (game.tournamentScore, game.league);
		// showReward runs at 3.5 s, after the XP label's animation has ended at 2.5 + 0.3 = 2.8 s.
		Invoke("showReward", 3.5f);
		victoryButton.gameObject.SetActive(false);
	}

	/// <summary>
	/// The gold popup and the added gold both use the value currently held by scoreValue, and the
	/// victory button is enabled only after the gold is added.
	/// </summary>
	void showReward()
	{
		Game.Instance.displayPopupRewardGold(scoreValue.getValue(), LanguageManager.Instance.getString("tournament_reward_gold"));
		Game.Instance.addGold(scoreValue.getValue(), Vector3.zero);
		victoryButton.gameObject.SetActive(true);
	}

	private void showPennant (int pScore, Constants.LEAGUE_ID pLeague)
	{
		// rank is the index of the first lit pennant: pennants below it stay dim.
		int rank = TournamentPennant.getRank(pScore, pLeague);

		switch (pLeague)
		{
		case Constants.LEAGUE_ID.IRON:
			changePennantSprites(Game.Instance.hudSO.pennantIronSprites);
			break;
		case Constants.LEAGUE_ID.GOLD:
			changePennantSprites(Game.Instance.hudSO.pennantGoldSprites);
			break;
		case Constants.LEAGUE_ID.NETHERIUM:
			changePennantSprites(Game.Instance.hudSO.pennantNetheriumSprites);
			break;
		}
		// The loop count comes from the iron sprite array, so every league's sprite array and the
		// pennants array must hold at least that many entries.
		int length = Game.Instance.hudSO.pennantIronSprites.Length;

		// Pennants with index >= rank are lit white, while lower ones keep the dim tint from
		// changePennantSprites. The delay 1 + 0.2 * (length - i) makes them appear from the last
		// index down; with 5 pennants, index 4 starts at 1.2 s and index 0 at 2.0 s.
		for (int i = length - 1; i >= 0; i--)
		{
			if (i >= rank)
			{
				pennants[i].color = Color.white;
			}
			iTween.ScaleFrom (pennants [i].gameObject, iTween.Hash ("x", 0f, "y", 0f, "time", 0.3f, "delay", 1f + 0.2f * (length - i)));
		}
		// XP is a league base plus one step for each lit pennant beyond the first. For IRON with 5
		// pennants and rank 2 it is 300 + (5 - 2 - 1) * 50 = 400. Any other league leaves
		// tournamentXpTmp unchanged.
		switch (Game.Instance.league)
		{
		case Constants.LEAGUE_ID.IRON:
			Game.Instance.tournamentXpTmp = 300 + (length - rank - 1) * 50;
			break;
		case Constants.LEAGUE_ID.GOLD:
			Game.Instance.tournamentXpTmp = 600 + (length - rank - 1) * 100;
			break;
		case Constants.LEAGUE_ID.NETHERIUM:	
			Game.Instance.tournamentXpTmp = 1200 + (length - rank - 1) * 200;
			break;
		}
		xpValue.text = Game.Instance.tournamentXpTmp.ToString() + " xp";
		iTween.ScaleFrom(xpGameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "delay", 2.5f, "easeType", "easeOutBack"));
	}

	/// <summary>
	/// Assigns the league's sprites by index and dims every pennant to half-transparent black;
	/// showPennant then relights the pennants that were earned.
	/// </summary>
	private void changePennantSprites (Sprite[] pSprites)
	{
		for (int index = 0; index < pennants.Length; index++)
		{
			pennants [index].sprite = pSprites [index];
			pennants [index].color = new Color (0, 0, 0, 0.5f);
		}
	}

}
