/*
 * End-of-session recap screen. init shows the score, gold and XP gauge, then starts one coroutine
 * per finished NPC, one second apart. Each coroutine adds that NPC's row, XP and score. A final
 * coroutine runs after the last row, may award a reward chest and shows the next button. setIsOver
 * then decides what screen follows the recap.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Recap : MonoBehaviour
{
    /// <summary>
    /// Set when the recap has finished, either by waitAndOverRecap or by the setIsOver methods.
    /// isOver reports it.
    /// </summary>
    private bool mIsOver = false;
    public IncrementalText scoreValue;
    public IncrementalText goldValue;
    public XpGauge xpGauge;
    public Transform bgBook;
    public buttonRecapNext btRecapNext;
    public buttonRecapFast btRecapFast;
    public TextMesh newHighscore;
    public Sprite [] allStatisIcons;

    public NpcRecapView firstNpcRecapView;
    public Transform firstNpcRecapViewPosition;
    private Game game;
    /// <summary>
    /// The level before this recap's XP is added. The chest logic uses it to detect having just
    /// reached the shop unlock level.
    /// </summary>
    short playerLevelAtTheStart;

    List<Transform> heroesHappy;
    List<Transform> heroesNotHappy;

    void Awake()
    {
        btRecapNext.gameObject.SetActive(false);
        heroesHappy = new List<Transform>();
        heroesNotHappy = new List<Transform>();
    }

	// Use this for initialization
    public void init(Session pSession)
    {
        // The gauge uses the start level's XP bounds, so the XP added per row fills the gauge from
        // the current value.
        playerLevelAtTheStart = Blacksmith.Instance.getLevel();
        game = Camera.main.GetComponent<Game>();

        xpGauge.init(Blacksmith.Instance.getXpMinForLevel(playerLevelAtTheStart), Blacksmith.Instance.getXp(), Blacksmith.Instance.getXpMaxForLevel(playerLevelAtTheStart));


        newHighscore.gameObject.SetActive(false);

        scoreValue.setTextDirect(game.getScore());
        goldValue.setTextDirect(PlayerInfo.Instance.getGold());

        // i is the delay in seconds for each row. It starts at 1 for the first NPC and adds 1 for
        // each one after. j is the row index that sets the vertical position.
        float i = 0;
        int j = 0;
        bool boolhappier = false;
        short npcHappierIndex = -1;
        int happiness = 0;
        int happinessTemp = 0;


        foreach (KeyValuePair<short, short> pair in pSession.getListOfFinishNpc())
        {
            i++;
            StartCoroutine(displayNpc(pair.Key, pair.Value, i, pSession, j)); 
            j++;

             if(pair.Value > 0 )
             {
                 happinessTemp = Blacksmith.Instance.getStatisfactionPercent(pair.Key);

                 // With >=, a later NPC tied on satisfaction takes the place of an earlier one.
                 // NPC ids 0 and 1 never count as the happiest.
                 if((happinessTemp >= happiness && (pair.Key != 0 && pair.Key != 1) ))
                 {
                     boolhappier = true;
                     happiness = happinessTemp;
                     npcHappierIndex = pair.Key;
                 }
             }
        }

        
        // Ends two seconds after the last row. For example, three NPCs appear at 1, 2 and 3 s, and
        // the recap ends at 5 s.
        StartCoroutine(waitAndOverRecap(i + 2.0f, boolhappier, npcHappierIndex));
    }

    /// <summary>
    /// A direct update sets the score text at once. Otherwise the text animates and a sound plays,
    /// which is how each NPC row's score is shown.
    /// </summary>
    public void addToScore(int pScore, bool pDirect)
    {
        game.addScoreDirect(pScore);
        
        if(pDirect)
        {
            scoreValue.setTextDirect(game.getScore());
        }
        else
        {
            scoreValue.setText(game.getScore());
            game.playSound(SoundManager.SOUND_ID.OVER_EXPECTATION, 3);
        }
     }

     private IEnumerator waitAndOverRecap(float pDelay, bool pOneHappy, short pNpcHappierIndex)
     {
         yield return new WaitForSeconds(pDelay);


         mIsOver = true;

         // Chests are only given when the game is not over and the shop is unlocked. The first
         // matching case wins: a GOD boss, then an adventurer as the happiest NPC with its quest
         // done, then any boss with a happy NPC, then a random gift.
         if (!game.gameIsOver() && Blacksmith.Instance.getLevel() >= TutorialManager.LEVEL_FOR_UNLOCK_SHOP)
         {
             if (game.session.getBossId() == (int)Constants.NPC_ID.GOD)
             {
                 game.displayPopupRewardChest(Constants.CHEST_TYPE.ADVENTURER, LanguageManager.Instance.getString("netherion_win"), (short)Constants.NPC_ID.GOD);
             }
             else if (pNpcHappierIndex == (int)Constants.NPC_ID.ADVENTURER)
             {
                 if (game.session.AdventurerQuestDone)
                 {
                     game.displayPopupRewardChest(Constants.CHEST_TYPE.ADVENTURER, LanguageManager.Instance.getString("quest_loot"), pNpcHappierIndex);
                 }
             }
             else if (game.session.getBossId() != -1 && pOneHappy)
             {
                 if (game.session.getBossId() == (int)Constants.NPC_ID.GOD)
                 {
                     game.displayPopupRewardChest(Constants.CHEST_TYPE.ADVENTURER, LanguageManager.Instance.getString("happy_customer"), game.session.getBossId());
                 }
                 else
                 {
                     game.displayPopupRewardChest(Constants.CHEST_TYPE.BOSS, LanguageManager.Instance.getString("happy_customer"), game.session.getBossId());
                 }
             }
             else if (Blacksmith.Instance.getLevel() == TutorialManager.LEVEL_FOR_UNLOCK_SHOP && playerLevelAtTheStart == TutorialManager.LEVEL_FOR_UNLOCK_SHOP - 1 || (pOneHappy && UnityEngine.Random.Range(0, 2) == 0 && pNpcHappierIndex != 0 && pNpcHappierIndex != 1))
             {
                 // One gift in ten is a boss chest, and the rest are common chests.
                 if (UnityEngine.Random.Range(0, 10) == 0)
                 {
                     game.displayPopupRewardChest(Constants.CHEST_TYPE.BOSS, LanguageManager.Instance.getString("gift_by_hero"), pNpcHappierIndex);
                 }
                 else
                 {
                     game.displayPopupRewardChest(Constants.CHEST_TYPE.COMMON, LanguageManager.Instance.getString("gift_by_hero"), pNpcHappierIndex);
                 }
             }
         }


         // Losing to the GOD boss still gives a common chest, with the loss text.
         if (game.gameIsOver() && game.session.getBossId() == (int)Constants.NPC_ID.GOD)
         {
             game.displayPopupRewardChest(Constants.CHEST_TYPE.COMMON, LanguageManager.Instance.getString("netherion_lose"), (short)Constants.NPC_ID.GOD);
         }

         displayNextButton();

         // Turns off the fast button and returns time to normal speed once the recap is done.
         btRecapFast.gameObject.SetActive(false);
         btRecapFast.timeToNormal();
     }

     public void displayNextButton()
     {
         // The activeSelf guard makes repeat calls harmless, so the high score check and its
         // animation run at most once per recap.
         if (!btRecapNext.gameObject.activeSelf)
         {

             if (PlayerInfo.Instance.checkAndsetHighScore(game.getScore()))
             {
                 newHighscore.gameObject.SetActive(true);
                 iTween.ScaleFrom(newHighscore.gameObject, iTween.Hash("x", .5f, "y", .5f, "time", 0.3f));
             }

             btRecapNext.gameObject.SetActive(true);
         }
       
     }

     /// <summary>
     /// Waits its turn, then creates a row 0.8 units lower per index. It adds the NPC's XP and
     /// score, records the mini portrait by mood, and shows the row.
     /// </summary>
     IEnumerator displayNpc(short pNpcId, short isHappy, float pDelay, Session pSession, int pIndex)
     {
         yield return new WaitForSeconds(pDelay);
         NpcRecapView ncpRecap = Instantiate(firstNpcRecapView, new Vector3(firstNpcRecapViewPosition.transform.position.x, firstNpcRecapViewPosition.transform.position.y - 0.8f * pIndex, 0), Quaternion.identity) as NpcRecapView;
         ncpRecap.transform.parent = this.transform;
         int xpValue = 0;
         int difficulty = 0;

         short satisfaction = (short)Blacksmith.Instance.getNbNpcSatisfied(pNpcId);


         SpriteRenderer miniNpc = Instantiate(ncpRecap.miniNpc);
         miniNpc.transform.parent = this.transform;

         if (isHappy > 0)
         {
             // NPC ids 0 and 1 and the adventurer keep difficulty 0. Their XP is therefore always
             // the base 10 before the modificator. Other heroes read their difficulty from hero
             // data column 7.
             if (pNpcId == 0 || pNpcId == 1)
             {
                 satisfaction = 10;
             }
             else if (pNpcId == (int)Constants.NPC_ID.ADVENTURER)
             {
                 satisfaction = 10;
             }
             else
             {
                 difficulty = int.Parse(HerosDataBase.Instance.getHerosDataValueFromIndex(pNpcId, 7));
             }


             // XP is difficulty × satisfied count + 10, then the modificator. For example,
             // difficulty 3 with 4 satisfied gives 22. An unhappy NPC gets 0 XP.
             xpValue = difficulty * satisfaction + 10;
             xpValue = Blacksmith.Instance.getXpWithModificator(xpValue);
             xpGauge.addValue(xpValue);

             heroesHappy.Add(miniNpc.transform);
         }
         else
         {
             heroesNotHappy.Add(miniNpc.transform);
         }


         //Score
         int score = xpValue * 50;
         // Score is XP × 50, so 22 XP gives 1100. Rows with no XP add no score and play no score
         // sound.
         if (score > 0)
         {
             addToScore(score, false);
         }

         ncpRecap.display(pNpcId, (short)Blacksmith.Instance.getStatisVariationForThisDay(pNpcId), xpValue, score, this);
         ncpRecap.gameObject.SetActive(true);

         game.playSound(SoundManager.SOUND_ID.CLOSE_CHEST, 2);
     }

	public void setIsOverDirect()
	{
		mIsOver = true;

        Debug.Log("setIsOverDirect");
	}

    /// <summary>
    /// Picks the screen after the recap. Finishing session 50 without game over shows victory. A
    /// game over shows the game over screen. Otherwise a full-screen ad may show when ads are due
    /// and the player's level has unlocked them. If none of these apply, the recap is simply
    /// hidden.
    /// </summary>
    public void setIsOver()
    {
        mIsOver = true;

        if (!game.gameIsOver() && game.session.getId() == 50)
        {
            game.displayVictory();
        }
        
        else if(game.gameIsOver() )
        {
            game.displayGameOver();
        }
       
        else if (PlayerInfo.Instance.shouldDisplayAds() && Blacksmith.Instance.getLevel() >= TutorialManager.LEVEL_FOR_UNLOCK_PUB)
        {
            game.showFullAdView();
        }
        else
        {
            game.hideRecap();
        }
    }

    void moveItemsToInventoryButton()
    {
        game.board.btInventory.close();
        game.board.btInventory.openWaitAndClose();
    }

    

    void displayTransitionAnim()
    {
    }

	public bool isOver()
	{
		return mIsOver ;
	}
}
