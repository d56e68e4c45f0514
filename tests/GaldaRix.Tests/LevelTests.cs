/*
 * Drives a level from the player's side through the host's level scene. It covers walking and
 * turning with the two on-screen sticks, firing each launcher kind, pickups and the HUD energy
 * bars, rage, damage, death and relive, carrying state into the next level, rebound bullets and
 * the follow camera. The static helpers at the top are shared with the other test classes.
 * StartLevel boots the game and loads a chosen level. Push, Walk and Shoot turn stick gestures
 * into text commands for Commands.Execute, and Bullets, Sprite and Fill read the scene back. Every
 * check depends on the game time advanced by game.Run before it, so the timings in the tests are
 * part of what is being checked.
 */
using System;
using System.IO;
using System.Linq;
using BeautifulTransitions.Scripts.Shake.Components;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Levels.GameActions;
using GameFramework.UI.Joysticks.Components;
using GaldaRix.GameObjects.Components.Cameras;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Players.Components;
using GaldaRix.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace GaldaRix.Tests
{
    /// <summary>
    /// A level, the player's side, through the host's level scene: moving and aiming, firing, the
    /// launchers and pickups, rage, damage, death and relive, the next level, rebound and cameras.
    /// </summary>
    public class LevelTests
    {
        /// <summary>
        /// Scene paths of the two joysticks. They are also the stick names inside the press, drag
        /// and release commands.
        /// </summary>
        public const string Movement = "Canvas/Joysticks/Movement";
        public const string Turning = "Canvas/Joysticks/Turning";

        /// <summary>Boots, selects the character and the level and loads it; the player is then ready.</summary>
        public static TestGame StartLevel(int character = 1, int level = 1)
        {
            // Boots the game and runs 0.1 s before touching GameManager.Instance.
            var game = new TestGame().Start();
            game.Run(0.1f);
            GameManager.Instance.Characters.SetSelected(character);
            // Picks the first world that holds the level number. First throws if no world has that
            // level.
            var world = GameManager.Instance.Worlds.Items.First(w => w.Levels.GetItem(level) != null);
            GameManager.Instance.Worlds.SetSelected(world);
            // Levels is replaced with the world's own list before SetSelected, so the level number
            // is selected inside that world.
            GameManager.Instance.Levels = world.Levels;
            GameManager.Instance.Levels.SetSelected(level);
            SceneManager.LoadScene("Level-" + level);
            game.RunUntilScene("Level-" + level);
            game.Run(0.1f);
            // Callers may send input as soon as this returns, because the player is asserted ready
            // here.
            Assert.True(PlayerController.Instance.IsReady);
            return game;
        }

        internal static void Execute(string command)
        {
            // Command output goes to TextWriter.Null and is discarded.
            Commands.Execute(command, TextWriter.Null);
        }

        /// <summary>Pushes the stick from its centre in a direction (x right, y up) and holds it.</summary>
        internal static void Push(string stick, float x, float y)
        {
            // Any stick other than the movement stick is treated as the turning stick.
            // Push(Movement, 1, 0) presses at (240, 240) and drags to (340, 240), an offset of 100
            // pixels per unit of direction.
            var centre = stick == Movement ? new Vector2(240f, 240f) : new Vector2(1600f, 240f);
            // Invariant formatting keeps a dot as the decimal mark under any culture, so the
            // command text always parses. The stick stays held until a "release" command.
            Execute(FormattableString.Invariant($"press {stick} {centre.x} {centre.y}"));
            Execute(FormattableString.Invariant($"drag {stick} {centre.x + x * 100f} {centre.y + y * 100f}"));
        }

        public static DefaultBullet[] Bullets()
        {
            // By default FindObjectsOfType returns only active objects, so bullets that are spent
            // and inactive are not counted.
            return UnityEngine.Object.FindObjectsOfType<DefaultBullet>();
        }

        /// <summary>Holds the turning stick until the equipped launcher fires one bullet.</summary>
        public static DefaultBullet Shoot(TestGame game, float x, float y)
        {
            Push(Turning, x, y);
            // Tries for up to 30 frames and stops on the first frame a bullet exists.
            for (var frame = 0; frame < 30 && Bullets().Length == 0; frame++)
            {
                game.Run(Runtime.FrameSeconds);
            }
            Execute("release " + Turning);
            // Single throws if no bullet appeared or if more than one is active, so any earlier
            // bullets must be gone before Shoot is called.
            return Bullets().Single();
        }

        /// <summary>Walks with the movement stick in a direction for the seconds, then lets it go.</summary>
        internal static void Walk(TestGame game, float x, float y, float seconds)
        {
            Push(Movement, x, y);
            game.Run(seconds);
            Execute("release " + Movement);
        }

        public static string Sprite(TestGame game, string path)
        {
            var sprite = game.Find<Image>(path).sprite;
            // Returns null for a missing sprite or one with an empty name, so tests can check an
            // empty slot with Assert.Null.
            return sprite != null && sprite.name != string.Empty ? sprite.name : null;
        }

        public static float Fill(TestGame game, string path)
        {
            return game.Find<Image>(path).fillAmount;
        }

        public static T[] All<T>() where T : UnityEngine.Object
        {
            return UnityEngine.Object.FindObjectsOfType<T>();
        }

        [Fact]
        public void TheMovementStickWalksThePlayerOnThePlanetAndTheTurningStickTurnsTheModelAndFires()
        {
            using (var game = StartLevel())
            {
                var player = PlayerController.Instance;
                var planet = FauxGravityAttractor.Instance;
                Push(Movement, 0f, 1f);
                game.Run(0.5f);
                Assert.True(player.Context.Animator.GetBool("IsWalking"));
                // Walking up on the stick moves the player toward positive z while keeping them at
                // the planet's radius from its centre, to two decimals.
                Assert.True(player.transform.position.z > 0.8f);
                Assert.Equal(planet.Radius, Vector3.Distance(player.transform.position, planet.transform.position), 2);
                Execute("release " + Movement);
                game.Run(0.1f);
                Assert.False(player.Context.Animator.GetBool("IsWalking"));

                Assert.Empty(Bullets());
                Push(Turning, 1f, 0f);
                game.Run(0.3f);
                // Pushing the turning stick right turns the model to 90 degrees and fires while it
                // is held.
                Assert.Equal(90f, player.Context.transform.localRotation.eulerAngles.y, 1);
                Assert.NotEmpty(Bullets());
                Execute("release " + Turning);
                // Bullets live 1 s, so all of them are gone 1.2 s after release.
                game.Run(1.2f);
                Assert.Empty(Bullets());
            }
        }

        [Fact]
        public void OnACanvasDrawnThroughTheCameraTheMovementStickIsCentredWhereTheCameraShowsIt()
        {
            using (var game = StartLevel())
            {
                // The handler is added before the reload, so it runs when the new scene's canvas
                // exists and switches it to be drawn through the main camera.
                SceneManager.sceneLoaded += (scene, mode) =>
                {
                    var canvas = GameObject.Find("Canvas").GetComponent<Canvas>();
                    canvas.renderMode = RenderMode.ScreenSpaceCamera;
                    canvas.worldCamera = Camera.main;
                };
                SceneManager.LoadScene("Level-1");
                game.Run(0.1f);
                Push(Movement, 1f, 0f);
                var input = game.Find<FixedJoystick>(Movement).inputVector;
                // A drag of 100 pixels to the right must give an input of 100/120, about 0.83,
                // with none on y. This shows the press landed on the stick's centre as the camera
                // draws it.
                Assert.Equal(100f / 120f, input.x, 2);
                Assert.Equal(0f, input.y, 2);
            }
        }

        [Fact]
        public void TheDefaultLauncherFiresPooledBulletsThatFlyAtItsHeightExpireOrBreakOnABuilding()
        {
            using (var game = StartLevel())
            {
                var launcher = PlayerController.Instance.Context.DefaultLaunchPoint.GetComponentInChildren<DefaultBulletLauncher>();
                Assert.Equal("DefaultLauncher(Clone)", launcher.name);
                // Height is measured from the planet's centre. The bullet's position magnitude is
                // compared with it, so this test relies on the planet sitting at the origin.
                var height = Vector3.Distance(launcher.transform.position, FauxGravityAttractor.Instance.transform.position);

                // A shot to the left flies its lifetime (1 s) at the launcher's height.
                var bullet = Shoot(game, -1f, 0f);
                // At 0.9 s the bullet is still flying. At 1.1 s it is inactive.
                game.Run(0.9f);
                Assert.True(bullet.gameObject.activeInHierarchy);
                Assert.Equal(height, bullet.transform.position.magnitude, 1);
                Assert.True(bullet.transform.position.x < -5f);
                game.Run(0.2f);
                Assert.False(bullet.gameObject.activeInHierarchy);

                // A shot ahead breaks on the building, 5 away, with its hit effect.
                bullet = Shoot(game, 0f, 1f);
                // The building is 5 away, so a bullet fired at it is gone within 0.7 s.
                game.Run(0.7f);
                Assert.False(bullet.gameObject.activeInHierarchy);
                Assert.Contains(UnityEngine.Object.FindObjectsOfType<ParticleSystem>(), p => p.name == "Hit(Clone)");
            }
        }

        [Fact]
        public void TheAutoFireLauncherTheLaserATrackingBulletAndTheTurretFireWhereTheyAreHeld()
        {
            using (var game = StartLevel(3))
            {
                // The third character holds an auto-fire launcher: once set firing it fires alone.
                var auto = (AutoFireBulletLauncher)PlayerController.Instance.Context.DefaultLaunchPoint.GetComponentInChildren<DefaultBulletLauncher>();
                // Setting IsFiring makes this launcher fire with no stick held.
                auto.IsFiring = true;
                game.Run(0.3f);
                Assert.NotEmpty(Bullets());
                auto.IsFiring = false;
                game.Run(1.2f);
                Assert.Empty(Bullets());

                // The laser, picked up ahead, draws its beam in steps up to the building and hits it.
                Walk(game, 0f, 1f, 1f);
                var laser = PlayerController.Instance.Context.GetComponentInChildren<LaserBulletLauncher>();
                var beam = laser.GetComponent<LineRenderer>();
                Push(Turning, 0f, 1f);
                game.Run(0.2f);
                Assert.True(beam.enabled);
                Assert.InRange(beam.positionCount, 2, 5);
                Assert.Contains(All<ParticleSystem>(), p => p.name == "Hit(Clone)");
                // Let go just after a shot, while its light is on: the light goes off with the beam.
                var light = laser.GetComponent<Light>();
                // Waits up to 10 frames for a shot whose light is on, so the release happens while
                // the light is lit.
                for (var frame = 0; frame < 10 && !light.enabled; frame++)
                {
                    game.Run(Runtime.FrameSeconds);
                }
                Assert.True(light.enabled);
                Execute("release " + Turning);
                // The beam turns off on release, in the same call. The light follows within 0.2 s.
                Assert.False(beam.enabled);
                game.Run(0.2f);
                Assert.False(light.enabled);

                // A monster's tracking bullet, fired past the player, turns and hits them.
                var tracking = GameObject.FindObjectOfType<ProPooling.Components.GlobalPools>().Spawn(Resources.Load<GameObject>("Bullets/TrackingBullet"), new Vector3(-3f, 10f, 0f), Quaternion.identity).GetComponent<TrackingBullet>();
                tracking.Initalize(tracking.transform.position + tracking.transform.up * 0.5f, DamageTargetType.Player, 0.2f, 3f, 3f);
                game.Run(2f);
                Assert.False(tracking.gameObject.activeInHierarchy);
                // Health below 1 shows that the bullet turned and hit the player.
                Assert.True(PlayerController.Instance.Health < 1f);
            }
        }

        [Fact]
        public void TheTurretPickupPlacesATurretThatFiresFromItsMountPointsThenFoldsAway()
        {
            using (var game = StartLevel())
            {
                MonsterTests.WithoutWaves(game);
                // Walks diagonally up and right for at most 90 frames, stopping on the first frame
                // a turret exists.
                Push(Movement, 0.7f, 0.7f);
                BatteryBulletLauncher turret = null;
                for (var frame = 0; frame < 90 && turret == null; frame++)
                {
                    game.Run(Runtime.FrameSeconds);
                    turret = GameObject.FindObjectOfType<BatteryBulletLauncher>();
                }
                Execute("release " + Movement);
                // The turret is attached to the player.
                Assert.Same(PlayerController.Instance.transform, turret.transform.parent);
                Assert.Empty(Bullets());
                game.Run(0.6f);
                Assert.True(turret.GetComponent<Animator>().GetBool("Fire"));
                // It fires one bullet from each of its two mount points.
                Assert.Equal(2, Bullets().Length);
                game.Run(8f);
                Assert.True(turret.GetComponent<Animator>().GetBool("Ended"));
                game.Run(3.5f);
                // A destroyed Unity object compares equal to null, so this shows the turret
                // removed itself after folding away.
                Assert.True(turret == null);

                // A turret whose left mount point holds no launcher fires from the right one.
                var prefab = Resources.Load<GameObject>("Turrets/Turret");
                // This changes the loaded prefab itself, so the turret instantiated next has no
                // left launcher.
                prefab.GetComponent<BatteryBulletLauncher>().LauncherMountPoints[0].Launcher = null;
                new GaldaRix.GameStructure.Players.GameActions.GameActionInstantiateOnPlayer { Prefab = prefab }.ExecuteAction();
                game.Run(0.6f);
                Assert.Single(Bullets());
            }
        }

        [Fact]
        public void TheLaserBendsRoundAPlanetAwayFromTheOrigin()
        {
            using (var game = StartLevel())
            {
                // Shifting every scene root except UI rects 20 units along x moves the planet away
                // from the origin. The laser must still follow the surface.
                foreach (var root in All<Transform>().Where(t => t.parent == null && !(t is RectTransform)))
                {
                    root.position += new Vector3(20f, 0f, 0f);
                }

                // The laser, picked up ahead, hits the building along the planet's surface.
                Walk(game, 0f, 1f, 1f);
                var beam = PlayerController.Instance.Context.GetComponentInChildren<LaserBulletLauncher>().GetComponent<LineRenderer>();
                Push(Turning, 0f, 1f);
                game.Run(0.2f);
                Assert.InRange(beam.positionCount, 2, 5);
                Assert.Contains(All<ParticleSystem>(), p => p.name == "Hit(Clone)");
            }
        }

        [Fact]
        public void ALauncherPickupGivesASpareTheSwitchButtonSwapsThemAndEnergyBallsChargeTheDefault()
        {
            using (var game = StartLevel())
            {
                Assert.Equal("launcher", Sprite(game, "Canvas/HUD/EquippedLauncher"));
                Assert.Null(Sprite(game, "Canvas/HUD/SwitchLauncher"));

                // The energy ball to the right charges the default launcher.
                Walk(game, 1f, 0f, 1f);
                // One energy ball fills the default launcher to 1/15 of its bar.
                Assert.Equal(1f / 15f, Fill(game, "Canvas/HUD/EquippedLauncher/Energy"), 3);

                // The laser ahead becomes the spare and is switched to at once.
                Walk(game, -0.7f, 0.7f, 1.4f);
                Assert.Equal("laser", Sprite(game, "Canvas/HUD/EquippedLauncher"));
                Assert.Equal("launcher", Sprite(game, "Canvas/HUD/SwitchLauncher"));
                Assert.Equal(1f / 15f, Fill(game, "Canvas/HUD/SwitchLauncher/Energy"), 3);

                // Each click swaps the equipped launcher and the spare. The second swap comes 0.3
                // s after the first.
                game.Click("Canvas/HUD/SwitchLauncher");
                Assert.Equal("launcher", Sprite(game, "Canvas/HUD/EquippedLauncher"));
                Assert.Equal("laser", Sprite(game, "Canvas/HUD/SwitchLauncher"));
                game.Run(0.3f);
                game.Click("Canvas/HUD/SwitchLauncher");
                Assert.Equal("laser", Sprite(game, "Canvas/HUD/EquippedLauncher"));

                // Firing spends the spare (20 shots); then the default is back in hand.
                Push(Turning, 0f, 1f);
                game.Run(1.5f);
                // After 1.5 s of firing, the laser's 20 shots are partly spent.
                Assert.InRange(Fill(game, "Canvas/HUD/EquippedLauncher/Energy"), 0.3f, 0.7f);
                game.Run(2f);
                Execute("release " + Turning);
                // Once the laser is empty, the default launcher is back in hand, the switch slot
                // is empty and the laser component is gone.
                Assert.Equal("launcher", Sprite(game, "Canvas/HUD/EquippedLauncher"));
                Assert.Null(Sprite(game, "Canvas/HUD/SwitchLauncher"));
                Assert.Null(PlayerController.Instance.Context.GetComponentInChildren<LaserBulletLauncher>());

                // The spent spare does not come back in the next level.
                new GameActionLevelSelectNext().ExecuteAction();
                game.RunUntilScene("Level-2");
                game.Run(0.2f);
                Assert.Null(PlayerController.Instance.Context.GetComponentInChildren<LaserBulletLauncher>());

                // A launcher picked up goes in hand, with another spare in hand or just after a switch.
                var manager = PlayerLauncherManager.Instance;
                manager.PickupLauncher(Resources.Load<DefaultBulletLauncher>("Launchers/LaserLauncher"), 20f);
                game.Run(0.3f);
                // A pickup made while a spare is already held is accepted and goes straight into
                // hand.
                Assert.True(manager.PickupLauncher(Resources.Load<DefaultBulletLauncher>("Launchers/TrackingLauncher"), 20f));
                game.Run(0.3f);
                Assert.Equal("tracking", Sprite(game, "Canvas/HUD/EquippedLauncher"));
                game.Click("Canvas/HUD/SwitchLauncher");
                // After a switch, a new pickup is also accepted and equipped.
                Assert.True(manager.PickupLauncher(Resources.Load<DefaultBulletLauncher>("Launchers/LaserLauncher"), 20f));
                game.Run(0.1f);
                Assert.Equal("laser", Sprite(game, "Canvas/HUD/EquippedLauncher"));
            }
        }

        [Fact]
        public void RageFillsOverTimeAndFromRageBallsAndWhenFullTheRageButtonFiresABurst()
        {
            using (var game = StartLevel())
            {
                var meter = "Canvas/HUD/RageShooting/Rage";
                game.Run(1f);
                var filled = Fill(game, meter);
                // One second of time alone fills the meter to between 0.08 and 0.15.
                Assert.InRange(filled, 0.08f, 0.15f);
                Walk(game, -1f, 0f, 1f);
                // Walking left onto a rage ball adds between 0.25 and 0.4.
                Assert.InRange(Fill(game, meter), filled + 0.25f, filled + 0.4f);

                // Not full: the button does nothing.
                game.Click("Canvas/HUD/RageShooting");
                Assert.Empty(Bullets());

                // A RageValue of 1 fills the meter completely.
                new GaldaRix.GameStructure.Players.GameActions.GameActionPlayerIncreaseRageValue { RageValue = 1f }.ExecuteAction();
                game.Run(0.1f);
                Assert.Equal(1f, Fill(game, meter));
                game.Click("Canvas/HUD/RageShooting");
                // A full meter makes the button fire a burst of 12 bullets and attach the Rage
                // effect to the model.
                Assert.Equal(12, Bullets().Length);
                Assert.NotNull(PlayerController.Instance.Context.transform.Find("Rage(Clone)"));
                game.Run(1f);
                // Draining in 2.5 s, one second leaves about 1 − 1/2.5 = 0.6.
                Assert.InRange(Fill(game, meter), 0.5f, 0.7f);

                // The meter drains in 2.5 s: the burst ends with it, and the meter fills again.
                game.Run(1.6f);
                // After 2.6 s in all, the meter is near zero and the Rage effect has been removed.
                Assert.InRange(Fill(game, meter), 0f, 0.05f);
                Assert.Null(PlayerController.Instance.Context.transform.Find("Rage(Clone)"));
            }
        }

        [Fact]
        public void DamageShowsTheHealthBarAndAtZeroALifeIsLostTheLootDropsAndThePlayerRelives()
        {
            using (var game = StartLevel())
            {
                var player = PlayerController.Instance;
                var camera = Camera.main.transform;
                var mesh = player.Context.GetComponentInChildren<SkinnedMeshRenderer>().material;
                // The default launcher is given 8 energy, so its drop to 0 at death can be seen.
                PlayerLauncherManager.Instance.LauncherEnergize(8f);

                // The damage pickup behind: health 0.7, the camera shakes, the model flashes, the bar shows.
                Walk(game, 0f, -1f, 0.85f);
                Assert.Equal(0.7f, player.Health, 3);
                Assert.True(game.Find("Player/HealthBar").activeSelf);
                // The camera is moved off its resting local position (0, 8, -5) by the shake.
                Assert.NotEqual(new Vector3(0f, 8f, -5f), camera.localPosition);
                game.Run(0.2f);
                Assert.Equal(0f, mesh.GetFloat("Vector1_72D9AEE4"));
                // Here the health bar material's float is 0.3, which is 1 minus the health of 0.7.
                Assert.Equal(0.3f, game.Find<MeshRenderer>("Player/HealthBar").material.GetFloat("Vector1_4C68E8DA"), 3);

                // At zero a life goes, the death effect plays, the level pauses and energy drops.
                player.AddHealth(-1f);
                game.Run(0.1f);
                Assert.True(player.IsPlayerDead);
                Assert.Equal(2, GameManager.Instance.Player.Lives);
                Assert.False(LevelManager.Instance.IsLevelRunning);
                Assert.Contains(All<ParticleSystem>(), p => p.name == "Death(Clone)");
                // At least one energy ball is dropped loose into the scene, with no parent.
                Assert.True(All<GameFramework.GameStructure.Game.Components.PickupRunner>().Count(p => p.name == "EnergyBall(Clone)" && p.transform.parent == null) >= 1);
                Assert.Equal(0f, Fill(game, "Canvas/HUD/EquippedLauncher/Energy"));

                // After 3 s the player relives, and the level runs again a second later.
                game.Run(3f);
                Assert.False(player.IsPlayerDead);
                Assert.Equal(1f, player.Health);
                Assert.Contains(All<ParticleSystem>(), p => p.name == "Relive(Clone)");
                Assert.False(LevelManager.Instance.IsLevelRunning);
                game.Run(1f);
                Assert.True(LevelManager.Instance.IsLevelRunning);
            }
        }

        [Fact]
        public void TheNextLevelKeepsTheLaunchersHealthAndLives()
        {
            using (var game = StartLevel())
            {
                // Eight energy on the default launcher, the laser picked up ahead with 20, health
                // at 0.6 and two lives: each of these must carry over into Level-2.
                PlayerLauncherManager.Instance.LauncherEnergize(8f);
                Walk(game, 0f, 1f, 1f);
                PlayerController.Instance.AddHealth(-0.4f);
                GameManager.Instance.Player.Lives = 2;
                game.Run(0.1f);

                new GameActionLevelSelectNext().ExecuteAction();
                game.RunUntilScene("Level-2");
                game.Run(0.2f);
                Assert.Equal(2, LevelManager.Instance.Level.Number);
                Assert.Equal(0.6f, PlayerController.Instance.Health, 3);
                Assert.Equal(2, GameManager.Instance.Player.Lives);
                var launchers = PlayerController.Instance.Context.GetComponentsInChildren<DefaultBulletLauncher>();
                Assert.Equal(8f, launchers.Single(l => l.name == "DefaultLauncher(Clone)").EnergyValue);
                Assert.Equal(20f, launchers.Single(l => l.name == "LaserLauncher(Clone)").EnergyValue);
                Assert.Equal("laser", Sprite(game, "Canvas/HUD/EquippedLauncher"));
            }
        }

        [Fact]
        public void TheReboundPickupMakesPlayerBulletsReboundOnceFromABuildingWhileItLasts()
        {
            using (var game = StartLevel())
            {
                // Walking diagonally up and to the left picks up the rebound pickup, which adds
                // the buffer.
                Walk(game, -0.7f, 0.7f, 1.2f);
                Assert.True(EnvironmentBufferManager.Instance.HasBuffer(EnvironmentBufferType.PlayerBulletRebound));
                var bullet = Shoot(game, 0f, 1f);
                var heading = bullet.transform.forward;
                game.Run(0.6f);
                Assert.True(bullet.gameObject.activeInHierarchy);
                // The rebounded bullet keeps flying at 9.6, and its heading has turned back, shown
                // by a negative dot product with the old one.
                Assert.Equal(9.6f, bullet.MovingSpeed, 3);
                Assert.True(Vector3.Dot(heading, bullet.transform.forward) < 0f);

                // Ten seconds later the buffer has expired, and a bullet breaks on the building as
                // usual.
                game.Run(10f);
                Assert.False(EnvironmentBufferManager.Instance.HasBuffer(EnvironmentBufferType.PlayerBulletRebound));
                bullet = Shoot(game, 0f, 1f);
                game.Run(0.6f);
                Assert.False(bullet.gameObject.activeInHierarchy);
            }
        }

        [Fact]
        public void TheCameraFollowsThePlayerTheHealthBarFacesItAndTheScreenBarFollowsThePlayer()
        {
            using (var game = StartLevel())
            {
                var pivot = PivotBasedFollowCamera.Instance.transform;
                var player = PlayerController.Instance.transform;
                var bar = game.Find("Player/HealthBarCanvas/Bar").transform;
                var barStart = bar.localPosition;
                Walk(game, 0f, -1f, 1f);
                // The gap is measured right after walking, so the next second can show the pivot
                // closing at least half of it.
                var gap = Vector3.Distance(pivot.position, player.position);
                game.Run(1f);
                Assert.True(Vector3.Distance(pivot.position, player.position) < gap / 2f);
                Assert.NotEqual(barStart, bar.localPosition);

                var healthBar = game.Find("Player/HealthBar").transform;
                // A dot product of 1 means the health bar's forward axis points straight at the
                // camera.
                Assert.Equal(1f, Vector3.Dot(healthBar.forward, (Camera.main.transform.position - healthBar.position).normalized), 3);
            }
        }
    }
}
