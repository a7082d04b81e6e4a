/*
 * Handles rewarded video events from the SDK and turns them into listener calls on the Unity main
 * thread. isRewarded collects the reward signal from either onReward or the isReward flag on
 * close. Every listener call uses ?., so a null rewardShowListener is skipped.
 */
using RenteNor.Thread;
using AnyThinkAds.Api;
using RenteNor.Singleton;
using RenteNor.Tracking;
using UnityEngine;

public class UparpuRewardCallback:ATRewardedVideoListener
{
	private UparpuAdAdapter _adAdapter;
	public bool isBusy;
	public bool isRewarded;
	public UparpuRewardCallback(UparpuAdAdapter adAdapter){
		_adAdapter = adAdapter;
	}

	public void onRewardedVideoAdLoaded(string unitId) {
		Debug.Log("UparpuRewardCallback onRewardedVideoAdLoaded");
	}
	public void onRewardedVideoAdLoadFail(string unitId,string code, string message) {
		Debug.Log("UparpuRewardCallback onRewardedVideoAdLoadFail " + code + " " + message);
		isBusy = false;
	}
	public void onRewardedVideoAdPlayStart(string unitId) {
		Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayStart");
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_RewardedVideo_Show",new System.Collections.Generic.Dictionary<string, string>()
        {
            ["position"] = _adAdapter.lastRewardPosition
        });
		_adAdapter.rewardShowListener?.onAdShow(unitId);
	}
	public void onRewardedVideoAdPlayEnd(string unitId) {
		Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayEnd");
	}

	public void onRewardedVideoAdPlayFail(string unitId, string code, string message) {
		Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayFail " + code + " " + message);
		isBusy = false;
		_adAdapter.rewardShowListener?.onError(unitId, message);
	}

	public void onRewardedVideoAdPlayClosed(string unitId,bool isReward) {
		Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayClosed isReward:" + isReward);
		// Runs later on the main thread, so a reward from onReward that arrives before this action
		// runs is still counted. If either source reports a reward, onClose is called; if neither
		// does, onDissmiss is called.
		UnityMainThreadDispatcher.Instance.Enqueue(() => { 
			isBusy = false;
			isRewarded |= isReward;
			if (isRewarded)
			{
				_adAdapter.rewardShowListener?.onClose(unitId);
			}
			else
			{
				_adAdapter.rewardShowListener?.onDissmiss(unitId);
			}
		});
	}

	public void onRewardedVideoAdPlayClicked(string unitId) {
		Debug.Log("UparpuRewardCallback onRewardedVideoAdPlayClicked");
        SingletonMonoBehaviour<DataTrackingManager>.Instance.trackEvent("Uparpu_RewardedVideo_Click", new System.Collections.Generic.Dictionary<string, string>()
        {
            ["position"] = _adAdapter.lastRewardPosition
        });
	}

	public void onReward(string unitId) {
		Debug.Log("UparpuRewardCallback onReward");
		isRewarded = true;
	}
}
