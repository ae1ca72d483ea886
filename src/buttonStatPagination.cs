/*
 * Pages the stats view: a positive direction goes to the next page, and zero or negative goes to
 * the previous one, each with a punch animation and the button sound.
 */
using UnityEngine;

/// <summary>
/// buttonStatPagination.cs
/// Bouton de pagination des statistiques
/// </summary>
public class buttonStatPagination : MonoBehaviour {

	public int direction;
	public StatView parent;

	void OnMouseUpAsButton () {
		iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0f), "time", 0.3f));
		if (direction > 0) {
			parent.gotoNext();
			Game.Instance.playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
		} else {
			parent.gotoPrev();
			Game.Instance.playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
		}
	}
}
