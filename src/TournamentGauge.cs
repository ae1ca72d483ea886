/*
 * Draws a tournament progress bar by scaling the bar sprite's x to value*41/max. init resets the
 * value to the minimum and hides both end markers. Each later change redraws the bar, clamping at
 * the maximum and showing the right marker there, and showing the left marker once the value is
 * positive.
 */
using UnityEngine;

public class TournamentGauge : MonoBehaviour {
    public SpriteRenderer barCurrent;
    public SpriteRenderer gaugeRight;
    public SpriteRenderer gaugeLeft;
    public Transform FXCurrentValue;
	
    int currentValue;
    int minValue;
    int maxValue;

    float barWidth;
    float maxWidth = 41;

    void Awake() {
        barWidth = barCurrent.sprite.texture.width * barCurrent.transform.localScale.x;
    }

    public void init(int pMinValue, int pMaxValue) {
        minValue = pMinValue;
        maxValue = pMaxValue;

        currentValue = minValue;

        gaugeRight.gameObject.SetActive(false);
        gaugeLeft.gameObject.SetActive(false);
        updateDisplay();
    }

    public void setValue(int pValue) {
		currentValue = pValue;
		updateDisplay();
	}
	
	public void addValue(int pValue) {
        currentValue += pValue;
        updateDisplay();
    }

    public void updateDisplay() {
        if (currentValue >= maxValue) {
            currentValue = maxValue;
            gaugeRight.gameObject.SetActive(true);
        }
        if (currentValue > 0) {
            gaugeLeft.gameObject.SetActive(true);
        }

        // Scales by maxValue alone, not the min-max range: with max 200, value 100 gives width
        // 20.5.
        float newWidth = currentValue * maxWidth / maxValue;
        barCurrent.transform.localScale = new Vector3(newWidth, 1, 1);
    }
	
	/// <summary>
	/// Setting CurrentValue or MaxValue does not redraw; call updateDisplay afterwards.
	/// </summary>
	public int CurrentValue {
        get { return currentValue; }
        set { currentValue = value; }
    }
	
	public int MaxValue {
        get { return maxValue; }
        set { maxValue = value; }
    }
}
