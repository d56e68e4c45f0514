/*
 * Registers the monster-side prefabs next to LevelPrefabs. It reuses LevelPrefabs' Effect, Bullet,
 * LaserLauncher, Pickup and Renderer builders, and its drop paths. Monster builds one common
 * shape; the four monsters differ in lives, health, speed, coins and drop table, and the flyer and
 * boss are adjusted afterwards. Two pickups act on the whole level, a meteor shower spawning
 * Hazards/Meteor and a slowdown of the monsters. Each is paired with a progress bar of the same
 * duration.
 */
using Assets.GaldaRix.Scripts.GameStructure.Game.GameActions;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Game.GameActions;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Monsters.Components;
using UnityEngine;
using UnityEngine.StandIn;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The monsters' prefabs (tagged Monster, each with its behaviour tree from src/Resources and its
    /// drops), their bullets and laser, the falling hazard, and the pickups that act on the whole
    /// level (a meteor shower, slowed monsters).
    /// </summary>
    internal static class MonsterPrefabs
    {
        public const string Scout = "Monsters/Scout";
        public const string Flyer = "Monsters/Flyer";
        public const string Gunner = "Monsters/Gunner";
        public const string Boss = "Monsters/Boss";
        public const string Meteor = "Hazards/Meteor";
        public const string MeteorShower = "Drops/MeteorShower";
        public const string SlowMonsters = "Drops/SlowMonsters";

        /// <summary>The boss bar's colours, by the lives left (one life: the first).</summary>
        public static readonly Color[] LifeColors = { Color.red, new Color(1f, 0.5f, 0f), new Color(1f, 0.92f, 0.016f) };

        public static void Register()
        {
            foreach (var name in new[] { "Spawn", "Explosion", "MonsterDeath", "Slow" })
            {
                Runtime.RegisterPrefab("Effects/" + name, () => LevelPrefabs.Effect(name));
            }
            Runtime.RegisterPrefab("Bullets/MonsterBullet", () =>
            {
                var bullet = LevelPrefabs.Bullet<DefaultBullet>("MonsterBullet");
                // Unlike the player's bullets, a monster bullet can be shot down.
                bullet.GetComponent<DefaultBullet>().CanBeDestroyedByBullet = true;
                return bullet;
            });
            // The same laser factory as the player's, with 0.02 damage instead of 1.5.
            Runtime.RegisterPrefab("Launchers/MonsterLaser", () => LevelPrefabs.LaserLauncher("MonsterLaser", 0.02f));
            Runtime.RegisterPrefab(Meteor, MeteorPrefab);
            // For 5 s, once a second, between 2 and 5 meteors spawn; the bar runs the same 5 s.
            Runtime.RegisterPrefab(MeteorShower, () => LevelPrefabs.Pickup("MeteorShower",
                new GameActionSpawnRandom { SpawnerData = new RandomSpawnerData { Prefab = Resources.Load<GameObject>(Meteor), SpawnDuration = 5f, SpawnInterval = 1f, SpawnMinCount = 2, SpawnMaxCount = 5 } },
                new GameActionShowTimeProgressBar { Duration = 5f, InfomationKey = "Progress.MeteorShower" }));
            // An add-percent of -0.5 halves monster speed for 8 s, with a bar of the same length.
            Runtime.RegisterPrefab(SlowMonsters, () => LevelPrefabs.Pickup("SlowMonsters",
                new GameActionMonsterDeceleration { Prefab = Resources.Load<GameObject>("Effects/Slow"), MonsterSpeedAddPercent = -0.5f, Duration = 8f },
                new GameActionShowTimeProgressBar { Duration = 8f, InfomationKey = "Progress.SlowMonsters" }));

            // The arguments are lives, health, speed, coins and then drops, so a Scout has 1 life,
            // 2 health, speed 1, 5 coins and a score of 50. It always drops an energy ball, with a
            // 0.3 rate for a rage ball.
            Runtime.RegisterPrefab(Scout, () => Monster("Scout", 1, 2f, 1f, 5, (LevelPrefabs.EnergyBall, 1f), (LevelPrefabs.RageBall, 0.3f), (MeteorShower, 0.05f), (SlowMonsters, 0.05f)));
            Runtime.RegisterPrefab(Flyer, () =>
            {
                // A flyer hurts on contact through MonsterAttack alone, once each time it touches.
                var flyer = Monster("Flyer", 1, 2f, 1.5f, 5, (LevelPrefabs.EnergyBall, 0.9f), (LevelPrefabs.LaserPickup, 0.2f));
                flyer.GetComponent<MonsterController>().DamageAmount = 0f;
                flyer.AddComponent<MonsterAttack>().DamageAmount = 0.1f;
                return flyer;
            });
            Runtime.RegisterPrefab(Gunner, () => Monster("Gunner", 1, 3f, 0.8f, 10, (LevelPrefabs.EnergyBall, 1f), (LevelPrefabs.RageBall, 0.5f), (SlowMonsters, 0.2f)));
            Runtime.RegisterPrefab(Boss, () =>
            {
                // The energy ball is listed twice at rate 1, so the boss drops two; 50 coins give
                // a score of 500.
                var boss = Monster("Boss", 3, 10f, 0.6f, 50, (LevelPrefabs.EnergyBall, 1f), (LevelPrefabs.EnergyBall, 1f), (LevelPrefabs.RageBall, 1f), (MeteorShower, 0.5f));
                var context = boss.GetComponent<MonsterCharacterContext>();
                context.RagedLaunchPoints = new Transform[3];
                for (var i = 0; i < 3; i++)
                {
                    context.RagedLaunchPoints[i] = Create("RagedLaunchPoint" + i, boss.transform).transform;
                    // The three points sit 120 degrees apart about the vertical: the first at (0,
                    // 0.8, 0.9), the others turned by 120 and 240 degrees, all 0.9 out from the
                    // centre.
                    context.RagedLaunchPoints[i].localPosition = Quaternion.Euler(0f, i * 120f, 0f) * new Vector3(0f, 0.8f, 0.9f);
                }
                // The launch points are children, so the 1.5 scale moves them out with the body.
                boss.transform.localScale = new Vector3(1.5f, 1.5f, 1.5f);
                return boss;
            });
        }

        /// <summary>
        /// A monster: its controller (with the shooting, effects and rigidbody it requires), context,
        /// animator, a trigger box tagged Monster, a dissolving mesh, a launch point, the spawn and
        /// explosion effects, and its drops with their rates.
        /// </summary>
        private static GameObject Monster(string name, int lives, float health, float speed, int coins, params (string Prefab, float Rate)[] drops)
        {
            var monster = Create(name);
            monster.tag = "Monster";
            var context = monster.AddComponent<MonsterCharacterContext>();
            context.Animator = monster.AddComponent<Animator>();
            // Adding the controller also brings the MonsterShooting it requires, which the next
            // line needs.
            var controller = monster.AddComponent<MonsterController>();
            controller.DamageAmount = 0.1f;
            // The tree is loaded by the monster's name, for example "BehaviorTrees/Scout".
            monster.GetComponent<MonsterShooting>().behaviorTree = Resources.Load<BehaviorTree>("BehaviorTrees/" + name);
            var collider = monster.AddComponent<BoxCollider>();
            collider.isTrigger = true;
            collider.center = new Vector3(0f, 0.5f, 0f);
            // The mesh's material gets three shader floats, all starting at 0.
            LevelPrefabs.Renderer<SkinnedMeshRenderer>("Mesh", monster.transform, "Vector1_B9602266", "Vector1_AF44520E", "Vector1_8B51E322");
            context.DefaultLaunchPoint = Create("LaunchPoint", monster.transform).transform;
            context.DefaultLaunchPoint.localPosition = new Vector3(0f, 0.5f, 0.6f);
            context.ModelRadius = 0.5f;
            context.Lives = lives;
            context.Health = health;
            context.MovingSpeed = speed;
            context.Coins = coins;
            // Score is always ten times the coins.
            context.Score = coins * 10;
            context.DeathEffect = Resources.Load<GameObject>("Effects/MonsterDeath");
            context.DeathAudioClip = Resources.Load<AudioClip>("Audio/MonsterDeath");
            foreach (var drop in drops)
            {
                // Each drop prefab is loaded from its path when the monster is built, keeping the
                // rate given.
                context.Drops.Add(new MonsterCharacterContext.DropsEntry { Prefab = Resources.Load<GameObject>(drop.Prefab), Rate = drop.Rate });
            }
            var effects = monster.AddComponent<SpawnEffects>();
            effects.startEffect = Resources.Load<GameObject>("Effects/Spawn");
            effects.destroyEffect = Resources.Load<GameObject>("Effects/Explosion");
            return monster;
        }

        /// <summary>A meteor: falls along its forward and hurts the player or a monster that it hits.</summary>
        private static GameObject MeteorPrefab()
        {
            var meteor = Add<DamageTaker>("Meteor");
            meteor.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.6f, 0.6f, 0.6f);
            // The meteor falls along its forward axis at 3 units a second.
            meteor.MovingSpeed = new Vector3(0f, 0f, 3f);
            meteor.DelaySecondsToDestory = 2f;
            meteor.EnableDamageToPlayer = true;
            // A hit deals 0.2 to the player and 2 to a monster.
            meteor.DamageToPlayerValue = 0.2f;
            meteor.DamageToMonsterValue = 2f;
            meteor.ShakeCameraOnCollision = true;
            meteor.HitParticleSystem = Resources.Load<GameObject>("Effects/Explosion");
            meteor.gameObject.AddComponent<SpawnEffects>().startEffect = Resources.Load<GameObject>("Effects/Spawn");
            return meteor.gameObject;
        }
    }
}
