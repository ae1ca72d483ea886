using UnityEngine;

/// <summary>
/// One line of the day's recap for a customer who left: his name, his satisfaction now and how
/// much it moved today, and the xp and score he brought. Recap clones it once per customer.
/// </summary>
public class NpcRecapView : MonoBehaviour {

	public SpriteRenderer miniNpc;
	public TextMesh npcName;
	public SpriteRenderer satisfactionIcon;
	public TextMesh satisfactionDelta;
	public IncrementalText xpValue;
	public IncrementalText scoreValue;

	public void display(short pNpcId, short pSatisfactionDelta, int pXp, int pScore, Recap pRecap) {
		npcName.text = LanguageManager.Instance.getStringArray("heros_names[]", pNpcId);

		// Guards (0, 1) and the adventurer (23) have no satisfaction to show.
		bool hasSatisfaction = pNpcId > 1 && pNpcId != (int)Constants.NPC_ID.ADVENTURER;
		satisfactionIcon.gameObject.SetActive(hasSatisfaction);
		satisfactionDelta.gameObject.SetActive(hasSatisfaction && pSatisfactionDelta != 0);
		if (hasSatisfaction) {
			// Satisfaction runs from 0 to 10, one icon each.
			satisfactionIcon.sprite = pRecap.allStatisIcons[Blacksmith.Instance.getNbNpcSatisfied(pNpcId)];
			if (pSatisfactionDelta > 0) {
				satisfactionDelta.text = "+" + pSatisfactionDelta.ToString();
				satisfactionDelta.color = Color.green;
			} else {
				satisfactionDelta.text = pSatisfactionDelta.ToString();
				satisfactionDelta.color = Color.red;
			}
		}

		xpValue.displayPlus = true;
		xpValue.setText(pXp);
		scoreValue.displayPlus = true;
		scoreValue.setText(pScore);

		iTween.ScaleFrom(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easeType", "easeOutBack"));
	}
}
