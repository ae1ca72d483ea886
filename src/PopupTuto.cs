using UnityEngine;

/// <summary>
/// Text of the current tutorial step (tuto_steps[] of the texts, one per step 0 to 21), shown
/// while the player goes through the tutorial; Session gives it each step it reaches. Most steps
/// end when the player has done what they ask, or when a customer leaves. The others only
/// explain: once the player has had time to read them the popup moves the tutorial on itself.
/// </summary>
public class PopupTuto : MonoBehaviour {

	private const float READING_TIME = 4f;

	// Steps that nothing else moves on: intro, explanations and day openings. The steps a customer
	// leaving ends (Constants.TUTO_STATE.HERO_1, HERO_2, ADVENTURER_1: 10, 11, 14) are not here:
	// step 14 waits for the squire to be served (Npc.leave), and 15 is the text read after it.
	private static readonly int[] EXPLANATION_STEPS = { 0, 2, 9, 12, 13, 15, 19, 20 };

	public TextMesh description;

	private int state;

	public void init(int pState) {
		init(pState, 0f);
	}

	/// <summary>
	/// Shows the step's text after pDelay seconds.
	/// </summary>
	public void init(int pState, float pDelay) {
		state = pState;
		description.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("tuto_steps[]", pState), 120, 3);

		iTween.Stop(gameObject);
		transform.localScale = new Vector3(0f, 0f, 1f);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 1f, "y", 1f, "time", 0.5f, "delay", pDelay, "easeType", "easeOutBack"));

		CancelInvoke();
		if (System.Array.IndexOf(EXPLANATION_STEPS, pState) >= 0) {
			Invoke("nextStep", pDelay + READING_TIME);
		}
	}

	/// <summary>
	/// Moves on only from the step still shown, and only while the player is on the board with no
	/// popup open; otherwise it waits a little more.
	/// </summary>
	private void nextStep() {
		Game game = Camera.main.GetComponent<Game>();
		Session session = game.session;
		if (session.hasDoneTuto() || session.getCurrentTutoState() != state) {
			return;
		}
		if (game.getVillageMode() || game.isDuringRecap() || game.isDiplayingPopup()) {
			Invoke("nextStep", 1f);
			return;
		}
		session.updateAndCheckTuto();
	}
}
