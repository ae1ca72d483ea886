using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Chest inside the reward popup (PopupReward.chestNormal, chestBoss, chestAdventurer). Tapping
/// it opens it: its loot of items pops out and goes to the inventory, then the popup's OK button
/// comes back so the popup can be closed. The bigger the chest, the more items: a common chest
/// holds 3, the boss chest 5, the adventurer's legendary chest 7 plus a whole skill gem in
/// fragments. A stand-alone chest (bought from master Korek, out of the day's recap) saves the
/// game once opened; a chest of the recap is saved with the next day.
/// </summary>
public class Chest : MonoBehaviour {

	private const int NB_ITEMS_COMMON = 3;
	private const int NB_ITEMS_BOSS = 5;
	private const int NB_ITEMS_ADVENTURER = 7;
	private const float ITEMS_SPACING = 0.8f;

	// Items a chest can hold: stones (10 to 17), potions and spells (24 to 35), the pyro bomb and
	// magic pillar (36, 37) and the collectibles (42 to 47).
	private static readonly short[] LOOT = {
		10, 11, 12, 13, 14, 15, 16, 17,
		24, 25, 26, 27, 28, 29, 30, 31, 32, 33, 34, 35,
		36, 37,
		42, 43, 44, 45, 46, 47
	};

	public Sprite openSprite;

	private bool standAloneChest;
	private bool isOpen;

	public bool StandAloneChest {
		set { standAloneChest = value; }
	}

	void OnMouseUpAsButton() {
		PopupReward popup = getPopupReward();
		// Only once, and only while its popup is the one shown.
		if (isOpen || popup == null || Game.Instance.currentPopup != popup.transform) {
			return;
		}
		isOpen = true;
		open(popup);
	}

	private void open(PopupReward pPopup) {
		Game game = Camera.main.GetComponent<Game>();
		GetComponent<SpriteRenderer>().sprite = openSprite;
		iTween.PunchScale(gameObject, iTween.Hash("x", 0.3f, "y", 0.3f, "time", 0.5f));
		game.playSound(SoundManager.SOUND_ID.OPEN_CHEST);

		List<short> loot = new List<short>();
		int nbItems = NB_ITEMS_COMMON;
		if (pPopup.chestBoss == this) {
			nbItems = NB_ITEMS_BOSS;
		} else if (pPopup.chestAdventurer == this) {
			nbItems = NB_ITEMS_ADVENTURER;
			for (int i = 0; i < 4; i++) {
				loot.Add((short)Element.Item.FRAGMENT_GEM);
			}
		}
		for (int i = 0; i < nbItems; i++) {
			loot.Add(LOOT[Random.Range(0, LOOT.Length)]);
		}

		Inventory inventory = game.getInventory();
		for (int i = 0; i < loot.Count; i++) {
			inventory.addQte(loot[i], 1);
			displayItem(loot[i], i, loot.Count);
		}

		if (standAloneChest) {
			game.saveGame();
		}

		pPopup.buttonOk.gameObject.SetActive(true);
		iTween.ScaleFrom(pPopup.buttonOk.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.3f, "delay", 0.5f, "easeType", "easeOutBack"));
	}

	/// <summary>
	/// The item pops out of the chest to its place in a row above it; it is only a picture (its
	/// collider is off) and goes with the popup.
	/// </summary>
	private void displayItem(short pItemId, int pIndex, int pNbItems) {
		Element item = Camera.main.GetComponent<ItemManager>().getNewItem(pItemId);
		item.GetComponent<Collider2D>().enabled = false;
		item.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		item.GetComponent<SpriteRenderer>().sortingOrder = 20;
		item.transform.parent = transform.parent;
		item.transform.position = transform.position;

		// Example: 3 items sit at -0.8, 0 and +0.8 from the chest, 1.2 above it.
		float x = transform.position.x + (pIndex - (pNbItems - 1) / 2f) * ITEMS_SPACING;
		float y = transform.position.y + 1.2f;
		iTween.MoveTo(item.gameObject, iTween.Hash("x", x, "y", y, "time", 0.5f, "delay", 0.1f * pIndex, "easeType", "easeOutBack"));
		iTween.ScaleFrom(item.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 0.1f * pIndex));
	}

	private PopupReward getPopupReward() {
		for (Transform current = transform.parent; current != null; current = current.parent) {
			PopupReward popup = current.GetComponent<PopupReward>();
			if (popup != null) {
				return popup;
			}
		}
		return null;
	}
}
