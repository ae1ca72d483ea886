/*
 * Closes the weapon popup, clears the game's current popup and plays the button sound.
 */
using UnityEngine;

public class buttonClosePopupWeapon : MonoBehaviour {
  public PopupWeapon popup;
  private Game game;

  void Start() {
    game = Camera.main.GetComponent<Game>();
  }

  void OnMouseUpAsButton() {
    // Closing during tutorial state 8 moves the tutorial on.
    if (game.session.getCurrentTutoState() == 8) {
      game.session.updateAndCheckTuto();
    }

    popup.close();
    game.closePopup();
    game.playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
  }
}
