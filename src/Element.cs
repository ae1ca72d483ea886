using SimpleJSON;
using System;
using System.Linq;
using UnityEngine;

/// <summary>
///   Is the top class of all the elements created during a game. It can be a :
///   <list type="bullet">
///       <description> Molt </description>
///       <description> Mineral </description>
///       <description> Gem </description>
///       <description> Weapon </description>
///       <description> Booster </description>
///       <description> Collectible </description>
///   </list>
/// </summary>
public class Element : MonoBehaviour
{
    /// <summary>
    ///   Item ids: minerals 0-5, molds 6-9, stones 10-17, gems 18-23, boosters 24-35, stones 36-37,
    ///   skill gem fragment 38, collectibles 42-47, box 48, then the board-only pieces.
    /// </summary>
    public enum Item
    {
        CORAIL_A = 0, CORAIL_B = 1, CORAIL_C = 2, CORAIL_D = 3, CORAIL_E = 4, CORAIL_F = 5,
        MOLD_YELLOW = 6, MOLD_RED = 7, MOLD_PINK = 8, MOLD_GREEN = 9,
        ROCK_A = 10, ROCK_B = 11, ROCK_C = 12, ROCK_D = 13, ROCK_E = 14, ROCK_F = 15, ROCK_G = 16, FLOWER = 17,
        GEM_A = 18, GEM_B = 19, GEM_C = 20, GEM_D = 21, GEM_E = 22, GEM_F = 23,
        INVENTORY = 24, TORNADO = 25, BIG_WAVE = 26, CUTTING = 27, ADDRESS = 28, SKILL = 29,
        DRILL = 30, IMPACTOR = 31, TIMER = 32, TRANSFORMATION = 33, QUIZZ_YES = 34, QUIZZ_NO = 35,
        MERGE = 36, COLOR_BOMB = 37,
        FRAGMENT_GEM = 38,
        SHELL = 42, FLOWER_COLLECT = 43, SEAWEED = 44, BONE = 45, PACIFIER = 46, COIN = 47,
        BOX_LEVEL_UP = 48,
        SAUSAGE = 101, WATER_DROP = 102
    }

    protected short nature        = 0;    // Nature of the element
    protected short mItemId       = 0;    // Unique id that describes a class
    protected short mMagic        = 0;    // Magic power of the element
    protected short mGem          = 0;    // Precious gems bonus quantity
    protected bool mIsForSale     = false;// Indicates if the item is for sale
    protected short mQuality      = 0;    // The quality value
    
    protected string mName        = string.Empty;    // Name og the element
    protected string mDescription = string.Empty;    // Short phrase that describes an element
    private ParticleSystem particleMagic;

    protected Game game;

    
    /// <summary>
    ///  Called when created.
    /// </summary>
    private void Start()
    {
        // Set in Start, so game is null until the first frame after creation.
        game = Camera.main.GetComponent<Game>();
    }


    /// <summary>
    ///   Changes the id of the item, and set his characteristics from the json translation.
    /// </summary>
    /// <param name="pItemId"> The id of the item. </param>
    public void setId(short pItemId)
    {
        mItemId = pItemId;
    }


    /// <summary>
    ///   Gets the unique ID.
    /// </summary>
    /// <returns> The unique ID. </returns>
    public short getId()
    {
        return mItemId;
    }


    /// <summary>
    ///   Gets the nature.
    /// </summary>
    /// <returns> The nature : 
    ///   <list type="bullet">
    ///       <description> 0 : plain </description>
    ///       <description> 1 : magic </description>
    ///       <description> 2 : prefixed </description>
    ///       <description> 3 : magic and prefixed </description>
    ///       <description> 4 : iron </description>
    ///       <description> 5 : magic and iron </description>
    ///       <description> 6 : prefixed and iron </description>
    ///       <description> 7 : magic, prefixed and iron </description>
    /// </list></returns>
    public short getNature()
    {
        return nature;
    }


    /// <summary>
    ///   Sets the nature.
    /// </summary>
    /// <returns> The nature : 
    ///   <list type="bullet">
    ///       <description> 0 : plain </description>
    ///       <description> 1 : magic </description>
    ///       <description> 2 : prefixed </description>
    ///       <description> 3 : magic and prefixed </description>
    ///       <description> 4 : iron </description>
    ///       <description> 5 : magic and iron </description>
    ///       <description> 6 : prefixed and iron </description>
    ///       <description> 7 : magic, prefixed and iron </description>
    /// </list></returns>
    public void setNature(short pNature)
    {
        nature = pNature;
    }


    /// <summary>
    ///   Gets the magic power of the element.
    /// </summary>
    /// <returns> The magic power. </returns>
    public short getMagic()
    {
        return mMagic;
    }


    /// <summary>
    ///   Gets the quantity of precious gems brought.
    /// </summary>
    /// <returns> The gems quantity brought. </returns>
    public short getGem()
    {
        return mGem;
    }


    /// <summary>
    ///   Gets the name of the element.
    /// </summary>
    /// <returns> The name of the element. </returns>
    public String getName()
    {
        return mName;
    }


    /// <summary>
    ///   Gets the description of the element.
    /// </summary>
    /// <returns> The description of the element. </returns>
    public String getDescription()
    {
        return mDescription;
    }


    /// <summary>
    ///   Gets the quality of the element.
    /// </summary>
    /// <returns> The quality. </returns>
    public short getQuality()
    {
       return mQuality;
    }


    /// <summary>
    ///   Sets the quality of the element.
    /// </summary>
    /// <returns> The quality. </returns>
    public void setQuality(short pQuality)
    {
        mQuality = pQuality;
    }


    /// <summary>
    ///   Sets the item for sale.
    /// </summary>
    /// <param name="pValue"> Value to set. </param>
    public void setIsForSale(bool pValue)
    {
        mIsForSale = pValue;
    }


    /// <summary>
    ///   Indicates if the item is for sale.
    /// </summary>
    /// <returns> The for sale state of the item. </returns>
    public bool isForSale()
    {
        return mIsForSale;
    }


    /// <summary>
    ///   Increases the gem quantity.
    /// </summary>
    /// <param name="pGem"> Precious gems quantity to add. </param>
    public void addGem(short pGem)
    {
        mGem += pGem;
    }

    
    /// <summary>
    ///   Sets the gem quantity.
    /// </summary>
    /// <param name="pGem"> Precious gems quantity to set. </param>
    public void setGem(short pGem)
    {
        mGem = pGem;
    }


    /// <summary>
    ///   Gets a JSONNode representing the element.
    /// </summary>
    /// <returns> JSONNode representing the element. </returns>
    public virtual JSONNode getJSONNode()
    {
        JSONNode node   = JSON.Parse("{}");
        node [ "type" ].AsInt  = 1;
        node [ "id"].AsInt     = getId();
        node [ "qlty"].AsInt   = getQuality();
        node [ "nat"].AsInt    = getNature();
        node [ "magic"].AsInt  = getMagic();
        node [ "gem"].AsInt    = getGem();

        return node;
    }


    /// <summary>
    ///   Gets the element from JSONNode.
    /// </summary>
    public static Element createElement(JSONNode pJsonNode)
    {
        // Restores an element saved by getJSONNode; the id picks the prefab, then the saved fields
        // are applied.
        Element element = Camera.main.GetComponent<ItemManager>().getNewItem(pJsonNode["id"].AsInt);
        // addMagic ignores values at or below 0, so a saved magic of 0 leaves the new item without
        // a magic particle.
        element.addMagic((short)pJsonNode["magic"].AsInt);
        element.setGem((short)pJsonNode["gem"].AsInt);
        if(element.GetComponent<Molt>() != null)
            element.GetComponent<Molt>().setNature((short)pJsonNode["nat"].AsInt);
        if(element.GetComponent<Box>() != null)
            element.GetComponent<Box>().Init((Constants.BOX_TYPE)pJsonNode["type"].AsInt);
        element.setQuality((short)pJsonNode["qlty"].AsInt);
        return element;
    }


    /// <summary>
    ///   Increases the magic power.
    /// </summary>
    /// <param name="pMagic"> Magic power to add ; no effect if &lt;= 0. </param>
    public void addMagic(short pMagic)
    {
        if(pMagic > 0)
        {
            // The magic particle is created once on first positive magic and parented to the
            // element so it follows it.
            if(particleMagic == null)
            {
                particleMagic = Instantiate(Game.Instance.board.magicParticleSystem, this.transform.position, Game.Instance.board.magicParticleSystem.transform.rotation) as ParticleSystem;
                particleMagic.transform.parent = this.transform;
                particleMagic.startLifetime = 1;
            }
            mMagic += pMagic;      
            // Particle scale grows with total magic: magic 5 gives a scale of 0.5.
            particleMagic.transform.localScale = new Vector3(mMagic * 0.1f, mMagic * 0.1f, 1);
        }
    }


    /// <summary>
    ///   Sets the magic power.
    /// </summary>
    /// <param name="pMagic"> Magic power to set. </param>
    public void setMagic(short pMagic)
    {
        mMagic = pMagic;
        
        // Lowering magic to a positive value keeps the particle at its old scale; only zero or
        // less removes it.
        if(pMagic <= 0 && particleMagic != null)
            Destroy(particleMagic.gameObject);
    }


    /// <summary>
    ///   Indicates if an item is a mineral by its id.
    /// </summary>
    /// <returns> A boolean. </returns>
    public Boolean isAStone() {
        // Stones are ids 10 through 17, plus 36 and 37.
        return (this.getId() >= 10 && this.getId() <= 17) || this.getId() == 36 || this.getId() == 37;
    }


    /// <summary>
    ///   Changes the display of the popup infos according to the item, when the player clicks on it.
    /// </summary>
    private void OnMouseUpAsButton()
    {
        Game.Instance.displayItemPopup(this);
    }


    /// <summary>
    /// Handles when the mouse is over this tile.
    /// </summary>
    private void OnMouseEnter()
    {
        // While dragging, hovering a tile inside a slot makes that slot the current one.
        if (Game.Instance.board.isDuringDrag() && transform.parent != null && transform.parent.GetComponent<Slot>() != null)
        {
            Game.Instance.setCurrentSlot(transform.parent.GetComponent<Slot>());
        }
    }
}
