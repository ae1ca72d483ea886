/*
 * Cloud-load button that is hidden at start and shown once the social user is signed in, polled
 * every 3 seconds. A click loads the save from the cloud.
 */
using UnityEngine;

public class buttonGoogleSave : MonoBehaviour {
  private bool isDisplayed;

  void Start() {
   this.gameObject.SetActive(false);
   this.InvokeRepeating("checkAuthenticated", 3f, 3f);
  }

	private void checkAuthenticated() {
		if (!this.gameObject.activeSelf) {
      if (UnityEngine.Social.Active.localUser.authenticated) {
        this.gameObject.SetActive(true);
        this.isDisplayed = true;
      } else {
        this.gameObject.SetActive(false);
      }
    } else {
      // Once the button is visible, the repeating check is stopped.
      this.CancelInvoke();
    }
  }

  void OnMouseUpAsButton() {
    GoogleSave.instance.LoadFromCloud();
  }
}
