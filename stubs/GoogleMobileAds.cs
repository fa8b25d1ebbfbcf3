// Stand-in for the AdMob ad service (GoogleMobileAds.Api): no ads are fetched or drawn. LoadAd makes
// an ad ready at once and raises AdLoaded; Show raises AdOpened, then AdClosed, as a viewer who closes
// the ad at once; Destroy makes it not ready. Banner calls are printed, there being no screen.
using System;

namespace GoogleMobileAds.Api
{
	public class AdFailedToLoadEventArgs : EventArgs
	{
		public string Message { get; set; }
	}

	public enum AdPosition { Bottom }

	public enum Gender { Male }

	public class AdSize
	{
		public static readonly AdSize SmartBanner = new AdSize();
	}

	public class AdRequest
	{
		public class Builder
		{
			public Builder AddTestDevice(string deviceId) => this;
			public Builder AddKeyword(string keyword) => this;
			public Builder SetGender(Gender gender) => this;
			public Builder SetBirthday(DateTime birthday) => this;
			public Builder TagForChildDirectedTreatment(bool tag) => this;
			public Builder AddExtra(string key, string value) => this;
			public AdRequest Build() => new AdRequest();
		}
	}

	public abstract class Ad
	{
		protected bool loaded;

		public event EventHandler<EventArgs> AdLoaded, AdOpened, AdClosing, AdClosed, AdLeftApplication;
		public event EventHandler<AdFailedToLoadEventArgs> AdFailedToLoad;

		public void LoadAd(AdRequest request)
		{
			loaded = true;
			AdLoaded?.Invoke(this, EventArgs.Empty);
		}

		protected void Open()
		{
			AdOpened?.Invoke(this, EventArgs.Empty);
			AdClosed?.Invoke(this, EventArgs.Empty);
		}
	}

	public class InterstitialAd : Ad
	{
		public InterstitialAd(string adUnitId) { }

		public bool IsLoaded() => loaded;

		public void Show()
		{
			if (!loaded) return;
			loaded = false;
			Open();
		}

		public void Destroy() => loaded = false;
	}

	public class BannerView : Ad
	{
		public BannerView(string adUnitId, AdSize adSize, AdPosition position) { }

		public void Show() => Console.WriteLine("AdMob banner shown");
		public void Hide() => Console.WriteLine("AdMob banner hidden");
	}
}
