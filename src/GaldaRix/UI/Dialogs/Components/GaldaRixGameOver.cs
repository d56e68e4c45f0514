using System.Collections;
using GameFramework.GameStructure.Levels;
using GameFramework.Localisation;
using GameFramework.UI.Dialogs.Components;
using UnityEngine;

namespace GaldaRix.UI.Dialogs.Components
{
    /// <summary>
    /// 游戏结束界面: the end dialog of a level, shown won or lost once the level manager's game over
    /// delay has passed.
    /// </summary>
    public class GaldaRixGameOver : CustomGameOver
    {
        /// <summary>
        /// The end dialog of this level (the GameOver singleton, as this class).
        /// </summary>
        public static new GaldaRixGameOver Instance
        {
            get { return GameOver.Instance as GaldaRixGameOver; }
        }

        /// <summary>
        /// 本局游戏是否胜利
        /// </summary>
        public bool IsWon { get; private set; }

        /// <summary>
        /// 延时显示游戏结束界面
        /// </summary>
        /// <param name="isWon">本局游戏是否胜利</param>
        public void DelayShow(bool isWon)
        {
            IsWon = isWon;
            StartCoroutine(ShowAfterDelay(LevelManager.IsActive ? LevelManager.Instance.ShowGameOverDialogDelay : 0f));
        }

        private IEnumerator ShowAfterDelay(float delay)
        {
            yield return new WaitForSeconds(delay);
            DialogInstance.Show(title: GlobalLocalisation.GetText(IsWon ? "GameOver.Won" : "GameOver.Lost"), callback: DoneCallback);
        }
    }
}
