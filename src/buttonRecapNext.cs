/*
 * Advances the recap on screen. A Recap that reports isOver gets setIsOver and any other gets
 * setIsOverDirect, while without a Recap a RecapAdventurer is finished; nothing happens while a
 * popup is shown.
 */
using UnityEngine;

/// <summary>
/// buttonRecapNext.cs
/// Bouton de passage à la suite du récapitulatif
/// </summary>
public class buttonRecapNext : MonoBehaviour {

	public Recap recap;
	public RecapAdventurer recapAdventurer;

	void OnMouseUpAsButton () {
		if (!Camera.main.GetComponent<Game>().isDiplayingPopup()) {
			if (recap != null) {
				if (recap.isOver()) {
					recap.setIsOver();
				} else {
					recap.setIsOverDirect();
				}
			} else if (recapAdventurer != null) {
				recapAdventurer.setIsOver();
			}
			Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
		}
	}
}
