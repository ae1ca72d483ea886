using UnityEngine;
using System;
using System.Collections.Generic;
using SimpleJSON;
using System.Linq;

/// <summary>
/// The constructor is private, so game code reaches this class only through Instance, and every
/// method reads and changes that one object's state directly.
/// </summary>
public class Blacksmith
{
    /// <summary>
    /// Total experience; addXp keeps it at or below the last entry of xpLevel.
    /// </summary>
    private int xp = 0;
    /// <summary>
    /// Experience thresholds, one per level, taken from the keys of the xpData table in the
    /// constructor. getLevelForXp, addXp, levelUp and the min/max helpers all index into it, so it
    /// must be filled before any of them runs.
    /// </summary>
    List<int> xpLevel;
    /// <summary>
    /// Not saved. The constructor recomputes it from xp, and levelUp raises it one step at a time.
    /// </summary>
    private short level = 1;
    private short skillGem = 0;//skillnumber available
    private bool hasDoneTuto = false;
    /// <summary>
    /// Static, unlike the other flags, yet loaded, saved and reset through the instance like them.
    /// </summary>
    public static bool hasBoughtAds = false;

    //boolean for booster
    private bool boosterGem = false;
    /// <summary>
    /// Each booster flag maps to one numeric booster id in useBooster and getActiveListOfBoosters,
    /// and stays set until reinitBoosters clears it.
    /// </summary>
    bool boosterMagic = false;
    bool boosterMineral_1 = false;
    bool boosterSellsUp = false;
    bool boosterXpUp = false;
    bool boosterWaitingUp = false;

    /// <summary>
    /// Eight skill levels indexed by skill id; ids 2 to 7 drive magic slots, mineral nature odds,
    /// burn turns, lives, the gold bonus and inventory slots.
    /// </summary>
    private short[] skills;
    /// <summary>
    /// Ten entries indexed by weapon type. Each holds the JSON of the best weapon forged of that
    /// type, with its price added. The empty JSON string placed at construction marks a type with
    /// nothing stored.
    /// </summary>
    private JSONNode[] bestWeaponsByType;
    /// <summary>
    /// Highest nature forged per weapon type, indexed the same way as bestWeaponsByType.
    /// </summary>
    private short[] maxNatureByType;

    /// <summary>
    /// Indexed by legendary weapon id and sized from LegendaryWeaponDataBase when the instance is
    /// built.
    /// </summary>
    private bool[] legendaryWeapon;
    /// <summary>
    /// A seven-bit mask per legendary weapon recording which recipe parts are unlocked; 127 means
    /// all parts.
    /// </summary>
    private short[] legendaryRecipeUnlock;
    /// <summary>
    /// Per-NPC arrays indexed by NPC id and sized nbNpc. npcSatisfied is clamped to 0..10. The
    /// ForCurrentDay array holds the unclamped change since the last day reset, and AtStart holds
    /// the total taken at that reset.
    /// </summary>
    private short[] npcMeet;
    private short[] npcSatisfied;
    private short[] npcSatisfiedForCurrentDay;
    private short[] npcSatisfiedAtStart;
    /// <summary>
    /// Hero count from HerosDataBase plus three extra slots.
    /// </summary>
    short nbNpc;

    /// <summary>
    /// One best score per league, indexed by the LEAGUE_ID value.
    /// </summary>
    private int[] highscoreTournament;

    //stats
    private int mNbGoldEarnt = 0;
    private int mNbHeroBad = 0;
    private int mNbHeroHappy = 0;
    private int mMaxSessionReached = 0;

    /// <summary>
    /// The constructor loads these public counters and saveData writes them.
    /// </summary>
    public int nbGoldEarnt { get; set; }
    public int nbWeaponForged { get; set; }
    public int nbSaussages { get; set; }
    public int nbHeroHappy { get; set; }
    /// <summary>
    /// Starts at 1 on a fresh save and grows through addOneDayFromBeginning.
    /// </summary>
    private int mNbDaysFromBeginning = 0;
    private int mNbBetWon = 0;
    private int mNbCollectSell = 0;
    private int gold = 0;
    private int mNbWeaponForged = 0;

    private int nbGemCraft = 0;
    private int nbMineralCraft = 0;
    private int nbQuestsAchieved = 0;
    private int adventurerQuestLevel = 1;
    private int nbQuestsAdventurerAchieved = 0;

    /// <summary>
    /// The setter only raises the stored value and ignores any value lower than or equal to it. A
    /// loaded 0 therefore leaves the field at 0, and initSave's 1 does not lower a higher value.
    /// </summary>
    public int maxSessionReached
    {
        get { return mMaxSessionReached; }
        set
        {
            if (value > mMaxSessionReached)
            {
                mMaxSessionReached = value;
            }
        }
    }

    /// <summary>
    /// Feature-seen flags; game code sets them directly, and they are saved and loaded under short
    /// keys.
    /// </summary>
    public bool hasSeenShop;
    public bool hasSeenContract;
    bool hasReceiveEarlyAdopter = false;
    bool hasBoughtKorekChest = false;
    public bool hasSeenKorek;
    public bool hasSeenTournament, freeTournament;

    #region init

    /// <summary>
    /// Resets the persisted values to a new-game state. It writes into arrays that the constructor
    /// allocates, with fixed sizes 8, 3 and 10 that must match those allocations, so it can only
    /// run after allocation. NPC satisfaction starts at 3, both as the total and as the day-start
    /// value. Booster flags are left as they are.
    /// </summary>
    public void initSave()
    {
        int legWeaponNumber = LegendaryWeaponDataBase.Instance.legendaryWeaponsCarac.Count;

        //setter in game
        xp = 0;
        nbGoldEarnt = 0;
        nbSaussages = 0;
        nbHeroHappy = 0;
        nbWeaponForged = 0;
        skillGem = 0;
        nbMineralCraft = 0;
        // Goes through the raise-only setter, so this has no effect when a higher value is already
        // held.
        maxSessionReached = 1;
        nbGemCraft = 0;
        mNbDaysFromBeginning = 1;
        hasDoneTuto = false;
        hasBoughtAds = false;
        adventurerQuestLevel = 1;
        level = 1;


        nbQuestsAchieved = 0;
        nbQuestsAdventurerAchieved = 0;

        hasSeenContract = false;
        hasSeenKorek = false;
        hasReceiveEarlyAdopter = false;
        hasBoughtKorekChest = false;
        hasSeenShop = false;
        hasSeenTournament = false;
        freeTournament = false;

        gold = 0;
        mNbCollectSell = 0;
        mNbBetWon = 0;
        for (int i = 0; i < 8; ++i)
        {
            skills[i] = 0;
        }

        for (int i = 0; i < 3; ++i)
        {
            highscoreTournament[i] = 0;
        }

        for (int i = 0; i < 10; ++i)
        {
            bestWeaponsByType[i] = (JSONNode)"";
            maxNatureByType[i] = 0;
        }
        for (short i = 0; i < legWeaponNumber; ++i)
        {
            legendaryWeapon[i] = false;
            legendaryRecipeUnlock[i] = 0;
        }
        for (short i = 0; i < nbNpc; ++i)
        {
            npcMeet[i] = 0;
            npcSatisfied[i] = 3;
            npcSatisfiedForCurrentDay[i] = 0;
            npcSatisfiedAtStart[i] = 3;
        }
    }
    #region singleton
    /// <summary>
    /// Allocation comes first because initSave and the load loops write into these arrays. The
    /// first read of Instance therefore needs PlayerInfo, both databases, BetManager and a main
    /// camera with a Game component to be ready.
    /// </summary>
    private Blacksmith()
    {
        bestWeaponsByType = new JSONNode[10];
        maxNatureByType = new short[10];
        highscoreTournament = new int[3];
        for (int i = 0; i < 10; ++i)
        {
            bestWeaponsByType[i] = (JSONNode)"";
            maxNatureByType[i] = 0;
        }

        int legWeaponNumber = LegendaryWeaponDataBase.Instance.legendaryWeaponsCarac.Count;
        nbNpc = (short)(HerosDataBase.Instance.getNbHeros() + 3);

        legendaryWeapon = new bool[legWeaponNumber];
        legendaryRecipeUnlock = new short[legWeaponNumber];
        npcMeet = new short[nbNpc];
        npcSatisfied = new short[nbNpc];
        npcSatisfiedForCurrentDay = new short[nbNpc];
        npcSatisfiedAtStart = new short[nbNpc];
        skills = new short[8];

        // A null parse result sends construction to initSave instead of the load branch.
        JSONNode vacc = JSON.Parse(PlayerInfo.Instance.getBlacksmithData());
        QuestPanel questPanel = Camera.main.GetComponent<Game>().questPanel;

        if (vacc != null)
        {
            xp = vacc["xp"].AsInt;
            nbGoldEarnt = vacc["nbGoldEarnt"].AsInt;
            nbSaussages = vacc["nbSaussages"].AsInt;
            nbHeroHappy = vacc["nbHeroHappy"].AsInt;
            nbWeaponForged = vacc["nbWeaponForged"].AsInt;
            nbMineralCraft = vacc["nbMineralCraft"].AsInt;
            // Passes through the raise-only setter, starting from 0.
            maxSessionReached = vacc["maxSessionReached"].AsInt;
            nbGemCraft = vacc["nbGemCraft"].AsInt;
            skillGem = (short)vacc["skillGem"].AsInt;
            // Uses the HasDoneTuto property, which simply stores the value.
            HasDoneTuto = vacc["tuto"].AsBool;
			hasBoughtAds = vacc["ads"].AsBool;
            mNbDaysFromBeginning = vacc["nbDayBegin"].AsInt;
            adventurerQuestLevel = vacc["advQuestLvl"].AsInt;
            nbQuestsAchieved = vacc["nbQuest"].AsInt;
            nbQuestsAdventurerAchieved = vacc["nbAdvQuest"].AsInt;
            mNbCollectSell = vacc["mNbCollect"].AsInt;
            mNbBetWon = vacc["mNbBetWon"].AsInt;

            gold = vacc["gold"].AsInt;

            boosterGem = vacc["bGem"].AsBool;
            boosterMagic = vacc["bMagic"].AsBool;
            boosterMineral_1 = vacc["bMineral_1"].AsBool;
            boosterSellsUp = vacc["bSellsUp"].AsBool;
            boosterXpUp = vacc["bXpUp"].AsBool;
            boosterWaitingUp = vacc["bWaitingUp"].AsBool;

            hasSeenContract = vacc["bContract"].AsBool;
            hasSeenShop = vacc["bShop"].AsBool;
            hasSeenKorek = vacc["korek"].AsBool;
            hasSeenTournament = vacc["bTournt"].AsBool;
            freeTournament = vacc["fTournt"].AsBool;
            hasReceiveEarlyAdopter = vacc["eAdopter"].AsBool;
            hasBoughtKorekChest = vacc["korekChest"].AsBool;

            // Bet state lives in BetManager; it is handed over here and read back from BetManager
            // in saveData.
            BetManager.Instance.initBet((short)vacc["betType"].AsInt, vacc["betValue"].AsInt, (short)vacc["betValid"].AsInt);

            JSONNode vaccTmp;
            for (int i = 0; i < 10; ++i)
            {
                // A null entry leaves the empty JSON string placed above, so createWeapon and the
                // getters treat that type as having no best weapon.
                vaccTmp = vacc["bestWeapons"][i];
                if (vaccTmp != null)
                {
                    bestWeaponsByType[i] = vaccTmp;
                }
                maxNatureByType[i] = (short)vacc["maxNatWeapons"][i].AsInt;
            }

            // Loop bounds come from the current database and NPC counts, not from the saved
            // arrays.
            for (short i = 0; i < legWeaponNumber; ++i)
            {
                legendaryWeapon[i] = vacc["legendary"][i].AsBool;
                legendaryRecipeUnlock[i] = (short)vacc["legendaryRecip"][i].AsInt;
            }

            for (short i = 0; i < nbNpc; ++i)
            {
                npcMeet[i] = (short)vacc["npcMeet"][i].AsInt;
                npcSatisfied[i] = (short)vacc["npcSatisfied"][i].AsInt;
                npcSatisfiedForCurrentDay[i] = (short)vacc["npcSatisfiedForCurrentDay"][i].AsInt;
                npcSatisfiedAtStart[i] = (short)vacc["npcSatisfiedAtStart"][i].AsInt;
            }
            // A null or empty skill entry keeps the zero that the new array already holds.
            for (int i = 0; i < 8; ++i)
            {
                vaccTmp = vacc["skill"][i];
                if (vaccTmp != null && vaccTmp.ToString() != string.Empty)
                {
                    skills[i] = (short)vaccTmp.AsInt;
                }
            }
            // Quests are restored into the scene's QuestPanel here, but its Tuesday week is
            // restored only by loadQuests.
            for (short i = 0; i < questPanel.getNumberOfQuests(); ++i)
            {
                questPanel.loadQuest(i, vacc["quest"][i]);
            }
            for (int i = 0; i < 3; ++i)
            {
                highscoreTournament[i] = vacc["highscoreTournament"][i].AsInt;
            }
        }
        else
        {
            // No parsable saved data, so start from new-game defaults.
            initSave();
        }
        //xp level
        xpLevel = new List<int>();
        
        // Only the table's keys are used, each parsed as the experience threshold of one level;
        // int.Parse throws on a key that is not numeric.
        Dictionary<string, string[]> xpLevelDataFromCSV = TextUtilsTQ.getDataFromTable("xpData");

        foreach (KeyValuePair<string, string[]> xpForLevel in xpLevelDataFromCSV)
        {
            xpLevel.Add(int.Parse(xpForLevel.Key));
        }

        //levelUp if was stucked at laver up with versus phase ...
        level = getLevelForXp (xp);
    }

    /// <summary>
    /// An explicit static constructor stops the type from being marked beforefieldinit, so the
    /// instance below is created on the first use of the type.
    /// </summary>
    static Blacksmith()
    {
    }

    public static Blacksmith Instance
    {
        get
        {
            return instance;
        }
    }
    /// <summary>
    /// The runtime runs this type initializer once, so every caller of Instance shares the same
    /// object.
    /// </summary>
    static readonly Blacksmith instance = new Blacksmith();
    #endregion

    #endregion

    #region save/load
    private void loadData()
    {
    }

    /// <summary>
    /// Re-parses the saved string and reloads every quest plus the Tuesday week into the current
    /// QuestPanel, without touching any other field. Nothing happens when the parse yields null.
    /// </summary>
    public void loadQuests()
    {
        JSONNode vacc = JSON.Parse(PlayerInfo.Instance.getBlacksmithData());
        QuestPanel questPanel = Camera.main.GetComponent<Game>().questPanel;

        if (vacc != null)
        {
            for (short i = 0; i < questPanel.getNumberOfQuests(); ++i)
            {
                questPanel.loadQuest(i, vacc["quest"][i]);
            }
            questPanel.setTuesdayWeek(vacc["tuesdayWeek"].AsInt);
        }
    }

    /// <summary>
    /// Builds a new JSON object from scratch, so the string written at the end replaces the whole
    /// saved blob. Keys must match the ones the constructor and loadQuests read. level is not
    /// written because the constructor derives it from xp.
    /// </summary>
    public void saveData()
    {
        JSONNode vacc = JSON.Parse("{}");
        vacc["xp"].AsInt = xp;
        vacc["nbGoldEarnt"].AsInt = nbGoldEarnt;
        vacc["nbSaussages"].AsInt = nbSaussages;
        vacc["nbHeroHappy"].AsInt = nbHeroHappy;
        vacc["nbWeaponForged"].AsInt = nbWeaponForged;
        vacc["skillGem"].AsInt = skillGem;
        vacc["nbMineralCraft"].AsInt = nbMineralCraft;
        vacc["nbGemCraft"].AsInt = nbGemCraft;
        vacc["tuto"].AsBool = hasDoneTuto;
		vacc["ads"].AsBool = hasBoughtAds;
        vacc["maxSessionReached"].AsInt = maxSessionReached;
        vacc["nbDayBegin"].AsInt = mNbDaysFromBeginning;
        vacc["mNbCollect"].AsInt = mNbCollectSell;
        vacc["mNbBetWon"].AsInt = mNbBetWon;

        vacc["bGem"].AsBool = boosterGem;
        vacc["bMagic"].AsBool = boosterMagic;
        vacc["bMineral_1"].AsBool = boosterMineral_1;
        vacc["bSellsUp"].AsBool = boosterSellsUp;
        vacc["bXpUp"].AsBool = boosterXpUp;
        vacc["bWaitingUp"].AsBool = boosterWaitingUp;

        vacc["advQuestLvl"].AsInt = adventurerQuestLevel;
        vacc["nbQuest"].AsInt = nbQuestsAchieved;
        vacc["nbAdvQuest"].AsInt = nbQuestsAdventurerAchieved;

        vacc["gold"].AsInt = gold;

        // Bet state is taken from BetManager at save time.
        vacc["betType"].AsInt = BetManager.Instance.BetType;
        vacc["betValid"].AsInt = BetManager.Instance.BetState;
        vacc["betValue"].AsInt = BetManager.Instance.BetValue;

        vacc["bContract"].AsBool = hasSeenContract;
        vacc["korek"].AsBool = hasSeenKorek;
        vacc["bShop"].AsBool = hasSeenShop;
        vacc["bTournt"].AsBool = hasSeenTournament;
        vacc["fTournt"].AsBool = freeTournament;
        vacc["eAdopter"].AsBool = hasReceiveEarlyAdopter;
        vacc["korekChest"].AsBool = hasBoughtKorekChest;

        for (int i = 0; i < 10; ++i)
        {
            // A missing best weapon is written as an empty JSON string, so indexes 0 to 9 always
            // exist in the saved array.
            if (bestWeaponsByType[i] != null && bestWeaponsByType[i].ToString() != string.Empty)
            {
                vacc["bestWeapons"][i] = bestWeaponsByType[i];
            }
            else
            {
                vacc["bestWeapons"][i] = (JSONNode)"";
            }

            vacc["maxNatWeapons"][i].AsInt = maxNatureByType[i];
        }

        for (int i = 0; i < 8; ++i)
        {
            vacc["skill"][i].AsInt = skills[i];
        }

        for (int i = 0; i < 3; ++i)
        {
            vacc["highscoreTournament"][i].AsInt = highscoreTournament[i];
        }

        int legWeaponNumber = LegendaryWeaponDataBase.Instance.legendaryWeaponsCarac.Count;

        for (short i = 0; i < legWeaponNumber; ++i)
        {
            vacc["legendary"][i].AsBool = legendaryWeapon[i];
            vacc["legendaryRecip"][i].AsInt = legendaryRecipeUnlock[i];
        }

        for (short i = 0; i < nbNpc; ++i)
        {
            vacc["npcMeet"][i].AsInt = npcMeet[i];
            vacc["npcSatisfied"][i].AsInt = npcSatisfied[i];
            vacc["npcSatisfiedForCurrentDay"][i].AsInt = npcSatisfiedForCurrentDay[i];
            vacc["npcSatisfiedAtStart"][i].AsInt = npcSatisfiedAtStart[i];
        }

        JSONNode journalQuest;
        QuestPanel questPanel = Camera.main.GetComponent<Game>().questPanel;

        // A quest whose JSON is null or empty is skipped, and that index is left unset in the
        // saved array.
        for (short i = 0; i < questPanel.getNumberOfQuests(); ++i)
        {
            journalQuest = questPanel.getJSONQuest(i);
            if (journalQuest != null && journalQuest.ToString() != string.Empty)
            {
                vacc["quest"][i] = journalQuest;
            }
        }
        vacc["tuesdayWeek"].AsInt = questPanel.getTuesdayWeek();

        // The whole blacksmith state is stored through PlayerInfo as one string.
        PlayerInfo.Instance.setBlacksmithData(vacc.ToString());
    }

    #endregion

    #region kinglid opinion

    /// <summary>
    /// Records a forged weapon. It bumps the count, informs the quest panel and keeps the best
    /// weapon and highest nature per type. The first weapon of a legendary id unlocks its recipe.
    /// It then checks achievements and voids a gem-only or magic-only bet that the weapon breaks.
    /// The weapon's type must be 0..9 to index the per-type arrays.
    /// </summary>
    public void createWeapon(Weapon pWeapon)
    {
        nbWeaponForged++;

        QuestPanel questPanel = Game.Instance.questPanel;
        questPanel.createWeapon(pWeapon);

        JSONNode weapon = pWeapon.getJSONNode();
        int price = pWeapon.getPrice();
        // The price is stored inside the weapon JSON so that later forges can read it back from
        // the best weapon kept for this type.
        weapon["price"].AsInt = price;
        short weaponType = pWeapon.getType();
        JSONNode oldWeapon = bestWeaponsByType[weaponType];

        // Null, empty and a stringified empty JSON string all count as no weapon stored for this
        // type yet.
        if (oldWeapon != null && oldWeapon.ToString() != string.Empty&& oldWeapon.ToString() != "\"\"")
        {//if there is an old save for this type
            // Replacement happens when the new price is at least the stored one, so ties go to the
            // newer weapon, or when the stored entry's id differs from this type. Example: a
            // stored price of 120 is replaced by a new weapon worth 150. A new weapon worth 100
            // replaces it only if the id check triggers.
            if ((oldWeapon["price"] != null && price >= oldWeapon["price"].AsInt) || (oldWeapon["id"] != null && oldWeapon["id"].AsInt != weaponType))
            {//if old weapon is cheaper
                bestWeaponsByType[weaponType] = weapon;
            }
        }
        else
        {
            bestWeaponsByType[weaponType] = weapon;
        }

        // Example: a stored 2 and a new nature 3 store 3; a new nature 1 keeps 2.
        maxNatureByType[weaponType] = (short)Mathf.Max(maxNatureByType[weaponType], pWeapon.getNature());

        if (pWeapon.isLegendary())
        {
            // Only the first legendary weapon of a given id unlocks the full recipe and counts
            // toward ENTER_THE_LEGEND; later copies change nothing here.
            bool isAlreadyLegendary = legendaryWeapon[pWeapon.getLegendaryId()];
            if (!isAlreadyLegendary)
            {
                legendaryWeapon[pWeapon.getLegendaryId()] = true;
                unlockAllRecip(pWeapon.getLegendaryId());
                AchievementManager.Instance.increaseAndCheckAchievement(AchievementManager.ACHIEVEMENTS.ENTER_THE_LEGEND, 1);
            }
        }

        // These calls pass absolute values: the running forge count, then this weapon's price,
        // nature and magic.
        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.GOOD_START, nbWeaponForged);
        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.OFFICIAL_KINGDOM_SUPPLIER, nbWeaponForged);
        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.EQUIPMENT_EXCEPTIONAL, price);
        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.NETHERMAN, pWeapon.getNature());
        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.ENCHANTED, pWeapon.getMagic());

        // Forging a weapon with no gem during a gem-only bet, or with no magic during a magic-only
        // bet, marks the bet invalid. Other bet types are not affected here.
        if (BetManager.Instance.isOfType(Constants.BET_TYPE_ID.ONLY_WEAPON_GEM))
        {
            if (pWeapon.getGem() == 0)
            {
                BetManager.Instance.setBetValid(false);
            }
        }
        else if (BetManager.Instance.isOfType(Constants.BET_TYPE_ID.ONLY_WEAPON_MAGIC))
        {
            if (pWeapon.getMagic() == 0)
            {
                BetManager.Instance.setBetValid(false);
            }
        }
    }

    /// <summary>
    /// Counts the gem, lets the quest panel track it, and checks JEWELER against the running total.
    /// </summary>
    public void createGem(Gem pGem)
    {
        nbGemCraft++;
        QuestPanel questPanel = Camera.main.GetComponent<Game>().questPanel;
        questPanel.createGem(pGem);
        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.JEWELER, nbGemCraft);
    }

    /// <summary>
    /// Works like createGem but without an achievement check.
    /// </summary>
    public void createMineral(Mineral pMineral)
    {
        nbMineralCraft++;
        QuestPanel questPanel = Camera.main.GetComponent<Game>().questPanel;
        questPanel.createMineral(pMineral);
    }

    /// <summary>
    /// Adds the sale price only to the lifetime earnings statistic; the gold field is not changed
    /// here.
    /// </summary>
    public void sellWeapon(Weapon pWeapon, int pPrice, Npc pNpc)
    {
        nbGoldEarnt += pPrice;
        // OH_MY_GOD needs a sale that is not discounted, made to the GOD NPC.
        if (!pWeapon.isDiscount())
        {
            if (pNpc.getId() == (int)Constants.NPC_ID.GOD)
            {
                AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.OH_MY_GOD, 1);
            }
        }

        // LAST_ACTION_HERO is checked when the NPC's turn count is 1 at the time of the sale.
        if (pNpc.getNbTurn() == 1)
        {
            AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.LAST_ACTION_HERO, 1);
        }
    }

    /// <summary>
    /// Takes the current total as the day's starting value and zeroes the day's change, so
    /// getStatisVariationForThisDay measures from this point.
    /// </summary>
    public void initSatisfactionForTheDay(short pId)
    {
        npcSatisfiedForCurrentDay[pId] = 0;
        npcSatisfiedAtStart[pId] = npcSatisfied[pId];
    }

    /// <summary>
    /// The day's change takes the raw amount while the total is clamped to 0..10, so the two can
    /// differ. Example: a total of 9 plus 3 stores 10, while the day's change grows by 3.
    /// </summary>
    public void addSatisfaction(short pId, short pSatisfaction)
    {
        npcSatisfiedForCurrentDay[pId] += pSatisfaction;
        npcSatisfied[pId] += pSatisfaction;
        if (npcSatisfied[pId] < 0)
        {
            npcSatisfied[pId] = 0;
        }
        else if (npcSatisfied[pId] > 10)
        {
            npcSatisfied[pId] = 10;
        }
        // ETERNAL_GRATITUDE is checked against the clamped total.
        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.ETERNAL_GRATITUDE, npcSatisfied[pId]);
    }

    /// <summary>
    /// Covers every NPC slot, including the three extra ones.
    /// </summary>
    public void reinitStatisfForNewDay()
    {
        for (short i = 0; i < nbNpc; ++i)
        {
            initSatisfactionForTheDay(i);
        }
    }

    /// <summary>
    /// The NPC id indexes npcMeet directly, so it must be below nbNpc.
    /// </summary>
    public void meetNpc(Npc pNpc)
    {
        ++npcMeet[pNpc.getId()];
    }

    public short getMaxWeaponNature(int pIndex)
    {
        return maxNatureByType[pIndex];
    }

    /// <summary>
    /// Returns the stored node itself, which is the empty JSON string for a type with nothing
    /// forged.
    /// </summary>
    public JSONNode getBestJSONWeapon(int pIndex)
    {
        return bestWeaponsByType[pIndex];
    }


    /// <summary>
    /// Rebuilds a Weapon from the stored JSON; returns null only when the slot is null or renders
    /// as an empty string.
    /// </summary>
    public Weapon getBestWeapon(int pIndex)
    {
        if (bestWeaponsByType[pIndex] != null && bestWeaponsByType[pIndex].ToString() != string.Empty)
        {
            return Weapon.createWeapon(bestWeaponsByType[pIndex]);
        }
        else
        {
            return null;
        }
    }

    #endregion

    #region modificator

    #region booster

    /// <summary>
    /// Booster ids are fixed here and in useBooster: 24 gem, 25 magic, 26 mineral, 27 sells up, 28
    /// waiting up, 29 xp up. The list follows the order of the checks, so 29 comes before 28 when
    /// both are active.
    /// </summary>
    public List<short> getActiveListOfBoosters()
    {
        List<short> boosters =  new List<short>();
        if (boosterGem)
        {
            boosters.Add(24);
        }

        if (boosterMagic)
        {
            boosters.Add(25);
        }

        if (boosterMineral_1)
        {
            boosters.Add(26);
        }

        if (boosterSellsUp)
        {
            boosters.Add(27);
        }

        if (boosterXpUp)
        {
            boosters.Add(29);
        }

        if (boosterWaitingUp)
        {
            boosters.Add(28);
        }

        return boosters;
    }

    /// <summary>
    /// Any id outside 24..29 is ignored, and using a booster that is already active changes
    /// nothing.
    /// </summary>
    public void useBooster(short pBoosterId)
    {
        switch (pBoosterId)
        {
            case 24:
                boosterGem = true;
                break;
            case 25:
                boosterMagic = true;
                break;
            case 26:
                boosterMineral_1 = true;
                break;
            case 27:
                boosterSellsUp = true;
                break;
            case 29:
                boosterXpUp = true;
                break;
            case 28:
                boosterWaitingUp = true;
                break;
        }
    }

    /// <summary>
    /// Clears every booster flag and also passes 1f to Game.reinitBooster, so the game side is
    /// reset along with these flags.
    /// </summary>
    public void reinitBoosters()
    {
        boosterGem = false;
        boosterMagic = false;
        boosterMineral_1 = false;
        boosterSellsUp = false;
        boosterXpUp = false;
        boosterWaitingUp = false;

        Game.Instance.reinitBooster(1f);
    }


    #endregion

    #region xp to hero

    /// <summary>
    /// Counts thresholds from the start of xpLevel until one exceeds pXp, which gives the level
    /// only if the list is ascending. Example with thresholds 0, 100 and 250: xp 120 passes 0 and
    /// 100 and stops at 250, giving 2. Xp 300 passes all of them and gives the count, 3.
    /// </summary>
    public short getLevelForXp(int pXp)
    {
        short currentLevel = 0;

        foreach (int xpForLevel in xpLevel)
        {
            if (xpForLevel > pXp)
            {
                return currentLevel;
            }
            currentLevel++;
        }
        return (short)xpLevel.Count;
    }

    /// <summary>
    /// Caps the total at the last threshold. It does not change level, which moves only through
    /// levelUp or the recompute at load. Example: with a last threshold of 5000 and xp at 4900,
    /// adding 200 stores 5000.
    /// </summary>
    public void addXp(int pXpToAdd)
    {
        int maxXp = xpLevel[xpLevel.Count - 1];

        if (xp + pXpToAdd < maxXp)
        {
            xp += pXpToAdd;
        }
        else
        {
            xp = maxXp;
        }
    }

    /// <summary>
    /// The lower bound of level L is entry L-1. Example with 0, 100 and 250: level 2 gives 100.
    /// Level 3 and above fall back to getXpMaxForLevel(L-1), which returns the last entry, 250.
    /// Level 0 or below gives 0.
    /// </summary>
    public int getXpMinForLevel(short pLevel)
    {
        if (pLevel >= 1)
        {
            if (pLevel < xpLevel.Count)
            {
                return xpLevel[pLevel - 1];
            }
            else
            {
                return getXpMaxForLevel((short)(pLevel - 1));
            }
        }
        return 0;
    }

    public int getXp()
    {
        return xp;
    }

    /// <summary>
    /// The upper bound of level L is entry L, or the last entry once L reaches the count. Example
    /// with 0, 100 and 250: level 1 gives 100 and level 5 gives 250.
    /// </summary>
    public int getXpMaxForLevel(short pLevel)
    {
        int maxLevel = xpLevel.Count;
        if (pLevel < maxLevel)
        {
            return xpLevel[pLevel];
        }
        else
        {
            return xpLevel[maxLevel - 1];
        }
    }

    #endregion

    #region stats

    /// <summary>
    /// The base wait is 100 plus 50 per nature level, and the waiting booster adds half again using
    /// integer division. Example: nature 3 gives 250, or 375 with the booster.
    /// </summary>
    public short getNumberOfWaitingHeroTurn(short pNatureWeapon)
    {
        short nbWaitingTurn = (short)(pNatureWeapon * 50 + 100);

        if (isWaitingTimeUp())
        {
            nbWaitingTurn += (short)(nbWaitingTurn / 2);
        }
        return nbWaitingTurn;
    }

    /// <summary>
    /// Each level of skill 4 removes 10 turns from 60; level 3 gives 30.
    /// </summary>
    public short getNumberOfBurnTurn()
    {
        return (short)(60 - getSkillLevel(4) * 10);
    }

    /// <summary>
    /// Two lives plus one per level of skill 5.
    /// </summary>
    public short getNumberOfLife()
    {
        return (short)(2 + getSkillLevel(5));
    }

    /// <summary>
    /// Two slots per level of skill 7, and none at level 0.
    /// </summary>
    public short getNumberOfWeaponSlotInInventory()
    {
        return (short)(getSkillLevel(7) * 2);
    }

    #endregion

    #region level

    public short getLevel()
    {
        return level;
    }

    /// <summary>
    /// Caps the level at 50; the levels above that are counted by getNetheriumLevel.
    /// </summary>
    public short getRegularLevel()
    {
        if (level <= 50)
        {
            return level;
        }
        else
        {
            return 50;
        }
    }

    /// <summary>
    /// Negative below level 50; getPriceNetheriumLevelModificator checks for a positive result
    /// before using it.
    /// </summary>
    public int getNetheriumLevel()
    {
        return level - 50;
    }

    #endregion

    #region skill

    /// <summary>
    /// The xp booster doubles the gain; otherwise the value is returned unchanged.
    /// </summary>
    public int getXpWithModificator(int pXp)
    {
        if (boosterXpUp)
        {
            return pXp * 2;
        }
        return pXp;
    }

    public int getNumberOfMagicSlots()
    {
        return getSkillLevel(2);
    }

    /// <summary>
    /// 5% of pGold per level of skill 6.
    /// </summary>
    private float getGoldSkillModificator(int pGold)
    {
        return pGold * getSkillLevel(6) * 0.05f;
    }

    /// <summary>
    /// The sells-up booster adds 50% of the base, then the skill bonus is added on the base, and
    /// the sum is truncated. Example: 200 gold with skill 6 at level 2 gives 220, or 320 with the
    /// booster.
    /// </summary>
    public int getGoldWithModificator(int pGold)
    {
        if (boosterSellsUp)
        {
            return (int)(pGold * 0.5f + pGold + getGoldSkillModificator(pGold));
        }
        return (int)(pGold + getGoldSkillModificator(pGold));
    }

	/// <summary>
	/// Turns the percentage from getPriceNetheriumLevelModificator into extra gold, truncated.
	/// </summary>
	public int getSellPriceWithNetheriumLevelModificator(int pGold)
	{
		return (int)((getPriceNetheriumLevelModificator() / 100) * pGold);
	}

	/// <summary>
	/// Returns a percentage: 0.2 per level above 50, capped at 25, which is reached at level 175,
	/// and 0 at or below level 50. Example: level 60 gives 2, so a 1000-gold sale gains about 20.
	/// </summary>
	public float getPriceNetheriumLevelModificator()
	{
		float priceModifier = 0;
		if (getNetheriumLevel() > 0)
		{
		 	priceModifier = 0.2f * getNetheriumLevel();
		 	if (priceModifier > 25) { priceModifier = 25; }
        }
        return priceModifier;
    }   

    /// <summary>
    /// Works like getGoldWithModificator plus the Netherium bonus, with each part computed on the
    /// base price. Example at level 50, where there is no Netherium bonus: 200 gold with skill 6 at
    /// level 2 gives 220.
    /// </summary>
    public int getSellPricedWithModificator(int pGold)
    {
        if (boosterSellsUp)
        {
            return (int)(pGold * 0.5f + pGold + getGoldSkillModificator(pGold) + getSellPriceWithNetheriumLevelModificator(pGold));
        }
        return (int)(pGold + getGoldSkillModificator(pGold) + getSellPriceWithNetheriumLevelModificator(pGold));
    }

    /// <summary>
    /// Only the sells-up booster lowers buy prices, halving them with truncation, so 101 gives 50.
    /// Skills and level have no effect.
    /// </summary>
    public int getBuyPricedWithModificator(int pGold)
    {
        if (boosterSellsUp)
        {
            return (int)(pGold - (pGold * 0.5f));
        }
        return pGold;
    }
    /// <summary>
    /// Valid ids are 0 to 7.
    /// </summary>
    public short getSkillLevel(short pSkillId)
    {
        return skills[pSkillId];
    }

    /// <summary>
    /// Adds without any upper bound, while hasAllSkills counts a skill as complete only at exactly
    /// 3.
    /// </summary>
    public void addSkillLevel(short pSkillId, short pLevelToAdd)
    {
        skills[pSkillId] += pLevelToAdd;
    }

    /// <summary>
    /// True only when each of the eight skills is exactly 3.
    /// </summary>
    public bool hasAllSkills()
    {
        for (int i = 0; i < 8; ++i)
        {
            if (skills[i] != 3)
            {
                return false;
            }
        }
        return true;
    }

    public void setSkillLevel(short pSkillId, short pValue)
    {
        skills[pSkillId] = pValue;
    }

    #endregion

    #region booster waiting

    public bool isBoosterGem()
    {
        return boosterGem;
    }

    public bool isBoosterWaitingUp()
    {
        return boosterWaitingUp;
    }

    public bool isBoosterMagic()
    {
        return boosterMagic;
    }

    public bool isBoosterMineral()
    {
        return boosterMineral_1;
    }

    /// <summary>
    /// Reads the same flag as isBoosterWaitingUp.
    /// </summary>
    public bool isWaitingTimeUp()
    {
        return boosterWaitingUp;
    }

    #endregion

    /// <summary>
    /// The mineral booster forces nature 2. Otherwise a roll picks from bands set by skill 3. At
    /// level 3 or more: 6% nature 2, 4% nature 3 and 2% nature 4. At level 2: 4% nature 2 and 2%
    /// nature 3. At level 1: 2% nature 2. At level 0 the result is always 1.
    /// </summary>
    public short getMineralNatureForGun()
    {
        if (boosterMineral_1)
        {
            return 2;
        }
        short nature = 1;
        // Random.Range with int arguments excludes the upper bound, so the roll runs from 0 to 99.
        int random = UnityEngine.Random.Range(0, 100);

        if (getSkillLevel(3) > 2)
        {
            if (random < 6)
            {
                nature = 2;
            }
            else if (random < 10)
            {
                nature = 3;
            }
            else if (random < 12)
            {
                nature = 4;
            }
        }
        else if (getSkillLevel(3) > 1)
        {
            if (random < 4)
            {
                nature = 2;
            }
            else if (random < 6)
            {
                nature = 3;
            }
        }
        else if (getSkillLevel(3) > 0)
        {
            if (random < 2)
            {
                nature = 2;
            }
        }
        return nature;
    }

    #endregion

    #region level/exp

    /// <summary>
    /// Raises level and grants one skill gem while level is below the number of thresholds, and
    /// does nothing at the top. Xp is not checked here.
    /// </summary>
    public void levelUp()
    {
        if (level < xpLevel.Count)
        {
            level++;
            skillGem++;
        }
    }

    public short getSkillGemNumber()
    {
        return skillGem;
    }

    public void setSkillGemNumber(short pSkillGem)
    {
        skillGem = pSkillGem;
    }

    public bool HasDoneTuto
    {
        get { return hasDoneTuto; }
        set { hasDoneTuto = value; }
    }
    #endregion

    #region bet
    public void incrementNbBetWon()
    {
        mNbBetWon++;
    }

    public int getNbBetWon()
    {
        return mNbBetWon;
    }
    #endregion

    #region collect Sell
    public void incrementCollectSell()
    {
        mNbCollectSell++;
    }

    public int getCollectSell()
    {
        return mNbCollectSell;
    }
    #endregion


    public void addOneDayFromBeginning()
    {
        ++mNbDaysFromBeginning;
    }

    public int getDayFromBeginning()
    {
        return mNbDaysFromBeginning;
    }

    /// <summary>
    /// One rank string per five levels, using the level capped at 100. Example: level 37 gives
    /// index 7, and level 100 or more gives 20.
    /// </summary>
    public string getRank()
    {
        int blacksmithLevelMax = Mathf.Min(level, 100);
        return LanguageManager.Instance.getStringArray("blacksmith_rank[]", (int)(blacksmithLevelMax / 5f));
    }

    public bool hasUnlockThisLegendaryWeapon(short pIndex)
    {
        return legendaryWeapon[pIndex];
    }

    public int getLegendaryRecipe(short pIndex)
    {
        return legendaryRecipeUnlock[pIndex];
    }

    /// <summary>
    /// Seven flags, one per recipe part, in the reverse of the order TextUtilsTQ returns them.
    /// </summary>
    public bool[] getLegendaryRecipeBoolArray(short pIndex)
    {
        bool[] boolArray = TextUtilsTQ.getBoolArrayFromInt(legendaryRecipeUnlock[pIndex], 7);
        Array.Reverse(boolArray);
        return boolArray;
    }

    /// <summary>
    /// Unlocks a part by adding 2 to the power pPartIndex, so the part must not already be
    /// unlocked, or the add changes other bits. Example: unlocking parts 0 and 3 gives 1 + 8 = 9.
    /// </summary>
    public void unlockRecipePart(short pIndex, short pPartIndex)
    {
        legendaryRecipeUnlock[pIndex] += (short)Mathf.Pow(2, pPartIndex);
    }

    /// <summary>
    /// 127 sets all seven part bits.
    /// </summary>
    public void unlockAllRecip(short pLegendaryWeaponIndex)
    {
        legendaryRecipeUnlock[pLegendaryWeaponIndex] = 127;
    }

    /// <summary>
    /// Lists the ids of forged legendary weapons in id order.
    /// </summary>
    public List<short> getListOfLegendaryWeaponUnlocked()
    {
        List<short> legendaryWeaponFound = new List<short>();
        for (int i = 0, max = LegendaryWeaponDataBase.Instance.legendaryWeaponsCarac.Count; i < max; ++i)
        {
            if (!legendaryWeapon[i])
            {
                continue;
            }
            legendaryWeaponFound.Add((short)i);
        }
        return legendaryWeaponFound;
    }

    /// <summary>
    /// Lists weapons with some but not all recipe parts unlocked, meaning a mask from 1 to 126.
    /// </summary>
    public List<short> getListOfLegendaryWeaponUnlockedPartialy()
    {
        List<short> legendaryWeaponFound = new List<short>();
        int maxLeg = LegendaryWeaponDataBase.Instance.legendaryWeaponsCarac.Count;
        for (short i = 0; i < maxLeg; ++i)
        {
            if (legendaryRecipeUnlock[i] <= 0 || legendaryRecipeUnlock[i] >= 127)
            {
                continue;
            }
            legendaryWeaponFound.Add(i);
        }
        return legendaryWeaponFound;
    }

    /// <summary>
    /// Bounded by Constants.LEGENDARY_WEAPON_NUMBER rather than the database count used elsewhere.
    /// Lists every weapon whose recipe is incomplete, including those with no parts unlocked.
    /// </summary>
    public List<short> getListOfLegendaryWeaponAvailableForRecipe()
    {
        List<short> legendaryWeaponFound = new List<short>();
        for (short i = 0; i < Constants.LEGENDARY_WEAPON_NUMBER; ++i)
        {
            if (legendaryRecipeUnlock[i] < 127)
            {
                legendaryWeaponFound.Add(i);
            }
        }
        return legendaryWeaponFound;
    }

    public bool hasMeetThisNpc(short pIndex)
    {
        return npcMeet[pIndex] > 0;
    }

    /// <summary>
    /// Satisfaction total as a percentage of meetings, truncated, and 0 for an NPC never met.
    /// Example: a total of 3 over 4 meetings gives 75.
    /// </summary>
    public int getStatisfactionPercent(short pIndex)
    {
        if (hasMeetThisNpc(pIndex))
        {
            float percentSatis = ((float)npcSatisfied[pIndex] / (float)npcMeet[pIndex]);//0 to 1
            return (int)(percentSatis * 100);
        }
        return 0;
    }

    public int getNbNpcMeet(short pIndex)
    {
        return npcMeet[pIndex];
    }

    public int getNbNpcSatisfied(short pIndex)
    {
        return npcSatisfied[pIndex];
    }

    public int getNbNpcSatisfiedAtStartOfTheDay(short pIndex)
    {
        return npcSatisfiedAtStart[pIndex];
    }

    public int getStatisVariationForThisDay(short pIndex)
    {
        return npcSatisfiedForCurrentDay[pIndex];
    }

    public int getAdventurerQuestLevel()
    {
        return adventurerQuestLevel;
    }

    public void setAdventurerQuestLevel(int pValue)
    {
        adventurerQuestLevel = pValue;
    }

    /// <summary>
    /// Stops at the number of adventurer quests in the database, keeps the highest level reached in
    /// nbQuestsAdventurerAchieved, and checks MISSION_ACCOMPLISHED with the current level.
    /// </summary>
    public void incrementeAdventurerQuestLevel()
    {
        if (adventurerQuestLevel < AdventurerQuestsPatternDataBase.Instance.getNbAdventurerQuest())
        {
            adventurerQuestLevel++;
        }
        if (adventurerQuestLevel > nbQuestsAdventurerAchieved)
        {
            nbQuestsAdventurerAchieved = adventurerQuestLevel;
        }

        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.MISSION_ACCOMPLISHED, adventurerQuestLevel);
    }

    public void incrementeNbQuestsAchieved()
    {
        nbQuestsAchieved++;
        AchievementManager.Instance.checkAndReplaceAchievement(AchievementManager.ACHIEVEMENTS.HELPFULL, nbQuestsAchieved);
    }

    public void incrementeNbSaussages()
    {
        nbSaussages++;
    }

    public int getNbMineralCraft()
    {
        return nbMineralCraft;
    }

    public int getNbGemCraft()
    {
        return nbGemCraft;
    }
    public int getNbQuestsAchieved()
    {
        return nbQuestsAchieved;
    }

    public int getNbQuestsAdventurerAchieved()
    {
        return nbQuestsAdventurerAchieved;
    }
    public int getGold()
    {
        return gold;
    }

    /// <summary>
    /// The gold balance is replaced only here; the sale methods in this class leave it unchanged.
    /// </summary>
    public void setGold(int pGold)
    {
        gold = pGold;
    }

    public bool HasReceiveEarlyAdopter
    {
        get { return hasReceiveEarlyAdopter; }
        set { hasReceiveEarlyAdopter = value; }
    }

    public bool HasBoughtKorekChest
    {
        get { return hasBoughtKorekChest; }
        set { hasBoughtKorekChest = value; }
    }

    #region Tournament Highscores
    /// <summary>
    /// Stores the score only if it is strictly higher, but posts the league's highscore through
    /// PlayerInfo on every call. Returns whether the stored value changed.
    /// </summary>
    public bool setHighscoreTournament(Constants.LEAGUE_ID pLeague, int pScore)
    {
        bool isNewHighscore = false;
        if (pScore > highscoreTournament[(int)pLeague])
        {
            highscoreTournament[(int)pLeague] = pScore;
            isNewHighscore = true;
        }
        PlayerInfo.Instance.postHighscore(pLeague);
        return isNewHighscore;
    }

    public int getHighscoreTournament(Constants.LEAGUE_ID pLeauge)
    {
        return highscoreTournament[(int)pLeauge];
    }
    #endregion
}
