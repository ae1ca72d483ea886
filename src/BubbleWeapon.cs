using UnityEngine;

/// <summary>
///   BubbleWeapon is the view class that represents the weapon in the bubble over the npc
/// </summary>
public class BubbleWeapon : MonoBehaviour
{

    public Sprite spriteRed;                        // Are the possible sprite for the background of the bubble
    public Sprite spriteDefault;

    public SpriteRenderer spriteWeapon;             // Is the icon for the Weapon

    public SpriteRenderer spriteMagic;              // Is the icon for the magic value
    public SpriteRenderer spriteGem;                // Is the icon for the gem value

    public TextMesh turnValue;                      // Is the text mesh for the turn value
    public IncrementalText magicValue;              // Is the incremental text for the magic value
    public IncrementalText gemValue;                // Is the incremental text for the gem value

    public TextMesh qteValue;                       // Is the textmesh for the qte value


    private int qte;                                // The qte


    private void Awake()
    {

        // Keeps the sprite set in the scene as the default so updateTurn can restore it after
        // showing red.
        spriteDefault = GetComponent<SpriteRenderer>().sprite;
    }




    /// <summary>
    /// Updates the bubble elements represented by bubble weapon.
    /// </summary>
    /// <param name="pWantedWeapon">Is class for the npc wanted weapon.</param>
   public void init(NpcWantedWeapon pWantedWeapon)
    {
        spriteWeapon.sprite = getWeaponTypeIcon(pWantedWeapon.id, pWantedWeapon.nature);

        magicValue.setTextDirect(pWantedWeapon.magic);
        TransformUtils.setDisplay(spriteMagic.transform, pWantedWeapon.magic > 0);

        gemValue.setTextDirect(pWantedWeapon.gem);
        TransformUtils.setDisplay(spriteGem.transform, pWantedWeapon.gem > 0);


        // A new request starts at quantity 1 with the counter hidden; setDisplay shows it only
        // when qte is above 1.
        qteValue.text = "1";
        qte = 1;
        TransformUtils.setDisplay(qteValue.transform, false);
    }





    /// <summary>
    ///    Gets the weapon type icon.
    /// </summary>
    /// <returns>The weapon type icon.</returns>
    /// <param name="pWeaponId">Is the ID of the weapon as in datas.json</param>
    /// <param name="pNature">Is the nature of the weapon.</param>
    public static Sprite getWeaponTypeIcon(short pWeaponId, short pNature)
    {
        switch (pWeaponId)
        {
            //axe
            case 3:
                return SpriteInResourcesManager.Instance.getAxeIcon(pNature);
            //armor
            case 0:
                return SpriteInResourcesManager.Instance.getArmorIcon(pNature);
            //Shield
            case 8:
                return SpriteInResourcesManager.Instance.getShieldIcon(pNature);
            //Mace
            case 5:
                return SpriteInResourcesManager.Instance.getMaceIcon(pNature);
            //Claw
            case 6:
                return SpriteInResourcesManager.Instance.getClawIcon(pNature);
            //ShieldBlade
            case 7:
                return SpriteInResourcesManager.Instance.getShieldBladeIcon(pNature);
            //Shovel
            case 4:
                return SpriteInResourcesManager.Instance.getShovelIcon(pNature);
            //Spear
            case 1:
                return SpriteInResourcesManager.Instance.getSpearIcon(pNature);
            //Sword
            case 9:
                return SpriteInResourcesManager.Instance.getSwordIcon(pNature);
            //Stick
            default:
                return SpriteInResourcesManager.Instance.getStickIcon(pNature);

        }
    }



    /// <summary>
    /// Updates the display of the bubble and its members.
    /// </summary>
    /// <param name="pDisplay">True if the bubble will be displayed.</param>
    public void setDisplay(bool pDisplay)
    {
        TransformUtils.setDisplay(transform,pDisplay);
        TransformUtils.setDisplay(spriteMagic.transform,pDisplay && magicValue.getValue() > 0);
        TransformUtils.setDisplay(spriteGem.transform,pDisplay && gemValue.getValue() > 0);

        // Parses the turn text, so turnValue must always hold an integer, as updateTurn writes it.
        TransformUtils.setDisplay(turnValue.transform,pDisplay && int.Parse(turnValue.text) > 0);

        TransformUtils.setDisplay(qteValue.transform,pDisplay && qte > 1);

        if (pDisplay)
        {
            float NpcScale = transform.parent.GetComponent<Npc>().ScaleInBoard.x;
            // Counter-scales the bubble by the npc scale so it keeps a constant size; at or below
            // 0.1 it is left unchanged to avoid a huge scale.
            if (NpcScale > 0.1f)
            {
                iTween.Stop(gameObject);
                // Example: an npc at scale 0.5 gives the bubble scale 2.
                float scale = 1/NpcScale;
                this.transform.setXYScale(scale,scale);
                iTween.ScaleFrom(gameObject, iTween.Hash(new object[] { "x",0.0f, "y" , 0.0f, "time", 0.5f ,"easeType", "easeOutBack" }));
            }

        }
    }


    /// <summary>
    ///  Initializes the bubble with an icon. Used for the boss.
    /// </summary>
    /// <param name="pSprite">Is the desired image.</param>
    public void init(Sprite pSprite)
    {
        spriteWeapon.sprite = pSprite;

        TransformUtils.setDisplay(spriteMagic.transform, false);
        TransformUtils.setDisplay(spriteGem.transform, false);

        magicValue.setTextDirect(0);
        gemValue.setTextDirect(0);
    }

    /// <summary>
    /// Sets the qte (quantity) value
    /// </summary>
    /// <param name="pQte">Is the desired qte</param>
    public void setQte(int pQte)
    {
        qte = pQte;

        // Zero or negative keeps the previous text while qte itself is updated.
        if(qte > 0)
            qteValue.text = "x" + pQte.ToString();

    }

    /// <summary>
    /// Gets the qte
    /// </summary>
    /// <returns>Is the qte</returns>
    public int getQte()
    {
        return qte;
    }


    /// <summary>
    /// Updates the turn value
    /// </summary>
    /// <param name="pTurn">Is the desired value</param>
    public void updateTurn(int pTurn)
    {
        turnValue.text = pTurn.ToString();

        // Turns 1 to 20 show the red warning background; 0 and above 20 use the default.
        if (pTurn <= 20 & pTurn > 0)
        {
            GetComponent<SpriteRenderer>().sprite = spriteRed;
        }
        else
        {
            GetComponent<SpriteRenderer>().sprite = spriteDefault;
        }
    }
}
