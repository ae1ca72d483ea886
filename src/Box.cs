using SimpleJSON;
using UnityEngine;

/// <summary>
///   Is the class that represents a box. The box can be empty, regular or hold a scroll.
/// </summary>
public class Box : Element
{
    public Sprite emptySprite;      //The empty box sprite
    public Sprite scrollSprite;     //The scroll box sprite
    public Sprite sausageSprite;    //The sausage box sprite

    private Constants.BOX_TYPE type; // Is the type of the box


    public ParticleSystem particle;

    private void Start()
    {
        particle.Stop();
        particle.gameObject.SetActive(false);
    }

    /// <summary>
    /// Depending on some rules, it decides if the box will contains a scroll or not. If not, 
    /// it randomly makes it empty or regular.
    /// </summary>
    public void Init()
    {
        // The tournament box booster forces every box to hold a scroll; otherwise it is a 50/50
        // split between empty and regular.
        if (Game.Instance.TournamentView.isBoxBooster())
        {
            Init(Constants.BOX_TYPE.SCROLL);
        }
        else
        {
            // Random.Range with int arguments excludes the upper bound, so this yields 0 or 1.
            if (Random.Range(0, 2) == 0)
            {
                Init(Constants.BOX_TYPE.EMPTY);
            }
            else
            {
                Init(Constants.BOX_TYPE.REGULAR);
            }
        }
    }

    /// <summary>
    /// Defines the type of the box regarding the parameter
    /// </summary>
    /// <param name="pType">The type of the box</param>
    public void Init(Constants.BOX_TYPE pType)
    {
        // A regular box keeps whatever sprite it already had; only the empty and scroll types
        // change it.
        if (pType == Constants.BOX_TYPE.EMPTY)
        {
            GetComponent<SpriteRenderer>().sprite = emptySprite;
        }
        else if (pType == Constants.BOX_TYPE.SCROLL)
        {
            // Support npc with id 6 shows a sausage sprite instead of the scroll; the type stays
            // SCROLL.
            if(Game.Instance.TournamentView.supportNpc.getId() != (int)Constants.NPC_ID.BOSS_SAUSAGE)
                GetComponent<SpriteRenderer>().sprite = scrollSprite;
            else
                GetComponent<SpriteRenderer>().sprite = sausageSprite;
        }

        type = pType;

        // Boxes reuse the ice cube texts.
        mName = LanguageManager.Instance.getString("ice_cube_name");
        mDescription = LanguageManager.Instance.getString("ice_cube_desc");
    }


    public void explode()
    {
        particle.gameObject.SetActive(true);
		particle.Play();

        Game.Instance.playSound(SoundManager.SOUND_ID.UNFREEZE);
    }


    /// <summary>
    /// Returns whether the box is regular or not
    /// </summary>
    /// <returns>True if the box is regular</returns>
    public bool isRegular()
    {
        return type == Constants.BOX_TYPE.REGULAR;
    }


    /// <summary>
    /// Returns whether the box is empty or not
    /// </summary>
    /// <returns>True if the box is empty</returns>
    public bool isEmpty()
    {
        return type == Constants.BOX_TYPE.EMPTY;
    }


    /// <summary>
    /// Gets the json node representing the box
    /// </summary>
    /// <returns>The json node representing the box</returns>
    public virtual JSONNode getJSONNode()
    {
        JSONNode json = JSON.Parse("{}");
        // The "box" flag marks this node as a box; "type" holds the box type, not the element type
        // written by Element.
        json["box"].AsInt = 1;
        json["type"].AsInt = (int) this.type;
        return json;
    }
}
