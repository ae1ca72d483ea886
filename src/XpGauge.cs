using UnityEngine;

/// <summary>
/// The blacksmith's experience gauge: the bar fills from the xp at which the current level starts
/// to the xp that ends it, with the level and the xp written beside it. addValue gives the xp to
/// the blacksmith and levels him up each time the bar is full; every level gained brings its
/// skill gem (Blacksmith.levelUp), shown at once on the academy button.
/// </summary>
public class XpGauge : MonoBehaviour {

	public Transform bar;
	public TextMesh levelValue;
	public TextMesh xpValue;

	private float barFullScale;

	void Awake() {
		// The bar's scale in the scene is the full bar.
		barFullScale = bar.localScale.x;
	}

	public void init(int pMinXp, int pCurrentXp, int pMaxXp) {
		updateDisplay(pMinXp, pCurrentXp, pMaxXp, false);
	}

	public void addValue(int pXp) {
		Blacksmith blacksmith = Blacksmith.Instance;
		blacksmith.addXp(pXp);

		short level = blacksmith.getLevel();
		bool hasLevelUp = false;
		// Several levels can be gained at once. At the last level the xp stays at the top and the
		// level no longer changes, which ends the loop.
		while (blacksmith.getXp() >= blacksmith.getXpMaxForLevel(level)) {
			blacksmith.levelUp();
			if (blacksmith.getLevel() == level) {
				break;
			}
			level = blacksmith.getLevel();
			hasLevelUp = true;
		}

		if (hasLevelUp) {
			Game game = Camera.main.GetComponent<Game>();
			game.updateGemOnAcademy();
			// The village writes the level and rank beside the gauge.
			game.village.displayDetails(game.session);
			iTween.PunchScale(levelValue.gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.6f));
		}
		updateDisplay(blacksmith.getXpMinForLevel(level), blacksmith.getXp(), blacksmith.getXpMaxForLevel(level), true);
	}

	private void updateDisplay(int pMinXp, int pCurrentXp, int pMaxXp, bool pAnimate) {
		levelValue.text = Blacksmith.Instance.getLevel().ToString();
		xpValue.text = pCurrentXp.ToString() + "/" + pMaxXp.ToString();

		// Example: level from 100 to 300 xp with 150 xp fills a quarter of the bar.
		float progress = 1f;
		if (pMaxXp > pMinXp) {
			progress = Mathf.Clamp01((float)(pCurrentXp - pMinXp) / (float)(pMaxXp - pMinXp));
		}
		float barScale = barFullScale * progress;

		iTween.Stop(bar.gameObject);
		if (pAnimate) {
			iTween.ScaleTo(bar.gameObject, iTween.Hash("x", barScale, "time", 0.5f, "easeType", "easeOutQuad"));
		} else {
			bar.localScale = new Vector3(barScale, bar.localScale.y, bar.localScale.z);
		}
	}
}
