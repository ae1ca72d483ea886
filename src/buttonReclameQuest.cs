using UnityEngine;

/// <summary>
/// buttonReclameQuest.cs
/// Bouton de réclamation de la récompense d'une quête
/// </summary>
public class buttonReclameQuest : MonoBehaviour {

	public Quest quest;
	public int index;
	public QuestPanel questPanel;

	void OnMouseUpAsButton () {
		// The index is cast to short, so it must stay within short range.
		questPanel.reclameQuest(quest, Camera.main.GetComponent<Game>().village.xpGauge, (short)index);
	}
}
