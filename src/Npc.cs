/*
 * Runs one customer at the forge. The first init overload reads the NPC's stored satisfaction and
 * name, then builds a bubble. The bubble shows the wanted weapon, or the sausage count for the
 * sausage boss, or a stat for an adventurer; init then leaves the object inactive. Each turn the
 * session calls decrementTurn, places the NPC with moveTo or moveGodTo, and calls acceptWeapon
 * when a weapon is dropped on it. A sale runs sellWeapon for score, gold and satisfaction, then
 * leave. Satisfaction is clamped to 0..10 here, and each change goes through addSatisfaction to
 * Blacksmith.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class Npc : MonoBehaviour {
	public bool isHero;
	public bool isBoss;
	public bool isAdventurer;

	private short id;
	/// <summary>
	/// Remaining waiting turns. The value -1 means no countdown, and decrementTurn does nothing
	/// while this is zero or below.
	/// </summary>
	private short nbTurn = -1;
   	private string name;
	private bool isMoving;
	private bool hasLeft;
    private bool hasAcceptedWeapon;
    private bool isDisplayingBigBubble;

	protected Animator animator;

	private NpcWantedWeapon npcWantedWeapon;

	private BubbleWeapon bubbleWeapon;
	private short bubbleWeaponDisplayedIndex;
	/// <summary>
	/// Index of the stat an adventurer asked for. It stays -1 for every other NPC.
	/// </summary>
	private short adventurerStat = -1;
    private short difficultyModifier;

	private Game game;
	private short satisfaction;

	private Vector3 positionInBoard;
	private Vector3 scaleInBoard;

	private float targetXPosition;

	private int tournamentEffectBase;

	void Awake() {
		this.animator = GetComponent<Animator> ();
		this.game = Camera.main.GetComponent<Game> ();
		this.targetXPosition = transform.position.x;
	}

	// Use this for initialization
	void Start () {
	}

	public void setId(short pId) {
		this.id = pId;
	}

	public short getId() {
		return this.id;	
	}

	public short getSatisfaction() {
		return this.satisfaction;
	}
	
	/// <summary>
	/// Tournament-only setup with no bubble. The effect base comes from column 14 of the hero data
	/// and falls back to 1 when that value does not parse as an integer.
	/// </summary>
	public void initForTournament(short pId) {
		this.id = pId;
		this.satisfaction = (short)Blacksmith.Instance.getNbNpcSatisfied(this.id);
		this.name = LanguageManager.Instance.getStringArray ("heros_names[]", this.id);
		try {
			this.tournamentEffectBase = Int32.Parse(HerosDataBase.Instance.getHerosDataValueFromIndex(id, 14));
		} catch (Exception) {
			this.tournamentEffectBase = 1;
		}
	}
	
	public int TournamentEffectBase {
		get{ return this.tournamentEffectBase;}
	}

	/// <summary>
	/// Whichever branch runs, the object ends up deactivated, so the caller has to activate it
	/// before it is seen.
	/// </summary>
	public void init(short pId, short pDifficulty, NpcWantedWeapon wantedWeapon, short pWeaponAdventurerStat) {
		this.id = pId;
        this.difficultyModifier = pDifficulty;
		this.name = LanguageManager.Instance.getStringArray ("heros_names[]", this.id);
		this.satisfaction = (short)Blacksmith.Instance.getNbNpcSatisfied(this.id);
       
		if (!game.session.hasDoneTuto () && this.id == 19) { //this hero stands at the gate during the tutorial
			// Turning the collider off makes the gate hero unclickable, and no bubble is built for
			// him.
			this.GetComponent<BoxCollider2D> ().enabled = false;
		}
        else if (isHero && !game.isDuringRecap()) {
			// The sausage boss asks for cooked sausages with a quantity instead of a weapon. The
			// quantity is only taken from the session when the bubble holds none yet, and the "-1"
			// turn text marks no countdown.
			if (isBoss && id == (int)Constants.NPC_ID.BOSS_SAUSAGE) {
				this.bubbleWeapon = Instantiate (game.bubbleWeaponPrefab);
				bubbleWeapon.init (game.board.sausagePrefab.GetComponent<Sausage> ().cookedSprite);
				this.bubbleWeapon.transform.parent = transform;
				this.bubbleWeapon.transform.localPosition = new Vector3 (0, 0.2f, 0);
				this.bubbleWeapon.turnValue.text = "-1";
				
				if(bubbleWeapon.getQte() <= 0) {
					this.bubbleWeapon.setQte(game.session.getNbSaussagesForHobbit());
				}
				this.bubbleWeapon.setDisplay (true);
			} else if (wantedWeapon != null && wantedWeapon.nature > 0) {
				NpcWantedWeapon newWantedWeapon = wantedWeapon;
				
				this.npcWantedWeapon = newWantedWeapon;

				this.bubbleWeapon = Instantiate (game.bubbleWeaponPrefab);
				bubbleWeapon.init (newWantedWeapon);
				this.bubbleWeapon.transform.parent = this.transform;
				this.bubbleWeapon.transform.localPosition = new Vector3 (0, 0.2f, 0);

				// Ordinary heroes wait a number of turns that depends on the wanted nature. With
				// the waiting booster they get half again, e.g. 40 becomes 60. addTurn also plays
				// the "good" animation.
				if (!isBoss) {
					this.nbTurn = Blacksmith.Instance.getNumberOfWaitingHeroTurn (wantedWeapon.nature);  
					if(Blacksmith.Instance.isBoosterWaitingUp()){
						this.addTurn( (short) (0.5f * this.nbTurn));
					}
					this.bubbleWeapon.updateTurn(nbTurn);
				} else {
					this.bubbleWeapon.turnValue.text = "-1";
				}
				this.bubbleWeapon.setDisplay (true);
			} else {
				// A hero with no wanted weapon of positive nature, other than the sausage boss,
				// leaves at once and counts as happy.
				leave();
			}
		} else if (isAdventurer && !game.isDuringRecap()) {
            // Adventurers ask for one stat, shown with quantity 1 and no countdown.
            this.GetComponent<Adventurer>().setWantedWeaponStat(pWeaponAdventurerStat);
			this.bubbleWeapon = Instantiate (game.bubbleWeaponPrefab);
			bubbleWeapon.init (this.GetComponent<Adventurer> ().getCaracSprite (pWeaponAdventurerStat));
			this.bubbleWeapon.transform.parent = this.transform;
			this.bubbleWeapon.transform.localPosition = new Vector3 (0, 0.2f, 0);
			
			this.bubbleWeapon.qteValue.text = "1";
			this.bubbleWeapon.turnValue.text = "-1";
			this.bubbleWeapon.setDisplay (true);
			this.adventurerStat = pWeaponAdventurerStat;
		}
		
		gameObject.SetActive (false);
	}

	/// <summary>
	/// Random.Range's int upper bound is exclusive, so the adventurer asks for stat 0, 1 or 2. Ids
	/// above 1 get a generated order. Ids 0 and 1 get none, so as heroes they leave at once in the
	/// main init unless they are the sausage boss.
	/// </summary>
	public void init(short pId, short pDifficulty) {
		this.id = pId;
        this.difficultyModifier = pDifficulty;
		if (this.id == (int)Constants.NPC_ID.ADVENTURER) {//Hermit has no special weapon asked
			this.init (pId, pDifficulty, null, (short) UnityEngine.Random.Range(0, 3));
		} else if(this.id > 1){//do not count Hobbit
			this.init (pId, pDifficulty, this.createWatendWeapon (), 0);
		} else {
			this.init (pId, pDifficulty, null, 0);
		}
	}

	public bool decrementTurn() {
		return decrementTurn (1);
	}

	/// <summary>
	/// Only heroes with positive turns count down. An ordinary hero reaching zero or below plays
	/// "bad", hides the bubble, is marked as gone and returns true. Bosses never leave this way,
	/// and once at zero later calls change nothing.
	/// </summary>
	public bool decrementTurn(short pNbTurn) {
		if (isHero && this.nbTurn > 0) {
			this.nbTurn-=pNbTurn;
			if(this.bubbleWeapon != null) {
				this.bubbleWeapon.updateTurn(this.nbTurn);
			}
			
			if (this.nbTurn <= 0 && !this.isBoss) {
				this.playAnim ("bad");
				this.hideBubbleWeapon();
				this.hasLeft = true;
				return true;
			}
			else if(this.id == (int)Constants.NPC_ID.BOSS_DRAGON && Mathf.Abs(this.nbTurn % 20) == 2) {
				//Dragons fire
				this.playAnim("attack");
				// The exclusive upper bound makes any column from 0 to count minus 1 possible.
				short colToBurn = (short) UnityEngine.Random.Range(0, game.board.getColumnNumber());
				this.GetComponent<BossDragon>().spitsFire(this.game.board.getSlot(colToBurn).transform.position.x + 0.5f);
				this.StartCoroutine(this.waitAndBurnAllSlotsWithSomething(colToBurn));
				this.game.playSound(SoundManager.SOUND_ID.DRAGON_FIRE);
			}
		}
		return false;
	}

	private IEnumerator waitAndBurnAllSlotsWithSomething(short pColumn) {
		yield return new WaitForSeconds(0.5f);
		this.game.board.burnOneColumn(pColumn);
	}

	public short getNbTurn() {
		return nbTurn;
	}

	/// <summary>
	/// The bubble is not refreshed here; init calls updateTurn afterwards.
	/// </summary>
	public void addTurn(short pTurnToAdd) {
		this.nbTurn+=pTurnToAdd;
		this.playAnim("good");
	}
	
	/// <summary>
	/// Without a bubble the new value is dropped, not just left undisplayed.
	/// </summary>
	public void setNbTurn(short pTurn) {
		if (this.bubbleWeapon != null) {
			this.nbTurn = pTurn;
			this.bubbleWeapon.updateTurn (this.nbTurn);
		}
	}

	public bool hasLeftFromSession() {
		return hasLeft;
	}

	public void hideBubbleWeapon() {
		if (this.bubbleWeapon != null) {
			this.bubbleWeapon.transform.setDisplay(false);
		}
	}
	
	public void displayBubbleWeapon(bool pDisplay) {
		if (this.bubbleWeapon != null) {
			this.bubbleWeapon.setDisplay(pDisplay);
		}
	}

	/// <summary>
	/// Needs a data row for this id. The weapon is picked at random among the non-blank weapon
	/// names from the SWORD to the AXE column, or is 0 if there are none.
	/// </summary>
	private NpcWantedWeapon createWatendWeapon() {
		string[] herosCarac;
		HerosDataBase.Instance.herosCarac.TryGetValue (this.id.ToString (), out herosCarac);
		
		List<int> weaponAvailable = new List<int> ();
		for (int i = (int)HerosDataBase.HERO_CARAC.SWORD; i < (int)HerosDataBase.HERO_CARAC.AXE + 1; i++) {
			if (herosCarac [i] != null && herosCarac [i] != string.Empty && herosCarac[i] != " ") {
				weaponAvailable.Add(Constants.GET_WEAPON_ID_FROM_NAME(herosCarac [i]));
			}
		}
		
		short chosenWeapon = 0;
		if (weaponAvailable.Count > 0) {
			chosenWeapon = (short)weaponAvailable [UnityEngine.Random.Range (0, weaponAvailable.Count)];
		}
		
		int sessionId = Camera.main.GetComponent<Game> ().session.getId ();
		short wantedNatureMax = (short) Constants.GET_NATURE_ID_FROM_NAME(herosCarac [(int)HerosDataBase.HERO_CARAC.NATURE]);
		// From session 50, the nature cap of a non-boss rises by one unless it is already
		// DMG_SKULL.
		if (sessionId >= 50 && wantedNatureMax < (short)Constants.NATURE.DMG_SKULL && !this.isBoss) {
			wantedNatureMax++;
		}
		// Nature is random in 1..min(cap, session id), e.g. a cap of 4 at session 2 gives 1 or 2.
		// Bosses are later set to the cap itself.
		int maxDifficulty = Mathf.Min ((int)wantedNatureMax, sessionId);
		short wantedNature = (short)UnityEngine.Random.Range (1, maxDifficulty + 1);
		int maxMagic = int.Parse(herosCarac [(int)HerosDataBase.HERO_CARAC.MAGIC]);
		int maxMagicMultiplier = int.Parse(herosCarac [(int)HerosDataBase.HERO_CARAC.MULTIPLIER]);
		// Non-bosses, and bosses after session 50, get raised caps. The multiplicator is (session
		// - 50) / 5 + 1 in integer division, so session 60 gives 3, adding 6 to magic (at most
		// 100) and 3 to the multiplier (at most 30). Session 10 gives -7. A cap of 0 stays 0.
		if(!this.isBoss || sessionId > 50){
			//Difficulty with session
			int multiplicator =(sessionId - 50) / 5 + 1;
			if(maxMagic > 0){
				maxMagic += (short)(multiplicator * 2);
				if(maxMagic > 100){
					maxMagic = 100;
				}
			}
			if(maxMagicMultiplier > 0){
				maxMagicMultiplier += (short)(multiplicator);
				if(maxMagicMultiplier > 30){
					maxMagicMultiplier = 30;
				}
			}
		}
		// Both values are drawn below min(cap + 1, session id), which bounds early sessions
		// whatever the data says.
		short wantedMagic = (short)UnityEngine.Random.Range (0, Mathf.Min(maxMagic + 1, sessionId));
		short wantedGems = (short)UnityEngine.Random.Range (0, Mathf.Min(maxMagicMultiplier + 1, sessionId));
		
		if (isBoss) {
			wantedNature = wantedNatureMax;
		}
		
		return new NpcWantedWeapon(chosenWeapon, wantedNature, wantedMagic, wantedGems);
	}

	void OnMouseUpAsButton() { 
		// In a tournament, a tap shows the hero's effect; the text arrays are indexed from id - 2,
		// and "@" becomes base times satisfaction, e.g. 2 × 4 gives "8". Otherwise a tap toggles
		// the wanted-weapon popup until a weapon has been accepted.
		if (this.game.tournamentActive && this.game.currentPopup == null) {
			string tournamentEffectDesc = LanguageManager.Instance.getStringArray ("tournament_npc_effect_desc[]", this.id - 2);
			int bonusPoints = this.TournamentEffectBase;
			int bonusPointsTotal = bonusPoints * this.satisfaction;
			string tournamentEffectValue = LanguageManager.Instance.getStringArray ("tournament_npc_effect_value[]", this.id - 2);
			tournamentEffectValue = tournamentEffectValue.Replace("@", bonusPointsTotal.ToString());
			tournamentEffectDesc += "\n\n" + LanguageManager.Instance.getString("effect_power") + "\n" + tournamentEffectValue;
			this.game.displayPopupTutoEvent(this.getName(), tournamentEffectDesc, null);
		} else {
			if (!hasAcceptedWeapon) {
				if(game.session.hasDoneTuto() || this.id != 19){ //this hero stands at the gate during the tutorial, don't click on him
					if (game.isDiplayingMyWeaponPopup (this)) {
						game.hideBubbleWeaponPopup (this);
					} else if (!game.isDiplayingPopup ()) {
						game.displayBubbleWeaponPopup (this, npcWantedWeapon);
					}
				}
			}
		}
	}

	public bool moveTo(float pXPosition, bool pMustDestroy) {
		return moveTo(pXPosition, 0, pMustDestroy);
	}

	/// <summary>
	/// Returns false without moving when already at x. The move takes 1 s after the delay, but the
	/// follow-up runs at pDelay + 0.1 s. The follow-up only starts while the object is active,
	/// since Unity cannot run a coroutine on an inactive object.
	/// </summary>
	public bool moveTo(float pXPosition, float pDelay, bool pMustDestroy) {
		isMoving = false;
		if (pXPosition != this.transform.position.x) {
			iTween.MoveTo (gameObject, iTween.Hash ("x", pXPosition, "time", 1f, "delay", pDelay));
			if(this.gameObject.activeSelf){
				this.StartCoroutine(waitAndUpdatePosition(pDelay + 0.1f, pMustDestroy));
			}
			return true;
		}
		return false;
	}

	private IEnumerator waitAndUpdatePosition(float pDelay, bool pMustDestroy) {
		yield return new WaitForSeconds (pDelay);
		if (pMustDestroy) {
			game.session.destroyDisplayedNpc (this);
		} 
		game.session.updateNpcsPosition ();
	}

	/// <summary>
	/// Guarded by isMoving, which only stopMoving clears; iTween calls stopMoving by name when the
	/// fade ends. The NPC jumps almost instantly, then fades in from transparent over 2 s.
	/// </summary>
	public bool moveGodTo(float pXPosition, float pDelay) {
		if (!isMoving) {
			if (Mathf.Abs (pXPosition - this.transform.position.x) > 0.01f) {
				isMoving = true;
                iTween.MoveTo(gameObject, iTween.Hash("x", pXPosition, "time", 0.01f, "delay", pDelay));
                iTween.FadeFrom(gameObject, iTween.Hash("a", 0, "time", 2f, "delay", pDelay, "onComplete", "stopMoving"));
				return true;
			}
		}
		return false;
	}

	/// <summary>
	/// The fade-out lasts 1.5 s after the delay, but the destroy request fires after pDelay alone,
	/// before the fade ends.
	/// </summary>
	public bool leaveGod(float pXPosition, float pDelay) {
		if (!isMoving) {
			if (Mathf.Abs (pXPosition - this.transform.position.x) > 0.01f) {
				isMoving = true;
				iTween.FadeTo (gameObject, iTween.Hash ("a", 0f, "time", 1.5f, "delay", pDelay, "onComplete", "stopMoving"));
				StartCoroutine (waitAndUpdatePosition (pDelay, true));
				return true;
			}
		}
		return false;
	}

	public void leave() {
		leave (true);
	}

	/// <summary>
	/// In the hero and adventurer tutorial states, a leave advances the tutorial; in the boss
	/// states it ends the tutorial. An unhappy leave cuts satisfaction, and a happy boss gains one
	/// point.
	/// </summary>
	public void leave(bool pIsHappy) {
		if (this.bubbleWeapon != null) {
			this.bubbleWeapon.transform.setDisplay(false);
		}
		Session session = game.session;
		session.leaveNpc(this, pIsHappy);
		if (!session.hasDoneTuto ()) {
			if (session.getCurrentTutoState () == Constants.TUTO_STATE.HERO_1 || 
				session.getCurrentTutoState () == Constants.TUTO_STATE.HERO_2 || 
				session.getCurrentTutoState () == Constants.TUTO_STATE.ADVENTURER_1) {
				
				session.updateAndCheckTuto();
				
			} else if(session.getCurrentTutoState () == Constants.TUTO_STATE.BOSS_1
				 || session.getCurrentTutoState () == Constants.TUTO_STATE.BOSS_2) {
				session.setCurrentTutoState(Constants.TUTO_STATE.TUTO_DONE);
				session.checkAndDisplayTuto();
			}
		}
		if (!pIsHappy) {
			badSatisfaction();
			game.playSound(SoundManager.SOUND_ID.NPC_LEAVE_BAD);
			displayDynamicTextBubbleMessage (LanguageManager.Instance.getString ("message_leave_bad"));
		} else if (isBoss) {
			addSatisfaction (1);
		}
	}
	public short getDifficultyModifier() {
		return this.difficultyModifier;
	}
	public void setDifficultyModifier(short pDiff) {
		this.difficultyModifier = pDiff;
	}

	/// <summary>
	/// Reached through the iTween onComplete of moveGodTo and leaveGod.
	/// </summary>
	public void stopMoving() {
		this.isMoving = false;
		this.game.bubbleManager.displayAllLittleBubbles (true);
		game.session.updateNpcsPosition ();
	}

	/// <summary>
	/// The order is cleared before leaving, so a later hero acceptWeapon call returns false.
	/// </summary>
	private void validWeapon(NpcWantedWeapon pWeapon) {
		npcWantedWeapon = null;
		playAnim ("good");
		leave ();
	}

	/// <summary>
	/// Tints the root and its direct children, skipping any child that carries a BubbleWeapon.
	/// </summary>
	public void colorAllSprites(Color pColor) {
		if(GetComponent<SpriteRenderer>() != null) { GetComponent<SpriteRenderer>().color = pColor; }
		foreach(Transform child in transform) {
			if(child.GetComponent<SpriteRenderer> () != null && child.GetComponent<BubbleWeapon>() == null) { child.GetComponent<SpriteRenderer> ().color = pColor; }
		}
	}


	/// <summary>
	/// Uses integer arithmetic. A difficulty of 37 gives 370 / 100 = 3, and satisfaction 4 gives 5
	/// × 4 = 20, so the reward is 60. Needs a current order.
	/// </summary>
	public int getGoldReward() {
		return getCommandDifficulty()*10/100 * getGoldRewardfromSatisfaction (satisfaction);
	}
	
	public int getGoldRewardfromSatisfaction(int pSatisfaction) {
		short goldValue = 5;
		return goldValue*pSatisfaction;
	}

	/// <summary>
	/// Nature weighs ten times as much as magic or gem, e.g. nature 3, magic 5 and gem 2 give 37.
	/// </summary>
	public int getCommandDifficulty() {
		short weaponValue = 10;
		short magicValue = 1;
		short gemValue = 1;
		return this.getFirstNpcWantedWeapon ().nature * weaponValue 
			+ this.getFirstNpcWantedWeapon ().magic * magicValue
			+ this.getFirstNpcWantedWeapon ().gem * gemValue;
	}

	/// <summary>
	/// Satisfaction 1 drops to 0; otherwise half is lost, rounded down, e.g. 7 becomes 4. At 0
	/// nothing changes.
	/// </summary>
	public void badSatisfaction() {
		int diffSatisfaction = 0;
		if(satisfaction == 1) {
			diffSatisfaction = -1;
		}
		else {
			diffSatisfaction = -satisfaction / 2;
		}
		addSatisfaction ((short) diffSatisfaction);
	}

	/// <summary>
	/// The local value is clamped, but Blacksmith receives the unclamped delta, e.g. +1 at 10
	/// leaves 10 here yet sends +1.
	/// </summary>
	public void addSatisfaction(short pSatisfaction) {
		satisfaction += pSatisfaction;
		if (satisfaction < 0) {
			satisfaction = 0;
		} else if(satisfaction > 10) {
			satisfaction = 10;
		}
		Blacksmith.Instance.addSatisfaction (this.id, pSatisfaction);
	}

	/// <summary>
	/// The score is the price, halved on discount, times 10, and times 1.5 after session 50. A
	/// discounted price of 30 gives 15, then 150, then 225. Bonus messages are staggered with
	/// delays 0, 1, 2.
	/// </summary>
	private void sellWeapon(Weapon pWeapon) {
		hasAcceptedWeapon = true;
		Blacksmith.Instance.nbHeroHappy++;
		float currentDelay = 0;
		int centerPrice = 10;
		int sellFinalPrice = 0;

		game.playSound (SoundManager.SOUND_ID.SELL_SUCCESS);
		if(isAdventurer) {
			this.GetComponent<Adventurer>().setWeaponStatValue(pWeapon);
			game.session.setLastWeaponSell(pWeapon.getJSONNode());
			game.session.setLastWeaponCaracAdventurer(this.GetComponent<Adventurer>().getWantedWeaponStat());
		}
		
		centerPrice = pWeapon.getPrice ();
		if (pWeapon.isDiscount ()) {
			centerPrice /= 2;
		}
		sellFinalPrice = centerPrice * 10;
		if(game.session.getId() > 50) {
			sellFinalPrice = (int)(sellFinalPrice * 1.5f);
		}
		if (pWeapon.isLegendary () && !isAdventurer) {
			game.displaySatisfactionMessage (LanguageManager.Instance.getString ("legendary_weapon_message"), 1, currentDelay++);
			this.addSatisfaction (1);
			game.playSound(SoundManager.SOUND_ID.LEGENDARY_MESSAGE);
		}
		if (isHero) {
			// Counts as fast when the remaining turns are at least the full wait minus 10, e.g. a
			// full wait of 40 with 31 left.
			if (nbTurn >= Blacksmith.Instance.getNumberOfWaitingHeroTurn (getFirstNpcWantedWeapon ().nature) - 10 && !isAdventurer) {
				game.displaySatisfactionMessage (LanguageManager.Instance.getString ("fast_weapon_message"), 1, currentDelay++);
				this.addSatisfaction (1);
				game.playSound(SoundManager.SOUND_ID.SUPER_FAST);
			}
			// The bonus is how many nature levels the weapon exceeds the order by.
			short addedSatisfaction = pWeapon.getNpcWantedWeapon ().exceedPreference (getFirstNpcWantedWeapon ());
			if (addedSatisfaction > 0) {
				game.displaySatisfactionMessage (LanguageManager.Instance.getString ("over_excepectation_message"), addedSatisfaction, currentDelay++);
				this.addSatisfaction (addedSatisfaction);
				game.playSound (SoundManager.SOUND_ID.OVER_EXPECTATION);
				displayDynamicTextBubbleMessage(LanguageManager.Instance.getString("message_thanks_great"));
			} else {
				displayDynamicTextBubbleMessage(LanguageManager.Instance.getString("message_thanks"));
			}
		} else {
			displayDynamicTextBubbleMessage(LanguageManager.Instance.getString("message_thanks"));
		}
		game.addToScore (sellFinalPrice, new Vector3 (transform.position.x - 1, transform.position.y, transform.position.z));

		// The gold paid is the price before the ×10, after Blacksmith's modifier.
		centerPrice = Blacksmith.Instance.getGoldWithModificator (centerPrice);

		game.addGold (centerPrice, transform.position);
		
		Blacksmith.Instance.sellWeapon(pWeapon, centerPrice, this);
	}

	public string getName() {
		return name;	
	}

	/// <summary>
	/// A non-hero that is not moving takes any weapon. A hero takes a weapon that matches the type
	/// and meets nature, magic and gem. It also takes a same-type weapon that is legendary, or
	/// discounted for non-bosses, since &amp;&amp; binds tighter than ||. A refusal names the first
	/// failed check: type, quality, magic, else gem.
	/// </summary>
	public bool acceptWeapon(Weapon pWeapon) {
		if (!isHero && !isMoving) {
			playAnim ("good");
			sellWeapon (pWeapon);
			leave ();
			return true;
		} else if (npcWantedWeapon != null) {
			//Check if weapon correspond to wanted weapon (cmp equal & if nature is superior)
			if ((pWeapon.getNpcWantedWeapon().compare (npcWantedWeapon) ) 
				|| ((pWeapon.isDiscount() && !isBoss) || pWeapon.isLegendary ()) && pWeapon.getNpcWantedWeapon().id == npcWantedWeapon.id) {
				sellWeapon (pWeapon);
				validWeapon (npcWantedWeapon);
				return true;
			} else {
				playAnim ("bad");
				game.playSound (SoundManager.SOUND_ID.SELL_FAIL);
				if (pWeapon.getNpcWantedWeapon ().id != npcWantedWeapon.id) {
					displayDynamicTextBubbleMessage (LanguageManager.Instance.getString ("message_bad_type"));
				} else if (!pWeapon.getNpcWantedWeapon ().getNatureValid (npcWantedWeapon)) {
					displayDynamicTextBubbleMessage (LanguageManager.Instance.getString ("message_bad_quality"));
				} else if (!pWeapon.getNpcWantedWeapon ().getMagicValid (npcWantedWeapon)) {
					displayDynamicTextBubbleMessage (LanguageManager.Instance.getString ("message_bad_magic"));
				} else {
					displayDynamicTextBubbleMessage (LanguageManager.Instance.getString ("message_bad_gem"));
				}
				
			}
		}
		return false;
	}

	/// <summary>
	/// Silent until the tutorial is done. Bosses and adventurers use the fixed-argument overload;
	/// others anchor the bubble to this NPC.
	/// </summary>
	public void displayDynamicTextBubbleMessage(string pMessage) {
		if (Blacksmith.Instance.HasDoneTuto) {
			if (isBoss || isAdventurer) {
				game.bubbleManager.displayBubbleText (pMessage, 0, 1);
			} else {
				game.bubbleManager.displayBubbleText (pMessage, 0, this);
			}
		}
	}

	public NpcWantedWeapon getFirstNpcWantedWeapon() {
		return this.npcWantedWeapon;
	}

	/// <summary>
	/// The reset after 0.5 s is only scheduled when the object is active, so on an inactive object
	/// the bool stays true.
	/// </summary>
	public void playAnim(string pAnim) {
		if (this.animator != null) {
			this.animator.SetBool (pAnim, true);
			if(this.gameObject.activeSelf){
				this.StartCoroutine ( waitAndSetBoolToAnim (pAnim, false, 0.5f));
			}
		}
	}

	/// <summary>
	/// Both the set and the reset are deferred, and they are 0.5 s apart.
	/// </summary>
	public void playAnim(string pAnim, float pDelay) {
		if (this.animator != null) {
			this.StartCoroutine ( waitAndSetBoolToAnim (pAnim, true, pDelay));
			this.StartCoroutine ( waitAndSetBoolToAnim(pAnim, false, pDelay + 0.5f));
		}
	}

	/// <summary>
	/// Affects direct children on a layer containing "Npc" or on "UI". The order offset is added,
	/// so repeated calls accumulate.
	/// </summary>
	public void decalSortingLayer(string pName, int pOrder) {
		SpriteRenderer sprite;
		foreach (Transform child in transform) {
			sprite = child.GetComponent<SpriteRenderer>();
			if(sprite != null) {
				if(sprite.sortingLayerName.Contains("Npc") 
				   || sprite.sortingLayerName == "UI") {
					child.GetComponent<SpriteRenderer>().sortingLayerName = pName;
					child.GetComponent<SpriteRenderer>().sortingOrder += pOrder;
				}
			}
		}
	}

	private IEnumerator waitAndSetBoolToAnim(string pAnim, bool pValue, float pDelay) {
		yield return new WaitForSeconds (pDelay);
		this.animator.SetBool (pAnim, pValue);
	}

	public short getAdventurerStat() {
		return adventurerStat;
	}

	public BubbleWeapon getBubbleWeapon() {
		return bubbleWeapon;
	}

	public Vector3 ScaleInBoard {
		get {
			return scaleInBoard;
		}
		set {
			scaleInBoard = value;
		}
	}

	public Vector3 PositionInBoard {
		get {
				return positionInBoard;
		}
		set {
				positionInBoard = value;
		}
	}

	/// <summary>
	/// Index 0 maps to "Npc" and 2 to "Npc2". Only direct children are changed, not the root
	/// sprite.
	/// </summary>
	public void decalLayer(int pIndex) {
		SpriteRenderer sprite;
		foreach (Transform child in transform) {
			sprite = child.GetComponent<SpriteRenderer>();
			if(sprite != null && sprite.sortingLayerName.Contains("Npc")) {
				if(pIndex == 0) {
					child.GetComponent<SpriteRenderer>().sortingLayerName = "Npc";
				} else {
					child.GetComponent<SpriteRenderer>().sortingLayerName = "Npc" + pIndex;
				}
			}
		}
	}
}
