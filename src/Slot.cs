/*
 * A board cell that holds at most one element Transform and tracks three status effects: burn
 * turns left, magic and freeze. Pressing, dragging or releasing the mouse on the slot aims the
 * mineral gun and calls launchMineral. That fires the gun's current mineral, and 0.3 s later
 * WaitAndAddElement parents the mineral here through addElement, which starts the board's fusion
 * check, then advances the game turn. setBurn, updateTurn, setFreeze and setMagic change the
 * status and swap the slot's visuals. A slot takes a launch only while isFree: empty, not burnt
 * and not frozen.
 */
using UnityEngine;
using System.Collections;

public class Slot : MonoBehaviour {
    public TextMesh burnTurnTxt;

    /// <summary>
    /// The held element, or null when the slot is empty; isEmpty reads only this reference.
    /// </summary>
    private Transform element;
    private bool isActive=true;
    private short index;
    /// <summary>
    /// Set by launchMineral for the 0.3 s between firing and WaitAndAddElement landing the mineral,
    /// so a second launch can't target this slot meanwhile; addElement, removeElement and the
    /// destroy methods clear it.
    /// </summary>
    private bool isAddingElement;
    /// <summary>
    /// Burn turns left; any value above zero means burnt, and updateTurn counts it down.
    /// </summary>
    private short burnTurn;
    private bool magic = false;
    private bool freeze = false;
    /// <summary>
    /// Created by setBurn on the first positive burn and destroyed by deburn.
    /// </summary>
    private SpriteRenderer burnSprite;
    private ParticleSystem magicParticleSystem;
    private Game game;
    /// <summary>
    /// Time.time of the last press or hold launch; OnMouseDrag measures how long the hold has
    /// lasted from it.
    /// </summary>
    private float clickDownTime = 0;

    /// <summary>
    /// While true, setBurn does not put a sausage into this empty slot.
    /// </summary>
    public bool isWaitingForElement = false;

    void Awake()
    {
        // The main camera must carry the Game component before any slot wakes.
        game = Camera.main.GetComponent<Game>();
        burnTurnTxt.gameObject.SetActive(false);
    }

    /// <summary>
    /// Only the index and burn count are reset; magic, freeze, active state and any held element
    /// stay as they are.
    /// </summary>
    public void init(short pIndex) {
        index = pIndex;
        isAddingElement = false;
        burnTurn = 0;
    }

    public bool IsActive {
		get {
			return isActive;
		}
		set {
			this.isActive = value;
            // Inactive slots fade to 20% alpha and lose their BoxCollider2D; setting true restores
            // both.
            if (!this.isActive)
            {
				GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.2f);
				GetComponent<BoxCollider2D>().enabled = false;
			}
            else
            {
                GetComponent<SpriteRenderer>().color = Color.white;
                GetComponent<BoxCollider2D>().enabled = true;
            }
		}
	}

	/// <summary>
	/// Only the press time is recorded here; the launch itself happens in OnMouseDrag or
	/// OnMouseUpAsButton.
	/// </summary>
	void OnMouseDown(){
        if (!game.gameIsPaused())
        { 
            clickDownTime = Time.time;
        }
    }   

    /// <summary>
    /// Each drag frame on a free slot turns the gun toward it. Example: pressed at t=10.0, frames
    /// up to 10.4 only shake the gun, and the first frame after 10.4 launches and restarts the
    /// timer.
    /// </summary>
    void OnMouseDrag()
    {
        if (isFree() && !game.gameIsPaused())
        {
            float pushTime = Time.time - clickDownTime;
            game.board.mineralGun.rotateGun.transform.rotation = MineralGun.lookat(game.board.mineralGun.rotateGun.transform.position, this.transform.position, Vector3.right);
            if (pushTime > 0.4f) {
                launchMineral();
                clickDownTime = Time.time;
            }
            else
            {
                iTween.PunchPosition(game.board.mineralGun.rotateGun.gameObject, iTween.Hash("x", 0.5f, "time", 0.1f));
            }
        }
    }

    void playLoadHeavyMineralSound() {
        game.playSound(SoundManager.SOUND_ID.LOAD_HEAVY_MINERAL, UnityEngine.Random.Range(0.8f, 1f));
    }

	/// <summary>
	/// Release launches when the gun's mineral has nature below 2, or any nature while Blacksmith
	/// reports a booster mineral. Otherwise a hold message is shown, so nature 2 and above reach a
	/// slot through the hold in OnMouseDrag, which checks no nature.
	/// </summary>
	void OnMouseUpAsButton(){
        if (this.isActive && !game.gameIsPaused() && !game.duringTransition)
        {
            Mineral mineral = game.board.mineralGun.getCurrentMineral();
            if (mineral != null && (mineral.getNature() < 2 || Blacksmith.Instance.isBoosterMineral()))
            {
                launchMineral();
            }
            else if(game.board.mineralGun.isLaunchEnable())
            {
                game.board.mineralGun.displayCantLaunchAnim();
                game.board.displayHoldMessage(this.transform.position, mineral);
            }
            // The current slot is cleared on every release that passes the first check.
            game.setCurrentSlot(null);
            // The burnt test comes first, so a slot that is both burnt and frozen flashes its burn
            // count.
            if (this.isBurnt() && this.isEmpty())
            {
                displayBurnNumberFlash();
                displayUnvailableFX();
            }
            else if (this.isFrozen() && this.isEmpty())
            {
                displayUnvailableFX();
            }
        } else if(!this.isActive && !game.session.hasDoneTuto())
        {
            displayUnvailableFX();
        }
	}

    void displayUnvailableFX()
    {
        game.board.displaySlotNotAvailable(this);
    }

    /// <summary>
    /// The counter pops in at 0.1 scale with a shake; above 5 turns it shrinks away after 1.5 s,
    /// since updateColorBurn keeps it shown only for 1 to 5 turns.
    /// </summary>
    void displayBurnNumberFlash()
    {
        burnTurnTxt.gameObject.SetActive(true);
        // Earlier tweens are stopped so repeated clicks don't stack shakes on the text.
        iTween.Stop(burnTurnTxt.gameObject);
        burnTurnTxt.transform.setXYScale(0.1f, 0.1f);
        burnTurnTxt.text = burnTurn.ToString();
        iTween.ShakePosition(burnTurnTxt.gameObject, iTween.Hash("x", 0.07f, "time", 0.5f));
        if (burnTurn > 5)
        {
            iTween.ScaleTo(burnTurnTxt.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 1.5f));
        }
    }

    void launchMineral()
    {
        // A launch is refused when the slot is inactive or not free, the game is paused, a launch
        // to this slot is pending, the gun is disabled or a popup is open.
        if (isActive && !game.gameIsPaused() && !isAddingElement && isFree() && game.board.mineralGun.isLaunchEnable() && game.currentPopup == null)
        {
            if (game.board.btInventory == null || game.board.btInventory.getItem() == null)
            {
                // The undo state is saved before any change, even when the mineral check below
                // then skips the launch.
                game.saveForUndo();
                var mineral = game.board.mineralGun.getCurrentMineral();
                if (mineral != null && !game.board.isDuringFusion())
                {
                    // The punch grows with nature: nature 0 gives none, nature 2 gives -1 on both
                    // axes, and natures above 1 also punch the board.
                    var scaleMulti = -mineral.getNature() * 0.5f;
                    iTween.PunchScale(this.gameObject, iTween.Hash("x", scaleMulti, "y", scaleMulti, "time", 0.5f));
                    if (mineral.getNature() > 1)
                    { 
                        iTween.PunchScale(game.board.gameObject, iTween.Hash("x", -0.1f, "y", -0.1f, "time", 0.5f, "delay", 0.05f));
                    }
                    game.board.mineralGun.launchMineral(this.transform.position);
                    isAddingElement = true;
                    StartCoroutine(WaitAndAddElement(mineral.transform));
                }
            }
            else if (game.board.btInventory != null)
            {
                GameObject item = game.board.btInventory.getItem().gameObject;
                game.displayTextMessage(LanguageManager.Instance.getString("use_inventory_item_first"));
                iTween.Stop(item);
                item.transform.setXYLocalPositions(0f, 0.2f);
                iTween.PunchPosition(item, iTween.Hash("y", 0.5f, "time", 1f, "easeType", "easeOutBounce"));
            }
        }
    }

    /// <summary>
    /// addElement starts the fusion coroutine before game.updateTurn runs.
    /// </summary>
    public IEnumerator WaitAndAddElement(Transform pElement) {
        yield return new WaitForSeconds(0.3f);
        this.addElement(pElement);
        game.updateTurn();
    }

    /// <summary>
    /// Places the element like addElement but stops its tweens first, leaves its rotation as it is,
    /// applies no magic and starts no fusion check.
    /// </summary>
    public void addElementDirect(Transform pElement)
    {
        iTween.Stop(pElement.gameObject);
        this.element = pElement;
        this.element.parent = transform;
        this.element.position = new Vector3(transform.position.x, transform.position.y, -1);
        this.element.localScale = new Vector3(1, 1, 1);
        element.GetComponent<Collider2D>().enabled = true;
		SpriteRenderer elementSprite =this.element.GetComponent<SpriteRenderer>();
		if (elementSprite != null) {
			elementSprite.sortingLayerName = "Elements";
			elementSprite.sortingOrder = 1;
		}
        TrailRenderer trail = element.GetComponent<TrailRenderer>();
        if (trail != null) {
            trail.enabled = false;
        }
    }

	/// <summary>
	/// Parents the element, resets rotation and scale, optionally snaps it to the slot centre at z
	/// -1, draws it on the "Elements" layer and turns off its trail. A magic slot adds one magic to
	/// an Element, and the board's fusion check starts last, after the element is in place.
	/// </summary>
	public void addElement(Transform pElement, bool pSetPosition){
		this.element = pElement;
        this.element.parent = transform;
        this.element.rotation = Quaternion.identity;
        if (pSetPosition) {
            this.element.position = new Vector3(transform.position.x, transform.position.y, -1);
        }
		this.element.localScale = new Vector3(1, 1, 1);
		element.GetComponent<Collider2D>().enabled = true;
		isAddingElement = false;
		SpriteRenderer elementSprite =this.element.GetComponent<SpriteRenderer>();
		if (elementSprite != null) {
			elementSprite.sortingLayerName = "Elements";
			elementSprite.sortingOrder = 1;
		}
		if (element.GetComponent<TrailRenderer> () != null) {
			element.GetComponent<TrailRenderer> ().enabled = false;
		}
		if(this.isMagic() && pElement.GetComponent<Element>() != null){
			pElement.GetComponent<Element>().addMagic(1);
		}
		StartCoroutine(game.board.waitForNextFusion(this, 0));
	}

    public void addElement(Transform pElement)
    {
        addElement(pElement, true);
    }

	public void addElementWithoutPosition(Transform pElement) {
		addElement (pElement, false);
	}

	public bool isBurnt() {
		return burnTurn >0;
	}

	public int getBurnTurn() {
		return burnTurn;
	}

	public void burn(){
		// Uses Blacksmith's burn length without forcing a recolour.
		this.setBurn(Blacksmith.Instance.getNumberOfBurnTurn(), false);
	}

    public void setBurn(short pNbTurn, bool pForceUpdate)
    {
        // Defaults pDefroze to true.
        setBurn(pNbTurn, pForceUpdate, true);
    }

    /// <summary>
    /// The count is stored first. Only a positive burn with no sprite yet creates the sprite, may
    /// spawn a sausage in the sausage boss fight and plays the burn effect. Otherwise pForceUpdate
    /// recolours, and a count of zero or less calls deburn. Example: setBurn(3, false) on a slot
    /// that already has its sprite only changes the count.
    /// </summary>
    public void setBurn(short pNbTurn, bool pForceUpdate, bool pDefroze){
		this.burnTurn = pNbTurn;
		if (this.burnSprite==null && pNbTurn > 0) {
			this.burnSprite = Instantiate (game.board.slotBurn);
			this.burnSprite.transform.parent = this.transform;
			this.burnSprite.transform.localPosition = new Vector3(0, 0, 0);
			this.updateColorBurn ();
			if (this.isEmpty() && game.session.getBossId()==(int)Constants.NPC_ID.BOSS_SAUSAGE && !isWaitingForElement && !game.tournamentActive) {
				Sausage sausage = Instantiate(game.board.sausagePrefab);
				addElement(sausage.transform);
				sausage.init(game.session.getNpcPosition(0));
			}
			if (pDefroze) {
				game.board.displayBurnGFX(this);
			}
		}else if(pForceUpdate){
			this.updateColorBurn ();
		}else if(pNbTurn<=0){
			this.deburn ();
		}
        // A positive burn with pDefroze asks the board to thaw the slot.
        if(pNbTurn > 0 && pDefroze) { game.board.defrozAfterBurn(this); }
	}

	/// <summary>
	/// Example: 2 goes to 1 and recolours, 1 goes to 0 and calls deburn, 0 stays 0.
	/// </summary>
	public void updateTurn() {
		if (this.burnTurn > 0) {
			this.burnTurn--;
			if(this.burnTurn<=0){
				this.deburn();
			}else if(this.burnSprite!=null){
				this.updateColorBurn();
			}
		}
	}

	private void updateColorBurn(){
        // The float cast avoids integer division. Example: if getNumberOfBurnTurn returned 20, 10
        // turns left gives alpha 1.0 and 5 left gives 0.75.
        this.burnSprite.color = new Color(1, 1, 1, ((float)(this.burnTurn + 10) / Blacksmith.Instance.getNumberOfBurnTurn()));
        if (burnTurn <= 5  && burnTurn > 0)
        {
            burnTurnTxt.gameObject.SetActive(true);
            burnTurnTxt.transform.setXYScale(0.1f, 0.1f);
            iTween.PunchScale(burnTurnTxt.gameObject, iTween.Hash("x", 0.05f, "y", 0.05f, "time", 0.3f));
            burnTurnTxt.text = burnTurn.ToString();
        }
        else
        {
            burnTurnTxt.gameObject.SetActive(false);
        }
    }

	/// <summary>
	/// The count and text are reset in every case; the sprite shrink, board effect and cool-down
	/// sound happen only when a sprite exists.
	/// </summary>
	public void deburn(){
        burnTurn = 0;
		if (this.burnSprite) {
			this.burnSprite.color = new Color(1, 1, 1, 1);
			iTween.ScaleTo(this.burnSprite.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.5f, "delay", 0.3f));
			// The burn sprite is destroyed once it has shrunk.
			Destroy (this.burnSprite.gameObject, 0.5f);
            game.board.displaySlotBurntDisapear(this);
            game.playSound(SoundManager.SOUND_ID.COOL_DOWN);
		}
        burnTurnTxt.gameObject.SetActive(false);
    }

	public bool isMagic() {
		return this.magic;
	}
	/// <summary>
	/// Acts only on a change: true spawns a particle system parented to the slot, false destroys
	/// it.
	/// </summary>
	public void setMagic(bool pMagic) {
		if (this.magic != pMagic) {
			this.magic = pMagic;
			this.updateDisplay ();
			if (this.magic) {
				this.magicParticleSystem = Instantiate (game.board.magicParticleSystem);
				this.magicParticleSystem.transform.position = this.transform.position;
				this.magicParticleSystem.transform.parent = this.transform;
			} else {
				Destroy (this.magicParticleSystem.gameObject);
			}
		}
	}

	public bool isFrozen() {
		return this.freeze;
	}
	/// <summary>
	/// Freezing is refused while burnt, but unfreezing is allowed. Sounds and the frost effect play
	/// only on a real change, while updateDisplay runs on every accepted call.
	/// </summary>
	public void setFreeze(bool pValue) {
		if (!pValue || !this.isBurnt ()) {
			if (this.freeze && !pValue) {
                game.board.displaySlotFrostDisapear(this);
                game.playSound(SoundManager.SOUND_ID.UNFREEZE);
            }
            if (!this.freeze && pValue)
            {
                game.playSound(SoundManager.SOUND_ID.FREEZE);
            }
            this.freeze = pValue;
			this.updateDisplay ();
		}
	}

	/// <summary>
	/// The sprite index is magic*2 + freeze: 0 plain, 1 frozen, 2 magic, 3 magic and frozen. Magic
	/// slots draw at order 1, above plain ones at 0.
	/// </summary>
	private void updateDisplay() {
		SpriteRenderer mySpriteRenderer = GetComponent<SpriteRenderer>();
		if(this.magic){
			if(this.freeze){
				mySpriteRenderer.sprite = Camera.main.GetComponent<TileSpriteManager>().slots[3];
			}else{
				mySpriteRenderer.sprite = Camera.main.GetComponent<TileSpriteManager>().slots[2];
			}
			mySpriteRenderer.sortingOrder = 1;
		}else{
			if(this.freeze){
				mySpriteRenderer.sprite = Camera.main.GetComponent<TileSpriteManager>().slots[1];
			}else{
				mySpriteRenderer.sprite = Camera.main.GetComponent<TileSpriteManager>().slots[0];
			}
			mySpriteRenderer.sortingOrder = 0;
		}
	}

	public bool isMineral(){
		// A nature of -1 stands for no mineral.
		return (this.getMineralNature () != -1);
	}

	public bool isWeapon(){
		return (this.getWeapon () != null);
	}

	public Weapon getWeapon() {
		if (element != null) {
			return element.GetComponent<Weapon>();
		}
		return null;
	}

	public short getMineralNature(){
		if (this.getMineral () != null) {
			return this.getMineral ().getNature ();
		}
		return -1;
	}

	public Mineral getMineral(){
		if (element != null) {
			return element.GetComponent<Mineral>();
		}
		return null;
	}

	public Molt getMolt(){
		if (element != null) {
			return element.GetComponent<Molt>();
		}
		return null;
	}

	public Gem getGem(){
		if (element != null) {
			return element.GetComponent<Gem>();
		}
		return null;
	}
    
    public void removeElement() {
        this.element = null;
        isAddingElement = false;
    }

    /// <summary>
    /// Snaps any held element back to the slot centre at z -1, even though the result is then
    /// false.
    /// </summary>
    public bool isFree ()
	{
        if (element != null)
        {
            element.position = new Vector3(transform.position.x, transform.position.y, -1);
        }
		return this.isEmpty() && !isBurnt ()  && !this.freeze;
	}

    public bool isEmpty ()
	{
        return element == null;
	}

	public Transform getElement ()
	{
		return element;
	}

	public short getIndex () {
		return index;
	}

    public void destroyElement() {
        destroyElement(0);
    }

    public void destroyElement(bool pForUndo)
    {
        destroyElement(0, pForUndo);
    }

    /// <summary>
    /// The delay is in seconds and the removal is not for undo.
    /// </summary>
    public void destroyElement(float pDelay) {
		destroyElement (pDelay, false);
    }

    /// <summary>
    /// Minerals have their magic reset to 0 and go back through GameObjectPoolManager; other
    /// objects are destroyed. The null check covers an object destroyed during the wait.
    /// </summary>
    private IEnumerator waitAndDestroyElement(GameObject pGameObject, float pDelay) {
        yield return new WaitForSeconds(pDelay);
        if (pGameObject != null) 
        {
            if (pGameObject.GetComponent<Mineral>())
            {
				pGameObject.GetComponent<Element>().setMagic(0);
                GameObjectPoolManager.Destroy(pGameObject);
			}
			else {
				Destroy (pGameObject);
			}
		}
    }

	/// <summary>
	/// The slot forgets the element at once while the object lives until the delay ends. Outside
	/// undo and tournaments, a burnt slot in the sausage boss fight gets a new sausage straight
	/// away.
	/// </summary>
	public void destroyElement (float pDelay, bool pForUndo){
        if (this.element != null)
        {
            StartCoroutine(waitAndDestroyElement(element.gameObject, pDelay));
			this.element = null;
			isAddingElement = false;
			if(!pForUndo && this.isBurnt() &&  game.session.getBossId()==(int)Constants.NPC_ID.BOSS_SAUSAGE && !game.tournamentActive){
				Sausage sausage = Instantiate(game.board.sausagePrefab);
				addElement(sausage.transform);
				sausage.init(game.session.getNpcPosition(0));
			}
		}
    }

	/// <summary>
	/// The element is flung by physics: a random push of -10..10 sideways and 5..10 up, with spin,
	/// and it is destroyed after 1 s.
	/// </summary>
	public void destroyElementWithAnimation(){
        if (this.element != null) {
			this.element.gameObject.AddComponent<Rigidbody2D> ();
			this.element.GetComponent<Rigidbody2D> ().mass = 0.1f;
			this.element.GetComponent<Rigidbody2D> ().drag = 0;
			this.element.GetComponent<Rigidbody2D> ().AddForce (new Vector2 (UnityEngine.Random.Range(-10f,10f), UnityEngine.Random.Range(5f,10f)));
			this.element.GetComponent<Rigidbody2D> ().AddTorque(UnityEngine.Random.Range(-1000f,1000f));
			StartCoroutine (waitAndDestroyElement (element.gameObject, 1f));
			this.element=null;
			isAddingElement = false;
		}
	}

	/// <summary>
	/// The element travels through the fixed point (3, 1, 0) to pPosition, shrinks from 0.7 s and
	/// is destroyed after 1 s. The slot is cleared even when it was already empty.
	/// </summary>
	public void destroyElementWithAnimation(Vector3 pPosition) {
		if (this.element != null) {
			Vector3[] path=new Vector3[2];
			path[0]=new Vector3(3, 1, 0);
			path[1]=pPosition;
			iTween.MoveTo (element.gameObject, iTween.Hash ("path", path, "time", UnityEngine.Random.Range(0.8f,1.3f), "delay", 0.2f));
			iTween.ScaleTo (element.gameObject, iTween.Hash ("x", 0f , "y", 0f, "time", 0.3f, "delay", 0.7f));
			StartCoroutine (waitAndDestroyElement (element.gameObject, 1f));
		}
		this.element=null;
		isAddingElement = false;
	}

}
