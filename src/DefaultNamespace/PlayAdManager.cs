/*
 * The game's ad entry. A reward ad calls back only when the player is rewarded; each reward counts
 * in the saved watchAdsCount, clears the run of fights without an ad and advances the attribute
 * gains. Interstitials show on every interstitialAdFrequency-th call, never after the NoAds goods
 * and not at the end of a fight whose coins were tripled by a reward ad.
 */
using System;
using Config;
using Data;
using RenteNor.ad;
using RenteNor.Config;
using RenteNor.Singleton;
using UnityEngine;

namespace DefaultNamespace
{
    public class PlayAdManager : SingletonMonoBehaviour<PlayAdManager>
    {
        public enum AdTag
        {
            BattleEnd,
            BuySoldierRewardAd,
            DailyBestGoodsRewardAd,
            FreeGetSolider,
            FreeZoneRewardAd,
            GetThreefoldCoinsRewardAd,
            MainUiDoubleCoinsRewardAd,
            ReGetSoldierRewardAd
        }

        private const string CLOSE_INTERSTITIAL_AD_KEY = "CLOSE_INTERSTITIAL_AD";

        private int _interstitialCallCount;
        private bool _rewardAdPlayedByThreeButton;

        public void PlayRewardAd(AdTag tag, Action onRewarded)
        {
            if (!AdManager.Instance.isRewardReady())
            {
                return;
            }

            var listener = new AdShowListener();
            listener.onCloseListener = codeID =>
            {
                var playerData = PlayerDataManager.Instance.PlayerData;
                playerData.watchAdsCount++;
                playerData.continueUnwatchAdsCount = 0;
                PlayerDataManager.Instance.SaveData();
                Global.Instance.UpdateAttributeInfo();
                onRewarded?.Invoke();
            };
            AdManager.Instance.ShowRewardBasedVideoWithKey(listener, tag.ToString());
        }

        /// <summary>
        /// callback runs when the interstitial closes, or at once when none is shown.
        /// </summary>
        public void PlayInterstitialAd(AdTag tag, Action callback)
        {
            if (PlayerPrefs.GetInt(CLOSE_INTERSTITIAL_AD_KEY, 0) == 1 || _rewardAdPlayedByThreeButton ||
                ++_interstitialCallCount < ConfigManager<ArmyClashConfig>.Instance.GetConfig().interstitialAdFrequency ||
                !AdManager.Instance.canShowInterstitialAd())
            {
                callback?.Invoke();
                return;
            }

            _interstitialCallCount = 0;
            var listener = new AdShowListener();
            listener.onCloseListener = codeID => callback?.Invoke();
            AdManager.Instance.ShowInterstitialWithKey(listener, tag.ToString());
        }

        /// <summary>
        /// 免广告：此后不再播放插屏广告
        /// </summary>
        public void CloseInterstitialAd()
        {
            PlayerPrefs.SetInt(CLOSE_INTERSTITIAL_AD_KEY, 1);
            PlayerPrefs.Save();
        }

        public void RecordRewardAdIsPlayedByThreeButton()
        {
            _rewardAdPlayedByThreeButton = true;
        }

        public void ResetRewardAdPlayedFlag()
        {
            _rewardAdPlayedByThreeButton = false;
        }
    }
}
