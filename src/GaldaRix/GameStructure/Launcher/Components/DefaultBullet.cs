/*
 * Moves a projectile straight along its forward axis and resolves what it touches. A launcher
 * spawns it, which runs SetupOnSpawned (through OnSpawned, or through Awake when the global pool
 * is not running), then calls Initalize with the target type, damage, speed and lifetime.
 * FixedUpdate moves it each physics step and Update counts down its lifetime. Trigger contacts go
 * through TryDamage, which damages a monster or the player, rebounds off or stops at buildings, or
 * trades hits with an opposing bullet. Each ending in this class goes through DestroySelf, which
 * returns the object to the pool when the pool is running and destroys it otherwise.
 */
using System;
using UnityEngine;
using ProPooling;
using ProPooling.Components;
using GameFramework.GameObjects.Components;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure.Levels;
using GameFramework.Helper.Utils;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;

namespace GaldaRix.GameStructure.Launcher.Components
{
    /// <summary>
    /// The Rigidbody is required because SetupOnSpawned caches it and Move and SetAsStatic drive it
    /// without a null check.
    /// </summary>
    [RequireComponent(typeof(Rigidbody))]
    public class DefaultBullet : MonoBehaviour, IPoolComponent
    {   
        [SerializeField, Tooltip("缓冲池中的子弹撞击粒子效果预制体。")]
        private GameObject _hitParticleSystem;
        [SerializeField, Tooltip("射击时子弹发出的声音片段")]
        private AudioClip _fireAudioEffect;
        /// <summary>
        /// Checked on the other bullet during a bullet-to-bullet contact, so only a bullet with
        /// this set can be removed by an opposing one.
        /// </summary>
        [SerializeField, Tooltip("此种子弹是否可以被敌对方的子弹销毁（）。")]
        private bool _canBeDestroyedByBullet = false;
        
        /// <summary>
        /// Extra speed added on top of MovingSpeed, after any buffer scaling, in Move; it stays
        /// zero unless a subclass assigns it.
        /// </summary>
        protected float moveingSpeedAdd;
        protected Rigidbody rb;
        /// <summary>
        /// Seconds since spawn or since the last rebound, compared with LifeTime in Update.
        /// </summary>
        private float destroyTimer;
        /// <summary>
        /// Set once removal has begun; it blocks further movement, lifetime checks and damage, so a
        /// bullet can't hit or despawn twice. Only SetupOnSpawned clears it.
        /// </summary>
        private bool isDestroying;
        /// <summary>
        /// Cached from FauxGravityAttractor.IsActive at spawn; decides whether Initalize updates
        /// the hovering height.
        /// </summary>
        private bool fauxGravity;
        /// <summary>
        /// True after one building rebound; a rebounded bullet cannot rebound again and passes
        /// through later buildings instead of being removed.
        /// </summary>
        private bool isRebound;

        /// <summary>
        ///     获取或设置缓冲池中的子弹撞击粒子效果预制体。
        /// </summary>
        public GameObject HitParticleSystem { get { return _hitParticleSystem; } set { _hitParticleSystem = value; } }

        /// <summary>
        ///     获取或设置射击时子弹发出的声音片段。
        /// </summary>
        public AudioClip FireAudioEffect { get { return _fireAudioEffect; } set { _fireAudioEffect = value; } }
        
        /// <summary>
        ///     获取或设置此种子弹是否可以被敌对方的子弹销毁。
        /// </summary>
        public bool CanBeDestroyedByBullet { get { return _canBeDestroyedByBullet; } set { _canBeDestroyedByBullet = value; } }

        /// <summary>
        ///     获取或设置伤害了目标类型。
        /// </summary>
        public DamageTargetType DamageTarget { get; set; }

        /// <summary>
        ///     获取或设置子弹的伤害值。
        /// </summary>
        public float DamageAmount { get; set; }

        /// <summary>
        ///     获取或设置子弹的移动速度。
        /// </summary>
        public float MovingSpeed { get; set; }

        /// <summary>
        ///     获取或设置子弹的生命周期。
        /// </summary>
        public float LifeTime { get; set; }
        
        #region [Base]

        protected virtual void Awake()
        {
            // Without a running, initialised global pool the object comes from Instantiate, so
            // setup is done here; otherwise it is left to OnSpawned.
            if (!GlobalPools.IsActive || !GlobalPools.Instance.IsInitialised)
            {
                SetupOnSpawned();
            }
        }

        public virtual void OnSpawned(PoolItem poolItem)
        {
            SetupOnSpawned();
        }

        public virtual void OnDespawned(PoolItem poolItem)
        {
            // Only speed and the rebound flag are cleared here; timers, isDestroying and the
            // collider setup are redone by SetupOnSpawned on the next spawn.
            MovingSpeed = 0;
            isRebound = false;
        }
        #endregion

        #region [Framework]
        /// <summary>
        /// Must run right after spawning and before the first Update: a fresh instance has LifeTime
        /// 0, and Update would remove it at once. initPostion is used only as the reference point
        /// for the faux gravity hovering height.
        /// </summary>
        public virtual void Initalize(Vector3 initPostion, DamageTargetType damageTarget, float damageAmount, float movingSpeed, float lifeTime)
        {
            if (fauxGravity)
            {
                GetComponent<FauxGravityBody>().UpdateHoveringHeight(initPostion);
            }

            DamageTarget = damageTarget;
            DamageAmount = damageAmount;
            MovingSpeed = movingSpeed;
            LifeTime = lifeTime;

            // A speed of zero or less makes a stationary bullet: Move skips it, and SetAsStatic
            // keeps physics from moving it.
            if (movingSpeed <= 0)
            {
                SetAsStatic();
            }
        }

        protected virtual void SetupOnSpawned()
        {
            isDestroying = false;
            destroyTimer = 0.0f;
            isRebound = false;

            rb = GetComponent<Rigidbody>();
            fauxGravity = FauxGravityAttractor.IsActive;

            // Every child collider becomes a trigger, so contacts arrive in OnTriggerEnter instead
            // of as physical collisions.
            var colliders = GetComponentsInChildren<Collider>();

            foreach (var coll in colliders)
            {
                coll.isTrigger = true;
            }

            if (fauxGravity)
            {
                FauxGravityAttractor.SetAsFauxGravityBody(gameObject, rb, true);
            }
        }

        protected virtual void SetAsStatic()
        {
            // Checks for the component itself and ignores the fauxGravity field's attractor state.
            var fauxGravityBody = GetComponent<FauxGravityBody>();

            if (fauxGravityBody != null)
            {
                fauxGravityBody.enabled = false;
            }

            // Kinematic and gravity-free, so the rigidbody stays where it was spawned.
            rb.isKinematic = true;
            rb.useGravity = false;
        }
        #endregion

        #region [Update Functions]
        protected virtual void FixedUpdate()
        {
            Move(Time.fixedDeltaTime);
        }

        protected virtual void Move(float deltaTime)
        {
            if (!isDestroying && MovingSpeed > 0)
            {
                var moveSpeed = MovingSpeed;
                
                // Bullets aimed at the player are scaled by the MonsterDeceleration buffer, as the
                // launcher scales its interval; MovingSpeed 4 with MonsterSpeedAddPercent 0.5
                // moves at 6.
                if (DamageTarget == DamageTargetType.Player && EnvironmentBufferManager.IsActive)
                {
                    var bufferData = EnvironmentBufferManager.Instance.GetBufferData(EnvironmentBufferType.MonsterDeceleration);

                    if (bufferData != null)
                    {
                        moveSpeed *= (1.0f + bufferData.MonsterSpeedAddPercent);
                    }
                }

                var movingSpeedTotal = moveSpeed + moveingSpeedAdd;
                // Velocity is zeroed before and after MovePosition so the body carries no momentum
                // of its own; each step moves exactly speed times deltaTime along the bullet's
                // current forward axis.
                rb.velocity = Vector3.zero;
                var movementOffset = transform.TransformDirection(Vector3.forward) * movingSpeedTotal * deltaTime;
                rb.MovePosition(rb.position + movementOffset);
                rb.velocity = Vector3.zero;
            }
        }

        protected virtual void Update()
        {
            if (!isDestroying)
            {
                destroyTimer += Time.deltaTime;

                // A rebound resets destroyTimer and lengthens LifeTime, which extends the flight.
                if (destroyTimer >= LifeTime)
                {
                    isDestroying = true;
                    DestroySelf(false);
                }
            }
        }

        protected virtual void PlayHitParticleSystem()
        {
            // The effect appears at the bullet's current position and rotation; without the pool
            // it is instantiated and given a DelayDestroy based on its effect duration.
            if (HitParticleSystem == null) { return; }

            GameObject hitParticleSystem = null;
            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                hitParticleSystem = GlobalPools.Instance.Spawn(
                    HitParticleSystem, transform.position, transform.rotation, null
                );
            }

            if (hitParticleSystem == null)
            {
                hitParticleSystem = Instantiate(HitParticleSystem, transform.position, transform.rotation);
                hitParticleSystem.AddComponent<DelayDestroy>().DestroySelf(hitParticleSystem.GetEffectsDuration(0.25f));
            }
        }
        #endregion

        #region [Handle Destroy]
        public virtual void DestroySelf(bool playHitParticleSystem)
        {
            // Setting the flag first makes later trigger or Update calls in the same frame do
            // nothing.
            isDestroying = true;
            if (playHitParticleSystem)
            {
                PlayHitParticleSystem();
            }

            // Pooled bullets are handed back for reuse rather than destroyed.
            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                GlobalPools.Instance.Despawn(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }
        #endregion
        
        #region [Handle Damage]
        protected virtual void OnTriggerEnter(Collider other)
        {
            TryDamage(other.gameObject);
        }

        private bool IsDamagable
        {
            // Damage needs a positive amount and a running level; when this is false the bullet
            // still hits and is removed, just without dealing damage.
            get { return DamageAmount > 0 && LevelManager.IsActive && LevelManager.Instance.IsLevelRunning; }
        }
        
        protected virtual void TryDamage(GameObject target)
        {
            if (isDestroying) { return; }

            if (target.CompareTag("Building"))
            {
                // Only bullets that target monsters rebound, only once, and only while the
                // PlayerBulletRebound buffer exists. Example: MovingSpeed 4 with
                // BulletReboundSpeedAddPercent 0.5 becomes 6, and LifeTime 1 with
                // BulletReboundLifeTimeAddPercent 1 becomes 2, counted again from zero.
                if (!isRebound && DamageTarget == DamageTargetType.Monster && EnvironmentBufferManager.IsActive)
                {
                    var bufferData = EnvironmentBufferManager.Instance.GetBufferData(EnvironmentBufferType.PlayerBulletRebound);

                    if (bufferData != null)
                    {
                        MovingSpeed *= (1.0f + bufferData.BulletReboundSpeedAddPercent);
                        LifeTime *= (1.0f + bufferData.BulletReboundLifeTimeAddPercent);
                        destroyTimer = 0;

                        // Turns the bullet about its own up axis by roughly 110 to 160 degrees, to
                        // a side chosen at random, so it heads back away from the building.
                        if (UnityEngine.Random.value > 0.5f)
                        {
                            transform.Rotate(Vector3.up, UnityEngine.Random.Range(-110, -160), Space.Self);
                        }
                        else
                        {
                            transform.Rotate(Vector3.up, UnityEngine.Random.Range(110, 160), Space.Self);
                        }

                        PlayHitParticleSystem();
                        isRebound = true;

                        return;
                    }
                }

                // A rebounded bullet passes through buildings.
                if (!isRebound)
                {
                    DestroySelf(true);
                }
            }
            else if (target.CompareTag("Monster"))
            {
                // Bullets aimed at the player pass through monsters untouched.
                if (DamageTarget == DamageTargetType.Monster)
                {
                    if (IsDamagable)
                    {
                        var monster = target.GetComponent<MonsterController>();

                        if (monster != null)
                        {
                            monster.TakeDamage(DamageAmount);
                        }
                    }

                    // Removed on hitting a monster even when no damage was dealt.
                    DestroySelf(true);
                }
            }
            else if (target.CompareTag("Player"))
            {
                if (DamageTarget == DamageTargetType.Player)
                {
                    if (IsDamagable && PlayerController.IsActive)
                    {
                        PlayerController.Instance.TakeDamage(DamageAmount);
                    }

                    DestroySelf(true);
                }
            }
            else
            {
                // Any other contact is checked for a bullet; bullets that share a DamageTarget
                // ignore each other.
                var bullet = target.GetComponent<DefaultBullet>();

                if (bullet != null)
                {
                    // Only the other bullet's CanBeDestroyedByBullet decides the outcome; when it
                    // is set, both bullets are removed and only this one shows a hit effect.
                    if (bullet.DamageTarget != DamageTarget && bullet.CanBeDestroyedByBullet)
                    {
                        bullet.DestroySelf(false);
                        DestroySelf(true);
                    }
                }
            }
        }
        #endregion
    }
}
