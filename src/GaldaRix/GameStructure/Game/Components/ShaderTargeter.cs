/*
 * Animates float shader properties on the materials of every child renderer to show spawning,
 * hurting and dying. OnSpawn and OnDeath set a start value and raise a flag. Update then moves the
 * value toward its target at a fixed rate per second until it reaches or passes the target. The
 * end of spawning calls the OnEndSpawn hook, and the end of dying destroys the game object. OnHurt
 * sets a flash value that Update resets after hurtKeepSeconds. Renderers are cached in Awake, so
 * these calls work only after Awake has run.
 */
using UnityEngine;

namespace GaldaRix.GameStructure.Game.Components
{
    public class ShaderTargeter : MonoBehaviour
    {
        [Header("Spawn")]
        public string[] spawnVectorNames = { "Vector1_B9602266", "Vector1_AF44520E" };

        /// <summary>
        /// Change per second: from 1 to 0 at 0.35 takes about 2.86 seconds.
        /// </summary>
        public float spawnVectorSpeed = 0.35f;
        public float spawnVectorFrom = 1f;
        /// <summary>
        /// Left at 0, so with the default from of 1 the spawn ramp runs downward.
        /// </summary>
        public float spawnVectroTo;

        [Header("Death")]
        public string[] deathVectorNames = { "Vector1_B9602266", "Vector1_AF44520E" };

        public float deathVectorSpeed = 0.35f;
        public float deathVectorFrom;
        /// <summary>
        /// With deathVectorFrom at 0, the death ramp runs upward from 0 to 1.
        /// </summary>
        public float deathVectroTo = 1f;

        [Header("Hurt")]
        public string[] hurtVectorNames = { "Vector1_8B51E322" };

        public float hurtKeepSeconds = 0.1f;
        public float hurtVectorMin = 0f;
        public float hurtVectorMax = 0.5f;

        /// <summary>
        /// Both arrays are filled once in Awake, so renderers added under this object later are
        /// never updated.
        /// </summary>
        private SkinnedMeshRenderer[] skinnedMeshRenderers;
        private MeshRenderer[] meshRenderers;

        private float spawnVector;
        private float deathVector;
        /// <summary>
        /// Accumulates only while isHurting and is reset to 0 when the flash ends.
        /// </summary>
        private float hurtTimer;

        private bool isSpawning = false;
        private bool isHurting = false;
        private bool isDying = false;

        protected virtual void Awake()
        {
            this.skinnedMeshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            this.meshRenderers = GetComponentsInChildren<MeshRenderer>();
        }

        /// <summary>
        /// Renderer.material gives each renderer its own material instance, so changes do not reach
        /// other objects sharing the asset.
        /// </summary>
        protected void SetVector(float value, string[] vectors)
        {
            foreach (var skinnedMeshRenderer in this.skinnedMeshRenderers)
            {
                foreach (var vectorName in vectors)
                {
                    if (skinnedMeshRenderer.material.HasProperty(vectorName))
                    {
                        skinnedMeshRenderer.material.SetFloat(vectorName, value);
                    }
                }
            }

            foreach (var meshRenderer in this.meshRenderers)
            {
                foreach (var vectorName in vectors)
                {
                    if (meshRenderer.material.HasProperty(vectorName))
                    {
                        meshRenderer.material.SetFloat(vectorName, value);
                    }
                }
            }
        }

        public virtual void OnSpawn()
        {
            // The start value is written at once so the first frame already shows it before Update
            // advances it.
            this.spawnVector = this.spawnVectorFrom;
            this.SetVector(this.spawnVector, this.spawnVectorNames);
            this.isSpawning = true;
        }

        /// <summary>
        /// Called from Update once the spawn ramp has passed its target; empty here for subclasses
        /// to override.
        /// </summary>
        public virtual void OnEndSpawn()
        {
        }

        /// <summary>
        /// A repeated hurt during a flash does not reset hurtTimer, so the flash still ends
        /// hurtKeepSeconds after the first hit.
        /// </summary>
        public virtual void OnHurt()
        {
            this.SetVector(this.hurtVectorMax, this.hurtVectorNames);
            this.isHurting = true;
        }

        /// <summary>
        /// Since Update tests isDying before isSpawning, starting death halts any running spawn
        /// ramp.
        /// </summary>
        public virtual void OnDeath()
        {
            this.deathVector = this.deathVectorFrom;
            this.SetVector(this.deathVector, this.deathVectorNames);
            this.isDying = true;
        }

        protected virtual void Update()
        {
            if (this.isHurting)
            {
                // With hurtKeepSeconds 0.1 at 60 frames per second, the flash lasts about 6
                // frames.
                this.hurtTimer += Time.deltaTime;
                if (this.hurtTimer >= this.hurtKeepSeconds)
                {
                    this.SetVector(this.hurtVectorMin, this.hurtVectorNames);
                    this.isHurting = false;
                    this.hurtTimer = 0;
                }
            }

            if (this.isDying)
            {
                // Direction follows the sign of to minus from, so death may run upward or
                // downward; with from equal to to the step is +1 and neither test below is true,
                // so the death never ends.
                int changeValue = this.deathVectorFrom > this.deathVectroTo ? -1 : 1;
                this.deathVector += changeValue * this.deathVectorSpeed * Time.deltaTime;
                this.SetVector(this.deathVector, this.deathVectorNames);

                // The value is not clamped, so the last one written can overshoot: from 0 toward 1
                // it may end near 1.005 before the object is destroyed.
                if ((this.deathVectorFrom < this.deathVectroTo && this.deathVector >= this.deathVectroTo) || (this.deathVectorFrom > this.deathVectroTo && this.deathVector <= this.deathVectroTo))
                {
                    this.isDying = false;
                    // Destroy takes effect at the end of the frame, and clearing isDying first
                    // keeps the ramp from running again.
                    Destroy(this.gameObject);
                }
            }
            else if (this.isSpawning)
            {
                // Direction is chosen the same way as for death, and the end test below also
                // allows overshoot.
                int changeValue = this.spawnVectorFrom > this.spawnVectroTo ? -1 : 1;
                this.spawnVector += changeValue * this.spawnVectorSpeed * Time.deltaTime;
                this.SetVector(this.spawnVector, this.spawnVectorNames);

                if ((this.spawnVectorFrom < this.spawnVectroTo && this.spawnVector >= this.spawnVectroTo) || (this.spawnVectorFrom > this.spawnVectroTo && this.spawnVector <= this.spawnVectroTo))
                {
                    this.isSpawning = false;
                    // The flag is cleared before the hook runs, so an override may call OnSpawn
                    // again to restart the ramp.
                    this.OnEndSpawn();
                }
            }
        }
    }
}
