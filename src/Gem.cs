using System.Linq;
using UnityEngine;

/// <summary>
///   Is the class that represents the gem element.
/// </summary>
public class Gem : Element
{
    public SpriteRenderer fx;

    /// <summary>
    ///   Changes the gem nature, and set his characteristics from the json translation.
    /// </summary>
    /// <param name="pNature"> Gem nature </param>
    public void setNature(short pNature)
    {
        fx.gameObject.SetActive(false);
        // Gem ids start at 18 for nature 1, so nature 1 gives id 18; nature 0 or below gives a
        // negative table index.
        setId((short) (pNature - 1 + 18));
        mName         = LanguageManager.Instance.getStringArray("gem_name[]", pNature - 1);
        mDescription  = LanguageManager.Instance.getStringArray("gem_description[]", pNature - 1);
        GetComponent<SpriteRenderer>().sprite = Camera.main.GetComponent<TileSpriteManager>().gems[pNature - 1];
        nature = pNature;
        // A gem's gem bonus equals its nature.
        mGem   = nature;
    }


    /// <summary>
    /// pDirection is not used; the effect always drifts right and loops.
    /// </summary>
    public void displayFx(short pDirection)
    {
        fx.gameObject.SetActive(true);
        iTween.MoveAdd(fx.gameObject, iTween.Hash(new object[] { "x", 1f, "time", 2f, "loopType", "loop" }));
        iTween.ScaleTo(fx.gameObject, iTween.Hash(new object[] { "x", 1f, "y", 1f, "time", 2f, "loopType", "loop" }));
    }

}
