// Stand-in for the Google Mobile Ads Unity plugin, before v5 (GoogleMobileAds.Api): not the real ad SDK; an ad loads on the next frame, and showing it plays at once.
using System;
using UnityEngine;

namespace GoogleMobileAds.Api
{
    public static class MobileAds
    {
        public static void Initialize(string appId) { }
    }

    public class AdRequest
    {
        public class Builder
        {
            public Builder AddTestDevice(string deviceId) => this;
            public AdRequest Build() => new AdRequest();
        }
    }

    public class Reward : EventArgs { }

    public class RewardBasedVideoAd
    {
        static RewardBasedVideoAd instance;
        static RewardBasedVideoAd() { Engine.OnReset += () => instance = null; }
        public static RewardBasedVideoAd Instance => instance ??= new RewardBasedVideoAd();

        bool loaded;
        public event EventHandler<Reward> OnAdRewarded;
        public event EventHandler<EventArgs> OnAdClosed, OnAdLeavingApplication, OnAdFailedToLoad;

        public void LoadAd(AdRequest request, string adUnitId) => Engine.Post(() => loaded = true);
        public bool IsLoaded() => loaded;
        public string MediationAdapterClassName() => "stand-in";

        // The video plays to its end: rewarded on the next frame, closed on the one after.
        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Post(() =>
            {
                OnAdRewarded?.Invoke(this, new Reward());
                Engine.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
            });
        }
    }

    public class InterstitialAd
    {
        bool loaded;
        public InterstitialAd(string adUnitId) { }
        public event EventHandler<EventArgs> OnAdClosed, OnAdLeavingApplication, OnAdFailedToLoad;

        public void LoadAd(AdRequest request) => Engine.Post(() => loaded = true);
        public bool IsLoaded() => loaded;

        public void Show()
        {
            if (!loaded) return;
            loaded = false;
            Engine.Post(() => OnAdClosed?.Invoke(this, EventArgs.Empty));
        }
    }
}
