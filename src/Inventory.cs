/*
 * Keeps the player's item counts, weapon rack and the merchant's stock, and shows them in grids of
 * slots. Awake clones the merchant and inventory slots and loads counts, weapons and shop items
 * from the JSON string held by PlayerInfo. saveInventoryAndShop writes the same keys back. The
 * three tabs share one grid: objects use item ids below INVENTORY_SLOTS_NUMBER, boosters use ids
 * from there up to 47, and weapons are rebuilt from JSON nodes, so the grid is cleared before each
 * refill. initShop rolls a shop state and fills merchant slots at random, and addQte moves bought
 * stock from a merchant slot into the player's counts.
 */
using UnityEngine;
using System.Collections.Generic;
using SimpleJSON;

public class Inventory : MonoBehaviour
{
    public Npc merchant;
    public IncrementalText goldValue;
    public Transform inventoryTab;
    public TextMesh weaponsInRack;
    /// <summary>
    /// Tab buttons: index 0 is objects, 1 is boosters and 2 is weapons. Comparing against
    /// selectedButton tells which tab the shared slots show now.
    /// </summary>
    public Button [] buttons;
    private Button selectedButton; 
    private SlotInventory [] slotsInventory;
    public SlotInventory firstSlotInventory;
    public SlotMerchant firstSlotMerchant;
    /// <summary>
    /// Its length sets the number of merchant slots. Entry 0 is never used for placement, because
    /// the first slot stays where the scene put it.
    /// </summary>
    public Transform [] slotsMerchantPosition;
    private SlotMerchant [] slotsMerchant;
    
    //type d'item + le tableau JSON des donnees des items
    private short [] inventoryQte;
    /// <summary>
    /// One entry per weapon slot, null when empty. Weapons are kept as JSON nodes and only become
    /// Weapon objects when the weapons tab is drawn.
    /// </summary>
    public JSONNode [] inventoryWeapons;
    /// <summary>
    /// Chooses the stock layout in initShop and the greeting picked from the shop_state[] strings.
    /// It is saved and restored with the shop.
    /// </summary>
    private int shopStateIndex;
    private bool cameFromVillage;

    void Awake()
    {
        int slotNumber = slotsMerchantPosition.Length;
        slotsMerchant = new SlotMerchant[slotNumber];
        slotsMerchant[0] = firstSlotMerchant;
        for(int i = 1; i < slotNumber; i++)
        {
            slotsMerchant[i] = (SlotMerchant)Instantiate(firstSlotMerchant, slotsMerchantPosition[i].position, Quaternion.identity);
            slotsMerchant[i].transform.parent = this.transform;
        }

        // Must run after slotsMerchant is built, because restoring a save places shop items into
        // those slots. It must also run before the grid below is drawn, since drawing reads the
        // loaded counts.
        initInventoryQteFromSave();

        slotsInventory = new SlotInventory[Constants.INVENTORY_SLOTS_NUMBER];
        slotsInventory[0] = firstSlotInventory;
        firstSlotInventory.init(0);
       
        for (int i = 1; i < Constants.INVENTORY_SLOTS_NUMBER; i++)
        {
            SlotInventory slotInventory = Instantiate(firstSlotInventory) as SlotInventory;
            slotInventory.init((short)i);
            
            slotInventory.transform.parent = this.transform;
            // Lays slots in rows of six, 1.1 units apart. For example, i = 7 gives column 7 % 6 =
            // 1 and row 7 / 6 = 1, so the slot sits 1.1 right of and 1.1 below the first one.
            slotInventory.transform.position = new Vector3(firstSlotInventory.transform.position.x + (i % 6) * 1.1f, firstSlotInventory.transform.position.y - (i / 6) * 1.1f, firstSlotInventory.transform.position.z);
            slotsInventory[i] = slotInventory;
        }

        // selectedButton is still null here, so displayObjects also clears the slots before
        // filling them.
        displayObjects();

        // The weapons tab stays hidden while the blacksmith has no weapon slots.
        // updateWeaponInventorySlotSize turns it back on.
        if (Blacksmith.Instance.getNumberOfWeaponSlotInInventory() <= 0)
        {
            buttons[2].setActive(false);
        }
        updateWeaponsInRack();
    }

	void Start () 
    {
	    
	}

    /// <summary>
    /// Rebuilds the weapon array at the blacksmith's current slot count. Existing entries keep
    /// their index and the added tail starts empty, so a rack of 4 grown to 6 keeps slots 0 to 3
    /// and adds two null slots.
    /// </summary>
    public void updateWeaponInventorySlotSize()
    {
       
        JSONNode[] oldInventoryWeapons = this.inventoryWeapons;
        int oldLenth = oldInventoryWeapons.Length;

        int newLenth = Blacksmith.Instance.getNumberOfWeaponSlotInInventory();
        inventoryWeapons = new JSONNode[newLenth];
        
        for (int i = 0; i < oldLenth; i++)
        {
            inventoryWeapons[i] = oldInventoryWeapons[i];
        }

        for (int i = oldLenth; i < newLenth; i++)
        {
            inventoryWeapons[i] = null;
        }

        // Re-shows the weapons tab that Awake may have hidden when there were no slots.
        buttons[2].setActive(true);
        updateWeaponsInRack();


    }

    /// <summary>
    /// initDisplay calls this by name through Invoke, so renaming it silently breaks the delayed
    /// greeting. hasSeenShop is set before the popup opens, so the shop tutorial appears once.
    /// </summary>
    public void displayWelcomeMessage()
    {
        merchant.playAnim("good");
        Game.Instance.bubbleManager.displayBubbleText(LanguageManager.Instance.getStringArray("shop_state[]", shopStateIndex), 0, 1);

        if(!Blacksmith.Instance.hasSeenShop)
        {
            Blacksmith.Instance.hasSeenShop = true;
            Game.Instance.displayPopupTutoEvent("tuto_event_title", "enter_shop");
        }
        
    }

    private void initInventoryQteFromSave()
    {
        // 48 count entries cover every object and booster id. displayBoosters and
        // saveInventoryAndShop use the same bound.
        int length = 48;

        inventoryQte = new short[length];
        inventoryWeapons = new JSONNode[Blacksmith.Instance.getNumberOfWeaponSlotInInventory()];

        Debug.Log("initInventoryQteFromSave " );

        // A null or empty save string counts as a new game and takes the defaults branch below.
        if(PlayerInfo.Instance.getInventoryData() != null && PlayerInfo.Instance.getInventoryData() != string.Empty)
        {
            var node = JSON.Parse(PlayerInfo.Instance.getInventoryData());

            shopStateIndex = node["shopState"].AsInt;

            for (int i = 0; i < length; i++)
            {
                inventoryQte[i] = (short)node["qte"][i].AsInt;
            }

            for (int i = 0; i < Blacksmith.Instance.getNumberOfWeaponSlotInInventory(); i++)
            {

                // An empty string in the saved weapon array marks an empty rack slot, matching
                // what saveInventoryAndShop writes.
                if (node["weapon"][i] != string.Empty )
                {
                    inventoryWeapons[i] = node["weapon"][i];
                }
                else
                {
                    inventoryWeapons[i] = null;
                }
            }


            for (int i = 0; i < slotsMerchant.Length; i++)
            {
                // A slot saved empty holds no id and stays empty.
                if (node["shopItem"][i]["id"] != null)
                {
                    // Uses the stored count and price as they are, so a restored shop is not
                    // re-rolled and its price is not modified again.
                    createShopItem(i, node["shopItem"][i]["id"].AsInt, node["shopItem"][i]["promo"].AsBool, node["shopItem"][i]["qte"].AsInt, node["shopItem"][i]["price"].AsInt);
                }
            }

        }
        else
        {
            // Starting stock: ids 6, 7 and 8 get 3 each, ids 30 and 31 get 1 each, and every other
            // id gets 0.
            for (int i = 0; i < length; i++)
            {
                inventoryQte[i] = 0;

                if(i == 6 || i == 7 || i == 8)
                {
                    inventoryQte[i] = 3;
                }
                else if(i == 30 || i == 31)
                {
                    inventoryQte[i] = 1;
                }
            }

            for (int i = 0; i < Blacksmith.Instance.getNumberOfWeaponSlotInInventory(); i++)
            {
                inventoryWeapons[i] = null;
            }
        }
    }

    /// <summary>
    /// Serialises counts, weapons, merchant slots and shop state under the keys
    /// initInventoryQteFromSave reads, then hands the string to PlayerInfo.
    /// </summary>
    public void saveInventoryAndShop()
    {
        int length = 48;
        // The weapon array is only written for filled indexes, so its contents depend on
        // SimpleJSON's handling of sparse array writes; an empty shop slot gets an empty entry.
        var jsonObject = JSON.Parse("{}");

        for (int i = 0; i < length; i++)
        {
            jsonObject["qte"][i].AsInt = inventoryQte[i];
        }

        for (int i = 0; i < Blacksmith.Instance.getNumberOfWeaponSlotInInventory(); i++)
        {
            if (inventoryWeapons[i] != null)
            {
                
                jsonObject["weapon"][i] = inventoryWeapons[i];
            }
            else
            {
                // Empty rack slots are written as empty strings so that loading can tell them
                // apart from stored weapons.
                jsonObject["weapon"][i] = string.Empty;
            }
        }

        SlotMerchant slotMerchant;

        for (int i = 0; i < slotsMerchant.Length; i++)
        {
            slotMerchant = slotsMerchant[i];

            if (slotMerchant != null && slotsMerchant[i].getElement() != null)
            {
                jsonObject["shopItem"][i] = JSON.Parse("{}");
                jsonObject["shopItem"][i]["id"].AsInt = slotsMerchant[i].getElement().GetComponent<Element>().getId();
                jsonObject["shopItem"][i]["qte"].AsInt = slotsMerchant[i].getQte();
                jsonObject["shopItem"][i]["price"].AsInt = slotsMerchant[i].getPrice();
                // The promo value holds the slot's destock flag. Loading passes it back as
                // pDestock.
                jsonObject["shopItem"][i]["promo"].AsBool = slotsMerchant[i].isPromo();
            }
            else
            {
                // An empty slot keeps its index, so the next items are not written in its place.
                jsonObject["shopItem"][i] = JSON.Parse("{}");
            }
        }

        jsonObject["shopState"].AsInt = shopStateIndex;

        PlayerInfo.Instance.setInventoryData(jsonObject.ToString());
    }

    public int getItemQte(short pIndex)
    {
        return inventoryQte[pIndex];
    }

    public void setItemQte(short pIndex, short pValue)
    {
        inventoryQte[pIndex] = pValue;
    }

    /// <summary>
    /// Returns the ids of every database item whose properties column 1 equals pType. The order
    /// follows dictionary enumeration, and createShopItemFromList adds the randomness.
    /// </summary>
    private List<int> getItemsFromTypes(int pType)
    {
        List<int> itemsIdFiltered = new List<int>();
        
        foreach (KeyValuePair<string, string[]> pair in ItemsDataBase.Instance.itemsCarac)
        {
            if ( int.Parse(pair.Value[1]) == pType)
            {
                itemsIdFiltered.Add(int.Parse(pair.Key));
            }
        }
        
        return itemsIdFiltered;
    }

    /// <summary>
    /// Clears all merchant slots and refills them by state. State 0: seven type 1 items, six type 2
    /// or 3 items and one discounted type 2 or 3 item. State 2: ten discounted and four normal
    /// items from all three types, and the shop button shows its exclamation mark. Any other state:
    /// thirteen type 2 or 3 items and one type 1 item.
    /// </summary>
    public void initShop(int pSeasonId)
    {

        // Range(0, 3) gives 0, 1 or 2, so state 0 comes up two times in three. Otherwise Range(2,
        // 4) gives 2 or 3, one time in six each. State 1 is never rolled here.
        shopStateIndex = UnityEngine.Random.Range(0, 3) < 2 ? 0 : UnityEngine.Random.Range(2, 4);

        Game.Instance.village.btShop.displayExclamationMark(false);

        Debug.Log("initShop " );

        //On supprime tous les anciens ptions
        for (int i = 0; i < slotsMerchant.Length; i++)
        {
            // Removes the old stock. A slot that gets no new item below stays empty.
            if (slotsMerchant[i] != null)
            {
                slotsMerchant[i].destroyElement();
            }
        }

        List<int> itemsIdFilteredByType;


        // The layouts fill indexes 0 to 13, so slotsMerchantPosition needs at least 14 entries.
        if (shopStateIndex == 0)
        {

            itemsIdFilteredByType = getItemsFromTypes(1);
            createShopItemFromList(0, 7, ref itemsIdFilteredByType, false);

            itemsIdFilteredByType = getItemsFromTypes(2);
            itemsIdFilteredByType.AddRange(getItemsFromTypes(3));
            createShopItemFromList(7, 6, ref itemsIdFilteredByType, false);

            // Draws from the list left over by the previous call, so the discounted item cannot
            // repeat one already placed.
            createShopItemFromList(13, 1, ref itemsIdFilteredByType, true);


        }
        else if (shopStateIndex == 2)
        {
            itemsIdFilteredByType = getItemsFromTypes(1);
            itemsIdFilteredByType.AddRange(getItemsFromTypes(2));
            itemsIdFilteredByType.AddRange(getItemsFromTypes(3));

            createShopItemFromList(0, 10, ref itemsIdFilteredByType, true);

            createShopItemFromList(10, 4, ref itemsIdFilteredByType, false);

            Game.Instance.village.btShop.displayExclamationMark(true);
        }
        else
        {
            itemsIdFilteredByType = getItemsFromTypes(2);
            itemsIdFilteredByType.AddRange(getItemsFromTypes(3));
            createShopItemFromList(0, 13, ref itemsIdFilteredByType, false);

            itemsIdFilteredByType = getItemsFromTypes(1);
            createShopItemFromList(13, 1, ref itemsIdFilteredByType, false);
        }
    }

    /// <summary>
    /// Places up to pItemNumber random ids from consecutive slots onward. It stops early once pList
    /// runs out. Each chosen id is removed from the caller's list, so later calls sharing that list
    /// never pick it again.
    /// </summary>
    public void createShopItemFromList(int pFirstIndex, int pItemNumber, ref List<int> pList, bool pDestock)
    {
        //elements
        for (int i = pFirstIndex; i < pFirstIndex + pItemNumber && pList.Count > 0; i++)
        {
            int id = pList[UnityEngine.Random.Range(0, pList.Count)];
            pList.Remove(id);
            createShopItem(i, id, pDestock);
        }
    }

    public void createShopItem(int pIndexPlace, int pIdItem, bool pDestock)
    {
        string[] itemProperties;
        
        // Property columns used here: 2 is the base price and 6 is the required level.
        // getItemsFromTypes reads column 1 as the type.
        ItemsDataBase.Instance.itemsCarac.TryGetValue(pIdItem.ToString(), out itemProperties);

        int basePrice = int.Parse(itemProperties[2]);

        int levelRequired = int.Parse(itemProperties [6] );
        
        // Items above the blacksmith's level are skipped, and their slot stays empty.
        if (Blacksmith.Instance.getLevel() >= levelRequired)
        {
            if (pDestock)
            {
                // Discounts to 30–70% of the base price, truncated. For example, 100 × 0.45 gives
                // 45, before the buy modificator is applied.
                basePrice = (int)(basePrice * UnityEngine.Random.Range(0.3f, 0.7f));
            }
            

            basePrice = Blacksmith.Instance.getBuyPricedWithModificator(basePrice);

            // Type 1 items come in stacks of 5 to 9, since the integer Range excludes 10. Every
            // other type comes as a single unit.
            int qte = ItemsDataBase.Instance.getItemTypeFromId((short)pIdItem) == 1 ? UnityEngine.Random.Range(5, 10) : 1;

            createShopItem(pIndexPlace, pIdItem, pDestock, qte, basePrice);
        }
        
    }

    /// <summary>
    /// Shared by fresh stock rolls and save restores. It builds a fresh element through
    /// ItemManager, marks it for sale, makes it clickable and hands it to the merchant slot with
    /// the given price and count.
    /// </summary>
    public void createShopItem(int pIndexPlace, int pIdItem, bool pDestock, int pQte, int pPrice)
    {
        Element item = Camera.main.GetComponent<ItemManager>().getNewItem(pIdItem);
        if (item != null)
        {
            item.setId((short)pIdItem);
            item.setIsForSale(true);
            item.GetComponent<BoxCollider2D>().enabled = true;
            slotsMerchant[pIndexPlace].addElement(item.transform, pPrice, pQte, pDestock);
        }
        else
        {
            Debug.LogError("ATTENTION createShopItem element est null");
        }
    }

    /// <summary>
    /// Applies the buy modificator to the price each slot already holds, not to the database base
    /// price.
    /// </summary>
    public void updateAllPrice()
    {
        for (int i = 0; i < slotsMerchant.Length; i++)
        {
            if (slotsMerchant[i] != null)
            {
                slotsMerchant[i].setPrice(Blacksmith.Instance.getBuyPricedWithModificator(slotsMerchant[i].getPrice()));
            }
        }
    }

    /// <summary>
    /// The gold counter is set without animation. The greeting waits 0.7 s, in step with the
    /// delayed sound.
    /// </summary>
    public void initDisplay()
    {
        goldValue.setTextDirect(PlayerInfo.Instance.getGold());

        Camera.main.GetComponent<Game>().playSoundDelay(SoundManager.SOUND_ID.WEAPON_LEGENDARY, 0.7f, 3);

        Invoke("displayWelcomeMessage", 0.7f);
    }

    /// <summary>
    /// Does nothing when the tab is already shown, so addQte can call it freely without redrawing.
    /// Otherwise it moves the tab marker, clears every slot and refills the slots for the new tab.
    /// </summary>
    public void displayTab(int pIndex)
    {
        if(selectedButton != buttons[pIndex])
        {
            selectedButton = buttons[pIndex];
            inventoryTab.setXPosition(selectedButton.transform.position.x);

            for (int i = 0; i < Constants.INVENTORY_SLOTS_NUMBER; i++)
            {
                slotsInventory[i].destroyElement();
            }

            switch (pIndex)
            {
                 case 0:
                    displayObjects();
                    break;
                 case 1:
                    displayBoosters();
                    break;
                 case 2:
                    displayWeapon();
                    break;
            }

        }
    }


    /// <summary>
    /// Slot i shows object id i with count inventoryQte[i]. The element is created for every slot,
    /// but it is only shown and clickable when the slot reports an item.
    /// </summary>
    public void displayObjects()
    {
        if (selectedButton != buttons[0])
        {
            removeItems();
        }

        selectedButton = buttons[0];

        SlotInventory currentSlotInventory;

        for (int i = 0; i < Constants.INVENTORY_SLOTS_NUMBER; i++)
        {
            currentSlotInventory = slotsInventory[i];
            currentSlotInventory.setQte(getItemQte((short)i));
            currentSlotInventory.gameObject.SetActive(true);

            Element e = Camera.main.GetComponent<ItemManager>().getNewItem(i);
            e.setId( (short) i);
            e.GetComponent<Collider2D>().enabled = currentSlotInventory.haveAnItem();
            currentSlotInventory.addElement(e.transform);
            e.transform.setDisplay(currentSlotInventory.haveAnItem());
        }
    }

    /// <summary>
    /// Booster id i goes to slot i − INVENTORY_SLOTS_NUMBER, for ids from INVENTORY_SLOTS_NUMBER up
    /// to 47. Ids with no item from ItemManager leave their slot without an element.
    /// </summary>
    public void displayBoosters()
    {
        if (selectedButton != buttons[1])
        {
            removeItems();
        }

        selectedButton = buttons[1];
        inventoryTab.setXPosition(selectedButton.transform.position.x);

        

        SlotInventory currentSlotInventory;
        Element element;
        int max = 48;

        for (int i = Constants.INVENTORY_SLOTS_NUMBER; i < max; i++)
        {
            currentSlotInventory = slotsInventory[i-Constants.INVENTORY_SLOTS_NUMBER];
            currentSlotInventory.setQte(getItemQte((short)i));
            currentSlotInventory.gameObject.SetActive(true);


            element = Camera.main.GetComponent<ItemManager>().getNewItem(i);

            if (element != null)
            {
                element.setId((short)i);
                element.GetComponent<Collider2D>().enabled = currentSlotInventory.haveAnItem();
                currentSlotInventory.addElement(element.transform);
                element.transform.setDisplay(currentSlotInventory.haveAnItem());
            }
        }
    }

    /// <summary>
    /// Shows the gold popup after a 0.7 s Invoke by name. displayGoldDelayed must keep that name.
    /// </summary>
    public void displayGold()
    {
        Invoke("displayGoldDelayed", 0.7f);       
    }

   private void displayGoldDelayed()
   {
       Camera.main.GetComponent<Game>().displayGoldPopup();
   }
    

    /// <summary>
    /// Rebuilds a Weapon from each stored JSON node into the slot of the same index. Slots past the
    /// rack size are hidden, because the weapons tab can have fewer slots than the grid.
    /// </summary>
    public void displayWeapon()
    {
        removeItems();  

        selectedButton = buttons[2];
        inventoryTab.setXPosition(selectedButton.transform.position.x);

        SlotInventory currentSlotInventory;
        Weapon weapon;
        int length = Blacksmith.Instance.getNumberOfWeaponSlotInInventory();
        
        
        for (int i = 0; i < length; i++)
        {
            if (inventoryWeapons[i] != null)
            {
                currentSlotInventory = slotsInventory[i];
                currentSlotInventory.gameObject.SetActive(true);

                weapon = Weapon.createWeapon(inventoryWeapons[i]);
                weapon.isInInventory = true;
                currentSlotInventory.addElement(weapon.transform); 
                weapon.setInitPosition(currentSlotInventory.transform.position);
            }
        }

        for (int i = length; i < Constants.INVENTORY_SLOTS_NUMBER; i++)
        {
            slotsInventory[i].gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Stores the weapon's JSON node in the first empty rack slot. It then switches to and redraws
    /// the weapons tab and refreshes the counter. It returns false without change when the rack is
    /// full.
    /// </summary>
    public bool addWeaponToInventory(Weapon pWeapon)
    {
        int length = Blacksmith.Instance.getNumberOfWeaponSlotInInventory();
        
        for (int i = 0; i < length; i++)
        {
            if (inventoryWeapons[i] == null)
            {
                inventoryWeapons[i] = pWeapon.getJSONNode();

                displayWeapon();
                updateWeaponsInRack();
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Matches by comparing serialised JSON text and clears only the first equal entry. It
    /// refreshes the counter but does not redraw the slots.
    /// </summary>
    public void removeWeapon(JSONNode pWeaponJSONNode)
    {
        int length = Blacksmith.Instance.getNumberOfWeaponSlotInInventory();
        for (int i = 0; i < length; i++)
        {
            if (inventoryWeapons[i] != null && inventoryWeapons[i].ToString() == pWeaponJSONNode.ToString())
            {
                inventoryWeapons[i] = null;
                updateWeaponsInRack();
                return;
            }
        }
    }

    /// <summary>
    /// Shows the rack as filled/total. For example, 3 stored weapons in 5 slots gives "3/5".
    /// </summary>
    private void updateWeaponsInRack()
    {
        int length = Blacksmith.Instance.getNumberOfWeaponSlotInInventory();
        int count = 0;

        for (int i = 0; i < length; i++)
        {
            if (inventoryWeapons[i] != null)
            {
                count++;
            }   
        }
        weaponsInRack.text = count + "/" + length;
    }

    /// <summary>
    /// Clears the grid, except for slots whose own object carries a Weapon component.
    /// </summary>
    private void removeItems()
    {
        for (int i = 0; i < Constants.INVENTORY_SLOTS_NUMBER; i++)
        {
            if(slotsInventory[i].GetComponent<Weapon>() == null )
            {
                slotsInventory[i].destroyElement();
            }
        }
    }

    public void addQte(Transform pTransform, int pQteToAdd)
    {
        short index = pTransform.GetComponent<Element>().getId();
        addQte(index, pQteToAdd);
    }

    /// <summary>
    /// Ids below INVENTORY_SLOTS_NUMBER live on the objects tab. Higher ids live on the boosters
    /// tab, offset by INVENTORY_SLOTS_NUMBER. The matching tab is brought up first so the change
    /// shows on screen.
    /// </summary>
    public void addQte(short pId, int pQteToAdd)
    {
        if(pId < Constants.INVENTORY_SLOTS_NUMBER)
        {
            displayTab(0);
            addQte(slotsInventory[pId], pId, pQteToAdd);
        }
        else
        {
            displayTab(1);
            addQte(slotsInventory[pId-Constants.INVENTORY_SLOTS_NUMBER], pId, pQteToAdd);
        }

        // A positive amount counts as a purchase. The first merchant slot selling this id with at
        // least one unit loses the same amount. For example, buying 2 from a stack of 5 leaves 3.
        // Negative amounts leave the shop untouched.
        if(pQteToAdd > 0)
        {
            int slotNumber = slotsMerchant.Length;
            Element elementFound;

            for (int i = 0; i < slotNumber; i++)
            {
                if (slotsMerchant[i] != null && slotsMerchant[i].getElement() != null)
                {
                    elementFound = slotsMerchant[i].getElement().GetComponent<Element>();

                    if(elementFound != null && elementFound.getId() == pId && slotsMerchant[i].getQte() >= 1)
                    {
                        slotsMerchant[i].addQte((short)(-pQteToAdd));
                        break;
                    }
                }
            }
        }
    }

    /// <summary>
    /// The slot's displayed count is updated first, and its result is copied into inventoryQte,
    /// narrowed to short.
    /// </summary>
    public void addQte(SlotInventory pSlotInventory, short pIndex, int pQteToAdd)
    {
        pSlotInventory.setQte(pSlotInventory.getQte() + pQteToAdd);
        setItemQte(pIndex, (short)pSlotInventory.getQte());
    }

    /// <summary>
    /// A flag that other code sets and reads. This class does not use it.
    /// </summary>
    public bool CameFromVillage
    {
        get { return cameFromVillage; }
        set { cameFromVillage = value; }
        
    }


}
