/*
 * Drives a player's hit feedback, health bar display and death and relive effects.
 * HandleHealthChanged shakes the camera, sets the hurt shader value to its maximum and opens the
 * health bar. Update then counts down the hurt time, moves the bar's shader value toward its
 * target, and hides the bar once its display time and fade have run out. These timers and flags
 * are shared between the handler and Update. HandleDeath and HandleRelive spawn their effect from
 * the global pool, or instantiate a copy that destroys itself. Awake must cache the renderers
 * before any handler has an effect.
 */
using UnityEngine;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.Helper.Utils;
using ProPooling.Components;
using BeautifulTransitions.Scripts.Shake.Components;
using GaldaRix.GameStructure.Launcher.Components;

namespace GaldaRix.GameStructure.Players.Components
{
    /// <summary>
    /// 玩家角色被攻击效果管理器
    /// </summary>
    public class PlayerEffectsManager : MonoBehaviour
    {
        /// <summary>
        /// 玩家角色血条显示持续时间
        /// </summary>
        [Tooltip("玩家角色血条显示持续时间")]
        public float healthBarDuration = 2f;
        /// <summary>
        /// 玩家角色血条渐隐速度
        /// </summary>
        [Tooltip("玩家角色血条渐隐速度")]
        public float healthBarFadeSpeed = 1f;
        /// <summary>
        /// 玩家角色血条逐渐渐少的速度   
        /// </summary>
        [Tooltip("玩家角色血条逐渐渐少的速度")]
        public float healthDecreaseSpeed = 1f;
        /// <summary>
        /// 玩家角色血条（通过MeshRender改变血条长度）
        /// </summary>
        [Tooltip("玩家角色血条（通过MeshRender改变血条长度）")]
        public GameObject healthBar;
        /// <summary>
        /// Shader float that holds the inverse of the health fraction, so a larger value means a
        /// shorter bar.
        /// </summary>
        const string healthBarVector = "Vector1_4C68E8DA";
        MeshRenderer[] healthMeshRenderers;
        /// <summary>
        /// Target for that shader value, in the same inverted form: health 0.7 gives 0.3.
        /// </summary>
        float targetPercentage;

        bool isHealthBarShowing = false;
        bool isHealthBarFading = false;
        float healthBarColorAlpha = 0;
        /// <summary>
        /// Seconds since the last health change; each new change resets it, which keeps the bar
        /// visible.
        /// </summary>
        float healthBarTimer = 0;

        /// <summary>
        /// 被击效果持续时间
        /// </summary>
        [Tooltip("被击效果持续时间")]
        public float hurtKeepSeconds = 0.1f;
        readonly float hurtVectorMin = 0;
        readonly float hurtVectorMax = 0.5f;
        /// <summary>
        /// Each listed property is written only on materials that expose it.
        /// </summary>
        readonly string[] shaderHurtVectors = { "Vector1_72D9AEE4" };
        SkinnedMeshRenderer[] meshRenderers;
        float hurtTimer;
        bool isHurting;

        private void Awake()
        {
            // Renderers are cached once here, so children added later never get the hurt value.
            this.meshRenderers = GetComponentsInChildren<SkinnedMeshRenderer>();
            if(this.healthBar != null)
            {
                this.healthMeshRenderers = this.healthBar.GetComponentsInChildren<MeshRenderer>();
                // The bar stays hidden until the first health change.
                this.healthBar.SetActive(false);
            }
        }

        /// <summary>
        /// 设置玩家角色被击效果
        /// </summary>
        void SetHurtVector(float value)
        {
            // While the controller is absent or not ready, writes are skipped, including the reset
            // that Update sends.
            if (!PlayerController.IsActive || !PlayerController.Instance.IsReady || this.meshRenderers == null)
            {
                return;
            }

            foreach (SkinnedMeshRenderer meshRenderer in this.meshRenderers)
            {
                foreach (string propertyName in shaderHurtVectors)
                {
                    // Reading material gives each renderer its own material instance, so objects
                    // that share the source material are unaffected.
                    if (meshRenderer.material.HasProperty(propertyName))
                    {
                        meshRenderer.material.SetFloat(propertyName, value);
                    }
                }
            }
        }

        /// <summary>
        /// 处理重生效果
        /// </summary>
        public void HandleRelive(PlayerCharacterContext context)
        {
            // Every DefaultBullet in the scene is cleared, even when no context or effect is
            // supplied.
            DefaultBullet[] bullets = FindObjectsOfType<DefaultBullet>();
            foreach(DefaultBullet bullet in bullets)
            {
                bullet.DestroySelf(true);
            }

            if (context == null || context.ReliveEffect == null)
            {
                return;
            }

            GameObject effectInstance = null;

            // The effect is raised by the model radius above the object's pivot.
            Vector3 spawnPoint = transform.position + Vector3.up * context.ModelRadius;

            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                effectInstance = GlobalPools.Instance.Spawn(context.ReliveEffect, spawnPoint, transform.rotation);
            }

            // The copy is made when the pool is inactive, not initialised or returns nothing.
            // DelayDestroy removes it after the effect's duration.
            if (effectInstance == null)
            {
                effectInstance = Instantiate(context.ReliveEffect, spawnPoint, transform.rotation);
                effectInstance.AddComponent<DelayDestroy>().DestroySelf(effectInstance.GetEffectsDuration());
            }
        }

        /// <summary>
        /// 处理死亡效果
        /// </summary>
        public void HandleDeath(PlayerCharacterContext context)
        {
            // The sound is played before the effect check, so it still plays when the context has
            // no death effect.
            if(GameManager.IsActive && context != null && context.DeathAudioClip != null)
            {
                GameManager.Instance.PlayEffect(context.DeathAudioClip);
            }

            if (context == null || context.DeathEffect == null)
            {
                return;
            }

            GameObject effectInstance = null;

            Vector3 spawnPoint = transform.position + Vector3.up * context.ModelRadius;

            if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
            {
                effectInstance = GlobalPools.Instance.Spawn(context.DeathEffect, spawnPoint, transform.rotation);
            }

            if(effectInstance == null)
            {
                effectInstance = Instantiate(context.DeathEffect, spawnPoint, transform.rotation);
                effectInstance.AddComponent<DelayDestroy>().DestroySelf(effectInstance.GetEffectsDuration());
            }
        }

        /// <summary>
        /// 重置角色血条
        /// </summary>
        public void ResetHealthBar(float percent)
        {
            if(this.healthMeshRenderers != null)
            {
                foreach(MeshRenderer meshRenderer in this.healthMeshRenderers)
                {
                    if(meshRenderer.material.HasProperty(healthBarVector))
                    {
                        // Sets the bar at once without animating: percent 0.25 writes 0.75.
                        meshRenderer.material.SetFloat(healthBarVector, Mathf.Clamp01(1f - percent));
                    }
                }
            }
        }

        /// <summary>
        /// 处理角色血条变化
        /// </summary>
        public void HandleHealthChanged(float percent)
        {
            if(ShakeCamera.IsActive)
            {
                ShakeCamera.Instance.Shake();
            }

            // hurtTimer is not reset here. If a second hit lands 0.05 s after the first, the value
            // still returns to the minimum at the first hit's 0.1 s mark.
            SetHurtVector(this.hurtVectorMax);
            isHurting = true;

            if (this.healthMeshRenderers != null)
            {
                if(percent < 0)
                {
                    percent = 0;
                }

                // For example, percent 1.2 clamps to a target of 0.
                targetPercentage = Mathf.Clamp01(1f - percent);
                isHealthBarShowing = true;
                isHealthBarFading = false;
        
                // Restarts the display window and full alpha, and cancels any fade in progress.
                healthBarColorAlpha = 1;
                healthBarTimer = 0;
                
                healthBar.SetActive(true);
                              
            }
        }

        private void Update()
        {
            if(isHurting)
            {
                hurtTimer += Time.deltaTime;
                if (hurtTimer >= this.hurtKeepSeconds)
                {
                    SetHurtVector(this.hurtVectorMin);
                    isHurting = false;
                    hurtTimer = 0;
                }
            }

            if(isHealthBarShowing)
            {
                // The renderer array is non-null here, because the showing flag is only set when
                // it exists.
                foreach (MeshRenderer meshRenderer in this.healthMeshRenderers)
                {
                    if (meshRenderer.material.HasProperty(healthBarVector))
                    {
                        float value = meshRenderer.material.GetFloat(healthBarVector);
                        if (value != targetPercentage)
                        {
                            // The value only increases, so the bar only shrinks over time. At
                            // speed 1 and a frame of 0.1 s, a value of 0.2 moves to 0.3 and
                            // reaches a target of 0.5 after 0.3 s. If the current value is above
                            // the target, the clamp below snaps it straight to the target.
                            value += healthDecreaseSpeed * Time.deltaTime;
                            if (value > targetPercentage)
                            {
                                value = targetPercentage;
                            }
                            meshRenderer.material.SetFloat(healthBarVector, value);
                        }
                    }
                }

                healthBarTimer += Time.deltaTime;
                // With the defaults, fading starts 2 s after the last change. The alpha drops from
                // 1 to 0 over the next second, and then the bar is hidden.
                if(healthBarTimer >= healthBarDuration)
                {
                    isHealthBarFading = true;
                }

                if (isHealthBarFading)
                {
                    healthBarColorAlpha -= healthBarFadeSpeed * Time.deltaTime;
                    if(healthBarColorAlpha <= 0)
                    {
                        isHealthBarShowing = false;
                        isHealthBarFading = false;

                        this.healthBar.SetActive(false);
                    }
                }
            }
        }
        
    }
}
