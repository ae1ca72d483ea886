using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class buttonShowAchievements : MonoBehaviour {

  void OnMouseUpAsButton() {
    if (!Social.localUser.authenticated) {
      // The user may be prompted to sign in; the achievements show once signed in.
      Social.localUser.Authenticate((bool success) => {
        if (success) {
          Social.ShowAchievementsUI();
        }
      });
    } else {
      Social.ShowAchievementsUI();
    }
  }
}
