/*
 * Shows the leaderboard through Unity's Social API, authenticating first when needed. During an
 * active tournament the button sprite is chosen by league index.
 */
using UnityEngine;

/// <summary>
/// buttonShowHighscore.cs
/// Bouton qui affiche le classement
/// </summary>
public class buttonShowHighscore : MonoBehaviour {

	public Sprite[] leagueButtons;
	private int leagueId = -1;

	void Start () {
		if (Game.Instance.tournamentActive) {
			updateDisplay((int)Game.Instance.league);
		}
	}

	public void updateDisplay (int pLeagueId) {
		GetComponent<SpriteRenderer>().sprite = leagueButtons[pLeagueId];
		leagueId = pLeagueId;
	}

	void OnMouseUpAsButton () {
		if (!Social.localUser.authenticated) {
			Social.localUser.Authenticate(success => {
				// The leaderboard is shown from the callback whatever value success has.
				Social.ShowLeaderboardUI();
			});
		} else {
			Social.ShowLeaderboardUI();
		}
	}
}
