using UnityEngine;

/// <summary>
/// The thief's offer: the player picks one of his deals (buttonThiefChoose, the first one is
/// picked at start) and accepts it with btValidate. The longer the thief is away, the better
/// what he brings back: type 0 is 1 day for gold, type 1 is 3 days for skill gems, type 2 is 5
/// days for a great chest (PopupNpcSpecials gives them).
/// </summary>
public class ThiefChoose : MonoBehaviour {

	private static readonly int[] NB_DAYS = { 1, 3, 5 };

	public Transform selector;
	public TextMesh offerDescription;
	public PopupNpcSpecials popup;
	public Button btValidate;

	private int selectedType;

	void Awake() {
		btValidate.action = "validateThief";
	}

	public void selectButton(int pType, Transform pButton) {
		selectedType = pType;
		selector.position = new Vector3(pButton.position.x, pButton.position.y, selector.position.z);
		offerDescription.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("thief_choice[]", pType), 120, 3);
	}

	/// <summary>
	/// Makes the deal: the thief leaves and comes back after the chosen number of days.
	/// </summary>
	public void validate() {
		Camera.main.GetComponent<Game>().validateThief(NB_DAYS[selectedType], selectedType);
		popup.close();
	}
}
