/*
 * A sausage item on the board that the sausage boss eats. init disables the collider until the
 * sausage cooks after 3 s, or until cookDirect runs first. A drag beyond 0.4 units counts as a
 * move, and on release a drop over the sausage boss feeds it. Any other drop returns the sausage
 * to initPosition. A tap without a drag shows the item popup.
 */
using UnityEngine;
using System.Collections;

public class Sausage : Element {
	public Sprite cookedSprite;

	/// <summary>
	/// Decides, on release, between a drop and a tap.
	/// </summary>
	private bool hasMove;
	private Vector3 initPosition;

	void OnMouseDrag() {
		// Ignored during a popup, a recap or a pause. The sausage follows the mouse at z -1 on the
		// UI layer.
		if (game.currentPopup == null && !game.isDuringRecap() && !game.gameIsPaused()) {
			Vector3 mousePos = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			this.displayOnTop ();
			transform.position = new Vector3 (mousePos.x, mousePos.y, -1);
			if (!hasMove) {
				if (Mathf.Abs (initPosition.x - mousePos.x) >= 0.4f || Mathf.Abs (initPosition.y - mousePos.y) >= 0.4f) {
					hasMove = true;
				}
			}
		}
	}

	void OnMouseUpAsButton() {
		if (!this.hasMove) {
			//Return sausages to previous position
			this.goBack();
			game.displayItemPopup (this);
		}
	}

	void OnMouseUp() {
		if (hasMove) {
			Npc npc = null;
			
			// A zero-direction ray tests only the collider under the sausage's position.
			RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.zero);

			if(hit.collider != null && hit.transform.GetComponent<Npc>() != null) {
				npc = hit.transform.GetComponent<Npc>();
			}
			//NPC only for hobbit
			if(npc != null && npc.getId () == (int)Constants.NPC_ID.BOSS_SAUSAGE) {
				//if it's an npc who wants me, tada !
				//Update value and destroy me
				npc.getBubbleWeapon().setQte(npc.getBubbleWeapon().getQte() - 1);
				iTween.RotateAdd(gameObject, iTween.Hash("y", 360f, "time", 0.5f, "easeType", "easeOutBack"));
				iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "delay", 0.2f));
				npc.playAnim("good");
				game.playSound(SoundManager.SOUND_ID.EAT_SAUSAGE);
				if(this.getMagic() > 0) {
					game.addToScore(1000, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0));
					game.displayTextMessage(LanguageManager.Instance.getString("magic_sausage"));
				}
				if(npc.getBubbleWeapon().getQte () == 0) {
					npc.leave();
				}
				
				Slot parent = transform.parent.GetComponent<Slot>();
				if(parent != null) {
					parent.destroyElement(0.5f);
				}
			} else {
				goBack();
			}
			// Cleared on every release, so the next drag starts fresh.
			hasMove = false;
		}
	}

	/// <summary>
	/// Returns the sausage to the position saved by cookDirect, over 0.3 s.
	/// </summary>
	private void goBack() {
		transform.GetComponent<Renderer>().sortingLayerName = "Elements";
		iTween.MoveTo (gameObject, this.initPosition, 0.3f);
	}

	public void displayOnTop() {
		transform.GetComponent<Renderer>().sortingLayerName = "UI";
	}
	
	/// <summary>
	/// Spawned sausages fly in from pPosition after 0.5 s and are counted in Blacksmith.
	/// </summary>
	public void init(Vector3 pPosition){
		init ();
		iTween.MoveFrom(this.gameObject, iTween.Hash("position", pPosition, "time", 0.5f, "delay", 0.5f, "easeType", "easeOutQuart"));
		Blacksmith.Instance.incrementeNbSaussages ();
    }

	public void init() {
		this.mItemId = (short)Element.Item.SAUSAGE;
		this.mName = LanguageManager.Instance.getString ("sausage_title");
		this.mDescription = LanguageManager.Instance.getString ("sausage_desc");
		
		iTween.ScaleFrom(gameObject,iTween.Hash("x", 0f, "y", 0f, "time", 0.8f, "delay", 0.4f,"easeType", "easeOutBounce"));
		this.GetComponent<BoxCollider2D> ().enabled = false;
		this.StartCoroutine (waitAndCook ());
	}
	
	public void cookDirect() {
		this.GetComponent<BoxCollider2D> ().enabled = true;
		this.GetComponent<SpriteRenderer> ().sprite = this.cookedSprite;
		this.initPosition = transform.position; //update position
	}
	
	/// <summary>
	/// Does nothing when cookDirect already ran. Otherwise it cooks the sausage, pops it, and
	/// deburns the parent slot.
	/// </summary>
	private IEnumerator waitAndCook() {
		yield return new WaitForSeconds (3);
		if (!this.GetComponent<BoxCollider2D> ().enabled) {
			this.cookDirect ();
			
			iTween.ScaleFrom(gameObject,iTween.Hash("x", 0.8f, "y", 0.8f, "time", 0.5f, "easeType", "easeOutElastic"));
			Slot slot = transform.parent.GetComponent<Slot> ();
			if (slot != null) {
				slot.deburn ();
			}
		}
	}
}
