/*
 * Keeps the player's launchers and rage meter alive across scene loads in a single lazily created
 * object: a default launcher, an optional spare, and a raged launcher that fires on its own while
 * rage lasts. InitOnPlayerReady must run once a player is ready. It rebuilds launcher clones from
 * the stored originals and energy values, or from the player's defaults when the same level number
 * is played again. Update then runs the switch lock, drains or fills rage, and fires the launcher
 * in hand while the turning stick is off center. On death, energy balls and sometimes the spare
 * are dropped and the state is reset, and each change queues a message for UI listeners.
 */
using GaldaRix.GameObjects.Components;
using GaldaRix.GameStructure.Launcher.Components;
using GameFramework.GameObjects.Components;
using GameFramework.Helper.Utils;
using ProPooling.Components;
using System;
using UnityEngine;
using UnityEngine.SceneManagement;
using GaldaRix.GameObjects.Components.Maps;
using GaldaRix.GameStructure.Players.Messages;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Players.Messages;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure.Levels;
using static GaldaRix.GameObjects.Components.Maps.DropsManager;

namespace GaldaRix.GameStructure.Players.Components
{
    public class PlayerLauncherManager : MonoBehaviour
    {
        /// <summary>
        /// Backing field for Instance. IsActive reads it directly, so callers can check for a
        /// manager without creating one.
        /// </summary>
        private static PlayerLauncherManager _instance;
        private Sprite _emptySprite;

        /// <summary>
        /// These are live clones on the player. The *Original fields hold the source each clone was
        /// made from, which is used to rebuild clones after a scene load and to refuse picking up
        /// the same source twice.
        /// </summary>
        private DefaultBulletLauncher defaultLauncher;
		private DefaultBulletLauncher sparingLauncher;
		private DefaultBulletLauncher ragedLauncher;
		private DefaultBulletLauncher defaultLauncherOriginal;
		private DefaultBulletLauncher sparingLauncherOriginal;
		/// <summary>
		/// Energy remembered across scene loads so that InitOnPlayerReady can re-energize fresh
		/// clones; it is zeroed on death.
		/// </summary>
		private float defaultLauncherEnergyValue = 0;
		private float sparingLauncherEnergyValue = 0;
		/// <summary>
		/// True while the spare is in hand. The getters below swap the equipped and spare roles by
		/// this flag.
		/// </summary>
		private bool isLauncherSwitched = false;
		private bool isRagedShooting = false;
		private float ragedShootingTimer = 0;
		/// <summary>
		/// Rage runs from 0 to this value, and RageShooting needs a full meter.
		/// </summary>
		private const float maxRageValue = 1f;
		private float rageValue = 0;
		private float rageIncreaseSpeed = 0;
		private float rageDecreaseSpeed = 0;
		private GameObject rageEffect;
		private bool isSwitchingLauncher = false;
		/// <summary>
		/// After a switch, further switches are refused until Update has counted this much time.
		/// </summary>
		private const float launcherSwitchingDelaySeconds = 0.25f;
		private float switchingTimer = 0;
		/// <summary>
		/// With this set, a ready call for the same level number as the previous call counts as a
		/// restart and rebuilds from the player's defaults.
		/// </summary>
		private const bool resetOnLevelRestart = true;
		private bool isFirstInitialized = false;
		/// <summary>
		/// Starts at -1, the same value used when no LevelManager is active, so a first ready call
		/// outside a level counts as a restart.
		/// </summary>
		private int lastLevelNumber = -1;

		public static bool IsActive => _instance != null;

		public static PlayerLauncherManager Instance
		{
			get
			{
				// Created on first access and kept across scene loads.
				// SceneManagerSceneLoadedHandler destroys it when the loaded scene has no player
				// or no level.
				if (_instance == null)
				{
					var gameObject = new GameObject("(Launcher Manager - Player)");
					_instance = gameObject.AddComponent<PlayerLauncherManager>();
					DontDestroyOnLoad(gameObject);
				}

				return _instance;
			}
		}
		public float EnergyPercentageOfEquippedLauncher
		{
			get
			{
				// When switched, the spare is in hand. A switched state with no spare falls back
				// to the default launcher.
				if (isLauncherSwitched && sparingLauncher != null)
				{
					return sparingLauncher.PercentageOfEnergyValue;
				}
				else if (defaultLauncher)
				{
					return defaultLauncher.PercentageOfEnergyValue;
				}

				return 0;
			}
		}
		public Sprite SpriteOfEquippedLauncher
		{
			get
			{
				if (isLauncherSwitched && sparingLauncher != null)
				{
					return sparingLauncher.Sprite;
				}
				else if (defaultLauncher)
				{
					return defaultLauncher.Sprite;
				}

				return EmptySprite;
			}
		}
		public float EnergyPercentageOfSparingLauncher
		{
			get
			{
				// Mirror of the equipped getters: this returns whichever launcher is not in hand.
				if (isLauncherSwitched && defaultLauncher != null)
				{
					return defaultLauncher.PercentageOfEnergyValue;
				}
				else if (sparingLauncher)
                {
					return sparingLauncher.PercentageOfEnergyValue;
                }

				return 0;
			}
		}
		public Sprite SpriteOfSparingLauncher
		{
			get
			{
				if (isLauncherSwitched && defaultLauncher != null)
				{
					return defaultLauncher.Sprite;
				}
				else if (sparingLauncher)
				{
					return sparingLauncher.Sprite;
				}

				return EmptySprite;
			}
		}
		public float PercentageOfRageValue
		{
			// maxRageValue is 1, so this equals rageValue in the range 0..1.
			get { return this.rageValue / maxRageValue; }
		}
		private Sprite EmptySprite
        {
            get
            {
				// Built once on demand as a 1x1 fully transparent texture wrapped in a sprite, so
				// a HUD slot with no launcher shows nothing instead of a null sprite.
				if (_emptySprite == null)
				{
					var texture = new Texture2D(1, 1);
					texture.SetPixel(0, 0, new Color(0f, 0f, 0f, 0f));
					texture.Apply();
					_emptySprite = Sprite.Create(texture, new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
				}

				return _emptySprite;
			}
        }
		/// <summary>
		/// Copied from the player and game manager on the first ready call; later ready calls write
		/// these values back onto the player.
		/// </summary>
		public float Health { get; set; }
		public int Lives { get; set; }

		internal void InitOnPlayerReady()
		{
			// Rage speeds are read only on the first call, so they stay as the first player
			// context set them.
			if (!isFirstInitialized)
			{
				this.isFirstInitialized = true;
				this.Health = PlayerController.Instance.Health;
				this.Lives = GameManager.Instance.Player.Lives;
				this.rageIncreaseSpeed = PlayerController.Instance.Context.RageIncreaseSpeed;
				this.rageDecreaseSpeed = PlayerController.Instance.Context.RageDecreaseSpeed;
			}
			else
            {
				PlayerController.Instance.Health = this.Health;
				GameManager.Instance.Player.Lives = this.Lives;
            }

			// Example: a ready call in level 3 right after one in level 3 sets isRestart, so the
			// player's default launcher is cloned with no stored energy. Moving on to level 4
			// instead reclones the stored originals with their stored energy.
			int level = LevelManager.IsActive ? LevelManager.Instance.Level.Number : -1;
			var isRestart = resetOnLevelRestart && level == lastLevelNumber;
			var playerContext = PlayerController.Instance.Context;
            lastLevelNumber = level;

			if (!isRestart && defaultLauncherOriginal != null)
            {
				defaultLauncher = InstantiateLauncher(defaultLauncherOriginal, playerContext.DefaultLaunchPoint);
				defaultLauncher.Energize(defaultLauncherEnergyValue);
			}
            else
            {
				// This branch also runs on the very first call, when no original is stored yet.
				defaultLauncher = InstantiateLauncher(PlayerController.Instance.DefaultLauncher, playerContext.DefaultLaunchPoint);
				defaultLauncherOriginal = PlayerController.Instance.DefaultLauncher;
			}

			if (!isRestart && sparingLauncherOriginal != null)
			{
				sparingLauncher = InstantiateLauncher(sparingLauncherOriginal, playerContext.DefaultLaunchPoint);
				sparingLauncher.SetAsSparingLauncher(sparingLauncherEnergyValue);
			}

            // The raged launcher is always recloned from the current context, while rageValue
            // itself carries over.
            ragedLauncher = InstantiateLauncher(playerContext.RagedLauncher, playerContext.RagedLaunchPoint);

			// Queued so the HUD refreshes sprites, energy and rage for the new clones.
			GameManager.SafeQueueMessage(new PlayerLauncherSwitchedMessage());
			GameManager.SafeQueueMessage(new PlayerLauncherEnergyChangedMessage());
			GameManager.SafeQueueMessage(new PlayerRageValueChangedMessage());
		}

		private void Start()
        {
			// Subscribed in Start and removed in OnDestroy, which ties the subscriptions to this
			// object's lifetime.
			GameManager.SafeAddListener<PlayerDeathMessage>(PlayerDeathHandler);
			SceneManager.sceneLoaded += SceneManagerSceneLoadedHandler;
		}
		private void SceneManagerSceneLoadedHandler(Scene scene, LoadSceneMode mode)
		{
			// A scene load ends any rage burst, stopping fire and removing the effect, so a new
			// scene never starts in the middle of a burst.
			if (isRagedShooting)
			{
				if (ragedLauncher != null)
				{
					ragedLauncher.EndFire();
				}

				DisableRageEffect();
				this.isRagedShooting = false;
				this.ragedShootingTimer = 0;
			}

			// Leaving gameplay destroys the manager and all stored launcher and energy state; the
			// next Instance access starts fresh.
			if (!PlayerController.IsActive || !LevelManager.IsActive)
			{
				Destroy(this.gameObject);
			}
		}
		private void OnDestroy()
		{
			GameManager.SafeRemoveListener<PlayerDeathMessage>(PlayerDeathHandler);
			SceneManager.sceneLoaded -= SceneManagerSceneLoadedHandler;
		}
        #region DropItems
        /// <summary>
        /// Called on death before any reset. dropCount carries the next slot index, so the spare
        /// and the energy balls take successive positions in Drop's rings.
        /// </summary>
        private void DropItems()
        {
            int dropCount = 0;

            if (this.sparingLauncher != null)
            {
				// A 40% chance, then a coin toss (the int Range excludes its upper bound): the spare
				// drops one time in five.
				if (UnityEngine.Random.value <= 0.4f && UnityEngine.Random.Range(0, 2) == 1)
				{
					dropCount = DropSparingLauncher(dropCount);
				}
            }

            if (this.defaultLauncher != null)
            {
				float energyValue = 0;

				// Each level the default launcher has reached adds a share of that level's
				// required energy. Example: at level 2 with requirements 100 and 200, the total is
				// 8..20 plus 16..60, rounded to the nearest int to give the number of energy
				// balls.
				if (this.defaultLauncher.CurrentLevel > 0)
				{
					energyValue = EnergyValueDropValue(this.defaultLauncher.GetRequiredEnergyValue(1), 0.08f, 0.2f, 0.3f);
				}

				if (this.defaultLauncher.CurrentLevel > 1)
				{
					energyValue += EnergyValueDropValue(this.defaultLauncher.GetRequiredEnergyValue(2), 0.08f, 0.3f, 0.25f);
				}

				if (this.defaultLauncher.CurrentLevel > 2)
				{
					energyValue += EnergyValueDropValue(this.defaultLauncher.GetRequiredEnergyValue(3), 0.08f, 0.4f, 0.2f);
				}

				if (this.defaultLauncher.CurrentLevel > 3)
				{
					energyValue += EnergyValueDropValue(this.defaultLauncher.GetRequiredEnergyValue(4), 0.08f, 0.5f, 0.15f);
				}

				dropCount = DropEnergyValue(Convert.ToInt32(energyValue), dropCount);
			}
        }
		private float EnergyValueDropValue(float requiredEnergy, float minShare, float maxShare, float extraChance)
        {
			float min = requiredEnergy * minShare;
			float max = requiredEnergy * maxShare;

			// With probability 1 - extraChance only the minimum share drops. Example: requiredEnergy
			// 100, 0.08/0.2/0.3 gives 8 about 70% of the time, otherwise 8 to 20.
			return extraChance <= UnityEngine.Random.value ? min : UnityEngine.Random.Range(min, max);
		}
		/// <summary>
		/// Returns the next free slot index. The index is unchanged when nothing drops: no
		/// DropsManager, a count of zero, or no prefab.
		/// </summary>
		private int DropEnergyValue(int count, int start = 0)
        {
			if (DropsManager.IsActive && count > 0)
			{
				var dropable = DropsManager.Instance.Get(DEFAULT_ENERGY_BALL_ID);
				if (dropable != null && dropable.Prefab != null)
				{
					return Drop(dropable.Prefab, count, start);
				}
			}

			return start;
		}
		private int DropRageValue(int count, int start = 0)
		{
			if (DropsManager.IsActive && count > 0)
			{
				var dropable = DropsManager.Instance.Get(DEFAULT_RAGE_BALL_ID);
				if (dropable != null && dropable.Prefab != null)
				{
					return Drop(dropable.Prefab, count, start);
				}
			}

			return start;
		}
		/// <summary>
		/// Places count copies of prefab around the player in rings of six, 60 degrees apart, with
		/// each ring 0.5 further out, starting at slot start. The first loop only replays ring
		/// growth for slots already used. Example: with start 1 and count 6, slots 1 to 5 join ring
		/// one at 0.75 (60 to 300 degrees) and slot 6 opens ring two at 1.25. Returns start +
		/// count.
		/// </summary>
		private int Drop(GameObject prefab, int count, int start = 0)
		{
			var rotation = PlayerController.Instance.transform.rotation.eulerAngles;
			var position = PlayerController.Instance.transform.position;
			var ballCounter = 6;
			var yIncrement = 360 / ballCounter;

			float baseDistance = 0.25f;

			float ringDistance = 0;
			
			for (int i = 0; i < start; ++i)
            {
				var rotationIndex = i % ballCounter;
				if (rotationIndex == 0)
				{
					ringDistance += 0.5f;
				}
			}

			int index;
			for (index = start; index < (count + start); ++index)
			{
				var rotationIndex = index % ballCounter;

                if (rotationIndex == 0)
				{
					ringDistance += 0.5f;
				}

				// Yaw is set to the absolute slot angle, while the player's x and z angles are
				// kept.
				rotation.y = rotationIndex * yIncrement;

				var dropObject = GameObject.Instantiate(prefab);
				dropObject.transform.position = position;
				dropObject.transform.rotation = Quaternion.Euler(rotation);
				dropObject.transform.position += dropObject.transform.forward * (baseDistance + ringDistance);

				FauxGravityAttractor.SetAsFauxGravityBody(dropObject, null, true, 0f);
			}

			return index;
		}
		private int DropSparingLauncher(int start = 0)
        {
            if (DropsManager.IsActive && this.sparingLauncher != null)
            {
                // The spare drops as the pickup registered under its sprite id.
                var dropable = DropsManager.Instance.Get(this.sparingLauncher.LauncherSpriteId);
				if (dropable != null && dropable.Prefab != null)
				{
					return Drop(dropable.Prefab, 1, start);
				}
			}

			return start;
        }
        #endregion

        #region Player Launcher Manager

        /// <summary>
        /// Items drop first, while the launcher levels and the spare still exist. The default
        /// launcher is kept but reset, and the spare is destroyed and forgotten, so nothing of it
        /// carries into the next scene.
        /// </summary>
        private bool PlayerDeathHandler(GameFramework.Messaging.BaseMessage message)
        {
            DropItems();

            if (this.defaultLauncher != null)
			{
				this.defaultLauncher.Reset();
			}

			if (this.sparingLauncher != null)
			{
				this.sparingLauncher.EndFire();
				Destroy(this.sparingLauncher.gameObject);
				this.sparingLauncher = null;
				this.sparingLauncherOriginal = null;
			}

			this.defaultLauncherEnergyValue = 0;
			this.sparingLauncherEnergyValue = 0;
			this.isLauncherSwitched = false;

			GameManager.SafeQueueMessage(new PlayerLauncherSwitchedMessage());
			GameManager.SafeQueueMessage(new PlayerLauncherEnergyChangedMessage());
			GameManager.SafeQueueMessage(new PlayerRageValueChangedMessage());

            return true;
        }

		/// <summary>
		/// Clones the source instead of using it, so the *Original fields can still identify the
		/// source. Returns null for a null source. The clone targets monsters and receives its
		/// launch point through Setup.
		/// </summary>
		private DefaultBulletLauncher InstantiateLauncher(DefaultBulletLauncher original, Transform gunEnd)
        {
			if (original == null)
			{
				return null;
			}

			GameObject cloneObject = GameObject.Instantiate(original.gameObject);
			var cloneLauncher = cloneObject.GetComponent<DefaultBulletLauncher>();
			cloneLauncher.DamageTarget = DamageTargetType.Monster;
			cloneLauncher.Setup(gunEnd);

			return cloneLauncher;
		}
		/// <summary>
		/// Returns false when the player is missing or dead, the source is already held, or cloning
		/// fails. The first pickup becomes the default launcher; any later one replaces the spare,
		/// takes initEnergyValue, and goes into hand at once.
		/// </summary>
		public bool PickupLauncher(DefaultBulletLauncher launcher, float initEnergyValue)
        {
			if (PlayerController.Instance == null || PlayerController.Instance.IsPlayerDead || PlayerController.Instance.Context == null || launcher == null)
			{
				return false;
			}

			PlayerCharacterContext playerContext = PlayerController.Instance.Context;

			// prevent double capture launcher
			if (defaultLauncher != null && defaultLauncherOriginal == launcher)
			{
				return false;
			}

			// prevent double capture launcher
			if (this.sparingLauncher != null && this.sparingLauncherOriginal == launcher)
			{
				return false;
			}

			// first launcher
			if (this.defaultLauncher == null)
			{
				this.defaultLauncher = InstantiateLauncher(launcher, playerContext.DefaultLaunchPoint);
				if (this.defaultLauncher != null)
				{
					this.defaultLauncherOriginal = launcher;
					GameManager.SafeQueueMessage(new PlayerLauncherSwitchedMessage());

					return true;
				}

				// error
				return false;
			}

			// second or otherwise launcher
			var newLauncher = InstantiateLauncher(launcher, playerContext.DefaultLaunchPoint);
			if (newLauncher != null)
			{
				// release old launcher
				if (this.sparingLauncher != null)
				{
					this.sparingLauncher.EndFire();
					Destroy(this.sparingLauncher.gameObject);
				}

				// set new launcher
				this.sparingLauncherOriginal = launcher;
				this.sparingLauncher = newLauncher;
				this.sparingLauncher.SetAsSparingLauncher(initEnergyValue);

				// switching to spraing launcher, whichever was in hand and even within the switch
				// lock
				this.isLauncherSwitched = false;
				this.isSwitchingLauncher = false;
				SwitchLauncher();

				return true;
			}

			// error
			return false;
		}

		/// <summary>
		/// Toggles which launcher is in hand. The switch is refused with no spare, a dead player,
		/// or during the lock started by the previous switch.
		/// </summary>
		public bool SwitchLauncher()
		{
			if (PlayerController.Instance == null || PlayerController.Instance.IsPlayerDead || this.isSwitchingLauncher || this.sparingLauncher == null)
			{
				return false;
			}

			this.isLauncherSwitched = !this.isLauncherSwitched;
			this.isSwitchingLauncher = true;
			this.switchingTimer = 0;

			// is switching to spraing launcher
			if (this.isLauncherSwitched)
			{
                // save current remaind energy value
                this.sparingLauncherEnergyValue = this.sparingLauncher.EnergyValue;
			}

			GameManager.SafeQueueMessage(new PlayerLauncherSwitchedMessage());

			return true;
		}

		/// <summary>
		/// Only the default launcher takes energy. Its stored value is refreshed so the next
		/// scene's clone starts with the same energy, and a message is queued only when Energize
		/// reports a change.
		/// </summary>
		public void LauncherEnergize(float energyValue)
		{
			if (PlayerController.Instance == null || PlayerController.Instance.IsPlayerDead)
			{
				return;
			}

			bool changed = false;

			// charge default launcher
			if (this.defaultLauncher != null)
			{
				changed = this.defaultLauncher.Energize(energyValue);
				this.defaultLauncherEnergyValue = this.defaultLauncher.EnergyValue;
			}

            // message change
            if (changed)
            {
                var message = new PlayerLauncherEnergyChangedMessage();
                GameManager.SafeQueueMessage(message);
            }


        }

		/// <summary>
		/// Runs each frame in this order: switch lock timer, then rage, then firing.
		/// </summary>
		private void Update()
		{
			// switching delay
			if (this.isSwitchingLauncher)
			{
				this.switchingTimer += Time.deltaTime;
				if (this.switchingTimer >= launcherSwitchingDelaySeconds)
                {
					this.isSwitchingLauncher = false;
					this.switchingTimer = 0;
				}
			}

			// rage shooting
			if (PlayerController.Instance != null && this.isRagedShooting && this.ragedLauncher != null)
			{
				this.ragedLauncher.Fire(playAudioEffect: true);
				// Rage drains at 0.1 × rageDecreaseSpeed per second while bursting and fills at
				// 0.1 × rageIncreaseSpeed otherwise. Example: a decrease speed of 2 empties a full
				// meter in 5 seconds, unless RagedDuration ends the burst sooner.
				this.IncreaseRageValue(-0.1f * this.rageDecreaseSpeed * Time.deltaTime);

				this.ragedShootingTimer += Time.deltaTime;
				// However the burst ends, the meter is emptied.
				if (this.rageValue <= 0 || PlayerController.Instance.IsPlayerDead || this.ragedShootingTimer >= PlayerController.Instance.Context.RagedDuration)
				{
					this.ragedLauncher.EndFire();
					DisableRageEffect();
					this.isRagedShooting = false;
					this.ragedShootingTimer = 0;
					this.rageValue = 0;
				}
			}
			else if (PlayerController.Instance != null)
			{
				this.IncreaseRageValue(this.rageIncreaseSpeed * 0.1f * Time.deltaTime);
			}

			// shooting
			if (JoystickManager.IsActive && JoystickManager.Instance.Turning.inputVector != Vector2.zero)
			{
				this.Shooting();
			}
			else
			{
				this.EndFire();
			}
		}
		/// <summary>
		/// Adds a signed amount clamped to 0..maxRageValue. It returns true and queues a message
		/// only when the value actually changed, so a full or empty meter sends no per-frame
		/// messages.
		/// </summary>
		public bool IncreaseRageValue(float increasing)
		{
			if (PlayerController.Instance == null || PlayerController.Instance.IsPlayerDead || this.ragedLauncher == null)
			{
				return false;
			}

			var originalValue = this.rageValue;
			this.rageValue = Mathf.Clamp(this.rageValue + increasing, 0, maxRageValue);

			// message change
			if (this.rageValue != originalValue)
			{
				GameManager.SafeQueueMessage(new PlayerRageValueChangedMessage());

				return true;
			}

			return false;
		}
		/// <summary>
		/// A burst starts only from a full meter, which stays full here; Update then fires the
		/// raged launcher and drains it.
		/// </summary>
		public bool RageShooting()
        {
			if (PlayerController.Instance == null || PlayerController.Instance.IsPlayerDead || this.ragedLauncher == null || this.rageValue < maxRageValue)
			{
				return false;
			}

			this.rageEffect = PlayRagedEffects();
			this.isRagedShooting = true;
			this.ragedShootingTimer = 0;

			GameManager.SafeQueueMessage(new PlayerRageValueChangedMessage());

			return true;
		}
		/// <summary>
		/// Spawns the rage effect under the character model, from the pool when it is ready and
		/// otherwise by Instantiate. Returns null when the context has no effect.
		/// </summary>
		private GameObject PlayRagedEffects()
        {
			var context = PlayerController.Instance.Context;

			if (context.RagedEffect == null)
			{
				return null;
			}

			GameObject cloneObject = null;

			if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
			{
				cloneObject = GlobalPools.Instance.Spawn(context.RagedEffect, parent: context.transform);
			}

			if(cloneObject == null)
            {
				cloneObject = GameObject.Instantiate(context.RagedEffect, parent: context.transform);
			}

			TransformExtensions.AlignParent(cloneObject.transform, context.transform);
			return cloneObject;
		}
        private void DisableRageEffect()
        {
            if (rageEffect == null)
            {
				return;
            }

			// Must mirror the PlayRagedEffects spawn path: pooled objects are despawned, others destroyed.
			if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
			{
				GlobalPools.Instance.Despawn(rageEffect);
			}
			else
            {
				Destroy(this.rageEffect);
			}
		}
		/// <summary>
		/// Normal fire is skipped during a rage burst. When the spare's energy changes on a shot,
		/// the stored value and the HUD follow; once the spare is empty it is destroyed and the
		/// default launcher is back in hand.
		/// </summary>
		private void Shooting()
		{
			if (PlayerController.Instance == null || PlayerController.Instance.IsPlayerDead || isRagedShooting)
			{
				return;
			}

			// only for spraing launcher
			if (isLauncherSwitched && this.sparingLauncher != null)
			{
				this.sparingLauncher.Fire(playAudioEffect: true);
				if (sparingLauncherEnergyValue != sparingLauncher.EnergyValue)
				{
					sparingLauncherEnergyValue = sparingLauncher.EnergyValue;
					
					var message = new PlayerLauncherEnergyChangedMessage();
					GameManager.SafeQueueMessage(message);

					if (this.sparingLauncher.EnergyValue <= 0)
					{
						this.sparingLauncher.EndFire();
						sparingLauncherEnergyValue = 0;
						isLauncherSwitched = false;

						Destroy(this.sparingLauncher.gameObject);
						this.sparingLauncher = null;
						this.sparingLauncherOriginal = null;

						GameManager.SafeQueueMessage(new PlayerLauncherSwitchedMessage());
					}
				}
			}
			else if (this.defaultLauncher != null)
			{
				// The player's current damage bonus is applied before every default shot; this
				// method does not give it to the spare.
				this.defaultLauncher.DamageAppendValue = PlayerController.Instance.DamageAppendValue;
				this.defaultLauncher.Fire(playAudioEffect: true);
			}
		}
        /// <summary>
        /// Ends fire on both launchers, whichever one is in hand.
        /// </summary>
        private void EndFire()
        {
            if (this.sparingLauncher != null)
            {
				this.sparingLauncher.EndFire();
			}

            if (this.defaultLauncher != null)
            {
				this.defaultLauncher.EndFire();
			}
        }
        #endregion
    }
}
