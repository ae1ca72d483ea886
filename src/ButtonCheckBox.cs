using UnityEngine;

/// <summary>
/// Check box of the options screen: the check mark shows its state. The click is handled by the
/// buttonOptions on the same object, which asks Options to flip it.
/// </summary>
public class ButtonCheckBox : MonoBehaviour {

	public SpriteRenderer checkMark;

	private bool isCheck;

	public void setChecked(bool pChecked) {
		isCheck = pChecked;
		checkMark.gameObject.SetActive(pChecked);
	}

	public bool isChecked() {
		return isCheck;
	}
}
