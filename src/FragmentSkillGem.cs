using System.Linq;
using UnityEngine;

/// <summary>
///   Is the class that represents the fragment skill gem element.
/// </summary>
public class FragmentSkillGem : Element
{
    private const short mQteForFusion = 4;

    /// <summary>
    ///   Changes the id of the item, and set his characteristics from the json translation.
    /// </summary>
    /// <param name="pItemId"> The id of the item </param>
    public void setId(short pItemId)
    {
        mItemId       = pItemId;
        mName         = LanguageManager.Instance.getString("fragment_skill_gem_name");
        mDescription  = LanguageManager.Instance.getString("fragment_skill_gem_description");
    }
    

    /// <summary>
    ///   Gets quantity required to get a skill gem.
    /// </summary>
    /// <returns> Quantity required. </returns>
    public short QteForFusion
    {
        get
        {
            return mQteForFusion;
        }
    }
}
