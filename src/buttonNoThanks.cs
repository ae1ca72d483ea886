using UnityEngine;

/// <summary>
/// buttonNoThanks.cs
/// Bouton de refus de la bulle d'arme d'un personnage
/// </summary>
public class buttonNoThanks : MonoBehaviour {

	public PopupBubble popup;

	void OnMouseUpAsButton () {
		// The bubble is hidden before leaveNpc runs.
		Camera.main.GetComponent<Game>().hideBubbleWeaponPopup(popup.getNpc());
		popup.leaveNpc();
	}
}
