// Stand-ins for the three ad SDKs that AdsManager calls: Unity Ads (UnityEngine.Advertisements),
// AdColony and Chartboost (ChartboostSDK). No ad network is reached: a shown ad is a printed line,
// and a rewarded video is always watched to the end.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Failed, Skipped, Finished }

	public class ShowOptions { public Action<ShowResult> resultCallback; }

	public static class Advertisement
	{
		public static string gameId;
		static bool initialized;

		public static void Initialize(string gameId) => initialized = true;

		/// <summary>
		/// Ignores the placement and is true for every placement once Initialize has run; the Unity
		/// Ads SDK answers each placement separately.
		/// </summary>
		public static bool IsReady(string placementId) => initialized;

		public static void Show(string placementId, ShowOptions options = null)
		{
			Debug.Log("Unity Ads: " + placementId);
			// The callback runs before Show returns, whereas the SDK calls it later, when the ad
			// closes.
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}

namespace AdColony
{
	public class AppOptions { }
	public class AdOptions { }
	public class InterstitialAd { public string ZoneId; }

	public static class Ads
	{
		public static event Action<InterstitialAd> OnRequestInterstitial, OnExpiring, OnClosed;
		public static event Action<string, bool, string, int> OnRewardGranted;
		// Host side: the zones that AdColony's dashboard marks as rewarded.
		public static readonly HashSet<string> rewardedZones = new HashSet<string>();
		static string[] zones = { };

		public static void Configure(string appId, AppOptions options, string[] zoneIds) => zones = zoneIds;

		public static void RequestInterstitialAd(string zoneId, AdOptions options)
		{
			if (zones.Contains(zoneId))
				OnRequestInterstitial?.Invoke(new InterstitialAd { ZoneId = zoneId });
		}

		public static void ShowAd(InterstitialAd ad)
		{
			Debug.Log("AdColony: " + ad.ZoneId);
			if (rewardedZones.Contains(ad.ZoneId))
				OnRewardGranted?.Invoke(ad.ZoneId, true, "coins", 1);
			OnClosed?.Invoke(ad);
		}

		// Host side: as at launch, before Configure.
		public static void Reset()
		{
			OnRequestInterstitial = OnExpiring = OnClosed = null;
			OnRewardGranted = null;
			zones = new string[0];
			rewardedZones.Clear();
		}
	}
}

namespace ChartboostSDK
{
	public class CBLocation
	{
		readonly string name;
		CBLocation(string name) { this.name = name; }
		public static readonly CBLocation Default = new CBLocation("Default");
		public override string ToString() => name;
	}

	public static class Chartboost
	{
		public static event Action<CBLocation> didDismissInterstitial, didDismissRewardedVideo;
		public static event Action<CBLocation, int> didCompleteRewardedVideo;
		// Host side: the loaded ads, by location.
		public static readonly HashSet<CBLocation> interstitials = new HashSet<CBLocation>(), rewardedVideos = new HashSet<CBLocation>();

		public static void cacheInterstitial(CBLocation location) => interstitials.Add(location);
		public static void cacheRewardedVideo(CBLocation location) => rewardedVideos.Add(location);
		public static bool hasInterstitial(CBLocation location) => interstitials.Contains(location);
		public static bool hasRewardedVideo(CBLocation location) => rewardedVideos.Contains(location);

		public static void showInterstitial(CBLocation location)
		{
			Debug.Log("Chartboost: interstitial at " + location);
			interstitials.Remove(location);
			didDismissInterstitial?.Invoke(location);
		}

		public static void showRewardedVideo(CBLocation location)
		{
			Debug.Log("Chartboost: rewarded video at " + location);
			rewardedVideos.Remove(location);
			didCompleteRewardedVideo?.Invoke(location, 1);
			didDismissRewardedVideo?.Invoke(location);
		}
	}
}
