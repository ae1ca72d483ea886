using UnityEngine;

/// <summary>
/// Button of the game's screens. setActive(false) greys it and turns its collider off, so it can
/// no longer be pressed, without hiding it. The scripts on the same object handle the click;
/// action names what the button itself does when pressed, for the buttons that have no script
/// of their own: "validateTournament" (PopupTournamentChooseLeague participate buttons),
/// "validateBet" (PopupBetInit) or "validateThief" (ThiefChoose). Each acts on the component of
/// that kind found on the button or above it.
/// </summary>
public class Button : MonoBehaviour {

	public string action;

	private bool isActive = true;
	private bool hasActiveColor;
	private Color activeColor;

	public void setActive(bool pActive) {
		isActive = pActive;

		Collider2D buttonCollider = GetComponent<Collider2D>();
		if (buttonCollider != null) {
			buttonCollider.enabled = pActive;
		}

		SpriteRenderer spriteRenderer = GetComponent<SpriteRenderer>();
		if (spriteRenderer != null) {
			// The colour the button has when active is kept, so activating it again restores it.
			if (!hasActiveColor) {
				activeColor = spriteRenderer.color;
				hasActiveColor = true;
			}
			spriteRenderer.color = pActive ? activeColor : new Color(0f, 0f, 0f, 0.33f);
		}
	}

	void OnMouseUpAsButton() {
		if (!isActive || string.IsNullOrEmpty(action)) {
			return;
		}

		switch (action) {
			case "validateTournament":
				findAbove<PopupTournamentChooseLeague>().validateTournament();
				break;
			case "validateBet":
				findAbove<PopupBetInit>().validateBet();
				break;
			case "validateThief":
				findAbove<ThiefChoose>().validate();
				break;
			default:
				return;
		}
		iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0f), "time", 0.3f));
		Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
	}

	/// <summary>
	/// The component of type T on this object or on the closest parent carrying one.
	/// </summary>
	private T findAbove<T>() where T : Component {
		for (Transform current = transform; current != null; current = current.parent) {
			T found = current.GetComponent<T>();
			if (found != null) {
				return found;
			}
		}
		return null;
	}
}
