/*
 * A single multiplier label on the scrolling strip built by ScoreMultiplierView. Each frame it
 * checks its position against the moving parent. Once it has scrolled past the left side, it jumps
 * forward by the full strip length, so the labels form an endless loop. It is drawn at full size
 * only while it sits at the selection point, and at 75% otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

namespace UI.CustomView
{
    public class ScoreMultiplierItem : MonoBehaviour
    {
        public int value;
        public Vector2 showRange;

        private Vector2 valueRange;

        public float gaps;

        public int itemsCount;
        
        private RectTransform _rectTransform;
        private float _halfWidth;
        
        public Color[] fontColors;
        public Color[] outlineColors;

        private RectTransform _parentRectTransform;

        private bool _isShowed;

        private void Start()
        {
            _rectTransform = GetComponent<RectTransform>();
            _parentRectTransform = _rectTransform.parent.GetComponent<RectTransform>();
            _halfWidth = _rectTransform.rect.width / 2;
            var text = GetComponent<Text>();
            text.text = "x" + value;
            // value selects the colour entries, so a value of n needs at least n entries in both
            // fontColors and outlineColors.
            text.color = fontColors[value - 1];
            GetComponent<Outline>().effectColor = outlineColors[value - 1];
            valueRange = new Vector2(-_halfWidth/2,_halfWidth/2);
        }

        void Update()
        {
            if (IsShowed())
            {
                ResetPosition();
            }
            UpdateState();
        }

        private void UpdateState()
        {
            if (IsInValueRange())
            {
                _rectTransform.localScale = Vector3.one;
            }
            else
            {
                _rectTransform.localScale = new Vector3(0.75f, 0.75f, 0.75f);
            }
        }

        private void ResetPosition()
        {
            _isShowed = false;
            var currentPosition = _rectTransform.anchoredPosition;
            // Moves the label forward by one full strip: with 10 items, a gap of 20 and a width of
            // 100, that is 10*20 + 10*100 = 1200.
            currentPosition.x += (gaps * itemsCount) + (_halfWidth * 2 * itemsCount);
            _rectTransform.anchoredPosition = currentPosition;
        }

        private bool IsShowed()
        {
            // While the parent sits at negative x, this is true once the label's centre, offset by
            // the parent's position, lies more than showRange.x to the left.
            return Mathf.Abs(_parentRectTransform.anchoredPosition.x) - Mathf.Abs(_rectTransform.anchoredPosition.x) > showRange.x;
        }

        private bool IsInValueRange()
        {
            // -parent.x is the strip position that sits at the view's selection point, so the
            // label counts as selected while its centre is within half its width of that point.
            if (Mathf.Abs(-_parentRectTransform.anchoredPosition.x - _rectTransform.anchoredPosition.x) <= _halfWidth)
            {
                _isShowed = true;
                return true;
            }

            return false;
        }
    }
}
