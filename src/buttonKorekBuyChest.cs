/*
 * Buys a chest of typeChest for nbGem skill gems. It closes its popup first, then the player's gem
 * count decides between granting the chest and asking for more gems.
 */
using UnityEngine;

/// <summary>
/// buttonKorekBuyChest.cs
/// Bouton d'achat d'un coffre contre des gemmes
/// </summary>
public class buttonKorekBuyChest : MonoBehaviour {

	public Constants.CHEST_TYPE typeChest;
	public int nbGem;
	public Popup myPopup;
	private Game game;

	void Awake () {
		game = Camera.main.GetComponent<Game>();
	}

	void OnMouseUpAsButton () {
		myPopup.close();
		// Having exactly nbGem is enough: with 10 gems and nbGem 10 the chest is bought and 0 gems
		// remain.
		if (Blacksmith.Instance.getSkillGemNumber() >= nbGem) {
			game.displayPopupRewardChest(typeChest, LanguageManager.Instance.getString("chest_bought"), -1, true);
			game.addSkillGem(-nbGem);
			Blacksmith.Instance.HasBoughtKorekChest = true;
		} else {
			game.displayTextMessage(LanguageManager.Instance.getString("need_more_gem"));
			// The gem popup opens 0.4 s after the message, through Invoke by method name.
			Invoke("displayGemDelayed", 0.4f);
		}
	}

	private void displayGemDelayed () {
		game.displayGemPopup();
	}
}
