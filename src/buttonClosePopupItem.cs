/*
 * Closes the item popup it points to and plays the button sound.
 */
using UnityEngine;

public class buttonClosePopupItem : MonoBehaviour {
  public PopupItem popup;
  
  void OnMouseUpAsButton() {
    popup.close();
    Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
  }
}
