using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Queue of the popups waiting for the current one to close (Game.closePopup shows them one by
/// one). A queued popup stays hidden until Game shows it. Until Game has shown the popup it was
/// last given, getNextPopup gives that same popup again, so a second closePopup made by the same
/// close does not skip a popup of the queue.
/// </summary>
public class PopupManager : MonoBehaviour {

	private List<GameObject> popups = new List<GameObject>();
	private GameObject lastPopupGiven;

	public void addPopup(GameObject pPopup) {
		addPopup(pPopup, false);
	}

	/// <summary>
	/// pFirst puts the popup in front of the queue (Game re-queues its current popup this way).
	/// </summary>
	public void addPopup(GameObject pPopup, bool pFirst) {
		pPopup.SetActive(false);
		popups.Remove(pPopup);
		if (pPopup == lastPopupGiven) {
			lastPopupGiven = null;
		}

		if (pFirst) {
			popups.Insert(0, pPopup);
		} else {
			popups.Add(pPopup);
		}
	}

	/// <summary>
	/// Next popup to show, null when none waits. Popups destroyed while waiting are skipped.
	/// </summary>
	public GameObject getNextPopup() {
		if (lastPopupGiven != null && !lastPopupGiven.activeSelf) {
			return lastPopupGiven;
		}
		lastPopupGiven = null;

		while (popups.Count > 0 && popups[0] == null) {
			popups.RemoveAt(0);
		}
		if (popups.Count == 0) {
			return null;
		}

		lastPopupGiven = popups[0];
		popups.RemoveAt(0);
		return lastPopupGiven;
	}

	void Update() {
		// Once Game has shown it, the popup given last is no longer waiting.
		if (lastPopupGiven != null && lastPopupGiven.activeSelf) {
			lastPopupGiven = null;
		}
	}
}
