/*
 * Moves the league popup's selector to this button's league on click.
 */
using UnityEngine;

public class ButtonSelectLeague : MonoBehaviour {
  public Constants.LEAGUE_ID league;
  public PopupTournamentChooseLeague popup;
  public GameObject lockedSprite;
  
  private void OnMouseUpAsButton() {
    popup.changeSelector(league);
  }
}
