using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Adventurer quests' table (Resources/adventurerQuestsPattern), one row per quest level 1..n,
/// keyed by level. Columns: 0 level, then the value the sold weapon must reach in the stat the
/// adventurer asks for: 1 attack (damage), 2 speed, 3 defense.
/// </summary>
public class AdventurerQuestsPatternDataBase
{
	private Dictionary<string, string[]> questsPattern;

	private static AdventurerQuestsPatternDataBase instance;

	private AdventurerQuestsPatternDataBase()
	{
		questsPattern = TextUtilsTQ.getDataFromTable("adventurerQuestsPattern");
	}

	public static AdventurerQuestsPatternDataBase Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AdventurerQuestsPatternDataBase();
			}
			return instance;
		}
	}

	public int getNbAdventurerQuest()
	{
		return questsPattern.Count;
	}

	/// <summary>
	/// Value of stat pStat (0 attack, 1 speed, 2 defense, as Adventurer.getWantedWeaponStat) that a
	/// weapon needs to fulfil the adventurer quest of level pQuestLevel. Levels past the table use
	/// the last one.
	/// </summary>
	public int getWantedStatValue(int pQuestLevel, short pStat)
	{
		int level = pQuestLevel;
		if (level < 1)
		{
			level = 1;
		}
		else if (level > questsPattern.Count)
		{
			level = questsPattern.Count;
		}
		string[] values = questsPattern[level.ToString()];
		return int.Parse(values[1 + pStat]);
	}
}
