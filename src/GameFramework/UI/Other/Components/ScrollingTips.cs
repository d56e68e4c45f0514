/*
 * A singleton that shows short messages by reusing ScrollingTipsItem copies parented under it.
 * Show asks Pop for an item that is not scrolling; when none is free, Pop clones TipsItem and adds
 * the clone to the pool. Show then activates the item and starts it with the message.
 */
namespace GameFramework.UI.Other.Components
{
    using System.Collections.Generic;
    using GameFramework.GameObjects.Components;
    using UnityEngine;

    public class ScrollingTips : Singleton<ScrollingTips>
    {
        [SerializeField] private ScrollingTipsItem _scrollingTipsItem;

        /// <summary>
        /// The pool only grows: its size is the largest number of messages that have been on screen
        /// at once.
        /// </summary>
        private List<ScrollingTipsItem> CachedTipsItems = new List<ScrollingTipsItem>();

        public ScrollingTipsItem TipsItem { get => _scrollingTipsItem; set => _scrollingTipsItem = value; }

        private ScrollingTipsItem Pop()
        {
            // Without a template nothing can be shown, and Show gives up quietly.
            if (TipsItem == null)
            {
                return null;
            }

            foreach (var item in CachedTipsItems)
            {
                // Returns the first idle item, so spaced-out messages reuse one clone while
                // overlapping messages each get their own.
                if (item.IsReady)
                {
                    return item;
                }
            }

            GameObject clone = Instantiate(TipsItem.gameObject, transform);
            ScrollingTipsItem popItem = clone.GetComponent<ScrollingTipsItem>();

            CachedTipsItems.Add(popItem);

            return popItem;
        }

        /// <summary>
        /// 开始在屏幕上滚动显示指定消息
        /// </summary>
        /// <param name="message">要显示的消息</param>
        public static void Show(string message)
        {
            // Messages sent before the singleton exists are logged and dropped.
            if (Instance == null)
            {
                Debug.Log("ScrollingTips not ready.");
                return;
            }

            ScrollingTipsItem item = Instance.Pop();

            if (item == null)
            {
                return;
            }

            // Finished items deactivate themselves, so each must be reactivated for its Update to
            // run.
            item.gameObject.SetActive(true);
            item.Initialize(message);
        }
    }
}
