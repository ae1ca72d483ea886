using UnityEngine;

/// <summary>
/// buttonMasterKorek.cs
/// Bouton qui affiche la popup du maître de l'académie
/// </summary>
public class buttonMasterKorek : MonoBehaviour {

	public Academy myAcademy;

	void OnMouseUpAsButton () {
		// Clicks are ignored while a popup is shown.
		if (Game.Instance.currentPopup == null) {
			myAcademy.displayPopupKorek(true);
		}
	}
}
