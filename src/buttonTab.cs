/*
 * Switches the parent Inventory to the tab at this button's index and plays the tab sound; the
 * parent must carry an Inventory.
 */
using UnityEngine;

public class ButtonTab : MonoBehaviour {
  public int index;

  private void OnMouseUpAsButton() {
    this.transform.parent.GetComponent<Inventory>().displayTab(index);

    Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.BUTTON_STAT_TAB);
  }
}
