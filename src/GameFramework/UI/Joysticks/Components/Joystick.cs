/*
 * Shared base for the on-screen joysticks. It holds the background and handle rectangles and two
 * public outputs that subclasses fill in from pointer events: targetVector, the unit drag
 * direction, and inputVector, the drag scaled by the background radius and capped at length 1. It
 * clears both outputs when disabled and can place the handle from a given vector. RawInputVector
 * reads the Horizontal and Vertical axes instead of the touch stick.
 */
namespace GameFramework.UI.Joysticks.Components
{
    using UnityEngine;
    using UnityEngine.EventSystems;

    /// <summary>
    /// 摇杆基类
    /// </summary>
    public abstract class Joystick : MonoBehaviour, IDragHandler, IPointerUpHandler, IPointerDownHandler
    {
        /// <summary>
        /// 摇杆手柄靠近边沿的处理
        /// </summary>
        public bool handleCloseToEdge;

        [Header("Components")]
        /// <summary>
        /// 摇杆面板
        /// </summary>
        public RectTransform background;

        /// <summary>
        /// 摇杆手柄
        /// </summary>
        public RectTransform handle;

        [Header("Options")]
        /// <summary>
        /// 摇杆行程的限制范围，默认情况下拖到背景边沿为 1.0f
        /// </summary>
        [Range(0, 2)]
        public float handleLimit = 1;

        /// <summary>
        /// 摇杆拖动方向
        /// </summary>
        [HideInInspector]
        public Vector2 targetVector = Vector2.zero;

        /// <summary>
        /// 摇杆拖动的行程，范围 [-1, 1]
        /// </summary>
        [HideInInspector]
        public Vector2 inputVector = Vector2.zero;

        /// <summary>
        /// 拖动摇杆是否产生实际结果
        /// </summary>
        [HideInInspector]
        public bool isAcceptingInput = true;

        /// <summary>
        /// 从主角移动输入方向向量计算水平和垂直方向的叠加值
        /// </summary>
        public Vector2 RawInputVector
        {
            get
            {
                // Raw axes skip input smoothing, so keys give exactly -1, 0 or 1 on each axis.
                Vector2 input = new Vector2(Input.GetAxisRaw("Horizontal"), Input.GetAxisRaw("Vertical"));

                // Both axes non-zero means a diagonal; each is scaled by cos 45° and sin 45°
                // (about 0.707), so (1, 1) becomes about (0.707, 0.707), with length 1 instead of
                // about 1.414.
                if (input.x != 0 && input.y != 0)
                {
                    input = new Vector2(input.x * Mathf.Cos(Mathf.PI / 4), input.y * Mathf.Sin(Mathf.PI / 4));
                }

                return input;
            }
        }

        public abstract void OnPointerDown(PointerEventData eventData);
        public abstract void OnDrag(PointerEventData eventData);
        public abstract void OnPointerUp(PointerEventData eventData);

        private void OnDisable()
        {
            // Zeroing on disable stops a joystick that is hidden mid-drag from leaving stale input
            // for its readers.
            targetVector = Vector2.zero;
            inputVector = Vector2.zero;
        }

        /// <summary>
        /// 设置摇杆拖动的行程
        /// </summary>
        /// <param name="vector"></param>
        public void SetVector(Vector2 vector)
        {
            // Moves only the handle; targetVector and inputVector stay unchanged. For example, (1,
            // 0) with width 200 and handleLimit 1 puts the handle at (100, 0).
            handle.anchoredPosition = vector * background.sizeDelta.x / 2f * handleLimit;
        }

        /// <summary>
        /// 设置摇杆拖动的行程
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void SetVector(float x, float y)
        {
            SetVector(new Vector2(x, y));
        }
    }
}
