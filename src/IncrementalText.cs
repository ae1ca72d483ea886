using UnityEngine;

/// <summary>
/// Whole number written in the TextMesh of the same object. setText counts from the number shown
/// to the new one over a short time, setTextDirect writes it at once; getValue is always the
/// number aimed at. The text stays a plain integer (SlotMerchant parses it back), with a leading
/// "+" on positive numbers when displayPlus is set.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class IncrementalText : MonoBehaviour {

	private const float COUNT_TIME = 0.8f;

	public bool displayPlus;

	private TextMesh textMesh;
	private int value;
	private int displayedValue;
	private int startValue;
	private float countElapsed;
	private bool isCounting;

	public void setText(int pValue) {
		if (pValue == displayedValue) {
			setTextDirect(pValue);
			return;
		}
		startValue = displayedValue;
		value = pValue;
		countElapsed = 0f;
		isCounting = true;
	}

	public void setTextDirect(int pValue) {
		value = pValue;
		isCounting = false;
		display(pValue);
	}

	public int getValue() {
		return value;
	}

	public bool isSuperiorToZero() {
		return value > 0;
	}

	void Update() {
		if (isCounting) {
			countElapsed += Time.deltaTime;
			if (countElapsed >= COUNT_TIME) {
				isCounting = false;
				display(value);
			} else {
				// Example: from 100 to 300, a quarter of the way shows 150.
				display(startValue + (int)((value - startValue) * (countElapsed / COUNT_TIME)));
			}
		}
	}

	private void display(int pValue) {
		displayedValue = pValue;
		if (textMesh == null) {
			textMesh = GetComponent<TextMesh>();
		}
		if (displayPlus && pValue > 0) {
			textMesh.text = "+" + pValue.ToString();
		} else {
			textMesh.text = pValue.ToString();
		}
	}
}
