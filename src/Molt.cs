using System;
using System.Linq;
using UnityEngine;

/// <summary>
///   Is the class that represents the molt element.
/// </summary>
public class Molt : Element
{
    private short type;

    /// <summary>
    ///   Changes the id of the item, and set his characteristics from the json translation.
    /// </summary>
    /// <param name="pType"> Type of the molt </param>
    public void setType(short pType)
    {
        // Molt ids start at 6, so type 0 gives id 6.
        setId((short) (6 + pType));
        mName         = LanguageManager.Instance.getStringArray("molt_name[]", pType);
        mDescription  = LanguageManager.Instance.getStringArray("molt_description[]", pType);
        // A molt cannot be clicked until setNature gives it a nature above 0.
        GetComponent<BoxCollider2D>().enabled = false;
        type          = pType;
        // Only types 0 to 3 have empty mold sprites; higher types keep their current sprite.
        if (pType <= 3)
        {
            GetComponent<SpriteRenderer>().sprite = Camera.main.GetComponent<TileSpriteManager>().empty_molds[pType];
        }
    }
    

    /// <summary>
    ///   Changes the molt nature, and set for the corresponding.
    /// </summary>
    /// <param name="pNature"> Nature of the molt </param>
    public void setNature(short pNature)
    {
        mName         = LanguageManager.Instance.getStringArray("molt_name[]", type);
        mDescription  = LanguageManager.Instance.getStringArray("molt_description[]", type);
        setId((short) (6 + type));
        nature        = pNature;
        // Nature 0 leaves the molt empty and its collider as before.
        if (pNature > 0)
        {
            GetComponent<BoxCollider2D>().enabled = true;

            Sprite sprite;

            switch (type)
            {
                case 0: //blade
                    sprite = Camera.main.GetComponent<TileSpriteManager>().molds_blade[pNature - 1];
                    break;

                case 1: //handle
                    sprite = Camera.main.GetComponent<TileSpriteManager>().molds_handle[pNature - 1];
                    break;

                // Every type other than 0 and 1 uses the plate sprites.
                default:
                    sprite = Camera.main.GetComponent<TileSpriteManager>().molds_plate[pNature - 1];
                    break;
            }

            GetComponent<SpriteRenderer>().sprite = sprite;
        }
    }


    /// <summary>
    ///   Sets the molt nature.
    /// </summary>
    /// <param name="pNature"> Type of the nature </param>
    /// <param name="pNumerOfMinerals"> Number of the minerals in the nature </param>
    public void setQuality(short pNature, short pNumerOfMinerals)
    {
        // Seven quality steps per nature: nature 2 with 3 minerals gives 7 + 2 = 9; one mineral of
        // nature 1 gives 0.
        mQuality = (short) ((pNature - 1) * 7 + (pNumerOfMinerals - 1));
    }

    /// <summary>
    ///   Gets maximum quality of a given nature
    /// </summary>
    /// <param name="pNature"> Type of the nature </param>
    /// <returns>The maximum quality (7 minerals) of the given nature</returns>
    public static short getQualityMaxByNature(short pNature)
    {
        // Returns one more than setQuality gives for 7 minerals: nature 1 yields 7, whereas 7
        // minerals give 6.
        return (short)((pNature - 1) * 7 + 7);
    }

    /// <summary>
    ///   Gets the molt type.
    /// </summary>
    /// <returns> The molt type. </returns>
    public short getType()
    {
        return type;
    }

    /// <summary>
    /// Provide bad replacement animation
    /// </summary>
    public void playBadPlacementAnim()
    {
        iTween.ShakePosition(gameObject, iTween.Hash(new object[] { "x", 0.2f, "time", 0.3f }));
    }
}
