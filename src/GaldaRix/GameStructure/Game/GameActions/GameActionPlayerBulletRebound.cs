/*
 * Runs as a game action that starts a timed environment effect, which its tooltips describe as
 * making player bullets rebound with a percentage change to their lifetime and speed. On execution
 * it sends these values, the duration and an effect prefab in an EnvironmentBufferData to the
 * EnvironmentBufferManager singleton. The prefab is kept through a one-element object reference
 * container.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure.Game.ObjectModel.Abstract;
using GameFramework.Helper;
using GaldaRix.GameStructure.Game.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.GameActions
{
    [System.Serializable]
    [ClassDetails("Game: Player Bullet Rebound", "Game/Player Bullet Rebound",
        "Player Bullet Rebound.")]
    public class GameActionPlayerBulletRebound : GameAction
    {
        [Tooltip("在（0，0，0）坐标生成环境特效预制体")]
        public GameObject Prefab;

        [Tooltip("环境特效 子弹弹射后生命周期增加百分比")]
        [Range(-0.9f, 5f)]
        public float BulletReboundLifeTimeAddPercent = 0f;

        [Tooltip("环境特效 子弹弹射后速度增加百分比")]
        [Range(-0.9f, 0.9f)]
        public float BulletReboundSpeedAddPercent;

        [Tooltip("环境特效 玩家子弹弹射持续时间")]
        public float Duration = 10f;

        public override void SetReferencesFromContainer(Object[] objectReferences)
        {
            // Only a one-element container is read, and a non-GameObject element sets Prefab to
            // null.
            if (objectReferences != null && objectReferences.Length == 1)
            {
                this.Prefab = objectReferences[0] as GameObject;
            }
        }

        public override Object[] GetReferencesForContainer()
        {
            return new Object[] { this.Prefab };
        }

        protected override void Execute(bool isStart)
        {
            // The isStart flag is ignored, and with no active manager the action does nothing.
            if (EnvironmentBufferManager.IsActive)
            {
                // Only the rebound flag and the values below are set here, and the flag is always
                // true for this action.
                EnvironmentBufferManager.Instance.Trigger(new EnvironmentBufferData
                {
                    PlayerBulletRebound = true,
                    BulletReboundLifeTimeAddPercent = this.BulletReboundLifeTimeAddPercent,
                    BulletReboundSpeedAddPercent = this.BulletReboundSpeedAddPercent,
                    Duration = this.Duration,
                    Prefab = this.Prefab
                });
            }
        }
    }
}
