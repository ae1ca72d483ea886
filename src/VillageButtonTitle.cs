/*
 * Drives a village menu button. On start it translates its label, stretches a three-part
 * background to fit the text, hides its notice mark and deactivates itself; SetActive later shows
 * it with an elastic pop-in and a spawn sound. A click is ignored while a popup is showing.
 * Otherwise it punches the scale, plays a door sound, clears the notice mark and, 0.3 seconds
 * later, opens the Game screen picked by the action string. The Game reference fetched in Start is
 * shared by the click and show paths.
 */
using UnityEngine;
using System;
using System.Collections;

public class VillageButtonTitle : MonoBehaviour {
  public TextMesh title;
  public SpriteRenderer bgLeft;
  public SpriteRenderer bgMiddle;
  public SpriteRenderer bgRight;
  public string action;

  public SpriteRenderer exclamationMark;

  /// <summary>
  /// Lower bound on the middle background's x scale, so short labels still get a usable button
  /// width.
  /// </summary>
  private float minSize = 5.5f;

  private Game game;
  
  void Start() {
    game = Camera.main.GetComponent<Game>();
    // In the scene, title.text holds a translation key; it is replaced by the localized string
    // before adaptSize measures its length.
    title.text = LanguageManager.Instance.getString(title.text);
    this.adaptSize();
    this.displayExclamationMark(false);
    // The button stays hidden until something calls SetActive(true).
    this.gameObject.SetActive(false);
  }

  void OnMouseUpAsButton() {
    if (!game.isDiplayingPopup()) {
      iTween.PunchScale(this.gameObject, iTween.Hash("x", 0.5f, "time", 0.5f));
      game.playSound(SoundManager.SOUND_ID.OPEN_DOOR, UnityEngine.Random.Range(0.8f, 1f));
      StartCoroutine(this.waitAndExecuteButton());
      this.displayExclamationMark(false);
    }
  }

  /// <summary>
  /// The 0.3 second wait lets the punch animation and sound play before the screen changes. Any
  /// action string not matched below falls back to displayGame.
  /// </summary>
  private IEnumerator waitAndExecuteButton() {

    yield return new WaitForSeconds(0.3f);
    switch (this.action) {
      case "play" :
      game.displayGame();
      break;
      case "academy" :
      game.displayAcademy();
      break;
      case "stats" :
      game.displayStats();
      break;
      case "quests" :
      game.displayQuest();
      break;
      case "bank" :
      game.displayBankView();
      break;
      case "tounrnament" :
      game.displayPopupChooseLeague();
      break;
      case "shop" :
        // The shop path starts the game with false, opens the inventory over it, marks the
        // inventory as entered from the village and closes the board's inventory button.
        game.initDisplayGame(false);
        game.displayInventory();
        game.getInventory().CameFromVillage = true;
        game.board.btInventory.close();

      break;
      default :
      Camera.main.GetComponent<Game>().displayGame();
      break;
    }
    yield break;
  }

  public void displayExclamationMark(bool pValue) {
    if (this.exclamationMark != null) {
      this.exclamationMark.gameObject.SetActive(pValue);

      if (pValue) {
        iTween.PunchScale(this.exclamationMark.gameObject, iTween.Hash("x", -0.8f, "y", 0.8f, "time", 1f, "delay", 0.5f, "easeType", "easeOutElastic", "loopType", "loop"));
      }
    }
  }

  public bool isDisplayingExclamationMark() {
    return this.exclamationMark != null && this.exclamationMark.gameObject.activeSelf;
  }

  private void adaptSize() {
    if (this.title != null) {
      // Width grows by 1.1 per character. A 3-letter label gives 3.3, which is raised to minSize
      // 5.5; a 10-letter label gives 11.
      float width = this.title.text.Length * 1.1f;

      width = Mathf.Max(width, this.minSize);

      this.bgMiddle.transform.setXScale(width);
      // The right cap sits at the middle piece's x plus its scaled texture width divided by 100.
      // For example, a scale of 5.5 on an 8-pixel texture moves the cap 0.44 along.
      this.bgRight.transform.setXLocalPosition(this.bgMiddle.transform.localPosition.x + (width * this.bgMiddle.sprite.texture.width)/100);
    }
  }

  public void SetActive(bool pValue) {
    this.gameObject.SetActive(pValue);

    // Running tweens are stopped and the scale is reset before the pop-in, so a repeated call does
    // not start from a half-animated size. Objects whose name contains Play rest at 1.5.
    iTween.Stop(this.gameObject);
    if (this.name.Contains("Play")) {
      this.transform.setXYScale(1.5f, 1.5f);
    } else {
        this.transform.setXYScale(1f, 1f);
    }
    if (pValue) {
      // A random delay of 0 to 0.5 seconds staggers the buttons, and the spawn sound uses the same
      // delay so it matches the animation.
      float delay = UnityEngine.Random.Range(0f, 0.5f);
      iTween.ScaleFrom(this.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.8f, "easeType", "easeOutElastic", "delay", delay));
      this.game.playSoundDelay(SoundManager.SOUND_ID.SPAWN, delay);
    }
  }
}
