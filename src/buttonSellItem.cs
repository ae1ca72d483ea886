/*
 * Sells an inventory item from its popup. setItem shows the price, and a tap closes the popup and
 * spends the item. Collectibles lose QteMinForSell units for mPrice gold, skill gem fragments are
 * turned into skill gems four for one, and any other item loses one unit for mPrice gold.
 */
using UnityEngine;

/// <summary>
/// buttonSellItem.cs
/// Bouton de vente d'un objet de l'inventaire
/// </summary>
public class buttonSellItem : MonoBehaviour {

	public PopupItem mPopup;
	public TextMesh mPriceText;
	public TextMesh mLabel;
	public SpriteRenderer coinSpriteRenderer;
	public Sprite wisdomStoneSprite;
	private Transform mItem;
	private int mPrice;

	/// <summary>
	/// Les fragments de gemme s'échangent par 4 contre une gemme, les autres objets contre de l'or
	/// </summary>
	public void setItem (Transform pItem, int pPrice) {
		mItem = pItem;
		if (mItem.GetComponent<FragmentSkillGem>() != null) {
			// Integer division drops leftover fragments: 10 fragments give 2 gems.
			int nbGem = Game.Instance.getInventory().getItemQte(mItem.GetComponent<Element>().getId()) / 4;
			mPriceText.text = nbGem.ToString();
			coinSpriteRenderer.sprite = wisdomStoneSprite;
		} else {
			// mPrice is only stored for items other than fragments, since fragments pay out in
			// gems.
			mPrice = pPrice;
			mPriceText.text = pPrice.ToString();
			mPriceText.color = Color.white;
		}
	}

	void OnMouseUpAsButton () {
		mPopup.close();
		Game game = Camera.main.GetComponent<Game>();
		Collectible collectible = mItem.GetComponent<Collectible>();
		FragmentSkillGem fragment = mItem.GetComponent<FragmentSkillGem>();
		if (collectible != null) {
			game.getInventory().addQte(mItem, -collectible.QteMinForSell);
			Blacksmith.Instance.incrementCollectSell();
			game.addGold(mPrice, Vector3.zero);
		} else if (fragment != null) {
			// Recomputed from the quantity at tap time; only the fragments used, nbGem times 4,
			// are removed, so 10 fragments leave 2.
			int nbGem = Game.Instance.getInventory().getItemQte(mItem.GetComponent<Element>().getId()) / 4;
			Game.Instance.addSkillGem(nbGem);
			Game.Instance.displayPopupRewardStoneComp(nbGem, LanguageManager.Instance.getString("fragment_skill_gem_complete"));
			game.getInventory().addQte(mItem, -nbGem * 4);
		} else {
			game.getInventory().addQte(mItem, -1);
			game.addGold(mPrice, Vector3.zero);
		}
	}
}
