/*
 * Displays one skill of an academy screen: its name, its icon and one pip per level, starting from
 * the level Blacksmith stores. Clicking opens the skill popup only when no popup is open. reinit
 * clears the level to zero in both the view and Blacksmith.
 */
using UnityEngine;

public class SkillView : MonoBehaviour {

    public TextMesh name;
	public SpriteRenderer icon;
    public SpriteRenderer[] levelIcons;

    public SpriteRenderer buttonIcon;

    public SpriteRenderer lockClosed;
    public Sprite lockOpenSprite;

    short id;
    short currentLevel;

    Academy academy;
	
    void OnMouseUpAsButton() {
        Game game = Camera.main.GetComponent<Game>();
        if (game.currentPopup == null) {
            game.displaySkillPopup(this.GetComponent<SkillView>());
            iTween.PunchScale(this.gameObject, iTween.Hash("amount", new Vector3(0.2f, 0.2f, 0f), "time", .3f));
        }
    }

    /// <summary>
    /// academy is set first because setLevel calls academy.updateText.
    /// </summary>
    public void init(short pId, Academy pAcademy) {
		academy = pAcademy;
        name.text = LanguageManager.Instance.getStringArray("skills_names[]",pId);
        id = pId;
        setLevel(Blacksmith.Instance.getSkillLevel(pId));

        icon.sprite = pAcademy.iconSprites[id];

        // Odd skill ids have their icon shifted right by 0.65 units.
        if (id % 2 == 1) {
            icon.transform.setXPosition(icon.transform.position.x + 0.65f);
        }
    }

    public int getId() {
        return id;
    }

    public int getCurrentLevel() {
        return currentLevel;
    }

    public void setLevel(short pLevel) {
        short levelIconLength = (short)levelIcons.Length;
        currentLevel = pLevel;

        for (short i = 0; i < levelIconLength; i++) {
            // Pip i is shown only when i is below the level, so level 2 lights pips 0 and 1.
            levelIcons[i].GetComponent<Renderer>().enabled = (i < currentLevel);
        }
		academy.updateText();
    }

    /// <summary>
    /// Returns currentLevel plus 0+1+…+(currentLevel-1), so level 3 returns 3+0+1+2 = 6.
    /// </summary>
    public short reinit() {
        short level = currentLevel;
        for (short i = 0; i < currentLevel; i++) {
            levelIcons[i].GetComponent<Renderer>().enabled = false;
            level += i;
        }
        currentLevel = 0;

        Blacksmith.Instance.setSkillLevel(id, 0);

        return level;
    }
}
