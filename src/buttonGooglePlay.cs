/*
 * Opens the Google Play popup when no popup is shown. The button destroys itself once social use
 * is allowed or the user is signed in, checking every 10 seconds until then.
 */
using UnityEngine;

public class buttonGooglePlay : MonoBehaviour {

  void Start() {
    this.checkAuthenticated();
  }

  private void checkAuthenticated() {

    if (PlayerInfo.Instance.canUseSocial() || UnityEngine.Social.Active.localUser.authenticated) {
      Destroy(this.gameObject);
    } else {
      Invoke("checkAuthenticated", 10);
    }
  }

  void OnMouseUpAsButton() {
    Game game = Camera.main.GetComponent<Game>();
    if (!game.isDiplayingPopup()) {
      game.displayPopupGooglePlay();
    }
  }
}
