/*
 * Binds one Toggle to a graphics quality level: SetToggleOn ticks it only when the given level
 * equals TargetLevel, and IsToggleOn reports the state when the choice is applied.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameFramework.UI.Dialogs.Components
{
    /// <summary>
    /// 用于控制指定目标图形品质的子窗口进行显示与选中的切换
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class QualityLevelToggleItem : MonoBehaviour
    {
        /// <summary>
        /// 目标图形品质
        /// </summary>
        [SerializeField]
        [Range(0, 5)]
        private int _targetLevel = -1;

        private Toggle toggle;

        public int TargetLevel { get => _targetLevel; set => _targetLevel = value; }
        /// <summary>
        /// Stays false until the Toggle has been fetched by Awake or SetToggleOn.
        /// </summary>
        public bool IsToggleOn { get => toggle != null && toggle.isOn; }

        /// <summary>
        /// 设置 Toggle 控件的选中状态
        /// </summary>
        /// <param name="qualityLevel"></param>
        public void SetToggleOn(int qualityLevel)
        {
            // The lazy lookup covers calls that arrive before Awake has run, for example while the
            // object is inactive.
            if (toggle == null)
            {
                toggle = GetComponent<Toggle>();
            }

            toggle.isOn = TargetLevel == qualityLevel;
        }

        private void Awake()
        {
            toggle = GetComponent<Toggle>();
        }
    }
}
