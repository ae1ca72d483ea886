using UnityEngine;

/// <summary>
/// buttonRestartSession.cs
/// Bouton qui relance la partie
/// </summary>
public class buttonRestartSession : MonoBehaviour {

	public Popup parentPopup;

	void OnMouseUpAsButton () {
		Game game = Camera.main.GetComponent<Game>();
		// The game restarts before the popup closes.
		game.restartGame();
		parentPopup.close();
	}
}
