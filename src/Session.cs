/*
 * Runs one in-game day at the forge: picks which visitors come, keeps up to three of them in
 * display slots with the rest in a waiting queue, advances turns toward nightfall, and records how
 * each visitor left. A new day goes through startNewSession, which calls createNpcForSession and
 * then createNormalSession; after that, updateTurn and updateNpcsPosition move visitors through
 * the slots until none remain and the recap is shown. State is written to a JSON string by
 * getSessionData and rebuilt by loadSession, which needs the lists that init creates. Until the
 * tutorial is done, checkAndDisplayTuto drives a step machine over the board with currentTutoState
 * and nextTutoState.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using SimpleJSON;

public class Session : MonoBehaviour
{		
    /// <summary>
    /// Upper bound on visitors in one normal day: one guard plus at most seven others, enforced in
    /// createNormalSession.
    /// </summary>
    private const short			NPC_MAX = 8;

	private int 				id;
	/// <summary>
	/// Queue of visitor ids not yet shown; updateNpcsPosition takes from its head whenever a slot
	/// frees up.
	/// </summary>
	private List<short>			listOfWaitingNpcId;	
	/// <summary>
	/// Maps visitor id to outcome: 1 happy, 0 unhappy, or for an adventurer the value of
	/// getWeaponStatValue. Dictionary keys are unique, so each id is recorded once.
	/// </summary>
	private Dictionary<short, short>	listOfFinishNpc;
	/// <summary>
	/// Three display slots, index 0 at the front; null means empty. Always sized 3 by init, and
	/// every loop in the class assumes that size.
	/// </summary>
	private Npc[]				NpcsDisplayed;
	private short 				dayId;

	public static short NB_SESSION_PER_SEASON = 10;

	public Npc[]				npcPrefabs;
	public PopupTuto			popupTutoPrefab;
	public PopupTuto			currentPopupTuto;
	public GameObject			interactFXPrefab;
	private GameObject 			interactFX;

	private int 				goldEarnt;
	private int 				weaponCraft;
	private int 				nbGuardFinishId;
	/// <summary>
	/// Percent chance of a special encounter, compared against a roll of 0..99 in
	/// createNpcForSession; grows by 25 after each normal day from day 5 and resets to 0 when a
	/// special visitor comes.
	/// </summary>
	private int					encounterRisk;

	private int					nbTurn, nbDay;

	private bool				weatherEffect;
	private short				seasonId;

    /// <summary>
    /// The tutorial step being played; equals nextTutoState only when the step still needs its
    /// setup in checkAndDisplayTuto.
    /// </summary>
    private short               currentTutoState;
    private short               nextTutoState;

    /// <summary>
    /// Id of the boss shown this day, or -1 when none.
    /// </summary>
    private short               bossId = -1;

	private Game				game;

    private SimpleJSON.JSONNode lastWeaponSell;
    private short               lastWeaponCaracAdventurer;

    private bool                adventurerQuestDone;

    /// <summary>
    /// Caches the Game found on the main camera and builds the hidden hint effect under this
    /// object, which the tutorial helpers move and show.
    /// </summary>
    void Start()
    {
        game = Camera.main.GetComponent<Game>();

        interactFX = Instantiate(interactFXPrefab);
        interactFX.SetActive(false);
        interactFX.transform.parent = this.transform;
    }

    /// <summary>
    /// Resets the three slots and both visitor records; every entry point calls it before it adds
    /// visitors, because loadSession and the creators write into these collections without creating
    /// them.
    /// </summary>
    void			init()
	{
		this.NpcsDisplayed = new Npc[3];

		this.listOfWaitingNpcId = new List<short>();
		this.listOfFinishNpc = new Dictionary<short, short>();

        this.game = Camera.main.GetComponent<Game>();
	}

	/// <summary>
	/// Fresh state for day 1 with no risk and no weather; the season comes from the Blacksmith day
	/// count, not from id.
	/// </summary>
	public void		initSession()
	{
		init();

		this.id = 1;
		this.nbTurn = 0;
		this.nbDay = 0;
		this.weatherEffect = false;
		this.encounterRisk = 0;
		this.seasonId = this.getSeasonIdFromBlacksmith();
	}

	/// <summary>
	/// Ten days per season, four seasons cycling, result 1..4. Example: day 25 gives (24 / 10) = 2,
	/// 2 % 4 = 2, plus 1 = season 3; day 41 gives 4 % 4 = 0, season 1 again.
	/// </summary>
	private short		getSeasonIdFromBlacksmith()
	{
        return (short)(((Blacksmith.Instance.getDayFromBeginning() - 1) / NB_SESSION_PER_SEASON) % 4 + 1);
	}

	/// <summary>
	/// Restores only the day counters, weather and risk from JSON; visitors are not rebuilt here.
	/// setDayAndNight then applies night at once if the turn count already passed the season
	/// threshold.
	/// </summary>
	public void		initSession(string pSessionData)
	{		
		this.init();
		
		JSONNode token = JSON.Parse(pSessionData);

		this.id = token["id"].AsInt;		
		this.nbTurn = token["nbTurn"].AsInt;
		this.nbDay = token["nbDay"].AsInt;
		this.weatherEffect = token["weather"].AsBool;
		this.seasonId = this.getSeasonIdFromBlacksmith();
		this.encounterRisk = token["risk"].AsInt;
        
        this.setDayAndNight();
	}

	public void		initSessionDebug(int pId)
	{
		this.init();

		this.id = pId;
		this.nbTurn = 0;
		this.nbDay = 0;
		this.encounterRisk = 0;
		// Range(0, 2) yields 0 or 1, so weather is on half the time.
		this.weatherEffect = UnityEngine.Random.Range(0, 2) == 0;
		this.seasonId = this.getSeasonIdFromBlacksmith();
        this.setDayAndNight();
	}

	/// <summary>
	/// Rebuilds the whole day, visitors included, from the string held by PlayerInfo. It adds to
	/// the lists and slots without clearing them, so one of the initSession overloads must have run
	/// first to call init.
	/// </summary>
	public void		loadSession(string pSessionData)
	{
		JSONNode token = JSON.Parse(PlayerInfo.Instance.getSessionData());

		this.id = token["id"].AsInt;
		this.nbGuardFinishId = token["nbGuardFinishId"].AsInt;
		this.nbTurn = token["nbTurn"].AsInt;
		this.nbDay = token["nbDay"].AsInt;
		this.goldEarnt = token["goldEarnt"].AsInt;
		this.weaponCraft = token["weaponCraft"].AsInt;
		this.weatherEffect = token["weather"].AsBool;
		this.encounterRisk = token["risk"].AsInt;

		int length = token["listOfWaitingNpcId"].Count;
		for (int i = 0; i < length; i++)
		{
			this.listOfWaitingNpcId.Add((short)token["listOfWaitingNpcId"][i].AsInt);
		}

		length = token["listOfFinishNpc"].Count;
		for (int i = 0; i < length; i++)
		{
			this.listOfFinishNpc.Add((short)token["listOfFinishNpc"][i]["id"].AsInt, (short)token["listOfFinishNpc"][i]["isHappy"].AsInt);
		}	

		// Each saved visitor carries its slot in "pos", so the restored slots match the saved ones
		// even when some slots were empty.
		length = token["NpcsDisplayed"].Count;
        short _npcIdFromToken;
        
        for (int i = 0; i < length; i++)
		{
            _npcIdFromToken = (short)token["NpcsDisplayed"][i]["id"].AsInt;
			
            Npc npc;

            // Three restore paths: the adventurer gets back its wanted stat; ids above 1 are
            // rebuilt with their wanted weapon and remaining turns; other ids (0 and 1) are made
            // plain.
            if (_npcIdFromToken == (int)Constants.NPC_ID.ADVENTURER)
            {
                npc = this.createNpc(_npcIdFromToken, null, (short)token["NpcsDisplayed"][i]["wStatAdv"].AsInt, false);
            }
            else if (_npcIdFromToken > 1)
            {
                // A visitor with no wanted nature (wNat 0) is not restored unless it is the
                // sausage boss; its slot stays empty.
                if ((short)token["NpcsDisplayed"][i]["wNat"].AsInt > 0 || _npcIdFromToken == (int)Constants.NPC_ID.BOSS_SAUSAGE)
                {
				    npc = this.createNpc(_npcIdFromToken, new NpcWantedWeapon((short)token["NpcsDisplayed"][i]["wId"].AsInt, (short)token["NpcsDisplayed"][i]["wNat"].AsInt, (short)token["NpcsDisplayed"][i]["wMagic"].AsInt, (short)token["NpcsDisplayed"][i]["wGem"].AsInt), 0, false);
				    if (npc != null)
				    {
					    // The saved turn count and bubble quantity overwrite the defaults set by
					    // createNpc.
					    npc.setNbTurn((short)token["NpcsDisplayed"][i]["nbTurn"].AsInt);
					    npc.getBubbleWeapon().setQte(token["NpcsDisplayed"][i]["sQte"].AsInt);
				    }
                }
                else
                {
                    npc = null;
                }
			}
			else
			{
                npc = this.createNpc(_npcIdFromToken, false);
			}

            // Restores bossId, which startNewSession otherwise sets, so boss-related logic sees
            // the same boss after a reload.
            if (Constants.isABoss(_npcIdFromToken))
            {
                this.bossId = _npcIdFromToken;
            }

            if (npc != null)
            {                
                this.NpcsDisplayed[token["NpcsDisplayed"][i]["pos"].AsInt] = npc;                
            }			
		}

        this.setDayAndNight();
		// The backdrop season is recomputed from the Blacksmith day count rather than read from
		// the save.
		this.game.getGameView().bgTop.setSeason(this.getSeasonIdFromBlacksmith(), weatherEffect);
	}

    public void displayBossMesssage()
    {
        iTween.ShakePosition(game.board.gameObject, iTween.Hash("x", 0.5f, "time", 1f));
        game.displayTextMessage(LanguageManager.Instance.getString("customer_exception"), 50);
    }

	public void 	startNewSession(short pSessionId)
	{
        this.startNewSession(pSessionId, null);
	}

    /// <summary>
    /// Starts a new day. When pNpcsIdForced is given those visitors replace the random draw, as the
    /// end of the tutorial does with ids 0, 2, 1. Blacksmith counters move forward one day before
    /// seasonId is computed, so the new day's season is used.
    /// </summary>
    public void startNewSession(short pSessionId, short[] pNpcsIdForced)
	{
        Board board = game.board;

        this.id = pSessionId;
		this.nbGuardFinishId = 0;
		this.nbTurn = 0;
		this.nbDay = 0;

        Blacksmith.Instance.reinitBoosters();
        Blacksmith.Instance.maxSessionReached = this.id;
		Blacksmith.Instance.addOneDayFromBeginning();
		Blacksmith.Instance.reinitStatisfForNewDay();
		Blacksmith.Instance.HasBoughtKorekChest = false;

        // Range(0, 4) yields 0..3, so weather comes on one day in four.
        this.weatherEffect = UnityEngine.Random.Range(0, 4) == 0;
        this.seasonId = this.getSeasonIdFromBlacksmith();

        // init runs only after the counters are set and before any visitor is made, since it
        // empties the slots and lists.
        this.init();

        // Day 1 of each season (days 1, 11, 21...) grants a free tournament.
        if (this.getNbDayInThisSeason(Blacksmith.Instance.getDayFromBeginning()) == 1)
        {
            Blacksmith.Instance.freeTournament = true;
            game.village.btTournament.displayExclamationMark(true);
        }

        this.bossId = -1;

        if (pNpcsIdForced == null)
        {
            this.createNpcForSession(pSessionId);
        }
        else
        {
            // Forced ids are placed in order from slot 0. More than three ids would overflow the
            // three-slot array. Each forced visitor is counted once, by meetNpc.
            for (int i = 0; i < pNpcsIdForced.Length; i++)
            {   
                this.NpcsDisplayed[i] = this.createNpc(pNpcsIdForced[i], false);
                Blacksmith.Instance.meetNpc(this.NpcsDisplayed[i]);
            }
        }
        
        // Clears the board of burns, freezes, sausages and drops left over from the previous day
        // before the shop is filled for the new season.
        board.reinitMagicSlot();
        board.deburnAllSlots();
        board.defreezeAllSlots();
		board.destroyAllSausagesAndDrops();

		game.getInventory().initShop(this.getSeasonId());
        
        game.getGameView().bgTop.setDay(true, this.getSeasonId());        
        game.village.setNpcAndBGColor(Color.white, Color.white);

        game.getGameView().bgTop.mustShowSunAndMoon(this.getSeasonId());

        this.setDayAndNight();

        // The crown shows from day 51 on, after the first god day at day 50.
        game.getGameView().displayCrownGod(pSessionId > 50);
        game.getGameView().bgTop.setSeason(this.seasonId, this.weatherEffect);

		AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.WINTER_IS_COMING, this.seasonId);
		AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.UNSTOPPABLE_BLACKSMITH, pSessionId);
    }

    /// <summary>
    /// Chooses the day's kind in priority order: tutorial opener, god day on every fiftieth day,
    /// then from day 5 a special encounter when a 0..99 roll is below encounterRisk, else a normal
    /// day. Example: risk 25 means rolls 0..24 trigger it; after four normal days in a row from day
    /// 5, risk is 100 and any roll does.
    /// </summary>
    private void createNpcForSession(short pSessionId)
    {   
        int probaBoss = UnityEngine.Random.Range(0, 100);
        // Tutorial opener: only when the tutorial is unfinished and the front slot is free; the
        // first step is shown before visitor 19 is placed.
        if (!this.hasDoneTuto() && (this.NpcsDisplayed[0] == null))
        {
            this.checkAndDisplayTuto();            
            this.NpcsDisplayed[0] = this.createNpc(19, false);
        }
        else if (this.id % 50 == 0)
        {
            this.NpcsDisplayed[0] = this.createNpc((short)Constants.NPC_ID.GOD, false);
            this.bossId = (short)Constants.NPC_ID.GOD;
            Blacksmith.Instance.meetNpc(this.NpcsDisplayed[0]);
            this.encounterRisk = 0;
        }
        else if (id >= 5 && probaBoss < this.encounterRisk)
        {
            this.encounterRisk = 0;

            // A special encounter is an adventurer 40% of the time, with a wanted stat of 0, 1 or
            // 2; otherwise a boss.
            if (UnityEngine.Random.Range(0, 100) < 40)
            {
                this.NpcsDisplayed[0] = this.createNpc((short)Constants.NPC_ID.ADVENTURER, null, (short)UnityEngine.Random.Range(0, 3), false);
                Blacksmith.Instance.meetNpc(this.NpcsDisplayed[0]);
            }
            else
            {
                List<short> listOfBossePossible = new List<short>();
                foreach (KeyValuePair<string, string[]> entry in HerosDataBase.Instance.herosCarac)
                {                
                    // Only bosses whose value at index 2 of their data is at most the day id are
                    // candidates; the god is excluded because it has its own day.
                    if (int.Parse(entry.Value[2]) <= id)
                    {
                        int npcId = int.Parse(entry.Key);

                        // Boss
                        if (Constants.isABoss(npcId) && npcId != (int)Constants.NPC_ID.GOD)
                        {   
                            listOfBossePossible.Add((short)npcId);
                        }
                    }
                }

                if (listOfBossePossible.Count > 0)
                {
                    // The list is shuffled and its first entry taken, which gives a uniform random
                    // boss among those eligible.
                    listOfBossePossible.Shuffle();
                    this.bossId = listOfBossePossible[0];
                    this.NpcsDisplayed[0] = this.createNpc(this.bossId, false);
                    Blacksmith.Instance.meetNpc(this.NpcsDisplayed[0]);
                }
                else
                {
                    // With no eligible boss the day falls back to normal, and risk still grows.
                    this.createNormalSession(pSessionId);

                    if (this.id >= 5)
                    {
                        this.encounterRisk += 25;
                    }
                }
            }            
        }
        else
        {   
            this.createNormalSession(pSessionId);

            if (this.id >= 5)
            {
                this.encounterRisk += 25; // 25% chance to face a boss at session 5
            }
        }
    }

    /// <summary>
    /// Builds a normal day: a random head count, then heroes drawn from a shuffled pool under a
    /// waiting-turn budget of twice the day id, plus one guard. Example on day 10: Range(2, min(10,
    /// 7)) gives 2..6, so the total is 3..7; the budget is 20, and a hero whose turn value is 6
    /// leaves 14.
    /// </summary>
    private void createNormalSession(int pSessionId)
    {   
        int baseNpcs = 1;
        int baseNumber = UnityEngine.Random.Range(2, Mathf.Min(pSessionId, NPC_MAX - baseNpcs));
        int numberNpcNecessary = baseNpcs + baseNumber;

        // Caps the total at NPC_MAX; baseNumber is then recomputed as the count of non-guard
        // visitors.
        if (numberNpcNecessary > NPC_MAX) numberNpcNecessary = NPC_MAX;
        baseNumber = numberNpcNecessary - 1;

        List<short> npcList = new List<short>();

        foreach (KeyValuePair<string, string[]> entry in HerosDataBase.Instance.herosCarac)
        {
            if (int.Parse(entry.Value[2]) <= id)
            {
                // A visitor fits the pool when its season field at index 13 is "0" (any season) or
                // equals the current season; bosses are left out.
                if (entry.Value[13] == "0" || int.Parse(entry.Value[13]) == this.getSeasonId())
                {
                    int npcId = int.Parse(entry.Key);
                    if (!Constants.isABoss(npcId))
                    {
                        npcList.Add((short)(int.Parse(entry.Key)));
                    }
                }                
            }
        }

        // The head count cannot exceed the pool size.
        if (baseNumber > npcList.Count)
            baseNumber = npcList.Count;

        int totalWaitingTurn = id * 2;

        npcList.Shuffle();

        int baseNumberHero = 0;
        for (int i = 0; i < npcList.Count && (baseNumberHero < baseNumber && (totalWaitingTurn > 0)); i++)
        {
            int turnHero = int.Parse(HerosDataBase.Instance.getHerosDataValueFromIndex(npcList[i], 7));

            // Heroes whose turn value no longer fits the remaining budget are skipped, so fewer
            // than baseNumber may be chosen on early days.
            if (turnHero <= totalWaitingTurn)
            {
                totalWaitingTurn -= turnHero;
                this.listOfWaitingNpcId.Add(npcList[i]);

                baseNumberHero++;
            }
        }

        // Adds one guard, id 0 or 1, then shuffles so the guard can arrive at any point in the
        // queue.
        this.listOfWaitingNpcId.Add((short)UnityEngine.Random.Range(0, 2));
        this.listOfWaitingNpcId.Shuffle();


        Npc npc;
        // Fills slots from index 2 down to 0, removing each taken id from the queue; going
        // downward means each removal leaves the lower indices unchanged for the next pass.
        for (int i = 2; i >= 0 && i < this.listOfWaitingNpcId.Count; i--)
        {
            npc = this.createNpc(this.listOfWaitingNpcId[i], false);
            Blacksmith.Instance.meetNpc(npc);
            this.NpcsDisplayed[i] = npc;
            this.listOfWaitingNpcId.Remove(this.listOfWaitingNpcId[i]);
        }
    }

	/// <summary>
	/// Writes the day to JSON with the keys loadSession reads. Empty slots are skipped, and each
	/// written visitor stores its slot in "pos". Wanted-weapon fields are written only when the
	/// visitor has one, and "wStatAdv" only for an adventurer.
	/// </summary>
	public string	getSessionData()
	{
		JSONNode token = JSON.Parse("{}");

		token["id"].AsInt = this.id;
		token["goldEarnt"].AsInt = this.goldEarnt;
		token["weaponCraft"].AsInt = this.weaponCraft;
		token["nbGuardFinishId"].AsInt = this.nbGuardFinishId;
		token["nbDay"].AsInt = this.nbDay;
		token["nbTurn"].AsInt = this.nbTurn;
		token["nbDay"].AsInt = this.nbDay;
		token["weather"].AsBool = this.weatherEffect;
		token["risk"].AsInt = this.encounterRisk;

		int length = this.listOfWaitingNpcId.Count;
		short i = 0;
		for (i = 0; i < length; i++)
		{
			token["listOfWaitingNpcId"][i].AsInt = this.listOfWaitingNpcId[i];
		}

		length = this.listOfFinishNpc.Count;
		i = 0;
		// Dictionary pairs become an array of {id, isHappy} objects; i tracks the array index
		// because foreach gives none.
		foreach (KeyValuePair<short, short> elem in this.listOfFinishNpc)
		{
			token["listOfFinishNpc"][i]["id"].AsInt = elem.Key;
			token["listOfFinishNpc"][i]["isHappy"].AsInt = elem.Value;
			i++;
		}

		length = this.NpcsDisplayed.Length;
		for (i = 0; i < length; i++)
		{
			Npc npc = this.NpcsDisplayed[i];
			if (npc != null)
			{
				token["NpcsDisplayed"][i]["id"].AsInt = npc.getId();
				token["NpcsDisplayed"][i]["pos"].AsInt = i;
				token["NpcsDisplayed"][i]["nbTurn"].AsInt = npc.getNbTurn();
				if (npc.getBubbleWeapon() != null)
				{
					token["NpcsDisplayed"][i]["sQte"].AsInt = npc.getBubbleWeapon().getQte();
				}
			
				NpcWantedWeapon npcWanted = npc.getFirstNpcWantedWeapon();

                if (npcWanted != null)
                {
				    token["NpcsDisplayed"][i]["wId"].AsInt = npcWanted.id;
				    token["NpcsDisplayed"][i]["wNat"].AsInt = npcWanted.nature;
				    token["NpcsDisplayed"][i]["wGem"].AsInt = npcWanted.gem;
				    token["NpcsDisplayed"][i]["wMagic"].AsInt = npcWanted.magic;
                }

                if (npc.isAdventurer)
                {
                    token["NpcsDisplayed"][i]["wStatAdv"].AsInt = npc.GetComponent<Adventurer>().getWantedWeaponStat();
                }
			} 
		}

		return token.ToString();
	}

	public void		saveSession()
	{
		// Persists the day through PlayerInfo; loadSession reads it back from the same place.
		PlayerInfo.Instance.setSession(this.getSessionData());
	}

	// Evening !
	public void		setDayAndNight()
	{		
        int nbTurnNecessary = 200;
        if (this.getSeasonId() == 2)
        {
            nbTurnNecessary = 300;
        }
        else if (this.getSeasonId() == 4)
        {
            nbTurnNecessary = 100;
        }
        

        if (this.nbTurn > nbTurnNecessary && this.game.getGameView() != null && this.game.getGameView().bgTop.getIsDay())
		{
            Color nightColor = this.game.getGameView().bgTop.colorHeroNight[this.getSeasonId()-1];
            this.game.getGameView().bgTop.setDay(false, this.getSeasonId());

            Npc npc;
            for (int i = 0; i < 3; i++)
            {
                npc = this.NpcsDisplayed[i];
                if (npc != null)
                {   
                    if (npc.isHero && !npc.isBoss)
                    {
                        npc.playAnim("bad");
                    }

                    npc.colorAllSprites(nightColor);
                }
            }

            game.bubbleManager.nightFall();
			this.game.village.setNpcAndBGColor(this.game.getGameView().bgTop.colorBGNight[this.getSeasonId()-1], nightColor);
		}        

        // Runs on every call, so the camera color also follows a day/night state set elsewhere.
        this.updateColorBackgroundDirect();
	}

	/// <summary>
	/// Advances turns, checks for nightfall, then counts down each displayed visitor; one whose
	/// wait runs out costs a life and leaves unhappy. While the tutorial runs, its check is queued
	/// 0.3 s later through Invoke, which needs the method name to stay "checkAndDisplayTuto".
	/// </summary>
	public void		updateTurn(int pTurnToAdd = 1)
	{
		this.nbTurn += pTurnToAdd;

        this.setDayAndNight();

		Npc npc;
		for (int i = 0; i < 3; i++)
		{
			npc = this.NpcsDisplayed[i];
			if (npc != null)
			{
				if (npc.decrementTurn())
				{
					this.game.decrementLife();
					this.leaveNpc(npc, i, false);
                    npc.badSatisfaction();
				}
			}
		}

        if (!this.hasDoneTuto())
        {
            this.Invoke("checkAndDisplayTuto", 0.3f);
        }

		game.board.reinitAllSlotsCollider();
	}

    public bool isAdventurerSession()
    {
        Npc npc;
        for (int i = 0; i < 3; i++)
        {
            npc = this.NpcsDisplayed[i];
            if (npc != null && npc.isAdventurer)
            {
                return true;                
            }
        }

        return false;
    }

    /// <summary>
    /// Slot index of the given visitor, or -1 when it is not shown.
    /// </summary>
    public int getNpcPositionInQueue(Npc pNpc)
    {
        for (int i = 0; i < 3; i++)
        {
            if (pNpc == this.NpcsDisplayed[i])
            {
                return i;
            }
        }
        return -1;
    }

    public void updateColorBackgroundDirect()
    {
        // seasonId 0 means no day has been set up yet; the guard keeps the index seasonId - 1 from
        // going below 0.
        if (this.seasonId > 0 && this.game.getGameView() != null)
        {   
            if (this.game.getGameView().bgTop.getIsDay())
            {
                UnityEngine.Camera.main.backgroundColor = this.game.getGameView().bgTop.colorSeasons[this.seasonId - 1];
            }
            else
            {
                UnityEngine.Camera.main.backgroundColor = this.game.getGameView().bgTop.colorSeasonsNight[this.seasonId - 1];
            }
        }
    }

    public bool hasDoneTuto()
    {
        return Blacksmith.Instance.HasDoneTuto;
    }

    public int  getCurrentTutoState()
    {
        return this.currentTutoState;
    }

    /// <summary>
    /// Setting both states equal makes the next checkAndDisplayTuto run the setup of this step.
    /// </summary>
    public void setCurrentTutoState(short pValue)
    {
        this.currentTutoState = pValue;
        this.nextTutoState = this.currentTutoState;
    }

    /// <summary>
    /// Moves to the next step; since nextTutoState was increased by the last setup, the two become
    /// equal and the new step's setup runs at once.
    /// </summary>
    public bool updateAndCheckTuto()
    {
        this.currentTutoState++;
        return this.checkAndDisplayTuto();
    }

    /// <summary>
    /// Waits one second before the popup so it does not appear in the same moment as the previous
    /// step.
    /// </summary>
    IEnumerator displayMineralFusionTuto()
    {
        yield return new WaitForSeconds(1);
        PopupTutoEvent popup = this.game.displayPopupTutoEvent(LanguageManager.Instance.getString("merge_3_minerals"), string.Empty, null);
        popup.displayMineralFusionAnim();
    }

    IEnumerator displayMoltNiv2Tuto()
    {
        yield return new WaitForSeconds(1);
        PopupTutoEvent popup = this.game.displayPopupTutoEvent(LanguageManager.Instance.getString("create_mold_iron"), string.Empty, null);
        popup.displayCreateMoltNiv2Anim();
    }

    /// <summary>
    /// Two phases. When currentTutoState equals nextTutoState, the step is set up (board slots
    /// enabled, hint effect, popup, scripted visitors) and nextTutoState is increased, returning
    /// true. Otherwise the board is checked against the step's goal: success advances through
    /// updateAndCheckTuto, and some wrong moves are undone. Returns false when nothing advanced.
    /// The hint effect is hidden first and shown again only by a step that needs it.
    /// </summary>
    public bool checkAndDisplayTuto()
    {
        if (this.interactFX != null)
        {
            this.interactFX.SetActive(false);
        }

        if ((this.currentTutoState == this.nextTutoState) && (this.game != null) && (this.game.board != null))
        {
            TutorialManager.activeSlotsBoardForState(this.currentTutoState, ref this.game.board);

            if (this.NpcsDisplayed[0] != null && this.currentPopupTuto != null)
            {   
                this.NpcsDisplayed[0].playAnim("good");
                this.currentPopupTuto.init(this.currentTutoState);
            }

            if (this.currentTutoState == 1)
            {
                this.game.board.mineralGun.init();

                this.displayInteractTwoPos((this.game.board.getSlot(14).transform.position), (this.game.board.getSlot(15).transform.position));
            }
            else if (this.currentTutoState == 3)
            {
				// A fixed mold row for this step, so the player always gets the same mold.
				int[] tutoMolt = new int[3];
				tutoMolt[0] = 0;
				tutoMolt[1] = 1;
				tutoMolt[2] = 0;
				this.game.board.slotMolds.init(tutoMolt);

                PopupTutoEvent popup = game.displayPopupTutoEvent(LanguageManager.Instance.getString("tuto_place_mold"), string.Empty, null);
                popup.displayCreateMoltAnim();
			
				this.displayInteractWithCurrentMolt((this.game.board.getSlot(9).transform.position));
            }
            else if (this.currentTutoState == 4)
            {
                this.displayInteractTwoPos((this.game.board.getSlot(14).transform.position), (this.game.board.getSlot(16).transform.position));
            }
            else if (this.currentTutoState == 5)
            {
                this.displayInteractWithCurrentMolt((this.game.board.getSlot(15).transform.position));
            }
            else if (this.currentTutoState == 6)
            {   
                this.displayInteractTwoPos((this.game.board.getSlot(7).transform.position), (this.game.board.getSlot(13).transform.position));
            }
            else if (this.currentTutoState == 7)
            {   
                this.displayInteractWithCurrentMolt((this.game.board.getSlot(8).transform.position));
            }
            else if (this.currentTutoState == 8)
            {   
                this.displayInteractTouchPosition((this.game.board.getSlot(8).transform.position));
            }
            else if (this.currentTutoState == Constants.TUTO_STATE.HERO_1)
            {   
                // The scripted first hero goes in slot 2, and the drag hint leads from slot 8 to
                // its height at x -1.6.
                this.NpcsDisplayed[2] = this.createNpc(0, true);
                this.updateNpcsPosition();

                PopupTutoEvent popup = game.displayPopupTutoEvent(LanguageManager.Instance.getString("sell_a_weapon"), string.Empty, null);
                popup.displaySellWeaponAnim();
                this.displayInteractDrag((this.game.board.getSlot(8).transform.position), new Vector3(-1.6f, this.NpcsDisplayed[2].transform.position.y, 0.0f));
            }
            else if (this.currentTutoState == Constants.TUTO_STATE.HERO_2)
            {
                this.NpcsDisplayed[2] = this.createNpc(1, true);
            }
            else if (this.currentTutoState == 13 || this.currentTutoState == 16)
            {
                // States 13 and 16 close a tutorial round: visitors leave after 0.8 s and the
                // recap opens at once.
                this.Invoke("leaveNpcDisplayed", 0.8f);
                Destroy(this.currentPopupTuto.gameObject);
                game.displayRecap(0);
            }
            else if (this.currentTutoState == Constants.TUTO_STATE.ADVENTURER_1)
            {
                this.displayInteractTouchPosition(this.NpcsDisplayed[2].transform.position);
            }
            else if (this.currentTutoState == 17)
            {
                this.StartCoroutine(displayMineralFusionTuto());
            }
            else if (this.currentTutoState == 18)
            {
                this.StartCoroutine(this.displayMoltNiv2Tuto());
            }
            else if (this.currentTutoState == Constants.TUTO_STATE.TUTO_DONE)
            {
                // The flag is set before startNewSession, so the new day's draw and the slot
                // shifting in updateNpcsPosition run in normal mode.
                Blacksmith.Instance.HasDoneTuto = true;

                this.leaveNpcDisplayed();
                Destroy(this.currentPopupTuto.gameObject);
                short[] forcedSessionNpc = new short[]{ 0, 2, 1 };
                this.startNewSession(1, forcedSessionNpc);

                this.updateNpcsPosition();
            }

            this.nextTutoState++;
            return true;
        }

        if (this.currentTutoState == 1)
        {
            if (game.board.nbMineralOnBoard() == 2)
            {
                return this.updateAndCheckTuto();
            }
        }
        else if (this.currentTutoState == 3)
        {
            // State 3 expects exactly one mold on the board; any other count is undone.
            if (game.board.nbMoltOnBoard() == 1)
            {
                return this.updateAndCheckTuto();
            }
            else
            {
                game.undo();
            }
        }
        else if (this.currentTutoState == 4)
        {
            if (game.board.nbMineralOnBoard() == 2)
            {
                return this.updateAndCheckTuto();
            }
            else if (game.board.nbMineralOnBoard() != 1)
            {
                game.undo();
            }
        }
        else if (this.currentTutoState == 5)
        {
            if (game.board.nbMoltOnBoard() == 2)
            {
                return this.updateAndCheckTuto();
            }
            else if (game.board.nbMineralOnBoard() == 3)
            {
                game.undo();
            }
        }
        else if (this.currentTutoState == 6)
        {
            if (game.board.nbMineralOnBoard() == 2)
            {
                return this.updateAndCheckTuto();
            }
            else if (game.board.nbMoltOnBoard() >= 3)
            {
                game.undo();
            }
        }
        else if (this.currentTutoState == 7)
        {
            if (game.board.nbWeaponOnBoard() >= 1)
            {
                return this.updateAndCheckTuto();
            }
            else if(game.board.oneMoltOnBoard(-1) || game.board.nbMineralOnBoard() >= 3)
            {
                game.undo();
            }
        }
        else if (this.currentTutoState == 13 && this.NpcsDisplayed[2] == null)
        {
            // The first check while the state is 13 brings the visitor of slot 2; later checks
            // keep him.
            this.NpcsDisplayed[2] = this.createNpc(2, true);
            this.updateNpcsPosition();
        }
        else if (this.currentTutoState == 17)
        {
            if (game.board.oneMineralOnBoard(2))
            {
                return this.updateAndCheckTuto();
            }
        }
        else if (this.currentTutoState == 18)
        {
            if (game.board.oneMoltOnBoard(2))
            {
                return this.updateAndCheckTuto();
            }
        }

        return false;
    }

    /// <summary>
    /// Drag hint from the mold tray's height at x 0 to the target.
    /// </summary>
    private void displayInteractWithCurrentMolt(Vector3 finalPosition)
    {
        this.displayInteractDrag(new Vector3(0, this.game.board.slotMolds.transform.position.y, 0.0f), finalPosition);
    }

    /// <summary>
    /// Loops a one-second move from start to target after a 0.3 s delay; the earlier tweens are
    /// stopped first so hints do not stack.
    /// </summary>
    private void displayInteractDrag(Vector3 initPosition, Vector3 finalPosition)
    {
        iTween.Stop(this.interactFX);

        this.interactFX.transform.position = initPosition;
        this.interactFX.SetActive(true);

        iTween.MoveTo(this.interactFX, 
            iTween.Hash("position", finalPosition, "time", 1f, "delay", 0.3f, "loopType", "loop"));
    }
    /// <summary>
    /// Ping-pongs between two points every 0.2 s while pulsing in size, showing the player to swap
    /// or join those two slots.
    /// </summary>
    private void displayInteractTwoPos(Vector3 pPos1, Vector3 pPos2)
    {
        iTween.Stop(this.interactFX);

        this.interactFX.transform.position = pPos1;
        this.interactFX.SetActive(true);

        iTween.MoveTo(this.interactFX, iTween.Hash(
               "position", pPos2,
               "time", 0.2f,
               "delay", 0.4f,
               "loopType", "pingPong",
               "easeType", "linear"));

        iTween.PunchScale(this.interactFX, iTween.Hash(
               "x", -1f,
               "y", -1f,
               "time", 0.6f,
               "delay", 0.0f,
               "loopType", "loop",
               "easeType", "linear"));
    }

    /// <summary>
    /// Pulses in place to show a single tap.
    /// </summary>
    private void displayInteractTouchPosition(Vector3 finalPosition)
    {   
        iTween.Stop(this.interactFX);
        this.interactFX.transform.position = finalPosition;
        this.interactFX.SetActive(true);

        iTween.PunchScale(this.interactFX, iTween.Hash(
               "x", -1f,
               "y", -1f,
               "time", 0.6f,
               "delay", 0.0f,
               "loopType", "loop",
               "easeType", "linear"));
    }

    /// <summary>
    /// One pass over the slots. An empty slot takes the visitor from the next slot when that one
    /// has not left and is not a boss, but only after the tutorial; otherwise it takes the head of
    /// the waiting queue. Each visitor then walks to its place: ordinary ones to x 2.4, 0.4, -1.6
    /// for slots 0..2 with y 0.2, 0.4, 0.6, while bosses and adventurers stand at x 0. When no
    /// visitor remains the game pauses and the recap follows 0.7 s later.
    /// </summary>
    public void	updateNpcsPosition()
    {
        bool isFirstWeaponToSell = false;
        float ajustement = 0.2f;

        Npc	npc = null;
		for (int i = 0; i < 3; i++)
		{   
            if (this.NpcsDisplayed[i] == null)
			{
                // With slots [empty, A, B], A moves to 0 at i = 0, then at i = 1 slot 1 is empty
                // and B moves up, so one pass closes every gap.
                if (i+1 < 3 && this.NpcsDisplayed[i+1] != null && !this.NpcsDisplayed[i+1].hasLeftFromSession() && !this.NpcsDisplayed[i+1].isBoss)
				{
                    if (this.hasDoneTuto())
                    {
                        this.NpcsDisplayed[i] = this.NpcsDisplayed[i+1];
                        this.NpcsDisplayed[i+1] = null;
                        npc = this.NpcsDisplayed[i];

                        this.game.bubbleManager.aNewMoveInList(npc);
                    }
				}
				else if (this.listOfWaitingNpcId.Count > 0)
				{
                    npc = this.createNpc(this.listOfWaitingNpcId[0], true);
					this.NpcsDisplayed[i] = npc;    
					this.listOfWaitingNpcId.Remove(this.listOfWaitingNpcId[0]);

                    this.game.bubbleManager.aNewHeroArrive(npc);
                }
			}

            npc = this.NpcsDisplayed[i];

            bool sellHeroArrive = false;
            if (npc != null && !npc.hasLeftFromSession())
            {
                npc.gameObject.SetActive(true);

                if (npc.getId() == (int)Constants.NPC_ID.GOD)
                {
                    npc.moveGodTo(0f, 0f);        
                    sellHeroArrive = false;
                }
                else if ((npc.isBoss && Blacksmith.Instance.HasDoneTuto) || npc.isAdventurer)
                {
                    npc.moveTo(0f, (i * ajustement + 0.2f), false);
                    sellHeroArrive = false;
                }
                else
                {
                    sellHeroArrive = npc.moveTo(2.4f - i * 2f, 
                        (i * ajustement + 0.2f), false);

                    // decalLayer runs only when moveTo reports the arrival, giving each slot its
                    // own sorting layer.
                    if (sellHeroArrive)
                    {
                        npc.decalLayer(i);
                    }
                }
                // Set when any visitor still present is found; it decides between pausing for the
                // recap and resuming.
                isFirstWeaponToSell = true;
            }
		}

        if (!isFirstWeaponToSell && !this.game.gameIsOver())
        {
			this.game.pauseGame();
            this.Invoke("displayRecap", 0.7f);
			this.game.duringTransition = true;
        }
        else
        {
            this.game.resumeGame();
		}
	}

	void 				displayRecap()
	{
        this.game.displayRecap(0.7f);
	}

    public short getBossId()
    {
        return this.bossId;
    }

    /// <summary>
    /// An empty slot gives the origin.
    /// </summary>
    public Vector3 getNpcPosition(int pIndex)
    {
        if (this.NpcsDisplayed[pIndex] != null)
        {
            return this.NpcsDisplayed[pIndex].transform.position;
        }
        else
        {
            return new Vector3(0.0f, 0.0f, 0.0f);
        }
    }

	/// <summary>
	/// Only heroes are sent away; guards, bosses and adventurers that are not heroes stay.
	/// </summary>
	public void leaveAllNpc(bool pIsHappy)
	{
		for (int i = 0; i < 3; i++)
		{
            if (this.NpcsDisplayed[i] != null && this.NpcsDisplayed[i].isHero)
			{
				this.leaveNpc(this.NpcsDisplayed[i], i, pIsHappy);
			}
		}
	}

	/// <summary>
	/// Picks a slot uniformly among visitors that are neither bosses nor adventurers, or -1 when
	/// none. Example: slots [hero, boss, hero] count 2; rank 1 skips slot 0 and returns 2.
	/// </summary>
	public int	getRandomNpcPosition()
	{
		int nbNpc = 0;
        for (int i = 0; i < 3; i++)
        {
			if (this.NpcsDisplayed[i] != null && !this.NpcsDisplayed[i].isBoss && !this.NpcsDisplayed[i].isAdventurer)
			{
				nbNpc++;
			}
		}
		if (nbNpc == 0)
		{
			return -1;
		}	
		// A random one of those visitors, returned as his slot index.
		int rank = UnityEngine.Random.Range(0, nbNpc);
		for (int i = 0; i < 3; i++)
		{
			if (this.NpcsDisplayed[i] != null && !this.NpcsDisplayed[i].isBoss && !this.NpcsDisplayed[i].isAdventurer && rank-- == 0)
			{
				return i;
			}
		}
		return -1;
	}


	/// <summary>
	/// Adds a share of the visitor's full wait, set by the nature of its first wanted weapon; the
	/// cast to short drops the fraction. Example: 0.5 of 20 turns adds 10.
	/// </summary>
	public void		udpateAllNpcDisplayedTurn(float pPercent)
	{	
		Npc npc;
		for (int i = 0; i < 3; i++)
		{
			npc = this.NpcsDisplayed[i];
			if (npc != null && npc.isHero)
			{	
                npc.addTurn((short)(pPercent * Blacksmith.Instance.getNumberOfWaitingHeroTurn(npc.getFirstNpcWantedWeapon().nature)));
            }
		}
	}

	public void		displayAllBubble(bool pDisplay)
	{
		Npc npc;
		for (int i = 0; i < 3; i++)
		{
			npc = this.NpcsDisplayed[i];
            if (npc != null && npc.isHero)
			{
				npc.displayBubbleWeapon(pDisplay);
			}
		}
	}

	/// <summary>
	/// Finds the visitor's slot and leaves through the indexed overload; a visitor not in a slot is
	/// ignored.
	/// </summary>
	public void leaveNpc(Npc pNpc, bool pIsHappy)
	{
		for (int i = 0; i < 3; i++)
		{
			if (this.NpcsDisplayed[i] == pNpc && pNpc != null)
			{
				this.leaveNpc(pNpc, i, pIsHappy);
                break;
			}
		}
	}

    /// <summary>
    /// A shown visitor is cleared from its slot and destroyed now; any other is destroyed after 4
    /// s.
    /// </summary>
    public void destroyDisplayedNpc(Npc pNpc)
    {
        for (int i = 0; i < 3; i++)
        {
            if (this.NpcsDisplayed[i] == pNpc && pNpc != null)
            {
                this.NpcsDisplayed[i] = null;
                Destroy(pNpc.gameObject);
                return;
            }
        }
        Destroy(pNpc.gameObject, 4.0f);
    }

	/// <summary>
	/// Non-heroes add to the guard count. Dictionary.Add throws on an id already recorded; for
	/// non-adventurers the catch keeps the first outcome. The god leaves by its own exit; others
	/// walk to x 6, y 1.5. The slot is not cleared here.
	/// </summary>
	public void				leaveNpc(Npc pNpc, int pIndex, bool pIsHappy)
	{
		if (!pNpc.isHero)
		{	
			this.nbGuardFinishId++;
		}
        if (pNpc.isAdventurer)
        {
            this.listOfFinishNpc.Add(pNpc.getId(), pNpc.GetComponent<Adventurer>().getWeaponStatValue());
        }
        else
        {
            try
            {
                this.listOfFinishNpc.Add(pNpc.getId(), (short)(pIsHappy ? 1 : 0));
            }
            catch (Exception)
            {
            }
        }

        if (pNpc.getId() == (int)Constants.NPC_ID.GOD)
        {
            pNpc.leaveGod(6f, 1.5f);
        }
        else
        {
            pNpc.moveTo(6f, 1.5f, true);			
        }

        StartCoroutine(finishLeaveNpc(pNpc));
	}

	IEnumerator finishLeaveNpc(Npc pNpc)
	{
		yield return new WaitForSeconds(4f);
	}

    public Dictionary<short, short> getListOfFinishNpc()
    {
        return this.listOfFinishNpc;
    }

    /// <summary>
    /// Ends the day early: every shown visitor leaves unhappy, and the waiting visitors are
    /// recorded without being shown.
    /// </summary>
    public void leaveAllNpc()
	{	
		for (int i = 0; i < 3; i++)
		{
            if (this.NpcsDisplayed != null && this.NpcsDisplayed[i] != null)
			{
                this.NpcsDisplayed[i].badSatisfaction();
				this.leaveNpc(this.NpcsDisplayed[i], i, false);
			}
		}

        if (this.listOfWaitingNpcId != null)
        {
			for (int i = 0; i < this.listOfWaitingNpcId.Count; i++)
			{
				// Waiting-list ids 0 and 1 are guards; others are recorded as unhappy.
				if (this.listOfWaitingNpcId[i] == 0 || this.listOfWaitingNpcId[i] == 1)
				{	
					this.nbGuardFinishId++;
				}
				else
				{
					this.listOfFinishNpc.Add(this.listOfWaitingNpcId[i], 0);
                }
			}
        }
	}

	// When recap, end session
	public void				leaveNpcDisplayed()
	{
		for (int i = 0; i < 3; i++)
		{
			if (this.NpcsDisplayed[i] != null)
			{
                this.NpcsDisplayed[i].moveTo(10.0f, true);
			}
		}
	}
	//
	//	Accessor
	//
	public int			getId()
	{
		return this.id;
	}

	public int 			getGodlEarnt()
	{
		return this.goldEarnt;
	}	

	public int 			getWeaponsCraft()
	{
		return this.weaponCraft;
	}

	/// <summary>
	/// Instantiates the prefab at index pId, so the prefab array must be ordered by visitor id. It
	/// starts off-screen left under the top backdrop. Heroes wait for the turn value at index 7 of
	/// their data; adventurers get the wanted stat; others get 1. The tint matches day or night
	/// except during the recap, and pIncrementStat counts the meeting.
	/// </summary>
	public Npc			createNpc(short pId, NpcWantedWeapon pWantedWeapon, short pWantedStatAdventurer, bool pIncrementStat)
	{
		Npc npc = Instantiate(this.npcPrefabs[pId]);
		
		npc.transform.parent = this.game.getGameView().bgTop.transform;
		npc.transform.localPosition = new Vector3(-5.5f, -1.9f, -2f);
		
		if (npc.isHero)
		{
			if (pWantedWeapon != null)
			{
				npc.init(pId, (short)int.Parse(HerosDataBase.Instance.getHerosDataValueFromIndex(pId, 7)), pWantedWeapon, 0);
			}	
			else
			{
				npc.init(pId, (short)int.Parse(HerosDataBase.Instance.getHerosDataValueFromIndex(pId, 7)));
			}
		}
		else if (npc.isAdventurer)
        {
            npc.init(pId, 0, null, pWantedStatAdventurer);
        }
        else
        {
			npc.init(pId, 1);
		}

        if (!this.game.isDuringRecap())
		{
            if (this.game.getGameView().bgTop.getIsDay())
			{
                npc.colorAllSprites(Color.white);
			}
			else
			{
                npc.colorAllSprites(this.game.getGameView().bgTop.colorHeroNight[this.getSeasonId()-1]);
			}
		}
		
		if (pIncrementStat)
		{
			Blacksmith.Instance.meetNpc(npc);
		}
		return npc;
	}

    public int getNbSaussagesForHobbit()
    {
        // Grows by 2 every five days from 4 and is capped at 20. Example: day 12 gives 4 + 2*2 =
        // 8; from day 40 on it stays 20.
        return Mathf.Min(20, 4 + (this.id / 5)*2);
    }

    /// <summary>
    /// Visitors still to serve: the waiting queue plus the occupied slots.
    /// </summary>
    public short getNbNpcOnVillage()
    {
        short nbNpc = (short)this.listOfWaitingNpcId.Count;
        for (int i = 0; i < 3; i++)
        {
            if (this.NpcsDisplayed[i] != null)
            {
                nbNpc++;
            }
        }

        return nbNpc;
    }
		
	public Npc 			createNpc(short pId, bool pIncrementStat)
	{
		return this.createNpc(pId, null, 0, pIncrementStat);
	}

	public int 			getNbGuardFinishId()
	{
		return this.nbGuardFinishId;
	}

	public int 			getNbDay()
	{
		return this.nbDay;
	}

	public int 			getNbTurn()
	{
		return this.nbTurn;
	}	

    public SimpleJSON.JSONNode getLastWeaponSell()
    {
        return this.lastWeaponSell;
    }

    public void         setLastWeaponSell(JSONNode pValue)
    {
        this.lastWeaponSell = pValue;
    }    

    public short        getLastWeaponCaracAdventurer()
    {
        return this.lastWeaponCaracAdventurer;
    }

    public void         setLastWeaponCaracAdventurer(short pCarac)
    {
        this.lastWeaponCaracAdventurer = pCarac;
    }

	public bool			isWeatherEffect()
	{
		return this.weatherEffect;
	}

	public short		getSeasonId()
	{
		return this.seasonId;
	}	

	
	/// <summary>
	/// Day in season and year come from pId, but the season name comes from the current seasonId.
	/// Example: pId 45 gives day 5 of year 2.
	/// </summary>
	public string		getSessionName(int pId)
	{	
		int session = this.getNbDayInThisSeason(pId);
		// 40 days per year with 10-day seasons: days 1..40 are year 1.
		int year = (pId - 1) / (4 * NB_SESSION_PER_SEASON) + 1;
		
		return LanguageManager.Instance.getString("year")+ " " + year + ", " + LanguageManager.Instance.getStringArray("season_names[]", this.seasonId - 1) + ", " + LanguageManager.Instance.getString("day") + " " + session;
	}

	/// <summary>
	/// Day within the season, 1..10. Example: 23 gives 3, 10 gives 10 rather than 0.
	/// </summary>
	public int	 		getNbDayInThisSeason(int pId)
	{
		int day = pId % NB_SESSION_PER_SEASON;
		if (day == 0)
		{
			day = NB_SESSION_PER_SEASON;
		}
		return day;
	}

	public string		getSessionLenght(int pId)
	{
		// Season is seasonId - 1, so the parts do not follow the same scale as getSessionName.
		int session = pId % NB_SESSION_PER_SEASON;
		// Example with pId 45 in season 1: year 1, season 0, session 5.
		int year = pId / (4 * NB_SESSION_PER_SEASON);
        int season = this.seasonId-1;

		return year + " " + (year > 1 ? LanguageManager.Instance.getString("years_stats") : LanguageManager.Instance.getString("year_stats")) + 
            " " + season + " " + (season > 1 ? LanguageManager.Instance.getString("seasons_stats") : LanguageManager.Instance.getString("season_stats")) 
            + " " + session + " " + (session > 1 ? LanguageManager.Instance.getString("days_stats") : LanguageManager.Instance.getString("day_stats"));
	}

	/// <summary>
	/// The magic type is the season id, 1..4.
	/// </summary>
	public short		getMagicType()
	{
		return this.seasonId;
	}

	/// <summary>
	/// Slot order first, empty slots skipped, then the waiting queue in arrival order.
	/// </summary>
	public List<short>	getListOfWaitingAndCurrentNpc()
	{
		List<short> nextNpcs = new List<short>();
		
		if (this.NpcsDisplayed != null)
        {
            for (int i = 0; i < 3; i++)
            {
                if (this.NpcsDisplayed[i] != null)
                {
                    nextNpcs.Add(this.NpcsDisplayed[i].getId());
                }
            }
        }
		foreach (short id in this.listOfWaitingNpcId)
		{
			nextNpcs.Add(id);
		}
		return nextNpcs;
	}

    public bool AdventurerQuestDone
    {
        get { return this.adventurerQuestDone; }
        set { this.adventurerQuestDone = value; }
    }
}
