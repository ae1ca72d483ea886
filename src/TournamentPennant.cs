/*
 * Shows a pennant for each tournament league whose stored highscore is above zero, and picks its
 * sprite from that score's rank. Each league has descending score thresholds. The static getRank
 * overloads rank a score against them.
 */
using UnityEngine;

public class TournamentPennant : MonoBehaviour {
	public SpriteRenderer ironIcon;
	public SpriteRenderer goldIcon;
	public SpriteRenderer netheriumIcon;
	
	static int[] ironScoreRank = {5000, 4000, 3000, 2000};
	static int[] goldScoreRank = {10000, 8000, 6000, 4000};
	static int[] netheriumScoreRank = {15000, 12000, 9000, 6000};
	
	void Start () {
		init();
	}
	
	public void init() {
		mustDisplayIcon(ironIcon.gameObject, Constants.LEAGUE_ID.IRON);
		mustDisplayIcon(goldIcon.gameObject, Constants.LEAGUE_ID.GOLD);
		mustDisplayIcon(netheriumIcon.gameObject, Constants.LEAGUE_ID.NETHERIUM);
		changeSprites();
	}
	
	private void mustDisplayIcon(GameObject pIcon, Constants.LEAGUE_ID pLeague) {
		pIcon.SetActive(Blacksmith.Instance.getHighscoreTournament(pLeague) > 0);
	}
	
	private void changeSprite(int pScore, ref int[] pScoreLeague, ref SpriteRenderer pSprite, ref Sprite[] pAllSprites) {
		int rank = getRank(pScore, ref pScoreLeague);
		if (rank != -1) {
			// A score below every threshold gets rank 4, so each sprite list needs a fifth entry.
			pSprite.sprite = pAllSprites[rank];
		}
	}
	
	/// <summary>
	/// The first threshold reached is the best rank. For iron, 5000 or more gives 0, 4500 gives 1,
	/// and under 2000 gives 4, the array length.
	/// </summary>
	public static int getRank(int pScore, ref int[] pScoreLeague) {
		for (int i = 0; i < pScoreLeague.Length; i++) {
			if (pScore >= pScoreLeague[i]) {
				return i;
			}
		}
		return pScoreLeague.Length;
	}
	
	public static int getRank(int pScore, Constants.LEAGUE_ID pLeague) {
		switch (pLeague) {
			case Constants.LEAGUE_ID.IRON: return getRank(pScore, ref ironScoreRank);
			case Constants.LEAGUE_ID.GOLD: return getRank(pScore, ref goldScoreRank);
			case Constants.LEAGUE_ID.NETHERIUM: return getRank(pScore, ref netheriumScoreRank); 
			// Leagues other than these three give -1.
			default: return -1; 
		}
	}
	
	private void changeSprites() {
		// The sprite is set even when mustDisplayIcon has hidden the icon.
		changeSprite(Blacksmith.Instance.getHighscoreTournament(Constants.LEAGUE_ID.IRON), ref ironScoreRank, ref ironIcon, ref Game.Instance.hudSO.pennantIronSprites);
		changeSprite(Blacksmith.Instance.getHighscoreTournament(Constants.LEAGUE_ID.GOLD), ref goldScoreRank, ref goldIcon, ref Game.Instance.hudSO.pennantGoldSprites);
		changeSprite(Blacksmith.Instance.getHighscoreTournament(Constants.LEAGUE_ID.NETHERIUM), ref netheriumScoreRank, ref netheriumIcon, ref Game.Instance.hudSO.pennantNetheriumSprites);
	}
}
