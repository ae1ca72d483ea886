/*
 * Builds a five-by-four grid of hero buttons from one template and lets the player pick a support
 * hero for the tournament. A pick shows that hero through tournamentView and fills the top-left
 * panel with its name, effect and satisfaction. Validation is enabled only when satisfaction is
 * above zero, and a good or bad animation follows.
 */
using UnityEngine;

public class TournamentSelectNpcView : MonoBehaviour
{

	public TextMesh heroName;
	public TextMesh effect;
	public TextMesh effectPowerValue;
	public SpriteRenderer satisfactionSpriteRenderer;
	public Sprite[] satisfactionSprites;
	public Sprite unknownSprite;
	public TournamentView tournamentView;
	public SpriteRenderer selector;
	public Sprite[] heroPictures;
	public buttonSelectNpcTournament firstButtonSelectNpcTournament;
	public Button btValidateNpc;
    public Transform hudTopLeft;

	// Use this for initialization
	void Start() {
        hudTopLeft.gameObject.SetActive(false);
		selector.gameObject.SetActive(false);
		btValidateNpc.setActive(false);
		float x;
		float y;
		buttonSelectNpcTournament newButton;
		// The template is button 0. Copies 1 to 19 go in rows of five, 1.25 units apart: i=7 lands
		// at column 2, row 1, with npcId template+7 and heroPictures[7].
		for (int i = 1; i < 20; i++) {
			newButton = Instantiate(firstButtonSelectNpcTournament);
			newButton.transform.parent = firstButtonSelectNpcTournament.transform.parent;
			
			x = firstButtonSelectNpcTournament.transform.position.x + 1.25f * Mathf.Floor(i%5);
			y = firstButtonSelectNpcTournament.transform.position.y - 1.25f * Mathf.Floor(i/5);
			
			newButton.transform.setXYPositions(x, y);
			newButton.npcId = firstButtonSelectNpcTournament.npcId + i;
			newButton.GetComponent<SpriteRenderer>().sprite = heroPictures[i];
			// Buttons slide in from x=10, each starting 0.05 s after the previous one.
			iTween.MoveFrom(newButton.gameObject, iTween.Hash("x", 10, "time", 0.3f, "delay", 0.5f + 0.05f * i));
		}
		
		iTween.MoveFrom(firstButtonSelectNpcTournament.gameObject, iTween.Hash("x", 10, "time", 0.3f, "delay", 0.5f));
	}
	
	public void hide() { 
		iTween.MoveTo(this.gameObject, iTween.Hash("x", -10, "time", 0.5f));
		Destroy(this.gameObject, 0.5f);
	}

	public void selectNpc(buttonSelectNpcTournament pButton) {
        // The panel and selector are revealed only on the first pick.
        if (!hudTopLeft.gameObject.activeSelf) {
            hudTopLeft.gameObject.SetActive(true);			
			selector.gameObject.SetActive(true);	
		}
		
        // On every pick the panel is pinned to the camera's top-left corner and slides in again.
        hudTopLeft.setXYLocalPositions(TuesdayCamera.getXLeftBorder(), TuesdayCamera.getYTopBorder());
		iTween.MoveFrom(hudTopLeft.gameObject, iTween.Hash("x", -10, "time", 0.5f));
		
		tournamentView.displayNpc((short)pButton.npcId);
		heroName.text = tournamentView.supportNpc.getName();
		short satisfaction = tournamentView.supportNpc.getSatisfaction();
		int tournamentEffectBase = tournamentView.supportNpc.TournamentEffectBase;
		// The shown power is the base effect times satisfaction, put in place of "@" in the
		// localized text.
		int effectPower = tournamentEffectBase*satisfaction;

		// Effect strings are indexed by npcId minus 2, so npcId 2 reads entry 0.
		int effectIndex = (short)pButton.npcId - 2;
		string baseEffectValue = LanguageManager.Instance.getStringArray("tournament_npc_effect_value[]", effectIndex);
		
		effectPowerValue.text = baseEffectValue.Replace("@", effectPower.ToString());
		
		// satisfaction also indexes the sprite list, so it must stay within its bounds.
		satisfactionSpriteRenderer.sprite = satisfactionSprites[satisfaction];
		effect.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("tournament_npc_effect_desc[]", effectIndex), 120, 3);
		
		selector.transform.position = pButton.transform.position;
		
		btValidateNpc.setActive(satisfaction > 0);
		
		if (satisfaction > 0) {
			// The hero animation starts 0.3 s after the pick.
			Invoke("playGoodAnim", 0.3f);
		} else {
			Invoke("playBadAnim", 0.3f);
		}
	}
	
	void playGoodAnim() {
		tournamentView.supportNpc.playAnim("good");
	}
	
	void playBadAnim() {
		tournamentView.supportNpc.playAnim("bad");
	}
}
