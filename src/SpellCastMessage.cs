using UnityEngine;

/// <summary>
/// Big picture of the spell being cast, shown in the middle of the screen while the spell works
/// (the booster fires 3.5 s after its use); it removes itself afterwards.
/// </summary>
public class SpellCastMessage : MonoBehaviour {

	private const float DISPLAY_TIME = 3.5f;

	public SpriteRenderer icon;

	public void displaySpell(Sprite pSprite) {
		icon.sprite = pSprite;
		iTween.ScaleFrom(icon.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "easeType", "easeOutBack"));
		iTween.RotateAdd(icon.gameObject, iTween.Hash("z", 360f, "time", 1f, "delay", 0.5f, "easeType", "easeInOutQuad"));
		iTween.ScaleTo(icon.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", DISPLAY_TIME - 0.5f, "easeType", "easeInBack"));
		Destroy(gameObject, DISPLAY_TIME);
	}
}
