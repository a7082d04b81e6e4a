/*
 * One card of the carousel, placed on one of nine fixed slots. Each slot's position, scale and
 * z-rotation come from three parallel tables, and slot 3 is the largest and unshaded centre. The
 * card's index sets its starting slot and its first data entry, index - 3. Move tweens the card
 * with DOTween toward slot index - (moveIndex - 1). A card that would pass below slot 0 wraps
 * round: it is refilled with a later data entry, or hidden when the data runs out.
 */
using System;
using DG.Tweening;
using Template;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

namespace UI.CustomView
{
    public class SoldierCardsViewItem: MonoBehaviour
    {
        //初始化自己位置，组件等
        public int index;
        private Text _nameText;
        private Image _soldierImage;
        private Image _shadeImage;
        private RectTransform _rectTransform;

        private Sprite[] _sprites;
        private string[] _names;

        /// <summary>
        /// Data entry the card currently shows.
        /// </summary>
        private int _recIndex;

        //设定成9个localPosition
        private readonly Vector3[] _localPositions = 
            {new Vector3(-871,-184,0),new Vector3(-658,-103,0),new Vector3(-362,-33, 0),new Vector3(0,0,0),
                new Vector3(366,-28,0),new Vector3(655,-107,0),new Vector3(862,-236,0),new Vector3(975,-326,0),new Vector3(1027,-380,0)
            }; //9个

        /// <summary>
        /// Entry 3, the centre, is the largest at 1.1; sizes shrink toward both ends.
        /// </summary>
        private readonly Vector3[] _localScales =
            {new Vector3(0.4f,0.4f,0.4f),new Vector3(0.6f,0.6f,0.6f),new Vector3(0.8f,0.8f,0.8f),new Vector3(1.1f,1.1f,1.1f),
            new Vector3(0.8f,0.8f,0.8f),new Vector3(0.6f,0.6f,0.6f),new Vector3(0.4f,0.4f,0.4f),new Vector3(0.2f,0.2f,0.2f),new Vector3(0.1f,0.1f,0.1f)}; //9个

        private readonly Vector3[] _localRotates = {
            new Vector3(0,0,32),new Vector3(0,0,16),new Vector3(0,0,8),new Vector3(0,0,0),
            new Vector3(0,0,-8),new Vector3(0,0,-16),new Vector3(0,0,-24),new Vector3(0,0,-32),new Vector3(0,0,-40)
        }; //9个
        
        /// <summary>
        /// Needs index &gt;= 3, with index - 3 inside both arrays and the slot table. The card
        /// starts half shaded.
        /// </summary>
        public void InitViewContent(string[] names,Sprite[] sprites)
        {
            _names = names;
            _sprites = sprites;
            _nameText = transform.Find("card_name_text").GetComponent<Text>();
            _soldierImage = transform.Find("card_image").GetComponent<Image>();
            _shadeImage = transform.Find("card_zhezhao").GetComponent<Image>();
            _rectTransform = GetComponent<RectTransform>();
            
            _nameText.text = _names[index - 3];
            _soldierImage.sprite = _sprites[index - 3];
            _shadeImage.color = new Color(0,0,0,0.5f);

            _rectTransform.localPosition = _localPositions[index - 3];
            _recIndex = index;
        }
        
        /// <summary>
        /// The target slot is index - (moveIndex - 1). For example, index 5 with moveIndex 3 goes
        /// to slot 3, the centre.
        /// </summary>
        public void Move(float time,int moveIndex = 1)
        {
            var curIndex = GetCurrentIndex(moveIndex - 1);
            
            var localPosition = _localPositions[curIndex];
            var localRotate = _localRotates[curIndex];
            var localScale = _localScales[curIndex];
            //注意父节点会有影响
            _rectTransform.DOLocalMove(localPosition,time);
            _rectTransform.DOLocalRotate(localRotate,time);
            _rectTransform.DOScale(localScale,time);
            // Only the centre slot fades its shade fully out; every other slot fades to half.
            if (curIndex == 3)
            {
                _shadeImage.DOFade(0, time);
            }else
            {
                _shadeImage.DOFade(0.5f, time);
            }
        }

        /// <summary>
        /// Wraps a negative slot back into 0 to 5 and rebinds the card's data. For example, index 3
        /// with count 4 gives -1 and round 1, so the slot is 5 and _recIndex is 3 - 3 + 6 = 6. The
        /// card jumps to slot 6, then Move tweens it to slot 5.
        /// </summary>
        private int GetCurrentIndex(int count = 1)
        {
            var current = index - count;

            // Integer division, floored at 1, gives how many sixes to add to the slot.
            var round = (5 - current) / 6;
            round = Mathf.Max(1,round);
            if (current < 0)
            {
                current = current + 6 * round;
                current %= 6;
                _recIndex = index - 3 + 6 * round;
                UpdateView(current + 1);
            }

            return current;
        }

        /// <summary>
        /// Snaps the card to a slot without tweening and shows data entry _recIndex, or hides the
        /// card when no entry is left.
        /// </summary>
        private void UpdateView(int slot)
        {
            Debug.Log("当前更新 " + this.index + " 更新位置 " + _recIndex);
            _rectTransform.localPosition = _localPositions[slot];
            _rectTransform.localScale = _localScales[slot];
            _rectTransform.localEulerAngles = _localRotates[slot];
            // The shade turns fully opaque at once; the following Move tween then fades it to its
            // target.
            _shadeImage.DOFade(1, 0);
            if (_recIndex >= _names.Length)
            {
                gameObject.SetActive(false);
                return;
            }
            _nameText.text = _names[_recIndex];
            _soldierImage.sprite = _sprites[_recIndex];
        }
    }
}
