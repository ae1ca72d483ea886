/*
 * Sets up a tournament NPC button from the blacksmith's records. Met NPCs get a gauge sized by
 * their satisfied count out of ten. Unmet NPCs show an unknown sprite and ignore clicks.
 */
using UnityEngine;

public class buttonSelectNpcTournament : MonoBehaviour {
	public Constants.NPC_ID npcId;
	public TournamentSelectNpcView tournamentSelectNpcView;
	public Transform satisfactionGauge;

	private bool isSelectable = true;

	private void Start() {
		int nbNpcSatisfied = Blacksmith.Instance.getNbNpcSatisfied((short)npcId);
		Color color = satisfactionGauge.GetComponent<SpriteRenderer>().color;
		float  r     = nbNpcSatisfied * 0.05f;

		if (Blacksmith.Instance.hasMeetThisNpc((short)npcId)) {
			if (nbNpcSatisfied == 10) {
				satisfactionGauge.GetComponent<SpriteRenderer>().color = new Color(1f, 0.1f, 0.1f); // rouge
			}
		} else {
			GetComponent<SpriteRenderer>().sprite = tournamentSelectNpcView.unknownSprite;
			isSelectable = false;
			satisfactionGauge.gameObject.SetActive(false);
		}

		// Greys the button itself, met or not, when no NPC is satisfied.
		if (nbNpcSatisfied <= 0) {
			GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f);
		}

		float scaleX = satisfactionGauge.localScale.x;
		// Scales the gauge width in tenths of the satisfied count, e.g. scale 2 with 5 satisfied
		// becomes 1.
		satisfactionGauge.setXScale(scaleX * nbNpcSatisfied / 10.0f);
	}

	private void OnMouseUpAsButton() {
		if (isSelectable) {
			tournamentSelectNpcView.selectNpc(this);
		}
	}
}
