using UnityEngine;
using UnityEngine.Purchasing;

/// <summary>
/// In-app purchases: three gold packs, three gem packs and the removal of ads, in the order of the
/// inAppName[] / inAppPrice[] texts. Only a paid purchase grants anything: gold or skill gems with
/// their reward popup, or no more ads with a gold gift. Restoring gives the ads removal back.
/// </summary>
public class Purchaser
{
	public static string[] PRODUCTS_ID = new string[] {
		"gold_pack_small",
		"gold_pack_medium",
		"gold_pack_large",
		"gem_pack_small",
		"gem_pack_medium",
		"gem_pack_large",
		"no_ads"
	};
	public static string NO_ADDS_PRODUCT_ID = PRODUCTS_ID[6];

	// What each pack gives, by index of PRODUCTS_ID (the first three gold, the next three gems).
	private static readonly int[] GOLD_PACKS = new int[] { 1000, 6000, 15000 };
	private static readonly int[] GEM_PACKS = new int[] { 5, 30, 70 };
	// Gold given with the removal of ads.
	private const int NO_ADS_GOLD_GIFT = 1000;

	private static Purchaser instance;

	private Purchaser()
	{
		StoreStandIn.Initialize(PRODUCTS_ID, (bool initialized) => {
			if (!initialized)
			{
				Debug.Log("Purchaser: store not available");
			}
		});
	}

	public static Purchaser Instance
	{
		get
		{
			if (instance == null)
			{
				instance = new Purchaser();
			}
			return instance;
		}
	}

	public void BuyProductID(string pProductId)
	{
		StoreStandIn.Buy(pProductId, onPurchased, (string productId, string reason) => {
			Debug.Log("Purchaser: " + productId + " not bought (" + reason + ")");
			// The player is told; nothing is granted.
			if (Game.Instance != null)
			{
				Game.Instance.displayTextMessage(LanguageManager.Instance.getString("purchase_failed"));
			}
		});
	}

	public void RestorePurchases()
	{
		StoreStandIn.Restore((string[] productIds) => {
			foreach (string productId in productIds)
			{
				// Gold and gems are used up; only the removal of ads is owned for good.
				if (productId == NO_ADDS_PRODUCT_ID && PlayerInfo.Instance.shouldDisplayAds())
				{
					PlayerInfo.Instance.disableAds();
					saveGame();
				}
			}
		});
	}

	private void onPurchased(string pProductId)
	{
		int index = System.Array.IndexOf(PRODUCTS_ID, pProductId);
		if (index < 0)
		{
			return;
		}
		Game game = Game.Instance;
		string productName = LanguageManager.Instance.getStringArray("inAppName[]", index);

		if (pProductId == NO_ADDS_PRODUCT_ID)
		{
			PlayerInfo.Instance.disableAds();
			PlayerInfo.Instance.addGold(NO_ADS_GOLD_GIFT);
			if (game != null)
			{
				game.updateGold();
				game.displayPopupRewardGoldFromDisableAds(NO_ADS_GOLD_GIFT, productName);
			}
		}
		else if (index < GOLD_PACKS.Length)
		{
			PlayerInfo.Instance.addGold(GOLD_PACKS[index]);
			if (game != null)
			{
				game.updateGold();
				game.displayPopupRewardGold(GOLD_PACKS[index], productName);
			}
		}
		else
		{
			int gems = GEM_PACKS[index - GOLD_PACKS.Length];
			if (game != null)
			{
				game.addSkillGem(gems);
				game.displayPopupRewardStoneComp(gems, productName);
			}
			else
			{
				Blacksmith.Instance.setSkillGemNumber((short)(Blacksmith.Instance.getSkillGemNumber() + gems));
			}
		}
		saveGame();
	}

	// A purchase is kept at once (the save waits for the tutorial's end, as every save).
	private void saveGame()
	{
		if (Game.Instance != null)
		{
			Game.Instance.saveGame();
		}
	}
}
