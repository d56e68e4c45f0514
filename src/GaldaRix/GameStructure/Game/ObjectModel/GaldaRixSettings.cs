/*
 * Holds the game's tuning data as a ScriptableObject asset and tracks a play run's statistics in
 * preferences. A lazily loaded singleton serves the asset. During a run, HandleLevelStart clears
 * the live kill and coin counters, HandleMonsterDeath adds to them, and UpdateLastLevelIncome
 * copies them, with the level's coins, times and win flag, into keys suffixed by the level number.
 * HandleGameEnd walks those per-level keys from the start level to the last level, stores the run
 * totals and a coin bonus, then calls GameReset. HandleShowAdsFinished or DoubuleCoins then pays
 * the stored coins to the player, and SetStartLevel clears everything for a fresh run.
 */
using System;
using GameFramework;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Levels.ObjectModel;
using GameFramework.Preferences;
using GaldaRix.GameStructure.Launcher.ObjectModel;
using GaldaRix.GameStructure.Monsters.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.ObjectModel
{
    #region Class: GaldaRixSettings

    /// <summary>
    /// The CreateAssetMenu entry lets the settings asset be created in the editor; at runtime the
    /// copy loaded by name through Instance is the one used.
    /// </summary>
    [Serializable]
    [CreateAssetMenu(
        fileName = "GaldaRixSettings", menuName = "GaldaRix/GaldaRix Settings", order = 30)]

    public class GaldaRixSettings : ScriptableObject
    {
        /// <summary>
        /// Shop product list edited on the asset; each ProductItem carries a generic id plus one id
        /// per store platform.
        /// </summary>
        [SerializeField]
        [Header("Purchasing")]
        [Tooltip("商店商品列表")]
        private ProductItem[] _purchasingProducts;

        #region Singleton

        /// <summary>
        /// Cached asset; it stays null until Instance is first read.
        /// </summary>
        private static GaldaRixSettings _instance;

        public static GaldaRixSettings Instance
        {
            get
            {
                // Loads the asset by name on first access and caches it, so later reads skip the
                // resource lookup.
                if (_instance == null)
                {
                    _instance = LoadSingletonGaldaRixSettings();
                }
                // If it is still null, create a new instance
                if (_instance == null)
                {
                    // Fallback when no asset is found: an in-memory instance holding the field
                    // initializer defaults, so Instance never returns null.
                    _instance = CreateInstance<GaldaRixSettings>();
                }
                return _instance;
            }
        }

        private static GaldaRixSettings LoadSingletonGaldaRixSettings()
        {
            return GameManager.LoadResource<GaldaRixSettings>("GaldaRixSettings", true);
        }

        /// <summary>
        /// Re-reads the asset and swaps it in only when the load succeeds, so a failed reload keeps
        /// the current instance, including a fallback one.
        /// </summary>
        public static void ReloadSingletonGaldaRixSettings()
        {
            var instance = LoadSingletonGaldaRixSettings();
            if (instance != null)
            {
                _instance = instance;
            }
        }

        #endregion
        /// <summary>
        /// Weapon definitions; UnlockLaunchers sets IsUnlocked on the entries whose unlock level
        /// matches a won level.
        /// </summary>
        [SerializeField]
        [Tooltip("武器列表")]
        private LauncherItem[] _launcherItems;

        /// <summary>
        /// Coins spent per revive, backed by the serialized _playerReliveCoins field declared
        /// further down.
        /// </summary>
        public int PlayerReliveCoins
        {
            get
            {
                return _playerReliveCoins;
            }
            set
            {
                _playerReliveCoins = value;
            }
        }

        public ProductItem[] PurchasingProducts
        {
            get
            {
                return _purchasingProducts;
            }
            set
            {
                _purchasingProducts = value;
            }
        }

        public LauncherItem[] LauncherItems
        {
            get
            {
                return _launcherItems;
            }
            set
            {
                _launcherItems = value;
            }
        }

        #region Preferences Factory

        /// <summary>
        /// Public fields, so Unity serializes them and they can be tuned directly on the asset.
        /// </summary>
        [Header("Monster")]
        [Tooltip("玩家角色重生时，在此（直线）距离内的怪物将被击退")]
        public float monsterThrusterDistance = 3f;

        [Tooltip("玩家角色重生时，怪物将击退的初始速度 - max")]
        public float monsterThrusterSpeed = 5f;

        [Tooltip("玩家角色重生时，怪物将击退的线性递减因子")]
        public float monsterThrusterDiminishingFactor = 0.05f;

        [Tooltip("玩家角色重生时，怪物将击退的最小速度 - min")]
        public float monsterThrusterMinimumSpeed = 2f;

        [Tooltip("击退效果最大持续时间")]
        public float monsterThrusterMaxDuration = 2.5f;

        [Header("Player")]
        [SerializeField]
        [Tooltip("玩家重生一次要消耗的金币")]
        private int _playerReliveCoins = 10;

        /// <summary>
        /// Outcome passed to HandleShowAdsFinished; only Finished pays out, and the other values
        /// discard the pending coins.
        /// </summary>
        public enum ShowADsResult
        {
            Finished,   // Handle finish results,only reward the player when the ad is finished successfully
            Skipped,
            Failed
        }

        /// <summary>
        /// Per-level keys: the level number is appended, so level 3's coins are stored under the
        /// coins prefix followed by 3. SetStartLevel, UpdateLastLevelIncome, UpdateAdventureInfo
        /// and HandleGameEnd must all use these exact strings.
        /// </summary>
        private const string kLevelCoinsPrefix = "LH.LevelCoins_";
        private const string kLevelTargetTimePrefix = "LH.LevelTimeTarget_";
        private const string kLevelCostTimePrefix = "LH.LevelTimeCost_";
        private const string kLevelWonPrefix = "LH.LevelWon_";
        private const string kLevelMonsterCountPrefix = "LH.LevelMonsterCount_";
        private const string kLevelMonsterCoinsPrefix = "LH.LevelMonsterCoins_";

        /// <summary>
        /// Run-wide keys: the first two hold the live counters for the level in progress, the Game*
        /// keys hold HandleGameEnd's totals, and kLastLevel marks the last level recorded.
        /// </summary>
        private const string kMonsterCount = "LH.MonsterCount";
        private const string kMonsterCoins = "LH.MonsterCoins";
        private const string kShowADs = "LH.ShowADs";
        private const string kLastLevel = "LH.LastLevel";
        private const string kGameCoins = "LH.GameCoins";
        private const string kGameCoinsAdd = "LH.GameCoinsAdd";
        private const string kGameMonsterCount = "LH.GameMonsterCount";
        private const string kGameMonsterCoins = "LH.GameMonsterCoins";
        private const string kGameTargetTime = "LH.GameTargetTime";
        private const string kGameCostTime = "LH.GameCostTime";

        // 美术配置的关卡起点
        private const string kStartLevelNumber = "LH.StartLevelNumber";

        /// <summary>
        /// 重置历史游戏状态（历史游戏状态仅用于统计）
        /// </summary>
        public void GameReset()
        {
            // Clears the live counters and the last level, so a later HandleGameEnd with nothing
            // recorded loops zero times (start 1, last 0).
            PreferencesFactory.SetInt(kMonsterCount, 0);
            PreferencesFactory.SetInt(kMonsterCoins, 0);
            PreferencesFactory.SetInt(kLastLevel, 0);
            if (LevelManager.IsActive)
            {
                // The ads flag is cleared only when the active level is the first one; on other
                // levels a pending request set by SetShowADsAfterGameEnd survives the reset.
                if (LevelManager.Instance.Level.Number == 1)
                {
                    PreferencesFactory.SetBool(kShowADs, false);
                }
            }
        }

        /// <summary>
        /// 设置从指定关卡开始游戏
        /// </summary>
        /// <param name="levelNumber"></param>
        public void SetStartLevel(int levelNumber)
        {
            // The stored start level is the lower bound that UpdateAdventureInfo and HandleGameEnd
            // sum from; readers default it to 1 when it was never set.
            PreferencesFactory.SetInt(kStartLevelNumber, levelNumber);
            PreferencesFactory.SetInt(kGameCoinsAdd, 0);
            PreferencesFactory.SetInt(kGameCoins, 0);
            Debug.LogFormat("::SetStartLevel({0})", levelNumber);
            // GameReset runs before the per-level wipe; when no LevelManager is active it skips
            // its ads check.
            GameReset();
            // Clears the per-level records for every configured level number, 1 through the level
            // count, so results from an earlier run are not summed again.
            for (var i = 1; i <= GameManager.Instance.Levels.Items.Length; i++)
            {
                PreferencesFactory.SetInt(kLevelMonsterCountPrefix + i, 0);
                PreferencesFactory.SetInt(kLevelMonsterCoinsPrefix + i, 0);
                PreferencesFactory.SetInt(kLevelCostTimePrefix + i, 0);
                PreferencesFactory.SetInt(kLevelCoinsPrefix + i, 0);
                PreferencesFactory.SetBool(kLevelWonPrefix + i, false);
            }
        }

        /// <summary>
        /// 处理关卡开始逻辑，关卡开始时，重置怪物击杀数以及获得的金币，记录当前关卡
        /// </summary>
        /// <param name="level"></param>
        public void HandleLevelStart(Level level)
        {
            // Zeroes the live kill and coin counters so that HandleMonsterDeath counts only this
            // level.
            PreferencesFactory.SetInt(kMonsterCount, 0);
            PreferencesFactory.SetInt(kMonsterCoins, 0);
            // Save last level number
            if (level != null)
            {
                // A null level still resets the counters but leaves the last level unchanged.
                PreferencesFactory.SetInt(kLastLevel, level.Number);
            }
        }

        /// <summary>
        /// 解锁武器
        /// </summary>
        /// <param name="levelNumber"></param>
        private void UnlockLaunchers(int levelNumber)
        {
            // Only launchers unlocked by level whose unlock level equals the won level number
            // change; all others keep their current state.
            foreach (LauncherItem launcherItem in _launcherItems)
            {
                if (launcherItem.UnlockType == LauncherUnlockType.Level && launcherItem.UnlockLevelNumber == levelNumber)
                {
                    launcherItem.IsUnlocked = true;
                }
                PreferencesFactory.Save();
            }
        }

        /// <summary>
        /// 处理怪物死亡逻辑，记录怪物击杀数以及获得的金币
        /// </summary>
        /// <param name="monsterType"></param>
        /// <param name="coins"></param>
        public void HandleMonsterDeath(MonsterType monsterType, int coins, int score)
        {
            // 怪物击杀数
            int monsterCount = PreferencesFactory.GetInt(kMonsterCount, 0);
            // 怪物金币掉落
            int monsterCoins = PreferencesFactory.GetInt(kMonsterCoins, 0);

            // Read, increment and write on preferences: each call adds one kill plus the given
            // coins to the live totals, so 4 kills and 30 coins followed by a 5-coin drop become 5
            // and 35.
            PreferencesFactory.SetInt(kMonsterCount, monsterCount + 1);
            PreferencesFactory.SetInt(kMonsterCoins, monsterCoins + coins);
        }

        /// <summary>
        /// 计算更新上一关卡收入
        /// </summary>
        /// <param name="level">当前关卡</param>
        /// <param name="isWon">是否成功闯关</param>
        /// <param name="costTime">本次闯关耗时</param>
        public void UpdateLastLevelIncome(Level level, bool isWon, int costTime)
        {
            // Unlocking happens only on a win, and before the snapshot below is written.
            if (isWon)
            {
                // 解锁武器
                UnlockLaunchers(level.Number);
            }

            // 怪物击杀数
            int monsterCount = PreferencesFactory.GetInt(kMonsterCount, 0);
            // 怪物金币掉落
            int monsterCoins = PreferencesFactory.GetInt(kMonsterCoins, 0);

            // Snapshots the live counters and the level's data under this level's number, so a
            // replayed level overwrites its earlier record. The level must be non-null because its
            // Number is read directly.
            PreferencesFactory.SetInt(kLevelMonsterCountPrefix + level.Number, monsterCount);
            PreferencesFactory.SetInt(kLevelMonsterCoinsPrefix + level.Number, monsterCoins);
            PreferencesFactory.SetBool(kLevelWonPrefix + level.Number, isWon);
            PreferencesFactory.SetInt(kLevelCoinsPrefix + level.Number, level.Coins);
            // The target time is stored as an int; HandleGameEnd treats 0 as having no target.
            PreferencesFactory.SetInt(kLevelTargetTimePrefix + level.Number, (int)level.TimeTarget);
            PreferencesFactory.SetInt(kLevelCostTimePrefix + level.Number, costTime);
            PreferencesFactory.SetInt(kLastLevel, level.Number);

        }

        /// <summary>
        /// Sets the persisted flag that IsShowADsOnGameEnd reads; GameReset clears it only on level
        /// 1.
        /// </summary>
        public void SetShowADsAfterGameEnd()
        {
            PreferencesFactory.SetBool(kShowADs, true);
        }

        public bool IsShowADsOnGameEnd()
        {
            return PreferencesFactory.GetBool(kShowADs);
        }

        /// <summary>
        /// Sums the cost time and level coins of the levels from the start level up to, but not
        /// including, level. The first level not marked won is still added and then ends the sum.
        /// With start 1 and level 4, if levels 1 and 2 were won and 3 was lost, levels 1 to 3 are
        /// added; if 2 was lost, only 1 and 2 are added.
        /// </summary>
        public void UpdateAdventureInfo(int level, ref int totalCoins, ref float totalTimes)
        {
            var startLevelNumber = PreferencesFactory.GetInt(kStartLevelNumber, 1);

            // The ref arguments are overwritten, not added to.
            totalCoins = 0;
            totalTimes = 0;
            for (var i = startLevelNumber; i < level; i++)
            {
                totalTimes += PreferencesFactory.GetInt(kLevelCostTimePrefix + i);
                totalCoins += PreferencesFactory.GetInt(kLevelCoinsPrefix + i);
                if (!PreferencesFactory.GetBool(kLevelWonPrefix + i))
                {
                    break;
                }
            }
        }

        /// <summary>
        /// 处理游戏结束逻辑，结算本次游戏获得的金币（目标达成时间的总和 / 实际花费的总时间 * 目标关卡号）
        ///     获得的金币数量和以下三个因素呈正相关
        ///     1）时间
        ///     1）怪物的数量
        ///     3）关卡的数量
        /// </summary>
        public void HandleGameEnd()
        {
            var totalTargetTime = 0;
            var totalCostTime = 0;
            var totalCoins = 0;
            var startLevelNumber = PreferencesFactory.GetInt(kStartLevelNumber, 1);
            // The last level defaults to 0, so when no level is recorded the loop below does not
            // run and every total stays 0.
            var lastLevelNumber = PreferencesFactory.GetInt(kLastLevel, 0);
            var wonLevelNumber = 0;

            var totalMonsterCount = 0;
            var totalMonsterCoins = 0;
            Debug.LogFormat("GameEnd From Level {0} to Level {1}.", startLevelNumber, lastLevelNumber);
            // Walks the levels from the start upward. The first level not won is still added to
            // the totals and then ends the walk. wonLevelNumber keeps the last won level's number,
            // which is not a count of wins.
            for (var i = startLevelNumber; i <= lastLevelNumber; i++)
            {
                totalMonsterCount += PreferencesFactory.GetInt(kLevelMonsterCountPrefix + i);
                totalMonsterCoins += PreferencesFactory.GetInt(kLevelMonsterCoinsPrefix + i);

                var targetTime = PreferencesFactory.GetInt(kLevelTargetTimePrefix + i);
                var costTime = PreferencesFactory.GetInt(kLevelCostTimePrefix + i);
                totalCoins += PreferencesFactory.GetInt(kLevelCoinsPrefix + i);
                // A level with no target time counts its cost time as the target, so it adds
                // equally to both sides of the ratio instead of pulling the bonus toward 0.
                totalTargetTime += targetTime > 0 ? targetTime : costTime;
                totalCostTime += costTime;
                if (PreferencesFactory.GetBool(kLevelWonPrefix + i))
                {
                    wonLevelNumber = i;
                }
                else
                {
                    break;
                }
            }

            // Save game result
            PreferencesFactory.SetInt(kGameMonsterCount, totalMonsterCount);
            PreferencesFactory.SetInt(kGameMonsterCoins, totalMonsterCoins);
            PreferencesFactory.SetInt(kGameCoins, totalCoins);

            PreferencesFactory.SetInt(kGameTargetTime, totalTargetTime);
            PreferencesFactory.SetInt(kGameCostTime, totalCostTime);

            // Calculate coins add
            // 以怪物获取的金币获取数作为挑战成功的奖励系数
            var addCoins = totalCostTime > 0 ? (int)(totalMonsterCoins * ((float)totalTargetTime / totalCostTime) * wonLevelNumber) : 0;
            // Bonus = monster coins × (total target / total cost) × last won level number,
            // truncated; it is 0 when no cost time was recorded or no level was won. Levels 1
            // (target 60, cost 50, won), 2 (no target, cost 40, won) and 3 (target 30, cost 20,
            // lost), with 50 monster coins, give 50 × 130/110 × 2 = 118.
            PreferencesFactory.SetInt(kGameCoinsAdd, addCoins);

            // After game end, reset preferences factory
            GameReset();
        }

        /// <summary>
        /// Handles ads finish as well as player reward
        /// </summary>
        /// <param name="result"></param>
        public void HandleShowAdsFinished(ShowADsResult result)
        {
            // Finished adds both stored amounts to the player's coins; any other result zeroes
            // them, so a later DoubuleCoins pays nothing.
            switch (result)
            {
                case ShowADsResult.Finished:
                    // Reward the player on ads finished
                    var addCoins = PreferencesFactory.GetInt(kGameCoinsAdd, 0);
                    var coins = PreferencesFactory.GetInt(kGameCoins, 0);
                    GameManager.Instance.Player.AddCoins(coins + addCoins);
                    break;

                default:
                    // ads skipped
                    // ads failed
                    PreferencesFactory.SetInt(kGameCoinsAdd, 0);
                    PreferencesFactory.SetInt(kGameCoins, 0);
                    break;
            }
        }

        /// <summary>
        /// Doubles the player's coins.
        /// </summary>
        public void DoubuleCoins()
        {
            // Double coins
            var addCoins = PreferencesFactory.GetInt(kGameCoinsAdd, 0);
            // Stores both amounts doubled but pays the player the sum from before doubling: 10
            // coins and a 5-coin bonus are stored as 20 and 10, and the player gains 15.
            var coins = PreferencesFactory.GetInt(kGameCoins, 0);
            PreferencesFactory.SetInt(kGameCoinsAdd, addCoins * 2);
            PreferencesFactory.SetInt(kGameCoins, coins * 2);

            // Reward player
            GameManager.Instance.Player.AddCoins(coins + addCoins);
        }

        /// <summary>
        /// Read-only views of the results HandleGameEnd stored; each returns 0 when its key is
        /// unset.
        /// </summary>
        public int GameCoins
        {
            get
            {
                return PreferencesFactory.GetInt(kGameCoins, 0);
            }
        }

        public int GameCoinsAdd
        {
            get
            {
                return PreferencesFactory.GetInt(kGameCoinsAdd, 0);
            }
        }

        public int GameMonsterCount
        {
            get
            {
                return PreferencesFactory.GetInt(kGameMonsterCount, 0);
            }
        }

        public int GameMonsterCoins
        {
            get
            {
                return PreferencesFactory.GetInt(kGameMonsterCoins, 0);
            }
        }

        public int GameTargetTime
        {
            get
            {
                return PreferencesFactory.GetInt(kGameTargetTime, 0);
            }
        }

        public int GameCostTime
        {
            get
            {
                return PreferencesFactory.GetInt(kGameCostTime, 0);
            }
        }

        #endregion

        /// <summary>
        /// One shop entry of plain serialized data: a generic id plus separate ids per store
        /// platform, with Count and Price stored as given.
        /// </summary>
        [Serializable]
        public class ProductItem
        {
            public string ProductId;
            public string ProductName;
            public string Description;
            public int Count;
            public float Price;
            public string macOSXID;
            public string iosID;
            public string windowsID;
            public string googleID;
        }
    }

    #endregion
}
