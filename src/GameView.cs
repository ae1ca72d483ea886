using UnityEngine;
using GoogleMobileAds.Api;

/// <summary>
/// The day's screen (and, with TournamentView, the tournament's): the board, the sky with the
/// customers, the top HUD (lives, boosters, gold, score) and the ad banner at the bottom.
/// </summary>
public class GameView : MonoBehaviour
{
	public Board board;
	public GameViewBackground bgTop;
	public Transform HUDTop;
	public IncrementalText goldMessage;
	public IncrementalText goldValue;
	public TextMesh scoreMessage;
	public IncrementalText scoreValue;
	// Crown of the god Netherion, worn past day 50.
	public SpriteRenderer crownGod;

	private const string BANNER_AD_UNIT_ID = "ca-app-pub-0000000000000000/0000000001";

	private BannerView banner;

	/// <summary>
	/// Loads the bottom banner, once, for a player who has not bought the removal of ads.
	/// </summary>
	public void loadAd()
	{
		if (banner == null && PlayerInfo.Instance.shouldDisplayAds())
		{
			banner = new BannerView(BANNER_AD_UNIT_ID, AdSize.Banner, AdPosition.Bottom);
			banner.LoadAd(new AdRequest.Builder().Build());
		}
	}

	public void destroyBanner()
	{
		if (banner != null)
		{
			banner.Destroy();
			banner = null;
		}
	}

	public void displayCrownGod(bool pDisplay)
	{
		crownGod.gameObject.SetActive(pDisplay);
	}
}
