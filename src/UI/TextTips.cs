/*
 * Shows a pooled text notice that starts at its parent's local origin, rises to local y 590, stays
 * there, then fades out and returns to the pool.
 */
using DG.Tweening;
using RenteNor.Singleton;
using UI.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class TextTips : MonoBehaviour
    {
        public Text tipsText;
        public CanvasGroup tipsCanvasGroup;
        public RectTransform _rectTransform;

        public void Show(string text)
        {
            tipsText.text = text;
            _rectTransform.localPosition = Vector3.zero;
            tipsCanvasGroup.alpha = 1;
            gameObject.SetActive(true);

            var sequence = DOTween.Sequence();

            sequence.Append(_rectTransform.DOLocalMoveY(590, 0.2f));
            // Tweening to the y it already has works as a one-second hold, so the notice lasts
            // 1.45 s in all.
            sequence.Append(_rectTransform.DOLocalMoveY(590, 1));
            sequence.Append(tipsCanvasGroup.DOFade(0, 0.25f));

            sequence.onComplete = () =>
            {
                // The item goes back to the pool before it is deactivated.
                TextTipsPool.Instance.CollectItem(this);
                gameObject.SetActive(false);
            };
            sequence.Play();
        }
    }
}
