using System.Collections;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Game;
using GameFramework.GameStructure.Levels;
using GameFramework.Localisation;
using GameFramework.Messaging;
using GameFramework.UI.Dialogs.Components;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.GameStructure.Monsters.Messages;
using UniRx.Sdk;
using UnityEngine;

namespace GaldaRix.UI.Dialogs.Components
{
    /// <summary>
    /// 游戏结束界面: keeps the level's results in GaldaRixSettings (the level's start, each monster's
    /// death, the level's income), and once the level is won or lost shows them after the level
    /// manager's game over delay; a win unlocks the next level, and its world. When the run ends (lost,
    /// or the last level of the game won) it settles the run; its Continue then goes to the ads scene or
    /// to the end of the game.
    /// </summary>
    public class GaldaRixGameOver : CustomGameOver
    {
        [Tooltip("游戏结束后播放广告的场景名")]
        public string GameAdsSceneName = "GameAds";

        [Tooltip("游戏结束时的结束场景名")]
        public string GameEndSceneName = "GameEnd";

        private int monsterCount;
        private int monsterCoins;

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
        /// 整个游戏（本轮）是否结束：失败，或者通关最后一关
        /// </summary>
        public bool IsGameEnd { get; private set; }

        private void Start()
        {
            GaldaRixSettings.Instance.HandleLevelStart(LevelManager.Instance.Level);
            GameManager.SafeAddListener<MonsterDeathMessage>(HandleMonsterDeath);
        }

        protected override void GameDestroy()
        {
            GameManager.SafeRemoveListener<MonsterDeathMessage>(HandleMonsterDeath);
            base.GameDestroy();
        }

        private bool HandleMonsterDeath(BaseMessage message)
        {
            var death = (MonsterDeathMessage)message;
            monsterCount++;
            monsterCoins += death.Coins;
            GaldaRixSettings.Instance.HandleMonsterDeath(death.MonsterType, death.Coins, death.Score);
            return true;
        }

        /// <summary>
        /// 延时显示游戏结束界面
        /// </summary>
        /// <param name="isWon">本局游戏是否胜利</param>
        public void DelayShow(bool isWon)
        {
            IsWon = isWon;
            var settings = GaldaRixSettings.Instance;
            var costTime = (int)LevelManager.Instance.SecondsRunning;
            settings.UpdateLastLevelIncome(LevelManager.Instance.Level, isWon, costTime);
            if (isWon)
            {
                UnlockNextLevel();
            }
            IsGameEnd = !isWon || GameHelper.IsCurrentLevelLastInGame();
            if (IsGameEnd)
            {
                settings.SetShowADsAfterGameEnd();
                settings.HandleGameEnd();
            }
            StartCoroutine(ShowAfterDelay(LevelManager.Instance.ShowGameOverDialogDelay, costTime));
        }

        /// <summary>
        /// 解锁并保存下一个关卡：当前世界的下一关，否则下一个世界（同时解锁该世界）的第一关
        /// </summary>
        private static void UnlockNextLevel()
        {
            var manager = GameManager.Instance;
            var level = manager.Levels.GetNextItem();
            var world = level == null && manager.Worlds.Selected != null ? manager.Worlds.GetNextItem() : null;
            if (world != null && world.Levels.Items.Length > 0)
            {
                manager.Worlds.Unlocked.Invoke(world);
                level = world.Levels.Items[0];
            }
            if (level != null)
            {
                manager.Levels.Unlocked.Invoke(level);
            }
        }

        private IEnumerator ShowAfterDelay(float delay, int costTime)
        {
            yield return new WaitForSeconds(delay);
            var time = string.Format("{0:D2}:{1:D2}", costTime / 60, costTime % 60);
            DialogInstance.Show(title: GlobalLocalisation.GetText(IsWon ? "GameOver.Won" : "GameOver.Lost"), text: GlobalLocalisation.FormatText("GameOver.Results", monsterCount, monsterCoins, time), callback: DoneCallback);
        }

        /// <summary>
        /// 继续：本轮游戏结束时进入广告场景（同时请求结束广告）或游戏结束场景，否则仅关闭界面
        /// </summary>
        public override void DoneCallback(DialogInstance dialogInstance)
        {
            if (!IsGameEnd)
            {
                return;
            }
            var settings = GaldaRixSettings.Instance;
            if (settings.IsShowADsOnGameEnd())
            {
                if (SdkAdvertising.IsActive)
                {
                    SdkAdvertising.Instance.ShowRewardAds(
                        () => settings.HandleShowAdsFinished(GaldaRixSettings.ShowADsResult.Finished),
                        null,
                        () => settings.HandleShowAdsFinished(GaldaRixSettings.ShowADsResult.Skipped),
                        () => settings.HandleShowAdsFinished(GaldaRixSettings.ShowADsResult.Failed));
                }
                GameKernel.LoadScene(GameAdsSceneName);
            }
            else
            {
                GameKernel.LoadScene(GameEndSceneName);
            }
        }
    }
}
