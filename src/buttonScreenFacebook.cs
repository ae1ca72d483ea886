/*
 * Shares a screenshot on Facebook, logging the user in first with the email read permission when
 * needed. takeScreen picks a localized message and a capture rectangle, then passes both to a Game
 * coroutine, which receives this component too. The check sprite is hidden at start.
 */
using UnityEngine;
using System.Collections.Generic;
using Facebook.Unity;

/// <summary>
/// buttonScreenFacebook.cs
/// Bouton qui partage une capture d'écran sur Facebook
/// </summary>
public class buttonScreenFacebook : MonoBehaviour {

	public SpriteRenderer check;
	public PopupWeapon popupWeapon;

	void Start () {
		check.gameObject.SetActive(false);
	}

	void OnMouseUpAsButton () {
		if (!FB.IsLoggedIn) {
			FB.LogInWithReadPermissions(new List<string>() { "email" }, new FacebookDelegate<ILoginResult>(loginCallBack));
		} else {
			takeScreen();
		}
	}

	private void loginCallBack (ILoginResult result) {
		// Any non-null login result goes on to the screenshot.
		if (result != null) {
			takeScreen();
		}
	}

	/// <summary>
	/// Capture la popup d'arme si elle existe, sinon tout l'écran
	/// </summary>
	private void takeScreen () {
		string message = string.Empty;
		if (popupWeapon != null) {
			message = LanguageManager.Instance.getString("facebook_weapon_message");
			// "@" in the localized text is replaced by the weapon's name.
			message = message.Replace("@", popupWeapon.weaponName.text);
		} else {
			message = LanguageManager.Instance.getString("facebook_best_weapons_message");
		}
		int width = Screen.width;
		int height = Screen.height;
		int posX = 0;
		int posY = 0;
		if (popupWeapon != null) {
			// The popup size is scaled by 200 into pixels and centred: a 4 by 3 popup on a
			// 1920x1080 screen gives 800x600 at (560, 240).
			width = (int)(popupWeapon.GetComponent<Popup>().width * 200f);
			height = (int)(popupWeapon.GetComponent<Popup>().height * 200f);
			posX = (int)((Screen.width - width) / 2f);
			posY = (int)((Screen.height - height) / 2f);
		}
		StartCoroutine(Camera.main.GetComponent<Game>().takeScreenshotToFacebook(this, message, posX, posY, width, height));
	}
}
