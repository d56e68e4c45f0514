/*
 * A joystick whose background stays in place, where the pointer's offset from the background's
 * screen position becomes the input. Start finds the camera for the canvas and records that screen
 * position once. When autoHideBackground is set and the background Image is enabled, Start also
 * hides the image until a press. OnPointerDown shows the image and forwards to OnDrag, which sets
 * targetVector, inputVector and the handle position. OnPointerUp hides the image again and zeros
 * all three.
 */
namespace GameFramework.UI.Joysticks.Components
{
    using UnityEngine;
    using UnityEngine.EventSystems;
    using UnityEngine.UI;

    /// <summary>
    /// 固定摇杆
    /// </summary>
    public class FixedJoystick : Joystick
    {
        /// <summary>
        /// 摇杆背景图
        /// </summary>
        private Image backgroundImage;

        /// <summary>
        /// 拖动摇杆时自动显示摇杆
        /// </summary>
        [Header("FixedJoystick")]
        [Tooltip("是否自动隐藏背景")]
        public bool autoHideBackground;

        /// <summary>
        /// 根据 autoHideBackground 计算最终确定是否自动隐藏
        /// </summary>
        private bool bgAutoHide;

        /// <summary>
        /// 用于计算摇杆屏幕坐标的相机（画布经相机渲染时为画布的相机，覆盖屏幕的画布为空）
        /// </summary>
        private Camera cam;

        /// <summary>
        /// 摇杆开始拖动时的坐标
        /// </summary>
        private Vector2 joystickPosition = Vector2.zero;

        /// <summary>
        /// 初始化摇杆
        /// </summary>
        private void Start()
        {
            Canvas canvas = GetComponentInParent<Canvas>();
            // WorldToScreenPoint needs a null camera for screen-space overlay canvases; other
            // modes use the canvas camera.
            cam = canvas.renderMode == RenderMode.ScreenSpaceOverlay ? null : canvas.worldCamera;

            // The position is captured once here, so moving the background later does not change
            // the centre OnDrag measures from.
            joystickPosition = RectTransformUtility.WorldToScreenPoint(cam, background.position);
            backgroundImage = background.GetComponent<Image>();

            if (backgroundImage != null)
            {
                bgAutoHide = autoHideBackground && backgroundImage.enabled;

                if (bgAutoHide)
                {
                    backgroundImage.enabled = false;
                }
                else
                {
                    // Clearing the reference when not auto-hiding makes the press and release
                    // handlers leave the image alone.
                    backgroundImage = null;
                }
            }
        }

        /// <summary>
        /// 按下摇杆时处理
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerDown(PointerEventData eventData)
        {
            if (!isAcceptingInput)
            {
                return;
            }

            if (backgroundImage != null && bgAutoHide)
            {
                backgroundImage.enabled = true;
            }

            // Forwarding the press sets the input at once, before any drag event arrives.
            OnDrag(eventData);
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
            Vector2 dragDir = dragPosition - joystickPosition;

            targetVector = dragDir.normalized;

            // The radius is half the background width. With width 200 the radius is 100: a drag of
            // (30, 40) has length 50 and gives (0.3, 0.4), while a drag of (300, 400) is past the
            // radius and gives the unit direction (0.6, 0.8).
            inputVector = dragDir.magnitude > (background.sizeDelta.x / 2f) ? targetVector : (dragDir / (background.sizeDelta.x / 2f));

            // The offset is radius × handleLimit times either the unit direction
            // (handleCloseToEdge keeps the handle at the limit for any drag) or the capped input;
            // radius 100, limit 1 and input (0.3, 0.4) give (30, 40).
            handle.anchoredPosition = (handleCloseToEdge ? targetVector : inputVector) * background.sizeDelta.x / 2f * handleLimit;
        }

        /// <summary>
        /// 停止拖动摇杆时处理
        /// </summary>
        /// <param name="eventData"></param>
        public override void OnPointerUp(PointerEventData eventData)
        {
            // Release has no isAcceptingInput check, so it always resets the handle and outputs.
            if (backgroundImage != null && bgAutoHide)
            {
                backgroundImage.enabled = false;
            }

            handle.anchoredPosition = Vector2.zero;
            targetVector = Vector2.zero;
            inputVector = Vector2.zero;
        }
    }
}
