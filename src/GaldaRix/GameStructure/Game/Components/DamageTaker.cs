/*
 * A moving trigger projectile that travels at a fixed local velocity, damages a Player or Monster
 * it touches, then plays a hit sound and effect and removes itself. Awake and OnSpawned both run
 * Initialize so a pooled copy starts clean, and OnDespawned clears the flags. Update moves it and
 * removes it after DelaySecondsToDestory seconds without a hit. OnTriggerEnter leads to
 * TryTakeDamage, which marks the hit and schedules removal 0.1 s later. Removal returns the object
 * to the global pool when the pool is ready, and destroys it otherwise.
 */
using BeautifulTransitions.Scripts.Shake.Components;
using GameFramework.GameObjects;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.Helper.Utils;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using ProPooling;
using ProPooling.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.Components
{
    [RequireComponent(typeof(Rigidbody))]
    public class DamageTaker : MonoBehaviour, IPoolComponent
    {
        #region  Configurations

        [Header("Shake Camera")]
        [Tooltip("撞击时是否震屏")]
        public bool ShakeCameraOnCollision;
        [Tooltip("震屏持续时间")]
        [GameFramework.EditorExtras.DisableIf("!ShakeCameraOnCollision")]
        public float ShakeCameraDuration = 0.6f;
        [Tooltip("在0到1范围内开始衰减（减慢）运动的持续时间的相对偏移量。")]
        [Range(0, 1)]
        [GameFramework.EditorExtras.DisableIf("!ShakeCameraOnCollision")]
        public float ShakeCameraDecayStart = 0.5f;
        [Tooltip("震屏振幅")]
        [GameFramework.EditorExtras.DisableIf("!ShakeCameraOnCollision")]
        public Vector3 ShakeCameraRange = Vector3.one;

        [Header("Options")]
        [Tooltip("移动速度（使用负数值反方向坠落）")]
        public Vector3 MovingSpeed = new Vector3(0, 0, 2f);
        [Tooltip("如果在规定时间内未触碰任何对象，则自动销毁")]
        public float DelaySecondsToDestory = 10f;
        [Tooltip("是否可以对怪物造成伤害")]
        public bool EnableDamageToMonster = true;
        [Tooltip("对怪物造成伤害的数值")]
        [GameFramework.EditorExtras.DisableIf("!EnableDamageToMonster")]
        public float DamageToMonsterValue = 10f;
        [Tooltip("是否可以对玩家造成伤害")]
        public bool EnableDamageToPlayer;
        [Tooltip("对玩家造成伤害的数值")]
        [GameFramework.EditorExtras.DisableIf("!EnableDamageToPlayer")]
        public float DamageToPlayerValue = 10f;
        [Tooltip("缓冲池中的子弹撞击粒子效果预制体。")]
        public GameObject HitParticleSystem;
        [Tooltip("碰撞声效")]
        public AudioClip AudioClip;

        #endregion

        /// <summary>
        /// isDestroying stops movement and hits once removal starts; isDamaged blocks a second hit
        /// during the 0.1 s before removal.
        /// </summary>
        private bool isDestroying;
        private bool isDamaged;
        private float destroyTimer;

        public PoolItem CustomPoolItem { get; set; }

        void Awake()
        {
            Initialize();
        }

        public void OnSpawned(PoolItem poolItem)
        {
            Initialize();
        }

        public void OnDespawned(PoolItem poolItem)
        {
            ResetVariables();
        }

        private void ResetVariables()
        {
            isDestroying = false;
            isDamaged = false;
            destroyTimer = 0;
        }

        private void Initialize()
        {
            ResetVariables();

            //自动将自身的子级碰撞器 设置为触发器
            foreach (Collider childCollider in GetComponentsInChildren<Collider>())
            {
                // Child colliders become triggers and the body kinematic without gravity, so
                // contact arrives through OnTriggerEnter and motion comes only from Update.
                childCollider.isTrigger = true;
            }
            Rigidbody body = GetComponent<Rigidbody>();
            if (body != null)
            {
                body.isKinematic = true;
                body.useGravity = false;
            }
        }

        void Update()
        {
            if (!isDestroying)
            {
                transform.Translate(MovingSpeed * Time.deltaTime);

                destroyTimer += Time.deltaTime;
                // For example, with the 10 s default and no hit, it removes itself on the first
                // frame at or past 10 s, without the hit effect.
                if (destroyTimer >= DelaySecondsToDestory)
                {
                    isDestroying = true;
                    destroyTimer = 0;
                    DestroySelf();
                }
            }
        }

        /// <summary>
        /// 销毁自身
        /// </summary>
        /// <param name="playHitParticleSystem"></param>
        public void DestroySelf(bool playHitParticleSystem = false)
        {
            isDestroying = true;
            destroyTimer = 0;

            if (playHitParticleSystem)
            {
                //撞击墙体时也播放撞击粒子效果
                PlayHitParticleSystem();
            }

            //销毁对象
            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                // Returns to the pool only when the pool exists and is initialised; otherwise the
                // object is destroyed.
                GlobalPools.Instance.Despawn(gameObject);
            }
            else
            {
                Destroy(gameObject);
            }
        }

        /// <summary>
        /// 播放碰撞粒子动画
        /// </summary>
        private void PlayHitParticleSystem()
        {
            // The sound plays even when no HitParticleSystem is set.
            if (GameManager.IsActive && AudioClip != null)
            {
                GameManager.Instance.PlayEffect(AudioClip, 1f, 1f);
            }

            if (HitParticleSystem == null)
            {
                return;
            }

            //从缓冲池中取出，或实例化
            GameObject hitInstance = null;
            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                hitInstance = GlobalPools.Instance.Spawn(HitParticleSystem, transform.position, transform.rotation, null);
            }
            // Covers both a missing pool and a pool Spawn that returned nothing; the plain
            // instance gets a DelayDestroy component so it is removed after its effects' duration.
            if (hitInstance == null)
            {
                hitInstance = Instantiate(HitParticleSystem, transform.position, transform.rotation);
                hitInstance.AddComponent<DelayDestroy>().DestroySelf(hitInstance.GetEffectsDuration(0.25f));
            }
        }

        void OnTriggerEnter(Collider other)
        {
            TryTakeDamage(other.gameObject);
        }

        /// <summary>
        /// Short delay between the hit and removal; isDamaged keeps further trigger contacts from
        /// dealing damage during it.
        /// </summary>
        System.Collections.IEnumerator DelayDestroy()
        {
            yield return new WaitForSeconds(0.1f);
            DestroySelf();
        }

        /// <summary>
        /// 尝试对目标对象扣掉血量
        /// </summary>
        /// <param name="target"></param>
        private void TryTakeDamage(GameObject target)
        {
            // Ignores hits once the projectile has hit or removal has begun, so one projectile
            // cannot damage again.
            if (isDestroying || isDamaged)
            {
                return;
            }
            // The camera shakes on any first contact, before the target is checked, including
            // walls and contacts while the player is not ready.
            if (ShakeCameraOnCollision && ShakeCamera.IsActive)
            {
                ShakeCamera.Instance.Shake(ShakeCameraDuration, ShakeCameraRange, ShakeCameraDecayStart);
            }

            // Without a ready player, no damage is dealt and the projectile is removed at once
            // with its hit effect.
            if (!PlayerController.IsActive || !PlayerController.Instance.IsReady)
            {
                DestroySelf(true);
                return;
            }

            //对玩家造成伤害
            if (EnableDamageToPlayer && DamageToPlayerValue != 0 && target.CompareTag("Player") && PlayerController.IsActive)
            {
                // Only a target tagged Player takes damage here, and a DamageToPlayerValue of 0
                // deals none.
                PlayerController.Instance.TakeDamage(DamageToPlayerValue);
            }

            //对怪兽造成伤害
            if (EnableDamageToMonster && DamageToMonsterValue != 0 && target.CompareTag("Monster"))
            {
                // A Monster-tagged object without a MonsterController on the same object is hit
                // but not damaged.
                MonsterController controller = target.GetComponent<MonsterController>();
                if (controller != null)
                {
                    controller.TakeDamage(DamageToMonsterValue);
                }
            }

            //播放撞击音效，销毁自身
            if (!isDamaged)
            {
                isDamaged = true;
                PlayHitParticleSystem();
                // Every contact that got this far, even one with an untagged object, counts as the
                // hit and ends the projectile.
                StartCoroutine(DelayDestroy());
            }
        }
    }
}
