using UnityEngine;

/// <summary>
/// Screen shown with the interstitial ad between two days. Leaving it goes on like the recap's
/// Next button would have: Game restarts a lost game or starts the next day, and replaces this
/// screen.
/// </summary>
public class FullAdView : MonoBehaviour {

	private bool isHidden;

	public void hide() {
		// Only the first press counts, the screen is being replaced.
		if (isHidden) {
			return;
		}
		isHidden = true;
		Camera.main.GetComponent<Game>().HideFullAd();
	}
}
