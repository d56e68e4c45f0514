using System.Collections.Generic;
using System.Linq;
using BeautifulTransitions.Scripts.Shake.Components;
using GameFramework.Audio.Components;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure.GameItems.ObjectModel;
using GameFramework.GameStructure.Game.Components;
using GameFramework.GameStructure.Levels;
using GameFramework.GameStructure.Levels.Components;
using GameFramework.GameStructure.Levels.GameActions;
using GameFramework.GameStructure.Levels.ObjectModel;
using GameFramework.GameStructure.Players.Components;
using GameFramework.UI.Dialogs.Components;
using GameFramework.UI.Joysticks.Components;
using GameFramework.UI.Other.Components;
using GaldaRix.GameObjects.Components;
using GaldaRix.GameObjects.Components.Cameras;
using GaldaRix.GameObjects.Components.Maps;
using GaldaRix.GameObjects.Components.Maps.Spawner;
using GaldaRix.GameObjects.Components.Maps.Tools;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Game.GameActions;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using GaldaRix.GameStructure.Players.Components.UI;
using GaldaRix.GameStructure.Players.GameActions;
using GaldaRix.UI.Buttons.Components;
using GaldaRix.UI.Dialogs.Components;
using GaldaRix.UI.Other.Components;
using ProPooling.Components;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using UnityEngine.Video;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The level scenes "Level-1" to "Level-4", one builder for all: the GameManager object, the level
    /// manager, the level's music, the planet with a building (its lights flip from the HUD's animator
    /// tester), a beacon, a movie billboard and the building's sound track zones, the player (its model is the selected character's in-game prefab) with the
    /// monster detector, the pools, drops and buffers, the waves, the hazards' spawner, the follow
    /// camera, the two joysticks, the HUD, the boss bar, the progress bar, the end dialog, the pause
    /// window, the settings dialog, a post-processing volume, and pickups lying on the planet round
    /// the player.
    /// </summary>
    internal static class LevelSceneBuilder
    {
        public const string Name = "Level-{0}";

        public const int Levels = 4;

        /// <summary>The planet's radius; the player starts on top, at (0, Radius, 0).</summary>
        public const float Radius = 10f;

        public static void Build(HostOptions options, int number)
        {
            GameManagerObject();
            Add<LevelManager>("LevelManager").gameObject.AddComponent<PlayerDecreaseLives>();
            Add<BackgroundMusicManager>("BackgroundMusic").BackgroundMusic = Resources.Load<AudioClip>("Audio/Level" + number);
            Add<SphereMapMaker>("SphereMapMaker");

            var planet = Add<FauxGravityAttractor>("Planet");
            planet.Radius = Radius;
            var building = Create("Building", planet.transform);
            building.tag = "Building";
            var wall = building.AddComponent<BoxCollider>();
            wall.center = new Vector3(0f, 1f, 0f);
            wall.size = new Vector3(4f, 2f, 1f);
            OnPlanet(building.transform, 0f, 5f);
            var lights = building.AddComponent<Animator>();
            OnPlanet(Add<LookAtPlayer>("Beacon", planet.transform).transform, 30f, 6f);
            var billboard = Create("Billboard", null, typeof(VideoPlayer), typeof(AudioSource), typeof(MeshRenderer));
            JsonUtility.FromJsonOverwrite("{\"_videoClip\":\"Videos/Intro\"}", billboard.AddComponent<MoviePlayer>());
            OnPlanet(billboard.transform, 330f, 6f);

            // The soundtrack of the building's surroundings, with the yard round it and the porch inside
            // the yard; the zones hear the player's layer only.
            var soundTrack = Add<SoundTrack>("SoundTrack", planet.transform);
            JsonUtility.FromJsonOverwrite("{\"_tracks\":[{\"Name\":\"Yard\",\"Clip\":\"Audio/Yard\"},{\"Name\":\"Porch\",\"Clip\":\"Audio/Porch\"}]}", soundTrack);
            var yard = Zone("Yard", soundTrack.transform, new Vector3(6f, 3f, 4f));
            OnPlanet(yard.transform, 0f, 4f);
            OnPlanet(Zone("Porch", yard.transform, new Vector3(2f, 3f, 1f)).transform, 0f, 4.2f);

            var player = Player();
            var detector = Add<MonsterDetectorManager>("MonsterDetector", player.transform);
            LevelPrefabs.Renderer<MeshRenderer>("Arrow", detector.transform, "Vector1_69584419");

            var pivot = Add<PivotBasedFollowCamera>("CameraPivot");
            pivot.Target = player.transform;
            pivot.transform.position = player.transform.position;
            var camera = MainCamera();
            camera.transform.SetParent(pivot.transform, false);
            camera.transform.localPosition = new Vector3(0f, 8f, -5f);
            camera.transform.localRotation = Quaternion.Euler(55f, 0f, 0f);
            camera.gameObject.AddComponent<ShakeCamera>();

            Add<GlobalPools>("GlobalPools").Prefabs.AddRange(new[] { "Bullets/DefaultBullet", "Bullets/TrackingBullet", "Bullets/MonsterBullet", MonsterPrefabs.Meteor }.Select(Resources.Load<GameObject>));
            Add<DropsManager>("DropsManager").DropableItems = new[]
            {
                new DropsManager.Dropable { Identifier = DropsManager.DEFAULT_ENERGY_BALL_ID, Prefab = Resources.Load<GameObject>(LevelPrefabs.EnergyBall) },
                new DropsManager.Dropable { Identifier = DropsManager.DEFAULT_RAGE_BALL_ID, Prefab = Resources.Load<GameObject>(LevelPrefabs.RageBall) },
                new DropsManager.Dropable { Identifier = "laser", Prefab = Resources.Load<GameObject>(LevelPrefabs.LaserPickup) }
            };
            Add<EnvironmentBufferManager>("EnvironmentBufferManager");

            Spawner(number, GameItem.LoadFromResources<Level>(number).IsBossLevel);
            var hazards = Add<RandomSpawner>("RandomSpawner");
            hazards.Configuration = new RandomSpawnerData { Prefab = Resources.Load<GameObject>(MonsterPrefabs.Meteor) };
            for (var i = 0; i < 6; i++)
            {
                var point = Create("Point" + i, hazards.transform).transform;
                OnPlanet(point, i * 60f, 2.5f, height: 4f);
                point.rotation *= Quaternion.Euler(90f, 0f, 0f);
            }

            var canvas = Canvas().transform;
            Joysticks(canvas);
            Hud(canvas);
            var tester = Button("AnimatorTester", canvas.Find("HUD")).gameObject.AddComponent<AnimatorTester>();
            tester.animator = lights;
            tester.isBool = true;
            tester.boolName = "IsLit";
            tester.isTrigger = true;
            tester.triggerName = "Flash";
            var tips = Add<ScrollingTips>("ScrollingTips", canvas);
            tips.TipsItem = Text("Tip", tips.transform).gameObject.AddComponent<ScrollingTipsItem>();
            tips.TipsItem.gameObject.SetActive(false);
            var bossBar = Create("BossBar", canvas, typeof(RectTransform)).AddComponent<MonsterHealthBar>();
            bossBar.Background = Add<Image>("Background", bossBar.transform);
            bossBar.Fill = Add<Image>("Fill", bossBar.transform);
            bossBar.Colors = MonsterPrefabs.LifeColors;
            var progress = Add<ShowTimeProgressBar>("TimeProgressBar", canvas);
            progress.ProgressBar = Create("Bar", progress.transform, typeof(RectTransform)).AddComponent<Slider>();
            progress.InformationText = Text("Text", progress.transform);
            var gameOver = Dialog<GaldaRixGameOver>("GameOver", canvas);
            Text("Text", gameOver.Target.transform);
            Button("Continue", gameOver.Target.transform, gameOver, nameof(DialogInstance.DoneOk));
            var pause = Dialog<GaldaRixPauseWindow>("PauseWindow", canvas);
            var window = pause.GetComponent<GaldaRixPauseWindow>();
            Button("Resume", pause.Target.transform, window, nameof(GaldaRixPauseWindow.Resume));
            Button("Options", pause.Target.transform, window, nameof(GaldaRixPauseWindow.CustomOptions));
            Button("Quit", pause.Target.transform, window, nameof(GaldaRixPauseWindow.Quit));
            Menus.Settings(canvas);
            Add<PostProcessVolume>("PostProcessing");

            // Pickups round the player: the launcher ahead (up on the movement stick), the damage
            // behind, the balls to the sides, the turret and the rebound on the diagonals.
            var pickups = Create("Pickups").transform;
            OnPlanet(Object.Instantiate(Resources.Load<GameObject>(LevelPrefabs.LaserPickup), pickups).transform, 0f, 2f);
            OnPlanet(LevelPrefabs.Pickup("DamagePickup", new GameActionChangePlayerHealth2 { Amount = -0.3f }).transform, 180f, 2f, pickups);
            OnPlanet(Object.Instantiate(Resources.Load<GameObject>(LevelPrefabs.EnergyBall), pickups).transform, 90f, 2f);
            OnPlanet(Object.Instantiate(Resources.Load<GameObject>(LevelPrefabs.RageBall), pickups).transform, 270f, 2f);
            OnPlanet(LevelPrefabs.Pickup("TurretPickup", new GameActionInstantiateOnPlayer { Prefab = Resources.Load<GameObject>(LevelPrefabs.Turret) }).transform, 45f, 2.5f, pickups);
            OnPlanet(LevelPrefabs.Pickup("ReboundPickup", new GameActionPlayerBulletRebound { Prefab = Resources.Load<GameObject>("Effects/Rebound"), BulletReboundSpeedAddPercent = 0.2f, BulletReboundLifeTimeAddPercent = 0.5f, Duration = 10f }).transform, 315f, 2.5f, pickups);
        }

        /// <summary>
        /// The waves of the level, under the spawner with its spawn points behind the player, the
        /// flyers' route round the player and two warp gates (walked into, they load the next level): scouts, then flyers, then (from Level-2)
        /// gunners, more on each level, and a boss last on a boss level.
        /// </summary>
        private static void Spawner(int number, bool isBossLevel)
        {
            var spawner = Add<WaveBasedEnemySpawner>("WaveBasedEnemySpawner");
            for (var i = 0; i < Mathf.Min(4, number + 1); i++)
            {
                var point = Create("SpawnPoint" + i, spawner.transform);
                point.AddComponent<EnemySpawnPoint>();
                point.AddComponent<ParticleSystem>();
                OnPlanet(point.transform, new[] { 170f, 190f, 130f, 230f }[i], 6f);
            }
            var route = Add<SimpleRouteNodes>("Route", spawner.transform);
            for (var i = 0; i < 6; i++)
            {
                OnPlanet(Create("Node" + i, route.transform).transform, i * 60f, 4f);
            }
            foreach (var direction in new[] { 90f, 270f })
            {
                var gate = Create("WarpGate" + direction, spawner.transform);
                gate.AddComponent<WarpGate>();
                gate.AddComponent<BoxCollider>().center = new Vector3(0f, 1f, 0f);
                gate.AddComponent<PickupRunner>().AddAction(new GameActionLevelSelectNext());
                OnPlanet(gate.transform, direction, 4f);
            }

            var waves = new List<WaveBasedEnemySpawner.EnemySpawnWave>
            {
                Wave(2f, MonsterPrefabs.Scout, number + 1, 1f),
                Wave(8f, MonsterPrefabs.Flyer, number / 2 + 1, 1.5f, route)
            };
            if (number >= 2)
            {
                waves.Add(Wave(14f, MonsterPrefabs.Gunner, number - 1, 1f));
            }
            if (isBossLevel)
            {
                waves.Add(Wave(20f, MonsterPrefabs.Boss, 1, 1f));
            }
            JsonUtility.FromJsonOverwrite("{\"EnemySpawnWaves\":[" + string.Join(",", waves.Select(wave => JsonUtility.ToJson(wave))) + "]}", spawner);
        }

        private static WaveBasedEnemySpawner.EnemySpawnWave Wave(float time, string monster, int amount, float delay, SimpleRouteNodes route = null)
        {
            var enemies = new WaveBasedEnemySpawner.Enemies { Enemy = Resources.Load<MonsterController>(monster), Amount = amount, DelayActiveSeconds = delay, TargetRoteNodes = route };
            return new WaveBasedEnemySpawner.EnemySpawnWave { SpawnTime = time, Enemies = { enemies } };
        }

        /// <summary>
        /// The player on top of the planet: controller, effects, movement, the 3-D health bar that
        /// faces the camera, and the screen health bar that follows the player.
        /// </summary>
        private static GameObject Player()
        {
            var player = Create("Player");
            player.transform.position = new Vector3(0f, Radius, 0f);
            player.AddComponent<Rigidbody>();
            player.AddComponent<PlayerController>();
            var effects = player.AddComponent<PlayerEffectsManager>();
            var healthBar = LevelPrefabs.Renderer<MeshRenderer>("HealthBar", player.transform, LevelPrefabs.HealthBarVector);
            healthBar.transform.localPosition = new Vector3(0f, 1.6f, 0f);
            healthBar.gameObject.AddComponent<LookAtCamera>();
            effects.healthBar = healthBar.gameObject;
            player.AddComponent<PlayerMovement>();

            var screenBar = player.AddComponent<PlayerHealthBar>();
            var canvas = Canvas("HealthBarCanvas", player.transform);
            ((RectTransform)canvas.transform).sizeDelta = new Vector2(Screen.width, Screen.height);
            screenBar.imageHealthBar = Add<Image>("Bar", canvas.transform);
            return player;
        }

        /// <summary>The movement stick (fixed, bottom left) and the turning stick (floating, bottom right).</summary>
        private static void Joysticks(Transform canvas)
        {
            var manager = Add<JoystickManager>("Joysticks", canvas);
            var movement = Create("Movement", manager.transform, typeof(RectTransform)).AddComponent<FixedJoystick>();
            movement.background = (RectTransform)movement.transform;
            movement.background.anchoredPosition = new Vector2(240f, 240f);
            movement.background.sizeDelta = new Vector2(240f, 240f);
            movement.handle = (RectTransform)Create("Handle", movement.transform, typeof(RectTransform)).transform;
            manager.Movement = movement;

            var turning = Create("Turning", manager.transform, typeof(RectTransform)).AddComponent<FloatingJoystick>();
            turning.background = (RectTransform)Create("Background", turning.transform, typeof(RectTransform)).transform;
            turning.background.sizeDelta = new Vector2(240f, 240f);
            turning.handle = (RectTransform)Create("Handle", turning.background, typeof(RectTransform)).transform;
            manager.Turning = turning;
        }

        /// <summary>
        /// The HUD: the equipped launcher's icon and energy, the spare's on the switch button, the pause
        /// button, the time remaining, the run's coins, and the rage meter on the rage button.
        /// </summary>
        private static void Hud(Transform canvas)
        {
            var hud = Create("HUD", canvas, typeof(RectTransform)).transform;
            Add<Image>("Frame", hud).gameObject.AddComponent<DisableOnWideScreen>();
            var equipped = Add<Image>("EquippedLauncher", hud);
            equipped.gameObject.AddComponent<SetSpriteOnLauncherSwitched>().LauncherType = PlayerLauncherType.EquippedLauncher;
            EnergyGauge(equipped.transform, PlayerLauncherType.EquippedLauncher);

            var sparing = Button("SwitchLauncher", hud).gameObject;
            sparing.AddComponent<OnButtonClickSwitchLauncher>();
            sparing.AddComponent<SetSpriteOnLauncherSwitched>().LauncherType = PlayerLauncherType.SparingLauncher;
            EnergyGauge(sparing.transform, PlayerLauncherType.SparingLauncher);

            Button("Pause", hud).gameObject.AddComponent<OnButtonClickPauseGaldaRixLevel>();
            var timer = Text("TimeRemaining", hud).gameObject.AddComponent<LevelTimeRemaining>();
            timer.CounterMode = LevelTimeRemaining.CounterModeType.Down;
            timer.LimitFromLevelTimeTarget = true;
            Text("Coins", hud).gameObject.AddComponent<ShowAdventureInfo>();

            var rage = Button("RageShooting", hud).gameObject;
            rage.AddComponent<OnButtonClickRageShooting>();
            Add<Image>("Rage", rage.transform).gameObject.AddComponent<FillAmountOnRageValueChanged>();
        }

        /// <summary>A sound track zone: a trigger box that hears the player's layer.</summary>
        private static SoundTrackVolume Zone(string name, Transform parent, Vector3 size)
        {
            var zone = Add<SoundTrackVolume>(name, parent);
            zone.layers = 1 << LevelPrefabs.PlayerLayer;
            var box = zone.gameObject.AddComponent<BoxCollider>();
            box.isTrigger = true;
            box.size = size;
            return zone;
        }

        private static void EnergyGauge(Transform parent, PlayerLauncherType type)
        {
            var energy = Add<Image>("Energy", parent).gameObject;
            energy.AddComponent<FillAmountOnLauncherEnergyChanged>().LauncherType = type;
            energy.AddComponent<FillAmountOnLauncherSwitched>().LauncherType = type;
        }

        /// <summary>
        /// Stands the object on the planet at an arc's length from the player's start, in a direction
        /// (degrees clockwise from ahead, +z), at a height above the ground, its up along the surface normal.
        /// </summary>
        private static void OnPlanet(Transform transform, float direction, float arc, Transform parent = null, float height = 0f)
        {
            if (parent != null)
            {
                transform.SetParent(parent, false);
            }
            var turn = Quaternion.AngleAxis(direction, Vector3.up) * Quaternion.AngleAxis(arc / Radius * Mathf.Rad2Deg, Vector3.right);
            transform.position = turn * new Vector3(0f, Radius + height, 0f);
            transform.rotation = turn;
        }
    }
}
