/*
 * Shows a season-change screen. The background color, the season's object, and the localized title
 * and subtitle are all picked by the season number, then the title and subtitle fade in one second
 * apart.
 */
using UnityEngine;

public class SeasonChangeView : MonoBehaviour
{
    public Color[] colors;
    public Transform[] transformSeason;
    public SpriteRenderer background;
    public TextMesh title;
    public TextMesh subTitle;

    public void displaySeason(short pSeason)
    {        
        // pSeason is 1-based, so season 1 reads index 0 of each array and string list.
        background.color = colors[pSeason - 1];
        transformSeason[pSeason - 1].gameObject.SetActive(true);

        title.text = LanguageManager.Instance.getStringArray("season_names[]", pSeason - 1);
        subTitle.text = LanguageManager.Instance.getStringArray("season_subTitles[]", pSeason - 1);

        iTween.FadeFrom(title.gameObject, iTween.Hash("amount", 0f, "time", 1f, "delay", 1f));
        iTween.FadeFrom(subTitle.gameObject, iTween.Hash("amount", 0f, "time", 1f, "delay", 2f));
    }
}
