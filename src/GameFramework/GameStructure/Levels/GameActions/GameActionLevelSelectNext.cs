/*
 * A game action that moves on to the next level when run. If the current world has another level,
 * that level is selected and its scene loaded. Otherwise the next world becomes current, and its
 * first level is selected and loaded. When there is no selected world, no next world, or the next
 * world has no levels, an end message is queued and an optional congratulation scene is loaded.
 * Scene loading in every branch depends on AutoLoadLevelScene.
 */
namespace GameFramework.GameStructure.Levels.GameActions
{
    using GameObjects.Components;
    using GameFramework.Helper;
    using Levels.Messages;
    using ObjectModel;
    using Game.ObjectModel.Abstract;
    using UnityEngine;

    /// <summary>
    /// 自动选择下一个关卡（若当前世界已无关卡，则进入下一个世界），并可自动载入关卡场景。
    /// </summary>
    [System.Serializable]
    [ClassDetails("Level: Select Next", "Level/Select Next", "Automatic select the next level.")]
    public class GameActionLevelSelectNext : GameAction
    {
        [SerializeField, Tooltip("如果存在下一个关卡，是否自动载入关卡场景？")]
        private bool _autoLoadLevelScene = true;
        public bool AutoLoadLevelScene
        {
            get { return _autoLoadLevelScene; }
            set { _autoLoadLevelScene = value; }
        }


        [SerializeField, Tooltip("如果下一个关卡不存在，恭贺通关的场景名称")]
        private string _congratulationSceneName = "Congratulation";
        public string CongratulationSceneName
        {
            get { return _congratulationSceneName; }
            set { _congratulationSceneName = value; }
        }

        private void LoadCongratulationScene()
        {
            // An empty name skips the load, while the end message is still sent.
            if (AutoLoadLevelScene && !string.IsNullOrEmpty(CongratulationSceneName))
            {
                GameKernel.LoadScene(CongratulationSceneName);
            }
        }

        private void LoadLevelScene(int number)
        {
            if (AutoLoadLevelScene)
            {
                GameKernel.LoadLevelByNumber(number);
            }
        }

        protected override void Execute(bool isStart)
        {
            // The isStart argument is not used; every run takes the same steps.
            var level = GameManager.Instance.Levels.GetNextItem();


            if (level != null)
            {
                GameManager.Instance.Levels.SetSelected(level);
                LoadLevelScene(level.Number);
            }
            else
            {
                if (GameManager.Instance.Worlds.Selected == null)
                {
                    GameManager.SafeQueueMessage(new TheEndOfLevelFinishedMessage());
                    LoadCongratulationScene();
                }
                else
                {
                    var nextWorld = GameManager.Instance.Worlds.GetNextItem();

                    if (nextWorld == null || nextWorld.Levels.Items.Length == 0)
                    {
                        GameManager.SafeQueueMessage(new TheEndOfLevelFinishedMessage());
                        LoadCongratulationScene();
                    }
                    else
                    {
                        GameManager.Instance.Worlds.SetSelected(nextWorld);

                        // Levels is replaced with the new world's collection before selecting, so
                        // later level lookups read from the new world.
                        GameManager.Instance.Levels = nextWorld.Levels;

                        // The selection is changed only when it isn't already the world's first
                        // level, which avoids re-selecting an item that is already selected.
                        if (GameManager.Instance.Levels.Selected == null || GameManager.Instance.Levels.Selected.Number != nextWorld.Levels.Items[0].Number)
                        {
                            GameManager.Instance.Levels.SetSelected(nextWorld.Levels.Items[0]);
                        }

                        level = GameManager.Instance.Levels.Selected;

                        LoadLevelScene(level.Number);
                    }
                }

            }
        }
    }
}
