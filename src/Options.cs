/*
 * Options screen. Start sets each toggle from the sound manager and PlayerInfo, and handleButton
 * takes an action name from a button and acts on it. Toggles flip their checkbox and pass the new
 * state on. Other actions restore purchases, open external pages, log out of the Facebook SDK, or
 * slide in the credits or restart popup.
 */
using UnityEngine;
using Facebook.Unity;

public class Options : MonoBehaviour
{
    private SoundManager soundManager;
    private Game game;
    public Popup creditPopup;
    public ButtonCheckBox musicButton;
    public ButtonCheckBox soundButton;
    public ButtonCheckBox batteryButton;
    public ButtonCheckBox cloudsaveButton;
    public Popup restartGamePopup;

    /// <summary>
    /// Reads the current settings so the checkboxes match them when the screen opens.
    /// </summary>
    void Start()
    {
        game = Game.Instance;
        soundManager = game.musicManager;
        musicButton.setChecked(soundManager.isMusicActive());
        soundButton.setChecked(soundManager.isSoundActive());
        batteryButton.setChecked(PlayerInfo.Instance.IsBatteryConserve());
        cloudsaveButton.setChecked(PlayerInfo.Instance.IsCloudSaveActive());
    }

    void OnGUI()
    {
    }

    /// <summary>
    /// Action names not listed in the switch do nothing.
    /// </summary>
    public void handleButton(string pButtonActionName)
    {
        switch (pButtonActionName)
        {
            case "sound":

                // The checkbox is flipped first, and its new state is what gets applied. A single
                // press therefore toggles both the display and the setting.
                soundButton.setChecked(!soundButton.isChecked());
                soundManager.setSoundActive(soundButton.isChecked());
                break;
            case "cloudsave":

                cloudsaveButton.setChecked(!cloudsaveButton.isChecked());
                PlayerInfo.Instance.setCloudSaveActive(cloudsaveButton.isChecked());
                break;
            case "music":

                musicButton.setChecked(!musicButton.isChecked());
                soundManager.setMusicActive(musicButton.isChecked());
                break;
            case "battery":

                batteryButton.setChecked(!batteryButton.isChecked());
                PlayerInfo.Instance.setBatteryConserve(batteryButton.isChecked());
                // Reapplies the frame-rate limit right away, so battery mode takes effect without
                // a restart.
                PlayerInfo.Instance.checkLimitFrameRate();
                break;
            case "restore":
                Purchaser.Instance.RestorePurchases();
                break;
            case "www":
                // Each link action opens its page outside the game through Application.OpenURL.
                Application.OpenURL("http://www.studio.example");
                break;
            case "twitter":
                Application.OpenURL("https://twitter.com/ExampleStudio");
                break;
            case "facebook":
                Application.OpenURL("https://www.facebook.com/examplestudio");
                break;
            case "facebook_connection":
                FB.LogOut();
                // Tells the player in text that the social login was closed.
                game.displayTextMessage(LanguageManager.Instance.getString("facebook_deconnect"));
                break;
            case "restart_game":          
                // Both popups are created at the camera's centre at z 0 and registered as the
                // game's current popup. MoveFrom slides each one in from 10 units to the left over
                // 0.5 s, over a dark backdrop.
                Popup popupRestartGame = (Popup)Instantiate(restartGamePopup, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0), Quaternion.identity);
                game.currentPopup = popupRestartGame.transform;
                iTween.MoveFrom(popupRestartGame.gameObject, iTween.Hash("x", Camera.main.transform.position.x - 10, "time", 0.5f));
                game.displayBlackTransparentBG();
                break;


            case "team":
                Popup popupCredit = (Popup)Instantiate(creditPopup, new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, 0), Quaternion.identity);
                game.currentPopup = popupCredit.transform;
                iTween.MoveFrom(popupCredit.gameObject, iTween.Hash("x", Camera.main.transform.position.x - 10, "time", 0.5f));
                game.displayBlackTransparentBG();
                break;
        }
    }

}
