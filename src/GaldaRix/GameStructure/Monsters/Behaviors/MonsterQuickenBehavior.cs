/*
 * Monster dash: when the player is within SpeedUpDistance, the monster's speed is set to NewSpeed
 * for SpeedUpDuration seconds of scaled time, then reset. It fails while the player is out of
 * range. Once the dash has finished, it keeps returning Success until LogicReset clears the flags.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using System;
using UnityEngine;
using Random = UnityEngine.Random;

namespace GaldaRix.GameStructure.Monsters.Behaviors
{
    [Serializable]
    [Behavior("Monster Speed Up", Path = "Monster/Monster Speed Up", Remark = "怪物加速冲向玩家")]
    public class MonsterQuickenBehavior : BaseBehavior
    {
        [Tooltip("怪物距离玩家的距离小于此值时允许冲锋")]
        public float SpeedUpDistance = 3;
        [Tooltip("怪物冲锋的时长（秒）")]
        public float SpeedUpDuration = 0.25f;
        [Tooltip("怪物冲锋速度")]
        public float NewSpeed = 5;

        private MonsterController ctrl;
        private bool isQuickened;
        private bool isFinished;
        private float quickenTimer;

        protected override void Initialize()
        {
            ctrl = gameObject.GetComponent<MonsterController>();
        }

        public override void LogicReset()
        {
            isQuickened = false;
            isFinished = false;
            quickenTimer = 0f;
        }

        protected override BehaviorState Update()
        {
            if (ctrl == null || ctrl.IsMonsterDead || !PlayerController.IsActive)
            {
                return BehaviorState.Failure;
            }

            if (!isFinished && !isQuickened)
            {
                // The range check runs only before the dash starts; later frames do not recheck
                // distance.
                if (Vector3.Distance(gameObject.transform.position, PlayerController.Instance.transform.position) <= SpeedUpDistance)
                {
                    ctrl.SpeedNew(NewSpeed);
                    isQuickened = true;
                }
                else
                {
                    return BehaviorState.Failure;
                }
            }

            if (isFinished)
            {
                return BehaviorState.Success;
            }
            if (isQuickened)
            {
                quickenTimer += Time.deltaTime;
                // With the default 0.25 at a deltaTime of 0.02, the dash lasts 13 frames (0.26).
                // It ends early if the player stops being ready, and speed is always reset when it
                // ends.
                if (!PlayerController.Instance.IsReady || quickenTimer >= SpeedUpDuration)
                {
                    isFinished = true;
                    ctrl.SpeedReset();
                    return BehaviorState.Success;
                }
                return BehaviorState.Running;
            }

            return BehaviorState.Failure;
        }
    }
}
