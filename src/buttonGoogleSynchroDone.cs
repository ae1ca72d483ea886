/*
 * Quits the application when clicked.
 */
using UnityEngine;

public class buttonGoogleSynchroDone : MonoBehaviour {

  void OnMouseUpAsButton() {
    Application.Quit();
  }
}
