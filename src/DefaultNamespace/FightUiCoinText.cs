/*
 * Keeps the fight's coin total in one field and shows it on the child text coin_text/count_text,
 * punching that text's scale on every change. SetCoin and AddCoin change the total directly.
 * MultiplyCoins runs a coroutine that steps the total up to multiples of its starting value, shows
 * an xN badge on the multiplier_text child, and then runs a callback. Reset zeroes the total and
 * hides the badge.
 */
using System;
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace DefaultNamespace
{
    public class FightUiCoinText : MonoBehaviour
    {
        private int _currentCoins;

        public void Reset()
        {
            SetCoin(0);
            transform.Find("multiplier_text").gameObject.SetActive(false);
        }
        
        /// <summary>
        /// 设置金币到ui
        /// </summary>
        /// <param name="value">需要设置的金币数量</param>
        public void SetCoin(int value)
        {
            _currentCoins = value;
            UpdateCoinText();
        }
    
        public void AddCoin(int count)
        {
            _currentCoins += count;
            UpdateCoinText();
        }

        public void MultiplyCoins(int times, Action callback)
        {
            StartCoroutine(multiply(times, callback));
        }

        /// <summary>
        /// Example: with 50 coins and times 3, the total becomes 100 with x2 after 0.6 s, then 150
        /// with x3 after 1.2 s, then the callback runs. If times is 1 or less, or the total is
        /// zero, the callback runs at once. Coins added meanwhile are overwritten, because each
        /// step recomputes from the snapshot in coins.
        /// </summary>
        private IEnumerator multiply(int times, Action action)
        {
            var coins = _currentCoins;
            var multiplyText = transform.Find("multiplier_text").GetComponent<Text>();
            multiplyText.text = "";
            multiplyText.gameObject.SetActive(true);
            
            for (var i = 1; _currentCoins != 0 && i < times; i++)
            {
                yield return new WaitForSeconds(0.6f);
                _currentCoins = coins * (i + 1);
                multiplyText.text = "x" + (i+1);
                multiplyText.rectTransform.localScale = Vector3.one * 1.8f;
                multiplyText.rectTransform.DOScale(Vector3.one, 0.13f);
                UpdateCoinText();
            }

            action?.Invoke();
        }
    
        private void UpdateCoinText()
        {
            // The child is looked up by name on every update, so coin_text and its count_text
            // child must exist under this object. Each update restarts the punch at 1.7x scale and
            // tweens back to 1 over 0.2 s.
            var coinText = transform.Find("coin_text");
            var coinTextTransform = coinText.GetComponent<RectTransform>();
            coinText.Find("count_text").GetComponent<Text>().text = _currentCoins + "";
            coinTextTransform.localScale = Vector3.one * 1.7f;
            coinTextTransform.DOScale(Vector3.one, 0.2f);
        }

        public int GetCoins()
        {
            return _currentCoins;
        }
    }
}
