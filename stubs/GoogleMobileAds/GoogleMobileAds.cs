// Stand-in for the Google Mobile Ads Unity plugin (AdMob, legacy RewardBasedVideoAd API), GoogleMobileAds.Api: a rewarded video loads on the next frame; Show plays for no time, then raises the reward and closed events on the next frame.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public class MobileAds
    {
        /// <summary>Nothing to set up: no ad network is reached.</summary>
        public static void Initialize(string appId)
        {
        }
    }

    public class AdRequest
    {
        private AdRequest()
        {
        }

        public class Builder
        {
            public AdRequest Build()
            {
                return new AdRequest();
            }
        }
    }

    public class AdFailedToLoadEventArgs : EventArgs
    {
        public string Message { get; set; }
    }

    public class Reward : EventArgs
    {
        public string Type { get; set; }

        public double Amount { get; set; }
    }

    public class InterstitialAd
    {
    }

    public class RewardBasedVideoAd
    {
        private static RewardBasedVideoAd instance;

        private bool loaded;

        public static RewardBasedVideoAd Instance
        {
            get { return instance ?? (instance = new RewardBasedVideoAd()); }
        }

        public event EventHandler<EventArgs> OnAdLoaded;
        public event EventHandler<AdFailedToLoadEventArgs> OnAdFailedToLoad;
        public event EventHandler<EventArgs> OnAdClosed;
        public event EventHandler<Reward> OnAdRewarded;

        public bool IsLoaded()
        {
            return loaded;
        }

        public void LoadAd(AdRequest request, string adUnitId)
        {
            Engine.NextFrame(() =>
            {
                loaded = true;
                OnAdLoaded?.Invoke(this, EventArgs.Empty);
            });
        }

        public void Show()
        {
            if (!loaded)
            {
                return;
            }
            loaded = false;
            Engine.NextFrame(() =>
            {
                OnAdRewarded?.Invoke(this, new Reward { Type = "Reward", Amount = 1 });
                OnAdClosed?.Invoke(this, EventArgs.Empty);
            });
        }
    }
}
