/*
 * Runs monsters in a live level and checks the rules behind their work: wave timing and the level
 * win, one life lost at a time, warnings, loot against luck, knock-back on the player's relive,
 * each behaviour node's result, the boss bar and timed buffers. Levels come from
 * LevelTests.StartLevel, and the MonsterTests helpers WithoutWaves, Place, Monsters, KillAll and
 * All set up and query monsters. Loot, Node and TickFor are local helpers, and each test owns one
 * game, disposed at its end.
 */
using System.Linq;
using Assets.GaldaRix.Scripts.GameStructure.Game.GameActions;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Game.AI.Behaviors;
using GameFramework.GameStructure.Game.Components;
using GameFramework.GameStructure.Levels;
using GaldaRix.GameObjects.Components.Maps;
using GaldaRix.GameStructure.Characters.ObjectModel;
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
using static GaldaRix.Tests.MonsterTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// The rules under the monsters' jobs: wave timing and the win, lives and death, loot and luck,
    /// the knock-back on relive, each behaviour node's result, the boss bar's colours and the buffers.
    /// </summary>
    public class MonsterRuleTests
    {
        [Fact]
        public void WavesKeepToTheLevelsRunningTimeAndTheLastLevelIsWonWithoutAGate()
        {
            using (var game = StartLevel(1, 4))
            {
                game.Run(1f);
                // While paused the three seconds spawn nothing, and after resuming, 1.1 s brings
                // four scouts, so paused time does not count toward the waves.
                LevelManager.Instance.PauseLevel(false, 1f);
                game.Run(3f);
                Assert.Empty(Monsters());
                LevelManager.Instance.ResumeLevel();
                game.Run(1.1f);
                Assert.Equal(4, Monsters("Scout").Length);

                // Five scouts, as many as there are spawn points (four). The first wave dead is no win
                // while later waves are to come.
                for (var time = 0f; time < 5f; time += 0.5f)
                {
                    // Ten passes of KillAll; time only bounds the number of passes.
                    KillAll(game);
                }
                Assert.All(Monsters(), m => Assert.True(m.IsMonsterDead));
                game.Run(1f);
                // With later waves still due, the first wave's deaths do not open the game-over
                // dialog.
                Assert.False(game.Find("Canvas/GameOver/Dialog").activeSelf);

                // At most sixty passes, stopping as soon as the game-over dialog shows.
                for (var time = 0f; time < 30f && !game.Find("Canvas/GameOver/Dialog").activeSelf; time += 0.5f)
                {
                    KillAll(game);
                }
                Assert.Equal("Level cleared!", game.Text("Canvas/GameOver/Dialog/Title"));
                game.Run(2f);
                // After the win no WarpGate is left under the spawner.
                Assert.Empty(game.Find("WaveBasedEnemySpawner").GetComponentsInChildren<WarpGate>());
            }
        }

        [Fact]
        public void AFlyerOnARouteOfOneNodeStaysThereUprightOnThePlanet()
        {
            using (var game = StartLevel())
            {
                var route = game.Find("WaveBasedEnemySpawner/Route").transform;
                // Destroys every route child but the first, leaving a route of one node.
                for (var i = route.childCount - 1; i > 0; i--)
                {
                    Object.Destroy(route.GetChild(i).gameObject);
                }
                game.Run(8.5f);
                var flyer = Monsters("Flyer").Single();
                var node = route.GetChild(0).position;
                // After 8.5 s the single flyer sits within 0.1 of that node.
                Assert.True(Vector3.Distance(node, flyer.transform.position) < 0.1f);
                // A dot product above 0.999 means its up axis points along the direction from the
                // world origin to the node.
                Assert.True(Vector3.Dot(flyer.transform.up, node.normalized) > 0.999f);
            }
        }

        [Fact]
        public void AMonsterLosesALifeAtATimeAndDiesOnceAtTheLast()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var deaths = 0;
                GameManager.SafeAddListener<MonsterDeathMessage>(message => ++deaths > 0);
                // Right after placing, 5 damage leaves Health at 10, and the 2 s run follows
                // before further damage.
                var boss = Place(game, "Monsters/Boss", 5f, 0f, 1f);
                boss.TakeDamage(5f);
                Assert.Equal(10f, boss.Health);
                game.Run(2f);

                // 12 damage then costs exactly one life, and Health is back at 10, so the excess 2
                // is not carried over.
                boss.TakeDamage(12f);
                Assert.Equal(2, boss.Lives);
                Assert.Equal(10f, boss.Health);
                Assert.Equal(2f / 3f, boss.HealthPercentage, 3);
                // 10 more costs the next life and 9 leaves 1 on the last, so one life remains and
                // the final 1 point kills the boss.
                boss.TakeDamage(10f);
                boss.TakeDamage(9f);
                Assert.Equal(1, boss.Lives);
                Assert.False(boss.IsMonsterDead);
                boss.TakeDamage(1f);
                Assert.True(boss.IsMonsterDead);
                Assert.Equal(0, boss.Lives);
                // Damage after death raises no second MonsterDeathMessage; the listener counts
                // exactly one.
                boss.TakeDamage(1f);
                game.Run(0.1f);
                Assert.Equal(1, deaths);
            }
        }

        [Fact]
        public void AWarningShorterThanItsBlinkEndsWithTheMonsterUnlit()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var scout = Place(game, "Monsters/Scout", 5f, 180f);
                var ended = false;
                // A warning of 0.05 s, shorter than one blink.
                scout.GetComponent<MonsterEffectsManager>().OnWarning(0.05f, () => ended = true);
                var mesh = scout.GetComponentInChildren<SkinnedMeshRenderer>().material;
                // Right after the call the material float reads 0.5; 0.2 s later the warning has
                // ended, the callback has run and it reads 0.
                Assert.Equal(0.5f, mesh.GetFloat("Vector1_8B51E322"));
                game.Run(0.2f);
                Assert.True(ended);
                Assert.Equal(0f, mesh.GetFloat("Vector1_8B51E322"));
            }
        }

        /// <summary>Kills a scout with 20 energy-ball drops at the rate, and counts the pickups that fall.</summary>
        private static int Loot(TestGame game, float rate)
        {
            var scout = Place(game, "Monsters/Scout", 5f, 180f);
            // The scout's own drops are replaced by 20 identical EnergyBall entries, so the count
            // depends only on the rate.
            scout.Context.Drops.Clear();
            scout.Context.Drops.AddRange(Enumerable.Range(0, 20).Select(i => new MonsterCharacterContext.DropsEntry { Prefab = Resources.Load<GameObject>("Drops/EnergyBall"), Rate = rate }));
            // Counts pickups before and after the 10 damage, and returns the difference as the
            // number dropped.
            var before = All<PickupRunner>().Length;
            scout.TakeDamage(10f);
            return All<PickupRunner>().Length - before;
        }

        [Fact]
        public void LootDropsAtItsRatePlusThePlayersLuck()
        {
            // Seeding Random makes the number of drops at 0.9 repeatable between runs.
            Random.InitState(5);
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                // Without luck, 0.9 drops some but not all of the 20.
                Assert.InRange(Loot(game, 0.9f), 10, 19);
            }
            using (var game = new TestGame().Start())
            {
                game.Run(0.1f);
                var extension = GameManager.Instance.Characters.GetItem(1).GetExtension<CharacterExtension>();
                // Two upgrades give the first character 0.1 luck, which is added to each rate: 0.9
                // plus 0.1 reaches 1, so all 20 drop, and -0.1 plus 0.1 is 0, so none do.
                extension.Upgrade();
                extension.Upgrade();
                Assert.Equal(0.1f, extension.LuckyValue, 3);
                UnityEngine.SceneManagement.SceneManager.LoadScene("Level-1");
                game.RunUntilScene("Level-1");
                game.Run(0.1f);
                WithoutWaves(game);
                Assert.Equal(20, Loot(game, 0.9f));
                Assert.Equal(0, Loot(game, -0.1f));
            }
        }

        [Fact]
        public void OnReliveTheMonstersNearThePlayerAreKnockedBack()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var near = Place(game, "Monsters/Scout", 1.5f, 90f, 0f);
                var far = Place(game, "Monsters/Scout", 5f, 270f);
                // Shooting is off so that nothing but the relive moves or harms these scouts.
                near.GetComponent<MonsterShooting>().enabled = false;
                far.GetComponent<MonsterShooting>().enabled = false;
                // Takes 1 health from the player, then waits 2.9 s; the distances are taken there
                // and compared 0.6 s later.
                PlayerController.Instance.AddHealth(-1f);
                game.Run(2.9f);
                var player = PlayerController.Instance.transform.position;
                var nearBefore = Vector3.Distance(near.transform.position, player);
                var farBefore = Vector3.Distance(far.transform.position, player);
                game.Run(0.6f);
                // The near scout, 1.5 away, is pushed more than 1 farther out, while the far one,
                // 5 away, stays put to two decimals.
                Assert.True(Vector3.Distance(near.transform.position, player) > nearBefore + 1f);
                Assert.Equal(farBefore, Vector3.Distance(far.transform.position, player), 2);
            }
        }

        [Fact]
        public void AtThirtyFramesASecondAMonsterWalksAtItsSpeedAndIsKnockedBackAsFar()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var walker = Place(game, "Monsters/Scout", 7f, 180f);
                var near = Place(game, "Monsters/Scout", 1.5f, 90f, 0f);
                walker.GetComponent<MonsterShooting>().enabled = false;
                near.GetComponent<MonsterShooting>().enabled = false;
                var start = walker.transform.position;
                // Thirty frames of 1/30 s make one second, so the distance walked must equal
                // MovingSpeed, a speed per second, to one decimal.
                for (var i = 0; i < 30; i++)
                {
                    Runtime.Frame(1f / 30f);
                }
                Assert.Equal(walker.MovingSpeed, Vector3.Distance(start, walker.transform.position), 1);

                // Knocked back on relive out to 3 from the player, as at 60 frames a second.
                PlayerController.Instance.AddHealth(-1f);
                game.Run(2.9f);
                // Fifteen frames of 1/30 s make half a second, enough to carry the near scout past
                // 2.9 from the player.
                for (var i = 0; i < 15; i++)
                {
                    Runtime.Frame(1f / 30f);
                }
                Assert.True(Vector3.Distance(near.transform.position, PlayerController.Instance.transform.position) > 2.9f);
            }
        }

        /// <summary>The tree's nodes, built for the monster; the root comes first.</summary>
        private static IBehavior Node(MonsterController monster, string type, string data)
        {
            // A tree of one behaviour, whose class is found by namespace plus type and set up from
            // the JSON data; Initialize fills root through the ref.
            var tree = ScriptableObject.CreateInstance<BehaviorTree>();
            tree.Behaviors = new[] { new BehaviorTree.BehaviorData { ClassName = "GaldaRix.GameStructure.Monsters.Behaviors." + type, Data = data } };
            IBehavior root = null;
            tree.Initialize(ref root, monster.gameObject);
            return root;
        }

        private static BehaviorState TickFor(TestGame game, IBehavior node, float seconds)
        {
            // Ticks once, then keeps running one frame and ticking while the node reports Running
            // and the seconds last. It returns the last state, so 0 seconds means a single tick.
            var state = node.Tick();
            for (var time = 0f; time < seconds && state == BehaviorState.Running; time += Runtime.FrameSeconds)
            {
                game.Run(Runtime.FrameSeconds);
                state = node.Tick();
            }
            return state;
        }

        [Fact]
        public void EachBehaviourNodeGivesItsResult()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var monster = Place(game, "Monsters/Scout", 5f);
                monster.GetComponent<MonsterShooting>().enabled = false;
                // Launcher data shared by the shooting nodes below.
                const string shot = "\"LauncherData\":{\"Bullet\":\"Bullets/MonsterBullet\",\"BulletDamageAmount\":0.05,\"BulletMovingSpeed\":4,\"BulletInterval\":0.2,\"BulletLifeTime\":1,\"Trajectories\":1}";

                // Sets the monster unmovable in one tick; the two shooting nodes succeed in one
                // tick too.
                var movable = Node(monster, "MonsterSetMovableBehavior", "{\"MonsterMovable\":false}");
                Assert.Equal(BehaviorState.Success, movable.Tick());
                Assert.False(monster.IsMonsterMovable);
                Assert.Equal(BehaviorState.Success, Node(monster, "MonsterDefaultShootingBehavior", "{" + shot + "}").Tick());
                Assert.Equal(BehaviorState.Success, Node(monster, "MonsterLaserShootingBehavior", "{\"laserLauncher\":\"Launchers/MonsterLaser\"}").Tick());

                // The clip starts Roar and reports Running at once and after 0.4 s, then Success
                // after a further 0.6 s, past its 0.5 s.
                var clip = Node(monster, "MonsterPlayAnimatorClipBehavior", "{\"PlayMode\":0,\"stateOrClipName\":\"Roar\",\"duration\":0.5}");
                Assert.Equal(BehaviorState.Running, clip.Tick());
                Assert.True(monster.Context.Animator.GetBool("Roar"));
                game.Run(0.4f);
                Assert.Equal(BehaviorState.Running, clip.Tick());
                game.Run(0.6f);
                Assert.Equal(BehaviorState.Success, clip.Tick());

                // The sweep runs till its 90 degrees are swept at 50 a second, twice with a pause between.
                var sweep = Node(monster, "MonsterBarrageShootingBehavior", "{" + shot + ",\"launcherRotatingAngle\":90,\"reciprocatingTimes\":2,\"reciprocatingInterval\":0.5}");
                Assert.Equal(BehaviorState.Running, TickFor(game, sweep, 3.5f));
                Assert.Equal(BehaviorState.Success, TickFor(game, sweep, 1f));
                // The sweep leaves the monster movable again, though the earlier node had set it
                // unmovable.
                Assert.True(monster.IsMonsterMovable);

                // 0.2 s delay, 0.3 s rage and 0.2 s ending make 0.7 s: Running at 0.6 s in the
                // Anger state, and done within 0.2 s more.
                var raged = Node(monster, "MonsterRagedShootingBehavior", "{" + shot + ",\"delayShootingSeconds\":0.2,\"ragedDuration\":0.3,\"delayEndingSeconds\":0.2}");
                Assert.Equal(BehaviorState.Running, TickFor(game, raged, 0.6f));
                Assert.Equal("Anger", monster.Context.Animator.playingState);
                Assert.Equal(BehaviorState.Success, TickFor(game, raged, 0.2f));

                // The charge fails out of reach; within it, it runs for its time, then succeeds.
                var charge = Node(monster, "MonsterQuickenBehavior", "{\"SpeedUpDistance\":3,\"SpeedUpDuration\":0.5,\"NewSpeed\":4}");
                // At 5 from the player, past its reach of 3, the charge fails; placed 2 ahead of
                // the player it runs at speed 4, and after its 0.5 s it succeeds with speed back
                // to 1.
                Assert.Equal(BehaviorState.Failure, charge.Tick());
                monster.transform.position = PlayerController.Instance.transform.position + PlayerController.Instance.transform.forward * 2f;
                Assert.Equal(BehaviorState.Running, charge.Tick());
                Assert.Equal(4f, monster.MovingSpeed);
                Assert.Equal(BehaviorState.Success, TickFor(game, charge, 1f));
                Assert.Equal(1f, monster.MovingSpeed);

                var wounded = Node(monster, "MonsterHealthConditionBehavior", "{\"healthPercentLessThan\":0.9}");
                Assert.Equal(BehaviorState.Failure, wounded.Tick());
                // One point of damage brings health under 90%, so the condition turns to Success.
                monster.TakeDamage(1f);
                Assert.Equal(BehaviorState.Success, wounded.Tick());
                new GameActionMonsterDeceleration { MonsterSpeedAddPercent = -0.5f, Duration = 5f }.ExecuteAction();
                Assert.Equal(BehaviorState.Failure, wounded.Tick());

                // With the player not ready, every node that acts fails.
                LevelManager.Instance.PauseLevel(false, 1f);
                Assert.Equal(BehaviorState.Failure, movable.Tick());
                Assert.Equal(BehaviorState.Failure, Node(monster, "MonsterDefaultShootingBehavior", "{" + shot + "}").Tick());
                Assert.Equal(BehaviorState.Failure, TickFor(game, clip, 0f));
            }
        }

        [Fact]
        public void TheBossBarShowsEachLifeInItsColourOverTheNextAndHidesAtTheEnd()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var fill = game.Find<Image>("Canvas/BossBar/Fill");
                var background = game.Find<Image>("Canvas/BossBar/Background");
                var colors = game.Find<MonsterHealthBar>("Canvas/BossBar").Colors;
                var boss = Place(game, "Monsters/Boss", 6f);
                // With all lives left the fill shows colors[2] over colors[1]; after the next life
                // is lost, colors[1] over colors[0].
                boss.TakeDamage(1f);
                Assert.Equal(colors[2], fill.color);
                Assert.Equal(colors[1], background.color);
                boss.TakeDamage(10f);
                Assert.Equal(colors[1], fill.color);
                Assert.Equal(colors[0], background.color);
                // 12 costs the second life and 2 more leaves 8 of 10 on the last, so the slider
                // reads 0.8, in colors[0] over white.
                boss.TakeDamage(12f);
                boss.TakeDamage(2f);
                Assert.Equal(0.8f, game.Find<Slider>("Canvas/BossBar").value, 3);
                Assert.Equal(colors[0], fill.color);
                Assert.Equal(Color.white, background.color);
                // The final 10 empties the slider and makes the background fully transparent.
                boss.TakeDamage(10f);
                Assert.Equal(0f, game.Find<Slider>("Canvas/BossBar").value);
                Assert.Equal(0f, background.color.a);
            }
        }

        [Fact]
        public void ABufferStartsOnceRestartsItsTimeWhenTriggeredAgainAndEndsWithItsEffect()
        {
            using (var game = StartLevel())
            {
                WithoutWaves(game);
                var slow = new GameActionMonsterDeceleration { Prefab = Resources.Load<GameObject>("Effects/Slow"), MonsterSpeedAddPercent = -0.5f, Duration = 8f };
                // A zero duration adds no deceleration buffer at all.
                new GameActionMonsterDeceleration { MonsterSpeedAddPercent = -0.5f, Duration = 0f }.ExecuteAction();
                Assert.False(EnvironmentBufferManager.Instance.HasBuffer(EnvironmentBufferType.MonsterDeceleration));
                slow.ExecuteAction();
                game.Run(5f);
                // Triggering again after 5 s keeps a single Slow effect and restarts the 8 s from
                // there.
                slow.ExecuteAction();
                Assert.Single(All<ParticleSystem>(), p => p.name == "Slow(Clone)");

                // Monster bullets fly at half their speed meanwhile.
                var bullet = ProPooling.Components.GlobalPools.Instance.Spawn(Resources.Load<GameObject>("Bullets/MonsterBullet"), new Vector3(0f, 10.5f, -3f), Quaternion.LookRotation(Vector3.left)).GetComponent<DefaultBullet>();
                // The bullet is set up at speed 4, which would cover 2 in 0.5 s; at half speed it
                // covers 1.
                bullet.Initalize(bullet.transform.position, DamageTargetType.Player, 0.05f, 4f, 2f);
                var start = bullet.transform.position;
                game.Run(0.5f);
                Assert.Equal(1f, Vector3.Distance(start, bullet.transform.position), 1);

                // 7.5 s after the restart the buffer is still there, past the 8 s counted from the
                // first trigger; at 8.1 s it is gone.
                game.Run(7f);
                Assert.True(EnvironmentBufferManager.Instance.HasBuffer(EnvironmentBufferType.MonsterDeceleration));
                game.Run(0.6f);
                Assert.False(EnvironmentBufferManager.Instance.HasBuffer(EnvironmentBufferType.MonsterDeceleration));
                // One more tenth of a second lets the Slow particle effect be removed as well.
                game.Run(0.1f);
                Assert.DoesNotContain(All<ParticleSystem>(), p => p.name == "Slow(Clone)");
            }
        }
    }
}
