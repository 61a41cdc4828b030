/*
 * Loads and shows a rewarded video and an interstitial ad through the Google Mobile Ads SDK, and
 * other scripts reach it through static methods on the instance set in Awake. Start initializes
 * the SDK and starts one load of each kind. The SDK event handlers only set flags, and Update
 * turns those flags into the Reward message and into reloads. A reload clears the ad reference and
 * schedules the next load RETRY_DELAY seconds later. Loads are skipped while one is pending or
 * while the remote config flag enable_ads is off.
 */
using System;
using UnityEngine;
using GoogleMobileAds;
using GoogleMobileAds.Api;
using UnityEngine.Events;

public class AdsManager : MonoBehaviour
{
    public bool debug=false;
    private GameObject o;
    private RewardBasedVideoAd rewardVideo;
    private AdRequest request;
    private InterstitialAd interstitial;
    private static AdsManager instance;
    /// <summary>
    /// Seconds between an ad finishing or failing and the next load attempt, passed to Invoke.
    /// </summary>
    private static int RETRY_DELAY=30;
    /// <summary>
    /// loadingAd and loadingInterstitial are true from a load request until a handler reports a
    /// close, reward, leave or failure, and while they are true further load calls return at once.
    /// </summary>
    private bool reward=false,reload=false,reloadInterstitialAd=false,started=false,loadingAd,loadingInterstitial;
    private float interstitialTime=0f; 
    private void Awake()
    {
        instance = this;
    }

	private void Start()
	{

        Debug.Log("Starting Ads");
        string adId = "YOUR_ADMOB_APP_ID";
        MobileAds.Initialize(adId);
        loadAd();
        loadInterstitial();
    }
    private void Update()
    {
        // Ad callbacks may arrive off the main thread, so they only set these flags and the
        // message to the target and the reloads are done here on the next frame.
        if (reward)
        {
            if (o != null)
                o.SendMessage("Reward", SendMessageOptions.DontRequireReceiver);
            reward = false;
        }
        if (reload)
        {
            reload = false;
            reloadAd();
        }
        if (reloadInterstitialAd)
        {
            reloadInterstitialAd = false;
            reloadInterstitial();
        }
    }
    private void loadAd()
    {
        if (loadingAd)
        {
            return;
        }
        print("Ads loadAd");
        // When the flag is off, the return leaves loadingAd false and rewardVideo unchanged, so
        // Show reports Failed unless a video is still loaded.
        bool enable = RemoteConfig.instance.getBool("enable_ads");
        if (!enable)
        {
            return;
        }
        loadingAd = true;
        string adId = "YOUR_REWARDED_AD_UNIT_ID";
        rewardVideo = RewardBasedVideoAd.Instance;
        if (debug)
        {
            request = new AdRequest.Builder()
            .AddTestDevice("TEST_DEVICE_ID_1")
            .AddTestDevice("TEST_DEVICE_ID_2")
			.AddTestDevice("TEST_DEVICE_ID_3")
			.Build();
        }
        else
        {
            request = new AdRequest.Builder().Build();
        }
        rewardVideo.LoadAd(request, adId);
        // The instance is shared, so the handlers of an earlier load are taken off before they are
        // attached again.
        rewardVideo.OnAdRewarded -= HandleReward;
        rewardVideo.OnAdClosed -= HandleClose;
        rewardVideo.OnAdLeavingApplication -= HandleCancel;
        rewardVideo.OnAdFailedToLoad -= HandleCancel;
        rewardVideo.OnAdRewarded += HandleReward;
        rewardVideo.OnAdClosed += HandleClose;
        rewardVideo.OnAdLeavingApplication += HandleCancel;
        rewardVideo.OnAdFailedToLoad += HandleCancel;
    }
    private void loadInterstitial()
    {
        if (loadingInterstitial)
        {
            return;
        }
        print("Ads loadInterstitial");
        bool enable = RemoteConfig.instance.getBool("enable_ads");
        if (!enable)
        {
            return;
        }
        loadingInterstitial = true;
        string adId = "YOUR_INTERSTITIAL_AD_UNIT_ID";
        interstitial = new InterstitialAd(adId);
        AdRequest request;
        if (debug)
        {
            request = new AdRequest.Builder()
            .AddTestDevice("TEST_DEVICE_ID_1")
            .AddTestDevice("TEST_DEVICE_ID_2")
			.AddTestDevice("TEST_DEVICE_ID_3")
			.Build();
        }
        else
        {
            request = new AdRequest.Builder().Build();
        }
        // The interstitial object is single-use; a new one is created for each load and dropped
        // once closed.
        interstitial.LoadAd(request);
        // HandleInterstitial covers both a failed load and leaving the app, so either way the ad
        // reference is cleared and a new load is scheduled.
        interstitial.OnAdClosed += HandleInterstitialClose;
        interstitial.OnAdFailedToLoad += HandleInterstitial;
        interstitial.OnAdLeavingApplication += HandleInterstitial;
    }
    private void reloadAd()
    {
        if (instance.rewardVideo == null)
        {
            return;
        }
        // Clearing the reference before scheduling makes a second flag from the same ad return at
        // the null check above, so one ad gives one delayed load. For example, a reward sets
        // reload, then the close sets it again.
        instance.rewardVideo = null;
        // IsInvoking keeps a retry that is already pending from being scheduled twice.
        if (!IsInvoking("loadAd"))
        {
            Invoke("loadAd", RETRY_DELAY);
        }
    }
    private void reloadInterstitial()
    {
        if (instance.interstitial == null)
        {
            return;
        }
        instance.interstitial = null;
        if (!IsInvoking("loadInterstitial"))
        {
            Invoke("loadInterstitial", RETRY_DELAY);
        }
    }
    /// <summary>
    /// Cancels any pending retry and clears the loading guard so a new video load starts now rather
    /// than after RETRY_DELAY seconds.
    /// </summary>
    public static void forceReload()
    {
        instance.CancelInvoke("loadAd");
        instance.loadingAd = false;
        instance.rewardVideo = null;
        instance.loadAd();
    }
    public static void Show(GameObject o)
    {
        // The target is stored so that Update can send it Reward after the SDK reports the reward.
        // With no loaded video it gets Failed at once, together with a localized message.
        instance.o = o;
        if (instance.rewardVideo != null && instance.rewardVideo.IsLoaded())
        {
            print(instance.rewardVideo.MediationAdapterClassName());
            instance.rewardVideo.Show();
        }
        else
        {
            if (instance.o != null)
                instance.o.SendMessage("Failed", SendMessageOptions.DontRequireReceiver);
            MsgManager.show(TextLang.get("video_failed_connection"));
        }
    }
    public static void ShowInterstitial()
    {
        // Shows the interstitial only once the tutorial is finished; before that the call does
        // nothing and the loaded ad is kept for later.
        if (instance.interstitial != null &&instance.interstitial.IsLoaded() && TutorialManager.isFinish())
        {
            instance.interstitial.Show();
        }
    }
    public static bool adLoaded()
    {
        // Checks instance for null, so callers can ask before any AdsManager has run Awake without
        // throwing.
        return instance != null &&instance.rewardVideo != null && instance.rewardVideo.IsLoaded();
    }
    //Eventos RewardedVideo
    public void HandleReward(object sender, EventArgs args)
    {
        // The reward is only flagged here and delivered on the next Update, and reload is set as
        // well so a new video is requested.
        reload = true;
        loadingAd = false;
        reward = true;
    }
    public void HandleCancel(object sender, EventArgs args)
    {
        reload = true;
        loadingAd = false;
    }
    public void HandleClose(object sender, EventArgs args)
    {
        reload = true;
        loadingAd = false;
    }
    public void HandleInterstitial(object sender, EventArgs args)
    {
        reloadInterstitialAd = true;
        loadingInterstitial = false;
    }
    public void HandleInterstitialClose(object sender, EventArgs args)
    {
        reloadInterstitialAd = true;
        loadingInterstitial = false;
    }
}
