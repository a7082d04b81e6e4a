/*
 * Handles interstitial events from the SDK for one adapter. isBusy is set by the adapter's
 * preloadInterstitialAd and cleared here on load failure, show failure, video failure and close,
 * so a new load can start after each of these. A successful load leaves isBusy true, and the
 * adapter's ready check skips loading in that state anyway. Show and click events are tracked with
 * the position that showInterstitialAd stored.
 */
using AnyThinkAds.Api;
using RenteNor.Singleton;
using RenteNor.Tracking;
using UnityEngine;

public class UparpuInterstitialCallback : ATInterstitialAdListener
{
    private UparpuAdAdapter _adAdapter;
    public bool isBusy;
    public UparpuInterstitialCallback(UparpuAdAdapter adAdapter)
    {
        _adAdapter = adAdapter;
    }

    public void onInterstitialAdLoad(string unitId)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdLoad unitID:" + unitId);
        
    }

    public void onInterstitialAdLoadFail(string unitId,string code, string message)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdLoadFail " + code + " " + message);
        isBusy = false;
    }

    public void onInterstitialAdShow(string unitId)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdShow");
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_Interstitial_Show", new System.Collections.Generic.Dictionary<string, string>()
        {
            ["position"] = _adAdapter.lastInterstitialPosition
        });
        // Expects showInterstitialAd to have stored a non-null listener, because this call has no
        // null-conditional operator, unlike the reward callback.
        _adAdapter.interstitialShowListener.onAdShow(unitId);
    }

    public void onInterstitialAdFailedToShow(string unitId)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdFailedToShow");
        isBusy = false;
    }

    public void onInterstitialAdClose(string unitId)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdClose");
        isBusy = false;
        // isBusy is cleared first, so the listener's close handler can already start the next
        // preload.
        _adAdapter.interstitialShowListener.onClose(unitId);
    }

    public void onInterstitialAdClick(string unitId)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdClick");
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_Interstitial_Click", new System.Collections.Generic.Dictionary<string, string>()
        {
            ["position"] = _adAdapter.lastInterstitialPosition
        });
    }

    public void onInterstitialAdStartPlayingVideo(string unitId)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdStartPlayingVideo");
    }

    public void onInterstitialAdEndPlayingVideo(string unitId)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdEndPlayingVideo");
    }

    public void onInterstitialAdFailedToPlayVideo(string unitId,string code, string message)
    {
        Debug.Log("UparpuInterstitialCallback onInterstitialAdFailedToPlayVideo " + code + " " + message);
        isBusy = false;
    }
}
