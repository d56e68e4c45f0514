/*
 * Holds a single inspector flag and has no behaviour of its own.
 */
using UnityEngine;

namespace GameFramework.UI.Buttons.Components
{
    /// <summary>
    /// 按钮组成员设置：IgnoreGroup 为真时，该按钮不参与按钮组（ColorBasedButtonGroup）的单选高亮。
    /// </summary>
    public class ButtonGroupElement : MonoBehaviour
    {
        [Tooltip("是否不参与按钮组")]
        public bool IgnoreGroup;
    }
}
