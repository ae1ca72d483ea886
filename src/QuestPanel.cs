using UnityEngine;
using System;
using SimpleJSON;

/// <summary>
/// Contracts panel of the village (open from the quests button). Each week, starting on Tuesday,
/// NB_QUESTS new contracts replace the old ones; weapons, gems and minerals made on the board move
/// them on. A done contract is claimed for experience, and the hardest one also gives a legendary
/// recipe part. Blacksmith saves the contracts and the week with its data.
/// </summary>
public class QuestPanel : MonoBehaviour
{
	private const short NB_QUESTS = 3;
	// 6 January 1970 was a Tuesday: weeks are counted from it.
	private static readonly DateTime FIRST_TUESDAY = new DateTime(1970, 1, 6);

	public Quest questPrefab;
	public bool isDisplayed;

	private Quest[] quests;
	private int tuesdayWeek;

	/// <summary>
	/// Builds the contract rows, hides the panel, then reads the saved contracts back. Blacksmith
	/// outlives a scene reload, so its constructor alone would not refill a new panel.
	/// </summary>
	void Awake()
	{
		quests = new Quest[NB_QUESTS];
		for (short i = 0; i < NB_QUESTS; i++)
		{
			Quest quest = Instantiate(questPrefab);
			quest.transform.parent = transform;
			quest.transform.localPosition = new Vector3(0f, 2f - i * 1.8f, 0f);
			quest.btReclame.quest = quest;
			quest.btReclame.index = i;
			quest.btReclame.questPanel = this;
			quest.init(0, 0, 0, 0, false);
			quests[i] = quest;
		}
		isDisplayed = false;
		gameObject.SetActive(false);

		Blacksmith.Instance.loadQuests();
	}

	public void init()
	{
		Game game = Camera.main.GetComponent<Game>();
		isDisplayed = true;
		gameObject.SetActive(true);
		transform.position = new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, transform.position.z);
		displayQuests();
		game.displayBlackTransparentBG();
		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easeType", "easeOutBack"));
	}

	public void close()
	{
		isDisplayed = false;
		iTween.Stop(gameObject);
		transform.localScale = new Vector3(1f, 1f, 1f);
		gameObject.SetActive(false);
		Camera.main.GetComponent<Game>().closePopup();
	}

	/// <summary>
	/// On each arrival in the village, once contracts are unlocked: a new week pays the contracts
	/// done but not claimed, then brings new ones. The quests button shows "!" when new contracts
	/// came or one is waiting to be claimed.
	/// </summary>
	public void validQuests(XpGauge pXpGauge)
	{
		if (Blacksmith.Instance.getLevel() < TutorialManager.LEVEL_FOR_UNLOCK_QUEST)
		{
			return;
		}
		Game game = Camera.main.GetComponent<Game>();
		bool newQuests = false;
		int currentWeek = getCurrentTuesdayWeek();
		if (currentWeek != tuesdayWeek)
		{
			for (short i = 0; i < NB_QUESTS; i++)
			{
				if (quests[i].isCompleted() && !quests[i].isClaimed())
				{
					giveReward(quests[i], pXpGauge);
				}
			}
			createNewQuests();
			tuesdayWeek = currentWeek;
			newQuests = true;
			game.saveGame();
		}
		if (newQuests || hasQuestToClaim())
		{
			game.village.btQuest.displayExclamationMark(true);
		}
	}

	public void reclameQuest(Quest pQuest, XpGauge pXpGauge, short pIndex)
	{
		if (pQuest == quests[pIndex] && pQuest.isCompleted() && !pQuest.isClaimed())
		{
			Game game = Camera.main.GetComponent<Game>();
			if (pQuest.hasLegendaryReward() && isDisplayed)
			{
				// The recipe takes the screen: the panel closes first.
				close();
			}
			// A recipe part left to unlock saves the game itself; the gold given when all are known does not.
			bool recipeSaves = pQuest.hasLegendaryReward() && Blacksmith.Instance.getListOfLegendaryWeaponAvailableForRecipe().Count > 0;
			giveReward(pQuest, pXpGauge);
			if (!recipeSaves)
			{
				game.saveGame();
			}
			if (isDisplayed)
			{
				displayQuests();
			}
		}
	}

	private void giveReward(Quest pQuest, XpGauge pXpGauge)
	{
		Game game = Camera.main.GetComponent<Game>();
		pQuest.setClaimed();
		pXpGauge.addValue(pQuest.getXpReward());
		Blacksmith.Instance.incrementeNbQuestsAchieved();
		game.playSound(SoundManager.SOUND_ID.EPIC_QUEST);
		if (pQuest.hasLegendaryReward())
		{
			game.displayNewLegendaryRecipe();
		}
	}

	private bool hasQuestToClaim()
	{
		for (short i = 0; i < NB_QUESTS; i++)
		{
			if (quests[i].isCompleted() && !quests[i].isClaimed())
			{
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// One contract per slot, harder slot after slot. Gem contracts need the gem mold (skill 1)
	/// and mineral ones the fusion (skill 0); weapons are always possible. The experience is a
	/// quarter, a half and three quarters of the current level.
	/// </summary>
	private void createNewQuests()
	{
		short level = Blacksmith.Instance.getLevel();
		int levelXp = Blacksmith.Instance.getXpMaxForLevel(level) - Blacksmith.Instance.getXpMinForLevel(level);

		for (short i = 0; i < NB_QUESTS; i++)
		{
			int nbTypes = 1;
			if (Blacksmith.Instance.getSkillLevel(0) > 0)
			{
				nbTypes = 2;
				if (Blacksmith.Instance.getSkillLevel(1) > 0)
				{
					nbTypes = 3;
				}
			}
			int roll = UnityEngine.Random.Range(0, nbTypes);
			short type = roll == 0 ? Quest.TYPE_WEAPON : (roll == 1 ? Quest.TYPE_MINERAL : Quest.TYPE_GEM);

			short target;
			int goal;
			if (type == Quest.TYPE_WEAPON)
			{
				target = (short)UnityEngine.Random.Range(0, 10);
				goal = 2 + i * 2 + level / 10;
			}
			else if (type == Quest.TYPE_MINERAL)
			{
				target = (short)Mathf.Min(Constants.MINERAL_NATURE_MAX, 2 + i + level / 20);
				goal = 5 + i * 5;
			}
			else
			{
				target = (short)Mathf.Min(Constants.MINERAL_NATURE_MAX, 1 + i + level / 20);
				goal = 2 + i * 2;
			}
			int xp = Mathf.Max(10, levelXp * (i + 1) / 4);
			quests[i].init(type, target, goal, xp, i == NB_QUESTS - 1);
		}
	}

	private void displayQuests()
	{
		for (short i = 0; i < NB_QUESTS; i++)
		{
			quests[i].display();
		}
	}

	private void countCreation(short pType, short pValue)
	{
		for (short i = 0; i < NB_QUESTS; i++)
		{
			quests[i].count(pType, pValue);
		}
	}

	public void createWeapon(Weapon pWeapon)
	{
		countCreation(Quest.TYPE_WEAPON, pWeapon.getType());
	}

	public void createGem(Gem pGem)
	{
		countCreation(Quest.TYPE_GEM, pGem.getNature());
	}

	public void createMineral(Mineral pMineral)
	{
		countCreation(Quest.TYPE_MINERAL, pMineral.getNature());
	}

	public short getNumberOfQuests()
	{
		return NB_QUESTS;
	}

	public void loadQuest(short pIndex, JSONNode pNode)
	{
		quests[pIndex].load(pNode);
	}

	public JSONNode getJSONQuest(short pIndex)
	{
		return quests[pIndex].getJSONNode();
	}

	public int getTuesdayWeek()
	{
		return tuesdayWeek;
	}

	public void setTuesdayWeek(int pWeek)
	{
		tuesdayWeek = pWeek;
	}

	private int getCurrentTuesdayWeek()
	{
		return (int)Math.Floor((DateTime.Now.Date - FIRST_TUESDAY).TotalDays / 7.0);
	}
}
