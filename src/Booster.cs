using System.Linq;
using Stores;
using UnityEngine;

/// <summary>
///   Is the class that represents the booster element.
/// </summary>
public class Booster : Element
{
    //Defines the delay before launching a spell
    private const float spellDelay = 3.5f;


    /// <summary>
    ///   Changes the id of the item, and set his characteristics from the json translation.
    /// </summary>
    /// <param name="pItemId"> The id of the item </param>
    public void setId(short pItemId)
    {
        mItemId       = pItemId;
        // Booster ids start at 24, so id 24 maps to entry 0 of the name, description and sprite
        // tables; an id below 24 gives a negative index.
        mName         = LanguageManager.Instance.getStringArray("booster_name[]", mItemId - 24);
        mDescription  = LanguageManager.Instance.getStringArray("booster_description[]", mItemId - 24);
        GetComponent<SpriteRenderer>().sprite = Camera.main.GetComponent<TileSpriteManager>().booster[pItemId - 24];
    }


    /// <summary>
    ///   Uses the booster item from the board.
    /// </summary>
    public void useOnBoard()
    {
        // Shrinks the booster to nothing over 0.3 s; it is only scaled here, never destroyed or
        // deactivated.
        iTween.ScaleTo(gameObject, iTween.Hash(new object[] { "x", 0.0f, "y", 0.0f, "time", 0.3f }));
    }


    /// <summary>
    ///   Uses the booster item from the inventory.
    /// </summary>
    public void use()
    {
        Game game = Camera.main.GetComponent<Game>();
        switch (mItemId)
        {
            // Anvil takes effect at once: the blacksmith uses it, inventory prices are refreshed
            // unless an anvil already lowered them today, then the game records it.
            case 27: //anvil
                bool lPricesLowered = Blacksmith.Instance.getActiveListOfBoosters().Contains(27);
                Blacksmith.Instance.useBooster(mItemId);
                if (!lPricesLowered) { game.getInventory().updateAllPrice(); }
                game.addBooster(mItemId);
              

                break;
            case 30: //deburn
                // Spells run by method name after spellDelay seconds while the cast message plays,
                // so renaming a target method silently breaks the spell.
                Invoke("deburn", spellDelay);
                StartCoroutine(game.displaySpellCastMessage(GetComponent<SpriteRenderer>().sprite));
                break;
            case 31: //life up
                Invoke("lifeUp", spellDelay);
                StartCoroutine(game.displaySpellCastMessage(GetComponent<SpriteRenderer>().sprite));
                break;
            case 32: //level up all gems
                Invoke("gem_levelup", spellDelay);
                StartCoroutine(game.displaySpellCastMessage(GetComponent<SpriteRenderer>().sprite));
                break;
            case 33:
                Invoke("mineral_levelup", spellDelay);
                StartCoroutine(game.displaySpellCastMessage(GetComponent<SpriteRenderer>().sprite));
                break;
            case 34:
                Invoke("no_thanks_all", spellDelay);
                StartCoroutine(game.displaySpellCastMessage(GetComponent<SpriteRenderer>().sprite));
                break;
            case 35: //collect_gems
                Invoke("collect_gems", spellDelay);
                StartCoroutine(game.displaySpellCastMessage(GetComponent<SpriteRenderer>().sprite));
                break;
            case 28: //potion slow
                // Slow potion halves the turn display of every npc before the booster is recorded
                // and turns are refreshed.
                game.session.udpateAllNpcDisplayedTurn(0.5f);
                game.addBooster(mItemId);
                game.updateTurn();
                StartCoroutine(game.displayPotionDrunkMessage(GetComponent<SpriteRenderer>().sprite));
                break;
            // Any id not listed above is handled as a potion used through the blacksmith.
            default: //potion recipe and deburning potion
                Blacksmith.Instance.useBooster(mItemId);
                game.addBooster(mItemId);
                StartCoroutine(game.displayPotionDrunkMessage(GetComponent<SpriteRenderer>().sprite));
                break;
        }
    }

   
    //Deburns all slots
    private void deburn()
    {
        Camera.main.GetComponent<Game>().board.deburnAllSlots();
    }


    //Increments life
    private void lifeUp()
    {
        Camera.main.GetComponent<Game>().incrementLife();
    }


    //Levels up all gem on the board
    private void gem_levelup()
    {
        Camera.main.GetComponent<Game>().board.levelupAllGems();
    }
    

    //Levels up all minerals on the board
    private void mineral_levelup()
    {
        Camera.main.GetComponent<Game>().board.levelupAllMinerals();
    }
    

    //Removes all Npcs from the session
    private void no_thanks_all()
    {
        Camera.main.GetComponent<Game>().session.leaveAllNpc(true);   
    }
    

    //Collects all gems on the board
    private void collect_gems()
    {
        Camera.main.GetComponent<Game>().board.collectGems();
    }
}
