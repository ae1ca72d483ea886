/*
 * Runs one Unity scene as the game's central MonoBehaviour. Start builds the session, the board
 * view and the inventory, restores the saved day or starts a new one, then shows the village. From
 * there the main camera moves between the village, the board, the inventory, the end-of-day recap
 * and the tournament screen, and flags record which mode is current. Score, lives, booster icons,
 * the gold labels and the thief schedule live here. saveGame writes them to a JSON string after
 * the board, session and inventory have saved themselves. Popups share one currentPopup slot,
 * extra ones wait in the PopupManager queue, and several callbacks are reached by name through
 * Invoke and iTween onComplete, so those method names must not change.
 */
using UnityEngine;
using System.Collections;
using SimpleJSON;
using System.Collections.Generic;
using Facebook.Unity;
using System;

/// <summary>
/// Other scripts reach the running instance through the static Instance field, and most public
/// methods here are called from board, village, popup and tournament scripts rather than from this
/// class.
/// </summary>
public class Game : MonoBehaviour
{

    // use this for reference in other scripts - eg:
    // game_object_reference.GetComponent<game_object_script> ().instance_var
    public static Game Instance;

    /// <summary>
    /// Board that receives play: the main game view's board normally, swapped to the tournament
    /// view's board by displayTournament and set back to gameView.board by the two back actions.
    /// </summary>
    public Board board;
    public Session session;
    /// <summary>
    /// The single popup on screen; null means none. Most display methods refuse to open while it is
    /// set, some queue instead, gameIsPaused reports paused while it is set, and Update ignores
    /// Escape until it is cleared by closePopup.
    /// </summary>
    public Transform currentPopup;
    public PopupWeapon popupWeaponPrefab;
    public PopupBubble popupBubbleWeaponnPrefab;
    public PopupBubble popupBubbleGuard;
    public PopupBubble popupBubbleAdventurer;
    public PopupGoldAndGem popupGold;
    public PopupBet popupBetPrefab;
    public Popup popupGooglePlayPrefab;
    public Popup popupGoogleSynchroDonePrefab;
    public Popup popupChooseLeague;
    public PopupReward popupRewardPrefab;
    public PopupTutoEvent popupTutoEventPrefab;
    public PopupBetInit popupBetInit;
    public PopupItem popupItemPrefab;
    public PopupSkill popupSkillPrefab;
    public TextMessage textMessagePrefab;
    public SatisfMessage satisfactionMessagePrefab;
    public BubbleManager bubbleManager;
    public BubbleWeapon bubbleWeaponPrefab;
    public Life lifePrefab;
    public Transform gameOverPrefab;
    public Inventory inventoryPrefab;
	public SpriteRenderer boosterHUDPrefab;
	public SpriteRenderer saveInTheCloudIcon;
	public SpellCastMessage spellMessagePrefab;
	public PotionDrunk potionDrunkPrefab;

    // Boosters
	private List<SpriteRenderer> boosters;

    /// <summary>
    /// HUD heart objects, one per maximum life, destroyed and rebuilt by initLife; whether each one
    /// is lit follows whether its index is below life.
    /// </summary>
    private List<Life> lives;

    /// <summary>
    /// True while the village or a screen opened from it is current; starts true, is cleared by
    /// initDisplayGame and initTournament and set again by displayVillage, hideRecap and
    /// hideInventory.
    /// </summary>
    private bool villageMode = true;
    /// <summary>
    /// True while the camera shows the inventory; lets displayItemPopup open a popup even though
    /// the game counts as paused.
    /// </summary>
    private bool inventoryMode;
    private Inventory inventory;
    /// <summary>
    /// Set when a day begins and consumed by displayNewGameSession, so that day's opening message
    /// (tutorial, boss, adventurer or bet) appears only on the first board entry of the day.
    /// </summary>
    private bool newSession;
    // Recap mode: can't do anything but use the Retry button
    private bool recapMode;
    /// <summary>
    /// Set by the init coroutine; initDisplayGame starts init only while this is false, so the HUD
    /// setup runs once per scene load.
    /// </summary>
    private bool isStarted;
    /// <summary>
    /// Set at the end of Start; playSound and the two-argument playSoundDelay stay silent until
    /// then.
    /// </summary>
    public bool isLoaded;

    // Message tuto event
    private string tutoEventToShow = string.Empty;

    private Weapon selectedWeapon;
    /// <summary>
    /// pause is set whenever play stops (village, recap, game over, tournament start) and cleared
    /// only by resumeGame; gameOver stays set until displayVillage clears it.
    /// </summary>
    private bool pause, gameOver;

    // Current values
    private int score;
    /// <summary>
    /// Current lives, capped at Blacksmith.Instance.getNumberOfLife() by incrementLife and
    /// updateLife, lowered by decrementLife and saved under the "life" key.
    /// </summary>
    private short life;

    // Game stats
    private int nbCustumersOk;
    
    // Single ref on game view
    public Village village;
    public GameView gameViewPrefab;
    /// <summary>
    /// Main board view instantiated from gameViewPrefab in Start; board, HUD, score and gold labels
    /// are all reached through it.
    /// </summary>
    private GameView gameView;

    public QuestPanel questPanel;
    // Current slot
    private Slot currentSlot;

    // Manage all screen after village
    private ScreenManager screenManager;
    private bool debugButtons = false;

    public BigMessage bigMessagePrefab;
    public SeasonChangeView seasonChangeVIewPrefab;

    public SoundManager musicManager;
    public LegendaryRecipe recipeViewPrefab;
    /// <summary>
    /// Queue that holds popups created while another one is shown; closePopup takes the next one
    /// from it.
    /// </summary>
    private PopupManager popupManager;

    /// <summary>
    /// Chosen with one chance in three at the start of each new day in hideRecap;
    /// displayNewGameSession shows the bet setup popup when it is set and then clears it.
    /// </summary>
    private bool mustCreateBet = false;
    /// <summary>
    /// Public flag set by other scripts during animated transitions; both back actions do nothing
    /// while it is set, and waitAndDisplayRecap and hideRecap clear it.
    /// </summary>
    public bool duringTransition;

    /// <summary>
    /// Routes behaviour between the regular day and a tournament: updateTurn, addToScore,
    /// makeGameOver and saveCurrentGameData each branch on it.
    /// </summary>
    public bool tournamentActive;
    public Constants.LEAGUE_ID league;
    private TournamentView tournamentView;
    /// <summary>
    /// XP earned elsewhere and held back until the village is shown; checkXpTournament adds it to
    /// the village gauge and resets it to 0.
    /// </summary>
    public int tournamentXpTmp = 0;
    public int tournamentScore;
    public WeaponSO weaponScriptableObjects;
    public HudSO hudSO;

    /// <summary>
    /// Counts the saveGame calls that actually saved; every fifth one is also sent to the cloud
    /// when social features are usable.
    /// </summary>
    private int nbSave = 0;

    private int nbThiefDays = -1; // -1 : pas de voleur, 0 : voleur présent, 1:x nb de jour avant que le voleur revienne
    /// <summary>
    /// Reward type chosen for the thief, -1 meaning none chosen; set by validateThief and checked
    /// by hideRecap together with nbThiefDays.
    /// </summary>
    private int thiefRewardType = -1;
    // Probability that the theif comes back (0 at the beginning)
    private float thiefRisk = 0.00f;

    /// <summary>
    /// Interstitial ad object, created by RequestInterstitial and reloaded by
    /// RequestNewInterstitial after each display.
    /// </summary>
    public GoogleMobileAds.Api.InterstitialAd interstitial;

    /// <summary>
    /// Finds the shared sound and popup managers, then claims the static Instance only if none is
    /// set yet; a second Game object keeps running but Instance stays on the first.
    /// </summary>
    void Awake()
    {
        musicManager = FindObjectOfType<SoundManager>();
        popupManager = FindObjectOfType<PopupManager>();
        if (Instance == null)
        {
							
            // Assign this to the instance
            Instance = this;
			
        }
    }

    // Use this for initialization
    void Start()
    {
        // The screen manager lives on the main camera, so a camera without that component would
        // leave every screen call below failing.
        screenManager = Camera.main.GetComponent<ScreenManager>();
        screenManager.displayColorFade(1, 1f, Color.white);
		isStarted = false;
        // Si debug actif
        if (debugButtons && PlayerInfo.Instance.debug_sessionToEdit != "1")
        {
            session.initSessionDebug(int.Parse(PlayerInfo.Instance.debug_sessionToEdit));
        }
        else
        {
            // On a une sauvegarde
            if (PlayerInfo.Instance.getSessionData() != null &&
                PlayerInfo.Instance.getSessionData() != string.Empty &&
                session.hasDoneTuto())
            {
                // A saved day is restored only when the saved session string is non-empty and the
                // tutorial is done; otherwise the session starts fresh, and initSession below
                // makes the same choice for the board.
                session.initSession(PlayerInfo.Instance.getSessionData());
            }
            else
            {
                session.initSession();
            }
        }

        // The game view and the inventory must exist before initSession, because loading a save
        // writes into gameView's score label and the board reached through it.
        gameView = Instantiate<GameView>(gameViewPrefab);
        board = gameView.board;
        inventory = Instantiate<Inventory>(inventoryPrefab);
        initSession();
        session.setDayAndNight();

        // Village at begin
        village.init(session);
        // From here playSound is audible, so sounds triggered during setup above stay silent.
        isLoaded = true;
        // The village starts once the scene's objects have had their first frame (their Start).
        StartCoroutine(startVillageNextFrame());
        IEnumerator startVillageNextFrame() { yield return null; startVillage(); }
    }

    /// <summary>
    /// Shows the village after pDelay with a 3-second camera move, and loads the first ad by name
    /// through Invoke once that move has ended. Setting newSession makes the first board entry show
    /// the day's opening message.
    /// </summary>
    public void startVillage(float pDelay = 0f)
    {
        displayVillage(pDelay, 3f, session.getListOfWaitingAndCurrentNpc());
        Invoke("loadFirstAdd", pDelay + 3f);
        village.moveNpcFromPath(session.getListOfWaitingAndCurrentNpc());
        newSession = true;
    }

    /// <summary>
    /// Only a positive held-back amount reaches the gauge, and it is reset so a second call adds
    /// nothing.
    /// </summary>
    public void checkXpTournament()
    {
        if (tournamentXpTmp > 0)
        {
            village.xpGauge.addValue(tournamentXpTmp);
            tournamentXpTmp = 0;
        }
    }

    /// <summary>
    /// Destroys any previous hearts and rebuilds one per maximum life, right-aligned in the top
    /// HUD. With 3 lives the hearts sit 0.3, 0.6 and 0.9 left of the right border with sorting
    /// orders 3, 2 and 1, so each one is drawn over its left neighbour. A heart is lit only when
    /// its index is below life: life 2 of 3 lights indexes 0 and 1, the two rightmost.
    /// </summary>
    public void initLife()
    {
        if (lives != null)
        {
            int nb = lives.Count;
            for (int i = 0; i < nb; i++)
            {
                Destroy(lives[i].gameObject);
            }
        }
        lives = new List<Life>();

        int nbLife = Blacksmith.Instance.getNumberOfLife();
        Life loadedLife;

        for (int i = 0; i < nbLife; i++)
        {
            loadedLife = Instantiate<Life>(lifePrefab);
            lives.Add(loadedLife);
            loadedLife.transform.parent = gameView.HUDTop.transform;
            loadedLife.transform.position = new Vector3(TuesdayCamera.getXRightBorder() - i * 0.3f - 0.3f, 0f, 0f);
            loadedLife.transform.setYLocalPosition(-0.08f);
            loadedLife.GetComponent<SpriteRenderer>().sortingOrder = nbLife - i;
            lives[i].setActive(i<life);
        }
    }

    // Initialise a game session
    private void initSession()
    {
        // Si debug pour test tableau
        if (debugButtons && PlayerInfo.Instance.debug_sessionToEdit != "1")
        {
            session.startNewSession((short)(int.Parse(PlayerInfo.Instance.debug_sessionToEdit)));
            startNewGame();
            board.mineralGun.init();
            board.slotMolds.init();

        }
        else
        {
            // On a une sauvegarde
            if (PlayerInfo.Instance.getSessionData() != null &&
                PlayerInfo.Instance.getSessionData() != string.Empty && 
                session.hasDoneTuto())
            {
                // Restoring a save: the session first, then score, minerals, molds, lives and
                // thief state from the stored game JSON.
                session.loadSession(PlayerInfo.Instance.getSessionData());
                loadGameDataFromSave();

            }
            // Création d'une nouvelle session
            else
            {
                // New session: the mineral gun is set up once the tutorial has reached state 1,
                // and the mold slots once it has reached state 3, or at once when the tutorial is
                // finished.
                if (session.hasDoneTuto() || session.getCurrentTutoState() >= 1)
                {
                    board.mineralGun.init();
                    if (session.hasDoneTuto() || session.getCurrentTutoState() >= 3)
                    {
                        board.slotMolds.init();
                    }
                }
                // A fresh start always begins at session 1; later days come from hideRecap
                // starting session id + 1.
                session.startNewSession(1);
                startNewGame();
            }
        }
    }

    /// <summary>
    /// Resets the score and refills lives to the Blacksmith maximum; the adventurer quest level
    /// goes back to 1.
    /// </summary>
    private void startNewGame()
    {
        score = 0;
        life = Blacksmith.Instance.getNumberOfLife();
        Blacksmith.Instance.setAdventurerQuestLevel(1);
    }

    /// <summary>
    /// Coroutine started by initDisplayGame on the first board entry; the one-second wait lets the
    /// previous screen's result stay visible before the HUD is set up.
    /// </summary>
    private IEnumerator init()
    {
        // Delay to let the display result be displayed
        yield return new WaitForSeconds(1f);
        isStarted = true;
        gameView.scoreValue.setTextDirect(score);
        pause = true;
        recapMode = false;
		
        // Life
        initLife();
		
        // Boosters
		boosters = new List<SpriteRenderer>();
        // Booster icons are rebuilt from the Blacksmith's active list, each one through addBooster
        // with its sound and fly-in animation.
        List<short> boostersIdList = Blacksmith.Instance.getActiveListOfBoosters();
        foreach (short boosterId in boostersIdList)
        {
            addBooster(boosterId);
        }
				
        // Gold
        gameView.goldValue.setTextDirect(PlayerInfo.Instance.getGold());
        
        // Optimisé en attendant une autre solution
        board.mineralGun.displayAppearsAnim();
    }

	/// <summary>
	/// Each new icon is placed 0.3 further left than the previous one (the third sits at local x
	/// -0.6, y -0.25). It flies in from world x 0, y 0 over one second after a two-second delay,
	/// and is moved to the BG sorting layer at 2.8 seconds, once that move has ended.
	/// </summary>
	public void addBooster(short pId)
	{
		int nbBooster = boosters.Count;
		SpriteRenderer loadedBoosterHUD = Instantiate<SpriteRenderer>(boosterHUDPrefab);
        // Booster ids are turned into boostIcon indexes by subtracting 24, so id 24 uses the first
        // icon and id 26 the third.
        loadedBoosterHUD.sprite = GetComponent<TileSpriteManager>().boostIcon[pId - 24];
		boosters.Add(loadedBoosterHUD);
		playSound(SoundManager.SOUND_ID.DRINK_POTION);
		loadedBoosterHUD.transform.parent = gameView.HUDTop.transform;
		loadedBoosterHUD.transform.localPosition = new Vector3(-nbBooster * 0.3f, -0.25f, 0f);
		iTween.MoveFrom(loadedBoosterHUD.gameObject,
		                iTween.Hash("x",0f,"y",0f,"time",1f,"delay",2f));
		StartCoroutine(waitAndChangeLayerSprite(loadedBoosterHUD, "BG", 2.8f));
	}

	/// <summary>
	/// Changes the sprite's sorting layer after pDelay and sets its order to 1 within that layer.
	/// </summary>
	private IEnumerator waitAndChangeLayerSprite(SpriteRenderer pSprite, string pLayerName, float pDelay)
	{
		yield return new WaitForSeconds(pDelay);
		pSprite.sortingLayerName = pLayerName;
		pSprite.sortingOrder = 1;
	}

	/// <summary>
	/// Each icon spins once, shrinks half a second later and is destroyed 1 + pDelay seconds after
	/// the call. The list is cleared at once, so boosters added during that time start again at
	/// local x 0 while the old icons are still animating.
	/// </summary>
	public void reinitBooster(float pDelay)
	{
		// Remove boosters graphism
		if (boosters != null)
		{
			foreach (SpriteRenderer loadedBoosterHUD in boosters)
			{
                iTween.RotateAdd(loadedBoosterHUD.gameObject, iTween.Hash("y", 360f, "time", 1f, "easeType", "easeOutElastic", "delay", pDelay));
                iTween.ScaleTo(loadedBoosterHUD.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", .5f, "delay", pDelay+.5f));
                Destroy(loadedBoosterHUD.gameObject, 1f + pDelay);
			}

			boosters.Clear();
		}
	}

    // Load game data from string
    private void loadGameDataFromSave()
    {
        // Reads the regular game JSON written by saveCurrentGameData; when parsing yields null,
        // nothing is changed.
        JSONNode loadData = JSON.Parse(PlayerInfo.Instance.getGameData());
        if (loadData != null)
        {
            // Score
            score = loadData["score"].AsInt;
            gameView.scoreValue.setTextDirect(score);
            // Gold
            PlayerInfo.Instance.setGold(Blacksmith.Instance.getGold());
            updateGold();
            
            // Init minerals
            int[] nature = new int[5];
            // Reads queue entries 0 through NB_MINERAL_IN_QUEUE inclusive, the same range
            // saveCurrentGameData writes.
            for (int i = 0; i <= MineralGun.NB_MINERAL_IN_QUEUE; i++)
            {
                // Get minerals index
                nature[i] = loadData["mineralsGun"][i].AsInt;
            }
            board.mineralGun.init(nature);

            // Init molds
            int[] molds = new int[3];
            // Three mold slots are read back in order; indexes match those written under "molds"
            // on save.
            for (int i = 0; i < 3; i++)
            {
                // Get mold index
                molds[i] = loadData["molds"][i].AsInt;
            }
            board.slotMolds.init(molds);

            // Load nb lives
            int savedLife = loadData["life"].AsInt;
            // Hearts are switched off one by one until the saved count is reached: from 3 lives
            // with 1 saved, decrementLife runs twice. life is then set directly from the save.
            for (int i = life; i > savedLife; i--)
            {
                decrementLife();
            }
            life = (short)savedLife;

            // Probality for the theif
            if (loadData["thiefDays"] != string.Empty &&
                loadData["thiefDays"] != " " && 
			loadData["thiefDays"] != null)
            {
                // Thief state is read only when a thiefDays entry is present; otherwise the thief
                // is reset to none with zero risk.
                nbThiefDays = loadData["thiefDays"].AsInt;
                thiefRewardType = loadData["thiefReward"].AsInt;
                thiefRisk = loadData["thiefRisk"].AsFloat;
            }
            else {
                // Nothing loaded, generate the theif
                nbThiefDays = -1;
			thiefRewardType = -1;
            thiefRisk = 0;
            }
        }
    }

    /// <summary>
    /// Clears the stored board and session through PlayerInfo, then reloads the current scene, so
    /// Start runs again with no save and a new session begins.
    /// </summary>
    public void restartGame()
    {
        // Reinit board and session
        PlayerInfo.Instance.reinitBoardAndSession();
        Application.LoadLevel(Application.loadedLevel);
    }

    /// <summary>
    /// Saves only while play is running; when paused (village, recap, game over) nothing is written
    /// here.
    /// </summary>
    void OnApplicationQuit()
    {
        if (!pause)
        {
            saveGame();
        }
    }

    /// <summary>
    /// Losing focus saves under the same rule as quitting, since on mobile the app may not get
    /// another chance to save.
    /// </summary>
    void OnApplicationFocus(bool focusStatus) {
        if (!focusStatus)
        {
            if (!pause)
            {
                saveGame();
            }
        }
    }

    public void setSelectedWeapon(Weapon pWeapon)
    {
        selectedWeapon = pWeapon;
    }

    public Weapon getSelectedWeapon()
    {
        return selectedWeapon;
    }

    /// <summary>
    /// Leaves the tournament board for the village; it does nothing while a transition, fusion or
    /// weapon creation is running.
    /// </summary>
    public void tournamentBackOver()
    {
        // Pas si pendant une interaction
        if (!duringTransition && !board.isDuringFusion() && !board.isDuringCreateWeapon())
        {
            recapMode = false;
            displayVillage(.3f, .5f, session.getListOfWaitingAndCurrentNpc());
            playSound(SoundManager.SOUND_ID.OPEN_DOOR, UnityEngine.Random.Range(.8f, 1f));
            // displayVillage has just cleared tournamentActive; setting it back around saveGame
            // makes saveCurrentGameData write the tournament JSON instead of the regular one, and
            // the flag is cleared again right after.
            tournamentActive = true;
            saveGame(true);
            tournamentActive = false;
            // Points board back at the main game view after it was swapped to the tournament
            // board.
            board = gameView.board;
        }
    }

    /// <summary>
    /// Goes back to the village with a cloud save, but only when no popup, recap, transition,
    /// fusion or weapon creation is in progress, and only from the village screens or from an
    /// unpaused board.
    /// </summary>
    public void btGameBackAction()
    {
        if (!isDiplayingPopup() && !isDuringRecap() && !duringTransition && !board.isDuringFusion() && !board.isDuringCreateWeapon())
        {
            if (villageMode || !gameIsPaused())
            {
                saveGame(true);
                displayVillage(.3f, .5f, session.getListOfWaitingAndCurrentNpc());
                playSound(SoundManager.SOUND_ID.OPEN_DOOR, UnityEngine.Random.Range(.8f, 1f));
                board = gameView.board;
            }
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Escape is ignored while a popup is open. In village mode it goes back when another
        // screen covers the village, and quits the app from the plain village when the quest panel
        // is closed; on the board it goes back to the village.
        if (Input.GetKeyUp(KeyCode.Escape) && currentPopup == null)
        {
            if (villageMode)
            {
                if (!screenManager.isVillageDisplayed())
                {
                    btGameBackAction();
                }
                else if (!questPanel.isDisplayed)
                {
                    Application.Quit();
                }
            }
            else
            {
                btGameBackAction();
            }
        }
    }

    /// <summary>
    /// Every turn updates all board slots; the session's turn logic runs only outside tournaments,
    /// where the tournament view is refreshed with the value of all board elements instead.
    /// </summary>
    public void updateTurn()
    {
        board.updateTurnAllSlots();
        if (!Instance.tournamentActive)
        {
            session.updateTurn();
        }
        else { 
            updateTournamentView();
        }
    }
    
    /// <summary>
    /// The tournament helpers below all do nothing while no tournament view has been created.
    /// </summary>
    public void updateTournamentView()
    {
        if (tournamentView != null)
        {
            tournamentView.updateMineralGoldM(board.getValueOfAllElements());
        }
    }

    public void createWeaponDuringTournament(Weapon pWeapon)
    {
        if (tournamentView != null)
        {
            tournamentView.createWeapon(pWeapon);
        }
    }

    public void checkTournamentGaugeFilled()
    {
        if (tournamentView != null)
        {
            tournamentView.checkGaugeFilled();
        }
    }

    /// <summary>
    /// Returns false without a tournament view; otherwise the tournament view decides whether a
    /// booster was created on the slot.
    /// </summary>
    public bool createTournamentBooster(Slot pSlot)
    {
        if (tournamentView != null)
        {
            return tournamentView.createBooster(pSlot);
        }
        return false;
    }

    public void comboForTournament(int pNbCombo)
    {
        if (tournamentView != null)
        {
            tournamentView.createCombo(pNbCombo);
        }
    }

    public void clearWeaponsInTournament()
    {
        if (tournamentView != null)
        {
            tournamentView.clearWeapons();
        }
    }

    /// <summary>
    /// Adds one life up to the maximum, then refreshes the village and rebuilds every heart through
    /// initLife.
    /// </summary>
    public void updateLife()
    {
        life++;
        if (life > Blacksmith.Instance.getNumberOfLife())
        {
            life = Blacksmith.Instance.getNumberOfLife();
        }
        village.updateLife();
        initLife();
    }

    // Add a life if possible
    public void incrementLife()
    {
        // Adds one life; at the maximum the value is clamped and no heart changes, otherwise the
        // first unlit heart from index 0 is lit.
        life++;
        if (life > Blacksmith.Instance.getNumberOfLife())
        {
            life = Blacksmith.Instance.getNumberOfLife();
        }
        else
        {
            int nbLife = lives.Count;
            Life currentLife;
            
            // Ajour le premier dispo
            for (int i = 0; i < nbLife; i++)
            {
                currentLife = lives[i];
                if (!currentLife.isActive())
                {
                    currentLife.setActive(true);
                    break;
                }
            }
        }
    }

    /// <summary>
    /// Removes one life and unlights the highest-index lit heart, so hearts go out from the left.
    /// When life reaches 0 or below, makeGameOver runs; if every heart is already unlit the loop
    /// changes nothing.
    /// </summary>
    public void decrementLife()
    {
        life--;
        
        Life currentLife;
        int nbLife = lives.Count;

        // Decrement first life available
        for (int i = nbLife - 1; i >= 0; i--)
        {
            currentLife = lives[i];
            if (currentLife.isActive())
            {
                currentLife.setActive(false);
                break;
            }
        }

        if (life <= 0)
        {
            makeGameOver();
        }
    }

    /// <summary>
    /// Ends the game once: during the tutorial, or when the game is already over, it only clears
    /// the board. A regular game stops play, saves the inventory, clears the NPCs, resets the bet
    /// and schedules the recap. A tournament sets recap mode, notifies the tournament view and
    /// shows its game-over screen two seconds later by name through Invoke.
    /// </summary>
    public void makeGameOver()
    {
        if (session.hasDoneTuto() && !gameOver)
        {
            if (!tournamentActive)
            {
                gameOver = true;

                // Font size 50 for the game-over banner.
                displayTextMessage(LanguageManager.Instance.getString("game_over"), 50);

                if (board != null)
                    board.displayBoardGameOver();

                if (musicManager != null)
                {
                    musicManager.pauseMusic();
                }
                playSound(SoundManager.SOUND_ID.GAME_OVER);
                pause = true;
                if (session != null)
                    session.leaveAllNpc();
                if (inventory != null)
                    inventory.saveInventoryAndShop();
                // gameOver is already true here, so displayRecap skips the day-completed message
                // and the bet check and only saves and schedules the recap, 2.5 seconds later.
                displayRecap(1f);
                BetManager.Instance.reinitBet();
            }
            else
            {
                recapMode = true;
                gameOver = true;
                pause = true;
                if (board != null)
                    board.displayBoardGameOver();
                if (musicManager != null)
                    musicManager.pauseMusic();
                playSound(SoundManager.SOUND_ID.GAME_OVER);
                if (tournamentView != null)
                    tournamentView.makeGameOver();
                Invoke("displayGameOverTournament", 2f);
            }
        }
        else
        {
            // Tutorial sessions, or a second call after game over, only remove every element from
            // the board.
            board.destroyAllElement();
        }
    }

    /// <summary>
    /// Paused means game over, an explicit pause, or any popup on screen.
    /// </summary>
    public bool gameIsPaused()
    {
        return (gameOver || pause || currentPopup != null);
    }

    public void pauseGame()
    {
        pause = true;
    }

    public void resumeGame()
    {
        pause = false;
    }

    public bool gameIsOver()
    {
        return gameOver;
    }

    /// <summary>
    /// Opens the quest panel as the current popup only when no popup is shown; it adds no
    /// background here.
    /// </summary>
    public void displayQuest()
    {
        if (currentPopup == null)
        {
            currentPopup = questPanel.transform;
            questPanel.init();
        }
    }

    public void displayBlackTransparentBG()
    {
        screenManager.displayBlackTransparentBG();
    }

    public void hideBlackTransparentBG()
    {
        screenManager.hideBG();
    }

    // Display the weapon's popup
    public void displayWeaponPopup(Weapon pWeapon)
    {
        // Opens only when no popup is shown; a request made while another popup is open is dropped
        // rather than queued.
        if (currentPopup == null)
        {
            PopupWeapon popup = Instantiate<PopupWeapon>(popupWeaponPrefab);
            currentPopup = popup.transform;
            popup.init(pWeapon);
            // Display black background
            screenManager.displayBlackTransparentBG();
        }
    }

    // Display the skill's popup
    public void displaySkillPopup(SkillView pSkillView)
    {
        if (currentPopup == null)
        {
            PopupSkill popup = Instantiate<PopupSkill>(popupSkillPrefab);
            currentPopup = popup.transform;
            popup.init(pSkillView);
            // Display black background
            screenManager.displayBlackTransparentBG();
        }
    }

    // Display the gold's popup
    public void displayGoldPopup()
    {
        // Slides in from 10 units left of the camera over half a second; like the weapon popup, it
        // is dropped when another popup is open.
        if (currentPopup == null)
        {
            PopupGoldAndGem popup;
            popup = Instantiate(popupGold, new Vector3(UnityEngine.Camera.main.transform.position.x - 10f,
                UnityEngine.Camera.main.transform.position.y, -5f), Quaternion.identity) as PopupGoldAndGem;
            iTween.MoveTo(popup.gameObject, iTween.Hash("x",UnityEngine.Camera.main.transform.position.x,
                "y",UnityEngine.Camera.main.transform.position.y, "time",.5f));
            popup.init(true, LanguageManager.Instance.getString("buy_gold"));
                currentPopup = popup.transform;
                // Display black background
                screenManager.displayBlackTransparentBG();
            
        }
    }

    // Display google play services popup
    public void displayPopupGooglePlay()
    {
        if (currentPopup == null)
        {   
            Popup popup;
            popup = Instantiate(popupGooglePlayPrefab, new Vector3(UnityEngine.Camera.main.transform.position.x - 10f,
                UnityEngine.Camera.main.transform.position.y, -5f), Quaternion.identity) as Popup;
            iTween.MoveTo(popup.gameObject, iTween.Hash("x", UnityEngine.Camera.main.transform.position.x,
                "y", UnityEngine.Camera.main.transform.position.y, "time", .5f));
            
            currentPopup = popup.transform;
            // Display black background
            screenManager.displayBlackTransparentBG();
        }
}

    // Display choose tournament popup
    public void displayPopupChooseLeague()
    {
        if (currentPopup == null)
        {
            // A tournament already in progress is resumed on its saved league without the league
            // popup; the "cLeague" key comes from the tournament JSON saved in
            // saveCurrentGameData.
            if (hasStartedATournament())
            {
                JSONNode loadData = JSON.Parse(PlayerInfo.Instance.getTournamentData());
                displayTournament((Constants.LEAGUE_ID)loadData["cLeague"].AsInt);
                tournamentView.StartTournament(false);
            }
            else
            {
                Popup popup;
                popup = Instantiate(popupChooseLeague, new Vector3(UnityEngine.Camera.main.transform.position.x - 10f,
                    UnityEngine.Camera.main.transform.position.y, -5f), Quaternion.identity) as Popup;
                iTween.MoveTo(popup.gameObject, iTween.Hash("x", UnityEngine.Camera.main.transform.position.x,
                    "y", UnityEngine.Camera.main.transform.position.y, "time", .5f));

                currentPopup = popup.transform;
                // Display black background
                screenManager.displayBlackTransparentBG();
            }
        }
    }

    /// <summary>
    /// An empty tournament data string means no tournament is in progress.
    /// </summary>
    public bool hasStartedATournament()
    {
        return PlayerInfo.Instance.getTournamentData() != string.Empty;
    }

    /// <summary>
    /// Unlike the other popups, this one always shows: any current popup is destroyed and the slot
    /// is advanced through closePopup before the new one is placed in it.
    /// </summary>
    public void displayPopupGoogleSynchroDone()
    {
        if (currentPopup != null)
        {
            Destroy(currentPopup.gameObject);
            closePopup();
        }
            Popup popup;
            popup = Instantiate(popupGoogleSynchroDonePrefab, new Vector3(UnityEngine.Camera.main.transform.position.x - 10f,
                    UnityEngine.Camera.main.transform.position.y, -5f), Quaternion.identity) as Popup;
            iTween.MoveTo(popup.gameObject, iTween.Hash("x", UnityEngine.Camera.main.transform.position.x,
                "y", UnityEngine.Camera.main.transform.position.y, "time", .5f));

            currentPopup = popup.transform;
            // Display black background
            screenManager.displayBlackTransparentBG();
    }

    // Display the reward's popup
    public void displayPopupRewardGold(int pValue, string pTitle)
    {
        // Shows the reward only; callers add the gold themselves, as the share callback and
        // displayNewLegendaryRecipe do.
        PopupReward popup = displayPopupReward();
        popup.displayGoldReward(pValue, pTitle);
    }

    public void displayPopupRewardGoldFromDisableAds(int pValue, string pTitle)
    {
        PopupReward popup = displayPopupReward();
        popup.displayGoldReward(pValue, pTitle);
        // Same popup, placed at world y 0 after it is set up.
        popup.transform.setYPosition(0);
    }

    // Display the reward's popup
    public void displayPopupRewardStoneComp(int pValue, string pTitle)
    {
        PopupReward popup = displayPopupReward();
        popup.displayStoneReward(pValue, pTitle);
    }

    // Display the reward's popup
    public void displayPopupRewardChest(Constants.CHEST_TYPE pChestType, string pTitle, short pNpcIndex)
    {
        // Four-argument form that marks the chest as not standalone.
        displayPopupRewardChest(pChestType, pTitle, pNpcIndex, false);
    }

    public void displayPopupRewardChest(Constants.CHEST_TYPE pChestType, string pTitle, short pNpcIndex, bool pStandAloneChest)
    {
        PopupReward popup = displayPopupReward();
        popup.displayChest(pChestType, pTitle, pNpcIndex, pStandAloneChest);
    }

    /// <summary>
    /// Builds a reward popup at the camera centre, hidden at first. It is shown at once when the
    /// slot is free, otherwise queued in the PopupManager. Either way the scale animation is set
    /// and the popup is returned, so the caller can fill it even when it is queued.
    /// </summary>
    public PopupReward displayPopupReward()
    {
        // Display a popup reward
        PopupReward popup = Instantiate(popupRewardPrefab, new Vector3(UnityEngine.Camera.main.transform.position.x,
                   UnityEngine.Camera.main.transform.position.y, -5f), Quaternion.identity) as PopupReward;
        popup.gameObject.SetActive(false);

        if (currentPopup == null)
        {
            currentPopup = popup.transform;
            // Display black background
            screenManager.displayBlackTransparentBG();
            currentPopup.gameObject.SetActive(true);
        }
        else
        {
            // Too many popup to be displayed
            popupManager.addPopup(popup.gameObject);
        }
        iTween.ScaleFrom(popup.gameObject, iTween.Hash("x", 0f, "y", 0f,
            "time", 0.4f, "easeType", "easeOutBack"));
        return popup;
    }

    /// <summary>
    /// Returns the popup only when it is shown at once; a queued popup gives null, so callers must
    /// check before using the result.
    /// </summary>
    public PopupTutoEvent displayPopupTutoEvent(string pTitle, string pDescription, Sprite pSprite = null)
    {
        PopupTutoEvent popup = Instantiate(popupTutoEventPrefab, new Vector3(UnityEngine.Camera.main.transform.position.x,
                   UnityEngine.Camera.main.transform.position.y, -5f), Quaternion.identity) as PopupTutoEvent;
        popup.init(pTitle, pDescription, pSprite);
        // Parented to the camera so it follows later camera moves.
        popup.transform.parent = UnityEngine.Camera.main.transform;

        if (currentPopup == null)
        {
            currentPopup = popup.transform;
            // Display black background
            screenManager.displayBlackTransparentBG();
            return popup;
        }
        // Too many popup to be displayed
        popupManager.addPopup(popup.gameObject);
        return null;
    }

    /// <summary>
    /// Always created and animated in; when another popup is open, it is queued and waits for
    /// closePopup.
    /// </summary>
    public void displayPopupBet()
    {
        PopupBet popup;
        popup = Instantiate(popupBetPrefab, new Vector3(UnityEngine.Camera.main.transform.position.x-10f, 
		                                                UnityEngine.Camera.main.transform.position.y, -5f), 
                                                Quaternion.identity) as PopupBet;
		iTween.MoveTo(popup.gameObject, iTween.Hash("x",UnityEngine.Camera.main.transform.position.x, 
		                                            "y",UnityEngine.Camera.main.transform.position.y,
		                                            "time",0.5f));
        if (currentPopup == null)
        {
            currentPopup = popup.transform;
            // Display black background
            screenManager.displayBlackTransparentBG();
        }
        else
        {
            // Too many popup to be displayed
            popupManager.addPopup(popup.gameObject);
        }
    }

    /// <summary>
    /// Does nothing below the bet unlock level; it slides from world x -10 to the origin rather
    /// than to the camera position used by the other popups.
    /// </summary>
    public void displayPopupBetInit()
    {
        if (Blacksmith.Instance.getLevel() >= TutorialManager.LEVEL_FOR_UNLOCK_BET)
        {
            PopupBetInit popup;
            popup = Instantiate(popupBetInit, new Vector3(-10f, 0f, -5f), Quaternion.identity) as PopupBetInit;
            iTween.MoveTo(popup.gameObject, iTween.Hash("x", 0f, "y", 0f,
                                                    "time", 0.5f));
            if (currentPopup == null)
            {
                currentPopup = popup.transform;
                // Display black background
                screenManager.displayBlackTransparentBG();
            }
            else
            {
                // Too many popup to be displayed
                popupManager.addPopup(popup.gameObject);
            }
        }
    }

    /// <summary>
    /// Gem version of the gold popup that queues instead of being dropped when another popup is
    /// open.
    /// </summary>
    public void displayGemPopup()
    {
        PopupGoldAndGem popup;
        popup = Instantiate(popupGold, new Vector3(UnityEngine.Camera.main.transform.position.x - 10f,
            UnityEngine.Camera.main.transform.position.y, -5f), Quaternion.identity) as PopupGoldAndGem;
        iTween.MoveTo(popup.gameObject, iTween.Hash("x", UnityEngine.Camera.main.transform.position.x,
            "y", UnityEngine.Camera.main.transform.position.y, "time", .5f));
        popup.init(false, LanguageManager.Instance.getString("buy_gem"));
        if (currentPopup == null)
        {
            currentPopup = popup.transform;
            // Display black background
            screenManager.displayBlackTransparentBG();
        }
        else
        {
            // Too many popup to be displayed
            popupManager.addPopup(popup.gameObject);
        }
    }

    /// <summary>
    /// Only advances the popup slot; the popup object itself is closed by its caller, as
    /// hideBubbleWeaponPopup does. The next queued popup takes the slot at once, so no other popup
    /// can claim it during the 0.4-second wait before it appears.
    /// </summary>
    public void closePopup()
    {
        GameObject nextPopup = popupManager.getNextPopup();
        if (nextPopup == null)
        {
            // Hide black mask
            screenManager.hideBG();
            // Do to Game
            currentPopup = null;
        }
        else {
            currentPopup = nextPopup.transform;
            StartCoroutine(waitAndDisplayPopup(nextPopup));
        }
    }

    /// <summary>
    /// Activates the queued popup after the closing one has had 0.4 seconds to disappear, and
    /// centres it on the camera.
    /// </summary>
    private IEnumerator waitAndDisplayPopup(GameObject pPopupGo)
    {
        // Hide the current pupap
        yield return new WaitForSeconds(0.4f);
        pPopupGo.SetActive(true);
        currentPopup = pPopupGo.transform;
        currentPopup.transform.position = new Vector3(UnityEngine.Camera.main.transform.position.x,
                UnityEngine.Camera.main.transform.position.y, -5f);
    }

    // Display the element's popup
    public void displayItemPopup(Element pElement)
    {
        // During the recap the open popup is pushed back onto the queue, so the item popup can
        // open over it and the old one returns on close.
        if (recapMode && currentPopup != null)
        {
            popupManager.addPopup(currentPopup.gameObject, true);
            
        }
        // Opens during the recap, during unpaused play, or from the inventory when no popup is
        // shown; in any other case it does nothing.
        if (recapMode || !Instance.gameIsPaused() || (Instance.inventoryMode && currentPopup == null))
        {
            PopupItem popup = Instantiate<PopupItem>(popupItemPrefab); 
            currentPopup = popup.transform;
            popup.init(pElement);
            // Display black background
            screenManager.displayBlackTransparentBG();
        }
    }

    // Display the weapon's popup
    public void displayBubbleWeaponPopup(Npc pNpc, NpcWantedWeapon pWantedWeapon)
    {
        // Only while play runs and no popup is shown. The NPC's position and scale on the board
        // are stored first, so hideBubbleWeaponPopup can return it there after it is enlarged and
        // moved to x 0.
        if (currentPopup == null && !pause)
        {
            PopupBubble popup;
            pNpc.decalSortingLayer("UI", -10);
            pNpc.PositionInBoard = pNpc.transform.position;
            pNpc.ScaleInBoard = pNpc.transform.localScale;
            iTween.ScaleAdd(pNpc.gameObject, iTween.Hash("x", .1f, "y", .1f,
                "time", 0.3f));
            iTween.MoveTo(pNpc.gameObject, iTween.Hash("x", 0f,
                "time", 0.4f));
            if (pNpc.isHero)
            {
                popup = Instantiate<PopupBubble>(popupBubbleWeaponnPrefab);
            }
            else {
                popup = Instantiate<PopupBubble>(popupBubbleGuard);
            }
            currentPopup = popup.transform;
            popup.init(pNpc, pWantedWeapon);
            bubbleManager.hideAllBubbles();
            // Display black background
            screenManager.displayBlackTransparentBG();
        }
    }

    // Hide the weapon's popup if it's necessary
    public void hideBubbleWeaponPopup(Npc pNpc)
    {
        // Acts only when the current popup is a bubble popup: the NPC goes back to the Npc sorting
        // layer at its queue depth and to its stored position and scale, then the popup closes and
        // the slot advances.
        if (currentPopup != null && currentPopup.GetComponent<PopupBubble>() != null)
        {
            pNpc.decalSortingLayer("Npc", 10);
            pNpc.decalLayer(session.getNpcPositionInQueue(pNpc));
            iTween.ScaleTo(pNpc.gameObject, pNpc.ScaleInBoard, 0.3f);
            iTween.MoveTo(pNpc.gameObject, pNpc.PositionInBoard, 0.3f);
            currentPopup.GetComponent<PopupBubble>().close();
            closePopup();
        }
    }

    // Get if popup displayed is a PopupBubble
    public bool isDiplayingWeaponPopup()
    {
        return (currentPopup != null && currentPopup.GetComponent<PopupBubble>() != null);
    }

    // Get if popup is displayed
    public bool isDiplayingPopup()
    {
        return (currentPopup != null);
    }

    // Get if popup displayed is a PopupBubble and is it's owner pNpc
    public bool isDiplayingMyWeaponPopup(Npc pNpc)
    {
        // The owner is matched by comparing the popup's displayed NPC name with the NPC's name, so
        // two NPCs with the same name count as the same owner.
        return (isDiplayingWeaponPopup() && currentPopup.GetComponent<PopupBubble>().npcName.text == pNpc.getName());
    }

    // Display the inventory & hide village
    public void displayInventory()
    {
        // Display background
        screenManager.displayBlackFade(0.3f);
        // The black fade starts now, and the camera move waits 0.25 seconds so it happens under
        // the fade.
        displayInventory(0.25f);
    }

    // Display the inventory & hide village after a delay
    public void displayInventory(float pDelay)
    {
        inventoryMode = true;
        gameView.bgTop.hideSunAndMoon();
        // The inventory sits at camera x 9.85; hideInventory brings the camera back to x 0.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", 9.85f,
            "time", 0.5f, "easeType", "easeOutQuart", "delay", pDelay));
        inventory.initDisplay();
    }

    // Hide the inventory & display village
    public void hideInventory()
    {
        // Opened from the village with no item on the inventory button: back to the village
        // through btGameBackAction. Otherwise back to the board, where displayNewGameSession runs
        // again after one second and the day's message is shown if newSession is still set.
        if (inventory.CameFromVillage && board.btInventory.getItem() == null)
        {
            inventoryMode = false;
            inventory.CameFromVillage = false;
            villageMode = true;
            btGameBackAction();
            screenManager.displayBlackFade(0.5f);
        }
        else
        {
            StartCoroutine(displayNewGameSession());

            inventoryMode = false;
            gameView.bgTop.mustShowSunAndMoon(session.getSeasonId());
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", 0f,
                "time", 0.5f, "easeType", "easeOutQuart"));
            if (board.btInventory.getItem() == null)
            {
                // The inventory button is closed only when it holds no item.
                board.btInventory.close();
            }
            bubbleManager.displayAllLittleBubblesDirect();
        }
    }
    
    public void displayRecap(float pDelay=0f)
    {

        if (!recapMode)
        {
            // The day is saved, to the cloud too, before recapMode is set: saveGame skips while the
            // recap is active.
            saveGame(true);
            recapMode = true;
            // After a game over, makeGameOver has already shown its message and paused the music,
            // so only the save and the recap schedule apply.
            if (!gameIsOver())
            {
                displayTextMessage(LanguageManager.Instance.getString("day_completed"), 60);

                if (musicManager != null)
                {
                    musicManager.pauseMusic();
                }
				playSound(SoundManager.SOUND_ID.LEVEL_COMPLETE);
                // The bet is judged by name through Invoke 0.3 seconds later, against the board as
                // it stands at the end of the day.
                Invoke("checkBet", 0.3f);
            }

            StartCoroutine(waitAndDisplayRecap(pDelay + 1.5f));
        }
    }

    /// <summary>
    /// Jumps the camera to the recap area and shows the full-screen ad view, then shows the
    /// interstitial.
    /// </summary>
    public void showFullAdView()
    {
        recapMode = false ;
        screenManager.hideCurrentScreen();
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", -9.85f,"y",13.85f,
            "time", 0.01f, "easeType", "easeOutQuart"));
        screenManager.displayFullAdView();
        showInterstitialAds();
    }

    // Manage the display of the recap
    private IEnumerator waitAndDisplayRecap(float pDelay)
    {
        // While a popup is still on screen, the recap retries every second until the slot is free;
        // duringTransition is cleared on each pass.
        yield return new WaitForSeconds(pDelay);
        // Pas de popup de storyline prévu
        if (currentPopup == null)
        {
            recapMode = true;
            iTween.MoveTo(Camera.main.gameObject, iTween.Hash("y", 13.85f, "x", 0f,
                "time", 1f, "easeType", "easeOutQuart"));
            screenManager.displayRecap(session);
            // The board view is hidden by name one second later, after the camera has finished
            // moving up.
            Invoke("hideGameView", 1f);
        }
        // Sinon on attend
        else {
            StartCoroutine(waitAndDisplayRecap(1f));
        }
        duringTransition = false;
    }

    private void hideGameView()
    {
        gameView.bgTop.hideSunAndMoon();
        gameView.gameObject.SetActive(false);
    }

    /// <summary>
    /// Starts the next day from the recap; it does nothing when already in village mode, so a
    /// second call cannot skip a day.
    /// </summary>
    public void hideRecap()
    {
        if(!villageMode)
        {
            villageMode = true;
            duringTransition = false;
            // Fade da nuit
            screenManager.displayBlackFade(0.4f, 0f);
            recapMode = false;
            
            screenManager.hideCurrentScreen();

            // Sky and sun are set for the next session id before the session itself is advanced.
            gameView.bgTop.setDay(true, (short)(session.getId() + 1));
            short oldSeasonId = session.getSeasonId();

            session.startNewSession((short)(session.getId() + 1));

            gameView.bgTop.mustShowSunAndMoon(session.getSeasonId());
            // On a un voleur prévu pour le prochain passage et on ne veut pas le voir là => on le remet à 0
            if (nbThiefDays == 0 && thiefRewardType == -1)
            {
                // A thief scheduled for now (0 days) with no reward chosen is cleared and saved,
                // and the village hides it.
                reinitThief();
                village.hideThief();
            }
            else if (nbThiefDays > 0)
            {
                // A thief with days left counts down by one day per new day.
                nbThiefDays--;
            }
            else
            {
                // On tire au hasard la présence du voleur
                if (thiefRisk > UnityEngine.Random.Range(0f, 1f)) {
                    // Come back tomorrow
                    nbThiefDays = 0;
                    // A roll below thiefRisk schedules the thief with no reward and resets the
                    // risk. Otherwise the risk grows by 0.1, so after three missed days it is 0.3
                    // and the next roll succeeds about 30% of the time.
                    thiefRewardType = -1;
                    thiefRisk = 0f;
                }
                else
                {
                    // Increase probablity for next time
                    incrementThiefRisk();
                }
            }

            BetManager.Instance.reinitBet();
            // The integer Random.Range excludes its upper bound, so it returns 0, 1 or 2 and a bet
            // is offered one day in three.
            mustCreateBet = (UnityEngine.Random.Range(0, 3) == 0);
                
            // Affichage de la nouvelle saison
            if (oldSeasonId != session.getSeasonId())
            {
                // On a season change the village appears only after 7 seconds, when the season
                // view has faded out and been destroyed.
                displayNewSeason(session.getSeasonId());
                displayVillage(7f, 0.01f, session.getListOfWaitingAndCurrentNpc());
                // happy new year popup
                if(Blacksmith.Instance.HasDoneTuto && Blacksmith.Instance.getDayFromBeginning() % (Session.NB_SESSION_PER_SEASON * 4) == 1){
                    // The new-year reward comes 8 seconds later, on days where dayFromBeginning
                    // leaves remainder 1 after division by four times NB_SESSION_PER_SEASON, and
                    // only once the tutorial is done.
                    Invoke("displayPopupHappyNewYear", 8f);
                }
            }
            else
            {
                // Display Village
                displayVillage(.1f, .01f, session.getListOfWaitingAndCurrentNpc());
            }
            village.moveNpcFromPath(session.getListOfWaitingAndCurrentNpc());
            
            newSession = true;
            // recapMode was cleared above, so this save is not skipped.
            saveGame();
        }
    }

    /// <summary>
    /// Called by name through Invoke: grants one skill gem and shows it as a stone reward.
    /// </summary>
    public void displayPopupHappyNewYear()
    {
        // skill gems
        addSkillGem(1);

        // display popup
        displayPopupRewardStoneComp(1, LanguageManager.Instance.getString("new_year"));
    }

    /// <summary>
    /// Adds to the stored gem count as a short, then refreshes the academy label in the village
    /// and, if the academy screen is open, its own counter.
    /// </summary>
    public void addSkillGem(int pGem)
    {
        // skill gems
        Blacksmith.Instance.setSkillGemNumber((short)(Blacksmith.Instance.getSkillGemNumber() + pGem));

        // Mise à jour de l'affichage sur l'academy
        village.updateGemOnAcademy();

        // Mis à jour du nb aussi dans l'academy si l'utilisateur regarde les skill.
        if (screenManager.getCurrentScreen() != null && screenManager.getCurrentScreen().GetComponent<Academy>() != null)
        {
            screenManager.getCurrentScreen().GetComponent<Academy>().updateSkillGem();
        }
    }

    public void hideRecapAdventurer(Session pSession)
    {
        screenManager.hideCurrentScreen();
        screenManager.displayRegularRecap(pSession);
    }

	/// <summary>
	/// Unlocks a free tournament with its marker, pauses the music and shows the season view on the
	/// camera: it fades in over one second, fades out from six seconds and is destroyed at seven.
	/// </summary>
	public void displayNewSeason(short pSeason)
	{
        Blacksmith.Instance.freeTournament = true;
        village.btTournament.displayExclamationMark(true);
        musicManager.pauseMusic();
        playSound(SoundManager.SOUND_ID.WEAPON_LEGENDARY, .2f);
        SeasonChangeView nextSeason = Instantiate<SeasonChangeView>(seasonChangeVIewPrefab);
        nextSeason.transform.parent = UnityEngine.Camera.main.transform;
        nextSeason.transform.setXYLocalPositions(0f, 0f);
        nextSeason.displaySeason(pSeason);
        iTween.FadeFrom(nextSeason.gameObject, iTween.Hash("amount", 0f, "time", 1f));
		iTween.FadeTo(nextSeason.gameObject, iTween.Hash("amount", 0f, "time", 1f, "delay", 6f));
		Destroy(nextSeason.gameObject,7f);
	}

    // Display the village
    public void displayVillage(float pDelay, float pSpeed, List<short> pNpc)
    {
		// Clears game over and switches to the paused village mode before moving the camera to x
		// -9.85, y 1; checkQuestsAndEvents runs by name when the move ends.
		gameOver = false;
        if (musicManager != null)
        {
            musicManager.playMenuMusic();
        }
        village.gameObject.SetActive(true);
        screenManager.hideCurrentScreen();

        // Now only village
        villageMode = true;
        pause = true;
        tournamentActive = false;

        village.init(session);
        displayVillageDetails();
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", -9.85f,
        "y", 1f, "time", pSpeed, "easeType", "easeOutQuad", "delay", pDelay, 
        "onComplete", "checkQuestsAndEvents", "onCompleteTarget", gameObject));
        village.displayNpc(pNpc);
        // The inventory button is shown only from the shop unlock level.
        if (board.btInventory != null)
        {
            board.btInventory.gameObject.SetActive(Blacksmith.Instance.getLevel() >= TutorialManager.LEVEL_FOR_UNLOCK_SHOP);
        }
        checkXpTournament();
    }

    /// <summary>
    /// Runs when the camera reaches the village. Each tutorial-event popup below goes through
    /// displayPopupTutoEvent, so several unlocks on the same arrival queue up one after another.
    /// </summary>
    private void checkQuestsAndEvents()
    {
        musicManager.resumeMusic();
        village.displayButtons();
        gameView.gameObject.SetActive(false);
        questPanel.validQuests(village.xpGauge);
        if (Blacksmith.Instance.HasDoneTuto && !Blacksmith.Instance.HasReceiveEarlyAdopter)
        {
            displayPopupRewardStoneComp(2, LanguageManager.Instance.getString("early_adopter"));
            addSkillGem(2);
        }
        // Set on every arrival, so the early-adopter gems are given only when the tutorial was
        // already done the first time this runs.
        Blacksmith.Instance.HasReceiveEarlyAdopter = true;
        if (!session.hasDoneTuto() && session.getCurrentTutoState() == 0)
        {
            displayPopupTutoEvent("tuto_event_title", "introduction", null);
            village.btPlay.displayExclamationMark(true);
        }
        // Each unlock hint (contracts, academy chest, tournament) is shown once: its seen flag is
        // set as soon as the level is reached.
        if (!Blacksmith.Instance.hasSeenContract && Blacksmith.Instance.getLevel() >= TutorialManager.LEVEL_FOR_UNLOCK_QUEST)
        {
            village.btQuest.displayExclamationMark(true);
            Blacksmith.Instance.hasSeenContract = true;
            displayPopupTutoEvent("tuto_event_title", "contracts_panel", null);
        }
        
        if (!Blacksmith.Instance.hasSeenKorek && Blacksmith.Instance.getLevel() >= TutorialManager.LEVEL_FOR_UNLOCK_KOREK)
        {
            village.btAcademy.displayExclamationMark(true);
            Blacksmith.Instance.hasSeenKorek = true;
            displayPopupTutoEvent("tuto_event_title", "event_buy_chest", null);
        }

        if (Blacksmith.Instance.getLevel() >= TutorialManager.LEVEL_FOR_UNLOCK_TOURNAMENT &&
            !Blacksmith.Instance.hasSeenTournament)
        {
            Blacksmith.Instance.hasSeenTournament = true;
            Blacksmith.Instance.freeTournament = true;
            village.btTournament.displayExclamationMark(true);
            displayPopupTutoEvent("tuto_event_title", "event_tournament_unlocked", null);
        }
    }

    public void updateGemOnAcademy()
    {
        village.updateGemOnAcademy();
    }

    // Display details of the village's init
    private void displayVillageDetails()
    {
        village.displayDetails(session);
    }

    // Display the academy
    public void displayAcademy()
    {
        screenManager.displayAcademy();
        hideVillage();
    }

    public void displayOptions()
    {
        screenManager.displayOptions();
        hideVillage();
    }

    public void displayVictory()
    {
        recapMode = false ;
        screenManager.hideCurrentScreen();
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", -9.85f, "y", 13.85f,
            "time", 0.01f, "easeType", "easeOutQuart"));
        screenManager.displayVictory();
    }

    public void displayGameOver()
    {
        recapMode = false;
        screenManager.hideCurrentScreen();
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", -9.85f, "y", 13.85f,
            "time", 0.01f, "easeType", "easeOutQuart"));
        screenManager.displayGameOver();
    }

    public void displayGameOverTournament()
    {
        screenManager.hideCurrentScreen();
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", -9.85f, "y", 13.85f,
            "time", 0.01f, "easeType", "easeOutQuart"));
        screenManager.displayGameOverTournament();
    }

    // Display the bank
    public void displayBankView()
    {
        screenManager.displayBank();
        hideVillage();
    }

    // Display the stats
    public void displayStats()
    {
        screenManager.displayStats();
        hideVillage();
    }

    /// <summary>
    /// Puts the sun and moon back at their fixed local x positions before hiding them and the
    /// village.
    /// </summary>
    private void hideVillage()
    {
        gameView.bgTop.sun.transform.localPosition = new Vector3(-1.5f, gameView.bgTop.sun.transform.localPosition.y, gameView.bgTop.sun.transform.localPosition.z);
        gameView.bgTop.moon.transform.localPosition = new Vector3(1.7f, gameView.bgTop.moon.transform.localPosition.y, gameView.bgTop.moon.transform.localPosition.z);
        gameView.bgTop.hideSunAndMoon();
        village.gameObject.SetActive(false);
    }

    // Display tournament screen
    public void displayTournament(Constants.LEAGUE_ID pLeagueId)
    {
        // The camera moves after half a second. board switches to the tournament view's board
        // before initTournament, and tournamentView is stored last, so the tournament helpers stay
        // inactive until this method ends.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", 0f,
            "y", 1f, "time", 0.01f, "delay", 0.5f));
        league = pLeagueId;
        tournamentActive = true;
        GameView gameTournamentView = screenManager.displayTournament();
        hideVillage();
        board = gameTournamentView.board;
        board.mineralGun.displayAppearsAnim();
        initTournament();
        tournamentView = gameTournamentView.GetComponent<TournamentView>();
    }

    // Display game fromg village screen
    public void displayGame()
    {
        // Enters the board from the village: camera to x 0, y 1 after half a second under a black
        // fade, with board reset to the main view.
        iTween.MoveTo(Camera.main.gameObject, iTween.Hash("x", 0f,
            "y", 1f, "time", 0.01f, "easeType", "easeOutQuart", "delay", 0.5f));
        screenManager.displayBlackFade(0.3f);
        board = gameView.board;

        // Clic on magic tuto
        if (!session.hasDoneTuto() && session.getCurrentTutoState() == 16 && Blacksmith.Instance.getSkillLevel(0) >= 1)
        {
            // Tutorial step 16 advances when the board is entered with skill 0 at level 1 or more.
            session.updateAndCheckTuto();
        }
        initDisplayGame(true);
        village.gameObject.SetActive(false);
        // The board's own coroutine checks for game over on entry.
        StartCoroutine(board.checkGameOver());
    }

    /// <summary>
    /// Pauses play, leaves village and inventory modes and starts the game music; the tournament
    /// view sets up the rest.
    /// </summary>
    public void initTournament()
    {
        pauseGame();
        villageMode = false;
        inventoryMode = false;
        if (musicManager != null)
        {
            musicManager.playGameMusic();
        }
    }

    /// <summary>
    /// Pauses play until the board resumes it, starts the one-time init on the first entry, and
    /// shows the board view with the sun and moon at their fixed x positions. Boss days get boss
    /// music, other days game music.
    /// </summary>
    public void initDisplayGame(bool pDisplayMessageBossAndAdventurer)
    {
        pauseGame();
        villageMode = false;
        inventoryMode = false;
        if (!isStarted)
        {
            StartCoroutine(init());
            board.gameObject.SetActive(true);
        }
        gameView.gameObject.SetActive(true);
        gameView.bgTop.sun.transform.localPosition = new Vector3(-1.5f, gameView.bgTop.sun.transform.localPosition.y, gameView.bgTop.sun.transform.localPosition.z);
        gameView.bgTop.moon.transform.localPosition = new Vector3(1.7f, gameView.bgTop.moon.transform.localPosition.y, gameView.bgTop.moon.transform.localPosition.z);
        if (musicManager != null)
        {
            if (session.getBossId() != -1)
            {
                musicManager.playBossMusic();
            }
            else
            {
                musicManager.playGameMusic();
            }
        }

        if (pDisplayMessageBossAndAdventurer)
        {
            StartCoroutine(displayNewGameSession());
        }
    }
    
    /// <summary>
    /// After one second a full board ends the game. Otherwise the NPCs are placed, and on the first
    /// entry of the day one message is shown, in this order of priority: tutorial popup, boss
    /// message, adventurer message, bet setup. newSession is then cleared.
    /// </summary>
    public IEnumerator displayNewGameSession()
    {
        yield return new WaitForSeconds(1f);
        if (board.boardIsFull())
        {
            makeGameOver();
        }
        else
        {
            session.updateNpcsPosition();
            if (newSession)
            {
                if (!session.hasDoneTuto())
                {
                    session.currentPopupTuto = Instantiate<PopupTuto>(session.popupTutoPrefab);
                    session.currentPopupTuto.init(session.getCurrentTutoState(), 2f);
                }
                else if (session.getBossId() != -1)
                {
                    session.displayBossMesssage();
                }
                else if (session.isAdventurerSession())
                {
                    displayTextMessage(LanguageManager.Instance.getString("help_adventurer"), 50);
                    playSound(SoundManager.SOUND_ID.EPIC_QUEST);
                }
                else if (mustCreateBet)
                {
                   displayPopupBetInit();
                   mustCreateBet = false;
                }
                newSession = false;
            }
        }
    }

    public bool isInInventory()
    {
        return inventoryMode;
    }

    public bool isDuringRecap()
    {
        return recapMode;
    }

    /// <summary>
    /// Moves the board cursor onto the new slot or hides it for null; selecting the slot already
    /// selected changes nothing.
    /// </summary>
    public void setCurrentSlot(Slot pSlot)
    {
        if (currentSlot != pSlot)
        {
            // On déselectionne
            if (pSlot == null)
            {
                board.cursor.gameObject.SetActive(false);
            }
            // On sélectionne
            else
            {
                board.cursor.gameObject.SetActive(true);
                board.cursor.transform.position = pSlot.transform.position;
            }
            currentSlot = pSlot;
        }
    }

    public Slot getCurrentSlot()
    {
        return currentSlot;
    }

    /// <summary>
    /// Adds the gold first. A zero position skips the floating text, and zero gold skips the sound;
    /// the labels are refreshed in every case.
    /// </summary>
    public void addGold(int pGoldToAdd, Vector3 pPosition)
    {
        PlayerInfo.Instance.addGold(pGoldToAdd);
        if (pPosition != Vector3.zero)
        {
            iTween.Stop(gameView.goldMessage.gameObject);
            gameView.goldMessage.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            gameView.goldMessage.transform.position = new Vector3(pPosition.x + 1f, pPosition.y + 1f, pPosition.z);
            gameView.goldMessage.setTextDirect(pGoldToAdd);
            iTween.FadeTo(gameView.goldMessage.gameObject, iTween.Hash("amount", 1f, "time", 0.1f));
            iTween.MoveBy(gameView.goldMessage.gameObject, iTween.Hash("y", 0.5f, "time", 2.5f, "delay", 0.05f));
            iTween.FadeTo(gameView.goldMessage.gameObject, iTween.Hash("amount", 0f, "time", 1.5f, "delay", 1f));
        }

        if (pGoldToAdd != 0)
        {
            playSound(SoundManager.SOUND_ID.BUY_SELL);
        }

        updateGold();
    }

    /// <summary>
    /// Refreshes the board, inventory and village gold labels from PlayerInfo; the inventory label
    /// is skipped while no inventory exists.
    /// </summary>
    public void updateGold()
    {
        gameView.goldValue.setText(PlayerInfo.Instance.getGold());
        if (inventory != null)
        {
            inventory.goldValue.setText(PlayerInfo.Instance.getGold());
        }

        village.goldValue.setText(PlayerInfo.Instance.getGold());
    }

    /// <summary>
    /// Tournaments are scored by the tournament view, so this does nothing while one is active.
    /// </summary>
    public void addToScore(int pScoreToAdd, Vector3 pPosition)
    {
        if (!tournamentActive)
        {
            // Pas d'animation pour les petits scores
            int fontSize = 50 + pScoreToAdd / 100;
            // The floating text grows with the amount and stops at 150: +2500 gives size 75, and
            // +20000 would give 250, capped at 150.
            if (fontSize > 150)
            {
                fontSize = 150;
            }
            gameView.scoreMessage.fontSize = fontSize;
            gameView.scoreMessage.color = Color.black;
            
            addScoreDirect(pScoreToAdd);
            iTween.PunchScale(gameView.scoreValue.gameObject, iTween.Hash("x", 0.05f, "y", 0.05f, "time", 0.5f));
            gameView.scoreMessage.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
            gameView.scoreMessage.transform.position = new Vector3(pPosition.x, pPosition.y + 1f, pPosition.z);
            gameView.scoreMessage.text = "+" + pScoreToAdd;

            // Replace anim
            iTween.Stop(gameView.scoreMessage.gameObject);
            // Any running animation on the floating text is stopped first, so a new score restarts
            // the fade-in, rise and fade-out instead of mixing with the old one.
            iTween.FadeTo(gameView.scoreMessage.gameObject, iTween.Hash("amount", 1f, "time", 0.1f));
            iTween.MoveBy(gameView.scoreMessage.gameObject, iTween.Hash("y", 0.5f, "time", 2.5f, "delay", 0.05f));
            iTween.FadeTo(gameView.scoreMessage.gameObject, iTween.Hash("amount", 0f, "time", 1.5f, "delay", 1f));

            // Check acheivement millionnaire
            AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.MILLIONAIRE,
                score);
        }
    }

    /// <summary>
    /// Uses the tournament view's score text, so it needs a tournament view; the text shows "lvl. "
    /// with the amount and moves to pEndPosition over one second.
    /// </summary>
    public void displayAddLvlToGauge(int pScoreToAdd, Vector3 pPosition, Vector3 pEndPosition)
    {
        TextMesh scoreMessage = tournamentView.GetComponent<GameView>().scoreMessage;
        scoreMessage.transform.localScale = new Vector3(0.1f, 0.1f, 0.1f);
        scoreMessage.transform.position = new Vector3(pPosition.x, pPosition.y + 1f, pPosition.z);
        scoreMessage.text = "lvl. " + pScoreToAdd;
        // Replace anim
        iTween.FadeTo(scoreMessage.gameObject, iTween.Hash("amount", 1f, "time", 0.1f));
        iTween.MoveTo(scoreMessage.gameObject, iTween.Hash("position", pEndPosition, "time", 1f, "delay", 0.05f));
         iTween.FadeTo(scoreMessage.gameObject, iTween.Hash("amount", 0f, "time", 0.5f, "delay", 0.5f));
    }

    public void addScoreDirect(int pScoreToAdd)
    {
        // The addition is skipped when the total would reach 2101234567: a score of 2,101,000,000
        // plus 500,000 stays at 2,101,000,000.
        if (score + pScoreToAdd < 2101234567)
        {
            score += pScoreToAdd;
        }

        gameView.scoreValue.setTextDirect(score);
    }

    public int getScore()
    {
        return score;
    }

    // Display text message during the game!
    public void displayTextMessage(string pText, int pFontSize)
    {
        textMessagePrefab.transform.parent = transform;
        textMessagePrefab.transform.setXYLocalPositions(0, 0);
        textMessagePrefab.init(pText, pFontSize);
        playSound(SoundManager.SOUND_ID.NOTIFICATION);
    }

    public void displayTextMessage(string pText)
    {
        textMessagePrefab.transform.parent = transform;
        textMessagePrefab.transform.setXYLocalPositions(0, 0);
        textMessagePrefab.init(pText);
        playSound(SoundManager.SOUND_ID.NOTIFICATION);
    }

    /// <summary>
    /// Swaps the message text after pDelay with a vertical punch.
    /// </summary>
    private IEnumerator waitAndChangeMessage(TextMessage pTextMessage, string pString, float pDelay)
    {
        yield return new WaitForSeconds(pDelay);
        iTween.PunchScale(pTextMessage.message.gameObject, iTween.Hash("y", 0.3f, "time", 0.5f));
        pTextMessage.message.text = pString;
    }

    // Display text message when change satisfaction level
    public void displaySatisfactionMessage(string pText, int pValue, float pDelay)
    {
        // A new satisfaction message object is created on each call, so several can be on screen
        // at once.
        SatisfMessage message = Instantiate<SatisfMessage>(satisfactionMessagePrefab);
        message.init(pText, pValue, pDelay);
    }





    // Save the board during session
    public void saveForUndo()
    {
        // Uniquement pendant les jeux normaux
        if (!session.hasDoneTuto())
        {
            // Runs only while the tutorial is not finished; undo then rebuilds the board and
            // reloads the game data from what is stored here.
            board.saveBoard();
            saveCurrentGameData();
        }
    }

    // Undo to the last session
    public void undo()
    {
        // Destroy all element
        board.destroyAllElement(true);
        // Fill with saved elements
        board.fillElementWithSave();
        // Load others variable of the game
        loadGameDataFromSave();
    }

    /// <summary>
    /// Local save only, except on every fifth save, which also goes to the cloud.
    /// </summary>
    public void saveGame()
    {
        saveGame(false);
    }

    /// <summary>
    /// Skipped during the recap and before the tutorial is done. Otherwise the board, session and
    /// inventory save in turn, then this class's JSON, then the Blacksmith data, and last
    /// PlayerInfo writes everything.
    /// </summary>
    public void saveGame(bool pSaveInTheCloud)
    {
        // On ne sauvegarde pas pendant l'animation de la fin de journée
        if (!isDuringRecap() && Blacksmith.Instance.HasDoneTuto)
        {
            board.saveBoard();
            session.saveSession();
            inventory.saveInventoryAndShop();
            saveCurrentGameData();
            nbSave++;
            Blacksmith.Instance.saveData();
            // Cloud upload needs social features plus either an explicit request or a save count
            // that is a multiple of five: saves 5 and 10 upload, save 6 does not.
            PlayerInfo.Instance.saveCurrentData(PlayerInfo.Instance.canUseSocial() && (pSaveInTheCloud || (nbSave % 5 == 0)));
        }
    }

    // Save game before leaving
    private void saveCurrentGameData()
    {
        // Save game
        JSONNode saveData = JSON.Parse("{}");
        // A fresh JSON object is built on each save, so keys not written below are absent from the
        // result.
        saveData["score"].AsInt = score;
        for (int i = 0; i <= MineralGun.NB_MINERAL_IN_QUEUE; i++)
        {
            // Save minerals at (0,0)
            saveData["mineralsGun"][i].AsInt = board.mineralGun.mineralsQueue[i].getNature();
        }
        
        // Save molds
        for (int i = 0; i < 3; i++)
        {
            // Empty mold slots write nothing, leaving their index missing under "molds".
            if (board.slotMolds != null && 
                board.slotMolds.getElements() != null && 
                board.slotMolds.getElements()[i] != null)
            {
                // Save mold index
                if (board.slotMolds.getElements()[i].GetComponent<Molt>() != null)
                {
                    // Mold elements store their mold type; any other element in a mold slot stores
                    // its element id instead.
                    saveData["molds"][i].AsInt = board.slotMolds.getElements()[i].GetComponent<Molt>().getType();
                }
                else {
                    saveData["molds"][i].AsInt = board.slotMolds.getElements()[i].getId();
                }
            }
        }

        // if tournament active
        if (tournamentActive && TournamentView != null)
        {
            // Tournament saves go to the tournament data store with the league and the tournament
            // counters; life and thief state are left out.
            saveData["cLeague"].AsInt = (int)league;
            saveData["boardValue"].AsInt = TournamentView.boardValue.getValue();
            saveData["weaponValue"].AsInt = TournamentView.weaponTempValue.getValue();
            saveData["mineralValue"].AsInt = TournamentView.mineralTempValue.getValue();
            saveData["gaugeValue"].AsInt = TournamentView.gaugeCombo.CurrentValue;
            if (TournamentView.heroesBonus != null)
            {
                saveData["heroesBonus"].AsInt = TournamentView.heroesBonus.getValue();
            }
            saveData["combo"].AsInt = TournamentView.ComboLevel;
            if (TournamentView.supportNpc != null)
            {
                saveData["npc"].AsInt = TournamentView.supportNpc.getId();
            }
            string data = saveData.ToString();
            PlayerInfo.Instance.setTournamentGameData(data);
        }
        else
        {
            // Regular saves add lives and thief state and go to the game data store read by
            // loadGameDataFromSave.
            saveData["life"].AsInt = life;
            saveData["thiefDays"].AsInt = nbThiefDays;
            saveData["thiefReward"].AsInt = thiefRewardType;
            saveData["thiefRisk"].AsFloat = thiefRisk;
            string data = saveData.ToString();
            PlayerInfo.Instance.setGameData(data);
        }
    }

    // Display the spell cast message
    public IEnumerator displaySpellCastMessage(Sprite pSprite)
	{
        // Coroutine, so callers must start it with StartCoroutine. After half a second it centres
        // the spell message on the camera, plays the board's spell effect and covers the screen
        // briefly with the black background.
        yield return new WaitForSeconds(0.5f);
		SpellCastMessage message = Instantiate<SpellCastMessage>(spellMessagePrefab);
        message.transform.parent = null;
		message.transform.position = new Vector3(UnityEngine.Camera.main.transform.position.x, 
		                                         UnityEngine.Camera.main.transform.position.y, 0f);
        message.displaySpell(pSprite);
		board.displayUseSpell(message.transform.position);
		playSound(SoundManager.SOUND_ID.SPELL_CAST);
		// Display black background
		screenManager.displayBlackTransparentBG();
		screenManager.hideBG(1.5f, 2f);
	}

	// Display the potion drunk message
	public IEnumerator displayPotionDrunkMessage(Sprite pSprite)
	{
		// Same flow as the spell message, for a potion, with the drink sound.
		yield return new WaitForSeconds(0.5f);
		PotionDrunk message = Instantiate<PotionDrunk>(potionDrunkPrefab);
        message.transform.parent = null;
		message.transform.position = new Vector3(UnityEngine.Camera.main.transform.position.x, 
		                                         UnityEngine.Camera.main.transform.position.y, 0f);
		message.displaySpell(pSprite);
		board.displayUsePotion(message.transform.position);
		playSound(SoundManager.SOUND_ID.DRINK_POTION);
		// Display black background
		screenManager.displayBlackTransparentBG();
		screenManager.hideBG(1.5f, .8f);
	}

	public bool gameHasStarted()
	{
		return isStarted;
	}

    public Inventory getInventory()
    {
        return inventory;
    }
	
	public short getNbLife()
	{
		return life;
	}

    /// <summary>
    /// Plays at full pitch even before isLoaded is set.
    /// </summary>
    public void playSoundForced(SoundManager.SOUND_ID pSound)
    {
        playSound(pSound,1f);
    }

    /// <summary>
    /// Silent until Start has finished.
    /// </summary>
    public void playSound(SoundManager.SOUND_ID pSound)
    {
        if (isLoaded)
            playSound(pSound, 1f);
    }

    public void playSoundDelay(SoundManager.SOUND_ID pSound, float pDelay)
    {
        if (musicManager != null && isLoaded)
        {
            musicManager.playSoundDelay(pSound, pDelay);
        }
    }

    /// <summary>
    /// Unlike the two-argument form, this one plays even before isLoaded is set.
    /// </summary>
    public void playSoundDelay(SoundManager.SOUND_ID pSound, float pDelay, float pPitch)
    {
        if (musicManager != null)
        {
            musicManager.playSoundDelay(pSound, pDelay, pPitch);
        }
    }

    /// <summary>
    /// All sound calls end here and are silently dropped when no SoundManager was found in Awake.
    /// </summary>
    public void playSound(SoundManager.SOUND_ID pSound, float pitch)
    {
        if (musicManager != null)
        {
            musicManager.playSound(pSound, pitch);
        }
    }

    public GameView getGameView()
    {
        return gameView;
    }

    /// <summary>
    /// Judged at the end of the day: no burned slot, no weapons left on the board, or the bet
    /// manager's own running flag for the gem and magic bet types; other bet types keep the
    /// validity they already have. A won bet pays its value at once and shows the reward popup one
    /// second later, called by name.
    /// </summary>
    public void checkBet()
    {

        if (BetManager.Instance.isOfType(Constants.BET_TYPE_ID.NO_BURN_SLOT))
        {
            BetManager.Instance.setBetValid(board.hasNoBurnSlot());
        }
        //No gem, no weapon at end?
        else if (BetManager.Instance.isOfType(Constants.BET_TYPE_ID.NO_WEAPONS_ON_BOARD))
        {
            BetManager.Instance.setBetValid((board.nbWeaponOnBoard() <= 0));
        }
        // Too much gems, too little gems
        else if (BetManager.Instance.isOfType(Constants.BET_TYPE_ID.ONLY_WEAPON_GEM) ||
            BetManager.Instance.isOfType(Constants.BET_TYPE_ID.ONLY_WEAPON_MAGIC))
        {
            BetManager.Instance.setBetValid(BetManager.Instance.BetStillValid);
        }

        if (BetManager.Instance.betIsValid())
        {
            // Passing the camera position shows the floating gold text at the screen centre.
            addGold(BetManager.Instance.BetValue, Camera.main.transform.position);
            Invoke("invokeRewardBet", 1);
            Blacksmith.Instance.incrementNbBetWon();
        }
    }

    private void invokeRewardBet()
    {
        displayPopupRewardGold(BetManager.Instance.BetValue, LanguageManager.Instance.getString("bet_won"));
        playSound(SoundManager.SOUND_ID.USE_STONE);
    }

    /// <summary>
    /// Copies a rectangle of the current render target into an RGB texture, encodes it as PNG and
    /// frees the texture; it only reads a finished image when called after the frame has rendered.
    /// </summary>
    private byte[] takeScreenshort(int pLeft, int pTop, int pWidth, int pHeight)
    {
        Texture2D screenTex = new Texture2D(pWidth, pHeight, TextureFormat.RGB24, false);
        screenTex.ReadPixels(new Rect(pLeft, pTop, pWidth, pHeight), 0, 0);
        screenTex.Apply();
        byte[] png = screenTex.EncodeToPNG();
        Destroy(screenTex);
        return png;
    }

    /// <summary>
    /// Waits for the end of the frame so the screenshot holds the fully drawn screen, then posts it
    /// with the message to the user's photos through the Facebook Graph API.
    /// </summary>
    public IEnumerator takeScreenshotToFacebook(buttonScreenFacebook pButton, string pText, int pLeft, int pTop, int pWidth, int pHeight)
    {
        yield return new WaitForEndOfFrame();
        byte[] screenshot = takeScreenshort(  pLeft,
                                        pTop,
                                         pWidth,
                                         pHeight);
        var wwwForm = new WWWForm();
        wwwForm.AddField("message", pText);
        wwwForm.AddField("link", "http://apps.facebook.com/" + FB.AppId);
       
        wwwForm.AddBinaryData("image", screenshot, "PuzzleForge2.png");
        FB.API("me/photos", HttpMethod.POST, takeScreenshotToFacebookCallback, wwwForm);
    }

    /// <summary>
    /// Result JSON is checked for "cancelled", then "error", and anything else counts as sent, with
    /// a white flash.
    /// </summary>
    private void takeScreenshotToFacebookCallback(IGraphResult result)
    {
        if (result != null) {
            JSONNode rResult = JSON.Parse(result.RawResult);
            if (rResult["cancelled"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_cancel"));
            }
            else if (rResult["error"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_error"));
            }
            else {
                screenManager.displayWhiteFlashTransparentBG();
                displayTextMessage(LanguageManager.Instance.getString("picture_sent"));
            }
        }
    }

    /// <summary>
    /// Opens the Facebook feed dialog with the localized link name, the message as caption and the
    /// icon picture.
    /// </summary>
    public void feedToFacebook(string pMessage)
    {
        FB.FeedShare(
        string.Empty,
        link: null,
        linkName: LanguageManager.Instance.getString("feed_score_link"),
        linkCaption: pMessage,
        picture: new Uri(Constants.URL_ICON),
        callback: appFeedCallback
    );
    }

    private void appFeedCallback(IShareResult result)
    {
        if (result != null)
        {
            
            JSONNode rResult = JSON.Parse(result.RawResult);
            if (rResult["cancelled"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_cancel"));
            }
            else if (rResult["error"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_error"));
            }
            else
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_sent"));
            }
        }
    }

    /// <summary>
    /// The localized template has "@" replaced by the weapon name and "£" by the price, and the
    /// price also goes into the request data: a price of 350 gives {"challenge_score":350}.
    /// </summary>
    public void challengeWeaponFacebook(string pName, int pPrice)
    {
        string message = LanguageManager.Instance.getString("challenge_weapon");
        message = message.Replace("@",pName);
        message = message.Replace("£",pPrice.ToString());
        FB.AppRequest(
            message,
            null,
            null,
            null,
            null,
            "{\"challenge_score\":"+pPrice.ToString()+"}",
            LanguageManager.Instance.getString("challenge_weapon_title"),
            appRequestChallengeCallback
        );
    }

    /// <summary>
    /// Sends an app request with the share text and no data or title; appRequestShareCallback
    /// handles the result.
    /// </summary>
    public void shareToFacebook()
    {
        FacebookDelegate<IAppRequestResult> appRequestCallback = appRequestShareCallback;
        FB.AppRequest(
            LanguageManager.Instance.getString("share_with_friends"),
            null,
            null,
            null,
            null,
            string.Empty,
            string.Empty,
            appRequestCallback
        );
    }

    /// <summary>
    /// Only a result holding a "request" entry counts as sent; a result with none of the three keys
    /// shows nothing.
    /// </summary>
    private void appRequestChallengeCallback(IAppRequestResult result)
    {
        if (result != null)
        {
            JSONNode rResult = JSON.Parse(result.RawResult);
            if (rResult["cancelled"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_cancel"));
            }
            else if (rResult["error"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_error"));
            }
            else if (rResult["request"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_sent"));
            }
        }

    }

    /// <summary>
    /// A successful share closes the current popup, marks the share button done, records the share
    /// and grants 200 gold: the popup only displays it, and the gold is added to PlayerInfo
    /// separately before the labels are refreshed.
    /// </summary>
    private void appRequestShareCallback(IAppRequestResult result)
    {
        if (result != null)
        {
            JSONNode rResult = JSON.Parse(result.RawResult);
            if (rResult["cancelled"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_cancel"));
            }
            else if (rResult["error"] != null)
            {
                displayTextMessage(LanguageManager.Instance.getString("missive_error"));
            }
            else if (rResult["request"] != null)
            {
                if (currentPopup != null && currentPopup.GetComponent<Popup>() != null)
                {
                    currentPopup.GetComponent<Popup>().close();
                }
                ButtonShareFacebook button = FindObjectOfType(typeof(ButtonShareFacebook)) as ButtonShareFacebook;
                if (button != null)
                {
                    button.shareIsdone();
                }
                PlayerInfo.Instance.hasShareOnFacebook();
                displayPopupRewardGold(200, LanguageManager.Instance.getString("missive_sent"));
                PlayerInfo.Instance.addGold(200);
                updateGold();
            }
        }

    }

    public void cacheInterstitialAds()
    {
        RequestInterstitial();
    }

    /// <summary>
    /// Creates and loads an ad first when none exists, then shows it straight away.
    /// </summary>
    public void showInterstitialAds()
    {
        if(interstitial == null)
        {
            cacheInterstitialAds();
        }
        interstitial.Show();
    }

    /// <summary>
    /// Builds a new interstitial object for the ad unit on each call and starts loading it; the
    /// previous object is replaced.
    /// </summary>
    private void RequestInterstitial()
    {
        string adUnitId = "ca-app-pub-0000000000000000/0000000000";

        // Create an interstitial.
        interstitial = new GoogleMobileAds.Api.InterstitialAd(adUnitId);
        // Load an interstitial ad.
        RequestNewInterstitial();
    }
    /// <summary>
    /// Loads a fresh ad into the existing interstitial with a default request.
    /// </summary>
    private void RequestNewInterstitial()
    {
       

        Debug.Log("COUCOU RequestNewInterstitial");

        GoogleMobileAds.Api.AdRequest request = new GoogleMobileAds.Api.AdRequest.Builder()
            .Build();

        interstitial.LoadAd(request);
    }

    // Reinit the home page & preload an advertising
    public void loadFirstAdd()
    {
        // Called by name through Invoke from startVillage: the game view loads its ad, and an
        // interstitial is cached for later.
        getGameView().loadAd();
        cacheInterstitialAds();
    }
    /// <summary>
    /// After the full-screen ad closes, a game over reloads the scene, otherwise the next day
    /// starts through hideRecap. A new interstitial is then requested, and any exception from that
    /// request is swallowed.
    /// </summary>
    public void HideFullAd()
    {
        Debug.Log("COUCOU HideFullAd");
        if (gameIsOver())
        {
            restartGame();
        }
        else
        {
            hideRecap();
        }
        try
        {
            if (interstitial != null)
            {
            RequestNewInterstitial();
            }
        }
        catch (Exception)
        {
        }
    }

    // Message tuto event
    public string TutoEventToShow
    {
        get { return tutoEventToShow; }
        set { tutoEventToShow = value; }
    }

    public bool getVillageMode()
    {
        return villageMode;
    }

    /// <summary>
    /// Shows the cloud icon near the bottom-left corner at full opacity, fades it out over one
    /// second and hides it by name through Invoke after two seconds.
    /// </summary>
    public void displaySaveInTheCloudIcon()
	{
		saveInTheCloudIcon.gameObject.SetActive(true);
        saveInTheCloudIcon.transform.setXYLocalPositions(TuesdayCamera.getXLeftBorder() + 1.5f, TuesdayCamera.getYBottomBorder() + 0.5f);
		iTween.FadeUpdate(saveInTheCloudIcon.gameObject,1,.01f);
		iTween.FadeTo(saveInTheCloudIcon.gameObject, iTween.Hash("a", 0f, "time", 1f));
		Invoke("hideSaveInTheCloudIcon",2);
	}

	public void hideSaveInTheCloudIcon()
	{
		iTween.Stop(saveInTheCloudIcon.gameObject);
		saveInTheCloudIcon.gameObject.SetActive(false);
	}

    /// <summary>
    /// Records the chosen thief delay and reward, resets the risk, updates the village display and
    /// saves.
    /// </summary>
    public void validateThief(int pNbday, int pRewardType)
    {
        nbThiefDays = pNbday;
        thiefRewardType = pRewardType;
        thiefRisk = 0f;
        village.hideThief();
        village.udpateThiefDays();
        saveGame();
    }

    public int getThiefNbDays()
    {
        return nbThiefDays;
    }

    public int getThiefReward()
    {
        return thiefRewardType;
    }
    public float getThiefRisk()
    {
        return thiefRisk;
    }

    /// <summary>
    /// No upper bound: once the risk passes 1, the next roll in hideRecap always brings the thief.
    /// </summary>
    public void incrementThiefRisk()
    {
        this.thiefRisk += 0.1f;
    }

    /// <summary>
    /// Back to no thief and zero risk, saved at once.
    /// </summary>
    public void reinitThief()
    {
        nbThiefDays = -1;
        thiefRewardType = -1;
        thiefRisk = 0;
        saveGame();
    }

        // generate a new legendary recipe
    public void displayNewLegendaryRecipe()
    {
	        // Picks a random legendary weapon still open for a recipe (shuffle, then take the
	        // first) and reveals one new part. With none left, the reward is 1000 gold instead,
	        // shown as a popup and added without floating text.
	        List<short> listOfLegendaryId = Blacksmith.Instance.getListOfLegendaryWeaponAvailableForRecipe();
	        if (listOfLegendaryId.Count > 0)
	        {
	            listOfLegendaryId.Shuffle();
	            short weaponId = listOfLegendaryId[0];
	            LegendaryRecipe recipeView = Instantiate<LegendaryRecipe>(recipeViewPrefab);
	            recipeView.init(weaponId);
	            bool[] recipeParts = Blacksmith.Instance.getLegendaryRecipeBoolArray(weaponId);
	            // The new part index is computed from the parts known before the unlock below, so
	            // the view shows the part that is about to be unlocked.
	            short newPartIndex = recipeView.getNewPartIndex(recipeParts);
	            recipeView.displayDiscoverPart(newPartIndex);
	            recipeView.transform.setXYPositions(Camera.main.transform.position.x, Camera.main.transform.position.y);
	            Blacksmith.Instance.unlockRecipePart(weaponId, newPartIndex);
	            currentPopup = recipeView.transform;
	            // The recipe view holds the popup slot; saving here keeps the unlocked part even
	            // if the app closes during the animation that follows.
	            saveGame();
	            StartCoroutine(waitAndDisplayStatForLegendaryUnlocked(recipeView, weaponId));
		}
		else{
			displayPopupRewardGold(1000, LanguageManager.Instance.getString("quest_completed"));
			addGold(1000, Vector3.zero);
		}
    }

    /// <summary>
    /// Timeline: after 2.2 seconds the stats screen opens under the recipe, 0.8 seconds later its
    /// legendary page shows the weapon's button with one known part less, and after one more second
    /// the discovered sprite flies to the button. 0.3 seconds later the count reaches the real
    /// value with a sound and effect, and 1.2 seconds after that the recipe is displayed.
    /// </summary>
    private IEnumerator waitAndDisplayStatForLegendaryUnlocked(LegendaryRecipe pRecipeView, short pWeaponId)
    {
        yield return new WaitForSeconds(2.2f);
        pRecipeView.changeBGColor(new Color(0f, 0f, 0f, 0.5f));
        iTween.PunchPosition(Camera.main.gameObject,iTween.Hash("y", 0.5f, "time", 0.5f));
        displayStats();
        pRecipeView.displayDiscoverRecipeFloating();
        Stats stats = screenManager.getCurrentScreen().GetComponent<Stats>();
        yield return new WaitForSeconds(0.8f);
        stats.display(2);
        buttonLegentaryUnknown btWeapon = stats.menu[2].GetComponent<LegendaryWeapons>().findPageOfWeapon(1, pWeaponId);
        // Showing one part less first lets the count visibly go up when the flying sprite lands.
        btWeapon.updateNumberRecipe((short)(btWeapon.getNbPartsKnown() - 1));
        yield return new WaitForSeconds(1f);
        // Skipped when the recipe view or the weapon button is gone by now.
        if (pRecipeView != null && btWeapon != null)
        {
            iTween.Stop(pRecipeView.discoverSpriteRenderer.gameObject);
            iTween.MoveTo(pRecipeView.discoverSpriteRenderer.gameObject, iTween.Hash("position", btWeapon.transform.position, 
                "time",0.4f));
            iTween.ScaleTo(pRecipeView.discoverSpriteRenderer.gameObject, iTween.Hash("x", 0f, "y", 0f,
                "time", 0.4f));
            yield return new WaitForSeconds(0.3f);
            Instance.playSound(SoundManager.SOUND_ID.CREATE_WEAPON);
            pRecipeView.displayFX(btWeapon.transform.position);
            btWeapon.updateNumberRecipe(btWeapon.getNbPartsKnown());
            iTween.PunchScale(btWeapon.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.3f));
            Destroy(pRecipeView.gameObject, 1.5f);
            yield return new WaitForSeconds(1.2f);
            btWeapon.displayRecip();
        }
    }

    /// <summary>
    /// Read-only access to the active tournament view, used by saveCurrentGameData for the
    /// tournament counters.
    /// </summary>
    public TournamentView TournamentView
    {
        get { return tournamentView; }
    }

    /// <summary>
    /// Shakes the camera, opens the stats screen and shows its page 2 at once, without the timed
    /// steps of the coroutine above.
    /// </summary>
    private void displayStatForLegendaryUnlocked()
    {
        iTween.PunchPosition(Camera.main.gameObject, iTween.Hash("y", 0.5f, "time", 0.5f));
        displayStats();
        Stats stats = screenManager.getCurrentScreen().GetComponent<Stats>();
        stats.display(2);
    }
    
    /// <summary>
    /// Read-only access to the camera's screen manager found in Start.
    /// </summary>
    public ScreenManager ScreenManager
    {
        get { return screenManager; }
    }
}
