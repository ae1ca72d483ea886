using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Customers' table (Resources/herosData), one row per hero id 2..22, keyed by id. Columns:
/// 0 id, 1 label, 2 first day the hero can come, 3 highest nature asked (NATURE name),
/// 4 highest magic asked, 5 highest gem count asked, 6 boss (1) or not (0),
/// 7 difficulty (turns of the day budget, xp per satisfaction point),
/// 8..12 weapons the hero may ask for (names of Constants.WEAPONS_NAMES, blank when fewer),
/// 13 season the hero comes in (0 all year, else 1..4), 14 base of the tournament effect.
/// </summary>
public class HerosDataBase
{
	public enum HERO_CARAC
	{
		NATURE = 3,
		MAGIC = 4,
		MULTIPLIER = 5,
		BOSS = 6,
		SWORD = 8, // first weapon cell
		AXE = 12   // last weapon cell
	}

	public Dictionary<string, string[]> herosCarac;

	private static HerosDataBase instance;

	private HerosDataBase()
	{
		herosCarac = TextUtilsTQ.getDataFromTable("herosData");
	}

	public static HerosDataBase Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new HerosDataBase();
			}
			return instance;
		}
	}

	/// <summary>
	/// Cell pColumn of hero pNpcId, null when the hero has no row.
	/// </summary>
	public string getHerosDataValueFromIndex(short pNpcId, int pColumn)
	{
		string[] values;
		if (herosCarac.TryGetValue(pNpcId.ToString(), out values) && pColumn < values.Length)
		{
			return values[pColumn];
		}
		return null;
	}

	/// <summary>
	/// Heroes in the table; the two guards and the adventurer come on top of them.
	/// </summary>
	public int getNbHeros()
	{
		return herosCarac.Count;
	}
}
