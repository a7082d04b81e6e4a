/*
 * Builds and spins a horizontal strip of multiplier labels. InitData replaces any previous strip
 * with a fresh copy of the first child template. It spaces the strip so that five items and six
 * gaps fill the view's width, and it fills it with one ScoreMultiplierItem per _multipliers entry;
 * the items handle their own wrap-around. Roll slides the strip left by a random whole number of
 * item pitches and reports the multiplier that ends at the selection point.
 */
using UnityEngine;
using DG.Tweening;

namespace UI.CustomView
{
    public class ScoreMultiplierView : MonoBehaviour
    {
        private float _halfWidth;
        private float _gaps = 20;

        /// <summary>
        /// The values in order along the strip. Its length is the item count used both for wrapping
        /// and for picking the result.
        /// </summary>
        private readonly int[] _multipliers = {2, 1, 2, 1, 2, 1, 3, 1, 1, 1};
        
        private GameObject _item;
        private float _itemWidth;
        private RectTransform _slider;

        public delegate void RollFinishCallBack(int value);

        public void InitData()
        {
            InitAllData();
            CreateItems();
        }

        private void InitAllData()
        {
            _halfWidth = GetComponent<RectTransform>().rect.width / 2;

            if (_slider != null)
            {
                // The strip is destroyed at once, so repeated InitData calls leave only one strip
                // child.
                DestroyImmediate(_slider.gameObject);
            }
            
            var sliderTemplate = transform.GetChild(0);
            _item = sliderTemplate.GetChild(0).gameObject;
            _item.SetActive(false);
            sliderTemplate.gameObject.SetActive(false);
            _itemWidth = _item.GetComponent<RectTransform>().rect.width;

            // Five items and six gaps span the view: a view 620 wide with items 100 wide gives
            // gaps of 20.
            _gaps = (_halfWidth * 2 - _itemWidth * 5)/6;
            _slider = Instantiate(sliderTemplate, transform).GetComponent<RectTransform>();
            // With this offset, item 2's position of 2*gaps + 2.5*itemWidth equals halfWidth -
            // gaps, which is the point IsInValueRange treats as selected, so item 2 starts
            // selected.
            _slider.anchoredPosition = new Vector2(-(_halfWidth - _gaps), _slider.anchoredPosition.y);
            _slider.gameObject.SetActive(true);
        }

        private void CreateItems()
        {
            for (var i = 0; i < _multipliers.Length; i++)
            {
                CreateSingleItem(i);
            }
        }

        private void CreateSingleItem(int index)
        {
            var item = Instantiate(_item, _slider);
            var rectTransform = item.GetComponent<RectTransform>();
            rectTransform.anchoredPosition = new Vector2((_gaps * index) + (_itemWidth * index) + (_itemWidth * 0.5f),rectTransform.anchoredPosition.y);
            var scoreMultiplierItem = item.GetComponent<ScoreMultiplierItem>();
            scoreMultiplierItem.gaps = _gaps;
            scoreMultiplierItem.value = _multipliers[index];
            scoreMultiplierItem.showRange = new Vector2(_halfWidth,_halfWidth * 2);
            scoreMultiplierItem.itemsCount = _multipliers.Length;
            item.SetActive(true);
        }

        public void Roll(RollFinishCallBack rollFinishCallBack)
        {
            // The integer overload of Random.Range excludes the upper bound, so steps is 35 to 59.
            var steps = Random.Range(35, 60);
            var targetPosition = (_gaps + _itemWidth) * steps;
            // Item 2 starts selected, so after steps pitches the selected item is index steps+2,
            // wrapped by the strip length: steps 40 gives index 2 and a multiplier of 2.
            var value = _multipliers[(steps + 2) % _multipliers.Length];
            DOTween.To(() => _slider.anchoredPosition.x, x =>
            {
                var anchoredPosition = _slider.anchoredPosition;
                anchoredPosition.x = x;
                _slider.anchoredPosition = anchoredPosition;
            }, _slider.anchoredPosition.x - targetPosition, 2.5f).SetEase(Ease.OutCubic).onComplete = () =>
            {
                rollFinishCallBack?.Invoke(value);
            };
        }
    }
}
