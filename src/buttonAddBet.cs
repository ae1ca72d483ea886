/*
 * Adds this button's fixed step to the bet shown in a popup, clamps the result, displays it and
 * passes it to the popup.
 */
using UnityEngine;

public class buttonAddBet : MonoBehaviour {
  public int betAddQte;
  public IncrementalText betAmount;

  public PopupBetInit parentPopup;

  void Start() {

  }

  void OnMouseUpAsButton() {

    int qte = this.betAmount.getValue() + this.betAddQte;

    // The clamps apply in order: a floor of 100 (or all the player's gold if that is less), then
    // the player's gold, then 1000. With 60 gold and a step of 50 on 0, the floor is 60, so the
    // result is 60.
    int minBet = 100;
    if (minBet > PlayerInfo.Instance.getGold()) {
      minBet = PlayerInfo.Instance.getGold();
    }

    if (qte < minBet) {
      qte = minBet;
    }
    if (qte > PlayerInfo.Instance.getGold()) {
      qte = PlayerInfo.Instance.getGold();
    }
    if (qte > 1000) {
      qte = 1000;
    }

    this.betAmount.setTextDirect(qte);
    iTween.PunchScale(this.betAmount.gameObject, iTween.Hash("y", 0.05f, "time",0.3f));
    this.parentPopup.updateGoldValueFromBet(qte);
    Camera.main.GetComponent<Game>().playSound(SoundManager.SOUND_ID.BUTTON_DOWN);
  }
}
