/*
 * Handles banner events from the SDK. Only a successful load has an effect: it marks the adapter's
 * banner as loaded and shows it at once. The other events are only logged.
 */
using AnyThinkAds.Api;
using RenteNor.Singleton;
using RenteNor.Tracking;
using UnityEngine;

public class UparpuBannerCallback:ATBannerAdListener
{
	private UparpuAdAdapter _adAdapter;
	public UparpuBannerCallback(UparpuAdAdapter adAdapter) {
		_adAdapter = adAdapter;
	}
	public void onAdLoad(string unitId) {
		Debug.Log("UparpuBannerCallback onAdLoad");
		// Must be set before showBannerAd, which returns early while bannerLoaded is false; the
		// size arguments are overwritten there with 320x50.
		_adAdapter.bannerLoaded = true;
		_adAdapter.showBannerAd(0,0,false,null);
	}

	public void onAdLoadFail(string unitId,string code, string message) {
		Debug.Log("UparpuBannerCallback onAdLoadFail " + code + " " + message);
	}

	public void onAdImpress(string unitId) {
		Debug.Log("UparpuBannerCallback onAdImpress");
	}

	public void onAdClick(string unitId) {
		Debug.Log("UparpuBannerCallback onAdClick");
	}

	public void onAdAutoRefresh(string unitId) {
		Debug.Log("UparpuBannerCallback onAdAutoRefresh ");
	}

    public void onAdAutoRefreshFail(string unitId, string code, string message) {
        Debug.Log("UparpuBannerCallback onAdAutoRefreshFail " + code + " " + message);
    }

	public void onAdClose(string unitId) {
        Debug.Log("UparpuBannerCallback onAdClose");
	}
}
