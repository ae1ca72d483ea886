using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Legendary weapons' table (Resources/legendaryWeaponsData), one row per legendary id 0..n-1,
/// keyed by id. Columns: 0 id, 1 weapon name (Constants.WEAPONS_NAMES), then the three parts of
/// the recipe as (mold type, nature) pairs: 2-3, 4-5 and 6-7. The weapon name and the six part
/// cells are the seven recipe parts a player can discover.
/// </summary>
public class LegendaryWeaponDataBase
{
	public Dictionary<string, string[]> legendaryWeaponsCarac;

	private static LegendaryWeaponDataBase instance;

	private LegendaryWeaponDataBase()
	{
		legendaryWeaponsCarac = TextUtilsTQ.getDataFromTable("legendaryWeaponsData");
	}

	public static LegendaryWeaponDataBase Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new LegendaryWeaponDataBase();
			}
			return instance;
		}
	}

	/// <summary>
	/// Id of the legendary weapon the forged weapon matches, -1 if none. A weapon matches a row
	/// when its type is the row's weapon and its parts are the row's molds at the row's natures, in
	/// any order, which Weapon.patternAndNatureId encodes as the sum of (type + 1) * 10^(nature - 1).
	/// </summary>
	public short getLegendaryWeapondId(Weapon pWeapon)
	{
		string weaponName = Constants.WEAPONS_NAMES[pWeapon.getType()];
		foreach (KeyValuePair<string, string[]> entry in legendaryWeaponsCarac)
		{
			string[] values = entry.Value;
			if (values[1] == weaponName && getPatternAndNatureId(values) == pWeapon.patternAndNatureId)
			{
				return short.Parse(entry.Key);
			}
		}
		return -1;
	}

	private int getPatternAndNatureId(string[] pValues)
	{
		int patternAndNatureId = 0;
		for (int part = 0; part < 3; part++)
		{
			int moltType = int.Parse(pValues[2 + part * 2]);
			int nature = int.Parse(pValues[3 + part * 2]);
			patternAndNatureId += (moltType + 1) * (int)Mathf.Pow(10, nature - 1);
		}
		return patternAndNatureId;
	}
}
