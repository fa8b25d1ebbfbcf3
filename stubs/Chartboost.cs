// Stand-in for the Chartboost ad service (ChartboostSDK): no ads are fetched or drawn. Caching makes
// an ad ready at once and raises the did-cache event; showing a cached interstitial raises
// did-display, uses the cache up, then raises did-close, as a viewer who closes the ad at once.
using System;
using System.Collections.Generic;

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;

		CBLocation(string name) { this.name = name; }

		public static readonly CBLocation HomeScreen = new CBLocation("Home Screen");

		public override string ToString() => name;
	}

	public enum CBImpressionError { NoAdFound }

	public static class Chartboost
	{
		static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>();

		public static event Action<CBLocation> didDismissInterstitial, didCloseInterstitial, didClickInterstitial, didCacheInterstitial, didDisplayInterstitial;
		public static event Action<CBLocation, CBImpressionError> didFailToLoadInterstitial, didFailToLoadRewardedVideo;
		public static event Action<CBLocation> didDismissRewardedVideo, didCloseRewardedVideo, didClickRewardedVideo, didCacheRewardedVideo, didDisplayRewardedVideo;
		public static event Func<CBLocation, bool> shouldDisplayRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;

		public static void cacheInterstitial(CBLocation location)
		{
			interstitials.Add(location);
			didCacheInterstitial?.Invoke(location);
		}

		public static bool hasInterstitial(CBLocation location) => interstitials.Contains(location);

		public static void showInterstitial(CBLocation location)
		{
			if (!interstitials.Remove(location)) return;
			didDisplayInterstitial?.Invoke(location);
			didCloseInterstitial?.Invoke(location);
		}

		public static void cacheRewardedVideo(CBLocation location) => didCacheRewardedVideo?.Invoke(location);
	}
}
