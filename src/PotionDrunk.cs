using UnityEngine;

/// <summary>
/// Picture of the potion just drunk, shown in the middle of the screen for a moment; it removes
/// itself afterwards.
/// </summary>
public class PotionDrunk : MonoBehaviour {

	private const float DISPLAY_TIME = 2.3f;

	public SpriteRenderer icon;

	public void displaySpell(Sprite pSprite) {
		icon.sprite = pSprite;
		iTween.ScaleFrom(icon.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easeType", "easeOutBack"));
		iTween.MoveBy(icon.gameObject, iTween.Hash("y", 0.5f, "time", DISPLAY_TIME));
		iTween.FadeTo(icon.gameObject, iTween.Hash("alpha", 0f, "time", 0.5f, "delay", DISPLAY_TIME - 0.5f));
		Destroy(gameObject, DISPLAY_TIME);
	}
}
