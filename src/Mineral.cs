using System.Linq;
using UnityEngine;

/// <summary>
///   Is the class that represents the mineral element.
/// </summary>
public class Mineral : Element
{

    /// <summary>
    ///   Changes the mineral nature, and set his characteristics from the json translation.
    /// </summary>
    /// <param name="pNature"> Mineral nature </param>
    public void setNature(short pNature)
    {
        // Natures 0 and below are ignored and leave the mineral unchanged.
        if(pNature > 0)
        {
            // Mineral id is nature minus one: nature 1 gives id 0.
            setId( (short)(pNature - 1) );
            mName         = LanguageManager.Instance.getStringArray("mineral_names[]", pNature - 1);
            mDescription  = LanguageManager.Instance.getStringArray("mineral_description[]", pNature - 1);
            nature        = pNature;
            GetComponent<SpriteRenderer>().sprite = Camera.main.GetComponent<TileSpriteManager>().minerals[pNature - 1];
        }
    }
}
