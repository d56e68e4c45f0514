/*
 * Settings for one timed environment effect, copied by EnvironmentBufferManager when triggered;
 * the last two properties are runtime state the manager fills in, namely the spawned effect object
 * and the seconds elapsed.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GaldaRix.GameStructure.Players.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.Components
{
    public class EnvironmentBufferData
    {
        [Tooltip("在（0，0，0）坐标生成环境特效预制体")]
        public GameObject Prefab;
        [Tooltip("环境特效 怪物减速百分比（使用负数进行加速）")]
        [Range(-0.9f, 0.9f)]
        public float MonsterSpeedAddPercent;
        [Tooltip("环境特效 玩家子弹是否可反弹")]
        public bool PlayerBulletRebound;
        [Tooltip("环境特效 子弹弹射后生命周期增加百分比")]
        [Range(-0.9f, 5f)]
        public float BulletReboundLifeTimeAddPercent;
        [Tooltip("环境特效 子弹弹射后速度增加百分比")]
        [Range(-0.9f, 0.9f)]
        public float BulletReboundSpeedAddPercent;
        /// <summary>
        /// The manager ignores triggers with a Duration of 0 or less.
        /// </summary>
        [Tooltip("环境特效 增益效果持续时间")]
        public float Duration = 10;

        public GameObject ReferenceGameObject { get; set; }
        public float Timer { get; set; }
    }
}
