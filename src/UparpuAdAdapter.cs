/*
 * Connects the game's IAdAdapter interface to the AnyThink SDK for banner, interstitial and
 * rewarded video ads. init starts the SDK and registers one callback object per ad type. Those
 * callbacks update this adapter's public fields and read the listener and position that the show
 * methods store. Preload methods do nothing when the feature is disabled, an ad is already ready,
 * or the callback's isBusy flag shows a load in progress. Show methods act only when the SDK
 * reports a ready ad; otherwise the listener they are given is never called.
 */
using System.Collections.Generic;
using AnyThinkAds.Api;
using RenteNor.Config;
using RenteNor.Tracking;
using RenteNor.Utils;
using UnityEngine;
using RenteNor.ad;
using RenteNor.Singleton;
using RenteNor.Thread;

public class InitListener : ATSDKInitListener
{
    private UparpuAdAdapter _adAdapter;
    public InitListener(UparpuAdAdapter adAdapter)
    {
        _adAdapter = adAdapter;
    }
    public void initSuccess()
    {
        Debug.Log("Uparpu Init Success!");
        _adAdapter.initialized = true;
        _adAdapter.loadBannerAd();
    }


    public void initFail(string message)
    {
        Debug.Log("Uparpu Init Fail! " + message);
    }
}


public class UparpuAdAdapter : IAdAdapter, IQueueAdAdapter
{
    public bool bannerLoaded = false;
    private AdConfig _adConfig;
    private UparpuRewardCallback _rewardCallback;
    private UparpuInterstitialCallback _interstitialCallback;
    private UparpuBannerCallback _bannerCallback;

    public AdShowListener rewardShowListener;
    public AdShowListener interstitialShowListener;

    public string lastRewardPosition;
    public string lastInterstitialPosition;

    /// <summary>
    /// Must run before any other method here, because every guard reads _adConfig and it is only
    /// assigned in this method.
    /// </summary>
    public void init(string appID, string appKey, AdConfig config)
    {
        // The queued action does nothing; the call only reaches UnityMainThreadDispatcher.Instance
        // here, before UparpuRewardCallback uses the same dispatcher for close events.
        UnityMainThreadDispatcher.Instance.Enqueue(() => { });
        _adConfig = config;
        ATSDKAPI.initSDK(appID, appKey, new InitListener(this));

        _rewardCallback = new UparpuRewardCallback(this);
        _interstitialCallback = new UparpuInterstitialCallback(this);
        _bannerCallback = new UparpuBannerCallback(this);
        ATRewardedVideo.Instance.setListener(_rewardCallback);
        ATInterstitialAd.Instance.setListener(_interstitialCallback);
        ATBannerAd.Instance.setListener(_bannerCallback);

        // With banners enabled, a load is requested here and again from InitListener.initSuccess,
        // which calls loadBannerAd without checking enableBanner.
        if (_adConfig.enableBanner)
        {
            loadBannerAd();
        }
    }

    public void preloadRewardVideoAd(bool vertical,AdLoadListener listener)
    {
        if (!initialized) return;
        if (!_adConfig.enableReward)
        {
            return;
        }
        if (ATRewardedVideo.Instance.hasAdReady(_adConfig.rewardID))
        {
            Debug.Log("uparpu reward ad is ready, skip load!");
            return;
        }
        if (_rewardCallback.isBusy)
        {
            Debug.Log("uparpu reward ad is busy, skip load!");
            return;
        }

        Debug.Log("preload uparpu reward Ad!");
        Dictionary<string, string> extra = new Dictionary<string, string>();
        // Readiness is checked before isBusy, and isBusy is set just before loadVideoAd;
        // UparpuRewardCallback clears it on load failure, play failure or close, but not on a
        // successful load.
        _rewardCallback.isBusy = true;
        // Cleared so a reward from an earlier view cannot make the next close report success.
        _rewardCallback.isRewarded = false;
        ATRewardedVideo.Instance.loadVideoAd(_adConfig.rewardID, extra);
    }

    public void preloadInterstitialAd(int width, int height,bool vertical, AdLoadListener listener)
    {
        if (!initialized) return;
        if (!_adConfig.enableInterstitial)
        {
            return;
        }
        if (ATInterstitialAd.Instance.hasInterstitialAdReady(_adConfig.interstitialID))
        {
            Debug.Log("uparpu interstitial ad is ready, skip load!");
            return;
        }

        if (_interstitialCallback.isBusy)
        {
            Debug.Log("uparpu interstitial ad is busy, skip load!");
            return;
        }


        Debug.Log("preload uparpu interstitial Ad!");
        Dictionary<string, string> extra = new Dictionary<string, string>();
        // Set before the load call; UparpuInterstitialCallback clears it on load failure, show
        // failure, video failure or close.
        _interstitialCallback.isBusy = true;
        ATInterstitialAd.Instance.loadInterstitialAd(_adConfig.interstitialID, extra);
    }

    public void preloadRewardVideoAd(string placementID, AdLoadListener listener)
    {
        if (!initialized || ATRewardedVideo.Instance.hasAdReady(placementID)) return;
        ATRewardedVideo.Instance.loadVideoAd(placementID, new Dictionary<string, string>());
    }

    public void preloadInterstitialAd(string placementID, AdLoadListener listener)
    {
        if (!initialized || ATInterstitialAd.Instance.hasInterstitialAdReady(placementID)) return;
        ATInterstitialAd.Instance.loadInterstitialAd(placementID, new Dictionary<string, string>());
    }

    public void hideBanner()
    {
    }


    public void loadBannerAd()
    {
        Dictionary<string, object> extra = new Dictionary<string, object>();
        // This size must match the fixed 320x50 frame that showBannerAd builds.
        string size = "320x50";
        extra.Add(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraBannerAdSize, size);
        ATBannerAd.Instance.loadBannerAd(_adConfig.bannerID, extra);
    }

    public void showBannerAd(int width, int height, bool showAtTop, AdShowListener listener)
    {
        if (!initialized) return;
        if (!bannerLoaded) return;
        if (!_adConfig.enableBanner)
        {
            return;
        }
        float screenWidth = GameUtils.screenBoundsWidth();
        float screenHeight = GameUtils.screenBoundsHeight();
     
        
        Debug.Log("Show BannerAd screenWidth:" + screenWidth + ", screenHeight:" + screenHeight);

        // The passed width and height are replaced by 320x50 and the banner is centred on the
        // bottom edge: on a 1080x1920 screen, x = (1080 - 320) / 2 = 380 and y = 1920 - 50 = 1870.
        width = 320;
        height = 50;
        float x = (screenWidth - width) / 2;
        float y = screenHeight - height;

        // The int casts truncate odd offsets, for example (1081 - 320) / 2 = 380.5 becomes 380.
        ATRect frame = new ATRect((int)x, (int)y, width, height);
        ATBannerAd.Instance.showBannerAd(_adConfig.bannerID, frame);
    }


    public void showInterstitialAd(AdShowListener listener, string position)
    {
        if (canShowInterstitialAd())
        {
            // Stored before the show call because the SDK callbacks read both the listener and the
            // position for tracking and for onAdShow and onClose.
            interstitialShowListener = listener;
            lastInterstitialPosition = position;
            ATInterstitialAd.Instance.showInterstitialAd(_adConfig.interstitialID);
        }
    }

    public void showRewardVideo(AdShowListener listener, string position)
    {
        if (canShowRewardAd())
        {
            rewardShowListener = listener;
            lastRewardPosition = position;
            _rewardCallback.isRewarded = false;
            ATRewardedVideo.Instance.showAd(_adConfig.rewardID);
        }
    }

    public bool canShowAd(string codeID)
    {
        // Returns true for every code ID; readiness for each ad type is checked by canShowRewardAd
        // and canShowInterstitialAd.
        return true;
    }

    public bool canShowRewardAd()
    {
        if (!_adConfig.enableReward) return false;
        var canShow = ATRewardedVideo.Instance.hasAdReady(_adConfig.rewardID);
        Debug.Log("Uparpu canShowRewardAd rewardID:" + _adConfig.rewardID + " canShow:" + canShow);
        return canShow;
    }

    public bool canShowInterstitialAd()
    {
        if (!_adConfig.enableInterstitial) return false;
        var canShow = ATInterstitialAd.Instance.hasInterstitialAdReady(_adConfig.interstitialID);
        Debug.Log("Uparpu canShowInterstitialAd interstitialID:" + _adConfig.interstitialID + " canShow:" + canShow);
        return canShow;
    }

    public AdConfig getConfig()
    {
        return _adConfig;
    }


    /// <summary>
    /// Set by InitListener.initSuccess; until the SDK reports success the initialized guards stop
    /// every preload and banner show.
    /// </summary>
    public bool initialized = false;
}
