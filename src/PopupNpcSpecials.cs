using UnityEngine;

/// <summary>
/// Popup of the special characters of the village (NpcTinySpecial). The thief either offers his
/// deals (ThiefChoose) or, on the day he comes back, hands over what was agreed: gold (type 0),
/// skill gems (type 1) or a great chest (type 2), shown once this popup is closed. He then leaves.
/// </summary>
public class PopupNpcSpecials : Popup {

	private const int THIEF_GOLD = 500;
	private const int THIEF_GEMS = 2;

	public TextMesh title;
	public TextMesh description;
	public ThiefChoose thiefChoose;

	public void init(Constants.NPC_VILLAGE_SPECIAL pType, bool pHasReward, short pRewardType) {
		switch (pType) {
			case Constants.NPC_VILLAGE_SPECIAL.THIEF:
				initThief(pHasReward, pRewardType);
				break;
		}
		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easeType", "easeOutBack"));
	}

	private void initThief(bool pHasReward, short pRewardType) {
		title.text = LanguageManager.Instance.getString("thief_title");
		thiefChoose.gameObject.SetActive(!pHasReward);
		if (pHasReward) {
			description.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("thief_reward[]", pRewardType), 120, 4);
			giveThiefReward(pRewardType);
		} else {
			description.text = TextUtilsTQ.formatString(LanguageManager.Instance.getString("thief_offer"), 120, 4);
		}
	}

	/// <summary>
	/// The reward popups wait in the queue behind this popup.
	/// </summary>
	private void giveThiefReward(short pRewardType) {
		Game game = Camera.main.GetComponent<Game>();
		string rewardTitle = LanguageManager.Instance.getString("thief_title");
		switch (pRewardType) {
			case 0:
				game.addGold(THIEF_GOLD, Vector3.zero);
				game.displayPopupRewardGold(THIEF_GOLD, rewardTitle);
				break;
			case 1:
				game.addSkillGem(THIEF_GEMS);
				game.displayPopupRewardStoneComp(THIEF_GEMS, rewardTitle);
				break;
			default:
				game.displayPopupRewardChest(Constants.CHEST_TYPE.BOSS, rewardTitle, -1, true);
				break;
		}
		// The deal is over: no thief until the next roll.
		game.reinitThief();
		game.village.hideThief();
	}
}
