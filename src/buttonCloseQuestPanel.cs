/*
 * Closes the quest panel on click and plays the button sound.
 */
using UnityEngine;

public class buttonCloseQuestPanel : MonoBehaviour {
  public QuestPanel questPanel;
  
  void OnMouseUpAsButton() {
    questPanel.close();
    Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
  }
}
