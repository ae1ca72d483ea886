/*
 * Routes an end-screen click to one of three Game actions, by tournament and game-over state.
 */
using UnityEngine;

public class buttonVictoryBack : MonoBehaviour
{
    void OnMouseUpAsButton()
    {
        Game game = Camera.main.GetComponent<Game>();
        if(game.tournamentActive)
        {
            // The click is ignored while a popup is open.
            if (game.currentPopup == null)
            {
                game.tournamentBackOver();
            }
        }
        else if (game.gameIsOver())
        {
            game.restartGame();
        }
        else
        {
            game.hideRecap();
        }
    }
}
