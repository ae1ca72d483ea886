/*
 * Spends one unit of the selected inventory element when clicked. A new copy is built from the
 * element's id. For items and MERGE or COLOR_BOMB, the copy is flown to the inventory button.
 * Otherwise it is hidden and destroyed while the selected element's Booster is used after 0.3 s.
 * The quantity drops by one either way, and setItem must have been called first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class buttonUseItem : MonoBehaviour
{
    //Board
    public buttonInventory mBtInventory;
    public PopupItem mPopup;
    
    private Element mElement;
    private Inventory mInventory;



    // Start is called before the first frame update
    void Start()
    {
        mInventory = Camera.main.GetComponent<Game>().getInventory();
        // Overwrites any inspector value with the board's inventory button.
        mBtInventory = Camera.main.GetComponent<Game>().board.btInventory;

    }

    public void setItem(Element pElement)
    {
        mElement = pElement;
    }

    void OnMouseUpAsButton()
    {
        mPopup.close();

        Element lNewItem = Camera.main.GetComponent<ItemManager>().getNewItem(mElement.getId());
        lNewItem.transform.position = mElement.transform.position;

        // MERGE and COLOR_BOMB take this path whatever their value.
        if(mElement.getId() < (int)Element.Item.INVENTORY || mElement.getId() == (int)Element.Item.MERGE || mElement.getId() == (int)Element.Item.COLOR_BOMB)
        {
            mBtInventory.setItem(lNewItem.transform);

            iTween.MoveTo(lNewItem.transform.gameObject, new Vector3(mBtInventory.transform.position.x, mBtInventory.transform.position.y + 0.2f, mBtInventory.transform.position.z), 1f);
            StartCoroutine(waitAndExecute());
        }
        else
        {
             TransformUtils.setDisplay(lNewItem.transform,false); 
             // Id 27 skips hiding the inventory.
             if(mElement.getId() != 27){
              StartCoroutine(waitAndExecute());
            }
            Game.Instance.getInventory().CameFromVillage = false;
            
            // Uses the Booster on the selected element, not on the copy, so destroying the copy
            // below does not cancel it.
            StartCoroutine(waitAndUseBooster(mElement.GetComponent<Booster>()));
        }

        // Fetched again if Start left it null.
        if(mInventory == null)
        {
            mInventory = Camera.main.GetComponent<Game>().getInventory();
        }
        mInventory.addQte(lNewItem.transform,-1);  
        // A copy whose renderer is off is destroyed at once; the copy flying to the inventory
        // button is kept.
        if(!lNewItem.transform.GetComponent<Renderer>().enabled){
            Destroy(lNewItem.gameObject); 
        }       
               
    }
    
    IEnumerator waitAndUseBooster(Booster pBooster)
    {
        yield return new WaitForSeconds(0.3f);
        pBooster.use();
    }
    
    IEnumerator waitAndExecute()
    {
        yield return new WaitForSeconds(0.3f); 
        Camera.main.GetComponent<Game>().hideInventory();
    }

}
