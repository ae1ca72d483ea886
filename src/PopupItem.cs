using UnityEngine;

/// <summary>
/// Details of an item the player tapped: name, picture and description, with the actions that
/// make sense where the item is. In the shop it can be bought at the price shown on its shelf;
/// in the inventory it can be used (sent to the board's chest, or drunk/cast for potions and
/// spells) and sold back at half the shop price, with the blacksmith's sell bonuses.
/// Collectibles sell by batches and skill gem fragments turn into gems, once there are enough of
/// them; neither can be used. Anywhere else (board, recap) the popup only describes the item.
/// </summary>
public class PopupItem : Popup {

	public TextMesh title;
	public TextMesh description;
	public SpriteRenderer icon;
	public buttonBuyItem btBuy;
	public buttonSellItem btSell;
	public buttonUseItem btUse;

	public void init(Element pElement) {
		Game game = Camera.main.GetComponent<Game>();
		title.text = pElement.getName();
		description.text = TextUtilsTQ.formatString(pElement.getDescription(), 150, 5);
		icon.sprite = pElement.GetComponent<SpriteRenderer>().sprite;

		Transform slot = pElement.transform.parent;
		bool inShop = pElement.isForSale() && slot != null && slot.GetComponent<SlotMerchant>() != null;
		bool inInventory = !inShop && slot != null && slot.GetComponent<SlotInventory>() != null;

		btBuy.gameObject.SetActive(inShop);
		btSell.gameObject.SetActive(false);
		btUse.gameObject.SetActive(false);

		if (inShop) {
			btBuy.setItem(pElement.transform, slot.GetComponent<SlotMerchant>().getPrice());
		} else if (inInventory) {
			int quantity = game.getInventory().getItemQte(pElement.getId());
			Collectible collectible = pElement.GetComponent<Collectible>();
			FragmentSkillGem fragment = pElement.GetComponent<FragmentSkillGem>();
			if (collectible != null) {
				btSell.gameObject.SetActive(quantity >= collectible.QteMinForSell);
			} else if (fragment != null) {
				btSell.gameObject.SetActive(quantity >= fragment.QteForFusion);
			} else {
				btSell.gameObject.SetActive(quantity > 0);
				btUse.gameObject.SetActive(quantity > 0);
				btUse.setItem(pElement);
			}
			btSell.setItem(pElement.transform, getSellPrice(pElement.getId()));
		}

		// Flies from the item to the middle of the screen, in front of the dimmed background.
		Vector3 itemPosition = pElement.transform.position;
		transform.position = new Vector3(itemPosition.x, itemPosition.y, -5f);
		iTween.MoveTo(gameObject, iTween.Hash("x", Camera.main.transform.position.x, "y", Camera.main.transform.position.y, "time", 0.4f));
		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easeType", "easeOutBack"));
		game.playSound(SoundManager.SOUND_ID.POPUP_OBJECTS);
	}

	/// <summary>
	/// Half the item's shop price (items' table, column 2) with the blacksmith's sell bonuses.
	/// Example: a 100 gold stone sells for 50 before bonuses.
	/// </summary>
	private int getSellPrice(short pItemId) {
		string[] itemProperties;
		int basePrice = 0;
		if (ItemsDataBase.Instance.itemsCarac.TryGetValue(pItemId.ToString(), out itemProperties)) {
			basePrice = int.Parse(itemProperties[2]) / 2;
		}
		return Blacksmith.Instance.getSellPricedWithModificator(basePrice);
	}
}
