/*
 * Wraps a single rewarded video ad from the Google Mobile Ads SDK. Init registers the SDK event
 * handlers and starts the first load. Callers pass one-shot callbacks, which the handlers fire
 * once and then clear. Every close or failed load starts another load if no ad is ready. Init must
 * run before the load and show paths, since they dereference rewardBasedVideo without a null
 * check.
 */
using System;
using GoogleMobileAds.Api;
using MovementEffects;

public static class AdsManager
{
	private static string adUnitId = "YOUR_ADMOB_AD_UNIT_ID";

	private static RewardBasedVideoAd rewardBasedVideo;

	private static InterstitialAd interstitial;

	/// <summary>
	/// OnAdsLoaded fires this once and then sets it to null; a later LoadRewardedVideo call
	/// replaces it rather than adding to it.
	/// </summary>
	public static Callbacks.EmptyCallback RewardedVideoLoaded;

	public static Callbacks.StringCallback RewardedVideoShowFailed;

	public static Callbacks.EmptyCallback RewardedVideoApply;

	public static bool RewardedVideoReady
	{
		get
		{
			if (rewardBasedVideo != null)
			{
				return rewardBasedVideo.IsLoaded();
			}
			return false;
		}
	}

	public static void Init()
	{
		MobileAds.Initialize(adUnitId);
		rewardBasedVideo = (RewardBasedVideoAd.Instance);
		rewardBasedVideo.OnAdFailedToLoad += OnAdsFailedToLoad;
		rewardBasedVideo.OnAdClosed += OnAdsClosed;
		rewardBasedVideo.OnAdLoaded += OnAdsLoaded;
		rewardBasedVideo.OnAdRewarded += OnAdsRewarded;
		Logger.Log(LogMode.Normal, LoggerLogType.Ads, new object[]{
			"admob inited -------------"
		});
		LoadRewardedVideo();
	}

	public static void LoadRewardedVideo(Callbacks.EmptyCallback onLoaded)
	{
		RewardedVideoLoaded = onLoaded;
		LoadRewardedVideo();
	}

	/// <summary>
	/// When no ad is loaded this reports failure at once but still stores both callbacks, so they
	/// stay pending until a later load failure or reward clears them.
	/// </summary>
	public static void ShowRewardedVideo(Callbacks.StringCallback onFail, Callbacks.EmptyCallback onApply)
	{
		if (!RewardedVideoReady && onFail != null)
		{
			onFail("video not loaded");
		}
		RewardedVideoShowFailed = onFail;
		RewardedVideoApply = onApply;
		ShowRewardBasedVideo();
	}

	private static void LoadRewardedVideo()
	{
		RequestRewardBasedVideo();
	}

	private static void RequestRewardBasedVideo()
	{
		rewardBasedVideo.LoadAd(CreateAdRequest(), adUnitId);
	}

	private static AdRequest CreateAdRequest()
	{
		return new AdRequest.Builder().Build();
	}

	private static void ShowRewardBasedVideo()
	{
		if (rewardBasedVideo.IsLoaded())
		{
			rewardBasedVideo.Show();
		}
		else
		{
			UnityEngine.MonoBehaviour.print("Reward based video ad is not ready yet");
		}
	}
    
	private static void OnAdsLoaded(object sender, EventArgs args)
	{
		if (RewardedVideoLoaded != null)
		{
			RewardedVideoLoaded();
		}
		RewardedVideoLoaded = null;
	}

	private static void OnAdsFailedToLoad(object sender, AdFailedToLoadEventArgs args)
	{
		if (RewardedVideoShowFailed != null)
		{
			RewardedVideoShowFailed(args.Message);
		}
		RewardedVideoShowFailed = null;
		RewardedVideoApply = null;
		if (!RewardedVideoReady)
		{
			LoadRewardedVideo();
		}
	}

	/// <summary>
	/// If the reward handler has already run, it has nulled the failure callback, so closing after
	/// a reward reports nothing; closing without a reward reports "Closed".
	/// </summary>
	private static void OnAdsClosed(object sender, EventArgs args)
	{
		if (RewardedVideoShowFailed != null)
		{
			RewardedVideoShowFailed("Closed");
		}
		RewardedVideoShowFailed = null;
		RewardedVideoApply = null;
		if (!RewardedVideoReady)
		{
			LoadRewardedVideo();
		}
	}

	private static void OnAdsRewarded(object sender, EventArgs args)
	{
		if (RewardedVideoApply != null)
		{
			RewardedVideoApply();
		}
		RewardedVideoApply = null;
		RewardedVideoShowFailed = null;
	}
}
