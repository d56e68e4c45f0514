/*
 * Condition that is true while the monster's health fraction is below a configured threshold.
 */
using GameFramework.GameStructure.Game.AI.Behaviors;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.GameStructure.Monsters.Components;
using System;
using UnityEngine;

namespace GaldaRix.GameStructure.Monsters.Behaviors
{
    [Serializable]
    [Behavior("Monster Health Conditiron", Path = "Conditions/Monster/Monster Health Conditiron")]
    public class MonsterHealthConditionBehavior : BaseConditionBehavior
    {
        [Tooltip("当怪物血量百分比**低于**此值时触发狂暴射击")]
        [Range(0.01f, 0.99f)]
        public float healthPercentLessThan = 0.9f;

        private MonsterController ctrl;

        protected override void Initialize()
        {
            ctrl = gameObject.GetComponent<MonsterController>();
        }

        protected override bool GetValue()
        {
            // Any active monster-deceleration buffer forces false for as long as it lasts.
            if (EnvironmentBufferManager.IsActive && EnvironmentBufferManager.Instance.HasBuffer(EnvironmentBufferType.MonsterDeceleration))
            {
                return false;
            }

            // The comparison is strict: with 0.9, health of exactly 0.9 gives false. A missing
            // controller also gives false.
            return ctrl != null && ctrl.HealthPercentage < healthPercentLessThan;
        }
    }
}
