/*
 * Turret that clones bullet launchers onto its mount points and runs a timed life cycle each
 * frame: it waits PrepareAnimationSeconds, fires all launchers and drives the fire animation until
 * DelayDestroy runs out, then plays the end animation for DestroyAnimationSeconds and removes
 * itself. Losing the player, or the player not being ready, starts that removal at once. Removal
 * goes through ShaderTargeter.OnDeath when that component is present; otherwise the GameObject is
 * destroyed.
 */
using System.Collections.Generic;
using GameFramework.GameObjects.Components;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Players.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Launcher.Components
{
    public class BatteryBulletLauncher : MonoBehaviour
    {
        [Header("Basic Properties")]
        [Tooltip("子弹攻击对象")]
        public DamageTargetType damageTarget = DamageTargetType.Monster;
        [Tooltip("炮台跟随角色模型旋转的速度，数值越大越生硬")]
        public float RotateSpeed = 15f;
        [Tooltip("炮台准备就绪后持续多长时间（秒）后自动销毁，设置为小于等于 0 则不自动销毁")]
        public float DelayDestroy = 20;
        [Header("Launchers")]
        [Tooltip("武器列表")]
        public LauncherMountPoint[] LauncherMountPoints;

        /// <summary>
        /// Optional component; when present it receives OnSpawn at start and takes over the death
        /// effect.
        /// </summary>
        ShaderTargeter shaderTargeter;
        readonly List<DefaultBulletLauncher> launchers = new List<DefaultBulletLauncher>();
        /// <summary>
        /// Set once OnDeath has been called; from then on Update does nothing.
        /// </summary>
        bool isShaderDying;
        bool isDestroying;
        /// <summary>
        /// destroyTimer measures time since removal began; timer measures time since the first
        /// update.
        /// </summary>
        float destroyTimer;
        float timer;

        void Start()
        {
            shaderTargeter = GetComponent<ShaderTargeter>();
            // An Animator assigned in the inspector takes priority; otherwise the first one found
            // in the children is used.
            if (Animator == null)
            {
                Animator = GetComponentInChildren<Animator>();
            }
            if (Animator != null && !string.IsNullOrEmpty(FireAnimationSpeedParameter))
            {
                Animator.SetFloat(FireAnimationSpeedParameter, FireAnimationSpeed);
            }
            if (shaderTargeter != null)
            {
                shaderTargeter.OnSpawn();
            }
            if (LauncherMountPoints != null)
            {
                // Without mount points the turret still animates and times out, but it fires
                // nothing.
                CreateLaunchers();
            }
        }

        void CreateLaunchers()
        {
            for (var i = 0; i < LauncherMountPoints.Length; i++)
            {
                var mountPoint = LauncherMountPoints[i];
                // A mount point with no launcher or point gets no launcher.
                var launcher = InstantiateLauncher(mountPoint.Launcher, mountPoint.Point);
                if (launcher != null)
                {
                    launchers.Add(launcher);
                }
            }
        }

        /// <summary>
        /// Returns null when the prefab or the mount transform is missing; otherwise the clone gets
        /// this turret's damage target before Setup binds it to the mount point.
        /// </summary>
        DefaultBulletLauncher InstantiateLauncher(DefaultBulletLauncher original, Transform gunEnd)
        {
            if (original == null || gunEnd == null) return null;
            var cloneObject = Instantiate(original.gameObject);
            var cloneLauncher = cloneObject.GetComponent<DefaultBulletLauncher>();
            cloneLauncher.DamageTarget = damageTarget;
            cloneLauncher.Setup(gunEnd);
            return cloneLauncher;
        }

        void Fire()
        {            
            foreach (var launcher in launchers)
            {
                launcher.Fire(0f, true);
            }
        }

        [Header("Fire")]
        [Tooltip("炮台开火动画控制变量")]
        public string FireParameter = "Fire";
        [Tooltip("炮台开火动画控制变量类型")]
        public ParameterType FireParameterType = ParameterType.Boolean;
        [Tooltip("炮台开火动画速度变量")]
        public string FireAnimationSpeedParameter = "FireSpeed";
        [Tooltip("炮台开火动画速度")]
        public float FireAnimationSpeed = 1f;
        public Animator Animator;

        [Tooltip("炮台启动准备时间（之后进入射击状态）")]
        public float PrepareAnimationSeconds;
        [Tooltip("炮台准备就绪后，是否随着角色模型一起旋转")]
        public bool RotateWithCharacter = false;

        [Header("Destroy")]
        [Tooltip("炮台收起动画控制变量")]
        public string EndedParameter = "Ended";
        [Tooltip("炮台收起动画控制变量类型")]
        public ParameterType EndedParameterType;
        [Tooltip("炮台销毁动画持续时间")]
        public float DestroyAnimationSeconds;

        private void Update()
        {
            if (isShaderDying)
            {
                return;
            }
            // Checked on every frame before the timers, so losing the player cuts both the
            // preparation phase and the firing phase short.
            if (!PlayerController.IsActive || !PlayerController.Instance.IsReady)
            {
                isDestroying = true;
            }

            if (isDestroying)
            {
                // If DestroyAnimationSeconds is 0 or less, the first removal frame skips the end
                // animation and goes straight to OnDeath or Destroy.
                destroyTimer += Time.deltaTime;
                if (destroyTimer < DestroyAnimationSeconds)
                {
                    // The end parameter is set on every frame of the window, so the Trigger
                    // variant fires repeatedly.
                    if (Animator != null && !string.IsNullOrEmpty(EndedParameter))
                    {
                        if (EndedParameterType == ParameterType.Boolean)
                        {
                            Animator.SetBool(EndedParameter, true);
                        }
                        else
                        {
                            Animator.SetTrigger(EndedParameter);
                        }
                    }
                }
                else if (shaderTargeter != null)
                {
                    // The flag is set before OnDeath, so later frames return early and OnDeath is
                    // called only once.
                    isShaderDying = true;
                    shaderTargeter.OnDeath();
                }
                else
                {
                    Destroy(gameObject);
                }
                return;
            }

            // Nothing fires during the preparation time.
            timer += Time.deltaTime;
            if (timer < PrepareAnimationSeconds)
            {
                return;
            }
            if (RotateWithCharacter)
            {
                var targetRotation = Quaternion.Euler(PlayerController.Instance.Context.transform.localRotation.eulerAngles);
                // Lerping by RotateSpeed × deltaTime eases toward the player's rotation: at a
                // speed of 15 and 60 fps, each frame closes about a quarter of the remaining
                // angle.
                transform.localRotation = Quaternion.Lerp(transform.localRotation, targetRotation, RotateSpeed * Time.deltaTime);
            }
            // With PrepareAnimationSeconds at 1.5 and DelayDestroy at 20, the turret fires from
            // 1.5 s to 21.5 s; a DelayDestroy of 0 or less keeps it firing until the player is
            // lost.
            if (DelayDestroy <= 0 || timer < (PrepareAnimationSeconds + DelayDestroy))
            {
                if (Animator != null && !string.IsNullOrEmpty(FireParameter))
                {
                    if (FireParameterType == ParameterType.Boolean)
                    {
                        Animator.SetBool(FireParameter, true);
                    }
                    else
                    {
                        Animator.SetTrigger(FireParameter);
                    }
                }
                Fire();
            }
            else
            {
                isDestroying = true;
            }
        }

        /// <summary>
        /// Chooses whether an animator parameter is driven with SetTrigger or with SetBool(true).
        /// </summary>
        public enum ParameterType
        {
            Trigger,
            Boolean
        }
    }
}
