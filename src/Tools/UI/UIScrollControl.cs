/*
 * OpenControl must come before RefreshLayoutUI: it only creates and activates items and stores the
 * count, height and fill callback, while RefreshLayoutUI sizes the content, places the items and
 * fills them. Items are children of this transform and are kept for reuse across calls.
 * MoveToIndex treats the parent as the viewport.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Tools.UI
{
    /// <summary>
    /// 竖直滚动列表：挂在滚动内容上，按预制体生成条目，自上而下排列，可滚动到某一条
    /// </summary>
    public class UIScrollControl : MonoBehaviour
    {
        private readonly List<GameObject> _items = new List<GameObject>();
        private int _count;
        private float _itemHeight;
        private Action<int, GameObject> _init;

        /// <summary>
        /// 生成 count 个条目（已有的条目复用），由 RefreshLayoutUI 用 init(序号, 条目) 填充每一个
        /// </summary>
        public void OpenControl(GameObject prefab, int count, float itemHeight, Action<int, GameObject> init)
        {
            _count = count;
            _itemHeight = itemHeight;
            _init = init;

            // The list only grows; items beyond count are deactivated, and the prefab is used only
            // for new items.
            while (_items.Count < count)
            {
                _items.Add(Instantiate(prefab, transform));
            }

            for (int i = 0; i < _items.Count; i++)
            {
                _items[i].SetActive(i < count);
            }
        }

        /// <summary>
        /// 填充条目，自上而下排列，内容高度随条目数
        /// </summary>
        public void RefreshLayoutUI()
        {
            var content = (RectTransform) transform;
            // Content height is count times item height, e.g. 10 items of 80 give 800.
            content.sizeDelta = new Vector2(content.sizeDelta.x, _count * _itemHeight);

            for (int i = 0; i < _count; i++)
            {
                var item = (RectTransform) _items[i].transform;
                // Anchoring items to the top centre makes y = -i * height place item i i rows
                // below the top.
                item.anchorMin = item.anchorMax = item.pivot = new Vector2(0.5f, 1f);
                item.anchoredPosition = new Vector2(0, -i * _itemHeight);
                _init(i, _items[i]);
            }
        }

        /// <summary>
        /// 滚动到第 index 条位于顶部（不超出内容范围）
        /// </summary>
        public void MoveToIndex(int index)
        {
            var content = (RectTransform) transform;
            var viewport = content.parent as RectTransform;
            // With 10 items of 80 in a 300-high viewport, maxY is 500, so index 8 (640) is clamped
            // to 500; a parent that is not a RectTransform counts as height 0.
            float maxY = Mathf.Max(0, _count * _itemHeight - (viewport != null ? viewport.rect.height : 0));
            content.anchoredPosition = new Vector2(content.anchoredPosition.x, Mathf.Clamp(index * _itemHeight, 0, maxY));
        }
    }
}
