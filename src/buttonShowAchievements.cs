using UnityEngine;
using UnityEngine.SocialPlatforms;
using UnityEngine.SceneManagement;

public class buttonShowAchievements : MonoBehaviour {
  private static System.Action<bool> sm;

  void OnMouseUpAsButton() {
    if (!Social.localUser.authenticated) {
      // The user may be prompted to sign in
      Social.localUser.Authenticate((bool success) => {
      });
    }

    // Runs straight after the sign-in request, without waiting for its callback.
    Social.ShowAchievementsUI();
  }
}
