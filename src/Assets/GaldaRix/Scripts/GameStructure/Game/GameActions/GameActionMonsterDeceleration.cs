/*
 * Runs as a game action that starts a timed environment effect, which its tooltip describes as
 * changing the speed of monsters and their bullets by a percentage. On execution it packs the
 * speed percentage, duration and effect prefab into an EnvironmentBufferData and passes it to the
 * EnvironmentBufferManager singleton. The prefab is kept outside the serialized fields through a
 * one-element object reference container.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using GaldaRix.GameStructure.Game.Components;
using UnityEngine;

namespace Assets.GaldaRix.Scripts.GameStructure.Game.GameActions
{
    [System.Serializable]
    [ClassDetails("Game: Monster Deceleration", "Game/Monster Deceleration",
        "Monster Deceleration.")]
    public class GameActionMonsterDeceleration : GameAction
    {
        [Tooltip("在（0，0，0）坐标生成环境特效预制体")]
        public GameObject Prefab;

        [Tooltip("环境特效 怪物以及怪物子弹增速百分比（使用负数进行减速）")]
        [Range(-0.9f, 0.9f)]
        public float MonsterSpeedAddPercent = 0f;

        [Tooltip("环境特效 持续时间")]
        public float Duration = 10f;

        public override void SetReferencesFromContainer(Object[] objectReferences)
        {
            // Only a container of exactly one element is read; any other length leaves Prefab
            // unchanged, and an element that is not a GameObject sets it to null.
            if (objectReferences != null && objectReferences.Length == 1)
            {
                this.Prefab = objectReferences[0] as GameObject;
            }
        }

        public override Object[] GetReferencesForContainer()
        {
            // Index 0 here must match the index read back in SetReferencesFromContainer.
            return new Object[] { this.Prefab };
        }

        protected override void Execute(bool isStart)
        {
            // The isStart flag is ignored, and with no active manager the action does nothing.
            if (EnvironmentBufferManager.IsActive)
            {
                EnvironmentBufferManager.Instance.Trigger(new EnvironmentBufferData
                {
                    MonsterSpeedAddPercent = this.MonsterSpeedAddPercent,
                    Duration = this.Duration,
                    Prefab = this.Prefab
                });
            }
        }
    }
}
