/*
 * Extends the pause window with an action that opens the settings dialog through the Settings
 * singleton.
 */
namespace GameFramework.UI.Dialogs.Components
{

    /// <summary>
    /// 暂停游戏菜单界面
    /// </summary>
    public class CustomPauseWindow : PauseWindow
    {
        /// <summary>
        /// 打开游戏设置界面
        /// </summary>
        public virtual void CustomOptions()
        {
            Settings.Instance.Show();
        }
    }
}
