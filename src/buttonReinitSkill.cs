using UnityEngine;

/// <summary>
/// buttonReinitSkill.cs
/// Bouton de réinitialisation des compétences contre de l'or
/// </summary>
public class buttonReinitSkill : MonoBehaviour {

	public TextMesh priceLabel;
	public Academy academy;

	void OnMouseUpAsButton () {
		// The price is read from the label text, which must hold a plain integer or int.Parse
		// throws.
		int price = int.Parse(priceLabel.text);
		if (PlayerInfo.Instance.getGold() >= price) {
			Camera.main.GetComponent<Game>().addGold(-price, Vector3.zero);
			academy.reinitAll();
		}
	}
}
