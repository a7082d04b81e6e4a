/*
 * Fades a full-screen black image in and out around a level change. The first callback runs once
 * the screen is fully black. A short hold then decides whether to ask for a review or show an
 * interstitial ad. The second callback runs after the fade back out, once the image is disabled
 * again.
 */
using Config;
using Data;
using DefaultNamespace;
using DG.Tweening;
using RenteNor.Config;
using RenteNor.Singleton;
using RenteNor.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class TransitionManager : SingletonMonoBehaviour<TransitionManager>
    {
        public Image blackImage;

        public void ShowHideAnimation(System.Action blackCallback,System.Action endCallback,bool victory)
        {
            blackImage.gameObject.SetActive(true);
            // A zero-length fade sets alpha to 0 before the fade-in begins.
            blackImage.DOFade(0,0);
            var sequence = DOTween.Sequence();

            var tween1 = blackImage.DOFade(1, 1);
            tween1.onComplete = () => { blackCallback(); };
            sequence.Append(tween1);

            // Fading from 1 to 1 over 0.2 s acts as a hold at full black, so the whole sequence
            // lasts 2.2 s.
            var tween2 = blackImage.DOFade(1, 0.2f);
            tween2.onComplete = () =>
            {
                // The review prompt needs both a victory and the exact showCommentLevel. In every
                // other case, win or lose, an ad plays only when the level is above
                // minInterstitialLevel.
                if (PlayerDataManager.Instance.PlayerData.currentLevel == ConfigManager<ArmyClashConfig>.Instance.GetConfig().showCommentLevel && victory)
                {
                    GamePlugin.showCommentPrompt();
                }
                else if (PlayerDataManager.Instance.PlayerData.currentLevel > ConfigManager<ArmyClashConfig>.Instance.GetConfig().minInterstitialLevel)
                {
                    PlayAdManager.Instance.PlayInterstitialAd(PlayAdManager.AdTag.BattleEnd, null);
                    PlayAdManager.Instance.ResetRewardAdPlayedFlag();
                }
            };
            sequence.Append(tween2);
            sequence.Append(blackImage.DOFade(0, 1));

            sequence.onComplete = () =>
            {
                blackImage.gameObject.SetActive(false);
                endCallback();
            };
            sequence.Play();
        }
    }
}
