/*
 * Buy button of an item popup. setItem stores the item and price and shows the price. A click
 * closes the popup, then either adds mQte of the item to the inventory, takes the gold and shows a
 * thank-you, or shows a not-enough-gold message.
 */
using UnityEngine;

public class buttonBuyItem : MonoBehaviour {
  public PopupItem mPopup;
  public TextMesh mPriceText;
  
  private Transform mItem;
  private Inventory mInventory;
  private int mPrice;
  public int mQte = 1;

  void Start() {
    this.mInventory = Camera.main.GetComponent<Game>().getInventory();
  }

  public void setItem(Transform pItem, int pPrice) {
    this.mItem = pItem;
    this.mPrice = pPrice;
    this.mPriceText.text = pPrice.ToString();
  }
  
  void OnMouseUpAsButton() {
    this.mPopup.close();
    Game game = Camera.main.GetComponent<Game>();
    // The inventory is fetched again here if Start found none.
    if (this.mInventory == null) {
      this.mInventory = game.getInventory();
    }
    // Holding exactly the price is enough: with 100 gold, an item priced 100 is bought.
    if (PlayerInfo.Instance.getGold() >= this.mPrice) {
        this.mInventory.addQte(this.mItem, this.mQte);
        this.mInventory.merchant.playAnim("good");
        game.bubbleManager.displayBubbleText(LanguageManager.Instance.getString("message_thanks"), 0f, 1);
        game.addGold(-this.mPrice, Vector3.zero);
    } else {
      game.displayTextMessage(LanguageManager.Instance.getString("need_more_gold"));
      this.mInventory.displayGold();
    }
  }
}
