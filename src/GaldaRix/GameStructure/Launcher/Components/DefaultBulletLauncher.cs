/*
 * Fires bullets from a weapon whose stats rise in levels as it collects energy. Awake records the
 * starting angles, sets MaxEnergyValue to the largest level requirement, applies the first level
 * through Reset and then calls the GameSetup hook. Energize clamps the energy and picks the
 * highest level whose requirement is met, and SetLauncherData copies that level's bullet, damage,
 * speed, interval, lifetime and spread into fields. Fire adds each call's frame time to a timer
 * and, once the interval has passed, turns the parent to the aim angle and spawns one bullet per
 * trajectory. Sparing launchers start full and lose energy per volley instead of levelling.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ProPooling.Components;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.Helper.Utils;
using GameFramework.Localisation.ObjectModel;
using GaldaRix.GameStructure.Game.Components;

namespace GaldaRix.GameStructure.Launcher.Components
{
    /// <summary>
    /// One entry per level in LauncherLevels; index 0 is level 1 and is the one Reset applies.
    /// </summary>
    [Serializable]
    public class DefaultBulletLauncherData
    {
        [Tooltip("子弹的游戏对象预制体，如果为空则使用发射架默认子弹")]
        public DefaultBullet Bullet;
        [Tooltip("达到当前等级所需的能量值")]
        public float RequiredEnergyValue;
        [Tooltip("子弹的伤害值，如果小于等于零则使用发射架默认子弹伤害值")]
        public float BulletDamageAmount;
        [Tooltip("子弹的移动速度")]
        public float BulletMovingSpeed = 3.5f;
        [Tooltip("子弹的发射频率")]
        public float BulletInterval = 0.2f;
        [Tooltip("子弹的生命周期")]
        public float BulletLifeTime = 1.0f;
        /// <summary>
        /// Total fan width in degrees; a multiple of 360 instead spreads the trajectories evenly
        /// around a full circle, as SpawnTrajectories shows.
        /// </summary>
        [Tooltip("散射时的弹道夹角（从正前方向两边扩展）")]
        public int ScatteringAngle;
        [Tooltip("子弹发射的弹道数量")]
        public int Trajectories = 1;
    }

    public class DefaultBulletLauncher : MonoBehaviour
    {
        [SerializeField]
        private LocalisableText _localisableName;
        [SerializeField]
        private LocalisableText _localisableDescription;
        [SerializeField, Tooltip("发射架等级提升（数据）列表")]
        private List<DefaultBulletLauncherData> LauncherLevels = new List<DefaultBulletLauncherData>();

        [Tooltip("发射架（武器）的图片精灵，应存储于资源目录 Resources/[GameId]/Sprites/Launcher 中")]
        public string LauncherSpriteId;
        [Tooltip("发射架（武器）默认的子弹游戏对象预制体")]
        public DefaultBullet DefaultBullet;
        [Tooltip("射击时子弹发出的声音片段（优先使用子弹的配置）")]
        public AudioClip DefaultFireAudioEffect;
        /// <summary>
        /// Energy taken by each volley or laser tick, used only when IsSparingLauncher is set.
        /// </summary>
        [Tooltip("每次发射子弹时，能量减少的值（仅副武器有效）")]
        public float DecreaseEnergySpeed;

        private Sprite _sprite;

        /// <summary>
        /// Bullet prefab of the current level, falling back to DefaultBullet.
        /// </summary>
        protected DefaultBullet Bullet;
        protected AudioClip fireAudioEffect;
        protected int scatteringAngle;
        /// <summary>
        /// The parent's starting local angles; RotateParent overwrites only y, so the parent's x
        /// and z tilt are kept.
        /// </summary>
        protected Vector3 parentLocalEulerAngles;
        protected Vector3 localEulerAngles;
        /// <summary>
        /// Seconds since the last shot; Reset and level changes set it to float.MaxValue so the
        /// next Fire shoots at once.
        /// </summary>
        protected float timer;
        /// <summary>
        /// Stays -1 until a level is applied, and stays -1 when LauncherLevels is empty, which
        /// gives CurrentLevel 0.
        /// </summary>
        protected int currentLevelIndex = -1;
        protected float bulletDamageAmount = 1.0f;
        protected float bulletMovingSpeed = 1.0f;
        protected float bulletInterval = 0.25f;
        protected float bulletLifeTime = 1.0f;
        protected int trajectories = 1;

        /// <summary>
        ///     获取发射架（武器）名字。
        /// </summary>
        public string Name { get { return _localisableName.GetValue() ?? "Launcher"; } }

        /// <summary>
        ///     获取发射架（武器）描述。
        /// </summary>
        public string Description { get { return _localisableDescription.GetValue(); } }

        /// <summary>
        ///     指示发射架是否为副武器。
        /// </summary>
        public bool IsSparingLauncher { get; protected set; }
        
        /// <summary>
        ///     获取或设置伤害了目标类型。
        /// </summary>
        public DamageTargetType DamageTarget { get; set; }
        
        /// <summary>
        ///     获取或设置子弹从发射架发出来的偏移量。
        /// </summary>
        public float BulletSpawnOffset { get; set; }

        /// <summary>
        ///     获取最大能量值。
        /// </summary>
        public float MaxEnergyValue { get; protected set; }

        /// <summary>
        ///     获取当前能量值。
        /// </summary>
        public float EnergyValue { get; protected set; }

        /// <summary>
        ///     获取或设置额外加成的伤害值。
        /// </summary>
        public float DamageAppendValue { get; set; }

        /// <summary>
        ///     获取或设置发射架（武器）显示的图标。
        /// </summary>
        public Sprite Sprite
        {
            get
            {
                // Loaded once from Sprites/Launcher/<id>, with id launcher when LauncherSpriteId
                // is empty; a failed load leaves null, so it is retried on the next get.
                if (_sprite == null)
                {
                    var spriteId = string.IsNullOrEmpty(LauncherSpriteId) ? "launcher" : LauncherSpriteId;
                    var path = string.Format("Sprites/Launcher/{0}", spriteId);
                    _sprite = GameManager.LoadResource<Sprite>(path);
                }
                return _sprite;
            }
        }

        /// <summary>
        ///     获取能量的值百分比，从最小 0 至最大 1 。
        /// </summary>
        public float PercentageOfEnergyValue
        {
            // Example: energy 30 of 120 gives 0.25; a zero maximum gives 0 instead of dividing by
            // zero.
            get { return MaxEnergyValue > 0 ? EnergyValue / MaxEnergyValue : 0; }
        }

        /// <summary>
        ///     获取当前发射架的等级。
        /// </summary>
        public int CurrentLevel
        {
            get { return currentLevelIndex + 1; }
        }

        /// <summary>
        ///     获取指定等级所需能量值。
        /// </summary>
        /// <param name="level"></param>
        /// <returns></returns>
        public float GetRequiredEnergyValue(int level)
        {
            // level is 1-based like CurrentLevel, so level 2 reads LauncherLevels[1]; anything
            // outside 1..Count gives 0.
            if (level > 0 && level <= LauncherLevels.Count)
            {
                return LauncherLevels[level - 1].RequiredEnergyValue;
            }
            return 0.0f;
        }

        /// <summary>
        ///     设置为副武器发射架。
        /// </summary>
        /// <param name="maxEnergyValue">最大能量值。</param>
        public void SetAsSparingLauncher(float maxEnergyValue)
        {
            // Replaces the maximum computed in Awake and fills the energy to it; Reset then keeps
            // this energy, and Energize stops changing the level.
            MaxEnergyValue = EnergyValue = maxEnergyValue;
            IsSparingLauncher = true;
        }

        protected virtual void Awake()
        {
            if (transform.parent != null)
            {
                parentLocalEulerAngles = transform.parent.localRotation.eulerAngles;
            }
            localEulerAngles = transform.localRotation.eulerAngles;

            foreach (var launcherData in LauncherLevels)
            {
                // Example: requirements 0, 50 and 120 give MaxEnergyValue 120.
                MaxEnergyValue = Mathf.Max(MaxEnergyValue, launcherData.RequiredEnergyValue);
            }

            Bullet = DefaultBullet;
            // Reset runs before GameSetup, so an EndFire override must cope with fields that
            // GameSetup has not filled yet.
            Reset();
            GameSetup();
        }

        protected virtual void GameSetup()
        {
        }

        /// <summary>
        ///     重置发射架。
        /// </summary>
        public void Reset()
        {
            EndFire();

            timer = float.MaxValue;

            // Sparing launchers keep their energy across resets.
            if (!IsSparingLauncher)
            {
                EnergyValue = 0;
            }

            SetLauncherLevel(0);
        }

        /// <summary>
        ///     发射架充能。
        /// </summary>
        /// <param name="energy">能量值。</param>
        /// <returns>返回是否有充能。</returns>
        public bool Energize(float energy)
        {
            var originValue = EnergyValue;

            // Example: max 120, energy 110 and energize 30 give 120; a second call changes nothing
            // and returns false, as does any call while MaxEnergyValue is 0.
            EnergyValue = Mathf.Clamp(EnergyValue + energy, 0, MaxEnergyValue);

            if (originValue == EnergyValue)
            {
                return false;
            }

            if (IsSparingLauncher)
            {
                return true;
            }

            // With requirements 0, 50 and 120 and energy 60, the first match from the top is index
            // 1, which is level 2. Negative energy can move the level down the same way, and if no
            // requirement is met the level stays as it was.
            for (var i = LauncherLevels.Count - 1; i >= 0; i--)
            {
                var data = LauncherLevels[i];

                if (EnergyValue >= data.RequiredEnergyValue)
                {
                    if (currentLevelIndex != i)
                    {
                        SetLauncherLevel(i, data);
                    }
                    break;
                }
            }

            return true;
        }

        private void SetLauncherLevel(int levelIndex, DefaultBulletLauncherData data = null)
        {
            // Indexes past the end are ignored, which is what lets Reset run on an empty list.
            if (levelIndex > LauncherLevels.Count - 1)
            {
                return;
            }
            currentLevelIndex = levelIndex;

            if (data == null)
            {
                data = LauncherLevels[levelIndex];
            }

            SetLauncherData(data);
        }

        /// <summary>
        ///     设置发射架（武器）的数据。
        /// </summary>
        /// <param name="data"></param>
        public void SetLauncherData(DefaultBulletLauncherData data)
        {
            if (data == null) { return; }

            Bullet = data.Bullet ?? DefaultBullet;
            // The bullet's own fire sound takes precedence over DefaultFireAudioEffect.
            if (Bullet != null && Bullet.FireAudioEffect != null)
            {
                fireAudioEffect = Bullet.FireAudioEffect;
            }
            else
            {
                fireAudioEffect = DefaultFireAudioEffect;
            }
            bulletDamageAmount = data.BulletDamageAmount;
            bulletMovingSpeed = data.BulletMovingSpeed;
            bulletInterval = data.BulletInterval;
            bulletLifeTime = data.BulletLifeTime;
            scatteringAngle = data.ScatteringAngle;
            trajectories = data.Trajectories;

            // Lets the first shot after a level change fire without waiting out the interval.
            timer = float.MaxValue;
        }

        /// <summary>
        ///     发射子弹。
        /// </summary>
        /// <param name="rotateAngle"></param>
        /// <param name="playAudioEffect"></param>
        public virtual void Fire(float rotateAngle = 0.0f, bool playAudioEffect = false)
        {
            // Nothing happens while time is paused or no bullet prefab is set.
            if (Time.deltaTime > 0 && Bullet != null)
            {
                timer += Time.deltaTime;

                var bulletIntervalTotal = bulletInterval;

                // Player-aimed fire speeds up with the MonsterDeceleration buffer: interval 0.2
                // with MonsterSpeedAddPercent 0.5 becomes about 0.133 seconds.
                if (DamageTarget == DamageTargetType.Player && EnvironmentBufferManager.IsActive)
                {
                    var bufferData = EnvironmentBufferManager.Instance.GetBufferData(EnvironmentBufferType.MonsterDeceleration);

                    if (bufferData != null)
                    {
                        bulletIntervalTotal /= (1.0f + bufferData.MonsterSpeedAddPercent);
                    }
                }

                if (timer >= bulletIntervalTotal)
                {
                    // Overshoot past the interval is dropped rather than carried into the next
                    // shot.
                    timer = 0;

                    if (playAudioEffect && fireAudioEffect != null && GameManager.IsActive)
                    {
                        GameManager.Instance.PlayEffect(fireAudioEffect);
                    }

                    // Sets the parent's yaw to rotateAngle as an absolute value, not added to the
                    // old one, before bullets spawn from it.
                    RotateParent(rotateAngle);

                    SpawnTrajectories();

                    if (IsSparingLauncher && DecreaseEnergySpeed > 0)
                    {
                        Energize(-1 * DecreaseEnergySpeed);
                    }
                }
            }
        }

        /// <summary>
        ///     结束发射。
        /// </summary>
        public virtual void EndFire()
        {
        }

        private void RotateParent(float angle)
        {
            if (transform.parent != null)
            {
                parentLocalEulerAngles.y = angle;
                transform.parent.localRotation = Quaternion.Euler(parentLocalEulerAngles);
            }
        }

        /// <summary>
        ///     调整此发射架的主体。
        /// </summary>
        /// <param name="gunEnd"></param>
        public void Setup(Transform gunEnd)
        {
            // Builds a RotateHandler object aligned to gunEnd and aligns this launcher to it; each
            // scale is reset to one after its alignment.
            var rotateHandler = new GameObject("RotateHandler");
            rotateHandler.transform.AlignParent(gunEnd);
            rotateHandler.transform.localScale = Vector3.one;
            transform.AlignParent(rotateHandler.transform);
            transform.localScale = Vector3.one;
        }

        #region [Spawn Bullet]

        protected virtual void SpawnTrajectories()
        {
            // Example: 5 trajectories over 60 degrees give a spacing of 15 and a start of -30, so
            // bullets leave at -30, -15, 0, 15 and 30.
            if (trajectories > 1 && scatteringAngle > 0)
            {
                var spacing = 0.0f;
                var startAngle = 0.0f;

                if ((scatteringAngle % 360) > 0)
                {
                    spacing = (float)scatteringAngle / (trajectories - 1);
                    startAngle = -1f * spacing * (trajectories - 1) / 2;
                }
                else
                {
                    // A full circle divides by the count rather than count minus one, so 4
                    // trajectories over 360 give 0, 90, 180 and 270 with no doubled bullet at 360.
                    spacing = 360f / trajectories;
                    startAngle = 0;
                }

                for (var i = 0; i < trajectories; i++)
                {
                    SpawnBullet(startAngle + i * spacing);
                }
            }
            else
            {
                // One trajectory or no spread fires a single bullet straight ahead.
                SpawnBullet(0);
            }
        }

        protected virtual void SpawnBullet(float angle)
        {
            // Turns the launcher itself to the trajectory yaw so transform.rotation gives the
            // bullet its heading; the launcher keeps the last angle after the loop.
            localEulerAngles.y = angle;
            transform.localRotation = Quaternion.Euler(localEulerAngles);
            SpawnBullet();
        }

        protected virtual void SpawnBullet()
        {
            SpawnBullet(transform.position, transform.rotation);
        }

        protected virtual void SpawnBullet(Vector3 position, Quaternion rotation)
        {
            GameObject bullet = null;
            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                bullet = GlobalPools.Instance.Spawn(Bullet.gameObject, position, rotation, null);
            }

            if (bullet == null)
            {
                bullet = Instantiate(Bullet.gameObject, position, rotation);
                // An instantiated bullet also gets a DelayDestroy after its lifetime, alongside
                // the bullet's own lifetime check.
                bullet.AddComponent<DelayDestroy>().DestroySelf(bulletLifeTime);
            }

            if (BulletSpawnOffset > 0)
            {
                // Moves the bullet along its own facing, so each scattered bullet starts
                // BulletSpawnOffset units out on its own trajectory.
                bullet.transform.position += bullet.transform.TransformDirection(Vector3.forward * BulletSpawnOffset);
            }

            // Initalize gets the parent's position as the hover reference, and its damage is the
            // level damage plus DamageAppendValue, so 2 plus 1 gives 3.
            bullet.GetComponent<DefaultBullet>().Initalize(transform.parent ? transform.parent.position : transform.position, DamageTarget, bulletDamageAmount + DamageAppendValue, bulletMovingSpeed, bulletLifeTime);
        }
        #endregion
    }
}
