/*
 * Shows interstitial and rewarded video ads from AdColony, Unity Ads and Chartboost through one
 * persistent singleton. Start configures each network for the selected market and begins loading
 * ads. AdColony and Chartboost callbacks reload an ad once it expires, closes or is dismissed.
 * ShowAds and ShowAdsReward each keep their own rotation pointer. Each tries the network the
 * pointer names, falls through to the other two, and moves the pointer to the next network after a
 * success. Interstitials are also rate-limited by a countdown that Update lowers, and every
 * completed rewarded view ends in Reward, which calls GarageControllerNew.
 */
using AdColony;
using UnityEngine;
using ChartboostSDK;
using UnityEngine.Advertisements;
using System;

public enum Market
{
	GooglePlay = 0,
	Amazon = 1,
	AppStore = 2
}

public enum Ads
{
	AdColony = 0,
	UnityAds = 1,
	Chartboost = 2
}

public class AdsManager : MonoBehaviour
{
	/// <summary>
	/// Set by the first instance to wake; later copies destroy themselves in Awake.
	/// </summary>
	static public AdsManager Instance {get;  private set;}
	
	/// <summary>
	/// Chooses which AdColony ID set is copied into the working fields and whether Unity Ads is
	/// used.
	/// </summary>
	public Market market;
	
	[Space(5)]
	[Header("AdColony")]
	[Space(5)]
	public string adcolonyAppId_GP;
	public string adcolonyZone_GP;
	public string adcolonyZoneV4VC_GP;
	
	[Space(5)]
	public string adcolonyAppId_Am;
	public string adcolonyZone_Am;
	public string adcolonyZoneV4VC_Am;
	
	[Space(5)]
	public string adcolonyAppId_ios;
	public string adcolonyZone_ios;
	public string adcolonyZoneV4VC_ios;
	
	/// <summary>
	/// Filled from one of the per-market sets in SetupAdColony; a null or empty app ID skips
	/// AdColony setup entirely.
	/// </summary>
	private string adcolonyAppId;
	private string adcolonyZone;
	private string adcolonyZoneV4VC;
	
	[Space(5)]
	[Header("UnityAds")]
	[Space(5)]
	public string unityadsZoneV4VC = "rewardedVideo";
	public string unityadsDefaultZone = "video";
	
	[Space(5)]
	[Header("Show Options")]
	[Space (5)]
	public float delayBetweenAds;
	/// <summary>
	/// Counts down to zero in Update; ShowAds does nothing while it is above zero.
	/// </summary>
	private float timeToShowAdsDelay;
	
	private int rewardType = -1;
	
	/// <summary>
	/// Loaded AdColony ads, stored by the OnRequestInterstitial handler; each stays null until the
	/// first load for its zone completes, and until then the AdColony branch reports failure.
	/// </summary>
	private InterstitialAd _adRegular;
	private InterstitialAd _adReward;
	
	/// <summary>
	/// Next network to try for interstitials and for rewarded ads; both start at AdColony, enum
	/// value 0.
	/// </summary>
	private Ads curAdsId;
	private Ads curAdsV4VCId;
	
	void OnEnable() 
	{
		// Unsubscribed in OnDisable, so a disabled or destroyed manager receives no Chartboost
		// callbacks.
		Chartboost.didCompleteRewardedVideo += didCompleteRewardedVideo;
		Chartboost.didDismissInterstitial += didDismissInterstitial;
		Chartboost.didDismissRewardedVideo += didDismissRewardedVideo;
	}
	
	void OnDisable() 
	{
		Chartboost.didCompleteRewardedVideo -= didCompleteRewardedVideo;
		Chartboost.didDismissInterstitial -= didDismissInterstitial;
		Chartboost.didDismissRewardedVideo -= didDismissRewardedVideo;
	}
	
	void Awake()
	{
		if(Instance)
		{
			// The duplicate is removed at once, leaving the first instance, which
			// DontDestroyOnLoad keeps across scene loads.
			DestroyImmediate(gameObject);
		}
		else
		{
			DontDestroyOnLoad(gameObject);
			Instance = this;
		}
	}
	
	void Start () 
	{
		SetupAdColony();
		SetupUnityAds();
		SetupChartboost();
		// Starting the countdown here means no interstitial can appear during the first
		// delayBetweenAds seconds.
		timeToShowAdsDelay = delayBetweenAds;
	}
	
	private void SetupAdColony()
	{
		switch (market) 
		{
			case Market.GooglePlay:
				adcolonyAppId = adcolonyAppId_GP;
				adcolonyZone = adcolonyZone_GP;
				adcolonyZoneV4VC = adcolonyZoneV4VC_GP;
				break;
			case Market.Amazon:
				adcolonyAppId = adcolonyAppId_Am;
				adcolonyZone = adcolonyZone_Am;
				adcolonyZoneV4VC = adcolonyZoneV4VC_Am;
				break;
			case Market.AppStore:
				adcolonyAppId = adcolonyAppId_ios;
				adcolonyZone = adcolonyZone_ios;
				adcolonyZoneV4VC = adcolonyZoneV4VC_ios;
				break;
			default:
				break;
		}
		// AdColony is configured only when an app ID is set, and the rewarded zone is registered
		// only when it is non-empty.
		if(null !=  adcolonyAppId && false == adcolonyAppId.Equals(string.Empty) )
		{
			if(adcolonyZoneV4VC != null && false == adcolonyZoneV4VC.Equals(string.Empty))
			{
				AdColony.Ads.Configure(adcolonyAppId, null, new string[] { adcolonyZone, adcolonyZoneV4VC});
			}
			else
			{
				AdColony.Ads.Configure(adcolonyAppId, null, new string[] { adcolonyZone});
			}
				
			// Sorts each loaded ad into the rewarded or regular slot by matching its zone; ads
			// from other zones are ignored.
			AdColony.Ads.OnRequestInterstitial += (ad) =>
			{
				if (ad.ZoneId == adcolonyZoneV4VC) 
				{
					_adReward = ad;
				}
				else if (ad.ZoneId == adcolonyZone)
				{
					_adRegular = ad;
				}
			};
			
			AdColony.Ads.OnRewardGranted += (zoneId, success, name, amount) =>
			{
				OnV4VCResult(zoneId, success, name, amount);
			};
			
			// Expired and closed ads are replaced by requesting a new ad for the same zone through
			// RequestInterstitialAd.
			AdColony.Ads.OnExpiring += (ad) =>
			{
				RequestInterstitialAd(ad);
			};
			
			AdColony.Ads.OnClosed += (ad) =>
			{
				RequestInterstitialAd(ad);
			};
			
			AdColony.Ads.RequestInterstitialAd(adcolonyZoneV4VC, null);
			AdColony.Ads.RequestInterstitialAd(adcolonyZone, null);
		}
	}
	
	private void RequestInterstitialAd(InterstitialAd _ad)
	{
		if (_ad.ZoneId == adcolonyZoneV4VC) 
		{
			AdColony.Ads.RequestInterstitialAd(adcolonyZoneV4VC, null);
		}
		else if (_ad.ZoneId == adcolonyZone)
		{
			AdColony.Ads.RequestInterstitialAd(adcolonyZone, null);
		}
	}
	
	private void SetupUnityAds()
	{
		if(MarketUsingUnityAds())
		{
			Advertisement.Initialize(Advertisement.gameId);
		}
	}
	
	private void SetupChartboost()
	{
		// Chartboost is cached on every market; the dismiss handlers recache after each view.
		Chartboost.cacheRewardedVideo(CBLocation.Default);
		Chartboost.cacheInterstitial(CBLocation.Default);
	}
	
	public void ShowAds()
	{
		if(timeToShowAdsDelay > 0)
		{
			return;
		}
		// Each case tries the network the pointer names, then the other two in the cycle order
		// AdColony, Chartboost, Unity Ads. If none has an ad ready, only a log line results.
		// Example: with the pointer at Chartboost and nothing cached, Unity Ads is tried next, and
		// a success there moves the pointer to AdColony.
		switch (curAdsId) 
		{
			case Ads.AdColony:
				if(false == ShowAdColony())
				{
					if(false == ShowChartboost())
					{
						if(false == ShowUnity())
						{
							Debug.Log("Fail");
						}
					}
				}
				break;
			case Ads.Chartboost:
				if(false == ShowChartboost())
				{
					if(false == ShowUnity())
					{
						if(false == ShowAdColony())
						{
							Debug.Log("Fail");
						}
					}
				}
				break;
			case Ads.UnityAds:
				if(false == ShowUnity())
				{
					if(false == ShowAdColony())
					{
						if(false == ShowChartboost())
						{
							Debug.Log("Fail");
						}
					}
				}
				break;
			default:
				break;
		}
	}
	
	private bool ShowAdColony()
	{
		if (_adRegular != null) 
		{
			AdColony.Ads.ShowAd(_adRegular);
			// Advancing the pointer makes the next call prefer the following network, and
			// restarting the countdown spaces out interstitials.
			curAdsId = Ads.Chartboost;
			timeToShowAdsDelay = delayBetweenAds;
			return true;
		}
		return false;
	}
	
	private bool ShowUnity()
	{
		if(MarketUsingUnityAds())
		{
			if (Advertisement.IsReady(unityadsDefaultZone)) 
			{
				Advertisement.Show(unityadsDefaultZone);
				curAdsId = Ads.AdColony;
				timeToShowAdsDelay = delayBetweenAds;
				return true;
			}
		}
		return false;
	}
	
	private bool ShowChartboost()
	{
		if (Chartboost.hasInterstitial(CBLocation.Default)) 
		{
			Chartboost.showInterstitial(CBLocation.Default);
			curAdsId = Ads.UnityAds;
			timeToShowAdsDelay = delayBetweenAds;
			return true;
		}
		return false;
	}
	
	public void ShowAdsReward()
	{
		ShowAdsReward(-1);
	}
	
	public void ShowAdsReward(int type)
	{
		rewardType = type;
		// The rewarded path ignores the interstitial countdown, so it can run at any time.
		switch (curAdsV4VCId) 
		{
			case Ads.AdColony:
				if(false == ShowAdColonyReward())
				{
					if(false == ShowChartboostReward())
					{
						if(false == ShowUnityReward())
						{
							Debug.Log("Fail");
						}
					}
				}
				break;
			case Ads.Chartboost:
				if(false == ShowChartboostReward())
				{
					if(false == ShowUnityReward())
					{
						if(false == ShowAdColonyReward())
						{
							Debug.Log("Fail");
						}
					}
				}
				break;
			case Ads.UnityAds:
				if(false == ShowUnityReward())
				{
					if(false == ShowAdColonyReward())
					{
						if(false == ShowChartboostReward())
						{
							Debug.Log("Fail");
						}
					}
				}
				break;
			default:
				break;
		}
	}
	
	private bool ShowAdColonyReward()
	{
		if (_adReward != null) 
		{
			AdColony.Ads.ShowAd(_adReward);
			curAdsV4VCId = Ads.Chartboost;
			return true;
		}
		return false;
	}
	
	private bool ShowUnityReward()
	{
		if(MarketUsingUnityAds())
		{
			if (Advertisement.IsReady(unityadsZoneV4VC)) 
			{
				// The result callback pays the reward only when Unity reports the video finished.
				ShowOptions options = new ShowOptions { resultCallback = HandleShowResult };
				Advertisement.Show(unityadsZoneV4VC, options);
				curAdsV4VCId = Ads.AdColony;
				return true;
			}
		}
		return false;
	}
	
	private bool ShowChartboostReward()
	{
		if(Chartboost.hasRewardedVideo(CBLocation.Default))
		{
			Chartboost.showRewardedVideo(CBLocation.Default);
			curAdsV4VCId = Ads.UnityAds;
			return true;
		}
		return false;
	}
	
	void Reward()
	{
		// Looks up GarageControllerNew on each reward, so one must be in the loaded scene when a
		// rewarded video completes.
		FindObjectOfType<GarageControllerNew>().Reward();
	}
	
	private bool MarketUsingUnityAds()
	{
		// Amazon builds never use Unity Ads, so on Amazon the fallbacks reach only AdColony and
		// Chartboost.
		if(market == Market.GooglePlay || market == Market.AppStore)
		{
			return true;
		}
		return false;
	}
	
	void OnV4VCResult (string zoneId, bool success, string name, int amount)
	{
        // AdColony's reward event pays only when it reports success.
        if (success)
		{
            Reward();
		}
	}

	
	void didCompleteRewardedVideo(CBLocation location, int reward) 
	{
        Reward();
    }
	
	private void HandleShowResult (UnityEngine.Advertisements.ShowResult result)
	{
		switch (result)
		{
			case UnityEngine.Advertisements.ShowResult.Finished:
				Debug.Log ("The ad was successfully shown.");
				Reward();
				break;
			case UnityEngine.Advertisements.ShowResult.Skipped:
				Debug.Log ("The ad was skipped before reaching the end.");
				break;
			case UnityEngine.Advertisements.ShowResult.Failed:
				Debug.LogError ("The ad failed to be shown.");
				break;
		}
	}
	
	private void didDismissInterstitial(CBLocation location)
	{
		// Recaching after dismissal keeps a Chartboost ad loading for the next show call.
		Chartboost.cacheInterstitial(CBLocation.Default);
	}
	
	private void didDismissRewardedVideo(CBLocation location)
	{
		Chartboost.cacheRewardedVideo(CBLocation.Default);
	}
	
	void Update()
	{
		if(timeToShowAdsDelay > 0)
		{
			// Time.deltaTime follows Time.timeScale, so the countdown stands still while the game
			// is paused, for example after Finish sets timeScale to 0.
			timeToShowAdsDelay -= Time.deltaTime;
			if(timeToShowAdsDelay < 0)
			{
				timeToShowAdsDelay = 0;
			}
		}
	}
}
