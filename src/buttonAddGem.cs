/*
 * Opens the gem purchase popup 0.3 seconds after a click. If the league-choice popup is current,
 * it is closed first; any other current popup blocks the action.
 */
using UnityEngine;
using System.Collections;

public class buttonAddGem : MonoBehaviour {
  
  // Use this for initialization
  void Start() {
    // The button is placed 1.55 above the bottom screen border, unless the league-choice popup is
    // the current one.
    if (Game.Instance.currentPopup == null || (Game.Instance.currentPopup).GetComponent<PopupTournamentChooseLeague>() == null) {
    this.transform.setYPosition(TuesdayCamera.getYBottomBorder() + 1.55f);
    }

  }

  void OnMouseUpAsButton() {
    StartCoroutine(this.waitAndExecute());
  }

  public IEnumerator waitAndExecute() {
    yield return new WaitForSeconds(0.3f);
    Game game = Camera.main.GetComponent<Game>();
    if (game.currentPopup == null) {
      game.displayGemPopup();
    } else if ((game.currentPopup).GetComponent<PopupTournamentChooseLeague>() != null) {
      game.currentPopup.GetComponent<Popup>().close();
      game.closePopup();
      game.displayGemPopup();
    }
  }
}
