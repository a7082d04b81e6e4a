using System;
using System.Collections;
using System.Collections.Generic;
using RenteNor.Android;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Tracking;
using UnityEngine;
#if UNITY_ANDROID
using UnityEngine.Android;
#endif

namespace RenteNor.ad
{
  public class AdManager : SingletonMonoBehaviour<AdManager>
  {
    private IAdAdapter adAdapterInstance;

    private IGameConfig gameConfig;
    private bool needShowBanner;

    public void InitAd(AdConfig[] adConfigs, IGameConfig gameConfig)
    {
      this.gameConfig = gameConfig;

      CompositeAdAdapter compositeAdAdapter = new CompositeAdAdapter();
      compositeAdAdapter.init(adConfigs);

      adAdapterInstance = compositeAdAdapter;

      if (needShowBanner)
      {
        showBannerAd();
      }

      preloadAd();
    }

    public void showBannerAd()
    {
      needShowBanner = true;
      adAdapterInstance?.showBannerAd(0, 0, false, new AdShowListener());
    }

    public void hideBanner()
    {
      needShowBanner = false;
      adAdapterInstance?.hideBanner();
    }

    public void preloadAd()
    {
      preloadInterstitialAd();
      preloadRewardAd();
    }

    public void preloadInterstitialAd()
    {
      StartCoroutine(_preloadInterstitialAd());
    }

    public void preloadRewardAd()
    {
      StartCoroutine(_preloadRewardVideoAd());
    }

    IEnumerator _preloadInterstitialAd()
    {
      doPreloadInterstitial();

      if (gameConfig.getAdLoadInterval() > 0)
      {
        yield return new WaitForSeconds(gameConfig.getAdLoadInterval());
        yield return _preloadInterstitialAd();
      }
    }

    private void doPreloadInterstitial()
    {
      adAdapterInstance.preloadInterstitialAd(1080, 1920, true, new AdLoadListener());
    }

    IEnumerator _preloadRewardVideoAd()
    {
      Debug.Log("preload reward video!");
      doPreloadReward();

      if (gameConfig.getAdLoadInterval() > 0)
      {
        yield return new WaitForSeconds(gameConfig.getAdLoadInterval());
        yield return _preloadRewardVideoAd();
      }
    }


    private void doPreloadBanner()
    {
      adAdapterInstance.showBannerAd(0, 0, false, null);
    }

    IEnumerator _preloadBannerAd()
    {
      Debug.Log("Preload Banner Ad");
      doPreloadBanner();

      if (gameConfig.getAdLoadInterval() > 0)
      {
        yield return new WaitForSeconds(gameConfig.getAdLoadInterval());
        yield return _preloadBannerAd();
      }
    }

    private void doPreloadReward()
    {
      adAdapterInstance.preloadRewardVideoAd(true, new AdLoadListener());
    }

    public void ShowInterstitialWithKey(AdShowListener listener, String position)
    {
      if (gameConfig.shouldPreloadAdBeforeShow())
      {
        doPreloadInterstitial();
        doPreloadReward();
      }

      if (listener == null)
      {
        listener = new AdShowListener();
      }

      Debug.Log("shouldPreloadAfterClose:" + gameConfig.shouldPreloadAdAfterClose());

      if (gameConfig.shouldPreloadAdAfterClose())
      {
        Debug.Log("preload after close!");
        var oldCloseListener = listener.onCloseListener;
        var oldDismissListener = listener.onDissmissListener;

        listener.onCloseListener = delegate(string id)
        {
          oldCloseListener?.Invoke(id);
          this.doPreloadInterstitial();
        };

        listener.onDissmissListener = delegate(string id)
        {
          oldDismissListener?.Invoke(id);
          this.doPreloadInterstitial();
        };
      }

      DataTrackingManager.Instance.trackEvent("Interstitial_RequestShow", null);
      adAdapterInstance.showInterstitialAd(listener, position);

      var count = PlayerPrefs.GetInt("InterstitialShowCount", 0);
      ++count;
      PlayerPrefs.SetInt("InterstitialShowCount", count);
    }

    public void ShowRewardBasedVideoWithKey(AdShowListener listener, String position)
    {
      if (gameConfig.shouldPreloadAdBeforeShow())
      {
        doPreloadInterstitial();
        doPreloadReward();
      }

      if (gameConfig.shouldPreloadAdAfterClose())
      {
        if (listener == null)
        {
          listener = new AdShowListener();
        }

        var oldCloseListener = listener.onCloseListener;
        var oldDismissListener = listener.onDissmissListener;

        listener.onCloseListener = delegate(string id)
        {
          oldCloseListener?.Invoke(id);
          this.doPreloadReward();
        };

        listener.onDissmissListener = delegate(string id)
        {
          oldDismissListener?.Invoke(id);
          this.doPreloadReward();
        };
      }

      DataTrackingManager.Instance.trackEvent("RewardVideo_ReqeustShow", null);
      adAdapterInstance.showRewardVideo(listener, position);

      var count = PlayerPrefs.GetInt("RewardShowCount", 0);
      ++count;
      PlayerPrefs.SetInt("RewardShowCount", count);
    }

    public bool isRewardReady()
    {
      return canShowRewardAd(false);
    }

    public bool canShowRewardAd(bool trackingEvent = true)
    {
      if (adAdapterInstance == null)
      {
        return false;
      }

      if (gameConfig.shouldPreLoadBeforeCheck())
      {
        this.doPreloadInterstitial();
        this.doPreloadReward();
      }

      bool result = adAdapterInstance.canShowRewardAd();

      if (trackingEvent)
      {
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("CanShowReward",
          new Dictionary<string, string> {{"canShow", result.ToString()}});
      }

      return result;
    }

    public bool canShowInterstitialAd()
    {
      if (adAdapterInstance == null)
      {
        return false;
      }

      if (gameConfig.shouldPreLoadBeforeCheck())
      {
        this.doPreloadInterstitial();
        this.doPreloadReward();
      }

      bool result = adAdapterInstance.canShowInterstitialAd();

      SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("CanShowInterstitial",
        new Dictionary<string, string> {{"canShow", result.ToString()}});

      return result;
    }

    // Update is called once per frame
    void Update()
    {
    }
  }
}
