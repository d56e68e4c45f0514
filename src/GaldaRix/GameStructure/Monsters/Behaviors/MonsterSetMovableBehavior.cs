/*
 * One-shot behavior that sets whether the monster may move and succeeds on the same frame.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using System;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Behaviors
{
    [Serializable]
    [Behavior("Monster Set Movable", Path = "Monster/Monster Set Movable")]
    public class MonsterSetMovableBehavior : BaseBehavior
    {
        [Tooltip("设置怪物停止移动或开始移动")]
        public bool MonsterMovable = true;

        private MonsterController ctrl;

        protected override void Initialize()
        {
            ctrl = gameObject.GetComponent<MonsterController>();
        }

        protected override BehaviorState Update()
        {
            // Fails without changing movement when the controller is missing, the monster is dead,
            // or the player is inactive or not ready.
            if (ctrl == null || ctrl.IsMonsterDead || !PlayerController.IsActive || !PlayerController.Instance.IsReady)
            {
                return BehaviorState.Failure;
            }

            ctrl.SetMoveable(MonsterMovable);
            return BehaviorState.Success;
        }
    }
}
