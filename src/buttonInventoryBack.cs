using UnityEngine;

/// <summary>
/// buttonInventoryBack.cs
/// Bouton de fermeture de l'inventaire
/// </summary>
public class buttonInventoryBack : MonoBehaviour {

	void OnMouseUpAsButton () {
		Game game = Camera.main.GetComponent<Game>();
		// The inventory stays open while a popup is shown.
		if (game.currentPopup == null) {
			game.hideInventory();
		}
	}
}
