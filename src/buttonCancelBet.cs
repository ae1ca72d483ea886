/*
 * Forwards a click to its parent bet popup to cancel the bet.
 */
using UnityEngine;

public class buttonCancelBet : MonoBehaviour {
  public PopupBetInit parentPopup;
  
  void Start() {

  }

  void OnMouseUpAsButton() {
    this.parentPopup.cancelBet();
  }
}
