/*
 * Animates a pooled coin-reward label. It shows the amount at a given world position, rises and
 * fades, then credits the coins to the fight UI and returns itself to the pool. Components are
 * looked up on first use and cached, so reused instances skip the lookups.
 */
using DG.Tweening;
using RenteNor.Singleton;
using UI.UiControllers;
using UI.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace UI
{
    public class RewardCoinUi : MonoBehaviour
    {
        private Text _text;
        private RectTransform _rectTransform;
        private CanvasGroup _canvasGroup;
        FightUi _fightUi;

        private void GetAllComponent()
        {
            if (_text == null)
            {
                _text = transform.GetComponentInChildren<Text>();
            }

            if (_rectTransform == null)
            {
                _rectTransform = GetComponent<RectTransform>();
            }

            if (_canvasGroup == null)
            {
                // The null check means the CanvasGroup is added once per instance, not on every
                // reuse.
                _canvasGroup = gameObject.AddComponent<CanvasGroup>();
            }

            if (_fightUi == null)
            {
                _fightUi = UIManager.Instance.GetUiScript<FightUi>();
            }
        }

        public void InitInfo(int value, Vector3 position)
        {
            GetAllComponent();
            _text.text = "" + value;
            _rectTransform.position = position;
            _canvasGroup.alpha = 1;

            var sequence = DOTween.Sequence();
            // The start position is set in world space, but the rise targets local y 500 over 0.4
            // s, followed by a fade to 0.2 alpha over 0.3 s.
            sequence.Append(_rectTransform.DOLocalMoveY(500, 0.4f));
            sequence.Append(_canvasGroup.DOFade(0.2f, 0.3f));

            sequence.onComplete = () =>
                {
                    // Coins are credited only when the animation ends, about 0.7 s after the call,
                    // using the value captured for this instance.
                    _fightUi.AddCoin(value);
                    RewardCoinsPool.Instance.CollectItem(this);
                    gameObject.SetActive(false);
                };
            sequence.Play();
            
            gameObject.SetActive(true);
        }
    }
}
