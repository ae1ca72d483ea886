using UnityEngine;

/// <summary>
/// buttonThiefChoose.cs
/// Bouton de choix dans l'écran du voleur, le premier bouton est sélectionné au démarrage
/// </summary>
public class buttonThiefChoose : MonoBehaviour {

	public ThiefChoose thiefChooseTransform;
	public int myType;

	void Start () {
		// Only the type 0 button selects itself at start, which makes it the default choice.
		if (myType == 0) {
			thiefChooseTransform.selectButton(myType, transform);
		}
	}

	void OnMouseUpAsButton () {
		iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0f), "time", 0.3f));
		thiefChooseTransform.selectButton(myType, transform);
		Game.Instance.playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
	}
}
