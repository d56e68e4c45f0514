/*
 * Moves one message label up from below the parent's origin to above it while its alpha fades in
 * and then out, then deactivates it so the pool can reuse it. Awake fixes the start and end points
 * at half of ScrollingHeight below and above the origin. Initialize sets the text, moves the label
 * to the start point and sets the alpha to ColorAlphaFrom. Update then moves the label up, steps
 * the alpha and ends the run near the end point. ScrollingTips checks IsReady to pick an idle
 * item.
 */
namespace GameFramework.UI.Other.Components
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 消息滚动显示项
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class ScrollingTipsItem : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("以屏幕中心为基准，消息从下到上滚动的距离")]
        private float _scrollingHeight = 400f;

        [SerializeField]
        [Tooltip("消息从下到上滚动的速度")]
        private float _scrollingSpeed = 6f;

        [SerializeField]
        [Tooltip("消息消息淡入淡出时颜色的 alpha 最小值")]
        private float _colorAlphaFrom = 0.1f;

        [SerializeField]
        [Tooltip("消息消息淡入淡出时颜色的 alpha 最大值")]
        private float _colorAlphaTo = 1f;

        [SerializeField]
        [Tooltip("消息消息淡入淡出的速度")]
        private float _colorFadeSpeed = 1.5f;

        private Vector3 fromPoint;
        private Vector3 toPoint;
        private Text label;
        private bool isScrolling;
        private Color color;
        /// <summary>
        /// The direction of the alpha step: +1 while fading in and −1 after the peak.
        /// </summary>
        private int alphaFactor = 1;

        public float ScrollingHeight { get => _scrollingHeight; set => _scrollingHeight = value; }
        public float ScrollingSpeed { get => _scrollingSpeed; set => _scrollingSpeed = value; }
        public float ColorAlphaFrom { get => _colorAlphaFrom; set => _colorAlphaFrom = value; }
        public float ColorAlphaTo { get => _colorAlphaTo; set => _colorAlphaTo = value; }
        public float ColorFadeSpeed { get => _colorFadeSpeed; set => _colorFadeSpeed = value; }
        /// <summary>
        /// True before the first Initialize as well as after each run ends.
        /// </summary>
        public bool IsReady { get => !isScrolling; }

        private void Awake()
        {
            label = GetComponent<Text>();
            // These points are computed only here, so a later change to ScrollingHeight does not
            // move them; the default 400 runs from y −200 to y 200.
            fromPoint = -1f * Vector3.up * (ScrollingHeight / 2f);
            toPoint = Vector3.up * (ScrollingHeight / 2f);
        }

        /// <summary>
        /// 初始化消息滚动显示项
        /// </summary>
        /// <param name="message">显示的消息</param>
        public void Initialize(string message)
        {
            if (label == null)
            {
                label = GetComponent<Text>();
            }

            label.text = message;
            // Keeps the label's authored RGB, so only the alpha is animated.
            color = label.color;
            transform.localPosition = fromPoint;
            color.a = ColorAlphaFrom;
            label.color = color;
            // Resetting the direction lets a reused item fade in again.
            alphaFactor = 1;
            isScrolling = true;
        }

        private void Update()
        {
            if (isScrolling)
            {
                // Speed is multiplied by 50, so the default 6 moves 300 units per second and the
                // 400-unit run takes about 1.33 s.
                transform.localPosition += new Vector3(0, ScrollingSpeed * 50 * Time.deltaTime, 0);

                // Only the upper bound is clamped; after the peak the alpha falls at the same rate
                // until the run ends.
                float newAlphaValue = color.a + alphaFactor * ColorFadeSpeed * Time.deltaTime;

                // The alpha rises from ColorAlphaFrom until it reaches ColorAlphaTo, then falls.
                // With the defaults the peak comes after 0.6 s.
                if (newAlphaValue >= ColorAlphaTo)
                {
                    alphaFactor = -1;
                    newAlphaValue = ColorAlphaTo;
                }

                color.a = newAlphaValue;

                label.color = color;

                // The item ends and becomes reusable within 1 unit of the end point, or once a
                // frame's step has carried it past.
                if (transform.localPosition.y > toPoint.y - 1f)
                {
                    isScrolling = false;
                    gameObject.SetActive(false);
                }
            }
        }
    }
}
