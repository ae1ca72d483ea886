/*
 * Hides the full-screen ad view it belongs to on click.
 */
using UnityEngine;

public class ButtonFullAdsNext : MonoBehaviour {
  private Game game;
  public FullAdView parent;

  void OnMouseUpAsButton() {
    this.parent.hide();
  }
}
