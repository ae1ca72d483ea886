using UnityEngine;

/// <summary>
/// Google Play achievements. Each one has a goal; the best value reached is kept in PlayerInfo
/// (achievementsValue_0..16) and its progress (0..100 %) is reported to the social platform while
/// the player is signed in.
/// </summary>
public class AchievementManager
{
	// The values index PlayerInfo's achievement slots 0..16: they must not change.
	public enum ACHIEVEMENTS
	{
		GOOD_START = 0,
		OFFICIAL_KINGDOM_SUPPLIER = 1,
		EQUIPMENT_EXCEPTIONAL = 2,
		NETHERMAN = 3,
		ENCHANTED = 4,
		ENTER_THE_LEGEND = 5,
		JEWELER = 6,
		OH_MY_GOD = 7,
		LAST_ACTION_HERO = 8,
		ETERNAL_GRATITUDE = 9,
		MISSION_ACCOMPLISHED = 10,
		HELPFULL = 11,
		MILLIONAIRE = 12,
		WINTER_IS_COMING = 13,
		UNSTOPPABLE_BLACKSMITH = 14,
		READY_FOR_COMMAND = 15,
		DELUXE_COLLECTION = 16
	}

	// Achievement ids on the game services, by ACHIEVEMENTS value.
	private static readonly string[] ACHIEVEMENTS_ID = new string[] {
		"achievement_good_start",
		"achievement_official_kingdom_supplier",
		"achievement_equipment_exceptional",
		"achievement_netherman",
		"achievement_enchanted",
		"achievement_enter_the_legend",
		"achievement_jeweler",
		"achievement_oh_my_god",
		"achievement_last_action_hero",
		"achievement_eternal_gratitude",
		"achievement_mission_accomplished",
		"achievement_helpfull",
		"achievement_millionaire",
		"achievement_winter_is_coming",
		"achievement_unstoppable_blacksmith",
		"achievement_ready_for_command",
		"achievement_deluxe_collection"
	};

	private static AchievementManager instance;

	private AchievementManager()
	{
	}

	public static AchievementManager Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new AchievementManager();
			}
			return instance;
		}
	}

	/// <summary>
	/// Value that completes the achievement: weapons forged, weapon price, nature, magic,
	/// legendaries forged, gems crafted, one sale to the god, one sale on a last turn, satisfaction,
	/// adventurer quest level, contracts done, score, season, day, the ten best natures and the
	/// best weapons' total price.
	/// </summary>
	private int getGoal(ACHIEVEMENTS pAchievement)
	{
		switch (pAchievement)
		{
		case ACHIEVEMENTS.GOOD_START:
			return 10;
		case ACHIEVEMENTS.OFFICIAL_KINGDOM_SUPPLIER:
			return 1000;
		case ACHIEVEMENTS.EQUIPMENT_EXCEPTIONAL:
			return 1000;
		case ACHIEVEMENTS.NETHERMAN:
			return Constants.MINERAL_NATURE_MAX;
		case ACHIEVEMENTS.ENCHANTED:
			return 50;
		case ACHIEVEMENTS.ENTER_THE_LEGEND:
			return 1;
		case ACHIEVEMENTS.JEWELER:
			return 100;
		case ACHIEVEMENTS.OH_MY_GOD:
			return 1;
		case ACHIEVEMENTS.LAST_ACTION_HERO:
			return 1;
		case ACHIEVEMENTS.ETERNAL_GRATITUDE:
			return 10;
		case ACHIEVEMENTS.MISSION_ACCOMPLISHED:
			return AdventurerQuestsPatternDataBase.Instance.getNbAdventurerQuest();
		case ACHIEVEMENTS.HELPFULL:
			return 50;
		case ACHIEVEMENTS.MILLIONAIRE:
			return 1000000;
		case ACHIEVEMENTS.WINTER_IS_COMING:
			return 4;
		case ACHIEVEMENTS.UNSTOPPABLE_BLACKSMITH:
			return 50;
		case ACHIEVEMENTS.READY_FOR_COMMAND:
			return Constants.MINERAL_NATURE_MAX * 10;
		default:
			return 10000;
		}
	}

	/// <summary>
	/// Keeps pValue when it beats the stored value, and then reports the new progress.
	/// </summary>
	public void checkAndReplaceAchievement(ACHIEVEMENTS pAchievement, int pValue)
	{
		int index = (int)pAchievement;
		if (pValue > PlayerInfo.Instance.getAchievementValue(index))
		{
			PlayerInfo.Instance.setAchievementValue(index, pValue);
			reportProgress(pAchievement, pValue);
		}
	}

	public void increaseAndCheckAchievement(ACHIEVEMENTS pAchievement, int pValueToAdd)
	{
		checkAndReplaceAchievement(pAchievement, PlayerInfo.Instance.getAchievementValue((int)pAchievement) + pValueToAdd);
	}

	// As for the high scores, only a player signed in to Google Play reports.
	private void reportProgress(ACHIEVEMENTS pAchievement, int pValue)
	{
		if (PlayerInfo.Instance.canUseSocial() && Social.localUser.authenticated)
		{
			int goal = Mathf.Max(1, getGoal(pAchievement));
			double progress = Mathf.Min(100f, pValue * 100f / goal);
			Social.ReportProgress(ACHIEVEMENTS_ID[(int)pAchievement], progress, (bool success) => {
			});
		}
	}
}
