using UnityEngine;

/// <summary>
/// The bank screen: the player's gold and skill gems, and every in-app pack, one ButtonBuyInApp
/// each (the removal of ads has its own button, ButtonBuyPremium). The amounts follow purchases.
/// </summary>
public class Bank : MonoBehaviour {

	private const float BUTTON_SPACING = 1.3f;

	public IncrementalText goldValue;
	public IncrementalText gemValue;
	public ButtonBuyInApp buttonBuyInAppPrefab;
	public Transform firstButtonPosition;
	public Sprite[] inAppIcons;

	void Start() {
		goldValue.setTextDirect(PlayerInfo.Instance.getGold());
		gemValue.setTextDirect(Blacksmith.Instance.getSkillGemNumber());

		int place = 0;
		for (short i = 0; i < Purchaser.PRODUCTS_ID.Length; i++) {
			if (Purchaser.PRODUCTS_ID[i] == Purchaser.NO_ADDS_PRODUCT_ID) {
				continue;
			}
			ButtonBuyInApp button = Instantiate(buttonBuyInAppPrefab);
			button.name = Purchaser.PRODUCTS_ID[i];
			button.transform.parent = transform;
			button.transform.position = new Vector3(firstButtonPosition.position.x, firstButtonPosition.position.y - place * BUTTON_SPACING, firstButtonPosition.position.z);
			button.init(i, inAppIcons[i]);
			place++;
		}
	}

	void Update() {
		if (goldValue.getValue() != PlayerInfo.Instance.getGold()) {
			goldValue.setText(PlayerInfo.Instance.getGold());
		}
		if (gemValue.getValue() != Blacksmith.Instance.getSkillGemNumber()) {
			gemValue.setText(Blacksmith.Instance.getSkillGemNumber());
		}
	}
}
