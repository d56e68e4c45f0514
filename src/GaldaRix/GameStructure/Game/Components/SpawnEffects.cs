/*
 * Plays optional effect prefabs at this object's position plus an offset when it starts and again
 * when it is destroyed. Spawn takes a clone from GlobalPools when the pool is active and
 * initialised. Otherwise it instantiates one that destroys itself after the effect's duration.
 */
using GameFramework.GameObjects.Components;
using GameFramework.Helper.Utils;
using ProPooling.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.Components
{
    public class SpawnEffects : MonoBehaviour
    {
        [Header("Starting")]
        [Tooltip("生成时播放的例子特效")]
        public GameObject startEffect;

        [Tooltip("生成时播放的例子特效相对于当前对象的位置偏移")]
        public Vector3 startOffset = Vector3.zero;

        [Header("Destroying")]
        [Tooltip("销毁时播放的例子特效")]
        public GameObject destroyEffect;

        [Tooltip("销毁时播放的例子特效相对于当前对象的位置偏移")]
        public Vector3 destroyOffset = Vector3.zero;

        private void Start()
        {
            if (this.startEffect != null)
            {
                this.Spawn(this.startEffect, this.startOffset);
            }
        }

        private void OnDestroy()
        {
            // OnDestroy also runs when the scene unloads, so the destroy effect is spawned then as
            // well.
            if (this.destroyEffect != null)
            {
                this.Spawn(this.destroyEffect, this.destroyOffset);
            }
        }

        private void Spawn(GameObject effect, Vector3 offset)
        {
            GameObject clone = null;
            // The offset is added in world space and does not rotate with the object.
            Vector3 position = this.transform.position + offset;
            //优先从对象池获取一个
            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                clone = GlobalPools.Instance.Spawn(effect, position, transform.rotation, null);
            }

            //如果取不到则Instantiate一个
            if (clone == null)
            {
                // Reached when pooling is unavailable or the pool returns nothing.
                clone = Instantiate(effect, position, this.transform.rotation);
                // Only instantiated clones get a DelayDestroy; pooled clones are left as the pool
                // returned them.
                clone.AddComponent<DelayDestroy>().DestroySelf(clone.GetEffectsDuration(0.25f));
            }
        }
    }
}
