using UnityEngine;
using System.Collections;
using SimpleJSON;

public class TournamentView : MonoBehaviour {

	public IncrementalText boardValue;
	public TextMesh leagueName;
	public IncrementalText mineralTempValue;
	public IncrementalText weaponTempValue;
	public IncrementalText highscoreValue;
	public TournamentGauge gaugeCombo;
	public TextMesh multiplicatorText;
	public TextMesh multiplicatorMineralText;
	private int comboLevel = 1;
	public TextMesh gaugeValue;
	public Button buttonClearWeapon;
	public IncrementalText heroesBonus;
	private float multiplicator;
	public Npc supportNpc;
	public Transform npcPosition;
	public TournamentMessage tournamentMessage;
	public IncrementalText bonusNpcMessage;
	public bool hasJustLevelUp;
	public GameObject gameView;
	public GameObject selectNpcView;
	public Sprite[] leagueSprites;
	public SpriteRenderer leagueSpriteRenderer;
	public TextMesh gaugeLevel;
	public ParticleSystem npcHappyParticle;
	public SpriteRenderer bonusMineralSprite;
	public SpriteRenderer bonusWeaponSprite;

	void Awake () {
		tournamentMessage.gameObject.SetActive(false);
		gameView.SetActive (false);
		selectNpcView.SetActive (true);
		bonusNpcMessage.setTextDirect (0);
	}

	void Start () {
		// The league enum value is used as an index, so leagueSprites must follow the enum order.
		leagueSpriteRenderer.sprite = leagueSprites [(int) Game.Instance.league];
		// play menu music
		Game.Instance.musicManager.playMenuMusic ();
	}

	public void StartTournament (bool pComeFromNPCSelection) {
		// init Game
		gameView.SetActive (true);
		// Destroy Select NPC View
		if (pComeFromNPCSelection) {
			selectNpcView.GetComponent<TournamentSelectNpcView>().hide();
		}
		else {
			// Without the selection step the view is destroyed instead of being hidden.
			Destroy (selectNpcView.gameObject);
		}
		// init from saved game or start new game
		if(!loadTournamentGameDataFromSave ()){
			StartNewTournament ();
		}
		if (supportNpc.getId () == 15) {
			short npcSatisfaction = supportNpc.getSatisfaction ();
			int npcBonus = supportNpc.TournamentEffectBase;
			// The same bonus*satisfaction percent is added to the mineral share in clearWeapons,
			// shown here as text only.
			multiplicatorMineralText.text = "+ " + (npcBonus * npcSatisfaction) + "%";
			multiplicatorMineralText.color = Color.green;
		} 
	}

	bool loadTournamentGameDataFromSave(){
		JSONNode tournamentData = JSON.Parse(PlayerInfo.Instance.getTournamentData());
		
		// we have a tournament game saved
		if (tournamentData != null) {

			Game.Instance.resumeGame();
			// check league
			if(tournamentData["cLeague"].AsInt < 0){
				return false;
			}
			// set boardValue
			boardValue.setTextDirect(tournamentData["boardValue"].AsInt);	
			// load mineral gun
			// get minerals qty
			int[] tmpMineralQtys = new int[5];
			// The save holds five mineral quantities and three molds, read by index.
			for (int j = 0; j <= 4; j++)
			{
				tmpMineralQtys[j] = tournamentData["mineralsGun"][j].AsInt;
			}

			Game.Instance.board.mineralGun.init(tmpMineralQtys);

			// load molds
			int[] tmpMolds = new int[3];
			for (int w = 0; w < 3; w++)
			{
				tmpMolds[w] = tournamentData["molds"][w].AsInt;
			}
			
			// The plain init runs before the one taking the saved molds.
			Game.Instance.board.slotMolds.init();
			Game.Instance.board.slotMolds.init(tmpMolds);
			
			Game.Instance.league = (Constants.LEAGUE_ID) tournamentData["cLeague"].AsInt;

			mineralTempValue.setTextDirect(tournamentData["mineralValue"].AsInt);
			weaponTempValue.setTextDirect(tournamentData["weaponValue"].AsInt);
			comboLevel = tournamentData["combo"].AsInt;
			initGauge(comboLevel);
			// gauge value
			gaugeCombo.setValue(tournamentData["gaugeValue"].AsInt);
			gaugeValue.text = gaugeCombo.CurrentValue.ToString() + "/" + gaugeCombo.MaxValue.ToString();
			
			if (heroesBonus != null) 
				heroesBonus.setTextDirect(tournamentData["heroesBonus"].AsInt);
			// display NPC
			displayNpc((short)tournamentData["npc"].AsInt);

			iTween.Stop(buttonClearWeapon.gameObject);
			buttonClearWeapon.gameObject.SetActive(false);
			
			highscoreValue.setTextDirect (Blacksmith.Instance.getHighscoreTournament (Game.Instance.league));

			// when we reload the game we reanalyze if the gauge is filled
			checkGaugeFilled ();
			if (supportNpc.getId () == 18) {
				// A reloaded empty gauge means the save was taken right after a level-up.
				if (gaugeCombo.CurrentValue == 0) {
					hasJustLevelUp = true;
				} else {
					hasJustLevelUp = false;
				}
			}

			// play round display with a small delay to initialize all values
			StartCoroutine (displayRound (comboLevel, 0.1f));

			return true;
		}
		
		return false;
	}

	public void StartNewTournament()
	{
		// reset magic slot
		Game.Instance.board.reinitMagicSlot();
		// reset tournament choice for box 
		Blacksmith.Instance.freeTournament = false;

		Game.Instance.resumeGame();

		boardValue.setTextDirect (0);
		mineralTempValue.setTextDirect (0);
		weaponTempValue.setTextDirect (0);
		initGauge (comboLevel);
		iTween.Stop (buttonClearWeapon.gameObject);
		buttonClearWeapon.gameObject.SetActive (false);
		
		highscoreValue.setTextDirect (Blacksmith.Instance.getHighscoreTournament (Game.Instance.league));

		Game.Instance.board.slotMolds.gameObject.SetActive(true);
		// re init mineral gun
		Game.Instance.board.mineralGun.init();
		// re init molds
		Game.Instance.board.slotMolds.init();

		// display NPC
		if (supportNpc == null) {
			displayNpc (1); // ID 1 = Bibendum
		}
		if (supportNpc.getId () == 18) {
			hasJustLevelUp= true;
		}
		supportNpc.playAnim ("good");

		if (heroesBonus != null)
			heroesBonus.setTextDirect (0);

		// play round display with a small delay to initialize all values
		StartCoroutine (displayRound (1, 0.1f));
	}

	// displayNPC
	public void displayNpc(short pIndex)
	{
		// destroy loaded NPC
		if (supportNpc != null) {
			Destroy (supportNpc.gameObject);
		}
		// spawn NPC 
		supportNpc = Instantiate (Game.Instance.session.npcPrefabs [pIndex]);
		supportNpc.initForTournament (pIndex);
		supportNpc.transform.parent = transform; // child of the table
		supportNpc.transform.position = npcPosition.position;

		iTween.MoveFrom (supportNpc.gameObject, iTween.Hash("x", 10, "time", 0.5f));
	}

	// NPC 
	public void createWeapon(Weapon pWeapon){
		// npc createWeapon

		int bonusGauge = 0;
		// Integer division drops the remainder, so quality 8 adds 2 gauge points and quality 2
		// adds none.
		bonusGauge = pWeapon.getQuality()/3;

		// npc gauge bonus
		Game.Instance.displayAddLvlToGauge(bonusGauge, pWeapon.transform.position, gaugeCombo.transform.position);
		// add weapon value 
		weaponTempValue.setText(weaponTempValue.getValue() + pWeapon.getPrice());

		// add gauge value
		addGaugeValue(bonusGauge);
		// get npc satisfaction and effect
		short npcSatisfaction = supportNpc.getSatisfaction();
		int npcBonus = supportNpc.TournamentEffectBase;
		
		switch(supportNpc.getId())
		{
		case 3: // Gavelier
			if(pWeapon.GetComponent<Mace>() != null)
			{
				addNpcGold(npcBonus * npcSatisfaction);
			}
			break;
			
		case 4: // DevisLePelle
			if(pWeapon.GetComponent<Shovel>() != null && pWeapon.getMagic() > 0 && pWeapon.getGem() > 0)
			{
				// The float casts keep the percentage from being cut to zero before it multiplies
				// the price. Bonus 5 and satisfaction 3 give 15%, so a price of 200 yields 30
				// gold.
				addNpcGold( (int) ((float)npcBonus * (float)npcSatisfaction / 100 * pWeapon.getPrice()) );
			}
			break;
			
		case 5: // J'suisTaBaguette
			if(pWeapon.GetComponent<Stick>() != null && pWeapon.getMagic() > 0)
			{
				addNpcGold( (int) ((float)npcBonus * (float)npcSatisfaction / 100 * pWeapon.getPrice()) );
			}
			break;
			
		case 8: // LeCalcaire
			if(pWeapon.getNature() >= 4)
			{
				addNpcGold(npcBonus * npcSatisfaction);
			}
			break;
		
		case 9: // LanceEtPlante
			if(pWeapon.GetComponent<Spear>() != null && pWeapon.getGem() > 0)
			{
            	addNpcGold( (int) ((float)npcBonus * (float)npcSatisfaction / 100 * pWeapon.getPrice()) );
			}
			break;
			
		case 10: // GraphitePote
			// Only magic above 5 counts. Magic 7 pays the base bonus twice, and magic 5 or less
			// pays nothing.
			int numberOfRare = pWeapon.getMagic() - 5;
			if(numberOfRare > 0) 
			{
				addNpcGold(npcBonus * npcSatisfaction * numberOfRare);
			}
			break;
			
		case 11: // PatteEnPatate
			if(pWeapon.getNature() >= 3)
			{
				addNpcGold(npcBonus * npcSatisfaction);
			}
			break;

		case 14: // SharknParkour
			if(pWeapon.GetComponent<Claw>() != null) 
			{
				addNpcGauge(npcBonus * npcSatisfaction);
			}
			break;

		case 17: // Phobobo
			if(pWeapon.getMagic() > 0 && pWeapon.getMagicType() == 1) 
			{
				addNpcGauge(npcBonus * npcSatisfaction);
			}
			break;

		case 7: // NoXerosion
			if(pWeapon.getMagic() > 0 && pWeapon.getMagicType() == 1) 
			{
				addNpcGold(npcBonus * npcSatisfaction);
			}
			break;

		case 18: // LucBerzOnLAvait
			if(hasJustLevelUp == true){
				addNpcGold( (int)((float)npcBonus * (float)npcSatisfaction / 100 * pWeapon.getPrice()));
			}
			break;

		case 20: // XLargo
			// Only gems above 3 count. With 5 gems the base bonus is paid twice.
			int nbGemPart = pWeapon.getGem() - 3;
			if(nbGemPart > 0){
				addNpcGold(npcBonus * npcSatisfaction * nbGemPart);
			}
			break;

		case 21: // CosinusIllusione
			if(pWeapon.getNaturePart1() >= 5 || pWeapon.getNaturePart2() >= 5 || pWeapon.getNaturePart3() >= 5){
				addNpcGold(npcBonus * npcSatisfaction);
			}
			break;
	}
}

	// npc or booster gold bonus
	void addNpcGold(int pValue){
		if (heroesBonus != null) {
			heroesBonus.setText (heroesBonus.getValue () + pValue);
		}
		supportNpc.playAnim ("good");
		npcHappyParticle.Play();
		Game.Instance.playSound (SoundManager.SOUND_ID.WEAPON_LEGENDARY);
		// heroesBonus is updated at once, but the board gold arrives only after the 2 second
		// delay, when the message flies to the board.
		StartCoroutine (waitAndAddGold(2, pValue));
		displayBonusNpcMessage (pValue, supportNpc.transform.position, boardValue.transform.position);
	}

	IEnumerator waitAndAddGold(float delay, int pGold) {
		yield return new WaitForSeconds(delay);
		addGold (pGold);
	}

	IEnumerator waitAndAddGauge(float delay, int pValue) {
		yield return new WaitForSeconds(delay);
		addGaugeValue(pValue);
		checkGaugeFilled ();
	}
	
	// npc gauge bonus
	void addNpcGauge(int pValue){
		supportNpc.playAnim ("good");
		npcHappyParticle.Play();
		Game.Instance.playSound (SoundManager.SOUND_ID.WEAPON_LEGENDARY);
		// The gauge gain is delayed like gold, and filling is checked afterwards because this path
		// skips the normal check.
		StartCoroutine (waitAndAddGauge(2, pValue));
		displayBonusNpcMessage (pValue, supportNpc.transform.position, gaugeCombo.transform.position);
	}

	// add gauge value
	public void addGaugeValue(int pValue){
		gaugeCombo.addValue (pValue);
		gaugeValue.text = gaugeCombo.CurrentValue.ToString() + "/" + gaugeCombo.MaxValue.ToString();
	}

	// is npc booster
	public bool isBoxBooster(){
		short npcSatisfaction = supportNpc.getSatisfaction();
		int npcBonus = supportNpc.TournamentEffectBase;
		//random test
		if(supportNpc.getId() == 2 || supportNpc.getId() == 13 || supportNpc.getId() == 16) {
			// Satisfaction times bonus is the chance in percent. A product of 100 or more always
			// triggers, and 0 never does.
			if (Random.Range (0, 100) < npcSatisfaction * npcBonus) {
				return true;
			}
		}
		return false;
	}

	// displayPlus NPC MSG
	public void displayBonusNpcMessage(int pScoreToAdd, Vector3 pPosition, Vector3 pEndPosition) {
		// add the value still displayed
		if(bonusNpcMessage.transform.position != pEndPosition) {
			// If the previous message has not yet reached its target, its shown value is carried
			// into the new one so no bonus disappears from view.
			pScoreToAdd = pScoreToAdd + bonusNpcMessage.getValue();
		}
		iTween.Stop (bonusNpcMessage.gameObject);
		// set message
		bonusNpcMessage.transform.localScale = new Vector3 (0.1f, 0.1f, 0.1f);
		bonusNpcMessage.transform.position = new Vector3 (pPosition.x, pPosition.y+1, pPosition.z);
		bonusNpcMessage.displayPlus = true;
		bonusNpcMessage.setTextDirect (pScoreToAdd);
		// iTween ease fade out the all
		iTween.FadeTo(bonusNpcMessage.gameObject, iTween.Hash("amount", 1.0f, "time", 0.1f));
		iTween.MoveAdd(bonusNpcMessage.gameObject, iTween.Hash("y", 1.0f, "time", 2.0f));
		// The message rises for 2 seconds, moves to the target at 2.0 s, and fades out from 2.5 to
		// 3.0 s.
		iTween.MoveTo(bonusNpcMessage.gameObject, iTween.Hash("position", pEndPosition, "time", 0.5f, "delay", 2.0f));
		iTween.FadeTo(bonusNpcMessage.gameObject, iTween.Hash("amount", 0.0f, "time", 0.5f, "delay", 2.5f));
	}

	// NPC For box Boosters 2nd step
	public bool createBooster(Slot pSlot) {

		// element popup
		Element item = null;
		short npcSatisfaction = supportNpc.getSatisfaction();
		switch(supportNpc.getId())
		{
		case 2: // Dagolorjon
			item = Camera.main.GetComponent<ItemManager>().getNewItem(32);
			break;
			
		case 13: // Fougouasse
			item = Camera.main.GetComponent<ItemManager>().getNewItem(30);
			break;
			
		case 16: // BlackArtMalkover
			item = Camera.main.GetComponent<ItemManager>().getNewItem(33);
			break;

		case 6: // MrCool
			item = Camera.main.GetComponent<ItemManager>().getNewItem(101);
			break;

		default:
			return false;
		}

		if (item != null) {
			item.transform.parent = this.transform;
			item.transform.position = new Vector3(	pSlot.transform.position.x, pSlot.transform.position.y, -1);
			item.transform.localScale = new Vector3(1, 1, 1);
			
			// if it's booster
			if(item.GetComponent<Booster>()) 
			{
				item.GetComponent<Booster>().use();
			}
			else 
			{
				// gold
				addGold(200);
				// cooked the sausage
				item.GetComponent<Sausage>().cookDirect();
				iTween.ScaleTo(item.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.5f, "delay", 2.5f));
				iTween.RotateAdd(item.gameObject, iTween.Hash("y", 360, "time", 0.5f, 
				                                              "easeType", "easeOutBack", "delay", 2.0f));
				iTween.MoveAdd(item.gameObject, iTween.Hash("y", 0.5f, "time", 0.5f, "delay", 2.0f));
				Game.Instance.displayTextMessage(LanguageManager.Instance.getString("frozzen_sausage"));
			}
			
			// destroy element after animate
			Destroy(item.gameObject, 4);
			return true;
		}
		return false;
	}

	public void createCombo(int pNbCombo) {
		// A single combo pays nothing. Payouts start at two combos and scale with their count.
		if (supportNpc.getId() == 19 && pNbCombo > 1) {
			short npcSatisfaction = supportNpc.getSatisfaction();
			int npcBonus = supportNpc.TournamentEffectBase;
			addNpcGold(npcSatisfaction * npcBonus * pNbCombo);
		}
	}

	// check if gauge is filled
	public bool checkGaugeFilled(){
		// false for Luc et Berz
		hasJustLevelUp = false;
		// play animate weapons button
		if(gaugeCombo.CurrentValue >= gaugeCombo.MaxValue) {
			// clear weapons button
			buttonClearWeapon.gameObject.SetActive(true);
			// The spin starts after 4 seconds and loops until clearWeapons stops it.
			iTween.RotateAdd(buttonClearWeapon.gameObject, iTween.Hash("y", 360, "time", 0.75f, "delay", 4.0f, 
			                                                      "loopType", "loop", "easeType", "easeOutBack"));
			iTween.ScaleFrom(buttonClearWeapon.gameObject, iTween.Hash("x", 0, "y", 0, "time", 0.3f, "easeType", "easeOutBack"));
			// play music bonus
			Game.Instance.musicManager.pauseMusic();
			Game.Instance.playSound(SoundManager.SOUND_ID.LEGENDARY_MESSAGE);
			return true;
		}
		return false;
	}

	// clear weapons on Board
	// ATTENTION !! For script execution order we leaved npc affects before deleteAllWeaponSimulateOnboard
	public void clearWeapons() {
		// game is paused
		Game.Instance.playSound(SoundManager.SOUND_ID.LEVEL_COMPLETE);
		// The game stays paused through the clear and the round banner.
		Game.Instance.pauseGame();
		// animate clear weapons button
		iTween.Stop(buttonClearWeapon.gameObject);
		buttonClearWeapon.gameObject.SetActive(false);

		// get npc satisfaction and effect after clear weapons
		short npcSatisfaction = supportNpc.getSatisfaction();
		int npcBonus = supportNpc.TournamentEffectBase;

		//JE SUIS BIBENDUM NPC
		if (supportNpc.getId () == 12) 
		{
			// Gold is counted per box still on the board, before the weapons are removed.
			int nbBoxPresent = Game.Instance.board.nbBoxOnBoard();
			
			addNpcGold(nbBoxPresent * npcBonus * npcSatisfaction);
		}

		// delete all slot
		Game.Instance.board.deleteAllWeaponOnBoardAndGetPrice(comboLevel);
		// * multiplicator
		addGold( (int)(weaponTempValue.getValue() * multiplicator) );
		// clean weaponTemp
		weaponTempValue.setText(0);
		
		// 10 % of all minerai
		float bonusMineral = 0.1f;
		// JACQUES UN SCROOGE NPC
		if (supportNpc.getId() == 15)
		{
			npcHappyParticle.Play();
			supportNpc.playAnim ("good");
			// The mineral share starts at 10% and rises by bonus*satisfaction percent. Bonus 5 and
			// satisfaction 3 give 0.1 + 0.15 = 0.25.
			bonusMineral += ((float)npcBonus * npcSatisfaction / 100);
		}
		
		//add gold
		addGold( (int)(mineralTempValue.getValue() * bonusMineral) );
		// update comboLevel
		comboLevel++;
		initGauge(comboLevel);
		// Set after initGauge, so the next weapon built in the new round gets the case 18 bonus
		// until checkGaugeFilled clears it.
		hasJustLevelUp = true;

		// unmask bonus boards
		bonusMineralSprite.color = Color.white;
		bonusWeaponSprite.color = Color.white;
		
		// display msg weapon clear
		Game.Instance.displayTextMessage(LanguageManager.Instance.getString("clear_weapons"));
		// display nex round with effect
		StartCoroutine (displayRound (comboLevel, 1.5f));
		// after round we reanalyze the board to have right weapons effects
		Game.Instance.board.reinitMagicSlot ();
	}

	IEnumerator displayRound (int pRound, float pTime){
		yield return new WaitForSeconds (pTime);

		//display new round
		tournamentMessage.gameObject.SetActive(true);
		tournamentMessage.displayRound(pRound, multiplicator);

		// mask bonus boards
		bonusMineralSprite.color = new Color (0.0f, 0.0f, 0.0f, 0.40f);
		bonusWeaponSprite.color = new Color (0.0f, 0.0f, 0.0f, 0.40f);

		// play music
		Game.Instance.musicManager.playBossMusic();
		Game.Instance.musicManager.resumeMusic ();
	}

	void initGauge(int pComboLevel) {
		// level need * 50 points en gauge
		int levelNeed = 0;
		switch(pComboLevel) {
		case 1: //turtoriel
			levelNeed = 25;
			break;
		default:
			// Level 1 needs 25 points. Every later level needs (level-1)*50, so level 2 needs 50
			// and level 4 needs 150.
			levelNeed = (pComboLevel-1)*50;
			break;
		}
		// The gauge always restarts at 0 for the new level. A reload sets the saved value
		// afterwards.
		gaugeCombo.init (0, levelNeed);
		// 10 % more per combo
		float multiMore = 0.10f;
		// update multiplicator
		multiplicator = 1 + ((pComboLevel-1)*multiMore);
		multiplicatorText.text = multiplicator.ToString();
		
		// display number values and combo level
		gaugeValue.text = gaugeCombo.CurrentValue.ToString() + "/" + gaugeCombo.MaxValue.ToString();
		
		gaugeLevel.text = LanguageManager.Instance.getString("quality") + " " + comboLevel.ToString();
	}

	// update boardValue
	public void updateMineralGoldM(int pValue) {
		mineralTempValue.setText(pValue);
	}
	// add gold
	public void addGold(int pValue){
		boardValue.setText(boardValue.getValue() + pValue);
	}
	public void makeGameOver() {
		supportNpc.playAnim ("bad");
		// Remaining weapon and mineral values are added in full, without multiplier or share,
		// before the score is stored.
		addGold(weaponTempValue.getValue());
		weaponTempValue.setText(0);
		addGold(mineralTempValue.getValue());
		mineralTempValue.setText(0);
		//Save the score so we can use it after our game is over
		Game.Instance.tournamentScore = boardValue.getValue();

		tournamentMessage.gameObject.SetActive(true);
		tournamentMessage.displayGameOver();
	}

	public float Multiplicator { get { return multiplicator; } }
	public int ComboLevel { get { return comboLevel; } }
}
