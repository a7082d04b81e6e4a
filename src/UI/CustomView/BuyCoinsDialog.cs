/*
 * A coin-purchase dialog that animates in when shown and closes once a pack is picked. OnShow
 * builds a DOTween sequence that fades in the backdrop, then reveals the panel and pops it to full
 * size. BuyCoin looks up a pack in the table filled by the constructor, logs its two numbers and
 * hides the dialog.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace UI.CustomView
{
    public class BuyCoinsDialog : BaseDialog
    {
        private readonly  List<int[]> _buyCoinInfos;

        protected override void OnShow()
        {
            PlayShowAnimation();
            gameObject.SetActive(true);
        }

        protected override void OnHide()
        {
            gameObject.SetActive(false);
        }

        private void PlayShowAnimation()
        {
            var buyCoinsPanle = transform.Find("buycoins_panle").GetComponent<RectTransform>();
            var background = transform.Find("background").GetComponent<Image>();
            // The panel starts at 70% scale and hidden, and the backdrop starts fully transparent,
            // so every show replays from the same state.
            buyCoinsPanle.localScale = Vector3.one * 0.7f;
            buyCoinsPanle.gameObject.SetActive(false);
            background.color = new Color(0, 0, 0, 0);

            var seqence = DOTween.Sequence();
            seqence.Append(background.DOFade(0.47058824f,0.2f));
            // This second fade targets the alpha the first one already reached, so it works as a
            // 0.12 s pause whose completion reveals the panel before the 1.2x overshoot and the
            // settle back to 1.
            var fadeTween = background.DOFade(0.47058824f, 0.12f);
            fadeTween.onComplete = () =>
            {
                buyCoinsPanle.gameObject.SetActive(true);
            };
            seqence.Append(fadeTween);
            seqence.Append(buyCoinsPanle.DOScale(Vector3.one * 1.2f, 0.1f).SetEase(Ease.Flash));
            seqence.Append(buyCoinsPanle.DOScale(Vector3.one, 0.05f).SetEase(Ease.Flash));
            seqence.Play();
        }

        public void BuyCoin(int index)
        {
            // index is 1-based: BuyCoin(1) reads {18, 50000} and BuyCoin(2) reads {48, 100000};
            // any other value throws.
            var buyInfo = _buyCoinInfos[index - 1];
            Debug.Log("花费 " + buyInfo[0] + "    获得 " +  buyInfo[1] + " 金币");
            Hide();
        }

        public BuyCoinsDialog()
        {
            _buyCoinInfos = new List<int[]>
            {
                new[]{18,50000},
                new []{48,100000}
            };
        }
    }
}
