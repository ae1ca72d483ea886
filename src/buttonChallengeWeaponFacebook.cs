/*
 * Challenges on Facebook with the weapon shown in the popup, sending its name and price. It first
 * logs in with the email read permission when needed.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

public class buttonChallengeWeaponFacebook : MonoBehaviour {
  public PopupWeapon popupWeapon;
  
  void OnMouseUpAsButton() {

    // The challenge goes on once the login succeeds.
    if (!FB.IsLoggedIn) {
      FB.LogInWithReadPermissions(new List<string>(){"email"}, loginCallBack);
    } else {
      this.challengeToFacebook();
    }
  }

  /// <summary>
  /// The challenge goes on only when a result came back and the login is now active; a refused
  /// login does nothing.
  /// </summary>
  private void loginCallBack(ILoginResult result) {
    if (result != null && FB.IsLoggedIn) {
      this.challengeToFacebook();
    }
  }
  
  private void challengeToFacebook() {
    Camera.main.GetComponent<Game>().challengeWeaponFacebook(this.popupWeapon.weaponName.text, this.popupWeapon.priceValue.getValue());
  }
}
