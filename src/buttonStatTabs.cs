using UnityEngine;

/// <summary>
/// buttonStatTabs.cs
/// Onglet du menu des statistiques
/// </summary>
public class buttonStatTabs : MonoBehaviour {

	public Stats stats;
	public int menuType;
	public Sprite activeSprite;
	public Sprite passiveSprite;

	void OnMouseUpAsButton () {
		// Tabs are ignored while a popup is shown.
		if (Camera.main.GetComponent<Game>().currentPopup == null) {
			stats.display(menuType);
		}
	}
}
