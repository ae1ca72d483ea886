using UnityEngine;

/// <summary>
/// Message shown in the middle of the screen for a moment (Game.displayTextMessage places it
/// first). The same object is reused for every message: a new message replaces the one shown.
/// </summary>
public class TextMessage : MonoBehaviour {

	private const int DEFAULT_FONT_SIZE = 40;
	private const float DISPLAY_TIME = 2.5f;

	public TextMesh message;

	void Awake() {
		// Nothing is shown before the first message.
		message.text = string.Empty;
	}

	public void init(string pText, int pFontSize) {
		gameObject.SetActive(true);
		CancelInvoke();

		message.text = pText;
		message.fontSize = pFontSize;

		iTween.Stop(message.gameObject);
		message.transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.ScaleFrom(message.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easeType", "easeOutBack"));

		Invoke("hide", DISPLAY_TIME);
	}

	public void init(string pText) {
		init(pText, DEFAULT_FONT_SIZE);
	}

	private void hide() {
		message.text = string.Empty;
		gameObject.SetActive(false);
	}
}
