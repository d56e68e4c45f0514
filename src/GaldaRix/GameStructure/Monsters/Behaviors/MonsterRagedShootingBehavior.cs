/*
 * Monster rage attack: plays the "Anger" clip once, waits delayShootingSeconds, fires the raged
 * launcher every Update for ragedDuration, then waits delayEndingSeconds and succeeds. All timing
 * uses real time since the first Update.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using System;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Behaviors
{
    [Serializable]
    [Behavior("Monster Raged Shooting", Path = "Monster/Monster Raged Shooting")]
    public class MonsterRagedShootingBehavior : BaseMonsterShootingBehavior
    {
        [Tooltip("开启延时：动画开始，延时多长时间（秒）开始射击")]
        public float delayShootingSeconds = 0;
        [Tooltip("**不包含**开启延时以及结束延时时间的狂暴射击时长（或动画时长）")]
        public float ragedDuration = 1f;
        [Tooltip("结束延时：弹幕结束后，延时多长时间（秒）结束行为（结束动画）")]
        public float delayEndingSeconds = 0;
        
        private MonsterRagedBulletLauncher launcher;//buffer
        private MonsterController ctrl;//buffer
        private bool started;
        private float timer = -1;

        protected override void Initialize()
        {
            ctrl = gameObject.GetComponent<MonsterController>();
            if (ctrl != null && LauncherData != null)
            {
                launcher = ctrl.CreateRagedLauncher(LauncherData);
            }
            started = false;
            timer = -1;
        }

        public override void LogicReset()
        {
            base.LogicReset();
            started = false;
            timer = -1;
        }

        public override void LogicHalted()
        {
            base.LogicHalted();
            // Returns to Idle instead of keeping the halted state.
            LogicState = BehaviorState.Idle;
        }

        protected override BehaviorState Update()
        {
            if (ctrl == null || ctrl.IsMonsterDead || launcher == null || PlayerController.Instance == null || !PlayerController.Instance.IsReady)
            {
                return BehaviorState.Failure;
            }

            if (!started)
            {
                ctrl.PlayAnimatorClip("Anger");
                started = true;
            }

            if (timer < 0f)
            {
                // The first Update only stamps the start and returns Running, so no shot fires on
                // that frame.
                timer = Time.realtimeSinceStartup;
                return BehaviorState.Running;
            }

            float time = Time.realtimeSinceStartup - timer;

            // With a delay of 0.5, a duration of 1 and an ending delay of 0.3, it fires on every
            // frame from 0.5 to 1.5 s and succeeds at 1.8 s. With all three set to 0, it fires
            // once at time 0 and succeeds on the same frame.
            if (time >= delayShootingSeconds)
            {
                if (time <= ragedDuration + delayShootingSeconds)
                {
                    launcher.Fire();
                }

                if (time >= ragedDuration + delayShootingSeconds + delayEndingSeconds)
                {
                    return BehaviorState.Success;
                }
            }

            return BehaviorState.Running;
        }
    }
}
