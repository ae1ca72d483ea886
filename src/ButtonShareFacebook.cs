using UnityEngine;

/// <summary>
/// Share with friends on Facebook, once a day (rewarded with 200 gold by Game when the share
/// goes through). The check mark shows that today's share is done; the button then refuses.
/// </summary>
public class ButtonShareFacebook : MonoBehaviour {

	public SpriteRenderer check;

	void Start() {
		check.gameObject.SetActive(!PlayerInfo.Instance.canShareOnFacebook());
	}

	void OnMouseUpAsButton() {
		Game game = Camera.main.GetComponent<Game>();
		if (PlayerInfo.Instance.canShareOnFacebook()) {
			iTween.PunchScale(gameObject, iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0f), "time", 0.3f));
			game.shareToFacebook();
		} else {
			iTween.PunchPosition(gameObject, iTween.Hash("x", 0.3f, "time", 0.5f));
		}
		game.playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
	}

	public void shareIsdone() {
		check.gameObject.SetActive(true);
		iTween.ScaleFrom(check.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easeType", "easeOutBack"));
	}
}
