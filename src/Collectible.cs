using System;
using UnityEngine;

/// <summary>
///   Is the class that represents the collectible element.
/// </summary>
public class Collectible : Element
{
    //Defines the minimal quantity for selling an item
    private const short mQteMinForSell = 5;


    /// <summary>
    ///   Changes the id of the item, and set his characteristics from the json translation.
    /// </summary>
    /// <param name="pItemId"> The id of the item.</param>
    public void setId(short pItemId)
    {
        mItemId       = pItemId;
        // Collectible ids start at 42, which maps to entry 0 of the name, description and sprite
        // tables.
        mName         = LanguageManager.Instance.getStringArray("collectible_name[]", mItemId - 42);
        mDescription  = LanguageManager.Instance.getStringArray("collectible_description[]", mItemId - 42);
        mDescription += "\n\n" + LanguageManager.Instance.getString("collectible_quantity");
        // The quantity text uses "@" as the placeholder for the minimum sale quantity, giving "5".
        mDescription  = mDescription.Replace("@", QteMinForSell.ToString());
        GetComponent<SpriteRenderer>().sprite = Camera.main.GetComponent<TileSpriteManager>().collectibleItemIcon[pItemId - 42];
    }
    

    /// <summary>
    ///   Gets minimal quantity to sell the item.
    /// </summary>
    /// <returns> The minimal qte allowing selling the item. </returns>
    public short QteMinForSell
    {
        get
        {
            return mQteMinForSell;
        }
    }
}
