/*
 * Shows a legendary weapon with how many parts of its recipe are known, and opens a recipe view on
 * tap. init builds the view from a prefab, counts the known and total parts, then hides the view.
 * The button itself stays active only when at least one part is known. displayRecip animates the
 * view from the button to the camera centre and registers it as Game's current popup, which blocks
 * further taps.
 */
using UnityEngine;

/// <summary>
/// buttonLegentaryUnknown.cs
/// Bouton d'une arme légendaire dont la recette n'est que partiellement connue
/// </summary>
public class buttonLegentaryUnknown : MonoBehaviour {

	public LegendaryRecipe legentaryRecipeViewPrefab;
	public TextMesh nbPartsValue;
	private short legendaryId;
	private LegendaryRecipe myLegentaryRecipeView;
	private short nbRecipe;
	private short nbPartsKnown;
	private SpriteRenderer spriteRenderer;

	public void init (short pLegendaryId) {
		legendaryId = pLegendaryId;
		spriteRenderer = GetComponent<SpriteRenderer>();
		spriteRenderer.sprite = SpriteInResourcesManager.Instance.getLegendaryWeapon(pLegendaryId);
		myLegentaryRecipeView = Instantiate<LegendaryRecipe>(legentaryRecipeViewPrefab);
		myLegentaryRecipeView.init(pLegendaryId);
		myLegentaryRecipeView.transform.parent = transform;
		bool[] recipeParts = Blacksmith.Instance.getLegendaryRecipeBoolArray(pLegendaryId);
		myLegentaryRecipeView.diplayRecipeParts(recipeParts);
		nbPartsKnown = (short)myLegentaryRecipeView.getNumberOfPartsKnown(recipeParts);
		nbRecipe = (short)myLegentaryRecipeView.getNumberOfRecipeParts(pLegendaryId);
		myLegentaryRecipeView.displayRecipNbText(pLegendaryId, nbPartsKnown, nbRecipe);
		// Passes the clamped count, so the label never shows more known parts than the recipe has;
		// 5 known with 4 in total shows 4/4.
		updateNumberRecipe(getNbPartsKnown());
		myLegentaryRecipeView.gameObject.SetActive(false);
	}

	public void updateNumberRecipe (short pNbPartsKnown) {
		nbPartsValue.text = pNbPartsKnown.ToString() + "/" + nbRecipe.ToString();
		// With zero known parts the whole button is deactivated.
		gameObject.SetActive(pNbPartsKnown > 0);
	}

	void OnMouseUpAsButton () {
		if (Game.Instance.currentPopup == null) {
			displayRecip();
		}
	}

	public void displayRecip () {
		myLegentaryRecipeView.gameObject.SetActive(true);
		TransformExtension.setXYPositions(myLegentaryRecipeView.transform, Camera.main.transform.position.x, Camera.main.transform.position.y);
		iTween.MoveFrom(myLegentaryRecipeView.gameObject, iTween.Hash("position", transform.position, "time", 0.5f));
		iTween.ScaleFrom(myLegentaryRecipeView.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f));
		Game.Instance.playSound(SoundManager.SOUND_ID.POPUP_OBJECTS);
		// As currentPopup, the view makes OnMouseUpAsButton ignore taps until it is cleared.
		Game.Instance.currentPopup = myLegentaryRecipeView.transform;
	}

	public short getLegendaryId () {
		return legendaryId;
	}

	public short getNbPartsKnown () {
		if (nbPartsKnown > nbRecipe) {
			return nbRecipe;
		}
		return nbPartsKnown;
	}
}
