using UnityEngine;
using System.Collections;

/// <summary>
/// buttonUseWeapon.cs
/// Takes a weapon of the rack out to the board's chest, from where it can be given to a customer;
/// put back in the chest, it returns to the rack. Only weapons of the rack can be used.
/// </summary>
public class buttonUseWeapon : MonoBehaviour {

	public PopupWeapon popup;

	private Weapon mWeapon;

	public void setWeapon(Weapon pWeapon) {
		mWeapon = pWeapon;
	}

	void OnMouseUpAsButton() {
		// The button stays under the popup of a board weapon, hidden but still there.
		if (mWeapon == null || !mWeapon.isInInventory) {
			return;
		}
		Game game = Camera.main.GetComponent<Game>();
		buttonInventory btInventory = game.board.btInventory;
		// The chest holds one thing at a time.
		if (btInventory.getItem() != null) {
			btInventory.playWrongAnimation();
			return;
		}

		popup.close();
		game.playSound(SoundManager.SOUND_ID.BUTTON_DOWN);

		// The rack weapon is replaced by a copy that goes to the chest; the rack is then redrawn
		// without it.
		SimpleJSON.JSONNode weaponJSON = mWeapon.getJSONNode();
		Weapon weapon = Weapon.createWeapon(weaponJSON);
		weapon.transform.position = mWeapon.transform.position;
		Inventory inventory = game.getInventory();
		inventory.removeWeapon(weaponJSON);
		inventory.displayWeapon();

		btInventory.setItem(weapon.transform);
		// Lands 0.2 above the chest after one second, like an item of the inventory.
		iTween.MoveTo(weapon.gameObject, new Vector3(btInventory.transform.position.x, btInventory.transform.position.y + 0.2f, btInventory.transform.position.z), 1f);
		StartCoroutine(waitAndHideInventory());
	}

	IEnumerator waitAndHideInventory() {
		yield return new WaitForSeconds(0.3f);
		Camera.main.GetComponent<Game>().hideInventory();
	}
}
