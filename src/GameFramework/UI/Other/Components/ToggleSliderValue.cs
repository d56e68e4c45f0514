/*
 * Copies a slider's value into the Text on the same object through a format string, refreshing it
 * on every value change.
 */
namespace GameFramework.UI.Other.Components
{
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// 此脚本将指定的 Slider 的值显示到附加到的游戏物体的 Text 组件中
    /// </summary>
    [RequireComponent(typeof(Text))]
    public class ToggleSliderValue : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("显示的 Slider 目标")]
        private Slider _targetSlider;

        [SerializeField]
        [Tooltip("文本显示格式")]
        private string _format = "{0:0%}";

        public Slider TargetSlider { get => _targetSlider; set => _targetSlider = value; }
        public string Format { get => _format; set => _format = value; }

        private void Start()
        {
            // With no slider assigned, the text keeps whatever it was authored with.
            if (TargetSlider != null)
            {
                Text label = GetComponent<Text>();

                // label is fetched once and captured by the listener.
                TargetSlider.onValueChanged.AddListener((float value) =>
                {
                    // The default "{0:0%}" multiplies by 100 and rounds, so a value of 0.75 shows
                    // as "75%".
                    label.text = string.Format(Format, value);
                });

                // Invoking the event fills the label at once, but it also notifies every other
                // listener on the slider.
                TargetSlider.onValueChanged.Invoke(TargetSlider.value);
            }
        }
    }
}
