// Stand-in for the Google Mobile Ads plug-in (namespace GoogleMobileAds.Api): the interstitial and the
// banner, as the game's scripts use them. No ad network is reached and nothing is shown: LoadAd readies
// an ad at once, Show uses an interstitial up, Destroy ends a banner.
namespace GoogleMobileAds.Api
{
	public class AdRequest
	{
		private AdRequest() { }

		public class Builder
		{
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class InterstitialAd
	{
		private readonly string adUnitId;
		private bool loaded;

		public InterstitialAd(string adUnitId) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { loaded = request != null && !string.IsNullOrEmpty(adUnitId); }

		public void Show() { loaded = false; }
	}

	public class AdSize
	{
		private AdSize() { }

		public static readonly AdSize Banner = new AdSize();
	}

	public enum AdPosition { Bottom }

	public class BannerView
	{
		private readonly string adUnitId;
		private bool loaded, destroyed;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { this.adUnitId = adUnitId; }

		public void LoadAd(AdRequest request) { loaded = !destroyed && request != null && !string.IsNullOrEmpty(adUnitId); }

		public void Destroy() { destroyed = true; loaded = false; }
	}
}
