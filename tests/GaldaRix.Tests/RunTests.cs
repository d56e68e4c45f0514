/*
 * Plays the level scenes through TestGame, moving game time forward with Run and pressing UI paths
 * with Click, then checks the HUD, dialogs, stored preferences and the active scene. ClearLevel
 * and LoseAllLives are the shared steps for winning and for losing a level. The tests follow a run
 * from level 1 through the win or loss dialog, on by the next-level action or the warp gate, and
 * at the end through the GameAds scene to GameEnd. Game time moves only inside Run, so each wait
 * is sized to let a timer, dialog or scene load finish.
 */
using System.Linq;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Levels.GameActions;
using GameFramework.Preferences;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static GaldaRix.Tests.LevelTests;
using static GaldaRix.Tests.MonsterTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// The level's flow, through the host's level scenes: the timer and coins, the pause window, the
    /// level's results, losing, the warp gate to the next level, and the end of a run.
    /// </summary>
    public class RunTests
    {
        /// <summary>Kills every monster of every wave as it comes, until the level is won.</summary>
        internal static void ClearLevel(TestGame game)
        {
            // Kills every monster present each half second of game time until the GameOver dialog
            // shows, for at most 40 seconds (80 passes). The assert after the loop fails the test
            // if the level was not won by then.
            for (var time = 0f; time < 40f && !game.Find("Canvas/GameOver/Dialog").activeSelf; time += 0.5f)
            {
                KillAll(game);
            }
            Assert.True(game.Find("Canvas/GameOver/Dialog").activeSelf);
        }

        /// <summary>Loses every life left, as the player does at zero health each time.</summary>
        internal static void LoseAllLives(TestGame game)
        {
            // This loop has no cap: it ends only if each 1-point health hit costs a life. Each
            // pass waits 4.2 seconds so that loss plays out before Lives is read again.
            while (GameManager.Instance.Player.Lives > 0)
            {
                PlayerController.Instance.AddHealth(-1f);
                game.Run(4.2f);
            }
        }

        [Fact]
        public void TheTimerCountsTheLevelsTimeDownAndTheCoinsLabelAddsThisRunsEarlierLevels()
        {
            using (var game = StartLevel())
            {
                // Level 1's target is 90 seconds.
                Assert.Equal("01:30", game.Text("Canvas/HUD/TimeRemaining"));
                game.Run(2.5f);
                // 87.5 seconds left shows as 01:28, so the timer does not simply drop the
                // fraction.
                Assert.Equal("01:28", game.Text("Canvas/HUD/TimeRemaining"));

                // Level 1's picked coins, which stay in the coins label once the run moves on to
                // level 2.
                LevelManager.Instance.Level.Coins = 7;
                ClearLevel(game);
                new GameActionLevelSelectNext().ExecuteAction();
                game.RunUntilScene("Level-2");
                // Lets level 2 start before its coins are set, so the 3 belong to level 2.
                game.Run(0.1f);
                LevelManager.Instance.Level.Coins = 3;
                game.Run(0.1f);
                // 7 from level 1 plus 3 from level 2.
                Assert.Equal("10", game.Text("Canvas/HUD/Coins"));

                // Zeroes the selected level's target time in place; after the reload, a level with
                // no target hides its timer.
                JsonUtility.FromJsonOverwrite("{\"_timeTarget\":0}", GameManager.Instance.Levels.Selected);
                SceneManager.LoadScene("Level-2");
                game.Run(0.2f);
                Assert.False(game.Find("Canvas/HUD/TimeRemaining").activeSelf);
            }
        }

        [Fact]
        public void ThePauseButtonStopsTheLevelAndItsWindowResumesOpensTheSettingsOrQuits()
        {
            using (var game = StartLevel())
            {
                game.Click("Canvas/HUD/Pause");
                // Pausing stops the level and sets the time scale to 0, so 3 seconds of Run leave
                // the timer label unchanged.
                Assert.False(LevelManager.Instance.IsLevelRunning);
                Assert.Equal(0f, Time.timeScale);
                var time = game.Text("Canvas/HUD/TimeRemaining");
                game.Run(3f);
                Assert.Equal(time, game.Text("Canvas/HUD/TimeRemaining"));

                // Settings opens over the pause window, and its OK returns to it, so Resume is
                // still reachable.
                game.Click("Canvas/PauseWindow/Dialog/Options");
                Assert.True(game.Find("Canvas/Settings/Dialog").activeSelf);
                game.Click("Canvas/Settings/Dialog/OK");
                game.Click("Canvas/PauseWindow/Dialog/Resume");
                Assert.False(game.Find("Canvas/PauseWindow/Dialog").activeSelf);
                Assert.True(LevelManager.Instance.IsLevelRunning);
                Assert.Equal(1f, Time.timeScale);
                // 1.1 seconds is just over one timer step, enough to change the label.
                game.Run(1.1f);
                Assert.NotEqual(time, game.Text("Canvas/HUD/TimeRemaining"));

                game.Click("Canvas/HUD/Pause");
                // Quitting from pause leaves for Characters and puts the time scale back to 1, so
                // the next scene is not left frozen.
                game.Click("Canvas/PauseWindow/Dialog/Quit");
                game.RunUntilScene("Characters");
                Assert.Equal(1f, Time.timeScale);
            }
        }

        [Fact]
        public void AWonLevelKeepsItsResultsShowsThemAndUnlocksItsLaunchers()
        {
            using (var game = StartLevel())
            {
                Assert.Equal(1, PreferencesFactory.GetInt("LH.LastLevel"));
                // Seeker comes with a level 1 win, while Repeater comes with level 2 and stays
                // locked here.
                var seeker = GaldaRixSettings.Instance.LauncherItems.Single(item => item.name == "Seeker");
                Assert.False(seeker.IsUnlocked);
                ClearLevel(game);
                Assert.Equal("Level cleared!", game.Text("Canvas/GameOver/Dialog/Title"));
                var seconds = PreferencesFactory.GetInt("LH.LevelTimeCost_1");
                // Clearing level 1 gives 3 kills and 15 coins; the time is the stored cost in
                // seconds, and the format assumes it is under a minute.
                Assert.Equal(string.Format("Kills: 3   Coins: 15   Time: 00:{0:D2}", seconds), game.Text("Canvas/GameOver/Dialog/Text"));
                Assert.Equal(3, PreferencesFactory.GetInt("LH.LevelMonsterCount_1"));
                Assert.Equal(15, PreferencesFactory.GetInt("LH.LevelMonsterCoins_1"));
                Assert.True(PreferencesFactory.GetBool("LH.LevelWon_1"));
                Assert.True(seeker.IsUnlocked);
                Assert.False(GaldaRixSettings.Instance.LauncherItems.Single(item => item.name == "Repeater").IsUnlocked);

                // Not the end of the run: Continue only closes the dialog.
                game.Click("Canvas/GameOver/Dialog/Continue");
                // The scene stays Level-1 and the ads flag stays off, since a won level does not
                // end the run.
                game.Run(0.5f);
                Assert.Equal("Level-1", SceneManager.GetActiveScene().name);
                Assert.False(GaldaRixSettings.Instance.IsShowADsOnGameEnd());
            }
        }

        [Fact]
        public void LosingTheLastLifeShowsTheLostDialogAndOnLevel1ContinueGoesToGameEnd()
        {
            using (var game = StartLevel())
            {
                LoseAllLives(game);
                // The extra second lets the loss dialog open after the last life is gone.
                game.Run(1f);
                Assert.Equal("Game over", game.Text("Canvas/GameOver/Dialog/Title"));
                Assert.False(PreferencesFactory.GetBool("LH.LevelWon_1"));
                // A run lost on level 1 leaves the ads flag off, so Continue goes straight to
                // GameEnd with no GameAds scene.
                Assert.False(GaldaRixSettings.Instance.IsShowADsOnGameEnd());
                game.Click("Canvas/GameOver/Dialog/Continue");
                game.RunUntilScene("GameEnd");
            }
        }

        [Fact]
        public void WalkingIntoTheWarpGateLoadsTheNextLevelAndTheRunGoesOn()
        {
            using (var game = StartLevel())
            {
                // Two lives, to check that the count carries over to level 2 unchanged.
                GameManager.Instance.Player.Lives = 2;
                ClearLevel(game);
                // Gives the gate time to appear after the win.
                game.Run(1.1f);
                // Exactly one WarpGate must sit under the spawner once the level is cleared;
                // Single fails the test otherwise.
                var gate = game.Find("WaveBasedEnemySpawner").GetComponentsInChildren<GaldaRix.GameObjects.Components.Maps.WarpGate>().Single();
                // Holds the movement input toward the gate's side of x = 0 until level 2 loads,
                // for at most 5 seconds.
                Push(Movement, gate.transform.position.x > 0f ? 1f : -1f, 0f);
                game.RunUntilScene("Level-2", 5f);
                // Releases the input so the player does not keep walking in level 2.
                Execute("release " + Movement);
                game.Run(0.2f);
                Assert.Equal(2, LevelManager.Instance.Level.Number);
                Assert.Equal(2, GameManager.Instance.Player.Lives);
                Assert.True(PlayerController.Instance.IsReady);
            }
        }

        [Fact]
        public void TheEndOfARunSettlesItAndContinueShowsTheAdThenGameEndWithTheRunsReadOuts()
        {
            using (var game = StartLevel())
            {
                ClearLevel(game);
                new GameActionLevelSelectNext().ExecuteAction();
                game.RunUntilScene("Level-2");
                game.Run(3f);
                LoseAllLives(game);
                game.Run(1f);
                Assert.Equal("Game over", game.Text("Canvas/GameOver/Dialog/Title"));
                var settings = GaldaRixSettings.Instance;
                // Losing on level 2 after a win sets the ads flag, and the kill total is level 1's
                // 3, since nothing was killed on level 2.
                Assert.True(settings.IsShowADsOnGameEnd());
                Assert.Equal(3, settings.GameMonsterCount);
                Assert.True(settings.GameCoinsAdd > 0);
                // The coins expected after a finished ad: the current coins plus both run totals.
                var coins = GameManager.Instance.Player.Coins + settings.GameCoins + settings.GameCoinsAdd;

                // Scripts the answer for the next ad request, which Continue makes on the way to
                // GameAds.
                AndroidActivity.SetNextAdAnswersForTests(2);
                game.Click("Canvas/GameOver/Dialog/Continue");
                game.RunUntilScene("GameAds");
                // The payout has already landed by the time GameAds is active.
                Assert.Equal(coins, GameManager.Instance.Player.Coins);
                game.Run(2.5f);
                // GameAds is still active 2.5 seconds in, and GameEnd follows within 2 more
                // seconds.
                Assert.Equal("GameAds", SceneManager.GetActiveScene().name);
                game.RunUntilScene("GameEnd", 2f);
                Assert.Equal("3", game.Text("Canvas/KilledCount"));
                Assert.Equal((settings.GameCoins + settings.GameCoinsAdd).ToString(), game.Text("Canvas/EarnedCoins"));
                // The read-outs match the settings' totals as they stand after the ad; the time
                // format assumes the run took under a minute.
                Assert.Equal(string.Format("00:00:{0:D2}", settings.GameCostTime), game.Text("Canvas/CostTime"));
            }
        }
    }
}
