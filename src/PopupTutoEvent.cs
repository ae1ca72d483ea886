/*
 * Shows a tutorial popup with a localized title, a formatted description and an optional icon.
 * Four animation groups are hidden in Awake, and each display method switches one of them on.
 * Escape closes the popup through its Popup component, but only while it is the game's current
 * popup.
 */
using UnityEngine;

public class PopupTutoEvent : MonoBehaviour {
	
	public TextMesh title;
	public TextMesh description;
	public SpriteRenderer icon;
	
	public Transform createMoltAnims;
	public Transform sellWeaponAnims;
	public Transform fusionMineralsAnims;
	public Transform createMoltNiv2Anims;
	
	void Awake () {
		createMoltAnims.gameObject.SetActive(false);
		sellWeaponAnims.gameObject.SetActive(false);
		fusionMineralsAnims.gameObject.SetActive(false);
		createMoltNiv2Anims.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// When pSprite is null, the icon keeps whatever sprite it already had, which is what the
	/// two-argument overload relies on.
	/// </summary>
	public void init(string pTitleKey, string pDescriptionKey, Sprite pSprite){
		title.text = LanguageManager.Instance.getString(pTitleKey);
		// The description text is passed through TextUtilsTQ.formatString with 120 and 3 before
		// display.
		description.text = TextUtilsTQ.formatString(LanguageManager.Instance.getString(pDescriptionKey), 120, 3);
		if(pSprite != null){
			icon.sprite = pSprite;
		}
	}
	
	public void init(string pTitleKey, string pDescriptionKey){
		init(pTitleKey, pDescriptionKey, null);
	}
	
	public void displayCreateMoltAnim(){
		createMoltAnims.gameObject.SetActive(true);
	}
	
	public void displaySellWeaponAnim(){
		sellWeaponAnims.gameObject.SetActive(true);
	}
	
	public void displayMineralFusionAnim(){
		fusionMineralsAnims.gameObject.SetActive(true);
	}
	
	public void displayCreateMoltNiv2Anim(){
		createMoltNiv2Anims.gameObject.SetActive(true);
	}
	
	public void displayMagicSlotsAnim(){
		createMoltAnims.gameObject.SetActive(true);
	}
	
	public void displayWeaponGemAnim(){
		createMoltAnims.gameObject.SetActive(true);
	}
	
	void Update() {
		if (Input.GetKeyUp (KeyCode.Escape)) {
            Game game = Camera.main.GetComponent<Game>();
            // The check stops Escape from closing this popup while another popup is the current
            // one.
            if (game.currentPopup != null && game.currentPopup.GetComponent<PopupTutoEvent>() == this) {
					this.GetComponent<Popup>().close();
			}
		}
	}
}
