using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Legendary weapons' page of the statistics screen: one button per legendary weapon whose
/// recipe the player knows at least in part, with the parts known, a tap showing the recipe.
/// List 0 holds the legendary weapons already forged (whole recipe), list 1 the recipes found
/// part by part of weapons not forged yet; their buttons follow each other, PAGE_SIZE a page,
/// turned with the pagination buttons.
/// </summary>
public class LegendaryWeapons : StatView {

	private const int PAGE_SIZE = 6;
	private const int NB_COLUMNS = 3;
	private const float BUTTON_SPACING_X = 2f;
	private const float BUTTON_SPACING_Y = 2.2f;

	public buttonLegentaryUnknown buttonLegendaryPrefab;
	public Transform firstButtonPosition;
	public buttonStatPagination buttonNavPrec;
	public buttonStatPagination buttonNavNext;

	// Each entry: the list it belongs to and the legendary id.
	private List<int> entriesList = new List<int>();
	private List<short> entriesId = new List<short>();
	private List<buttonLegentaryUnknown> pageButtons = new List<buttonLegentaryUnknown>();
	private bool isBuilt;

	void Awake() {
		buttonNavPrec.direction = -1;
		buttonNavNext.direction = 1;
	}

	void Start() {
		if (!isBuilt) {
			buildLists();
			showPage(0);
		}
	}

	/// <summary>
	/// Shows the page holding the weapon pLegendaryId of list pList and returns its button, null
	/// when it is not in that list.
	/// </summary>
	public buttonLegentaryUnknown findPageOfWeapon(int pList, short pLegendaryId) {
		buildLists();
		int index = findEntry(pList, pLegendaryId);
		if (index < 0) {
			return null;
		}
		showPage(index / PAGE_SIZE);
		return pageButtons[index % PAGE_SIZE];
	}

	protected override void showPage(int pPage) {
		base.showPage(pPage);

		foreach (buttonLegentaryUnknown button in pageButtons) {
			Destroy(button.gameObject);
		}
		pageButtons.Clear();

		int first = pageIndex * PAGE_SIZE;
		for (int i = first; i < first + PAGE_SIZE && i < entriesId.Count; i++) {
			int place = i - first;
			buttonLegentaryUnknown button = Instantiate(buttonLegendaryPrefab);
			button.name = "legendaryWeapon" + entriesId[i];
			button.transform.parent = transform;
			// Example: the fifth button of a page is on the second row, second column.
			button.transform.position = new Vector3(firstButtonPosition.position.x + (place % NB_COLUMNS) * BUTTON_SPACING_X,
				firstButtonPosition.position.y - (place / NB_COLUMNS) * BUTTON_SPACING_Y,
				firstButtonPosition.position.z);
			button.init(entriesId[i]);
			pageButtons.Add(button);
		}

		buttonNavPrec.gameObject.SetActive(pageIndex > 0);
		buttonNavNext.gameObject.SetActive(pageIndex < pageCount - 1);
	}

	private void buildLists() {
		entriesList.Clear();
		entriesId.Clear();
		foreach (short id in Blacksmith.Instance.getListOfLegendaryWeaponUnlocked()) {
			entriesList.Add(0);
			entriesId.Add(id);
		}
		// Recipes found by parts, whole or not, of weapons not forged yet.
		int nbLegendary = LegendaryWeaponDataBase.Instance.legendaryWeaponsCarac.Count;
		for (short id = 0; id < nbLegendary; id++) {
			if (!Blacksmith.Instance.hasUnlockThisLegendaryWeapon(id) && Blacksmith.Instance.getLegendaryRecipe(id) > 0) {
				entriesList.Add(1);
				entriesId.Add(id);
			}
		}
		// Example: 7 weapons make 2 pages.
		pageCount = (entriesId.Count + PAGE_SIZE - 1) / PAGE_SIZE;
		isBuilt = true;
	}

	private int findEntry(int pList, short pLegendaryId) {
		for (int i = 0; i < entriesId.Count; i++) {
			if (entriesList[i] == pList && entriesId[i] == pLegendaryId) {
				return i;
			}
		}
		return -1;
	}
}
