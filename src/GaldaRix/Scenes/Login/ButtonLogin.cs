/*
 * On Start, raises the Animator's Attention flag if one exists and asks the platform SDK to log in
 * at once when the SDK is active and reports no login. A click repeats that login request under
 * the same condition and otherwise loads the Characters scene.
 */
using GameFramework.GameStructure;
using UnityEngine;
using UnityEngine.UI;
using UniRx.Sdk;

namespace GaldaRix.Scenes.Login
{
    /// <summary>
    /// 登录按钮点击对象
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class ButtonLogin : MonoBehaviour
    {
        void Start()
        {
            var button = GetComponent<Button>();
            var animator = button.gameObject.GetComponent<Animator>();
            if (animator != null)
            {
                animator.SetBool("Attention", true);
            }
            button.onClick.AddListener(() =>
            {
                if (PlatformSdkHelper.IsActive && !PlatformSdkHelper.Instance.GetBoolean("isLoggedIn"))
                {
                    PlatformSdkHelper.Instance.Login();
                }
                else
                {
                    GameKernel.LoadScene("Characters");
                }
            });
            // 登录流程
            if (PlatformSdkHelper.IsActive && !PlatformSdkHelper.Instance.GetBoolean("isLoggedIn"))
            {
                PlatformSdkHelper.Instance.Login();
            }
        }
    }
}
