using GameFramework.GameStructure;
using UnityEngine;

namespace GameFramework.UI.Other.Components
{
    /// <summary>
    /// 在指定矩形区域显示 FPS
    /// </summary>
    public class DisplayFPSAtRectangle : MonoBehaviour
    {
        /// <summary>
        /// 显示的矩形区域
        /// </summary>
        public Rect targetRectangle = new Rect(0, 0, 2 * 50, 2 * 30);

        /// <summary>
        /// 显示的文本颜色
        /// </summary>
        public Color textColor = Color.white;

        /// <summary>
        /// 显示的文本格式
        /// </summary>
        public string fpsText = "FPS: {0:F0}";

        /// <summary>
        /// 显示的文本大小
        /// </summary>
        public int fontSize = 32;

        /// <summary>
        /// 如果设置为否，那么当 GameManger 的调试级别不是 Infomation 时将移除此脚本
        /// </summary>
        [Tooltip("如果设置为否，那么当 GameManger 的调试级别不是 Infomation 时将移除此脚本")]
        public bool showAlways;

        /// <summary>
        /// 显示时的样式
        /// </summary>
        private GUIStyle style = new GUIStyle();

        /// <summary>
        /// 刷新显示的时间间隔
        /// </summary>
        private const float updateShowDeltaTime = 0.01f;

        /// <summary>
        /// 最后刷新显示的时间
        /// </summary>
        private float lastUpdateShowTime;

        /// <summary>
        /// 当前 FPS
        /// </summary>
        private float fps;

        /// <summary>
        /// 总帧数
        /// </summary>
        private int frameUpdated;

        /// <summary>
        /// 设置文本的颜色、字体大小
        /// </summary>
        private void Awake()
        {
            // The style is built once, so later changes to textColor or fontSize do not show.
            style.normal.textColor = textColor;
            style.fontSize = fontSize;
        }

        /// <summary>
        /// 实现 showAlways 逻辑
        /// </summary>
        private void Start()
        {
            // Unscaled real time is used, so pausing through timeScale does not distort the
            // reading.
            lastUpdateShowTime = Time.realtimeSinceStartup;

            if (!showAlways)
            {
                // Unless showAlways is set, the readout is removed when no GameManager is active
                // or the debug level is above Infomation.
                if (!GameManager.IsActive || GameManager.Instance.DebugLevel > DebugLevel.Infomation)
                {
                    Destroy(this);
                }
            }
        }

        private void Update()
        {
            frameUpdated++;

            // With a 0.01 s window, any frame longer than 10 ms triggers a recalculation on that
            // same frame.
            if (Time.realtimeSinceStartup - lastUpdateShowTime >= updateShowDeltaTime)
            {
                // Frames divided by elapsed time. Example: 6 frames over 0.1 s gives 60.
                fps = frameUpdated / (Time.realtimeSinceStartup - lastUpdateShowTime);
                frameUpdated = 0;
                lastUpdateShowTime = Time.realtimeSinceStartup;
            }
        }

        /// <summary>
        /// MonoBehaviour OnGUI 实现
        /// </summary>
        private void OnGUI()
        {
            GUI.Label(targetRectangle, string.Format(fpsText, fps), style);
        }
    }
}
