using UnityEngine;

namespace GameFramework.UI.Dialogs.Components
{
    /// <summary>
    /// 游戏结束界面
    /// </summary>
    public class CustomGameOver : GameOver
    {
    }
}
