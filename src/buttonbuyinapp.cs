/*
 * In-app purchase button. init fills the label and price from localized arrays at the given id and
 * sets the icon; a click buys the product at that id in Purchaser.PRODUCTS_ID.
 */
using UnityEngine;

public class ButtonBuyInApp : MonoBehaviour {
  public TextMesh label;
  public TextMesh price;
  public SpriteRenderer icon;

  public int inAppId;

  public void init(short pId, Sprite pSprite) {
    label.text = LanguageManager.Instance.getStringArray("inAppName[]",pId);
    price.text = LanguageManager.Instance.getStringArray("inAppPrice[]",pId);
    icon.sprite = pSprite;
    // The same id indexes the localized arrays and PRODUCTS_ID, so their entries must stay in the
    // same order.
    inAppId = pId;
  }

  private void OnMouseUpAsButton() {
    Purchaser.Instance.BuyProductID(Purchaser.PRODUCTS_ID[inAppId]);
  }
}
