/*
 * Opens the gold popup 0.3 seconds after a click, but only if no popup is current when the delay
 * ends.
 */
using UnityEngine;
using System.Collections;

public class buttonAddGold : MonoBehaviour {

  void OnMouseUpAsButton() {
    StartCoroutine(this.waitAndExecute());
  }

  private IEnumerator waitAndExecute() {
    yield return new WaitForSeconds(0.3f);
    if (Camera.main.GetComponent<Game>().currentPopup == null) {
      Camera.main.GetComponent<Game>().displayGoldPopup();
    }
  }
}
