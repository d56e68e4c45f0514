/*
 * On each WorldChangedMessage, replaces the scroll view's level list with a fresh copy of the
 * original content object. The content captured in Awake acts as a template. RunMethod empties and
 * hides that template, then CreateNew destroys the previous copy, clones the template under the
 * same parent and makes the clone the ScrollRect's content.
 */
using GameFramework.GameStructure.Worlds.Messages;
using GameFramework.Messaging.Components.AbstractClasses;
using UnityEngine;
using UnityEngine.UI;

namespace GaldaRix.Scenes.Adventure
{
    /// <summary>
    /// 关卡选择界面关卡容器重设组件
    /// </summary>
    [RequireComponent(typeof(ScrollRect))]
    public class ResetLevels : RunOnMessage<WorldChangedMessage>
    {
        private RectTransform content;
        private ScrollRect scrollRect;
        private GameObject current;

        /// <summary>
        /// 初始化
        /// </summary>
        public override void Awake()
        {
            scrollRect = GetComponent<ScrollRect>();
            content = scrollRect.content;

            base.Awake();
        }

        /// <summary>
        /// 运行方法
        /// </summary>
        /// <param name="message">消息信息</param>
        /// <returns>是否执行成功</returns>
        public override bool RunMethod(WorldChangedMessage message)
        {
            ClearLevels(content.transform);

            // The template is hidden so the clone starts inactive until CreateNew activates it,
            // and the template itself never shows.
            content.gameObject.SetActive(false);
            CreateNew();
            return true;
        }

        #region 私有方法

        /// <summary>
        /// 更新世界关卡
        /// </summary>
        private void CreateNew()
        {
            if (current != null)
            {
                Destroy(current);
            }
            // Cloned from the content field, the template, not from the previous copy.
            current = Instantiate(content.gameObject, content.parent);
            scrollRect.content = current.transform as RectTransform;
            current.SetActive(true);
        }

        /// <summary>
        /// 清理关卡列表
        /// </summary>
        /// <param name="parent">父物体</param>
        private void ClearLevels(Transform parent)
        {
            for (int i = parent.childCount - 1; i >= 0; i--)
            {
                Destroy(parent.GetChild(i).gameObject);
            }
            // Destroy only takes effect at the end of the frame, so the children are also detached
            // now; otherwise the Instantiate that follows in the same call would copy them.
            parent.DetachChildren();
        }

        #endregion

    }
}
