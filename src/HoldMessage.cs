using UnityEngine;

/// <summary>
/// Hint shown over a slot when a heavy mineral (nature 2 and more) is tapped instead of held:
/// the mineral's picture and the "hold" text, for a moment. Board hides it at start.
/// </summary>
public class HoldMessage : MonoBehaviour {

	private const float DISPLAY_TIME = 1.5f;

	public TextMesh message;
	public SpriteRenderer mineralIcon;

	public void displayMessage(Vector3 pPosition, Mineral pMineral) {
		gameObject.SetActive(true);
		CancelInvoke();

		// Shown just above the tapped slot, in front of the board.
		transform.position = new Vector3(pPosition.x, pPosition.y + 1f, -2f);
		message.text = LanguageManager.Instance.getString("hold_to_launch");
		if (pMineral != null) {
			mineralIcon.sprite = pMineral.GetComponent<SpriteRenderer>().sprite;
		}

		iTween.Stop(gameObject);
		transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "easeType", "easeOutBack"));

		Invoke("hide", DISPLAY_TIME);
	}

	private void hide() {
		gameObject.SetActive(false);
	}
}
