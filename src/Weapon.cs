/*
 * A draggable, crafted item on the game board: a weapon is built from the three slots' molts, its
 * stats come from a stat table and the molts' qualities, and magic, gems and legendary status can
 * then be added. Mouse handlers move it between board slots, NPCs and the inventory button.
 * Whenever a sale or inventory drop starts, playSellAnimation pauses the Game and a delayed
 * callback resumes it. getJSONNode and the static createWeapon(JSONNode) form a save/restore pair
 * over the same keys. The other static factories pick a prefab by weapon id, and an unknown id
 * falls back to the stick prefab.
 */
using SimpleJSON;
using System;
using System.Collections;
using UnityEngine;

public class Weapon : MonoBehaviour
{
	public SpriteRenderer part1;
	public SpriteRenderer part2;
	public SpriteRenderer part3;
	public SpriteRenderer discountSprite;

	ParticleSystem magicFX;
	public SpriteRenderer gemSprite;
	/// <summary>
	/// -1 marks a non-legendary weapon; isLegendary, getName, mustDisplayGem and makeMeLegendary
	/// all test against it.
	/// </summary>
	short legendaryId = -1;

	short quality;
	short nature;

	short damage;
	short speed;
	short defense;
	short naturePart1;
	short naturePart2;
	short naturePart3;

	Vector3 initPosition;

	short weaponId;

	Npc npcTarget;

	bool hasMove =false;
	bool mIsInInventory = false;
	bool discount = false;

	/// <summary>
	/// magic and gem start at 0, and 0 means none: magic FX, gem sprite and name suffixes only
	/// appear when they are above 0.
	/// </summary>
	short magic = 0;
	short gem = 0;
	/// <summary>
	/// Valid values start at 1, because mustDisplayMagic indexes the particle array with
	/// magicType-1, and 0 means no element.
	/// </summary>
	short magicType = 0;

	/// <summary>
	/// Three hidden sprite copies of the source slots' molts, built by setQuality and animated then
	/// destroyed by display; they stay null for weapons restored from a save.
	/// </summary>
	GameObject[] creationsElement;

	/// <summary>
	/// Encodes which molt type sat at which nature as a decimal number; see the example in
	/// setQuality.
	/// </summary>
	public int patternAndNatureId;
	
	public bool isInInventory
	{
		get{
			return mIsInInventory;
		}
		set{
			mIsInInventory = value;
		}
	}

	protected Game game;
	
	void Awake()
	{
		 // Awake runs inside Instantiate, so game is ready before the static factories call
		 // setNature or initFromSave on the new instance.
		 game = Camera.main.GetComponent<Game>();
		 if(gemSprite != null){
			gemSprite.GetComponent<Renderer>().enabled = false;
		}
	}
	
	// Use this for initialization
	void Start () {
		// Removes any child holding a legacy ParticleEmitter before the magic FX is created, so
		// only mustDisplayMagic's particle system remains under the weapon.
		foreach (Transform child in transform) {
			if(child.GetComponent<ParticleEmitter>() != null){
				Destroy(child.gameObject);
			}
		}
		// Runs a frame after Instantiate, so magic restored from a save shows here even though
		// setMagic ran before setMagicType had been set.
		mustDisplayMagic();

		// The resting spot that goBack tweens back to; setInitPosition can override it later.
		initPosition = transform.position;

		if(discountSprite != null){
			discountSprite.GetComponent<Renderer>().enabled = false;
		}
	}
	
	void OnMouseDrag () {
		if(game.currentPopup == null && !isInInventory && !game.isDuringRecap() && !game.gameIsPaused()){
			Vector3 mouse = Camera.main.ScreenToWorldPoint (Input.mousePosition);
			// The move is latched only after the pointer is 0.5 units from the rest position on
			// either axis, so a plain click never moves the weapon and OnMouseUp treats it as a
			// tap.
			if(!hasMove && (Mathf.Abs(initPosition.x - mouse.x ) >= 0.5f || Mathf.Abs(initPosition.y - mouse.y ) >= 0.5f)){
				hasMove = true;
			}
			if(hasMove){
				// Raised by 0.7 so the item sits above the finger, with z -1 to keep it in front
				// of the board.
				transform.position = new Vector3(mouse.x, mouse.y + 0.7f , -1);
			}
		}
	}

	void OnMouseEnter(){
		// Hovering over a weapon already sitting in a board slot during a board drag makes that
		// slot the current target.
		if(game.board.isDuringDrag() && transform.parent != null && transform.parent.GetComponent<Slot>() != null && !isInInventory){
			game.setCurrentSlot(transform.parent.GetComponent<Slot>());
		}
	}
	
	void OnMouseUp () {
		if(game.currentPopup == null && !game.duringTransition){
			Npc npcOutilieur = null;
			// A zero-length 2D raycast returns the collider that contains the weapon's position,
			// which is the object it was dropped on.
			RaycastHit2D hit = Physics2D.Raycast(transform.position, Vector2.zero);
			if (hit.collider != null && hit.transform.GetComponent<Npc>()!= null ){
				npcOutilieur = hit.transform.GetComponent<Npc>();	
			}

			// The drop targets are tried in order: an NPC first, then the inventory button, and
			// any other spot sends the weapon back.
			if(npcOutilieur != null){
				if(npcOutilieur.acceptWeapon(this)){
					playSellAnimation();
					Slot slot = transform.parent.GetComponent<Slot>();
					if(slot != null){
						// The slot is cleared after 1 second, enough for playSellAnimation's spin
						// and shrink to finish first.
						slot.destroyElement(1f);
					}
				}else{
					goBack();
				}
			}else if(hit.collider != null && hit.transform.GetComponent<buttonInventory>()!= null ){
				Slot slot = transform.parent.GetComponent<Slot>();
				// The inventory only accepts the weapon when the button holds no item and
				// addWeaponToInventory returns true; otherwise the weapon returns and the button
				// plays its refusal animation.
				if(hit.transform.GetComponent<buttonInventory>().getItem() == null && game.getInventory().addWeaponToInventory(this)){
					if(slot != null){
						slot.destroyElement(0.5f);
					}
					game.board.btInventory.openWaitAndClose(0.5f);
					playSellAnimation();
					game.resumeGame();
				}else{
					goBack();
					game.board.btInventory.playWrongAnimation();
				}
			}else{
				// hasMove is still false for a click without a real drag, so that gesture opens
				// the weapon's detail popup.
				if(!hasMove){
					game.displayWeaponPopup(this);
				}
				goBack();
			}
			// Clears the selection and the move latch so the next press starts a fresh gesture.
			game.setSelectedWeapon(null);
			hasMove = false;
		}
	}

	void goBack(){
	 	// Undoes displayOnTop by putting every visible part back on the "Elements" layer before
	 	// tweening home over 0.3 seconds.
	 	part3.transform.GetComponent<Renderer>().sortingLayerName = "Elements";
		part2.transform.GetComponent<Renderer>().sortingLayerName = "Elements";
		part1.transform.GetComponent<Renderer>().sortingLayerName = "Elements";
		if(gemSprite != null){
			gemSprite.transform.GetComponent<Renderer>().sortingLayerName = "Elements";
		}
		if(magicFX != null){
			magicFX.GetComponent<TransformSortingLayer>().setSortingLayerName("Elements");
		}

		iTween.MoveTo(gameObject, initPosition, 0.3f);
	}

	void OnMouseDown(){
		if(game.currentPopup == null && !game.duringTransition){
			// Lifting the parts, gem and magic FX to the "UI" layer keeps the dragged weapon drawn
			// above the board until goBack restores them.
			game.setSelectedWeapon(this);
			displayOnTop();
		}
	}

	public void displayOnTop(){
		part3.transform.GetComponent<Renderer>().sortingLayerName = "UI";
		part2.transform.GetComponent<Renderer>().sortingLayerName = "UI";
		part1.transform.GetComponent<Renderer>().sortingLayerName = "UI";
		if(gemSprite != null){
			gemSprite.transform.GetComponent<Renderer>().sortingLayerName = "UI";
		}
		if(magicFX != null){
			magicFX.GetComponent<TransformSortingLayer>().setSortingLayerName("UI");
		}
	}
	
	public void mustDisplayGem(){
		if(gemSprite != null){
			// Legendary weapons never show a gem; weapon ids 0 and 8 take armor-gem sprites and
			// every other id takes weapon-gem sprites.
			if(gem > 0 && !isLegendary()){
				gemSprite.GetComponent<Renderer>().enabled = true;
				if(getType() == 0 || getType() == 8){
					gemSprite.sprite = SpriteInResourcesManager.Instance.getGemArmor(gem);
				}else{
					gemSprite.sprite = SpriteInResourcesManager.Instance.getGemWeapon(gem);
				}
			}else{
				gemSprite.GetComponent<Renderer>().enabled = false;
			}
		}
	}

	public void mustDisplayMagic(){
		// The FX is created at most once, guarded by the magicFX null check, and only when magic
		// and magicType are both set; it is parented to the weapon so it follows drags.
		if(magicFX == null && magic > 0 && magicType > 0){
			magicFX = Instantiate(game.board.magicWeaponParticles[magicType-1]);
			magicFX.transform.parent = transform;
			magicFX.transform.localPosition = new Vector3(0f,0f, 0); 
		}
	}

	public void setDiscount(bool pDiscount){
		discount = pDiscount;
		// The badge pops in from zero width with a spring ease, and the renderer flag then decides
		// whether it is visible at all.
		iTween.ScaleFrom( discountSprite.gameObject, iTween.Hash( "x", 0f, "time", 0.2f, "easeType", "spring" ) );
		discountSprite.GetComponent<Renderer>().enabled = pDiscount;
	}

	public bool isDiscount(){
		return discount;
	}
	
	public void setQuality(Slot pSlot1, Slot pSlot2, Slot pSlot3, Constants.WEAPON_ID pArmeType){
		// Fills the weapon from three crafting slots. The molt copies must be made here, before
		// the slots are emptied, because display animates them later.
		weaponId = (short) pArmeType;
		creationsElement = new GameObject[3];
		creationsElement[0] = duplicateSlotForCreation(pSlot1);
		creationsElement[1] = duplicateSlotForCreation(pSlot2);
		creationsElement[2] = duplicateSlotForCreation(pSlot3);
		
		// Quality must be summed first, because setCarac reads the quality field it produces.
		setQuality(pSlot1.getMolt().getQuality(), pSlot2.getMolt().getQuality(), pSlot3.getMolt().getQuality());
		setNature(pSlot1.getMolt().getNature(), pSlot2.getMolt().getNature(), pSlot3.getMolt().getNature());
		setCarac(quality,
		         pSlot1.getMolt().getType(), pSlot1.getMolt().getQuality(),
		         pSlot2.getMolt().getType(), pSlot2.getMolt().getQuality(),
		         pSlot3.getMolt().getType(), pSlot3.getMolt().getQuality(),
		         (short) pArmeType);

		// Each molt adds (type+1) times 10^(nature-1). Example: types 0, 1, 2 with natures 1, 1, 2
		// give 1 + 2 + 3*10 = 33.
		patternAndNatureId = (int) ((pSlot1.getMolt().getType() + 1) * Mathf.Pow (10, pSlot1.getMolt().getNature() - 1) 
		                            + (pSlot2.getMolt().getType() + 1) * Mathf.Pow (10, pSlot2.getMolt().getNature() - 1) 
		                            +  (pSlot3.getMolt().getType() + 1) * Mathf.Pow (10, pSlot3.getMolt().getNature() - 1));
	}

	public void setQuality(short pQuality1, short pQuality2, short pQuality3){
		// Quality is the plain sum of the three molt qualities; for example 8 + 10 + 12 = 30.
		quality = (short)(pQuality1 + pQuality2 + pQuality3);
	}

	public void setNature(short pNature1, short pNature2, short pNature3){
		// The weapon's nature is the lowest of its three molt natures, so one weak part caps the
		// whole weapon.
		short min = pNature1;
		if(pNature2 < min ){
			min = pNature2;
		}
		if(pNature3 < min){
			min = pNature3;
		}
		nature = min;
	}

//d[i]=(t(q/3))+q[p1]*f(q[p1], t[p1)+q[p2]*f(q[p2], t[p2]) + q[p3]*f(q[p3], t[p3]) Avec t: le type du caractéristique (ex: 10) q[pX]: la qualité du patern en position X f(q,t): fonction qui a chaque qualité retourne un integer en fonction de le type de caractéristique (ex: 10).
	public void setCarac(short pQuality, short pType1, short pQuality1, short pType2, short pQuality2, short pType3, short pQuality3, short pArmeType){
		string[] caracValues;
		if(WeaponsDataBase.Instance.weaponsCarac.TryGetValue(Constants.WEAPONS_NAMES[pArmeType], out caracValues )){
			// pQuality/3 is integer division, and the table row gives part-name/multiplier pairs
			// at indices 1-2, 3-4 and 5-6 for damage, speed and defense. Example: quality 30 gives
			// base 10; one matching molt of quality 8 with multiplier 1.5 adds 12, so damage is
			// 22. If the weapon name is missing from the table, all three stats keep their
			// previous values.
			damage = (short)((pQuality/3 ) + getCaracModificator(pType1, pQuality1, pType2, pQuality2, pType3, pQuality3, caracValues[1], caracValues[2]));
			speed = (short)((pQuality/3 ) + getCaracModificator(pType1, pQuality1, pType2, pQuality2, pType3, pQuality3, caracValues[3], caracValues[4]));
			defense = (short)((pQuality/3 ) + getCaracModificator(pType1, pQuality1, pType2, pQuality2, pType3, pQuality3, caracValues[5], caracValues[6]));
		}
	}

	private GameObject duplicateSlotForCreation(Slot pSlot){
		GameObject creationElement = new GameObject();
		creationElement.AddComponent<SpriteRenderer>();
		// The copy starts hidden and stays that way until display reveals it; it sits on the "UI"
		// layer at the slot's world position so it rises from where the molt was.
		creationElement.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled= false ;
		creationElement.GetComponent<SpriteRenderer>().sprite = pSlot.getMolt().GetComponent<SpriteRenderer>().sprite;
		creationElement.GetComponent<SpriteRenderer>().sortingLayerName = "UI";
		creationElement.GetComponent<SpriteRenderer>().sortingOrder = 1;
		creationElement.transform.position = pSlot.transform.position;
		return creationElement;
	}

	public void initFromSave(short pWeaponId, short pQuality, short pNature1, short pNature2, short pNature3, short pDamage, short pSpeed, short pDefense){
		weaponId = pWeaponId;
		quality = pQuality;
		// Nature is re-derived from the three part natures with the same minimum rule as
		// setNature, while the saved stats are taken as they are.
		nature = (short) Mathf.Min(pNature1,Mathf.Min(pNature2,pNature3));
		damage = pDamage;
		speed = pSpeed;
		defense = pDefense;
	}

	public void setType(short pType){
		weaponId = pType;
	}

	public short getType(){
		return weaponId;
	}
	
	public short getNature(){
		return nature;
	}

	public NpcWantedWeapon getNpcWantedWeapon(){
		return new NpcWantedWeapon(weaponId, nature, magic, gem);
	}

	public short getGem(){
		return gem;
	}

	public void addGem(short pGem){
		// Adds to the current gem count rather than replacing it; on a freshly built weapon this
		// is the same as setting it.
		gem += pGem;
		mustDisplayGem();
	}
	
	public void setGem(short pGem){
		gem = pGem;
		mustDisplayGem();
	}

	public short getQuality(){
		return quality;
	}
	
	public short getDamage(){
		return damage;
	}
	
	public short getSpeed(){
		return speed;
	}

	public short getDefense(){
		return defense;
	}

	public void setInitPosition(Vector3 pPosition){
		initPosition = pPosition;
	}

	public int getCaracModificator(short pType1, short pQuality1, short pType2, short pQuality2, short pType3, short pQuality3, string pPartString, string pMultiplicator){
		int modificator = 0;
		// A null, empty or single-space multiplier means the stat has no part bonus and yields 0.
		// Any other text goes to float.Parse, which follows the current culture and throws if the
		// text is not a number.
		if(pMultiplicator != null && pMultiplicator != string.Empty && pMultiplicator != " "){
			float multiplicator = float.Parse(pMultiplicator);
			modificator += getAdditionnalModificator(pType1, pQuality1, pPartString, multiplicator);
			modificator += getAdditionnalModificator(pType2, pQuality2, pPartString, multiplicator);
			modificator += getAdditionnalModificator(pType3, pQuality3, pPartString, multiplicator);
		}
		return modificator;
	}

	public int getAdditionnalModificator(short pMoltType, short pQuality, string pPartString, float pMultiplicatorValue){
		int modificator = 0;
		// Only a molt whose type name equals the table's part name contributes; the bonus is the
		// multiplier times that molt's quality, truncated toward zero.
		if(pPartString == Constants.MOLT_NAMES[pMoltType]){
			modificator =(int)(pMultiplicatorValue * pQuality);
		}
		return modificator;
	}

	public int getPrice(){
		// The gold price is gems times GEM_GOLD, plus the three stats, plus 3^(quality/15) in
		// float math truncated to int. Example: 0 gems, stats 10+10+10, quality 30 gives 0 + 30 +
		// 9 = 39.
		int goldPrice = gem * Constants.GEM_GOLD + (damage + speed + defense) + (int)Mathf.Pow(3f , quality/15f );
		return goldPrice;
	}

	public void createAndAppear(float pDelay){
		// Hides the parts and collapses the scale to zero so nothing shows until display runs.
		disappear();
		transform.localScale = new Vector3(0, 0, 1);
		// A zero-time ScaleTo to the same zero scale works only as a timer: after pDelay-0.4
		// seconds its onStart callback invokes display on this object.
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0f, "delay", pDelay-0.4f, "onStart", "display"));
	}

	public void display(){
		if(creationsElement != null){
			// Each molt copy rises 2 units over 0.8 s, flies into the weapon at 0.8 s and shrinks
			// from 0.7 s, and is destroyed at 1 s, so nothing is left behind.
			for(int i = 0; i < 3; i++){
				GameObject creationElement = creationsElement[i];
				if(creationElement != null ){
					creationElement.GetComponent<SpriteRenderer>().GetComponent<Renderer>().enabled= true;
					creationElement.transform.localScale = new Vector3(1, 1, 1);
					iTween.MoveAdd(creationElement, iTween.Hash("y",2f, "time",0.8f, "easeType",  "easeOutExpo"));
					iTween.MoveTo(creationElement, iTween.Hash("position",  this.gameObject.transform.position, "time", 0.2f, "delay", 0.8f));
					iTween.ScaleTo(creationElement, iTween.Hash("x", 0.1f, "y", 0.1f, "delay", 0.7f, "time", 0.3f, "easeType", "easeInBack"));		
					Destroy(creationElement, 1f);
				}
			}
			game.playSoundDelay(SoundManager.SOUND_ID.MERGE_PIECES, 0.1f);
			// After 0.4 s the coroutine swaps the flying copies to the weapon's part sprites and
			// notifies the Game.
			StartCoroutine(waitAndChangeMoltToParts());
		}
		part1.GetComponent<Renderer>().enabled = true;
		part2.GetComponent<Renderer>().enabled = true;
		part3.GetComponent<Renderer>().enabled = true;
		// Re-applies a legendary id set earlier by setLegendary(), which does not render it; for a
		// non-legendary weapon this does nothing.
		makeMeLegendary(legendaryId, true);
		// The burst grows with quality. Example: quality 42 gives nbFX 14, so up to 24 particles
		// sized between 0.2 and 14*5/42, about 1.67.
		int nbFX = quality/3;
		game.board.createWeaponParticle.transform.position = transform.position;
		game.board.createWeaponParticle.Stop();
		game.board.createWeaponParticle.Clear(); 
		game.board.createWeaponParticle.maxParticles = 10 + nbFX;
		game.board.createWeaponParticle.startSize = UnityEngine.Random.Range(0.2F, nbFX*5F/42F);
		game.board.createWeaponParticle.Play();

		// Both the weapon's own reveal and the board punch wait 1 s, so they start as the flying
		// copies are destroyed.
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0.5f, "y", 0.5f, "time", 0.3f, "delay", 1f, "easeType", "easeOutBack"));
		iTween.PunchScale(game.board.gameObject , iTween.Hash( "x", 0.1f,"y", 0.1f,  "time", 0.4f, "delay", 1f));
	}

	public void setLegendary(){
		// Only stores the id looked up for this weapon; the legendary look appears when display or
		// setLegendary(id, fx) calls makeMeLegendary.
		legendaryId = LegendaryWeaponDataBase.Instance.getLegendaryWeapondId(this);
	}

	public void setLegendary(short pLegendaryId, bool pCreateFx){
		legendaryId = pLegendaryId;
		makeMeLegendary(legendaryId, pCreateFx);
	}

	private void makeMeLegendary(short pLegendaryId, bool pCreateFX){
		if(pLegendaryId != -1){
			// A legendary weapon is drawn as one sprite: part1 takes the legendary image and is
			// centered, and the other two parts are hidden.
			part1.sprite = SpriteInResourcesManager.Instance.getLegendaryWeapon(pLegendaryId);
			part2.GetComponent<Renderer>().enabled = false;
			part3.GetComponent<Renderer>().enabled = false;
			part1.transform.localPosition = new Vector3(0f, 0f, 0);
			if(pCreateFX){
				ParticleSystem[] legendaryParticles = game.board.legendaryWeaponsParticle;
				for(int i = 0; i < legendaryParticles.Length; i++){
					ParticleSystem legendaryFx = Instantiate(legendaryParticles[i]);
					legendaryFx.transform.parent = transform;
					// Each legendary effect is placed one unit higher than the previous one.
					legendaryFx.transform.localPosition = new Vector3(0f, i * 1f, 0); 
				}
			}
			if(magicFX != null){
				Destroy(magicFX.gameObject);
			}
			// Magic FX and gem are removed because a legendary weapon shows neither.
			gemSprite.gameObject.SetActive(false);
		}
	}

	public IEnumerator waitAndChangeMoltToParts(){
		yield return new WaitForSeconds(.4f);
		// Only the first copy is null-checked; all three are created together in setQuality.
		if(creationsElement != null && creationsElement[0] != null){
			creationsElement[0].GetComponent<SpriteRenderer>().sprite = part1.sprite;
			creationsElement[1].GetComponent<SpriteRenderer>().sprite = part2.sprite;
			creationsElement[2].GetComponent<SpriteRenderer>().sprite = part3.sprite;
		}
		// The gem appears here, partway through the merge animation, because disappear hid it at
		// the start.
		if(gem > 0  && !isLegendary()){
			gemSprite.GetComponent<Renderer>().enabled = true;
		}
		game.createWeaponDuringTournament(this);
	}

	public void disappear(){
		part1.GetComponent<Renderer>().enabled = false;
		part2.GetComponent<Renderer>().enabled = false;
		part3.GetComponent<Renderer>().enabled = false;
		gemSprite.GetComponent<Renderer>().enabled = false;
	}

	public void displayInPopup(){

		part1.sortingLayerName = "UI";
		part2.sortingLayerName = "UI";
		part3.sortingLayerName = "UI";
		// Sorting orders are raised relative to their current values, so every call stacks another
		// +6 on top.
		part1.sortingOrder = part1.sortingOrder + 6;
		part2.sortingOrder = part2.sortingOrder + 6;
		part3.sortingOrder = part3.sortingOrder + 6;
		if(gemSprite != null){
			mustDisplayGem();
			gemSprite.transform.GetComponent<Renderer>().sortingLayerName = "UI";
			gemSprite.sortingOrder = gemSprite.sortingOrder + 6;
		}
		mustDisplayMagic();
		if(magicFX != null){
			magicFX.GetComponent<TransformSortingLayer>().sortingLayer = "UI";
			magicFX.GetComponent<TransformSortingLayer>().order += 6;
		}

		transform.localScale = new Vector3(1f, 1f, 1f);
		// Without its body and collider the popup copy cannot be dragged, raycast onto or collide;
		// the components are removed at the end of the frame.
		Destroy(GetComponent<Rigidbody2D>());
		Destroy(GetComponent<BoxCollider2D>());
	}

	public void displayInPopupAsShadow(){
		part1.sortingLayerName = "UI";
		part2.sortingLayerName = "UI";
		part3.sortingLayerName = "UI";
		// A +2 offset rather than +6 keeps the silhouette below a popup weapon drawn with
		// displayInPopup.
		part1.sortingOrder = part1.sortingOrder + 2;
		part2.sortingOrder = part2.sortingOrder + 2;
		part3.sortingOrder = part3.sortingOrder + 2;
		
		transform.localScale = new Vector3(1f, 1f, 1f);
		Destroy(GetComponent<Rigidbody2D>());
		Destroy(GetComponent<BoxCollider2D>());
		paintInBlack();
	}

	public void paintInBlack(){
		part1.GetComponent<SpriteRenderer>().color = Color.black;
		part2.GetComponent<SpriteRenderer>().color = Color.black;
		part3.GetComponent<SpriteRenderer>().color = Color.black;
		if(gemSprite != null){
			// The gem and FX are destroyed rather than tinted, so only the black outline of the
			// three parts stays.
			Destroy(gemSprite.gameObject);
		}
		if(magicFX != null){
			Destroy(magicFX.gameObject);
		}
	}

	public void setMagic(short pMagic){
		magic = pMagic;
		mustDisplayMagic();
		// Only the amount passed here is added to the stats, so calling setMagic again with the
		// same value adds the bonus a second time.
		updateCaracFromMagic(pMagic);
	}

	public void setMagicType(short pMagicType){
		magicType = pMagicType;
	}

	public short getMagicType(){
		return magicType;
	}

	public void addMagic(short pMagic){
		if(pMagic > 0){
			if(magic == 0){
				// The element is rolled only when the first magic is added; Random.Range with ints
				// excludes the upper bound, so it yields 1 to 4.
				magicType = (short) UnityEngine.Random.Range(1 , 5);
			}
			magic += pMagic;
			mustDisplayMagic();
			updateCaracFromMagic(pMagic);
		}
	}
	
	private void updateCaracFromMagic(short pMagic){
		if(pMagic > 0){
			// Water spreads the magic over all three stats, while fire, earth and air triple it
			// into one stat. Example: 4 magic gives +4 to each stat with water, or +12 damage with
			// fire.
			switch(magicType){
				case (short)Constants.ELEMENT_TYPE.Eau:
					defense += pMagic;
					speed += pMagic;
					damage += pMagic;
					break;
				case (short)Constants.ELEMENT_TYPE.Feu:
					damage += (short)(pMagic*3);
					break;
				case (short)Constants.ELEMENT_TYPE.Terre:
					speed += (short)(pMagic*3);
					break;
				case (short)Constants.ELEMENT_TYPE.Air:
					defense += (short)(pMagic*3);
					break;
				default:
					break;
			}
		}
	}
	
	public short getMagic(){
		return magic;
	}

	public void setNaturePart1(Sprite pSprite, short pNature){
		part1.sprite = pSprite;
		naturePart1 = pNature;
	}
	
	public void setNaturePart2(Sprite pSprite, short pNature){
		part2.sprite = pSprite;
		naturePart2 = pNature;
	}
	
	public void setNaturePart3(Sprite pSprite, short pNature){
		part3.sprite = pSprite;
		naturePart3 = pNature;
	}

	public short getNaturePart1(){
		return naturePart1;
	}

	public short getNaturePart2(){
		return naturePart2;
	}

	public short getNaturePart3(){
		return naturePart3;
	}

	public short getMaxNature(){
		// Returns the highest part nature, the opposite of the minimum that getNature reports.
		return (short) Mathf.Max( naturePart1,Mathf.Max( naturePart2, naturePart3));
	}

	public JSONNode getJSONNode(){
		// The keys written here are the ones createWeapon(JSONNode) reads back; "type" is written
		// as 2 but is not read there.
		JSONNode weaponJson = JSON.Parse("{}");
		weaponJson["type"].AsInt = 2;
		weaponJson["id"].AsInt = getType();
		weaponJson["qlty"].AsInt = getQuality();
		weaponJson["magicType"].AsInt = getMagicType();
		weaponJson["magic"].AsInt = getMagic();
		weaponJson["gem"].AsInt = getGem();
		weaponJson["dsct"].AsBool = isDiscount();
		weaponJson["natP1"].AsInt = getNaturePart1();
		weaponJson["natP2"].AsInt = getNaturePart2();
		weaponJson["natP3"].AsInt = getNaturePart3();
		weaponJson["speed"].AsInt = getSpeed();
		weaponJson["damage"].AsInt = getDamage();
		weaponJson["defense"].AsInt = getDefense();
		// Stores -1 for ordinary weapons, which setLegendary turns back into no visual change on
		// load.
		weaponJson["legendary"].AsInt = legendaryId;
		return weaponJson;
	}

	public static Weapon createWeapon(JSONNode pJsonNode){
		// A missing node, or one holding an empty JSON string, produces no weapon and returns
		// null.
		if(pJsonNode != null && pJsonNode.ToString() != "\"\""){
			short nat1 = (short) pJsonNode["natP1"].AsInt;
			short nat2 = (short) pJsonNode["natP2"].AsInt;
			short nat3 = (short) pJsonNode["natP3"].AsInt;
			Weapon weapon = createWeapon( (short) pJsonNode["id"].AsInt, nat1, nat2, nat3);
			// The saved stats are applied first and already include any past magic bonus. setMagic
			// then runs while magicType is still 0, so it adds nothing and spawns no FX. The FX
			// appears later from Start.
			weapon.initFromSave((short) pJsonNode["id"].AsInt,(short) pJsonNode["qlty"].AsInt, nat1, nat2, nat3, (short) pJsonNode["damage"].AsInt,  (short) pJsonNode["speed"].AsInt, (short) pJsonNode["defense"].AsInt);
			weapon.addGem((short) pJsonNode["gem"].AsInt );
			weapon.setMagic((short) pJsonNode["magic"].AsInt);
			weapon.setMagicType((short) pJsonNode["magicType"].AsInt);
			weapon.setDiscount(pJsonNode["dsct"].AsBool);
			weapon.setLegendary((short) pJsonNode["legendary"].AsInt , true);
			return weapon;
		}
		return null;
	}

	public static Weapon createWeapon(short pWeaponId, short pNature1, short pNature2, short pNature3){
		Game game = Camera.main.GetComponent<Game>();
		// Each case instantiates the board's prefab for that id and calls that component's own
		// setNature; any id not listed produces a stick.
		switch(pWeaponId){
		case (short) Constants.WEAPON_ID.Sword:
			Sword sword = Instantiate(game.board.swordPrefab );
			sword.setNature(pNature1, pNature2, pNature3);
			return sword.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Armor:
			Armor armor= Instantiate(game.board.armorPrefab );
			armor.setNature(pNature1, pNature2, pNature3);
			return armor.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Shield:
			Shield shield= Instantiate(game.board.shieldPrefab );
			shield.setNature(pNature1, pNature2, pNature3);
			return shield.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Mace:
			Mace mace= Instantiate(game.board.macePrefab );
			mace.setNature(pNature1, pNature2, pNature3);
			return mace.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Axe:
			Axe axe= Instantiate(game.board.axePrefab );
			axe.setNature(pNature1, pNature2, pNature3);
			return axe.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Claw:
			Claw claw= Instantiate(game.board.clawPrefab );
			claw.setNature(pNature1, pNature2, pNature3);
			return claw.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.ShieldBlade:
			ShieldBlade shieldBlade= Instantiate(game.board.shieldBladePrefab );
			shieldBlade.setNature(pNature1, pNature2, pNature3);
			return shieldBlade.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Shovel:
			Shovel shovel= Instantiate(game.board.shovelPrefab );
			shovel.setNature(pNature1, pNature2, pNature3);
			return shovel.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Spear:
			Spear spear= Instantiate(game.board.spearPrefab );
			spear.setNature(pNature1, pNature2, pNature3);
			return spear.GetComponent<Weapon>();
		default:
			Stick stick= Instantiate(game.board.stickPrefab );
			stick.setNature(pNature1, pNature2, pNature3);
			return stick.GetComponent<Weapon>();
		}
	}

	public static Weapon createWeaponImage(short pWeaponId, short pNature){
		Game game = Camera.main.GetComponent<Game>();
		// Same prefab choice as createWeapon, but calls setNatureForPres with a single nature for
		// display-only images.
		switch(pWeaponId){
		case (short) Constants.WEAPON_ID.Sword:
			Sword sword = Instantiate(game.board.swordPrefab );
			sword.setNatureForPres(pNature);
			return sword.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Armor:
			Armor armor= Instantiate(game.board.armorPrefab );
			armor.setNatureForPres(pNature);
			return armor.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Shield:
			Shield shield= Instantiate(game.board.shieldPrefab );
			shield.setNatureForPres(pNature);
			return shield.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Mace:
			Mace mace= Instantiate(game.board.macePrefab );
			mace.setNatureForPres(pNature);
			return mace.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Axe:
			Axe axe= Instantiate(game.board.axePrefab );
			axe.setNatureForPres(pNature);
			return axe.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Claw:
			Claw claw= Instantiate(game.board.clawPrefab );
			claw.setNatureForPres(pNature);
			return claw.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.ShieldBlade:
			ShieldBlade shieldBlade= Instantiate(game.board.shieldBladePrefab );
			shieldBlade.setNatureForPres(pNature);
			return shieldBlade.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Shovel:
			Shovel shovel= Instantiate(game.board.shovelPrefab );
			shovel.setNatureForPres(pNature);
			return shovel.GetComponent<Weapon>();
		case (short) Constants.WEAPON_ID.Spear:
			Spear spear= Instantiate(game.board.spearPrefab );
			spear.setNatureForPres(pNature);
			return spear.GetComponent<Weapon>();
		default:
			Stick stick= Instantiate(game.board.stickPrefab );
			stick.setNatureForPres(pNature);
			return stick.GetComponent<Weapon>();
		}
	}

	public string getName(){
		if(legendaryId != -1){
			return LanguageManager.Instance.getStringArray("legendary_weapons_names[]", legendaryId);
		}else{
			// The name table holds NATURE_NAMES.Length entries per weapon id, indexed by quality
			// band. A magic suffix comes from four entries per element, using magic/10 capped at
			// 3; for example magic 25 with type 2 uses entry 6. A gem suffix uses gem/5 capped at
			// 3.
			string name = LanguageManager.Instance.getStringArray("weapon_names[]", getType() * Constants.NATURE_NAMES.Length + getNameIndex(quality));
			if(getMagic() > 0){
				int magicNameIndex = magic/10;
				if(magicNameIndex > 3){
					magicNameIndex = 3;	
				}
				name = name + " " + LanguageManager.Instance.getStringArray("weapon_magic_names[]", (getMagicType()-1)* 4 +magicNameIndex);
			}
			if(gem > 0){
				int gemIndex = gem / 5;
				if(gemIndex > 3){
					gemIndex = 3;
				}
				name = name + " " + LanguageManager.Instance.getStringArray("weapon_gem_names[]", gemIndex);
			}
			return name;
		}
	}
	
	public int getNameIndex(short pQuality){
		// The quality bands are 21 wide: below 22 is 0, 22 to 42 is 1, and so on, with 106 and
		// above giving 5.
		if(pQuality < 22){
			return 0;
		}else if(pQuality < 43){
			return 1;
		}else if(pQuality < 64){
			return 2;
		}else if(pQuality < 85){
			return 3;
		}else if(pQuality < 106){
			return 4;
		}else{
			return 5;
		}
	}

	public void playSellAnimation(){
		// Pauses the game, stops running tweens, spins the weapon once around y in 0.5 s, then
		// shrinks it over 0.3 s; the resume is scheduled 1 s later.
		game.pauseGame();
		iTween.Stop(gameObject);
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", .3f, "delay", .5f));
		iTween.RotateAdd(gameObject, iTween.Hash("y", 360f, "time", .5f, "easeType", "easeOutBack"));
		Invoke("resumeGame", 1f);
	}

	void resumeGame(){
		// The resume is skipped when the recap has started in the meantime, so the sale does not
		// unpause it.
		if(!game.isDuringRecap()){
			game.resumeGame();
		}
	}

	public static string getWeaponStatName(short pStatValue){
		// 0 maps to attack and 1 to speed; every other value, including negative ones, maps to
		// defense.
		switch(pStatValue){
		case 0:
			return LanguageManager.Instance.getString("attack");
		case 1:
			return LanguageManager.Instance.getString("speed");
		default:
			return LanguageManager.Instance.getString("defense");
		}
	}

	public bool isLegendary(){
		return legendaryId > -1;
	}
	
	public short getLegendaryId(){
		return legendaryId;
	}
}
