/*
 * Monster behavior that starts a named animator state or trigger once, then stays Running until
 * duration seconds of real time have passed and succeeds.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using System;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Behaviors
{
    [Serializable]
    [Behavior("Monster Play Animator Clip", Path = "Monster/Monster Play Animator Clip")]
    public class MonsterPlayAnimatorClipBehavior : BaseBehavior
    {
        public enum PlayModeType
        {
            Trigger,
            Play
        }

        [Tooltip("动画片段的激活方式")]
        public PlayModeType PlayMode = PlayModeType.Play;
        [Tooltip("动画片段名称或Trigger变量名")]
        public string stateOrClipName;
        [Tooltip("动画片段时长")]
        public float duration = 1;

        private MonsterController ctrl;//buffer
        private bool started;
        /// <summary>
        /// -1 marks "not yet stamped"; LogicReset restores it so the duration restarts.
        /// </summary>
        private float timer = -1;

        protected override void Initialize()
        {
            ctrl = gameObject.GetComponent<MonsterController>();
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
            // A non-positive duration or an empty name fails every time, before anything plays.
            if (ctrl == null || ctrl.IsMonsterDead || duration <= 0f || string.IsNullOrEmpty(stateOrClipName) || PlayerController.Instance == null || !PlayerController.Instance.IsReady)
            {
                return BehaviorState.Failure;
            }

            if (!started)
            {
                switch (PlayMode)
                {
                    case PlayModeType.Trigger:
                        ctrl.SetAnimatorTrigger(stateOrClipName);
                        break;
                    case PlayModeType.Play:
                        ctrl.PlayAnimatorClip(stateOrClipName);
                        break;
                    // Unknown modes fall back to playing the clip directly.
                    default:
                        ctrl.PlayAnimatorClip(stateOrClipName);
                        break;
                }
                started = true;
            }

            // The first Update only stamps the start time. With duration 1 started at 10.0, it
            // returns Running until realtimeSinceStartup reaches 11.0.
            if (timer < 0f)
            {
                timer = Time.realtimeSinceStartup;
            }
            else
            {
                if (Time.realtimeSinceStartup - timer >= duration)
                {
                    return BehaviorState.Success;
                }
            }
            return BehaviorState.Running;
        }
    }
}
