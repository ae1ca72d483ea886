using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Recipe of a legendary weapon: its seven parts, as in the legendary weapons' table (part 0 the
/// weapon type, then for each of the three molds its type and its nature). Parts the player has
/// not discovered show as unknown, and the weapon stays a dark shape until the recipe is whole.
/// Shown as a popup (from the legendary weapons' page), a tap closes it.
/// </summary>
public class LegendaryRecipe : MonoBehaviour {

	private const int NB_PARTS_MAX = 7;

	public SpriteRenderer background;
	public SpriteRenderer weaponSprite;
	public TextMesh weaponName;
	public TextMesh nbPartsText;
	public SpriteRenderer[] parts;
	public Sprite unknownPartSprite;
	public SpriteRenderer discoverSpriteRenderer;
	public ParticleSystem discoverFXPrefab;

	private short legendaryId;
	private string[] recipe;
	private bool[] knownParts = new bool[NB_PARTS_MAX];

	public void init(short pLegendaryId) {
		legendaryId = pLegendaryId;
		LegendaryWeaponDataBase.Instance.legendaryWeaponsCarac.TryGetValue(pLegendaryId.ToString(), out recipe);

		weaponName.text = LanguageManager.Instance.getStringArray("legendary_weapons_names[]", pLegendaryId);
		weaponSprite.sprite = SpriteInResourcesManager.Instance.getLegendaryWeapon(pLegendaryId);
		discoverSpriteRenderer.gameObject.SetActive(false);

		diplayRecipeParts(Blacksmith.Instance.getLegendaryRecipeBoolArray(pLegendaryId));
	}

	/// <summary>
	/// pParts[i] tells whether part i is known.
	/// </summary>
	public void diplayRecipeParts(bool[] pParts) {
		for (int i = 0; i < NB_PARTS_MAX; i++) {
			knownParts[i] = i < pParts.Length && pParts[i];
		}
		updateParts();
	}

	public int getNumberOfPartsKnown(bool[] pParts) {
		int nbKnown = 0;
		for (int i = 0; i < pParts.Length; i++) {
			if (pParts[i]) {
				nbKnown++;
			}
		}
		return nbKnown;
	}

	/// <summary>
	/// Parts written in the weapon's row of the table: the weapon cell and the mold cells.
	/// </summary>
	public int getNumberOfRecipeParts(short pLegendaryId) {
		string[] values;
		int nbParts = 0;
		if (LegendaryWeaponDataBase.Instance.legendaryWeaponsCarac.TryGetValue(pLegendaryId.ToString(), out values)) {
			for (int i = 1; i <= NB_PARTS_MAX && i < values.Length; i++) {
				if (values[i] != null && values[i].Trim() != string.Empty) {
					nbParts++;
				}
			}
		}
		return nbParts;
	}

	public void displayRecipNbText(short pLegendaryId, short pNbKnown, short pNbTotal) {
		// More parts can be flagged than the recipe has (a forged weapon flags all seven).
		nbPartsText.text = Mathf.Min(pNbKnown, pNbTotal).ToString() + "/" + pNbTotal.ToString();
	}

	/// <summary>
	/// A part still unknown, picked at random; -1 when the whole recipe is known.
	/// </summary>
	public short getNewPartIndex(bool[] pParts) {
		List<short> unknownParts = new List<short>();
		int nbParts = getNumberOfRecipeParts(legendaryId);
		for (short i = 0; i < nbParts; i++) {
			if (i >= pParts.Length || !pParts[i]) {
				unknownParts.Add(i);
			}
		}
		if (unknownParts.Count == 0) {
			return -1;
		}
		return unknownParts[Random.Range(0, unknownParts.Count)];
	}

	/// <summary>
	/// Reveals part pIndex: it turns up in the recipe and a copy of it (discoverSpriteRenderer)
	/// pops out over it.
	/// </summary>
	public void displayDiscoverPart(short pIndex) {
		if (pIndex < 0 || pIndex >= NB_PARTS_MAX) {
			return;
		}
		knownParts[pIndex] = true;
		updateParts();
		iTween.PunchScale(parts[pIndex].gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.6f, "delay", 0.5f));

		discoverSpriteRenderer.gameObject.SetActive(true);
		discoverSpriteRenderer.sprite = getPartSprite(pIndex);
		discoverSpriteRenderer.transform.position = new Vector3(parts[pIndex].transform.position.x, parts[pIndex].transform.position.y, discoverSpriteRenderer.transform.position.z);
		discoverSpriteRenderer.transform.localScale = new Vector3(1f, 1f, 1f);
		iTween.ScaleFrom(discoverSpriteRenderer.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 0.5f, "easeType", "easeOutBack"));
	}

	/// <summary>
	/// The discovered part floats up and down until it is sent on.
	/// </summary>
	public void displayDiscoverRecipeFloating() {
		iTween.MoveBy(discoverSpriteRenderer.gameObject, iTween.Hash("y", 0.2f, "time", 0.6f, "loopType", "pingPong", "easeType", "easeInOutSine"));
	}

	public void changeBGColor(Color pColor) {
		background.color = pColor;
	}

	public void displayFX(Vector3 pPosition) {
		ParticleSystem fx = Instantiate(discoverFXPrefab, pPosition, discoverFXPrefab.transform.rotation) as ParticleSystem;
		fx.Play();
		Destroy(fx.gameObject, fx.duration);
	}

	void OnMouseUpAsButton() {
		Game game = Camera.main.GetComponent<Game>();
		// Only when shown as the current popup; inside the weapon popup it is just a picture.
		if (game.currentPopup == transform) {
			game.closePopup();
			gameObject.SetActive(false);
			game.playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
		}
	}

	private void updateParts() {
		int nbParts = getNumberOfRecipeParts(legendaryId);
		int nbKnown = 0;
		for (short i = 0; i < NB_PARTS_MAX; i++) {
			parts[i].gameObject.SetActive(i < nbParts);
			if (i < nbParts) {
				parts[i].sprite = knownParts[i] ? getPartSprite(i) : unknownPartSprite;
				if (knownParts[i]) {
					nbKnown++;
				}
			}
		}
		// The weapon shows only once every part is known.
		weaponSprite.color = nbKnown >= nbParts ? Color.white : Color.black;
		displayRecipNbText(legendaryId, (short)nbKnown, (short)nbParts);
	}

	/// <summary>
	/// Part 0: the weapon type's icon at the recipe's best nature. Odd parts: the mold's empty
	/// mold picture. Even parts: the ore of the mold's nature.
	/// </summary>
	private Sprite getPartSprite(short pIndex) {
		TileSpriteManager tileSprites = Camera.main.GetComponent<TileSpriteManager>();
		if (pIndex == 0) {
			short bestNature = 1;
			for (int part = 0; part < 3; part++) {
				bestNature = (short)Mathf.Max(bestNature, int.Parse(recipe[3 + part * 2]));
			}
			return BubbleWeapon.getWeaponTypeIcon((short)Constants.GET_WEAPON_ID_FROM_NAME(recipe[1]), bestNature);
		} else if (pIndex % 2 == 1) {
			return tileSprites.empty_molds[int.Parse(recipe[pIndex + 1])];
		}
		return tileSprites.minerals[int.Parse(recipe[pIndex + 1]) - 1];
	}
}
