/*
 * Builds a new game item from a numeric item id. getNewItem sorts ids into categories with grouped
 * switch cases and clones the template for that category, or a board prefab taken from the Game on
 * the main camera. It then calls that category's own setter and finally stamps the id on the base
 * Element. Ids outside every case give null.
 */
using UnityEngine;

public class ItemManager : MonoBehaviour
{

    /// <summary>
    /// Templates that getNewItem clones, one per category of item id.
    /// </summary>
    public Element mineral;
    public Element gem;
    public Molt mold;
    public Element stone;
    public Element booster;
    public Element collectible;
    public Element box;
    public Element fragmentSkillGem;


    /// <summary>
    /// Returns a fresh clone for pItemId, or null when the id matches no case, so callers must
    /// check before use; each call adds a new object to the scene.
    /// </summary>
    public Element getNewItem(int pItemId)
    {

        Element lNewItem = null;

        switch (pItemId)
        {
            case (int)Element.Item.CORAIL_A:
            case (int)Element.Item.CORAIL_B:
            case (int)Element.Item.CORAIL_C:
            case (int)Element.Item.CORAIL_D:
            case (int)Element.Item.CORAIL_E:
            case (int)Element.Item.CORAIL_F:
                lNewItem = Instantiate(mineral);
                // The nature is the raw id plus one, not an offset from CORAIL_A as in the gem
                // branch below.
                lNewItem.GetComponent<Mineral>().setNature((short)(pItemId + 1));
                break;
            case (int)Element.Item.GEM_A:
            case (int)Element.Item.GEM_B:
            case (int)Element.Item.GEM_C:
            case (int)Element.Item.GEM_D:
            case (int)Element.Item.GEM_E:
            case (int)Element.Item.GEM_F:
                lNewItem = Instantiate(gem);
                // Nature counts from 1 relative to GEM_A, so GEM_A gives 1.
                lNewItem.GetComponent<Gem>().setNature((short)(pItemId - (int)Element.Item.GEM_A + 1));
                break;
            case (int)Element.Item.MOLD_YELLOW:
            case (int)Element.Item.MOLD_RED:
            case (int)Element.Item.MOLD_PINK:
            case (int)Element.Item.MOLD_GREEN:
                lNewItem = Instantiate(mold);
                // Type counts from 0 relative to MOLD_YELLOW, so MOLD_YELLOW gives type 0.
                lNewItem.GetComponent<Molt>().setType((short)(pItemId - (int)Element.Item.MOLD_YELLOW));
                break;
            case (int)Element.Item.ROCK_A:
            case (int)Element.Item.ROCK_B:
            case (int)Element.Item.ROCK_C:
            case (int)Element.Item.ROCK_D:
            case (int)Element.Item.ROCK_E:
            case (int)Element.Item.ROCK_F:
            case (int)Element.Item.ROCK_G:
            case (int)Element.Item.FLOWER:
            case (int)Element.Item.MERGE:
            case (int)Element.Item.COLOR_BOMB:
                // Rocks, FLOWER, MERGE and COLOR_BOMB share the stone template and differ only by
                // the id stored on the Stone.
                lNewItem = Instantiate(stone);
                lNewItem.GetComponent<Stone>().setId((short)pItemId);
                break;
            case (int)Element.Item.SAUSAGE:
                // Sausage and water drop prefabs come from the board of the Game on the main
                // camera, so these cases need Camera.main to carry a Game; init takes the place of
                // any id-based setup.
                lNewItem = Instantiate(Camera.main.GetComponent<Game>().board.sausagePrefab);
                lNewItem.GetComponent<Sausage>().init();
                break;
            case (int)Element.Item.WATER_DROP:
                lNewItem = Instantiate(Camera.main.GetComponent<Game>().board.waterDrop);
                lNewItem.GetComponent<WaterDrop>().init();
                break;
            case (int)Element.Item.SHELL:
            case (int)Element.Item.FLOWER_COLLECT:
            case (int)Element.Item.SEAWEED:
            case (int)Element.Item.BONE:
            case (int)Element.Item.PACIFIER:
            case (int)Element.Item.COIN:
                lNewItem = Instantiate(collectible);
                lNewItem.GetComponent<Collectible>().setId((short)pItemId);
                break;
            case (int)Element.Item.FRAGMENT_GEM:
                lNewItem = Instantiate(fragmentSkillGem);
                lNewItem.GetComponent<FragmentSkillGem>().setId((short)pItemId);
                break;
            case (int)Element.Item.INVENTORY:
            case (int)Element.Item.TORNADO:
            case (int)Element.Item.BIG_WAVE:
            case (int)Element.Item.CUTTING:
            case (int)Element.Item.ADDRESS:
            case (int)Element.Item.SKILL:
            case (int)Element.Item.DRILL:
            case (int)Element.Item.IMPACTOR:
            case (int)Element.Item.TIMER:
            case (int)Element.Item.TRANSFORMATION:
            case (int)Element.Item.QUIZZ_YES:
            case (int)Element.Item.QUIZZ_NO:

                lNewItem = Instantiate(booster);
                lNewItem.GetComponent<Booster>().setId((short)pItemId);
                break;
            case (int)Element.Item.BOX_LEVEL_UP:
                // The box clone gets no component setup, and only the base id set below marks it.
                lNewItem = Instantiate(box);
                break;
        }
        // Every created item also gets the id on its Element, after its category setter has run.
        if (lNewItem != null)
        {
            lNewItem.setId((short)pItemId);
        }

        return lNewItem;
    }
}
