using UnityEngine;

/// <summary>
/// Shared ids, names and values of the game. The enums are saved as ints (board, session and
/// blacksmith data), so their numbers must not change.
/// </summary>
public static class Constants
{
	// Item ids 0..23 fill the object tab, 24..47 the booster tab: one slot per id.
	public const int INVENTORY_SLOTS_NUMBER = 24;

	// Minerals, gems and molds have natures 1..MINERAL_NATURE_MAX.
	public const short MINERAL_NATURE_MAX = 6;

	// Gold added to a weapon price per gem point.
	public const int GEM_GOLD = 10;

	// Legendary weapons that quests can give a recipe part of (ids 0..LEGENDARY_WEAPON_NUMBER-1).
	public const short LEGENDARY_WEAPON_NUMBER = 10;

	public const string GOOGLE_PLAY_HIGHSCORE = "blacksmith_best_score";
	public static string[] GOOGLE_PLAY_HIGHSCORE_LEAGUE_ID = new string[] {
		"blacksmith_tournament_iron",
		"blacksmith_tournament_gold",
		"blacksmith_tournament_netherium"
	};

	public const string URL_ICON = "https://example.com/blacksmith/icon.png";

	// Player level needed for each league, in LEAGUE_ID order. Iron comes with the tournament.
	public static int[] LEAGUE_UNLOCK_ID = new int[] { TutorialManager.LEVEL_FOR_UNLOCK_TOURNAMENT, 12, 20 };

	// Names of the natures 1..6 (index = nature - 1), as written in the hero table.
	public static string[] NATURE_NAMES = new string[] { "COPPER", "IRON", "SILVER", "GOLD", "NETHERIUM", "DMG_SKULL" };

	// Names of the weapon types, indexed by WEAPON_ID: keys of the weapon table and the names the
	// hero table asks for.
	public static string[] WEAPONS_NAMES = new string[] { "Armor", "Spear", "Stick", "Axe", "Shovel", "Mace", "Claw", "ShieldBlade", "Shield", "Sword" };

	// Names of the mold types (0 blade, 1 handle, 2 plate, 3 gem mold), as written in the weapon
	// table to tell which parts raise a stat.
	public static string[] MOLT_NAMES = new string[] { "Blade", "Handle", "Plate", "Gem" };

	public enum LEAGUE_ID
	{
		IRON = 0,
		GOLD = 1,
		NETHERIUM = 2
	}

	public enum WEAPON_ID
	{
		Armor = 0,
		Spear = 1,
		Stick = 2,
		Axe = 3,
		Shovel = 4,
		Mace = 5,
		Claw = 6,
		ShieldBlade = 7,
		Shield = 8,
		Sword = 9
	}

	// Magic types of a weapon; 0 means no magic.
	public enum ELEMENT_TYPE
	{
		Eau = 1,
		Feu = 2,
		Terre = 3,
		Air = 4
	}

	public enum BOX_TYPE
	{
		EMPTY = 0,
		REGULAR = 1,
		SCROLL = 2
	}

	public enum CHEST_TYPE
	{
		COMMON = 0,
		BOSS = 1,
		ADVENTURER = 2
	}

	// Index of the bet icons too, so the values run from 0 without gaps.
	public enum BET_TYPE_ID
	{
		NO_BURN_SLOT = 0,
		NO_WEAPONS_ON_BOARD = 1,
		ONLY_WEAPON_GEM = 2,
		ONLY_WEAPON_MAGIC = 3,
		HEIGHT_MINERAL_IN_MOLTS = 4,
		SIX_WEAPONS = 5
	}

	public enum NATURE
	{
		COPPER = 1,
		IRON = 2,
		SILVER = 3,
		GOLD = 4,
		NETHERIUM = 5,
		DMG_SKULL = 6
	}

	// Customers by id: the index of their prefab, their row in the hero table and of their names.
	public enum NPC_ID
	{
		GUARD_1 = 0,
		GUARD_2 = 1,
		HERO_2 = 2,
		HERO_3 = 3,
		HERO_4 = 4,
		HERO_5 = 5,
		BOSS_SAUSAGE = 6,
		HERO_7 = 7,
		HERO_8 = 8,
		HERO_9 = 9,
		HERO_10 = 10,
		HERO_11 = 11,
		HERO_12 = 12,
		HERO_13 = 13,
		HERO_14 = 14,
		HERO_15 = 15,
		HERO_16 = 16,
		HERO_17 = 17,
		HERO_18 = 18,
		HERO_19 = 19,
		BOSS_DRAGON = 20,
		HERO_21 = 21,
		GOD = 22,
		ADVENTURER = 23
	}

	// Small characters walking in the village.
	public enum NPC_VILLAGE_SPECIAL
	{
		THIEF = 0
	}

	/// <summary>
	/// Tutorial steps of Session.checkAndDisplayTuto. When a customer leaves during HERO_1, HERO_2 or
	/// ADVENTURER_1 the tutorial moves on; during BOSS_1 or BOSS_2 it ends.
	/// </summary>
	public static class TUTO_STATE
	{
		public const short HERO_1 = 10;       // the first guard takes the first weapon
		public const short HERO_2 = 11;       // the second guard takes a weapon
		public const short ADVENTURER_1 = 14; // the hero of day two gets his order
		public const short BOSS_1 = 19;       // last explanations of day three: a customer leaving
		public const short BOSS_2 = 20;       // now ends the tutorial
		public const short TUTO_DONE = 21;
	}

	/// <summary>
	/// Bosses are flagged in the hero table; the god (22) always is one.
	/// </summary>
	public static bool isABoss(int pNpcId)
	{
		if (pNpcId == (int)NPC_ID.GOD)
		{
			return true;
		}
		string[] herosCarac;
		if (HerosDataBase.Instance.herosCarac.TryGetValue(pNpcId.ToString(), out herosCarac))
		{
			return herosCarac[(int)HerosDataBase.HERO_CARAC.BOSS].Trim() == "1";
		}
		return false;
	}

	/// <summary>
	/// WEAPON_ID of a weapon name of the tables, -1 when unknown.
	/// </summary>
	public static int GET_WEAPON_ID_FROM_NAME(string pName)
	{
		string name = pName.Trim();
		for (int i = 0; i < WEAPONS_NAMES.Length; i++)
		{
			if (string.Compare(WEAPONS_NAMES[i], name, true) == 0)
			{
				return i;
			}
		}
		return -1;
	}

	/// <summary>
	/// Nature (1..6) of a nature name of the tables, 0 when unknown.
	/// </summary>
	public static int GET_NATURE_ID_FROM_NAME(string pName)
	{
		string name = pName.Trim();
		for (int i = 0; i < NATURE_NAMES.Length; i++)
		{
			if (string.Compare(NATURE_NAMES[i], name, true) == 0)
			{
				return i + 1;
			}
		}
		return 0;
	}
}
