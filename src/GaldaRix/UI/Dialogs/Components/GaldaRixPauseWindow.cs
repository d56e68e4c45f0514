using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.UI.Dialogs.Components;
using UnityEngine;

namespace GaldaRix.UI.Dialogs.Components
{
    /// <summary>
    /// 暂停游戏菜单界面: resume the level, open the settings (CustomOptions), or quit the level.
    /// Closing the window resumes the level at its time scale.
    /// </summary>
    public class GaldaRixPauseWindow : CustomPauseWindow
    {
        [Tooltip("退出关卡时载入的场景名")]
        public string QuitSceneName = "Characters";

        /// <summary>
        /// 继续游戏
        /// </summary>
        public void Resume()
        {
            DialogInstance.DoneOk();
        }

        /// <summary>
        /// 退出关卡
        /// </summary>
        public void Quit()
        {
            DialogInstance.DoneCancel();
            GameKernel.LoadScene(QuitSceneName);
        }

        public override void DoneCallback(DialogInstance dialogInstance)
        {
            LevelManager.Instance.ResumeLevel();
        }
    }
}
