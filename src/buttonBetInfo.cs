/*
 * Shows the current bet's icon and state from BetManager. The button is hidden when the bet type
 * is -1 or the value is zero or less; otherwise its sprite is picked by bet type. A still-valid
 * winning bet plays particles and, after a delayed punch, shows the win mark through validBet. A
 * bet that is no longer valid shows the loss mark once, with a punch and a sound. Clicking opens
 * the bet popup.
 */
using UnityEngine;

public class buttonBetInfo : MonoBehaviour {
  public SpriteRenderer iconValid;
  public SpriteRenderer iconInValid;
  public Sprite[] allIconsType;
  public ParticleSystem particleValide;

  // Use this for initialization
  void Start() {
    this.updateInfo();
  }

  public void updateInfo() {

    if (BetManager.Instance.BetType == -1) {
      this.gameObject.SetActive(false);
      return;
    }

    if (BetManager.Instance.BetValue <= 0) {//invalide
      this.gameObject.SetActive(false);
      return;
    }

    if (!this.gameObject.activeSelf) {
      this.gameObject.SetActive(true);
    }

    // BetType indexes allIconsType directly, so every bet type value needs a sprite at that index.
    this.GetComponent<SpriteRenderer>().sprite = this.allIconsType[BetManager.Instance.BetType];

    if (BetManager.Instance.BetStillValid) {//on valide le ticket reussie
        if (BetManager.Instance.betIsValid()) {
          particleValide.Play();
          iTween.RotateAdd(particleValide.gameObject, iTween.Hash("z", 360f, "time", 5f, "loopType", "loop"));

          //we put win icon after tournament( fixe bug)
          iTween.PunchScale(this.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 0.5f, "delay", 0.7f, "onComplete", "validBet"));
        } else {
          this.iconValid.gameObject.SetActive(false);
        }
    } else {
      this.iconValid.gameObject.SetActive(false);
    }

    if (!BetManager.Instance.BetStillValid) { //on valide le ticket perdu
      // The activeSelf check means the loss punch and sound play only the first time updateInfo
      // sees the lost bet.
      if (!this.iconInValid.gameObject.activeSelf) {
      this.iconInValid.gameObject.SetActive(true);
      iTween.PunchScale(this.gameObject, iTween.Hash("x", 2f, "y", 2f, "time", 1.5f));
      Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.NOTIFICATION);
      }
    } else { //en cours
      this.iconInValid.gameObject.SetActive(false);
    }
  }

  /// <summary>
  /// iTween calls this by name through the onComplete of the delayed punch.
  /// </summary>
  private void validBet() {
    this.iconValid.gameObject.SetActive(true);
    this.iconValid.color = Color.white;
  }

  void OnMouseUpAsButton() {
    Camera.main.GetComponent<Game>().displayPopupBet();
  }
}
