/*
 * Clears the weapons in the tournament on click. A pulsing hint is shown on enable during combo
 * level 1 while the iron league highscore is zero or less, and hidden on disable.
 */
using UnityEngine;

public class buttonClearWeapon : MonoBehaviour {
  public SpriteRenderer helpSprite;

  void Awake() {
    // The loop starts once in Awake; enable and disable only toggle the hint's visibility.
    iTween.PunchScale(this.helpSprite.gameObject, iTween.Hash("x", -1f, "y", -1f, "time", 0.6f, "loopType", "loop", "easeType", "linear"));
  }


  void OnEnable() {
    if (Game.Instance.TournamentView.ComboLevel == 1 && Blacksmith.Instance.getHighscoreTournament(Constants.LEAGUE_ID.IRON) <= 0) {
      this.helpSprite.gameObject.SetActive(true);
    }
  }

  void OnDisable() {
    this.helpSprite.gameObject.SetActive(false);
  }

  void OnMouseUpAsButton() {
    Game.Instance.clearWeaponsInTournament();
  }

}
