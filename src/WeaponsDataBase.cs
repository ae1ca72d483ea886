using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Weapons' table (Resources/weaponsData), one row per weapon type keyed by its name in
/// Constants.WEAPONS_NAMES. Columns: 0 name, then for damage (1, 2), speed (3, 4) and defense
/// (5, 6) the mold name (Constants.MOLT_NAMES) whose parts raise the stat and the multiplier of
/// their quality; a blank multiplier gives no bonus.
/// </summary>
public class WeaponsDataBase
{
	public Dictionary<string, string[]> weaponsCarac;

	private static WeaponsDataBase instance;

	private WeaponsDataBase()
	{
		weaponsCarac = TextUtilsTQ.getDataFromTable("weaponsData");
	}

	public static WeaponsDataBase Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new WeaponsDataBase();
			}
			return instance;
		}
	}
}
