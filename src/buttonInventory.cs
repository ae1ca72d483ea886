/*
 * Drives the inventory chest button. A click with nothing held opens the inventory, while an item
 * handed in through setItem can be dragged out of the chest and dropped. OnMouseDown records the
 * press time, and OnMouseDrag moves the item after a short hold and, at a limited rate, stores the
 * hovered slot in Game. OnMouseUp then reads that slot, or an Npc under the item, to decide the
 * outcome. A successful drop clears item and closes the chest, a refused one calls goBack, and
 * close returns any item still held to the inventory, so item must be cleared first once it has
 * been used.
 */
using UnityEngine;

/// <summary>
/// buttonInventory.cs
/// Bouton du coffre d'inventaire.
/// Il ouvre l'inventaire et permet de glisser l'objet tenu sur le plateau ou vers un personnage.
/// </summary>
public class buttonInventory : MonoBehaviour {

	/// <summary>
	/// Minimum time between two hover raycasts during a drag, so the hovered slot is updated about
	/// every 0.13 s instead of every frame.
	/// </summary>
	private const float dragDelay = 0.13f;

	/// <summary>
	/// L'objet actuellement tenu par le coffre
	/// </summary>
	private Transform item;
	/// <summary>
	/// Set only when a press starts while an item is held; OnMouseDrag ignores movement until it is
	/// true, and OnMouseUp resets it.
	/// </summary>
	private bool actionDown;
	public Sprite openSprite;
	public Sprite closedSprite;
	private Game game;
	/// <summary>
	/// Time after which the next hover raycast may run.
	/// </summary>
	private float nextDragMvt;
	/// <summary>
	/// Time.time of the last press that started with an item held.
	/// </summary>
	private float touchTime;
	/// <summary>
	/// A press must last longer than this before the item follows the pointer, and a release within
	/// it counts as a tap. Example: a press at 10.0 and a release at 10.2 give 10.0 + 0.25 &gt;=
	/// 10.2, so OnMouseUpAsButton closes the chest.
	/// </summary>
	private float delayForInitDrag = 0.25f;

	void Start () {
		game = Camera.main.GetComponent<Game>();
		// Pins the chest near the bottom-right corner of the camera view, 0.7 in from the right
		// border and 1.7 up from the bottom.
		TransformExtension.setXYPositions(transform, TuesdayCamera.getXRightBorder() - 0.7f, TuesdayCamera.getYBottomBorder() + 1.7f);
	}

	/// <summary>
	/// Un clic ouvre l'inventaire si aucun objet n'est tenu, sinon un clic court referme le coffre
	/// </summary>
	void OnMouseUpAsButton () {
		// Taps are ignored while a popup is shown or the game is paused.
		if (game.currentPopup == null && !game.gameIsPaused()) {
			if (item == null) {
				iTween.PunchScale(gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.5f));
				game.displayInventory(0.2f);
				game.playSound(SoundManager.SOUND_ID.OPEN_CHEST);
				open();
			} else if (touchTime + delayForInitDrag >= Time.time) {
				close();
			}
		}
	}

	/// <summary>
	/// Au relâchement, l'objet tenu est donné à un personnage, utilisé sur la case courante ou posé dessus.
	/// Sinon il revient dans le coffre.
	/// </summary>
	void OnMouseUp () {
		if (item != null && !game.gameIsPaused()) {
			// Set by any branch that refuses the drop, which then leads to goBack instead of
			// elementPlaceInBoard.
			bool rejected = false;
			if (item.GetComponent<Weapon>() != null) {
				// A raycast with a zero direction only tests what lies under the item's current
				// position.
				RaycastHit2D hit = Physics2D.Raycast(item.position, Vector2.zero);
				if (hit.transform != null && hit.transform.GetComponent<Npc>() != null) {
					Npc npc = hit.transform.GetComponent<Npc>();
					// An accepted weapon plays its sale animation, is unparented and destroyed
					// after 1.5 s, and item is cleared before close so that close does not put it
					// back into the inventory.
					if (npc.acceptWeapon(item.GetComponent<Weapon>())) {
						item.GetComponent<Weapon>().playSellAnimation();
						item.parent = null;
						Destroy(item.gameObject, 1.5f);
						item = null;
						close();
						game.resumeGame();
					} else {
						goBack();
					}
				} else {
					goBack();
				}
			} else if (item.GetComponent<Element>() != null && item.GetComponent<Element>().getId() == 16) {
				RaycastHit2D hit = Physics2D.Raycast(item.position, Vector2.zero);
				if (hit.transform != null && hit.transform.GetComponent<Npc>() != null) {
					Npc npc = hit.transform.GetComponent<Npc>();
					item.parent = null;
					npc.addTurn(50);
					useStone(item.GetComponent<Stone>(), hit.transform.position);
					game.updateTurn();
					item = null;
					close();
				} else {
					goBack();
				}
			} else if (game.getCurrentSlot() != null) {
				Slot slot = game.getCurrentSlot();
				Element element = item.GetComponent<Element>();
				// Stones act on the slot according to their id, and a stone whose id and slot
				// state match no branch is refused; other items are only placed on a free slot.
				if (element != null && element.isAStone()) {
					if (element.getId() == 10) {
						slot.deburn();
					} else if (element.getId() == 12) {
						// The frozen state is read before burnSlot changes the slot, so a slot
						// that was frozen is deburned right after being burned.
						bool wasFrozen = slot.isFrozen();
						game.board.burnSlot(slot);
						if (wasFrozen) {
							slot.deburn();
						}
					} else if (element.getId() == 36) {
						game.board.placePyroBomb(slot);
					} else if (element.getId() == 37 && slot.isFree()) {
						game.board.placeMagicPillar(slot);
						slot.addElementDirect(element.transform);
						element.transform.parent = slot.transform;
					} else if (element.getId() == 15 && !slot.isFree() && slot.getElement().GetComponent<Weapon>() != null) {
						slot.getElement().GetComponent<Weapon>().setDiscount(true);
					} else if (element.getId() == 11 && !slot.isFree()) {
						slot.destroyElement();
					} else if (element.getId() == 17 && !slot.isFree()) {
						if (slot.getElement().GetComponent<Element>() != null) {
							// Random.Range with int arguments excludes the upper bound, so 2 to 5
							// gems are added.
							slot.getElement().GetComponent<Element>().addGem((short)Random.Range(2, 6));
						} else if (slot.getElement().GetComponent<Weapon>() != null) {
							slot.getElement().GetComponent<Weapon>().addGem((short)Random.Range(2, 6));
						}
					} else if (element.getId() == 13) {
						if (slot.getElement() != null && slot.getElement().GetComponent<Weapon>() != null) {
							slot.getElement().GetComponent<Weapon>().addMagic((short)Random.Range(2, 6));
						} else {
							rejected = true;
						}
					} else if (element.getId() == 14 && !slot.isFree()) {
						Mineral mineral = slot.getElement().GetComponent<Mineral>();
						// Raises the mineral's nature by one while below
						// Constants.MINERAL_NATURE_MAX, then asks the board to check a mineral
						// fusion from this slot; a mineral at the maximum, or a slot without one,
						// refuses the stone.
						if (mineral != null && mineral.getNature() < Constants.MINERAL_NATURE_MAX) {
							mineral.setNature((short)(mineral.getNature() + 1));
							game.board.checkMineralFusion(slot, 0);
						} else {
							rejected = true;
						}
					} else {
						rejected = true;
					}
					if (!rejected) {
						// The pillar keeps its slot as parent.
						if (element.getId() != 37) {
							item.parent = null;
						}
						// useStone destroys the stone after one second unless its id is 37.
						useStone(item.GetComponent<Stone>(), slot.transform.position);
					}
				} else if (slot.isFree()) {
					slot.addElement(item);
				} else {
					rejected = true;
				}
				if (!rejected) {
					// Items carrying a Molt skip elementPlaceInBoard, so here item is neither
					// cleared nor the chest closed.
					if (item.GetComponent<Molt>() == null) {
						elementPlaceInBoard();
					}
				} else {
					goBack();
				}
			} else {
				goBack();
			}
			// Runs after every outcome, so the next drag needs a fresh press and no stale hovered
			// slot remains.
			actionDown = false;
			game.setCurrentSlot(null);
		}
	}

	/// <summary>
	/// Ends a successful placement: slot colliders are reset, the turn is updated and item is
	/// cleared before close, so the placed object is not returned to the inventory.
	/// </summary>
	public void elementPlaceInBoard () {
		game.board.reinitAllSlotsCollider();
		game.updateTurn();
		item = null;
		close();
	}

	/// <summary>
	/// Utilise une pierre sur le plateau, la pierre est détruite sauf le pilier magique
	/// </summary>
	private void useStone (Stone pStone, Vector3 pDestination) {
		pStone.useOnBoard(pDestination);
		if (pStone.getId() != 37) {
			Destroy(pStone.gameObject, 1f);
		}
	}

	void OnMouseDown () {
		// Only a press made with an item held, while the game is not paused, can start a drag.
		if (item != null && !game.gameIsPaused()) {
			actionDown = true;
			touchTime = Time.time;
		}
	}

	/// <summary>
	/// Déplace l'objet sous le doigt et met à jour la case survolée
	/// </summary>
	void OnMouseDrag () {
		if (actionDown && touchTime + delayForInitDrag < Time.time) {
			Vector3 mousePosition = Camera.main.ScreenToWorldPoint(Input.mousePosition);
			// The item is drawn 0.7 above the pointer, so the finger does not hide it, and at z =
			// -1.
			float posY = mousePosition.y + 0.7f;
			item.position = new Vector3(mousePosition.x, posY, -1f);
			if (Time.time > nextDragMvt) {
				nextDragMvt = Time.time + dragDelay;
				// The raycast starts at the raised item position, so the hovered slot is the one
				// under the item and not under the finger.
				RaycastHit2D hit = Physics2D.Raycast(item.position, Vector2.zero, 0f);
				if (hit.collider != null) {
					Slot slot = hit.transform.GetComponent<Slot>();
					if (slot != null) {
						game.setCurrentSlot(slot);
					} else if (hit.transform.parent.GetComponent<Slot>() != null) {
						game.setCurrentSlot(hit.transform.parent.GetComponent<Slot>());
					} else {
						game.setCurrentSlot(null);
					}
				} else {
					game.setCurrentSlot(null);
				}
			}
		}
	}

	public void goBack () {
		goBack(0f);
	}

	/// <summary>
	/// Ramène l'objet tenu dans le coffre
	/// </summary>
	public void goBack (float pDelay) {
		// The return sound and the 0.5 s move to 0.2 above the chest's centre both start after
		// pDelay.
		game.playSoundDelay(SoundManager.SOUND_ID.POPUP_OBJECTS, pDelay, 1.5f);
		iTween.MoveTo(item.gameObject, iTween.Hash("x", transform.position.x, "y", transform.position.y + 0.2f, "time", 0.5f, "delay", pDelay));
		// An item with a Renderer goes back to the UI layer, loses its collider and is reparented
		// to the chest, as on arrival through setItem.
		if (item.GetComponent<Renderer>() != null) {
			item.GetComponent<Renderer>().sortingLayerName = "UI";
			item.GetComponent<BoxCollider2D>().enabled = false;
			item.parent = transform;
		}
		// If the item was already added to the hovered slot, it is taken out of that slot again.
		if (game.getCurrentSlot() != null && game.getCurrentSlot().getElement() == item) {
			game.getCurrentSlot().removeElement();
		}
		game.board.reinitAllSlotsCollider();
	}

	public void setItem (Transform pItem) {
		// A new item is ignored while one is already held.
		if (item == null) {
			item = pItem;
			item.parent = transform;
			item.GetComponent<Collider2D>().enabled = false;
			// Items other than weapons are raised to the UI sorting layer, and weapons use their
			// own displayOnTop.
			if (item.GetComponent<Weapon>() == null) {
				item.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
				item.GetComponent<SpriteRenderer>().sortingOrder = 1;
			} else {
				item.GetComponent<Weapon>().displayOnTop();
			}
			open();
		}
	}

	public Transform getItem () {
		return item;
	}

	public void openWaitAndClose (float delay) {
		open();
		// close runs later through Invoke by method name, and at that moment it also returns any
		// item then held.
		Invoke("close", delay);
	}

	public void openWaitAndClose () {
		openWaitAndClose(2f);
	}

	public void open () {
		GetComponent<SpriteRenderer>().sprite = openSprite;
		iTween.PunchScale(gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.5f));
		// game is only set in Start, so an open before Start plays no sound.
		if (game != null) {
			game.playSound(SoundManager.SOUND_ID.OPEN_CHEST);
		}
	}

	public void playWrongAnimation () {
		iTween.PunchPosition(gameObject, iTween.Hash("x", 0.3f, "time", 0.5f));
		game.playSound(SoundManager.SOUND_ID.NOTIFICATION, 1.1f);
	}

	/// <summary>
	/// Ferme le coffre et remet l'objet tenu dans l'inventaire
	/// </summary>
	public void close () {
		GetComponent<SpriteRenderer>().sprite = closedSprite;
		iTween.PunchScale(gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.5f));
		if (item != null) {
			// Elements go back by adding 1 to their inventory quantity and weapons through
			// addWeaponToInventory; in both cases the held object is destroyed.
			if (item.GetComponent<Element>() != null) {
				game.getInventory().addQte(item, 1);
				Destroy(item.gameObject);
			} else if (item.GetComponent<Weapon>() != null) {
				game.getInventory().addWeaponToInventory(item.GetComponent<Weapon>());
				Destroy(item.gameObject);
			}
		}
		game.playSound(SoundManager.SOUND_ID.CLOSE_CHEST);
		game.board.reinitAllSlotsCollider();
	}
}
