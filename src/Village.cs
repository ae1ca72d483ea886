using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The village, between two days: the day and the blacksmith's rank, gold, lives, skill gems and
/// experience, the buttons to the other screens (opened as the player levels up), the customers
/// of the day queuing at the forge, and the thief when he is around.
/// </summary>
public class Village : MonoBehaviour
{
	// At most this many customers queue in the village (Session's NPC_MAX).
	private const int NB_NPC_MAX = 8;
	// Queue, in the village's own space: the first customer at the forge's door, the others
	// behind him to the left; they come from the path's start, off screen on the left.
	private const float DOOR_X = 1.5f;
	private const float NPC_Y = -2.5f;
	private const float NPC_SPACING = 0.9f;
	private const float PATH_START_X = -6f;
	private const float NPC_SCALE = 0.6f;

	public XpGauge xpGauge;
	public IncrementalText goldValue;
	// Skill gems, on the academy's sign.
	public IncrementalText gemValue;
	public TextMesh dayValue;
	public TextMesh rankValue;
	public TextMesh levelValue;
	public TextMesh lifeValue;

	public VillageButtonTitle btPlay;
	public VillageButtonTitle btQuest;
	public VillageButtonTitle btAcademy;
	public VillageButtonTitle btTournament;
	public VillageButtonTitle btShop;
	public Transform bottomButtons;

	public SpriteRenderer background;
	public NpcTinySpecial thief;
	// Days before the thief comes back with what was agreed.
	public TextMesh thiefDays;

	private Game game;
	private List<Npc> villageNpcs = new List<Npc>();
	private Color npcColor = Color.white;

	/// <summary>
	/// Refreshes the village for the session: values, the thief, and the bottom buttons lowered
	/// into the banner's place once ads are removed.
	/// </summary>
	public void init(Session pSession)
	{
		game = Camera.main.GetComponent<Game>();

		goldValue.setTextDirect(PlayerInfo.Instance.getGold());
		updateGemOnAcademy();
		updateLife();
		short level = Blacksmith.Instance.getLevel();
		xpGauge.init(Blacksmith.Instance.getXpMinForLevel(level), Blacksmith.Instance.getXp(), Blacksmith.Instance.getXpMaxForLevel(level));

		if (!PlayerInfo.Instance.shouldDisplayAds())
		{
			bottomButtons.setYLocalPosition(-Camera.main.orthographicSize);
		}

		displayThief();
		udpateThiefDays();
	}

	/// <summary>
	/// Year, season and day; rank and level (levels past 50 are shown as netherium levels).
	/// </summary>
	public void displayDetails(Session pSession)
	{
		dayValue.text = pSession.getSessionName(pSession.getId());
		rankValue.text = Blacksmith.Instance.getRank();
		if (Blacksmith.Instance.getNetheriumLevel() > 0)
		{
			levelValue.text = Blacksmith.Instance.getRegularLevel() + "+" + Blacksmith.Instance.getNetheriumLevel();
		}
		else
		{
			levelValue.text = Blacksmith.Instance.getRegularLevel().ToString();
		}
	}

	/// <summary>
	/// Shows the buttons the player has reached: play always; the academy from the tutorial's
	/// skill step; the others once the tutorial is done, the contracts, shop and tournament from
	/// their level.
	/// </summary>
	public void displayButtons()
	{
		foreach (VillageButtonTitle button in GetComponentsInChildren<VillageButtonTitle>(true))
		{
			button.SetActive(isButtonUnlocked(button));
		}
	}

	// The buttons held in the fields are known as such; any other one by its action.
	private bool isButtonUnlocked(VillageButtonTitle pButton)
	{
		bool tutoDone = Blacksmith.Instance.HasDoneTuto;
		short level = Blacksmith.Instance.getLevel();
		string action = pButton.action;
		if (pButton == btPlay)
		{
			action = "play";
		}
		else if (pButton == btAcademy)
		{
			action = "academy";
		}
		else if (pButton == btQuest)
		{
			action = "quests";
		}
		else if (pButton == btShop)
		{
			action = "shop";
		}
		else if (pButton == btTournament)
		{
			action = "tounrnament";
		}
		switch (action)
		{
		case "play":
			return true;
		case "academy":
			// Tutorial step 16: the player learns the fusion at the academy.
			return tutoDone || game.session.getCurrentTutoState() >= 16;
		case "quests":
			return tutoDone && level >= TutorialManager.LEVEL_FOR_UNLOCK_QUEST;
		case "shop":
			return tutoDone && level >= TutorialManager.LEVEL_FOR_UNLOCK_SHOP;
		case "tounrnament":
			return tutoDone && level >= TutorialManager.LEVEL_FOR_UNLOCK_TOURNAMENT;
		default:
			return tutoDone;
		}
	}

	/// <summary>
	/// The day's customers (current ones first, then the waiting ones) queue at the forge's door.
	/// They are pictures only: they cannot be clicked.
	/// </summary>
	public void displayNpc(List<short> pNpcIds)
	{
		foreach (Npc npc in villageNpcs)
		{
			if (npc != null)
			{
				Destroy(npc.gameObject);
			}
		}
		villageNpcs.Clear();

		int nbNpc = Mathf.Min(pNpcIds.Count, NB_NPC_MAX);
		for (int i = 0; i < nbNpc; i++)
		{
			Npc npc = Instantiate(game.session.npcPrefabs[pNpcIds[i]]);
			npc.setId(pNpcIds[i]);
			Destroy(npc.GetComponent<Collider2D>());
			npc.transform.parent = transform;
			npc.transform.position = getNpcPlace(i);
			npc.transform.localScale = new Vector3(NPC_SCALE, NPC_SCALE, 1f);
			npc.colorAllSprites(npcColor);
			villageNpcs.Add(npc);
		}
	}

	private Vector3 getNpcPlace(int pIndex)
	{
		return new Vector3(transform.position.x + DOOR_X - pIndex * NPC_SPACING, transform.position.y + NPC_Y, transform.position.z - 1f);
	}

	/// <summary>
	/// The customers walk from the path's start to their place in the queue, one after another.
	/// </summary>
	public void moveNpcFromPath(List<short> pNpcIds)
	{
		if (villageNpcs.Count != Mathf.Min(pNpcIds.Count, NB_NPC_MAX))
		{
			displayNpc(pNpcIds);
		}
		for (int i = 0; i < villageNpcs.Count; i++)
		{
			Npc npc = villageNpcs[i];
			Vector3 place = getNpcPlace(i);
			iTween.Stop(npc.gameObject);
			npc.transform.position = new Vector3(transform.position.x + PATH_START_X - i * NPC_SPACING, place.y, place.z);
			iTween.MoveTo(npc.gameObject, iTween.Hash("x", place.x, "time", 2f, "delay", 0.5f + i * 0.3f, "easeType", "linear"));
		}
	}

	public void updateLife()
	{
		lifeValue.text = game.getNbLife() + "/" + Blacksmith.Instance.getNumberOfLife();
	}

	public void updateGemOnAcademy()
	{
		gemValue.setText(Blacksmith.Instance.getSkillGemNumber());
	}

	/// <summary>
	/// Day (white, white) or night tint of the village and of its customers.
	/// </summary>
	public void setNpcAndBGColor(Color pBGColor, Color pNpcColor)
	{
		background.color = pBGColor;
		npcColor = pNpcColor;
		foreach (Npc npc in villageNpcs)
		{
			if (npc != null)
			{
				npc.colorAllSprites(npcColor);
			}
		}
	}

	/// <summary>
	/// The thief stands in the village on his day (0 days left): to offer a deal when none was
	/// made (reward -1), or to bring what was agreed.
	/// </summary>
	private void displayThief()
	{
		if (game.getThiefNbDays() == 0)
		{
			thief.init(game.getThiefReward() != -1, (short)game.getThiefReward());
			if (!thief.gameObject.activeSelf)
			{
				thief.SetActive(true);
			}
		}
		else
		{
			hideThief();
		}
	}

	public void hideThief()
	{
		if (thief.gameObject.activeSelf)
		{
			thief.SetActive(false);
		}
	}

	/// <summary>
	/// After a deal, the days left before the thief comes back.
	/// </summary>
	public void udpateThiefDays()
	{
		int days = game.getThiefNbDays();
		bool waitingThief = days > 0 && game.getThiefReward() != -1;
		thiefDays.gameObject.SetActive(waitingThief);
		if (waitingThief)
		{
			thiefDays.text = days + " " + LanguageManager.Instance.getString(days > 1 ? "days_stats" : "day_stats");
		}
	}
}
