using UnityEngine;

/// <summary>
/// Generic popup. width and height are its size in world units (buttonScreenFacebook turns them
/// into a screenshot size). Closing hands the screen back to Game only while this popup is Game's
/// current one, so a caller that calls Game.closePopup again right after changes nothing more;
/// the popup then shrinks and is destroyed.
/// </summary>
public class Popup : MonoBehaviour {

	private const float CLOSE_TIME = 0.3f;
	// Kept a little longer than it shrinks: a button of the popup may still act from it (the
	// gem shop that buttonKorekBuyChest opens 0.4 s after closing its offer).
	private const float DESTROY_DELAY = 0.5f;

	public float width;
	public float height;

	private bool isClosing;

	public void close() {
		// A second close (a button and Escape in the same frame) does nothing.
		if (isClosing) {
			return;
		}
		isClosing = true;

		Game game = Camera.main.GetComponent<Game>();
		if (game.currentPopup == transform) {
			game.closePopup();
		}

		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", CLOSE_TIME, "easeType", "easeInBack"));
		Destroy(gameObject, DESTROY_DELAY);
	}
}
