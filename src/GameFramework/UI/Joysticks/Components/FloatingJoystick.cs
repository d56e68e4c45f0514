/*
 * A joystick that appears where the pointer goes down. OnPointerDown moves the background to the
 * press point and records it as the centre. OnDrag turns the offset from that centre into
 * targetVector, inputVector and the handle position. OnPointerUp recentres the handle and zeros
 * both vectors. With enableAutoHidden the background object is inactive except between press and
 * release.
 */
namespace GameFramework.UI.Joysticks.Components
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// 浮动摇杆
    /// </summary>
    public class FloatingJoystick : Joystick
    {
        [Header("FloatingJoystick")]
        /// <summary>
        /// 拖动摇杆时自动显示摇杆
        /// </summary>
        [Tooltip("是否自动隐藏")]
        public bool enableAutoHidden;

        /// <summary>
        /// 摇杆初始时的位置
        /// </summary>
        private Vector2 joystickCenter = Vector2.zero;

        /// <summary>
        /// 初始化摇杆
        /// </summary>
        private void Start()
        {
            if (enableAutoHidden)
            {
                // Hidden only at start; OnPointerDown reactivates it for each press.
                background.gameObject.SetActive(false);
            }
        }

        /// <summary>
        /// 开始拖动摇杆时处理
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!isAcceptingInput)
            {
                return;
            }

            if (enableAutoHidden)
            {
                background.gameObject.SetActive(true);
            }

            // 显示摇杆在拖动开始位置
            background.position = eventData.position;
            // The handle starts at the new centre, so the first frame shows no deflection before a
            // drag arrives.
            handle.anchoredPosition = Vector2.zero;
            // The centre is kept in screen pixels, the same space as the drag positions it is
            // compared with.
            joystickCenter = eventData.position;
        }

        /// <summary>
        /// 开始拖动摇杆时处理
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnDrag(PointerEventData eventData)
        {
            if (!isAcceptingInput)
            {
                return;
            }

            // OnDrag时handle的位置不固定。只有OnPointerDown和OnPointerUp是固定位置。
            Vector2 dragPosition = eventData.position;
            Vector2 dragDir = dragPosition - joystickCenter;

            targetVector = dragDir.normalized;

            // Only the background width sets the radius; for a 160-wide background, a drag 40
            // pixels to the right gives inputVector (0.5, 0).
            inputVector = dragDir.magnitude > (background.sizeDelta.x / 2f) ? targetVector : (dragDir / (background.sizeDelta.x / 2f));

            // handleCloseToEdge pins the handle to the limit in the drag direction; otherwise it
            // follows the capped input.
            handle.anchoredPosition = (handleCloseToEdge ? targetVector : inputVector) * background.sizeDelta.x / 2f * handleLimit;
        }

        /// <summary>
        /// 停止拖动摇杆时处理
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerUp(PointerEventData eventData)
        {
            // Release has no isAcceptingInput check, so it always hides the background and resets
            // the outputs.
            if (enableAutoHidden)
            {
                background.gameObject.SetActive(false);
            }

            handle.anchoredPosition = Vector2.zero;
            targetVector = Vector2.zero;
            inputVector = Vector2.zero;
        }
    }
}
