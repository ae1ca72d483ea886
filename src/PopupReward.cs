/*
 * Fills a reward popup with a gold amount, a stone amount or one of three chests, and animates
 * whichever element is shown. Awake hides every reward sprite and chest, so only the element
 * switched on by the later display call becomes visible. For a chest, the ok button is hidden.
 * When the chest's scale-in tween finishes, iTween calls displayNpc by name with the NPC index,
 * which adds a display-only NPC to the popup. OnEnable plays the reward sound, and Start removes
 * the fireworks after two seconds.
 */
using System;
using UnityEngine;

public class PopupReward : MonoBehaviour {	
	public Transform goldRewardSprite;
	public IncrementalText goldRewardValue;
	public Transform stoneRewardSprite;
	public IncrementalText stoneRewardValue;
	public TextMesh title;
	public TextMesh description;
	public Transform FXBig;		
	public Transform fireWorks;	
	public Chest chestAdventurer;
	public Chest chestBoss;
	public Chest chestNormal;
	public Transform npcPosition;
	public Button buttonOk;
	
	
	/// <summary>
	/// The title is used exactly as given, while the description always comes from the localized
	/// "gold_earned" key.
	/// </summary>
	public void displayGoldReward(int pValue, string pTitle){
		goldRewardValue.setTextDirect(pValue);
		goldRewardSprite.gameObject.SetActive(true);
		title.text = pTitle;
		description.text = LanguageManager.Instance.getString("gold_earned");
		
		// UI animations
		iTween.RotateFrom(goldRewardSprite.gameObject, iTween.Hash("y", 180f,"time", 1.5f, "easeType", "easeOutElastic", "delay", 0.05f));
		// The background FX turns a full 360 degrees every 10 seconds and loops until the popup
		// object goes away.
		iTween.RotateAdd(FXBig.gameObject, iTween.Hash("z", 360f, "time", 10f, "loopType", "loop", "easeType", "linear"));
	}
	
	/// <summary>
	/// Mirrors displayGoldReward, but uses the stone sprite, the stone counter and the
	/// "stone_earned" description.
	/// </summary>
	public void displayStoneReward(int pValue, string pTitle){
		stoneRewardValue.setTextDirect(pValue);
		stoneRewardSprite.gameObject.SetActive(true);
		title.text = pTitle;
		description.text = LanguageManager.Instance.getString("stone_earned");
		
		// UI animations
		iTween.RotateFrom(stoneRewardSprite.gameObject, iTween.Hash("y", 180f,"time", 1.5f, "easeType", "easeOutElastic", "delay", 0.05f));
		iTween.RotateAdd(FXBig.gameObject, iTween.Hash("z", 360f, "time", 10f, "loopType", "loop", "easeType", "linear"));
	}
	
	/// <summary>
	/// Invoked by iTween, through the onComplete of displayChest's scale tween, with pNpcIndex as
	/// its parameter. A negative index shows nothing.
	/// </summary>
	private void displayNpc(short pNpcIndex){
		if(pNpcIndex >= 0){
			Npc newNpc = Camera.main.GetComponent<Game>().session.createNpc(pNpcIndex, false);		
			newNpc.gameObject.SetActive(true);
			newNpc.isHero = false;
			// The NPC becomes a display-only copy: it is marked as not a hero and its 2D collider
			// is destroyed, so it no longer receives 2D physics or pointer hits.
			Destroy(newNpc.GetComponent<Collider2D>());
			// Parenting to the popup makes the NPC move and be destroyed with it. It starts at the
			// popup's centre with its scale reset to 1.
			newNpc.transform.parent = this.transform;
			newNpc.transform.position = transform.position;
			newNpc.transform.localScale = new Vector3(1f, 1f, 1f);
			newNpc.hideBubbleWeapon();
			SpriteRenderer spriteRenderer;
			// Only direct children are visited. Each sprite moves to the "UI" sorting layer and 20
			// orders lower, so order 5 becomes -15.
			foreach(Transform child in newNpc.transform){
				spriteRenderer = child.GetComponent<SpriteRenderer>();
				if(spriteRenderer != null){
					spriteRenderer.sortingLayerName = "UI";
					spriteRenderer.sortingOrder -= 20;
				}
			}
			// The NPC slides from the popup centre to npcPosition's height over 0.3 s while
			// growing back from half its height.
			iTween.MoveTo(newNpc.gameObject, iTween.Hash("y", npcPosition.position.y, "time", 0.3f));
			iTween.ScaleFrom(newNpc.gameObject, iTween.Hash("y", 0.5f, "time", 0.3f, "easeType", "easeOutBack"));
			newNpc.playAnim("good");
		}
	}
	
	
	/// <summary>
	/// COMMON and BOSS pick their own chest. Any other chest type falls through to the adventurer
	/// chest with the "legendary_chest" description. pStandAlone is handed to whichever chest is
	/// chosen.
	/// </summary>
	public void displayChest(Constants.CHEST_TYPE pChestType, string pTitle, short pNpcIndex, bool pStandAlone){
		// Nothing in this class turns the ok button back on.
		buttonOk.gameObject.SetActive(false);
		Transform newChest;

		if(pChestType == Constants.CHEST_TYPE.COMMON) {
			newChest = chestNormal.transform;			
			chestNormal.gameObject.SetActive(true);
			description.text = LanguageManager.Instance.getString("normal_chest");
			chestNormal.StandAloneChest = pStandAlone;

			
		} else if(pChestType == Constants.CHEST_TYPE.BOSS) {
			newChest = chestBoss.transform;			
			chestBoss.gameObject.SetActive(true);
			chestBoss.StandAloneChest = pStandAlone;
			description.text = LanguageManager.Instance.getString("great_chest");		
			
		}else{
			newChest = chestAdventurer.transform;			
			chestAdventurer.gameObject.SetActive(true);
			chestAdventurer.StandAloneChest = pStandAlone;
			description.text = LanguageManager.Instance.getString("legendary_chest");		
		}		
		
		// With a hero index, every "@" in the title is replaced by that hero's localized name from
		// heros_names[].
		if(pNpcIndex >= 0){
			pTitle = pTitle.Replace("@", LanguageManager.Instance.getStringArray("heros_names[]", pNpcIndex));
		}
		// After this, the chest scales in from zero over 0.4 s. On completion, iTween calls
		// displayNpc on this object with pNpcIndex, even when the index is negative.
		title.text = pTitle;
		
		// UI animations
		iTween.ScaleFrom(newChest.gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f, "easeType", "easeOutElastic", "delay", 0.05f, "onComplete", "displayNpc", "oncompletetarget", this.gameObject, "onCompleteParams", pNpcIndex));
		iTween.RotateAdd(FXBig.gameObject, iTween.Hash("z", 360f, "time", 10f, "loopType", "loop", "easeType", "linear"));
	}
	

	// Use this for initialization
	void Awake () {
		// Every reward visual starts hidden, so a display call shows only its own sprite or chest.
		stoneRewardSprite.gameObject.SetActive(false);
		goldRewardSprite.gameObject.SetActive(false);
		chestAdventurer.gameObject.SetActive(false);
		chestBoss.gameObject.SetActive(false);
		chestNormal.gameObject.SetActive(false);
	}

	void OnEnable(){
		// Runs each time the popup is enabled, with the reward sound delayed by 0.1 s.
		Camera.main.GetComponent<Game>().playSoundDelay(SoundManager.SOUND_ID.POPUP_REWARD, 0.1f);
	}

	void Start () {
		// fireWorks is optional; when set, it is destroyed two seconds after Start.
		if(fireWorks != null) {
			Destroy(fireWorks.gameObject, 2f);
		}
	}
}
