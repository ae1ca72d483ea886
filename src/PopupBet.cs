using UnityEngine;

/// <summary>
/// The day's bet, opened from the bet ticket: what was bet on, the gold it pays, and whether it
/// is still running, won or lost.
/// </summary>
public class PopupBet : Popup {

	public SpriteRenderer typeIcon;
	public Sprite[] allIconsType;
	public TextMesh description;
	public IncrementalText betValue;
	public SpriteRenderer iconValid;
	public SpriteRenderer iconInValid;

	void Start() {
		BetManager bet = BetManager.Instance;
		if (bet.BetType != -1) {
			typeIcon.sprite = allIconsType[bet.BetType];
			description.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("bet_types[]", bet.BetType), 120, 3);
		}
		betValue.setTextDirect(bet.BetValue);
		iconValid.gameObject.SetActive(bet.betIsValid());
		iconInValid.gameObject.SetActive(!bet.BetStillValid);
	}
}
