/*
 * Hooks a click handler onto a Button, defaulting to one on this object. The handler flips a bool
 * parameter and fires a trigger on the assigned Animator, each only when enabled and named.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

namespace GaldaRix.GameObjects.Components
{
    /// <summary>
    /// 用于UI按钮上，挂接 Animator 组件，可以触发其中定义的动画
    /// </summary>
    public class AnimatorTester : MonoBehaviour
    {
        public Button button;
        public Animator animator;
        public string triggerName;
        public bool isTrigger;
        public string boolName;
        public bool isBool;

        // Use this for initialization
        void Awake()
        {
            if (button == null)
            {
                button = GetComponent<Button>();
            }

            // Without both references no handler is added, so clicks do nothing.
            if (button == null || animator == null)
            {
                return;
            }

            button.onClick.AddListener(delegate {
                if (isBool && !string.IsNullOrEmpty(boolName))
                {
                    // Writes the inverse of the current value, so clicks alternate between true
                    // and false.
                    animator.SetBool(boolName, !animator.GetBool(boolName));
                }

                if (isTrigger && !string.IsNullOrEmpty(triggerName))
                {
                    animator.SetTrigger(triggerName);
                }
            });
        }
    }
}
