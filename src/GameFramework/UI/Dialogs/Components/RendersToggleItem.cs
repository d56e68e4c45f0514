/*
 * Binds one Toggle to a render pipeline asset name: SetToggleOn ticks it only when the given name
 * equals TargetAssteName, and IsToggleOn reports the state when the choice is applied.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameFramework.UI.Dialogs.Components
{
    /// <summary>
    /// 用于控制指定目标图形渲染设置的子窗口进行显示与选中的切换
    /// </summary>
    [RequireComponent(typeof(Toggle))]
    public class RendersToggleItem : MonoBehaviour
    {
        /// <summary>
        /// 目标图形渲染设置
        /// </summary>
        [SerializeField]
        private string _targetAssetName;

        private Toggle toggle;

        public string TargetAssteName { get => _targetAssetName; set => _targetAssetName = value; }
        /// <summary>
        /// Stays false until the Toggle has been fetched by Awake or SetToggleOn.
        /// </summary>
        public bool IsToggleOn { get => toggle != null && toggle.isOn; }

        /// <summary>
        /// 设置 Toggle 控件的选中状态
        /// </summary>
        /// <param name="assetName">图形渲染设置</param>
        public void SetToggleOn(string assetName)
        {
            // The lazy lookup covers calls that arrive before Awake has run, for example while the
            // object is inactive.
            if (toggle == null)
            {
                toggle = GetComponent<Toggle>();
            }

            // An item with a null or empty target name is always unticked, even when assetName is
            // empty too.
            toggle.isOn = !string.IsNullOrEmpty(TargetAssteName) && (TargetAssteName == assetName);
        }

        private void Awake()
        {
            toggle = GetComponent<Toggle>();
        }
    }
}
