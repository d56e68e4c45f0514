/*
 * Runs as a game action that shows the ShowTimeProgressBar singleton, passing it a duration and a
 * text key, and does nothing when that bar is not active.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using GaldaRix.UI.Other.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.GameActions
{
    [System.Serializable]
    [ClassDetails("Game: ShowTime ProgressBar", "Game/ShowTime ProgressBar",
        "ShowTime ProgressBar.")]
    public class GameActionShowTimeProgressBar : GameAction
    {
        [Tooltip("进度条文字内容")]
        public string InfomationKey;

        [Tooltip("进度条持续时间")]
        public float Duration = 10f;

        protected override void Execute(bool isStart)
        {
            if (ShowTimeProgressBar.IsActive)
            {
                // The isStart flag is ignored, and no object references are kept, so the reference
                // container methods are not overridden.
                ShowTimeProgressBar.Instance.Show(Duration, this.InfomationKey);
            }
        }
    }
}
