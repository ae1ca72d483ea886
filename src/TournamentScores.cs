/*
 * Fills a text with Google Play leaderboard entries, one line per score, when social use is
 * allowed and the local user is signed in.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;

public class TournamentScores : MonoBehaviour {
	public TextMesh allScores;
	public Constants.LEAGUE_ID currentLeague;
	
	void Start () {
	}
	
	public void getRank(Constants.LEAGUE_ID pLeague) {
		currentLeague = pLeague;
		if (PlayerInfo.Instance.canUseSocial()) {
			if (Social.Active.localUser.authenticated) {
				string myScores = "Leaderboard:\n"; 
				Social.LoadScores(Constants.GOOGLE_PLAY_HIGHSCORE, scores => {
					// A result can come back after another league was asked for, so it is written
					// only if currentLeague still matches.
					if (scores.Length > 0 && currentLeague == pLeague) {
						foreach (IScore score in scores) {
							myScores += "\t" + score.userID + " " + score.formattedValue + " " + score.date + "\n";
						}
						allScores.text = myScores;
					}
				});
				// Shows the header until the loaded list replaces it.
				allScores.text = myScores;
			}
		}
	}
}
