/*
 * Exercises the shop and inventory screen through clicks on inventory(Clone) paths, checking gold,
 * item counts, camera position and displayed text. Every test calls startAtShopLevel, which fills
 * the merchant's slots 0 to 13 with a known offer. The test then enters either from the village or
 * through the board's chest. The camera sits at 9.85 on the inventory, 0 on the board and -9.85 in
 * the village. clickable and shop read Player.Show's dump and drop clone numbers, so paths compare
 * across runs. The save tests reload scene 0 and compare what the next start shows.
 */
using SimpleJSON;
using UnityEngine;
using Xunit;

// The merchant's shop and the player's inventory (jobs C1 to C8).
public class ShopTests : GameTest
{
	/// <summary>
	/// Prefix of every path on the inventory screen.
	/// </summary>
	const string INV = "inventory(Clone)/";

	/// <summary>
	/// Read through Game.Instance each time, so it follows the current game after restarts.
	/// </summary>
	static Inventory inventory { get { return game.getInventory(); } }

	// Past the tutorial at the shop's level (3), with some gold; the merchant's first place sells
	// three blade molds (id 6) at 30, the second a stack of 7 copper ores (id 0) at 4, the others
	// a slow potion (id 28) at 120.
	void startAtShopLevel(int pGold)
	{
		// 82 xp and two level-ups reach the shop's level; they are set before startAfterTutorial
		// restarts the game.
		Blacksmith.Instance.addXp(82);
		Blacksmith.Instance.levelUp();
		Blacksmith.Instance.levelUp();
		startAfterTutorial();
		Player.Click("popupReward(Clone)/btOk");
		// Gold is set after the restart and the reward, so each test's sums start exactly from
		// pGold.
		Blacksmith.Instance.setGold(pGold);
		inventory.createShopItem(0, 6, false, 3, 30);
		inventory.createShopItem(1, 0, false, 7, 4);
		// Slots 2 to 13 hold twelve potions, the count the save test finds again.
		for (int i = 2; i < 14; i++)
		{
			inventory.createShopItem(i, 28, false, 1, 120);
		}
	}

	void openShopFromVillage()
	{
		Player.Click("village/btShop");
		Player.Wait(2f);
		// Closes the shop's first-visit notice so the slots can be tapped.
		Player.Click("Main Camera/popupTutoEvent(Clone)/btClose");
		Player.Wait(1f);
	}

	void openChestDuringTheDay()
	{
		Player.Click("village/btPlay");
		Player.Wait(4f);
		// The board's chest button opens the same inventory screen, and its notice is closed too.
		Player.Click("gameView(Clone)/board/btInventory");
		Player.Wait(2f);
		Player.Click("Main Camera/popupTutoEvent(Clone)/btClose");
		Player.Wait(1f);
	}

	static void tap(string pItem, string pButton)
	{
		// Tapping the item opens popupItem; the button is pressed on that popup.
		Player.Click(pItem);
		Player.Wait(1f);
		Player.Click("popupItem(Clone)/" + pButton);
		Player.Wait(1f);
	}

	static int clickable(string pPath)
	{
		int count = 0;
		foreach (string line in Player.Show().Split('\n'))
		{
			// A clone number followed by a slash is dropped, so
			// "inventorySlot(Clone)#3/mold(Clone)#0" matches. The prefix test then counts every
			// clickable item under the path, whatever its own number.
			if (System.Text.RegularExpressions.Regex.Replace(line, "#[0-9]+/", "/").StartsWith("click: " + INV + pPath)) count++;
		}
		return count;
	}

	// The quantity written on the inventory slot that holds this item.
	static string shownQuantity(string pItem)
	{
		// The count is drawn by the parent SlotInventory, not by the item itself.
		return Player.Find(pItem).transform.parent.GetComponent<SlotInventory>().quantity.GetComponent<TextMesh>().text;
	}

	static float cameraX { get { return Camera.main.transform.position.x; } }

	[Fact]
	public void TheChestButtonOpensTheInventoryDuringTheDay()
	{
		startAtShopLevel(120);
		openChestDuringTheDay();
		// Back from a chest opened on the board returns the camera to the board, at 0.
		Assert.Equal(9.85f, cameraX, 2);
		Assert.Equal("120", text(INV + "goldValue"));
		Player.Click(INV + "btShopBack");
		Player.Wait(2f);
		Assert.Equal(0f, cameraX, 2);
	}

	[Fact]
	public void TheVillageShopOpensTheShopAndLeadsBackToTheVillage()
	{
		startAtShopLevel(120);
		openShopFromVillage();
		Assert.Equal(9.85f, cameraX, 2);
		// The first shelf shows the mold at 30, and the second shows the stack of 7 copper.
		Assert.Equal("30", text(INV + "shopSlot/price"));
		Assert.Equal("x7", text(INV + "shopSlot(Clone)/qteText#0"));
		Player.Click(INV + "btShopBack");
		Player.Wait(2f);
		Assert.Equal(-9.85f, cameraX, 2);
	}

	[Fact]
	public void TheTabsShowObjectsThenPotionsAndSpells()
	{
		startAtShopLevel(0);
		openShopFromVillage();
		// A fresh inventory's three molds share one slot on the objects tab.
		Assert.Equal("3", shownQuantity(INV + "inventorySlot(Clone)/mold(Clone)#0"));
		Player.Click(INV + "tabBoosters");
		Player.Wait(1f);
		// The fresh inventory's two spells (ids 30 and 31), and no mold.
		Assert.Equal(2, clickable("inventorySlot(Clone)/booster(Clone)"));
		Assert.Equal(0, clickable("inventorySlot(Clone)/mold(Clone)"));
		Assert.Equal("1", shownQuantity(INV + "inventorySlot(Clone)/booster(Clone)#6"));
		Player.Click(INV + "tabObjects");
		Player.Wait(1f);
		Assert.Equal(0, clickable("inventorySlot(Clone)/booster(Clone)"));
		// Back on objects, three mold slots are clickable again and no boosters are.
		Assert.Equal(3, clickable("inventorySlot(Clone)/mold(Clone)"));
	}

	[Fact]
	public void BuyingTwoItemsTakesTheirPricesAndOneTooDearAsksForGold()
	{
		startAtShopLevel(40);
		openShopFromVillage();
		tap(INV + "shopSlot/mold(Clone)", "btBuy");
		// 40 - 30 leaves 10, and the molds go from 3 to 4. The 4-gold ore then leaves 6, and its
		// shelf stack drops from 7 to 6.
		Assert.Equal(10, PlayerInfo.Instance.getGold());
		Assert.Equal(4, inventory.getItemQte(6));
		Assert.Equal("Thank you!", text("bubbleManager/bubblePrefab(Clone)"));
		tap(INV + "shopSlot(Clone)/mineral(Clone)", "btBuy");
		Assert.Equal(6, PlayerInfo.Instance.getGold());
		Assert.Equal(1, inventory.getItemQte(0));
		Assert.Equal("x6", text(INV + "shopSlot(Clone)/qteText#0"));

		// The mold still costs 30 with only 6 gold, so it is refused: nothing changes, and the Buy
		// gold popup opens.
		tap(INV + "shopSlot/mold(Clone)", "btBuy");
		Assert.Equal("You need more gold", text("textMessage/message"));
		Assert.Equal(6, PlayerInfo.Instance.getGold());
		Assert.Equal(4, inventory.getItemQte(6));
		Assert.Contains("popupGold(Clone)/title: Buy gold", Player.Show());
	}

	[Fact]
	public void SellingAnObjectGivesHalfItsShopPrice()
	{
		startAtShopLevel(10);
		openShopFromVillage();
		tap(INV + "inventorySlot(Clone)/mold(Clone)#0", "btSell");
		// From 10 gold, selling one mold with a shop price of 30 adds 15, giving 25 and leaving 2
		// molds.
		Assert.Equal(25, PlayerInfo.Instance.getGold());
		Assert.Equal(2, inventory.getItemQte(6));
		Assert.Equal("2", shownQuantity(INV + "inventorySlot(Clone)/mold(Clone)#0"));
	}

	[Fact]
	public void CollectiblesSellByFiveAndFragmentsBecomeSkillGems()
	{
		startAtShopLevel(0);
		inventory.setItemQte(42, 7);
		inventory.setItemQte(38, 10);
		int gems = Blacksmith.Instance.getSkillGemNumber();
		openShopFromVillage();
		Player.Click(INV + "tabBoosters");
		Player.Wait(1f);
		// Selling from 7 collectibles takes five, leaving 2 and bringing 10 gold.
		tap(INV + "inventorySlot(Clone)/collectible(Clone)#0", "btSell");
		Assert.Equal(2, inventory.getItemQte(42));
		Assert.Equal(10, PlayerInfo.Instance.getGold());
		// Ten fragments leave 2 and add 2 skill gems, so 8 are used.
		tap(INV + "inventorySlot(Clone)/fragmentSkillGem(Clone)", "btSell");
		Assert.Equal(2, inventory.getItemQte(38));
		Assert.Equal(gems + 2, Blacksmith.Instance.getSkillGemNumber());
		Assert.Equal("Your fragments became skill gems!", text("popupReward(Clone)/title"));
	}

	[Fact]
	public void AnObjectSentToTheChestWaitsThereOnTheBoard()
	{
		startAtShopLevel(0);
		openShopFromVillage();
		// mold#1 is the id 7 mold. Use sends it to the board's chest and moves the camera to the
		// board.
		tap(INV + "inventorySlot(Clone)/mold(Clone)#1", "btUse");
		Player.Wait(1f);
		Assert.Equal(0f, cameraX, 2);
		Assert.Equal(2, inventory.getItemQte(7));
		Transform held = game.board.btInventory.getItem();
		Assert.NotNull(held);
		Assert.Equal(7, held.GetComponent<Element>().getId());
	}

	[Fact]
	public void APotionDrunkDuringTheDayLastsTheDayWithItsIconInTheGameView()
	{
		startAtShopLevel(0);
		inventory.setItemQte(24, 1);
		openChestDuringTheDay();
		Player.Click(INV + "tabBoosters");
		Player.Wait(1f);
		tap(INV + "inventorySlot/booster(Clone)", "btUse");
		// Drinking leaves a PotionDrunk object, spends the only potion, adds id 24 to the active
		// boosters and shows its icon in the HUD. The object is gone 3 seconds later.
		Assert.NotNull(Object.FindObjectOfType<PotionDrunk>());
		Assert.Equal(0, inventory.getItemQte(24));
		Assert.Contains((short)24, Blacksmith.Instance.getActiveListOfBoosters());
		Assert.NotNull(Player.Find("gameView(Clone)/HUDTop/boosterHUDPrefab(Clone)"));
		Player.Wait(3f);
		Assert.Null(Object.FindObjectOfType<PotionDrunk>());
	}

	[Fact]
	public void ASpellCastDuringTheDayWorksAfterItsMessage()
	{
		startAtShopLevel(0);
		openChestDuringTheDay();
		// A life is taken first so the spell's extra life can be seen.
		game.decrementLife();
		short lives = game.getNbLife();
		Player.Click(INV + "tabBoosters");
		Player.Wait(1f);
		tap(INV + "inventorySlot(Clone)/booster(Clone)#6", "btUse");
		Assert.NotNull(Object.FindObjectOfType<SpellCastMessage>());
		// Lives stay the same while the SpellCastMessage shows and rise by one once it has passed;
		// the id 31 spell is spent.
		Assert.Equal(lives, game.getNbLife());
		Player.Wait(3f);
		Assert.Equal(lives + 1, game.getNbLife());
		Assert.Equal(0, inventory.getItemQte(31));
	}

	[Fact]
	public void AWeaponRackedFromTheBoardComesOutAgainToTheChest()
	{
		Blacksmith.Instance.addSkillLevel(7, 1);
		startAtShopLevel(0);
		Player.Click("village/btPlay");
		Player.Wait(4f);
		// A weapon of id 4 built from JSON; on the board it appears as shovel(Clone).
		Weapon sword = Weapon.createWeapon(JSON.Parse("{\"id\":4,\"qlty\":6,\"natP1\":1,\"natP2\":1,\"natP3\":1,\"damage\":3,\"speed\":3,\"defense\":3,\"legendary\":-1}"));
		game.board.getSlot(0).addElement(sword.transform);
		Player.Step();
		Player.Drag("board/slot(Clone)/shovel(Clone)", "gameView(Clone)/board/btInventory");
		Player.Wait(1f);
		// Dragging it onto the chest racks it: 1 of 2 rack places is taken, and the chest slot
		// stays empty.
		Assert.Equal("1/2", text(INV + "weaponsInRack"));
		Assert.Null(game.board.btInventory.getItem());

		Player.Click("gameView(Clone)/board/btInventory");
		Player.Wait(2f);
		Player.Click("Main Camera/popupTutoEvent(Clone)/btClose");
		Player.Wait(1f);
		Player.Click(INV + "tabWeapons");
		Player.Wait(1f);
		Player.Click(INV + "inventorySlot/shovel(Clone)");
		Player.Wait(1f);
		Player.Click("popupWeapon(Clone)/btUse");
		Player.Wait(2f);
		// Using it from the weapons tab frees the rack place, returns to the board and puts the
		// shovel in the chest.
		Assert.Equal("0/2", text(INV + "weaponsInRack"));
		Assert.Equal(0f, cameraX, 2);
		Assert.NotNull(game.board.btInventory.getItem().GetComponent<Shovel>());
	}

	// ---------------------------------------------------------------- the price rules

	// The anvil (id 27) halves the shop's prices at once and adds half to what sales bring.
	[Fact]
	public void TheAnvilHalvesPricesAndRaisesSales()
	{
		startAtShopLevel(100);
		// Two anvils are given; the loop uses both.
		inventory.setItemQte(27, 2);
		openShopFromVillage();
		// A second anvil the same day leaves the prices as the first made them.
		for (int i = 0; i < 2; i++)
		{
			Player.Click(INV + "tabBoosters");
			Player.Wait(1f);
			tap(INV + "inventorySlot(Clone)/booster(Clone)#2", "btUse");
		}
		Assert.Equal(0, inventory.getItemQte(27));
		Assert.Equal(9.85f, cameraX, 2);
		// The halved prices: 30 becomes 15, and the potion's 120 becomes 60.
		Assert.Equal("15", text(INV + "shopSlot/price"));
		Assert.Equal("60", text(INV + "shopSlot(Clone)/price#1"));
		tap(INV + "shopSlot/mold(Clone)", "btBuy");
		// 100 - 15 leaves 85.
		Assert.Equal(85, PlayerInfo.Instance.getGold());
		Player.Click(INV + "tabObjects");
		Player.Wait(1f);
		tap(INV + "inventorySlot(Clone)/mold(Clone)#0", "btSell");
		// The sale is half the normal 30, which is 15, plus half again, 22.5. The gold counts it
		// as 22.
		Assert.Equal(85 + 22, PlayerInfo.Instance.getGold());
	}

	[Fact]
	public void StockThatRunsOutLeavesTheShelf()
	{
		startAtShopLevel(100);
		openShopFromVillage();
		for (int i = 0; i < 3; i++)
		{
			tap(INV + "shopSlot/mold(Clone)", "btBuy");
		}
		// Three molds at 30 from 100 leave 10 gold. The molds go from 3 to 6, and the emptied
		// shelf has nothing clickable.
		Assert.Equal(10, PlayerInfo.Instance.getGold());
		Assert.Equal(6, inventory.getItemQte(6));
		Assert.Equal(0, clickable("shopSlot/mold(Clone)"));
	}

	// What was bought and what is left on the shelves are kept in the save: the next start shows them.
	[Fact]
	public void TheShopAndTheInventoryAreKeptInTheSave()
	{
		startAtShopLevel(100);
		openShopFromVillage();
		tap(INV + "shopSlot/mold(Clone)", "btBuy");
		Player.Click(INV + "btShopBack");
		Player.Wait(3f);
		// Reloading scene 0 runs the splash again, which reads the save as a start does.
		Application.LoadLevel(0);
		Player.Step();
		Player.Wait(4f);
		Player.Click("village/btShop");
		Player.Wait(2f);
		// 100 - 30 = 70 gold and 4 molds; 2 molds are left on the shelf, still at 30, along with
		// all 12 potions.
		Assert.Equal("70", text(INV + "goldValue"));
		Assert.Equal("4", shownQuantity(INV + "inventorySlot(Clone)/mold(Clone)#0"));
		string shown = Player.Show();
		Assert.Contains(INV + "shopSlot/qteText: x2", shown);
		Assert.Contains(INV + "shopSlot/price: 30", shown);
		Assert.Equal(12, clickable("shopSlot(Clone)/booster(Clone)"));
	}

	// Each new day the merchant restocks: the twelve slow potions give way to the day's offer,
	// which holds each item at most once but the stacks; the save made with the new day keeps
	// that offer alone.
	[Fact]
	public void ANewDayBringsANewStockKeptInTheSave()
	{
		startAtShopLevel(100);
		Player.Click("village/btPlay");
		Player.Wait(4f);
		// The day is closed through displayRecap rather than by serving customers.
		game.displayRecap(0f);
		Player.Wait(10f);
		Player.Click("recap(Clone)/btNext");
		Player.Wait(5f);
		Assert.Contains("Day 2", text("village/dayValue"));
		Player.Click("village/btShop");
		Player.Wait(2f);
		// The twelve potions are gone: at most three boosters are on the shelves, counting slots
		// with and without a clone name.
		Assert.True(clickable("shopSlot(Clone)/booster(Clone)") + clickable("shopSlot/booster(Clone)") <= 3);
		// The shelves as seen on day 2, compared after a reload to show that the save kept this
		// offer.
		string shelves = shop();
		Application.LoadLevel(0);
		Player.Step();
		Player.Wait(4f);
		Player.Click("village/btShop");
		Player.Wait(2f);
		Assert.Equal(shelves, shop());
	}

	// The shop's prices, stacks and items as the screen shows them (sorted, clones' numbers left out).
	static string shop()
	{
		System.Collections.Generic.List<string> lines = new System.Collections.Generic.List<string>();
		foreach (string line in Player.Show().Split('\n'))
		{
			// Keeps only shop slot lines and strips every clone number. The ordinal sort lets two
			// dumps compare regardless of object order.
			if (line.Contains(INV + "shopSlot")) lines.Add(System.Text.RegularExpressions.Regex.Replace(line, "#[0-9]+", ""));
		}
		lines.Sort(System.StringComparer.Ordinal);
		return string.Join("\n", lines);
	}
}
