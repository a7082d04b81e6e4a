/*
 * A dialog that offers double coins for watching a reward ad. It pops its reward panel in each
 * time it is shown, and Claim starts the double-coin timer and closes only from the ad's
 * completion callback.
 */
using DefaultNamespace;
using DG.Tweening;
using RenteNor.Singleton;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CustomView
{
    public class DoubleCoinsDialog : BaseDialog
    {
        protected override void OnShow()
        {
            PlayAnimation();
            gameObject.SetActive(true);
        }

        protected override void OnHide()
        {
            gameObject.SetActive(false);
        }
        
        private void PlayAnimation()
        {
            var rewardPanle = transform.Find("reward_panle");
            // The panel grows from 30% to full size over 0.15 s on every show.
            rewardPanle.localScale = Vector3.one * 0.3f;
            rewardPanle.DOScale(Vector3.one, 0.15f).SetEase(Ease.Flash);
        }

        public void Claim()
        {
            PlayAdManager.Instance.PlayRewardAd(PlayAdManager.AdTag.MainUiDoubleCoinsRewardAd, () =>
            {
                TimeCounterManager.Instance.StartDoubleCoinsTime();
                Hide();
            });
        }
    }
}
