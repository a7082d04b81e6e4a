// Stand-in for the AnyThink ad SDK (AnyThinkAds.Api): no network and no real ads. initSDK succeeds;
// a load makes the unit ready and reports it loaded; a show plays the whole ad at once (start, end,
// reward, close with isReward true for reward videos) and uses the ad up; banners load and show.
// Listeners are called back synchronously on the caller's thread. Each action prints one line.
using System.Collections.Generic;
using UnityEngine;

namespace AnyThinkAds.Api
{
    public interface ATSDKInitListener
    {
        void initSuccess();
    }

    public interface ATRewardedVideoListener
    {
        void onRewardedVideoAdLoaded(string unitId);
        void onRewardedVideoAdPlayStart(string unitId);
        void onRewardedVideoAdPlayEnd(string unitId);
        void onRewardedVideoAdPlayFail(string unitId, string code, string message);
        void onRewardedVideoAdPlayClosed(string unitId, bool isReward);
        void onReward(string unitId);
    }

    public interface ATInterstitialAdListener
    {
        void onInterstitialAdLoad(string unitId);
        void onInterstitialAdShow(string unitId);
        void onInterstitialAdFailedToShow(string unitId);
        void onInterstitialAdClose(string unitId);
    }

    public interface ATBannerAdListener
    {
        void onAdLoad(string unitId);
        void onAdImpress(string unitId);
    }

    public class ATRect
    {
        public int x, y, width, height;

        public ATRect(int x, int y, int width, int height)
        {
            this.x = x;
            this.y = y;
            this.width = width;
            this.height = height;
        }
    }

    public static class ATBannerAdLoadingExtra
    {
        public const string kATBannerAdLoadingExtraBannerAdSize = "banner_ad_size";
    }

    public static class ATSDKAPI
    {
        public static void initSDK(string appId, string appKey, ATSDKInitListener listener)
        {
            Log("init " + appId);
            listener?.initSuccess();
        }

        internal static void Log(string line)
        {
            Debug.Log("[AnyThink] " + line);
        }
    }

    public class ATRewardedVideo
    {
        public static readonly ATRewardedVideo Instance = new ATRewardedVideo();
        private readonly HashSet<string> _ready = new HashSet<string>();
        private ATRewardedVideoListener _listener;

        public void setListener(ATRewardedVideoListener listener)
        {
            _listener = listener;
        }

        public bool hasAdReady(string unitId)
        {
            return _ready.Contains(unitId);
        }

        /// <summary>
        /// The real SDK fetches the ad over the network and reports load success or failure later.
        /// </summary>
        public void loadVideoAd(string unitId, Dictionary<string, string> extra)
        {
            ATSDKAPI.Log("load reward " + unitId);
            _ready.Add(unitId);
            _listener?.onRewardedVideoAdLoaded(unitId);
        }

        /// <summary>
        /// The real SDK calls onReward only when the viewer has watched enough, and the close
        /// reports isReward accordingly; here every shown ad rewards.
        /// </summary>
        public void showAd(string unitId)
        {
            if (!_ready.Remove(unitId))
            {
                ATSDKAPI.Log("show reward " + unitId + ": no ad ready");
                _listener?.onRewardedVideoAdPlayFail(unitId, "-1", "no ad ready");
                return;
            }
            ATSDKAPI.Log("show reward " + unitId + ": played, rewarded, closed");
            _listener?.onRewardedVideoAdPlayStart(unitId);
            _listener?.onRewardedVideoAdPlayEnd(unitId);
            _listener?.onReward(unitId);
            _listener?.onRewardedVideoAdPlayClosed(unitId, true);
        }
    }

    public class ATInterstitialAd
    {
        public static readonly ATInterstitialAd Instance = new ATInterstitialAd();
        private readonly HashSet<string> _ready = new HashSet<string>();
        private ATInterstitialAdListener _listener;

        public void setListener(ATInterstitialAdListener listener)
        {
            _listener = listener;
        }

        public bool hasInterstitialAdReady(string unitId)
        {
            return _ready.Contains(unitId);
        }

        public void loadInterstitialAd(string unitId, Dictionary<string, string> extra)
        {
            ATSDKAPI.Log("load interstitial " + unitId);
            _ready.Add(unitId);
            _listener?.onInterstitialAdLoad(unitId);
        }

        public void showInterstitialAd(string unitId)
        {
            if (!_ready.Remove(unitId))
            {
                ATSDKAPI.Log("show interstitial " + unitId + ": no ad ready");
                _listener?.onInterstitialAdFailedToShow(unitId);
                return;
            }
            ATSDKAPI.Log("show interstitial " + unitId + ": shown, closed");
            _listener?.onInterstitialAdShow(unitId);
            _listener?.onInterstitialAdClose(unitId);
        }
    }

    public class ATBannerAd
    {
        public static readonly ATBannerAd Instance = new ATBannerAd();
        private ATBannerAdListener _listener;

        public void setListener(ATBannerAdListener listener)
        {
            _listener = listener;
        }

        /// <summary>
        /// Nothing is fetched or drawn; the real SDK loads the banner over the network.
        /// </summary>
        public void loadBannerAd(string unitId, Dictionary<string, object> extra)
        {
            object size = null;
            extra?.TryGetValue(ATBannerAdLoadingExtra.kATBannerAdLoadingExtraBannerAdSize, out size);
            ATSDKAPI.Log("load banner " + unitId + " size " + size);
            _listener?.onAdLoad(unitId);
        }

        public void showBannerAd(string unitId, ATRect rect)
        {
            ATSDKAPI.Log("show banner " + unitId + " at " + rect.x + "," + rect.y + " " + rect.width + "x" + rect.height);
            _listener?.onAdImpress(unitId);
        }
    }
}
