/*
 * Drives GaldaRixSettings by hand instead of playing the levels. Record feeds it a level's start,
 * its monster deaths and its income, and the assertions read the results back from
 * PreferencesFactory keys and the settings' run totals. Each test first opens a level with
 * StartLevel. SetStartLevel(1) is called before any Record, so stored records from level 1 onward
 * are wiped first. The last two tests go through GaldaRixGameOver and GameActionLevelSelectNext to
 * check unlocking and the move from one world to the next.
 */
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Levels.GameActions;
using GameFramework.GameStructure.Levels.Messages;
using GameFramework.Preferences;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.UI.Dialogs.Components;
using UnityEngine.SceneManagement;
using Xunit;
using static GaldaRix.Tests.LevelTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// The rules under a run: the per-level records, the settlement at the end, the ads flag and the
    /// ad's results, doubling the coins, unlocking the next level, and the next level across worlds.
    /// </summary>
    public class RunRuleTests
    {
        /// <summary>Records a level as GaldaRixGameOver does: its start, its kills, its end.</summary>
        private static void Record(int number, int kills, int coinsEach, int picked, int costTime, bool isWon)
        {
            var settings = GaldaRixSettings.Instance;
            // The world is picked as (number - 1) / 2, two levels to a world: levels 1 and 2 come
            // from the first world, and levels 3 and 4 from the second.
            var level = GameManager.Instance.Worlds.Items[(number - 1) / 2].Levels.GetItem(number);
            // The start comes first, as in play, so the deaths that follow are counted for this
            // level and not the one before.
            settings.HandleLevelStart(level);
            for (var i = 0; i < kills; i++)
            {
                // Each death adds one kill and coinsEach monster coins, so Record(1, 2, 5, ...)
                // leaves a count of 2 and 10 coins.
                settings.HandleMonsterDeath(MonsterType.Default, coinsEach, 0);
            }
            // The picked coins are set on the level before the income update, which stores them as
            // that level's LevelCoins.
            level.Coins = picked;
            settings.UpdateLastLevelIncome(level, isWon, costTime);
        }

        [Fact]
        public void EachLevelKeepsItsOwnRecordsAndALostLevelUnlocksNothing()
        {
            using (var game = StartLevel())
            {
                var settings = GaldaRixSettings.Instance;
                // Wipes the stored records from level 1 on; the second call further down shows
                // this reaches level 2's records as well.
                settings.SetStartLevel(1);
                Record(1, 2, 5, 4, 42, false);
                Record(2, 1, 7, 0, 30, true);
                Assert.Equal(2, PreferencesFactory.GetInt("LH.LevelMonsterCount_1"));
                Assert.Equal(10, PreferencesFactory.GetInt("LH.LevelMonsterCoins_1"));
                Assert.Equal(4, PreferencesFactory.GetInt("LH.LevelCoins_1"));
                // 90 is level 1's own target time, the same 01:30 the HUD timer starts from, and
                // it is stored even though the level was lost.
                Assert.Equal(90, PreferencesFactory.GetInt("LH.LevelTimeTarget_1"));
                Assert.Equal(42, PreferencesFactory.GetInt("LH.LevelTimeCost_1"));
                Assert.False(PreferencesFactory.GetBool("LH.LevelWon_1"));
                Assert.Equal(1, PreferencesFactory.GetInt("LH.LevelMonsterCount_2"));
                // LastLevel follows the most recently recorded level.
                Assert.Equal(2, PreferencesFactory.GetInt("LH.LastLevel"));
                Assert.True(PreferencesFactory.GetBool("LH.LevelWon_2"));
                // Winning level 2 unlocked Repeater, while Seeker, which comes with a level 1 win,
                // stays locked because level 1 was lost.
                Assert.Contains(settings.LauncherItems, item => item.name == "Repeater" && item.IsUnlocked);
                Assert.DoesNotContain(settings.LauncherItems, item => item.name == "Seeker" && item.IsUnlocked);

                // A second reset from level 1 clears level 2's kills and win too, so a new run
                // never reads the old run's records.
                settings.SetStartLevel(1);
                Assert.Equal(0, PreferencesFactory.GetInt("LH.LevelMonsterCount_2"));
                Assert.False(PreferencesFactory.GetBool("LH.LevelWon_2"));
            }
        }

        [Fact]
        public void TheSettlementSumsTheLevelsUpToTheFirstLostAndPaysABonusForSpeed()
        {
            using (var game = StartLevel())
            {
                var settings = GaldaRixSettings.Instance;
                settings.SetStartLevel(1);
                Record(1, 3, 5, 4, 40, true);
                Record(2, 2, 5, 6, 40, false);
                // Level 3 is won but comes after the lost level 2, so none of its kills, coins or
                // time reach the totals below.
                Record(3, 9, 9, 9, 10, true);
                PreferencesFactory.SetInt("LH.LastLevel", 3);
                // Settles the run from the stored records, up to and including the first lost
                // level.
                settings.HandleGameEnd();
                // Only levels 1 and 2 count: 3 + 2 kills, 15 + 10 monster coins, 4 + 6 picked
                // coins, 40 + 40 seconds spent, and 210 target seconds, which puts level 2's
                // target at 120.
                Assert.Equal(5, settings.GameMonsterCount);
                Assert.Equal(25, settings.GameMonsterCoins);
                Assert.Equal(10, settings.GameCoins);
                Assert.Equal(210, settings.GameTargetTime);
                Assert.Equal(80, settings.GameCostTime);
                // The monster coins times the target time over the time spent (2.625), times the last level won.
                Assert.Equal(65, settings.GameCoinsAdd);
            }
        }

        [Fact]
        public void TheAdsFlagIsClearedByARunEndingOnLevel1AndOnlyAFinishedAdPays()
        {
            using (var game = StartLevel())
            {
                var settings = GaldaRixSettings.Instance;
                // On level 1, GameReset clears the flag that this call sets; the end of this test
                // shows the flag survives a reset on level 2.
                settings.SetShowADsAfterGameEnd();
                Assert.True(settings.IsShowADsOnGameEnd());
                settings.GameReset();
                Assert.False(settings.IsShowADsOnGameEnd());

                // Seeds the run's totals directly so the payout is known in advance: 10 + 65.
                PreferencesFactory.SetInt("LH.GameCoins", 10);
                PreferencesFactory.SetInt("LH.GameCoinsAdd", 65);
                var coins = GameManager.Instance.Player.Coins;
                // A finished ad pays both totals at once, 75 coins.
                settings.HandleShowAdsFinished(GaldaRixSettings.ShowADsResult.Finished);
                Assert.Equal(coins + 75, GameManager.Instance.Player.Coins);
                // A skipped ad pays nothing more, and after the earlier payout the totals read
                // zero.
                settings.HandleShowAdsFinished(GaldaRixSettings.ShowADsResult.Skipped);
                Assert.Equal(0, settings.GameCoins + settings.GameCoinsAdd);
                Assert.Equal(coins + 75, GameManager.Instance.Player.Coins);

                // Moves to level 2 so the same set-then-reset sequence runs somewhere other than
                // level 1.
                GameManager.Instance.Levels.SetSelected(2);
                SceneManager.LoadScene("Level-2");
                game.RunUntilScene("Level-2");
                settings.SetShowADsAfterGameEnd();
                settings.GameReset();
                Assert.True(settings.IsShowADsOnGameEnd());
            }
        }

        [Fact]
        public void DoublingTheCoinsPaysTheSumBeforeDoubling()
        {
            using (var game = StartLevel())
            {
                PreferencesFactory.SetInt("LH.GameCoins", 10);
                PreferencesFactory.SetInt("LH.GameCoinsAdd", 65);
                var coins = GameManager.Instance.Player.Coins;
                // Pays 75 first and only then doubles the stored totals to 20 and 130, so the
                // payout never includes the doubled amounts.
                GaldaRixSettings.Instance.DoubuleCoins();
                Assert.Equal(coins + 75, GameManager.Instance.Player.Coins);
                Assert.Equal(20, GaldaRixSettings.Instance.GameCoins);
                Assert.Equal(130, GaldaRixSettings.Instance.GameCoinsAdd);
            }
        }

        [Fact]
        public void AWonLevelUnlocksTheNextOneAndAcrossWorldsItsWorldButALostOneNothing()
        {
            using (StartLevel())
            {
                // A win on level 1 writes level 2's unlock key but creates no key for world 2,
                // since level 2 is in the same world.
                GaldaRixGameOver.Instance.DelayShow(true);
                Assert.True(PreferencesFactory.GetBool("Level2.IsU"));
                Assert.False(PreferencesFactory.HasKey("World2.IsU"));
            }
            // Opens level 2, whose next level, 3, the last test places in world 2.
            using (StartLevel(1, 2))
            {
                // A loss writes neither key, so nothing is unlocked.
                GaldaRixGameOver.Instance.DelayShow(false);
                Assert.False(PreferencesFactory.HasKey("Level3.IsU") || PreferencesFactory.HasKey("World2.IsU"));
                // A win after that loss unlocks both the next world and its first level, level 3.
                GaldaRixGameOver.Instance.DelayShow(true);
                Assert.True(GameManager.Instance.Worlds.GetItem(2).IsUnlocked);
                Assert.True(PreferencesFactory.GetBool("World2.IsU") && PreferencesFactory.GetBool("Level3.IsU"));
            }
        }

        [Fact]
        public void AfterAWorldsLastLevelTheNextWorldBeginsAndAfterTheGamesLastTheEndIsAnnounced()
        {
            using (var game = StartLevel(1, 2))
            {
                // From level 2 the next level is level 3, and the assertions show that world 2
                // becomes the selected world.
                new GameActionLevelSelectNext().ExecuteAction();
                game.RunUntilScene("Level-3");
                Assert.Equal(2, GameManager.Instance.Worlds.Selected.Number);
                Assert.Equal(3, LevelManager.Instance.Level.Number);

                var ended = false;
                // The listener is added before leaving level 4, so the announcement is not missed.
                GameManager.SafeAddListener<TheEndOfLevelFinishedMessage>(message => ended = true);
                // With level 4 selected, the next action raises TheEndOfLevelFinishedMessage, and
                // a tenth of a second is enough for it to arrive.
                GameManager.Instance.Levels.SetSelected(4);
                new GameActionLevelSelectNext().ExecuteAction();
                game.Run(0.1f);
                Assert.True(ended);
            }
        }
    }
}
