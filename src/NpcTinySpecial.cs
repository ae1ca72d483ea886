/*
 * Shows a small village special character and describes a hero's weapon order. The marker is
 * hidden in Awake; SetActive pops it in with a random delay and a spawn sound. init switches the
 * mini bubble between the reward and base sprites, and a tap opens the specials popup when none is
 * showing. NpcWantedWeapon holds a weapon id, nature, magic and gem, and Npc compares orders with
 * it.
 */
using System;
using UnityEngine;

public class NpcTinySpecial : MonoBehaviour {

	public SpriteRenderer miniBubble;
	public Sprite miniBubbleRewardSprite, miniBaseRewardSprite;
	public PopupNpcSpecials popupNpcSpecialsPrefab;

	public Constants.NPC_VILLAGE_SPECIAL myType;

	private bool hasReward;
	private short rewardType;

	void Awake() {
		this.gameObject.SetActive (false);
		// Captures the bubble's current sprite, which replaces any value assigned in the
		// inspector.
		miniBaseRewardSprite = this.miniBubble.sprite;
	}
	
	public void SetActive(bool pValue) {
		this.gameObject.SetActive (pValue);
		// Stopping earlier tweens lets a re-show restart the pop. The sound uses the same delay,
		// from 0 to 0.5 s.
		iTween.Stop (this.gameObject);

		if(pValue) {
            float delay = UnityEngine.Random.Range(0.0f, 0.5f);
			iTween.ScaleFrom(gameObject,iTween.Hash("x", 0f, "y", 0f, "time", 0.8f, "easeType", "easeOutElastic", "delay", delay) );

			Camera.main.GetComponent<Game>().playSoundDelay(SoundManager.SOUND_ID.SPAWN,delay);
		}
	}

	public void init(bool pHasReward, short pRewardType) {
		if(pHasReward) {
			this.miniBubble.sprite = this.miniBubbleRewardSprite;
		} else {
			this.miniBubble.sprite = this.miniBaseRewardSprite;
		}
		this.hasReward = pHasReward;
		this.rewardType = pRewardType;
	}

	private void OnMouseUpAsButton() {
		Game game = Camera.main.GetComponent<Game>();
		// The popup is centred on the camera at z -5 and registered as the current popup, which
		// blocks further taps.
		if(game.currentPopup == null) {
			PopupNpcSpecials popup = Instantiate(
				this.popupNpcSpecialsPrefab, 
				new Vector3(Camera.main.transform.position.x, Camera.main.transform.position.y, -5), 
				Quaternion.identity) as PopupNpcSpecials;
			
			game.currentPopup = popup.transform;
			popup.init(this.myType, this.hasReward, this.rewardType);
			game.displayBlackTransparentBG();
		}
	}
}

public class NpcWantedWeapon {
	public short id;
	public short nature;
	public short magic;
	public short gem;
	
	public NpcWantedWeapon(short pId, short pNature, short pMagic, short pGem) {
		this.id = pId;
		this.nature = pNature;
		this.magic = pMagic;
		this.gem = pGem;
	}

	/// <summary>
	/// Requires the same id, with nature, magic and gem each at least the wanted value.
	/// </summary>
	public bool compare (NpcWantedWeapon pOneOfNpcWeapon) { //this weapon should be better than (or equal to) the wanted one
		return this.id == pOneOfNpcWeapon.id && this.getNatureValid(pOneOfNpcWeapon) && this.getMagicValid(pOneOfNpcWeapon) && this.getGemValid(pOneOfNpcWeapon);
	}

	public bool getNatureValid(NpcWantedWeapon pOneOfNpcWeapon) {
		return this.nature >= pOneOfNpcWeapon.nature;
	}

	public bool getMagicValid(NpcWantedWeapon pOneOfNpcWeapon) {
		return this.magic >= pOneOfNpcWeapon.magic;
	}

	public bool getGemValid(NpcWantedWeapon pOneOfNpcWeapon) {
		return this.gem >= pOneOfNpcWeapon.gem;
	}

	/// <summary>
	/// The difference can be negative or zero; sellWeapon only counts it when positive.
	/// </summary>
	public short exceedPreference(NpcWantedWeapon pOneOfNpcWeapon) { //compare if asked nature is superior
		return (short)(this.nature - pOneOfNpcWeapon.nature);
	}
}
