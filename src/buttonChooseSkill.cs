/*
 * Shows the level set on this button in the skill popup and plays a click sound.
 */
using UnityEngine;

public class buttonChooseSkill : MonoBehaviour {
  public PopupSkill mPopup;
  public int skillLevel;

  void OnMouseUpAsButton() {
    mPopup.displaySkillLevel((short)skillLevel);
    Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
  }
}
