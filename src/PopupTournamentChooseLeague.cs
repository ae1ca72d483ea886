/*
 * Drives the tournament league selection popup. Start asks changeSelector for IRON, locks GOLD and
 * NETHERIUM when the player's level is below their unlock level, and shows the gem counter or the
 * buy-gem button unless the tournament is free. changeSelector moves the selector and refills the
 * name, quote, price, highscore and board details for a league. validateTournament charges the
 * shown price in skill gems, opens the tournament and closes the popups, or otherwise runs the
 * buy-gem button's coroutine.
 */
using UnityEngine;

public class PopupTournamentChooseLeague : MonoBehaviour {
	
	public Constants.LEAGUE_ID currentLeague;
	public ButtonSelectLeague[] btLeagues;
	public TextMesh leagueName;
	public TextMesh leagueDescription;
	public IncrementalText priceLabel;
	public GameObject selector;
	public TextMesh highscore;
	public TextMesh boardSize;
	public TextMesh goldMultiplicator;
	public TextMesh iceBloc;	
	public TextMesh xpValue;
	public IncrementalText nbWisdomStone;
	public Button btFreeParticipate;
	public Button btParticipate;
	public buttonShowHighscore btShowHighscore;
	public GameObject gemNumberGO;
	public GameObject btBuyGem;
	public Sprite[] boardSprites;
	public SpriteRenderer boardSpriteRenderer;
	/// <summary>
	/// Indexed by the league's integer value, so the three entries cost 1, 2 and 3 gems.
	/// </summary>
	private int[] leaguePrices = { 1, 2, 3 };
	
	void Start () {		
		changeSelector(Constants.LEAGUE_ID.IRON);
		checkLeagueAvailable(Constants.LEAGUE_ID.GOLD);
		checkLeagueAvailable(Constants.LEAGUE_ID.NETHERIUM);

		// Check user wisdom stone
		nbWisdomStone.setTextDirect(Blacksmith.Instance.getSkillGemNumber());
		
		// The gem check reads the value just written to the counter rather than querying
		// Blacksmith again.
		bool userHasGem = nbWisdomStone.getValue() > 0;
		// In free mode, both gem widgets are hidden whatever the player owns.
		if (!Blacksmith.Instance.freeTournament) {
			gemNumberGO.SetActive(userHasGem);
			btBuyGem.SetActive(!userHasGem);
		}else{
			gemNumberGO.SetActive(false);
			btBuyGem.SetActive(false);	
		}
	}

	private void checkLeagueAvailable(Constants.LEAGUE_ID pNewLeague){
        // A locked league gets its collider disabled so it can't be tapped, is dimmed to black at
        // 33% alpha, and shows its lock sprite. The unlocked branch only hides the lock.
        if (Blacksmith.Instance.getLevel() < Constants.LEAGUE_UNLOCK_ID[(int)pNewLeague])
        {
            btLeagues[(int)pNewLeague].GetComponent<BoxCollider2D>().enabled = false;
            btLeagues[(int)pNewLeague].GetComponent<SpriteRenderer>().color = new Color(0, 0, 0, 0.33f);
            btLeagues[(int)pNewLeague].lockedSprite.SetActive(true);
        } else {
			btLeagues[(int)pNewLeague].lockedSprite.SetActive(false);
		}
	}
	
	public void changeSelector(Constants.LEAGUE_ID pNewLeague){
		// Choosing the league that is already current changes nothing.
		if(this.currentLeague != pNewLeague){
			this.currentLeague = pNewLeague;
			int league = (int) this.currentLeague;
			
			selector.transform.setXPosition(btLeagues[league].transform.position.x);
			
			leagueName.text = LanguageManager.Instance.getStringArray("tournament_league[]", league);
			leagueDescription.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("tournament_quotation[]", league), 100, 3);

			// Pick price and change participation option
			if(Blacksmith.Instance.freeTournament) { 
				priceLabel.setTextDirect(0);
				btParticipate.gameObject.SetActive(false);
				btFreeParticipate.gameObject.SetActive(true);
			} else {
				priceLabel.setTextDirect(leaguePrices[league]);
				btFreeParticipate.gameObject.SetActive(false);
				btParticipate.gameObject.SetActive(true);
			}
			
			highscore.text = Blacksmith.Instance.getHighscoreTournament(pNewLeague).ToString();
			// These labels are reset from their localized base on every change before the suffixes
			// below are appended, so the suffixes don't pile up across selections.
			boardSize.text = LanguageManager.Instance.getString("board_size");
			goldMultiplicator.text = LanguageManager.Instance.getString("gold_multiplicator");
			iceBloc.text = LanguageManager.Instance.getString("ice_cubes");

			btShowHighscore.updateDisplay(league);

			// League details are fixed here; for example, GOLD appends "5x5", "x2" and "600 xp"
			// plus the localized "minimum". A league outside these cases keeps the bare labels and
			// the previous xp text.
			switch (pNewLeague) {
				case Constants.LEAGUE_ID.IRON:
					boardSize.text += " 4x5";
					goldMultiplicator.text += " x1";
					iceBloc.text += " " + LanguageManager.Instance.getString("few");
					xpValue.text = "300 xp " + LanguageManager.Instance.getString("minimum");
					break;
				case Constants.LEAGUE_ID.GOLD:
					boardSize.text += " 5x5";
					goldMultiplicator.text += " x2";
					iceBloc.text += " " + LanguageManager.Instance.getString("avarage");
					xpValue.text = "600 xp " + LanguageManager.Instance.getString("minimum");
					break;
				case Constants.LEAGUE_ID.NETHERIUM:
					boardSize.text += " 5x6";
					goldMultiplicator.text += " x3";
					iceBloc.text += " "+ LanguageManager.Instance.getString("many");
					xpValue.text = "1200 xp " + LanguageManager.Instance.getString("minimum");
					break;
			}

			boardSpriteRenderer.sprite = boardSprites[league];
		}
	}
	
	public void validateTournament(){
		// The price comes from the label, so it is 0 in free mode.
		int price = priceLabel.getValue();
		// When the player has too few gems, the else branch starts the buy-gem button's
		// waitAndExecute coroutine instead.
		if(Blacksmith.Instance.getSkillGemNumber() >= price){
			// Passing a negative amount to addSkillGem deducts the price.
			Game.Instance.addSkillGem(-price);
			Game.Instance.displayTournament(currentLeague);
			
			// The Popup component is closed only when Game has a current popup, while closePopup
			// runs either way.
			if(Game.Instance.currentPopup) {
				this.GetComponent<Popup>().close();
			}
			Game.Instance.closePopup();		
		}else{
			// Effet visuel a l'achat de stone
			StartCoroutine(btBuyGem.GetComponent<buttonAddGem>().waitAndExecute());
		}
	}
}
