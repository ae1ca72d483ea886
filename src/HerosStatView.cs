/*
 * Shows one hero NPC at a time on a stat screen, paging through the session's NPC prefabs from
 * index 2 to the last one. Start caches the Game component and the prefab count, then shows the
 * first page. gotoPrev and gotoNext keep currentPage within that range and call displayPage.
 * displayPage replaces the spawned NPC and fills the texts, the icon and the animation depending
 * on whether Blacksmith reports the NPC as met.
 */
using UnityEngine;

public class HerosStatView : StatView
{
    /// <summary>
    /// First prefab index shown; story and tournament texts are indexed relative to it, so page 2
    /// reads entry 0.
    /// </summary>
    const short heros_index = 2;
    public Transform npcPosition;
    public TextMesh nameText;
    public TextMesh description;
    public SpriteRenderer statisIcon;
    public Sprite[] allStatisIcons;
    public buttonStatPagination buttonNavPrec;
    public buttonStatPagination buttonNavNext;
    public TextMesh tournamentPower;

    private short currentPage = heros_index;
    /// <summary>
    /// displayPage destroys this instance before spawning the next, so only one NPC stays under
    /// this view.
    /// </summary>
    private Npc npcDisplayed = null;
    private Game game;
    private short npc_number;

    void Start()
    {
        game = (Camera.main).GetComponent<Game>();
        npc_number = (short)(game.session.npcPrefabs.Length);
        displayPage(heros_index,1);
    }

    private void displayPage(short pPage,short pDirection)
    {
        if (npcDisplayed != null)
            Destroy(npcDisplayed.gameObject);

        npcDisplayed = Instantiate(game.session.npcPrefabs[pPage]);
        npcDisplayed.transform.parent = transform;
        npcDisplayed.transform.position = npcPosition.position;

        iTween.ScaleFrom(npcDisplayed.gameObject, iTween.Hash("y", 0.8f, "time", 0.4f, "easeType", "easeOutBack"));

        // An unmet NPC appears as a black silhouette with "???" texts and no satisfaction icon.
        if(!Blacksmith.Instance.hasMeetThisNpc(pPage)) {
            nameText.text = "???";
            description.text = "???";
            tournamentPower.text = "???";

            npcDisplayed.colorAllSprites(Color.black);
            statisIcon.gameObject.SetActive(false);
        } else {
            nameText.text = LanguageManager.Instance.getStringArray("heros_names[]", pPage);
            description.text =  TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("heros_story[]", pPage - heros_index),230,4);
            statisIcon.gameObject.SetActive(!npcDisplayed.isAdventurer);
            // The satisfied count indexes the icon array directly, so allStatisIcons needs one
            // sprite per possible count.
            statisIcon.sprite = allStatisIcons[Blacksmith.Instance.getNbNpcSatisfied(pPage)];

            // More than 4 satisfied, or an adventurer, plays "good"; for example, 3 satisfied
            // plays "bad".
            if(Blacksmith.Instance.getNbNpcSatisfied(pPage) > 4 || npcDisplayed.isAdventurer) {
                npcDisplayed.playAnim("good");
            } else {
                npcDisplayed.playAnim("bad");
            }

            // Pages from 22 upward have no tournament effect text and show "-".
            if (pPage < 22) tournamentPower.text = TextUtilsTQ.formatString(LanguageManager.Instance.getStringArray("tournament_npc_effect_desc[]", pPage - heros_index), 140, 3);
            else tournamentPower.text = "-";
        }
        
        // At the first page Prec is hidden, and at the last page Next is hidden.
        buttonNavNext.gameObject.SetActive(currentPage < npc_number - 1);
        buttonNavPrec.gameObject.SetActive(currentPage > heros_index);

    }

    public override void gotoPrev()
    {
        if (currentPage > heros_index)
        {
			currentPage--;
            displayPage(currentPage,-1);
        }
    }

    public override void gotoNext()
    {
        if (currentPage < npc_number -1)
        {
			currentPage++;
            displayPage(currentPage,0);
        }
    }
}
