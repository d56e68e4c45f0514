/*
 * Drives whole level scenes through TestGame and checks monsters by stepping simulated time with
 * game.Run, then reading the scene. The static helpers (Monsters, KillAll, WithoutWaves, Place,
 * Aim, MonsterBullets) build on LevelTests' StartLevel, All, Push, Walk, Shoot and Bullets through
 * the static import, and other test classes reuse them. A test that places its own monsters calls
 * WithoutWaves first so spawned waves don't mix in, then Place puts a prefab on the planet
 * relative to the player's start. Polling loops step a frame or a fixed slice until a condition
 * holds or a time cap runs out, so a condition that is never met fails the next assertion instead
 * of hanging the test.
 */
using System.Linq;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GaldaRix.GameObjects.Components.Maps;
using GaldaRix.GameObjects.Components.Maps.Spawner;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Monsters.Messages;
using GaldaRix.GameStructure.Players.Components;
using UnityEngine;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;
using static GaldaRix.Tests.LevelTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// Monsters in a level, through the host's level scenes: the waves and the win, a monster's life,
    /// the behaviour trees, the boss, the detector arrow, and the level-wide game actions.
    /// </summary>
    public class MonsterTests
    {
        /// <summary>
        /// Passing true to FindObjectsOfType includes inactive objects, so monsters that are
        /// spawned but not yet revealed are counted; a null name returns every monster, otherwise
        /// the "(Clone)" suffix that Instantiate adds is matched.
        /// </summary>
        public static MonsterController[] Monsters(string name = null)
        {
            return Object.FindObjectsOfType<MonsterController>(true).Where(m => name == null || m.name == name + "(Clone)").ToArray();
        }

        /// <summary>Kills every monster that has finished fading in, keeps the player alive, and runs half a second.</summary>
        internal static void KillAll(TestGame game)
        {
            // Only monsters that can already move, or that still have Lives above zero, are hit;
            // the rest are left alone.
            foreach (var monster in All<MonsterController>().Where(m => m.IsMonsterMovable || m.Lives > 0))
            {
                monster.TakeDamage(100f);
            }
            // Topping the player up before running keeps earlier contact damage from ending the
            // level during the half second.
            PlayerController.Instance.AddHealth(1f);
            game.Run(0.5f);
        }

        /// <summary>Removes the level's waves (once they have started the level), for a test that places its own monsters.</summary>
        internal static void WithoutWaves(TestGame game)
        {
            // Object.Destroy takes effect at the end of the frame, so one frame is run before the
            // caller places anything.
            Object.Destroy(game.Find("WaveBasedEnemySpawner"));
            game.Run(Runtime.FrameSeconds);
        }

        /// <summary>A monster of the prefab, standing on the planet at an arc's length ahead of the player's start.</summary>
        public static MonsterController Place(TestGame game, string prefab, float arc, float direction = 0f, float wait = 3f)
        {
            // Arc length divided by the planet radius is the angle in radians, turned into degrees
            // and applied about x to tilt the top-of-planet point forward; direction then turns
            // that about the vertical axis. For a radius of 10, an arc of 5 gives 0.5 rad, about
            // 28.6°.
            var turn = Quaternion.AngleAxis(direction, Vector3.up) * Quaternion.AngleAxis(arc / FauxGravityAttractor.Instance.Radius * Mathf.Rad2Deg, Vector3.right);
            // The spawn point is the rotated top point (0, radius, 0), and the monster gets the
            // same turn after a half turn about its own up axis.
            var monster = Object.Instantiate(Resources.Load<GameObject>(prefab), turn * new Vector3(0f, FauxGravityAttractor.Instance.Radius, 0f), turn * Quaternion.Euler(0f, 180f, 0f));
            // The default 3 s wait covers a monster's appearing; callers pass a shorter wait to
            // act on it before it has finished.
            game.Run(wait);
            return monster.GetComponent<MonsterController>();
        }

        [Fact]
        public void TheWavesComeAtTheirTimesAndWhenAllAreDeadTheLevelIsWonAndAWarpGateShows()
        {
            using (var game = StartLevel())
            {
                // Nothing is spawned at the start; two hidden monsters exist after 2 s.
                Assert.Empty(Monsters());
                game.Run(2f);
                Assert.Equal(2, Monsters().Length);
                Assert.All(Monsters(), m => Assert.False(m.gameObject.activeSelf));

                // A spawn point reveals its scout after a second, facing the player over the planet.
                game.Run(1.1f);
                var player = PlayerController.Instance.transform.position;
                foreach (var scout in Monsters("Scout"))
                {
                    Assert.True(scout.gameObject.activeSelf);
                    // Each revealed scout must stand within 0.01 of one of the spawner's spawn
                    // points, inactive ones included.
                    Assert.Contains(game.Find("WaveBasedEnemySpawner").GetComponentsInChildren<EnemySpawnPoint>(true), p => Vector3.Distance(p.transform.position, scout.transform.position) < 0.01f);
                    // A dot product above 0.5 means the scout faces within 60° of the direction to
                    // the player.
                    Assert.True(Vector3.Dot(scout.transform.forward, (player - scout.transform.position).normalized) > 0.5f);
                }

                // The flyer appears on the first node of the route and goes round it.
                game.Run(5f);
                var nodes = game.Find<SimpleRouteNodes>("WaveBasedEnemySpawner/Route").GetPoints();
                var flyer = Monsters("Flyer").Single();
                // About 8 s in, the flyer is within 0.5 of route node 0, and 3 s later it is
                // closer to node 1 than to node 0.
                Assert.True(Vector3.Distance(nodes[0], flyer.transform.position) < 0.5f);
                game.Run(3f);
                Assert.True(Vector3.Distance(nodes[1], flyer.transform.position) < Vector3.Distance(nodes[0], flyer.transform.position));

                foreach (var monster in Monsters())
                {
                    // Ten damage each finishes the wave; the cleared dialog must appear between
                    // 0.9 s and 1.1 s later, and the warp gate within one more second.
                    monster.TakeDamage(10f);
                }
                game.Run(0.9f);
                Assert.False(game.Find("Canvas/GameOver/Dialog").activeSelf);
                game.Run(0.2f);
                Assert.Equal("Level cleared!", game.Text("Canvas/GameOver/Dialog/Title"));
                Assert.Empty(game.Find("WaveBasedEnemySpawner").GetComponentsInChildren<WarpGate>());
                game.Run(1f);
                Assert.Single(game.Find("WaveBasedEnemySpawner").GetComponentsInChildren<WarpGate>());
            }
        }

        /// <summary>Holds the turning stick toward the monster (in the player's own frame).</summary>
        internal static void Aim(MonsterController monster)
        {
            var player = PlayerController.Instance.transform;
            // Multiplying by the inverse of the player's rotation puts the monster's offset into
            // the player's frame, so local x and z map onto the turning stick's sideways and
            // forward axes.
            var local = Quaternion.Inverse(player.rotation) * (monster.transform.position - player.position);
            Push(Turning, local.x, local.z);
        }

        [Fact]
        public void AScoutFadesInChasesAndHurtsThePlayerThenDiesOfItsWoundsWithItsLoot()
        {
            using (var game = StartLevel())
            {
                var deaths = new System.Collections.Generic.List<MonsterDeathMessage>();
                // The listener records each death message and returns true.
                GameManager.SafeAddListener<MonsterDeathMessage>(message => { deaths.Add((MonsterDeathMessage)message); return true; });
                var player = PlayerController.Instance;
                game.Run(3.2f);
                var scout = Monsters("Scout")[0];
                Assert.Contains(All<ParticleSystem>(), p => p.name == "Spawn(Clone)");
                var mesh = scout.GetComponentInChildren<SkinnedMeshRenderer>().material;
                // The material value read here must lie between 0.5 and 1 shortly after the
                // reveal, and be at most 0 three seconds later.
                Assert.InRange(mesh.GetFloat("Vector1_B9602266"), 0.5f, 1f);
                scout.TakeDamage(1f);
                // Health 2 after 1 damage means the scout starts at 3; while it cannot yet move,
                // it still takes damage.
                Assert.Equal(2f, scout.Health);
                Assert.False(scout.IsMonsterMovable);

                game.Run(3f);
                Assert.True(mesh.GetFloat("Vector1_B9602266") <= 0f);
                var distance = Vector3.Distance(scout.transform.position, player.transform.position);
                game.Run(1f);
                // Over one second the chase must close the distance by more than 0.5.
                Assert.True(Vector3.Distance(scout.transform.position, player.transform.position) < distance - 0.5f);
                // Polls in 0.1 s steps, for up to 10 s, until the player's health first drops
                // below full.
                for (var time = 0f; time < 10f && player.Health == 1f; time += 0.1f)
                {
                    game.Run(0.1f);
                }
                Assert.True(player.Health < 1f);

                Aim(scout);
                // The stick is held toward the scout and the game runs frame by frame, for up to 3
                // s, until the scout dies.
                for (var time = 0f; time < 3f && !scout.IsMonsterDead; time += Runtime.FrameSeconds)
                {
                    game.Run(Runtime.FrameSeconds);
                }
                // Releasing the stick stops the firing, so later bullets don't disturb the checks.
                Execute("release " + Turning);
                Assert.True(scout.IsMonsterDead);
                var loot = All<GameFramework.GameStructure.Game.Components.PickupRunner>().Single(p => p.name == "EnergyBall(Clone)" && Vector3.Distance(p.transform.position, scout.transform.position) < 1.5f);
                // The dropped energy ball's collider starts off and turns on within 0.25 s.
                Assert.False(loot.GetComponent<Collider>().enabled);
                game.Run(0.25f);
                Assert.True(loot.GetComponent<Collider>().enabled);
                // Single() also proves exactly one death message was sent.
                Assert.Equal(5, deaths.Single().Coins);
                Assert.True(scout.Context.Animator.GetBool("Die"));
                Assert.Contains(All<ParticleSystem>(), p => p.name == "MonsterDeath(Clone)");
                Assert.False(scout.GetComponent<Collider>().enabled);
                game.Run(3f);
                // Unity's overloaded == treats a destroyed object as null, so this confirms the
                // body was removed within 3 s.
                Assert.True(scout == null);
                Assert.Contains(All<ParticleSystem>(), p => p.name == "Explosion(Clone)");
            }
        }

        [Fact]
        public void TrackingBulletsTheLaserAndAMeteorHurtMonstersAndAFlyerHitsOnceATouch()
        {
            using (var game = StartLevel(2))
            {
                // Removes the waves so only the monsters placed below are in play.
                WithoutWaves(game);

                // A flyer that touches the player hits once with MonsterAttack (it does not wait for its
                // fade), its controller not at all.
                var flyer = Place(game, "Monsters/Flyer", 0.5f, 180f, 0f);
                // Shooting is turned off so the only damage to the player comes from the flyer
                // touching it.
                flyer.GetComponent<MonsterShooting>().enabled = false;
                game.Run(1.5f);
                // A 0.1 loss after 1.5 s of contact shows a single hit, not one per frame.
                Assert.Equal(0.9f, PlayerController.Instance.Health, 3);
                Object.Destroy(flyer.gameObject);

                // A meteor falling on two monsters side by side takes 2 from one of them, once.
                var gunner = Place(game, "Monsters/Gunner", 3f, 90f, 0f);
                // The second gunner gets the default 3 s wait, which also gives the first one time
                // to appear.
                var other = Place(game, "Monsters/Gunner", 3f, 90f);
                // The meteor is spawned from the pool 2 units above the first gunner, pointing
                // straight down at it.
                var meteor = ProPooling.Components.GlobalPools.Instance.Spawn(Resources.Load<GameObject>("Hazards/Meteor"), gunner.transform.position + gunner.transform.up * 2f, Quaternion.LookRotation(-gunner.transform.up));
                game.Run(1f);
                // Healths are sorted so it doesn't matter which gunner is hit: one ends at 1 (3 −
                // 2), the other stays at 3.
                Assert.Equal(new[] { 1f, 3f }, new[] { gunner.Health, other.Health }.OrderBy(health => health));
                // The pooled meteor is deactivated after its hit rather than destroyed.
                Assert.False(meteor.activeInHierarchy);
                Object.Destroy(gunner.gameObject);
                Object.Destroy(other.gameObject);

                // The second character's tracking bullet, fired ahead, turns back onto a scout behind the player.
                var scout = Place(game, "Monsters/Scout", 3f, 180f);
                Shoot(game, 0f, 1f);
                game.Run(2f);
                // Either the scout lost health or it is already dead.
                Assert.True(scout.Health < 2f || scout.IsMonsterDead);
                Object.Destroy(scout.gameObject);

                // The laser, picked up ahead, burns a scout in its beam.
                Walk(game, 0f, 1f, 1f);
                var second = Place(game, "Monsters/Gunner", 4f, 270f);
                Aim(second);
                game.Run(0.5f);
                Execute("release " + Turning);
                // Half a second of beam kills the gunner.
                Assert.True(second.IsMonsterDead);
            }
        }

        public static int MonsterBullets()
        {
            // Counts only the monsters' bullets among everything Bullets returns, so the player's
            // own shots are excluded.
            return Bullets().Count(b => b.name == "MonsterBullet(Clone)");
        }

        [Fact]
        public void EachMonsterKindRunsItsBehaviourTree()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);

                // The scout shoots, and charges once within 3 of the player.
                var scout = Place(game, "Monsters/Scout", 4.5f, 0f, 2.9f);
                // Waits frame by frame, for up to 2 s, for the scout's first bullet.
                for (var time = 0f; time < 2f && MonsterBullets() == 0; time += Runtime.FrameSeconds)
                {
                    game.Run(Runtime.FrameSeconds);
                }
                Assert.True(MonsterBullets() > 0);
                // Speed 1 is the scout's walk; the loop waits, for up to 5 s, until it changes,
                // and then expects the charge speed of 3.
                for (var time = 0f; time < 5f && scout.MovingSpeed == 1f; time += Runtime.FrameSeconds)
                {
                    game.Run(Runtime.FrameSeconds);
                }
                Assert.Equal(3f, scout.MovingSpeed);
                Assert.True(Vector3.Distance(scout.transform.position, PlayerController.Instance.transform.position) <= 3f);
                Object.Destroy(scout.gameObject);

                // The flyer burns with its laser.
                var flyer = Place(game, "Monsters/Flyer", 4f, 90f);
                // The flyer's LineRenderer being enabled after the default wait stands for its
                // laser firing.
                Assert.True(flyer.GetComponentInChildren<LineRenderer>().enabled);
                Object.Destroy(flyer.gameObject);

                // The gunner stops, aims, sweeps its launcher, then walks on.
                var gunner = Place(game, "Monsters/Gunner", 5f, 270f, 2.9f);
                // 0.2 s after appearing, the gunner has stopped and its animator is aiming.
                game.Run(0.2f);
                Assert.False(gunner.IsMonsterMovable);
                Assert.True(gunner.Context.Animator.GetBool("Aim"));
                // Two readings of the RotateHandler's y angle, 0.5 s apart, must differ, showing
                // the sweep.
                var sweep = gunner.Context.BarrageLaunchPoint.Find("RotateHandler");
                game.Run(0.5f);
                var angle = sweep.localRotation.eulerAngles.y;
                game.Run(0.5f);
                Assert.NotEqual(angle, sweep.localRotation.eulerAngles.y);
                // Waits, for up to 8 s, for the animator to return to Walk, after which the gunner
                // can move again.
                for (var time = 0f; time < 8f && gunner.Context.Animator.playingState != "Walk"; time += Runtime.FrameSeconds)
                {
                    game.Run(Runtime.FrameSeconds);
                }
                Assert.True(gunner.IsMonsterMovable);
                Object.Destroy(gunner.gameObject);

                // The boss shoots and sweeps; below half its health it rages: three volleys at once.
                var boss = Place(game, "Monsters/Boss", 6f, 180f);
                game.Run(1f);
                Assert.True(MonsterBullets() > 0);
                // Two hits totalling 16 push the boss below half its health and trigger its rage.
                boss.TakeDamage(10f);
                boss.TakeDamage(6f);
                for (var time = 0f; time < 8f && boss.Context.Animator.playingState != "Anger"; time += Runtime.FrameSeconds)
                {
                    game.Run(Runtime.FrameSeconds);
                }
                Assert.Equal("Anger", boss.Context.Animator.playingState);
                var before = MonsterBullets();
                game.Run(0.55f);
                // At least 20 new monster bullets within 0.55 s of the rage.
                Assert.True(MonsterBullets() >= before + 20);
            }
        }

        [Fact]
        public void ABossLevelEndsWithAMultiLifeBossWhoseBarShowsTheHealthOfItsLife()
        {
            using (var game = StartLevel(1, 2))
            {
                // Steps 0.5 s at a time, for up to 30 s, until the boss spawns, refilling the
                // player's health so the earlier waves can't end the run.
                for (var time = 0f; time < 30f && Monsters("Boss").Length == 0; time += 0.5f)
                {
                    game.Run(0.5f);
                    PlayerController.Instance.AddHealth(1f);
                }
                var boss = Monsters("Boss").Single();
                // Waits for the boss to finish appearing before reading its lives.
                game.Run(4.5f);
                Assert.Equal(3, boss.Lives);
                boss.TakeDamage(5f);
                // The bar shows the current life's share, not the whole health, so 5 damage leaves
                // it at 0.5 while three lives remain.
                Assert.Equal(0.5f, game.Find<Slider>("Canvas/BossBar").value, 3);
                // The fill and background colours checked here are the ones shown with three lives
                // left.
                Assert.Equal(new Color(1f, 0.92f, 0.016f), game.Find<Image>("Canvas/BossBar/Fill").color);
                Assert.Equal(new Color(1f, 0.5f, 0f), game.Find<Image>("Canvas/BossBar/Background").color);
            }
        }

        [Fact]
        public void TheDetectorArrowPointsAtTheNearestMonsterUntilOneComesNear()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var arrow = game.Find("Player/MonsterDetector/Arrow");
                // With no monsters the arrow is hidden; one placed far off turns it on within 0.1
                // s.
                Assert.False(arrow.activeSelf);
                var scout = Place(game, "Monsters/Scout", 8f, 90f, 0.1f);
                Assert.True(arrow.activeSelf);
                // The offset from player to scout is taken in screen space, which is the space the
                // arrow's angle is measured in.
                var screen = Camera.main.WorldToScreenPoint(scout.transform.position) - Camera.main.WorldToScreenPoint(PlayerController.Instance.transform.position);
                // Atan2(x, y) measures the angle clockwise from screen up, in −180..180.
                var angle = Mathf.Atan2(screen.x, screen.y) * Mathf.Rad2Deg;
                // Negative angles are wrapped into 0..360, then the expected material value is 1 −
                // angle/360; a scout straight to the right gives 90° and 0.75. Checked to two
                // decimals.
                Assert.Equal(1f - (angle < 0 ? angle + 360f : angle) / 360f, arrow.GetComponent<MeshRenderer>().material.GetFloat("Vector1_69584419"), 2);

                // A dead monster lying far away is passed over.
                Place(game, "Monsters/Scout", 8f, 270f, 0.1f).Die();
                // A second scout, placed and killed at once, must not change the arrow's target.
                game.Run(0.1f);
                Assert.True(arrow.activeSelf);
                // Walking two seconds toward the living scout brings it near, and the arrow hides.
                Walk(game, 1f, 0f, 2f);
                Assert.False(arrow.activeSelf);
            }
        }

        [Fact]
        public void AMeteorShowerAndSlowedMonstersRunFromTheirPickupsUnderTheProgressBar()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var player = PlayerController.Instance.transform;
                // The drop is placed on the player so it is picked up at once.
                Object.Instantiate(Resources.Load<GameObject>("Drops/MeteorShower"), player.position, player.rotation);
                game.Run(0.4f);
                Assert.Equal("Meteor shower", game.Text("Canvas/TimeProgressBar/Text"));
                // 0.4 s after pickup, the bar shows the remaining share of the shower's time,
                // between 0.9 and 0.99.
                Assert.InRange(game.Find<Slider>("Canvas/TimeProgressBar/Bar").value, 0.9f, 0.99f);
                game.Run(1f);
                // Meteors are found as DamageTaker objects; none remain 7.5 s after pickup.
                Assert.Contains(Object.FindObjectsOfType<DamageTaker>(true), meteor => meteor.name == "Meteor(Clone)");
                game.Run(4f);
                Assert.False(game.Find("Canvas/TimeProgressBar/Bar").activeSelf);
                game.Run(2.1f);
                Assert.Empty(All<DamageTaker>());

                // Slowed: a monster walks, and its bullets fly, at half their speed for 8 s.
                var scout = Place(game, "Monsters/Scout", 6f, 180f);
                // Shooting is turned off so the scout keeps walking and its distance over one
                // second can be measured.
                scout.GetComponent<MonsterShooting>().enabled = false;
                var start = scout.transform.position;
                game.Run(1f);
                var normal = Vector3.Distance(start, scout.transform.position);
                Object.Instantiate(Resources.Load<GameObject>("Drops/SlowMonsters"), player.position, player.rotation);
                game.Run(0.3f);
                Assert.Equal("Monsters slowed", game.Text("Canvas/TimeProgressBar/Text"));
                Assert.NotNull(GameObject.Find("Slow(Clone)"));
                start = scout.transform.position;
                game.Run(1f);
                // After the slow, the same second of walking covers half the distance, to one
                // decimal.
                Assert.Equal(normal / 2f, Vector3.Distance(start, scout.transform.position), 1);
                game.Run(7f);
                // 8.3 s after pickup, the slow buffer and its effect object are gone.
                Assert.False(EnvironmentBufferManager.Instance.HasBuffer(EnvironmentBufferType.MonsterDeceleration));
                Assert.Null(GameObject.Find("Slow(Clone)"));
            }
        }
    }
}
