// Stands in for the Google Mobile Ads plugin's banner API (BannerView, AdRequest, AdSize): a banner that loads, shows
// and hides; no ad is served. BannerView.Shown lists the banners on the screen, for the host's `show`.
using System.Collections.Generic;

namespace GoogleMobileAds.Api
{
	public class AdSize
	{
		public static readonly AdSize Banner = new AdSize();
		AdSize() { }
	}

	public class AdRequest
	{
		AdRequest() { }

		public class Builder
		{
			public Builder AddTestDevice(string deviceId) { return this; }
			public AdRequest Build() { return new AdRequest(); }
		}
	}

	public class BannerView
	{
		public static readonly List<BannerView> Shown = new List<BannerView>();
		bool loaded;

		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }
		public void LoadAd(AdRequest request) { loaded = true; }
		public void Show() { if (loaded && !Shown.Contains(this)) Shown.Add(this); }
		public void Hide() { Shown.Remove(this); }
	}
}
