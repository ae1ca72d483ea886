/*
 * Shows a tournament round or game-over banner over a dark backdrop, using the current league's
 * sprite. displayRound and displayGameOver pause the game and schedule Hide. Hide turns the banner
 * edge-on, then desactivate removes the backdrop, resumes the game and deactivates the object.
 * Each re-enable replays the appear animation.
 */
using System.Collections;
using UnityEngine;

public class TournamentMessage : MonoBehaviour
{
    public TextMesh roundNumberText;
    public GameObject gameOverGo;
    public TextMesh goldText;
    public Sprite[] iconsLeague;

    void Awake() {
        roundNumberText.gameObject.SetActive(false);
        gameOverGo.SetActive(false);
        goldText.gameObject.SetActive(false);
        // The league value is cast to an index, so iconsLeague needs one sprite per league.
        GetComponent<SpriteRenderer>().sprite = iconsLeague[(int)Game.Instance.league];
    }

    void OnEnable() {
        Appear();
    }
	
	public void Appear() {
		Game.Instance.displayBlackTransparentBG();
		// Resets rotation because Hide leaves the banner turned 90 degrees on y.
		transform.rotation = Quaternion.identity;
		iTween.ScaleFrom(this.gameObject, iTween.Hash("x", 0, "y", 0, "time", .5f, "easeType", "easeOutBack"));
		iTween.RotateFrom(this.gameObject, iTween.Hash("y", 180f, "time", 1f, "easeType", "easeOutBack"));
	}
	
	public void Hide() {
		// desactivate runs as this tween's completion callback, so the game stays paused until the
		// turn ends.
		iTween.RotateTo(gameObject, iTween.Hash("y", 90f, "time", .5f, "easeType", "easeInBack", "OnComplete", "desactivate"));
	}

	private void desactivate() {
		Game.Instance.hideBlackTransparentBG();
		Game.Instance.resumeGame();
        this.gameObject.SetActive(false);
	}

    public void displayGameOver() {
		Game.Instance.pauseGame();
        roundNumberText.gameObject.SetActive(false);
        gameOverGo.SetActive(true);
        goldText.gameObject.SetActive(false);
		Invoke("Hide", 2.5f);
    }

    public void displayRound(int pRound, float pGoldModificator) {
		Game.Instance.pauseGame();
        Game.Instance.displayBlackTransparentBG();
        roundNumberText.text = pRound.ToString();
        roundNumberText.gameObject.SetActive(true);
        gameOverGo.SetActive(false);
        goldText.gameObject.SetActive(false);
        // Timeline: the spin starts at 1.5 s, the gold multiplier replaces the round number at 2
        // s, and Hide starts at 3.2 s.
        iTween.RotateAdd(this.gameObject, iTween.Hash("y", 360f, "time", 1f, "easeType", "easeInOutBack", "delay", 1.5f));
        StartCoroutine(displayGold(pGoldModificator, 2f));
		
		Invoke("Hide", 3.2f);
    }

    public IEnumerator displayGold(float pGold, float pTime) {
        yield return new WaitForSeconds(pTime);

        goldText.text = "x" + pGold.ToString();
        roundNumberText.gameObject.SetActive(false);
        gameOverGo.SetActive(false);
        goldText.gameObject.SetActive(true);
    }
}
