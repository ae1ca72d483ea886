/*
 * Shows a skill's detail popup, which flies from the skill's view to the camera centre. The popup
 * lists the name, the price of the selected level, the owned-level icons, the description and a
 * per-level explanation object. init must run first: it records the source position and the owned
 * level from Blacksmith, then calls displaySkillLevel. displaySkillLevel can be called again to
 * select another level, and getCurrentSkillShowned reports that selection. close, also reached
 * with Escape while this is the game's current popup, animates back and destroys the object.
 */
using UnityEngine;

public class PopupSkill : MonoBehaviour {
	/// <summary>
	/// Owned level LEVEL_MAX-1, which is 3, is treated in init as the last one, and
	/// displaySkillLevel treats level 4 or higher as beyond the icons.
	/// </summary>
	private const short LEVEL_MAX = 4;

	public SpriteRenderer icon;
	public TextMesh name;
	public TextMesh description;
	public TextMesh price;
	private Vector3 itemPosition;
	
	public SpriteRenderer[] levelIcons;
	public SkillView skillView;
	public buttonBuySkill buttonBuy;
	public SpriteRenderer skillSelector;
	public Transform[] skillExplications;
	private short currentLevelSkill;
	private short currentSkillShowned;
	
	public void init(SkillView pSkillView){
		skillView = pSkillView;
		icon.sprite = pSkillView.icon.sprite;
		// The popup starts flipped 180 degrees on y and tilted 10 on z at the skill view's
		// position. init's two tweens then move it to the camera and unrotate it.
		gameObject.transform.rotation = Quaternion.Euler(new Vector3(0f, 180f, 10f));
		gameObject.transform.localScale = new Vector3(1f, 1f, 1f);
		itemPosition = pSkillView.transform.position;
		gameObject.transform.position = new Vector3(itemPosition.x, itemPosition.y, gameObject.transform.position.z);
		
		
		string tempName = LanguageManager.Instance.getStringArray("skills_names[]", pSkillView.getId());
		// Line breaks inside the localized name are flattened to spaces.
		tempName = tempName.Replace('\n', ' ');
		name.text = tempName;
		
		
		
		// With level 1 owned, level 2 is shown; with level 3 owned, level 3 itself is shown.
		currentLevelSkill = Blacksmith.Instance.getSkillLevel((short)pSkillView.getId());
		if(currentLevelSkill == LEVEL_MAX-1){
			displaySkillLevel(currentLevelSkill);
		}else{
			displaySkillLevel(currentLevelSkill+1);
		}
		
		iTween.MoveTo(gameObject, iTween.Hash("x", Camera.main.transform.position.x, "y", Camera.main.transform.position.y, "time", 0.5f));
		iTween.RotateTo(this.gameObject, iTween.Hash("y", 0f, "z", 0f, "time", 0.7f, "easeType", "easeOutBack"));
	}
	
	public void displaySkillLevel(int pSkillLevel){
		currentSkillShowned = (short) pSkillLevel;
		
		// Display price
		int tempPrice = 0;
		// The price sums every level above the owned one, up to the shown level. For example,
		// owned 1 and showing 3 gives 3+2 = 5, and showing a level at or below the owned one gives
		// 0.
		for(int i=pSkillLevel;i>0; --i){
			if(i > currentLevelSkill) {
				tempPrice += i;
			}
		}

		
		price.text   = tempPrice.ToString();
		
		for(short i=0, len=(short)levelIcons.Length; i < len; i++){
			// Only owned levels are lit: owned level 2 lights icons 0 and 1.
			levelIcons[i].gameObject.SetActive(i < currentLevelSkill);
		}
		
		// The selector sits on the shown level's icon. The buy button is enabled only for a level
		// above the owned one. At level 4 or higher, the selector stays on icon 2 and buying is
		// disabled.
		if(pSkillLevel < (LEVEL_MAX)) {
			skillSelector.transform.position = levelIcons[pSkillLevel-1].transform.position;
			buttonBuy.GetComponent<Button>().setActive(pSkillLevel > currentLevelSkill);
		} else {
			skillSelector.transform.position = levelIcons[LEVEL_MAX-2].transform.position;
			buttonBuy.GetComponent<Button>().setActive(false);
		}
		
		// Each skill has three description and explanation slots, so skill 2 at level 1 uses index
		// 6. Only the slot for the shown level is activated, and only when that index fits inside
		// skillExplications.
		int showExplicationNumber = (skillView.getId()*3) + pSkillLevel - 1;
		description.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("skills_description[]", showExplicationNumber), 160, 3);
		if(showExplicationNumber < skillExplications.Length){
			for(int i=0; i < 3; i++){
				int indexExplication = (skillView.getId()*3) + i;
				skillExplications[indexExplication].gameObject.SetActive(i == (pSkillLevel-1));
			}
		}
	}
	
	public short getCurrentSkillShowned(){
		return this.currentSkillShowned;
	}
	
	void Update() {
		if (Input.GetKeyUp (KeyCode.Escape)) {
			Game game = Camera.main.GetComponent<Game>();
			if( game.currentPopup != null && game.currentPopup.GetComponent<PopupSkill>() == this){
				close();
			}
		}
	}
	
	/// <summary>
	/// The game is told that the popup is closed before the 0.4 s return animation. The object is
	/// destroyed after 0.5 s.
	/// </summary>
	public void close() {		
		/// Start fermeture
		Camera.main.GetComponent<Game>().closePopup();
		
		// Animation fermeture
		iTween.MoveTo(gameObject, iTween.Hash("x", itemPosition.x, "y", itemPosition.y, "time", 0.4f));
		iTween.ScaleTo(gameObject, iTween.Hash("x", 0f, "y", 0f, "time", 0.4f));
		iTween.RotateTo(this.gameObject, iTween.Hash("y", 180f, "z", 10f, "time", 1f));
		Destroy(gameObject, 0.5f);
	}
}
