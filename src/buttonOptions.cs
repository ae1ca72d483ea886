/*
 * Passes this button's action string to the Options object found in the scene, or opens the
 * options through Game when there is none; taps are ignored while a popup is shown.
 */
using UnityEngine;

/// <summary>
/// buttonOptions.cs
/// Bouton du menu d'options
/// </summary>
public class buttonOptions : MonoBehaviour {

	public TextMesh title;
	public string action;
	private Options parentOptions;

	void Start () {
		parentOptions = FindObjectOfType(typeof(Options)) as Options;
	}

	void OnMouseUpAsButton () {
		Game game = Camera.main.GetComponent<Game>();
		if (!game.isDiplayingPopup()) {
			if (parentOptions != null) {
				parentOptions.handleButton(action);
			} else {
				game.displayOptions();
			}
			game.playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
		}
	}
}
