/*
 * Fills a statistics screen with counters read from the Blacksmith and PlayerInfo singletons when
 * it starts, and switches between tab panels. Start also computes catalogue completion and the
 * total price of the best weapon of each of ten natures, passing both and the quest count to
 * achievement checks before posting the high score. display swaps the visible panel and tab
 * sprite, tracked by currentMenu.
 */
using UnityEngine;

public class Stats : MonoBehaviour {

	public TextMesh weaponsForged, heroHappy, mineralTotal, gemTotal,saussagesTotal, questTotal, adventurerQuestTotal, netheriumBonus,collectSell, betWon, highscore,maxSessionReached, maxSessionReachedDetails, questOver;
	public IncrementalText goldForBestWeapons;
	public TextMesh catalogPercentage, goldEarnt, heroBad;
	public Transform[] menu;
	public buttonStatTabs[] buttonTab;
	public IncrementalText goldPlayer;
	/// <summary>
	/// Index into both menu and buttonTab; its default of 0 matches the first panel Start shows.
	/// </summary>
	private int currentMenu;

	// Use this for initialization
	void Start () {
		goldPlayer.setTextDirect(PlayerInfo.Instance.getGold());
		weaponsForged.text = Blacksmith.Instance.nbWeaponForged.ToString();
		heroHappy.text = Blacksmith.Instance.nbHeroHappy.ToString();
		highscore.text = PlayerInfo.Instance.getHighScore().ToString();
		maxSessionReached.text = Blacksmith.Instance.maxSessionReached.ToString();
		mineralTotal.text = Blacksmith.Instance.getNbMineralCraft().ToString();
		gemTotal.text = Blacksmith.Instance.getNbGemCraft().ToString();
		questTotal.text = Blacksmith.Instance.getNbQuestsAchieved().ToString();
		adventurerQuestTotal.text = Blacksmith.Instance.getNbQuestsAdventurerAchieved().ToString();
		saussagesTotal.text = Blacksmith.Instance.nbSaussages.ToString();
		betWon.text = Blacksmith.Instance.getNbBetWon().ToString();
		collectSell.text = Blacksmith.Instance.getCollectSell().ToString();
		netheriumBonus.text = "+"+Blacksmith.Instance.getPriceNetheriumLevelModificator().ToString()+"%";
		// Only the first panel starts visible, matching the first tab's active sprite.
		menu[0].gameObject.SetActive(true);
		for(int i = 1; i < menu.Length; i++){
			menu[i].gameObject.SetActive(false);
		}
		buttonTab[0].GetComponent<SpriteRenderer>().sprite = buttonTab[0].activeSprite;
		// The third tab appears only when at least one legendary weapon is unlocked.
		buttonTab[2].gameObject.SetActive(Blacksmith.Instance.getListOfLegendaryWeaponUnlocked().Count > 0);
		int natureUnlocked = 0;
		for(int nature = 0; nature <10; nature++){
			natureUnlocked+= Blacksmith.Instance.getMaxWeaponNature(nature);
		}
		AchievementManager.Instance.checkAndReplaceAchievement (AchievementManager.ACHIEVEMENTS.READY_FOR_COMMAND, natureUnlocked);
		// Completion is natureUnlocked over MINERAL_NATURE_MAX times ten, truncated; with a
		// maximum of 5 and 23 unlocked, 23/50 gives 46%.
		catalogPercentage.text=((int)(((float)natureUnlocked/((float)Constants.MINERAL_NATURE_MAX*10))*100f)).ToString()+"%";
		SimpleJSON.JSONNode bestWeapon;
		int weaponsTotalPrice = 0;
		for(int nature = 0; nature <10; nature++){
			bestWeapon = Blacksmith.Instance.getBestJSONWeapon(nature);
			// Skips missing entries, empty strings, a quoted empty JSON string and weapons without
			// a price.
			if(bestWeapon!=null && bestWeapon != string.Empty && bestWeapon != "\"\"" && bestWeapon["price"] != null){
				weaponsTotalPrice+= (bestWeapon["price"].AsInt);
			}
		}
		goldForBestWeapons.setTextDirect(weaponsTotalPrice);
		AchievementManager.Instance.checkAndReplaceAchievement (AchievementManager.ACHIEVEMENTS.DELUXE_COLLECTION, weaponsTotalPrice);
		AchievementManager.Instance.checkAndReplaceAchievement (AchievementManager.ACHIEVEMENTS.HELPFULL, Blacksmith.Instance.getNbQuestsAchieved());
		PlayerInfo.Instance.checkAndsetHighScore(PlayerInfo.Instance.getHighScore());
		PlayerInfo.Instance.postHighscore();
	}

	public void display(int pMenu){
		// Selecting the current tab or a null panel does nothing; an index outside the arrays
		// throws.
		if(pMenu != currentMenu && menu[pMenu] != null){
			menu[currentMenu].gameObject.SetActive(false);
			menu[pMenu].gameObject.SetActive(true);
			buttonTab[currentMenu].GetComponent<SpriteRenderer>().sprite = buttonTab[currentMenu].passiveSprite;
			buttonTab[pMenu].GetComponent<SpriteRenderer>().sprite = buttonTab[pMenu].activeSprite;
			// The newly selected tab gets a punch animation and a sound.
			iTween.PunchPosition(buttonTab[pMenu].gameObject,iTween.Hash("y",0.4f,"time",0.9f));
			Game.Instance.playSound(SoundManager.SOUND_ID.BUTTON_STAT_TAB);
			currentMenu = pMenu;
		}
	}
}
