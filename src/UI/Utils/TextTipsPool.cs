/*
 * A pool of floating text tips. GetTextTips reuses the oldest returned instance, or instantiates
 * textTipsObj under Global.uiTipsParent. CollectItem puts an instance back. Instances are stored
 * as given, with no reset or deactivation.
 */
using System.Collections.Generic;
using RenteNor.Singleton;
using DefaultNamespace;
using UnityEngine;

namespace UI.Utils
{
    public class TextTipsPool : SingletonMonoBehaviour<TextTipsPool>
    {
        public GameObject textTipsObj;

        private readonly List<TextTips> _textTipsList = new List<TextTips>();

        public TextTips GetTextTips()
        {
            TextTips textTips = null;
            // The count is checked before the lock is taken, and the lock covers only taking the
            // front entry.
            if (_textTipsList.Count > 0)
            {
                lock (_textTipsList)
                {
                    // Removing from the front makes reuse first-in, first-out.
                    textTips = _textTipsList[0];
                    _textTipsList.RemoveAt(0);
                }
            }
            else
            {
                textTips = Instantiate(textTipsObj, SingletonMonoBehaviour<Global>.Instance.uiTipsParent).GetComponent<TextTips>();
            }

            return textTips;
        }

        public void CollectItem(TextTips textTips)
        {
            lock (_textTipsList)
            {
                // Collected tips are appended to the end, so they are reused after any already
                // waiting.
                _textTipsList.Add(textTips);
            }
        }
    }
}
