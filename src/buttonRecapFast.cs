using UnityEngine;

/// <summary>
/// buttonRecapFast.cs
/// Bouton qui accélère le récapitulatif tant qu'il est enfoncé
/// </summary>
public class buttonRecapFast : MonoBehaviour {

	void OnMouseDown () {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0.7f, "y", 0.7f, "time", 0.3f));
		// Speeds time up 100 times while the button is held; timeToNormal must run to restore it.
		Time.timeScale = 100f;
	}

	void OnMouseUp () {
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.3f, "easeType", "easeOutElastic"));
		timeToNormal();
	}

	public void timeToNormal () {
		Time.timeScale = 1f;
	}
}
