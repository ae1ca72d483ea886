/*
 * Posts the player's score to Facebook, first logging in with the email read permission if needed.
 */
using UnityEngine;
using Facebook.Unity;
using System.Collections.Generic;

public class buttonFeedScoreToFacebook : MonoBehaviour {
  void OnMouseUpAsButton() {
    // The score is posted once the login succeeds.
    if (!FB.IsLoggedIn) {
      FB.LogInWithReadPermissions(new List<string>(){"email"}, loginCallBack);
    } else {
      this.feedToFacebook();
    }
  }
  
  private void feedToFacebook() {
    Game game = Camera.main.GetComponent<Game>();
    int score = game.getScore();
    int tournamentNumber = game.session.getId();
    
    string message = LanguageManager.Instance.getString("feed_score");
    
    // In the localized template, @ becomes the session id and £ becomes the score; for example,
    // session 12 and score 340 fill those two marks.
    message = message.Replace("@", tournamentNumber+"");
    message = message.Replace("£", score+"");
    
    game.feedToFacebook(message);
  }
  
  /// <summary>
  /// The post happens only when a result came back and login is now active.
  /// </summary>
  private void loginCallBack(ILoginResult result) {
    if (result != null && FB.IsLoggedIn) {
      this.feedToFacebook();
    }
  }
}
