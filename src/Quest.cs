using UnityEngine;
using SimpleJSON;

/// <summary>
/// One contract of the quest panel: make a number of weapons of a type, of gems or of minerals of
/// at least a nature. Its progress is fed by the QuestPanel; once done, its button claims the
/// reward (experience, and for the hardest contract a legendary recipe part).
/// </summary>
public class Quest : MonoBehaviour
{
	public const short TYPE_WEAPON = 0;
	public const short TYPE_GEM = 1;
	public const short TYPE_MINERAL = 2;

	public TextMesh title;
	public TextMesh progressText;
	public TextMesh rewardText;
	public SpriteRenderer icon;
	// Shown when the reward holds a legendary recipe part.
	public SpriteRenderer legendaryIcon;
	public buttonReclameQuest btReclame;

	private short type;
	// Weapon type for a weapon contract, lowest nature for a gem or mineral one.
	private short target;
	private int goal;
	private int progress;
	private int xpReward;
	private bool legendaryReward;
	private bool claimed;

	private Weapon weaponImage;

	public void init(short pType, short pTarget, int pGoal, int pXpReward, bool pLegendaryReward)
	{
		type = pType;
		target = pTarget;
		goal = pGoal;
		progress = 0;
		xpReward = pXpReward;
		legendaryReward = pLegendaryReward;
		claimed = false;
	}

	/// <summary>
	/// Reads a contract saved by getJSONNode. A missing node leaves an empty contract (goal 0).
	/// </summary>
	public void load(JSONNode pNode)
	{
		if (pNode == null || pNode["goal"].AsInt <= 0)
		{
			init(0, 0, 0, 0, false);
			return;
		}
		init((short)pNode["type"].AsInt, (short)pNode["target"].AsInt, pNode["goal"].AsInt, pNode["xp"].AsInt, pNode["legendary"].AsBool);
		progress = Mathf.Min(pNode["progress"].AsInt, goal);
		claimed = pNode["claimed"].AsBool;
	}

	public JSONNode getJSONNode()
	{
		JSONNode node = JSON.Parse("{}");
		node["type"].AsInt = type;
		node["target"].AsInt = target;
		node["goal"].AsInt = goal;
		node["progress"].AsInt = progress;
		node["xp"].AsInt = xpReward;
		node["legendary"].AsBool = legendaryReward;
		node["claimed"].AsBool = claimed;
		return node;
	}

	public bool isEmpty()
	{
		return goal <= 0;
	}

	public bool isCompleted()
	{
		return !isEmpty() && progress >= goal;
	}

	public bool isClaimed()
	{
		return claimed;
	}

	public void setClaimed()
	{
		claimed = true;
	}

	public int getXpReward()
	{
		return xpReward;
	}

	public bool hasLegendaryReward()
	{
		return legendaryReward;
	}

	/// <summary>
	/// Counts one creation: pValue is the weapon type for a weapon, the nature for a gem or a
	/// mineral. Progress stops at the goal.
	/// </summary>
	public void count(short pType, short pValue)
	{
		if (isEmpty() || claimed || progress >= goal || pType != type)
		{
			return;
		}
		if ((type == TYPE_WEAPON && pValue == target) || (type != TYPE_WEAPON && pValue >= target))
		{
			progress++;
		}
	}

	/// <summary>
	/// Shows the contract: what to make, the progress, the reward, and the claim button once it is
	/// done and not claimed yet.
	/// </summary>
	public void display()
	{
		if (weaponImage != null)
		{
			Destroy(weaponImage.gameObject);
			weaponImage = null;
		}
		gameObject.SetActive(!isEmpty());
		if (isEmpty())
		{
			return;
		}

		if (type == TYPE_WEAPON)
		{
			title.text = LanguageManager.Instance.getStringArray("weapon_types[]", target);
			icon.enabled = false;
			weaponImage = Weapon.createWeaponImage(target, 1);
			weaponImage.displayInPopup();
			weaponImage.transform.parent = icon.transform;
			weaponImage.transform.localPosition = Vector3.zero;
			weaponImage.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		}
		else if (type == TYPE_GEM)
		{
			title.text = LanguageManager.Instance.getStringArray("gem_name[]", target - 1);
			icon.enabled = true;
			icon.sprite = Camera.main.GetComponent<TileSpriteManager>().gems[target - 1];
		}
		else
		{
			title.text = LanguageManager.Instance.getStringArray("mineral_names[]", target - 1);
			icon.enabled = true;
			icon.sprite = Camera.main.GetComponent<TileSpriteManager>().minerals[target - 1];
		}

		progressText.text = progress + "/" + goal;
		rewardText.text = "+" + xpReward + " xp";
		legendaryIcon.gameObject.SetActive(legendaryReward && !claimed);
		btReclame.gameObject.SetActive(isCompleted() && !claimed);
	}
}
