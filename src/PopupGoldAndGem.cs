using UnityEngine;

/// <summary>
/// Shop of gold or of skill gems: the player's amount and the in-app packs of that kind, one
/// ButtonBuyInApp each. The amount follows purchases made while the popup is open.
/// </summary>
public class PopupGoldAndGem : Popup {

	private const float BUTTON_SPACING = 1.3f;

	// Indexes in Purchaser.PRODUCTS_ID (and inAppName[] / inAppPrice[]) of the gold packs and of
	// the gem packs.
	private static readonly short[] GOLD_PRODUCTS = { 0, 1, 2 };
	private static readonly short[] GEM_PRODUCTS = { 3, 4, 5 };

	public TextMesh title;
	public IncrementalText playerValue;
	public SpriteRenderer goldIcon;
	public SpriteRenderer gemIcon;
	public ButtonBuyInApp buttonBuyInAppPrefab;
	public Transform firstButtonPosition;
	public Sprite[] inAppIcons;

	private bool isGold;
	private bool isInit;

	public void init(bool pIsGold, string pTitle) {
		isGold = pIsGold;
		isInit = true;
		title.text = pTitle;
		goldIcon.gameObject.SetActive(pIsGold);
		gemIcon.gameObject.SetActive(!pIsGold);
		playerValue.setTextDirect(getPlayerValue());

		short[] products = pIsGold ? GOLD_PRODUCTS : GEM_PRODUCTS;
		for (int i = 0; i < products.Length; i++) {
			ButtonBuyInApp button = Instantiate(buttonBuyInAppPrefab);
			button.name = Purchaser.PRODUCTS_ID[products[i]];
			button.transform.parent = transform;
			button.transform.position = new Vector3(firstButtonPosition.position.x, firstButtonPosition.position.y - i * BUTTON_SPACING, firstButtonPosition.position.z);
			button.init(products[i], inAppIcons[products[i]]);
		}
	}

	void Update() {
		if (isInit && playerValue.getValue() != getPlayerValue()) {
			playerValue.setText(getPlayerValue());
		}
	}

	private int getPlayerValue() {
		return isGold ? PlayerInfo.Instance.getGold() : Blacksmith.Instance.getSkillGemNumber();
	}
}
