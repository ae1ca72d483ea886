/*
 * Starts the no-ads purchase on click. The button removes itself once ads no longer need showing,
 * rechecking every 10 seconds.
 */
using UnityEngine;

public class ButtonBuyPremium : MonoBehaviour {
  
  // Use this for initialization
  void Start() {
    this.checkShouldDisplayAdd();
  }

  private void checkShouldDisplayAdd() {

    if (!PlayerInfo.Instance.shouldDisplayAds()) {
      GameObject.Destroy(this.gameObject);
    } else {
      Invoke("checkShouldDisplayAdd", 10);
    }
  }

  void OnMouseUpAsButton() {
   Purchaser.Instance.BuyProductID(Purchaser.NO_ADDS_PRODUCT_ID);
  }
}
