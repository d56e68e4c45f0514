/*
 * Registers factories with Runtime.RegisterPrefab under resource paths, so a Resources.Load of
 * that path yields an object built here. Factories build through SceneBuilder's Add and Create and
 * refer to one another by path: bullets load the Hit effect, launchers name their bullet, and the
 * character loads the raged launcher and its effects. Launcher settings are written onto the
 * component as JSON through JsonUtility.FromJsonOverwrite. MonsterPrefabs reuses Pickup, Effect,
 * Bullet, LaserLauncher and Renderer, and refers to the drop paths kept public here.
 */
using System;
using GameFramework.Display.Placement.Components;
using GameFramework.GameObjects.Components;
using GameFrameworkTutorials.Animation.ValueChanges.Scripts;
using GameFramework.GameStructure.Game.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Players.Components;
using GaldaRix.GameStructure.Players.GameActions;
using UnityEngine;
using UnityEngine.StandIn;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The prefabs of the level scenes: each character's in-game model, the launchers, bullets and
    /// turret, the effects, and the balls and launcher that drop or lie on the planet.
    /// </summary>
    internal static class LevelPrefabs
    {
        public const string EnergyBall = "Drops/EnergyBall";
        public const string RageBall = "Drops/RageBall";
        public const string LaserPickup = "Drops/LaserPickup";
        public const string Turret = "Turrets/Turret";

        /// <summary>Shader floats of the player's model (hurt flash) and of its 3-D health bar.</summary>
        public const string HurtVector = "Vector1_72D9AEE4";
        public const string HealthBarVector = "Vector1_4C68E8DA";

        /// <summary>The layer of the player's model, which sound track zones hear.</summary>
        public const int PlayerLayer = 8;

        public static void Register()
        {
            foreach (var name in new[] { "Hit", "Death", "Relive", "Rage", "Rebound" })
            {
                // Each foreach iteration has its own name variable, so each registered lambda
                // builds its own effect.
                Runtime.RegisterPrefab("Effects/" + name, () => Effect(name));
            }
            Runtime.RegisterPrefab("Bullets/DefaultBullet", () => Bullet<DefaultBullet>("DefaultBullet"));
            Runtime.RegisterPrefab("Bullets/TrackingBullet", () => Bullet<TrackingBullet>("TrackingBullet"));

            // Levels of a launcher: the energy that reaches each, and its bullets.
            const string levels = "\"LauncherLevels\":[" +
                "{\"RequiredEnergyValue\":0,\"BulletDamageAmount\":1,\"BulletMovingSpeed\":8,\"BulletInterval\":0.2,\"BulletLifeTime\":1,\"Trajectories\":1}," +
                "{\"RequiredEnergyValue\":3,\"BulletDamageAmount\":1,\"BulletMovingSpeed\":8,\"BulletInterval\":0.2,\"BulletLifeTime\":1,\"ScatteringAngle\":20,\"Trajectories\":2}," +
                "{\"RequiredEnergyValue\":8,\"BulletDamageAmount\":1.5,\"BulletMovingSpeed\":9,\"BulletInterval\":0.15,\"BulletLifeTime\":1,\"ScatteringAngle\":40,\"Trajectories\":3}," +
                "{\"RequiredEnergyValue\":15,\"BulletDamageAmount\":2,\"BulletMovingSpeed\":10,\"BulletInterval\":0.15,\"BulletLifeTime\":1,\"ScatteringAngle\":60,\"Trajectories\":5}]";
            // The levels fragment is shared by the default, tracking and auto-fire launchers. For
            // example, at 8 energy the third level applies: 3 trajectories across 40 degrees,
            // damage 1.5, a shot every 0.15 s. It is spliced into Launcher's JSON as-is, so it
            // must start with a key and carry no outer braces.
            Runtime.RegisterPrefab("Launchers/DefaultLauncher", () => Launcher<DefaultBulletLauncher>("DefaultLauncher", "Blaster", "launcher", "Bullets/DefaultBullet", levels));
            Runtime.RegisterPrefab("Launchers/TrackingLauncher", () => Launcher<DefaultBulletLauncher>("TrackingLauncher", "Seeker", "tracking", "Bullets/TrackingBullet", levels));
            Runtime.RegisterPrefab("Launchers/AutoFireLauncher", () => Launcher<AutoFireBulletLauncher>("AutoFireLauncher", "Repeater", "autofire", "Bullets/DefaultBullet", levels));
            // The raged launcher has a single level with no required energy and 12 trajectories
            // across a full 360 degrees.
            Runtime.RegisterPrefab("Launchers/RagedLauncher", () => Launcher<DefaultBulletLauncher>("RagedLauncher", "Fury", "raged", "Bullets/DefaultBullet",
                "\"LauncherLevels\":[{\"BulletDamageAmount\":2,\"BulletMovingSpeed\":8,\"BulletInterval\":0.25,\"BulletLifeTime\":1,\"ScatteringAngle\":360,\"Trajectories\":12}]"));
            // The player's laser deals 1.5 damage; the monster laser built from the same factory
            // deals 0.02.
            Runtime.RegisterPrefab("Launchers/LaserLauncher", () => LaserLauncher("LaserLauncher", 1.5f));
            Runtime.RegisterPrefab(Turret, TurretPrefab);

            for (var number = 1; number <= 3; number++)
            {
                var name = "Character" + number;
                // The name is declared inside the loop, so each closure captures its own:
                // Character1 to Character3 register as "Characters/Character1InGame" and so on.
                Runtime.RegisterPrefab(string.Format("Characters/{0}InGame", name), () => CharacterInGame(name));
            }

            // One energy per energy ball; a rage ball adds 0.25 rage.
            Runtime.RegisterPrefab(EnergyBall, () => Pickup("EnergyBall", new GameActionPlayerLauncherEnergize { EnergyValue = 1 }));
            Runtime.RegisterPrefab(RageBall, () => Pickup("RageBall", new GameActionPlayerIncreaseRageValue { RageValue = 0.25f }));
            // The laser is picked up with 20 energy, and at one energy a shot that makes 20 shots.
            Runtime.RegisterPrefab(LaserPickup, () => Pickup("LaserPickup", new GameActionPlayerPickupLauncher { Launcher = Resources.Load<DefaultBulletLauncher>("Launchers/LaserLauncher"), InitEnergyValue = 20 }));
        }

        /// <summary>
        /// A pickup: a trigger box on the ground that runs the actions when the player walks in; it can
        /// be taken 0.2 s after it appears.
        /// </summary>
        public static GameObject Pickup(string name, params GameAction[] actions)
        {
            var runner = Add<PickupRunner>(name);
            var collider = runner.gameObject.AddComponent<BoxCollider>();
            // A trigger, so the player walks through it rather than being stopped.
            collider.isTrigger = true;
            runner.gameObject.AddComponent<DelayEnableColliders>();
            // The 0.5 cube is lifted by 0.25, so it spans from 0 to 0.5 in height and sits on the
            // object's origin, on the ground.
            collider.center = new Vector3(0f, 0.25f, 0f);
            collider.size = new Vector3(0.5f, 0.5f, 0.5f);
            foreach (var action in actions)
            {
                runner.AddAction(action);
            }
            return runner.gameObject;
        }

        /// <summary>A renderer with a material that has the given shader floats (at 0).</summary>
        public static T Renderer<T>(string name, Transform parent, params string[] floats) where T : Renderer
        {
            var renderer = Add<T>(name, parent);
            // The shader is found as "Shader Graphs/" plus the name, for example "Shader
            // Graphs/Mesh", and every call builds a new material of the same name.
            renderer.sharedMaterial = new Material(Shader.Find("Shader Graphs/" + name)) { name = name };
            foreach (var property in floats)
            {
                renderer.sharedMaterial.SetFloat(property, 0f);
            }
            return renderer;
        }

        public static GameObject Effect(string name)
        {
            var system = Add<ParticleSystem>(name);
            var main = system.main;
            // Emission lasts 0.5 s and each particle lives 0.5 s.
            main.duration = 0.5f;
            main.startLifetimeMultiplier = 0.5f;
            return system.gameObject;
        }

        public static GameObject Bullet<T>(string name) where T : DefaultBullet
        {
            var bullet = Add<T>(name);
            // A 0.2 cube is what the bullet collides with.
            bullet.gameObject.AddComponent<BoxCollider>().size = new Vector3(0.2f, 0.2f, 0.2f);
            bullet.HitParticleSystem = Resources.Load<GameObject>("Effects/Hit");
            return bullet.gameObject;
        }

        private static GameObject Launcher<T>(string name, string displayName, string spriteId, string bullet, string levels) where T : DefaultBulletLauncher
        {
            var launcher = Add<T>(name);
            // Doubled braces are literal, so for the default launcher the JSON reads
            // {"_localisableName":{"_data":"Blaster"},"LauncherSpriteId":"launcher","DefaultBullet":"Bullets/DefaultBullet","DefaultFireAudioEffect":"Audio/Fire","LauncherLevels":[...]}.
            // Values are inserted unescaped, so none may contain a quote.
            JsonUtility.FromJsonOverwrite(string.Format("{{\"_localisableName\":{{\"_data\":\"{0}\"}},\"LauncherSpriteId\":\"{1}\",\"DefaultBullet\":\"{2}\",\"DefaultFireAudioEffect\":\"Audio/Fire\",{3}}}", displayName, spriteId, bullet, levels), launcher);
            return launcher.gameObject;
        }

        /// <summary>A laser: as a spare launcher, it spends one energy a shot.</summary>
        public static GameObject LaserLauncher(string name, float damage)
        {
            // Invariant formatting writes 1.5 as "1.5" in every culture, keeping the JSON valid;
            // only the damage is set in the single level.
            var laser = Launcher<LaserBulletLauncher>(name, "Laser", "laser", "Bullets/DefaultBullet", FormattableString.Invariant($"\"LauncherLevels\":[{{\"BulletDamageAmount\":{damage}}}]"));
            // The line renderer and the light are added switched off.
            laser.AddComponent<LineRenderer>().enabled = false;
            laser.AddComponent<Light>().enabled = false;
            laser.AddComponent<AudioSource>();
            laser.AddComponent<ParticleSystem>();
            var launcher = laser.GetComponent<LaserBulletLauncher>();
            launcher.HitParticleSystem = Resources.Load<GameObject>("Effects/Hit");
            launcher.DecreaseEnergySpeed = 1f;
            return laser;
        }

        /// <summary>The turret: two launchers that fire at the monsters for a while, then it folds away.</summary>
        private static GameObject TurretPrefab()
        {
            var turret = Add<BatteryBulletLauncher>("Turret");
            turret.gameObject.AddComponent<Animator>();
            turret.gameObject.AddComponent<ShaderTargeter>();
            Renderer<MeshRenderer>("Mesh", turret.transform, "Vector1_B9602266", "Vector1_AF44520E");
            // The turret spends 0.5 s preparing; after 8 s comes a 0.5 s fold.
            turret.PrepareAnimationSeconds = 0.5f;
            turret.DelayDestroy = 8f;
            turret.DestroyAnimationSeconds = 0.5f;
            turret.RotateWithCharacter = true;
            // The two mount points mirror each other at x = -0.3 and 0.3, 0.8 up and 0.2 forward,
            // and each carries the default launcher.
            turret.LauncherMountPoints = new LauncherMountPoint[2];
            for (var i = 0; i < 2; i++)
            {
                var point = Create(i == 0 ? "MountLeft" : "MountRight", turret.transform).transform;
                point.localPosition = new Vector3(i == 0 ? -0.3f : 0.3f, 0.8f, 0.2f);
                turret.LauncherMountPoints[i] = new LauncherMountPoint { Point = point, Launcher = Resources.Load<DefaultBulletLauncher>("Launchers/DefaultLauncher") };
            }
            return turret.gameObject;
        }

        /// <summary>
        /// A character in a level (and in the Characters scene): its context (launch point, raged
        /// launcher, rage, effects), an animator (its animation events change the score), a skinned
        /// mesh that flashes when hurt, and a body collider; it is tagged Player, on the player's
        /// layer, and a drag spins it.
        /// </summary>
        private static GameObject CharacterInGame(string name)
        {
            var context = Add<PlayerCharacterContext>(name);
            context.Animator = context.gameObject.AddComponent<Animator>();
            context.ModelRadius = 0.5f;
            context.MovingSpeed = 2f;
            context.RageIncreaseSpeed = 1f;
            context.RageDecreaseSpeed = 4f;
            // Raged state lasts 5 s; rage falls at 4 and rises at 1, in the context's own units.
            context.RagedDuration = 5f;
            context.DefaultLaunchPoint = Create("DefaultLaunchPoint", context.transform).transform;
            // Bullets leave 0.5 up and 0.4 forward of the character's origin.
            context.DefaultLaunchPoint.localPosition = new Vector3(0f, 0.5f, 0.4f);
            context.RagedLauncher = Resources.Load<DefaultBulletLauncher>("Launchers/RagedLauncher");
            context.RagedEffect = Resources.Load<GameObject>("Effects/Rage");
            context.ReliveEffect = Resources.Load<GameObject>("Effects/Relive");
            context.DeathEffect = Resources.Load<GameObject>("Effects/Death");
            context.DeathAudioClip = Resources.Load<AudioClip>("Audio/PlayerDeath");
            // The mesh's material carries HurtVector at 0, so the flash starts off.
            Renderer<SkinnedMeshRenderer>("Mesh", context.transform, HurtVector);
            context.tag = "Player";
            // The tag and layer are what other code matches the player by; layer 8 is PlayerLayer.
            context.gameObject.layer = PlayerLayer;
            // A drag spins the model, starting from a yaw of 135 degrees.
            context.gameObject.AddComponent<MouseRotation>().StartYAngle = 135f;
            context.gameObject.AddComponent<AnimationValueChanges>();
            var collider = context.gameObject.AddComponent<BoxCollider>();
            // The box is lifted by 0.75 so its 1.5 height spans from the feet at 0 to 1.5.
            collider.center = new Vector3(0f, 0.75f, 0f);
            collider.size = new Vector3(0.6f, 1.5f, 0.6f);
            return context.gameObject;
        }
    }
}
