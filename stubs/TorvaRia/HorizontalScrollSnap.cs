// Stand-in for the TorvaRia horizontal scroll snap (no drag physics): the children of
// scrollRect.content are its items, laid side by side by their widths; SetTargetItem centres an
// item, and whenever the content has moved by the next LateUpdate the item nearest the centre
// becomes snapIndex and OnItemPosChanged reports each item's x offset from the centre.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace TorvaRia
{
    public class HorizontalScrollSnap : MonoBehaviour
    {
        public ScrollRect scrollRect;
        public int snapIndex { get; private set; }
        public event Action<RectTransform, float> OnItemPosChanged;

        List<RectTransform> items = new List<RectTransform>();
        Vector2 lastContentPos;

        void Awake()
        {
            if (scrollRect == null)
            {
                scrollRect = GetComponent<ScrollRect>();
            }
        }

        public void RefreshItemList()
        {
            items.Clear();
            float x = 0f;
            RectTransform content = scrollRect.content;
            for (int i = 0; i < content.childCount; i++)
            {
                RectTransform item = content.GetChild(i) as RectTransform;
                if (item == null || !item.gameObject.activeSelf)
                {
                    continue;
                }
                item.anchoredPosition = new Vector2(x, item.anchoredPosition.y);
                x += item.sizeDelta.x;
                items.Add(item);
            }
        }

        /// <summary>
        /// immediate is ignored: this stub always moves the content straight to the item, while the
        /// plug-in animates the move when immediate is false.
        /// </summary>
        public void SetTargetItem(int index, bool immediate)
        {
            if (items.Count == 0)
            {
                return;
            }
            snapIndex = Mathf.Clamp(index, 0, items.Count - 1);
            RectTransform content = scrollRect.content;
            content.anchoredPosition = new Vector2(-items[snapIndex].anchoredPosition.x, content.anchoredPosition.y);
        }

        public void TriggerPosChangedCallbacks()
        {
            float contentX = scrollRect.content.anchoredPosition.x;
            for (int i = 0; i < items.Count; i++)
            {
                if (OnItemPosChanged != null)
                {
                    OnItemPosChanged(items[i], items[i].anchoredPosition.x + contentX);
                }
            }
        }

        void LateUpdate()
        {
            if (scrollRect == null || scrollRect.content == null || items.Count == 0)
            {
                return;
            }
            Vector2 contentPos = scrollRect.content.anchoredPosition;
            if (contentPos == lastContentPos)
            {
                return;
            }
            lastContentPos = contentPos;
            float nearest = float.MaxValue;
            for (int i = 0; i < items.Count; i++)
            {
                float offset = Mathf.Abs(items[i].anchoredPosition.x + contentPos.x);
                if (offset < nearest)
                {
                    nearest = offset;
                    snapIndex = i;
                }
            }
            TriggerPosChangedCallbacks();
        }
    }
}
