/*
 * A fight-screen wrapper around a ScoreMultiplierView. Show rebuilds the child roller through
 * InitData and pops the panel from 70% to 115% and back to full size, while Roll passes a callback
 * through to the roller.
 */
using DG.Tweening;
using UnityEngine;

namespace UI.CustomView
{
    public class FightUiScoreMultiplierView : MonoBehaviour
    {
        private RectTransform _rectTransform;
        private ScoreMultiplierView _scoreMultiplierView;
        public void Show()
        {
            _rectTransform = GetComponent<RectTransform>();
            _scoreMultiplierView = transform.Find("multiplier_view").GetComponent<ScoreMultiplierView>();
            _scoreMultiplierView.InitData();
            _rectTransform.localScale = Vector3.one * 0.7f;
            
            var sequence = DOTween.Sequence();
            sequence.Append(_rectTransform.DOScale(Vector3.one * 1.15f, 0.2f).SetEase(Ease.Linear));
            sequence.Append(_rectTransform.DOScale(Vector3.one, 0.08f).SetEase(Ease.Linear));
            sequence.Play();
            gameObject.SetActive(true);
        }

        public void Hide()
        {
            gameObject.SetActive(false);
        }

        public void Roll(ScoreMultiplierView.RollFinishCallBack rollFinishCallBack)
        {
            // _scoreMultiplierView is assigned only in Show, so Show must run before Roll.
            _scoreMultiplierView.Roll(rollFinishCallBack);
        }
    }
}
