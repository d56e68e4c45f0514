namespace GameFramework.UI.Dialogs.Components
{
    using GameFramework.GameObjects.Components;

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
            // Opens whichever Settings singleton is present, such as CustomSettings.
            Singleton<Settings>.Instance.Show();
        }
    }
}
