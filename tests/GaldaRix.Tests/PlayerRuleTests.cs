/*
 * Checks the player's launcher rules and what survives death, the next level and a restart,
 * driving PlayerController, PlayerLauncherManager and the game actions through LevelTests'
 * helpers. Each test starts a level, changes state directly or with stick and HUD input, runs
 * time, and reads the launchers found on the player. Scene loads go through SceneManager and are
 * followed by a short run so the new scene's objects exist before they are checked.
 */
using System.Linq;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Game.Components;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Levels.GameActions;
using GaldaRix.GameStructure.Characters.ObjectModel;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Players.Components;
using GaldaRix.GameStructure.Players.GameActions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;
using static GaldaRix.Tests.LevelTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// The rules under the player's jobs: launcher levels, the spare launcher, the end of a rage
    /// burst, lives, and what carries over to the next level or a restart.
    /// </summary>
    public class PlayerRuleTests
    {
        private static DefaultBulletLauncher Launcher(string name)
        {
            // Searches the launchers under the player's context by clone name; SingleOrDefault
            // returns null when that launcher is absent and throws if there are two.
            return PlayerController.Instance.Context.GetComponentsInChildren<DefaultBulletLauncher>().SingleOrDefault(l => l.name == name + "(Clone)");
        }

        [Fact]
        public void EnergyRaisesTheDefaultLauncherToTheHighestLevelReachedAndStopsAtItsMaximum()
        {
            using (var game = StartLevel())
            {
                var launcher = Launcher("DefaultLauncher");
                Assert.Equal(1, launcher.CurrentLevel);
                // 2 energy is not enough to raise the launcher, while 1 more, 3 in total, reaches
                // level 2.
                new GameActionPlayerLauncherEnergize { EnergyValue = 2f }.ExecuteAction();
                Assert.Equal(1, launcher.CurrentLevel);
                new GameActionPlayerLauncherEnergize { EnergyValue = 1f }.ExecuteAction();
                Assert.Equal(2, launcher.CurrentLevel);

                // Level 2 fires two bullets a shot.
                Push(Turning, 0f, 1f);
                game.Run(Runtime.FrameSeconds);
                Execute("release " + Turning);
                // One frame of shooting at level 2 leaves exactly two bullets.
                Assert.Equal(2, Bullets().Length);

                // A large charge stops at level 4 with energy capped at 15, the HUD fill reads
                // full, and Energize returns false once nothing more can be added.
                new GameActionPlayerLauncherEnergize { EnergyValue = 40f }.ExecuteAction();
                Assert.Equal(4, launcher.CurrentLevel);
                Assert.Equal(15f, launcher.EnergyValue);
                game.Run(0.1f);
                Assert.Equal(1f, Fill(game, "Canvas/HUD/EquippedLauncher/Energy"));
                Assert.False(launcher.Energize(1f));
            }
        }

        [Fact]
        public void TheSpareKeepsItsEnergyOutOfHandTheSameLauncherIsNotTakenTwiceAndDeathTakesTheSpare()
        {
            using (var game = StartLevel())
            {
                // Walking forward picks up the laser, and half a second of firing leaves it with
                // between 15 and 18 energy.
                Walk(game, 0f, 1f, 1f);
                var laser = Launcher("LaserLauncher");
                Push(Turning, 0f, 1f);
                game.Run(0.5f);
                Execute("release " + Turning);
                var left = laser.EnergyValue;
                Assert.InRange(left, 15f, 18f);

                // Switching makes the laser the spare; its HUD fill is its energy over a capacity
                // of 20.
                game.Click("Canvas/HUD/SwitchLauncher");
                Assert.Equal(left / 20f, Fill(game, "Canvas/HUD/SwitchLauncher/Energy"), 3);
                Push(Turning, 0f, 1f);
                game.Run(0.5f);
                Execute("release " + Turning);
                // Firing the default launcher leaves the spare's energy untouched.
                Assert.Equal(left, laser.EnergyValue);
                Assert.Contains(Bullets(), b => b.name == "DefaultBullet(Clone)");

                // Picking up the same launcher again is refused and does not refill it.
                Assert.False(PlayerLauncherManager.Instance.PickupLauncher(Resources.Load<DefaultBulletLauncher>("Launchers/LaserLauncher"), 20f));
                Assert.Equal(left, laser.EnergyValue);

                // Death takes the spare, and drops it for the seeded draws.
                Random.InitState(39);
                PlayerController.Instance.AddHealth(-1f);
                game.Run(0.1f);
                Assert.True(laser == null);
                // The dropped laser pickup lies unparented in the scene, the spare slot is empty,
                // and the equipped slot shows the default launcher's sprite.
                Assert.Contains(All<PickupRunner>(), p => p.name == "LaserPickup(Clone)" && p.transform.parent == null);
                Assert.Null(Sprite(game, "Canvas/HUD/SwitchLauncher"));
                Assert.Equal("launcher", Sprite(game, "Canvas/HUD/EquippedLauncher"));

                // The spare lost stays lost in the next level.
                new GameActionLevelSelectNext().ExecuteAction();
                game.RunUntilScene("Level-2");
                game.Run(0.2f);
                Assert.Null(Launcher("LaserLauncher"));
            }
        }

        [Fact]
        public void ARageBurstEndsWhenItsTimeIsUpOrThePlayerDies()
        {
            using (var game = StartLevel())
            {
                var context = PlayerController.Instance.Context;
                // Shortens the rage burst to one second so its end can be checked at 0.9 s and 1.1
                // s.
                context.RagedDuration = 1f;
                PlayerLauncherManager.Instance.IncreaseRageValue(1f);
                Assert.True(PlayerLauncherManager.Instance.RageShooting());
                game.Run(0.9f);
                Assert.NotNull(context.transform.Find("Rage(Clone)"));
                game.Run(0.2f);
                Assert.Null(context.transform.Find("Rage(Clone)"));
                // After the burst, the rage value has drained to almost nothing.
                Assert.InRange(PlayerLauncherManager.Instance.PercentageOfRageValue, 0f, 0.01f);

                PlayerLauncherManager.Instance.IncreaseRageValue(1f);
                Assert.True(PlayerLauncherManager.Instance.RageShooting());
                game.Run(0.2f);
                // A death mid-burst removes the rage effect, and the bullet count does not grow
                // over the next half second.
                PlayerController.Instance.AddHealth(-1f);
                game.Run(0.1f);
                Assert.Null(context.transform.Find("Rage(Clone)"));
                var bullets = Bullets().Length;
                game.Run(0.5f);
                Assert.True(Bullets().Length <= bullets);
            }
        }

        [Fact]
        public void TheLastLifeLostLeavesThePlayerDeadAndTheUpgradedHealthSoftensDamage()
        {
            // A bare TestGame starts outside a level, so the character can be upgraded before
            // Level-1 is loaded.
            using (var game = new TestGame().Start())
            {
                game.Run(0.1f);
                // Character item 1 is upgraded three times before the level loads.
                var extension = GameManager.Instance.Characters.GetItem(1).GetExtension<CharacterExtension>();
                extension.Upgrade();
                extension.Upgrade();
                extension.Upgrade();
                SceneManager.LoadScene("Level-1");
                game.RunUntilScene("Level-1");
                game.Run(0.1f);

                var player = PlayerController.Instance;
                player.TakeDamage(0.3f);
                // With the upgrades, 0.3 damage leaves 0.8, so only 0.2 gets through.
                Assert.Equal(0.8f, player.Health, 3);

                // With one life left, losing all health drops lives to 0 and leaves the player
                // dead while the level keeps running.
                GameManager.Instance.Player.Lives = 1;
                player.AddHealth(-1f);
                game.Run(0.1f);
                Assert.Equal(0, GameManager.Instance.Player.Lives);
                Assert.True(player.IsPlayerDead);
                Assert.True(LevelManager.Instance.IsLevelRunning);
                // After the last life, damage and healing are both ignored: health stays at 0 and
                // the player stays dead for 4.5 s.
                player.TakeDamage(0.3f);
                player.AddHealth(0.5f);
                game.Run(4.5f);
                Assert.True(player.IsPlayerDead);
                Assert.Equal(0f, player.Health);
            }
        }

        [Fact]
        public void ARestartRebuildsTheDefaultLauncherWithoutTheSpareAndAMenuEndsTheRun()
        {
            using (var game = StartLevel())
            {
                // Before the restart the default launcher is charged, the laser picked up as
                // spare, and 0.4 health lost.
                PlayerLauncherManager.Instance.LauncherEnergize(8f);
                Walk(game, 0f, 1f, 1f);
                PlayerController.Instance.AddHealth(-0.4f);
                game.Run(0.1f);

                // Reloading Level-1 rebuilds the default launcher at 0 energy and without the
                // spare, but carries the health of 0.6 over.
                SceneManager.LoadScene("Level-1");
                game.Run(0.2f);
                Assert.Equal(0f, Launcher("DefaultLauncher").EnergyValue);
                Assert.Null(Launcher("LaserLauncher"));
                Assert.Equal(0.6f, PlayerController.Instance.Health, 3);

                var manager = PlayerLauncherManager.Instance;
                SceneManager.LoadScene("Characters");
                game.Run(0.1f);
                // Loading the Characters scene destroys the launcher manager, which Unity's
                // overloaded == reports as null.
                Assert.True(manager == null);
            }
        }
    }
}
