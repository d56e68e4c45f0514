using System;
using GameFramework.GameObjects.Components;
using GameFramework.GameObjects.Components.FauxGravity;
using UnityEngine;

namespace GaldaRix.GameObjects.Components.Maps
{
    /// <summary>
    /// 游戏内 3D 世界中能掉落的物品管理.<br>
    /// Manager for elements that be dropped by character.<br>
    /// 设计模式参考 GameFramework.GameObjects.Components.GameItemManager
    /// </summary>
    /// <remarks>
    /// 数据结构：先将每一种可掉落物品配置好，生成几种可掉落物品，每种物品都有一个唯一的名字标识。
    /// 可掉落物品目前有：
    /// <list type="bullet">
    /// <item>
    /// <term>怒气球</term>
    /// <description>玩家每击倒一个怪物，就掉落一个怒气球，愤怒值减少
    ///  玩家拾取怒气球可以恢复一定量的愤怒槽
    /// 玩家死亡掉落10个怒气球，愤怒值减少
    /// 玩家死亡后重生，重新回到愤怒值为零的状态</description>
    /// </item>
    /// <item>
    /// <term>能量球</term>
    /// <description>随机掉落（可能不掉落）能量球，可恢复玩家能量</description>
    /// </item>
    /// </list>
    /// </remarks>
    public class DropsManager : Singleton<DropsManager>
    {
        /// <summary>
        /// 默认能量球的唯一识别名
        /// </summary>
        public const string DEFAULT_ENERGY_BALL_ID = "DEFAULT_ENERGY_BALL";
        /// <summary>
        /// 默认怒气球的唯一识别名
        /// </summary>
        public const string DEFAULT_RAGE_BALL_ID = "DEFAULT_RAGE_BALL";

        /// <summary>
        /// Gets or sets the dropable items in a scene.<br>
        /// 场景中可掉落物品列表.
        /// </summary>
        /// <value>场景中所有可掉落物品列表.</value>
        public Dropable[] DropableItems {
            get {
                return _dropableItems;
            }
            set {
                _dropableItems = value;
            }
        }
        [SerializeField]
        private Dropable[] _dropableItems;

        #region Other methods.

        /// <summary>
        /// Gets the Dropable object for indentified name.<br>
        /// 根据名字获取可掉落物品.
        /// </summary>
        /// <param name="identifier">Identifier.<br>
        /// 可掉落物品名字.</param>
        /// <returns>
        /// The Dropable object for the specified identifier.<br>
        /// 可掉落物品对象，如果找不到，返回 null.
        /// </returns>
        public Dropable Get(string identifier)
        {
            // An unset array returns null rather than throwing.
            if (DropableItems != null) {
                foreach (Dropable item in this.DropableItems) {
                    // Linear search where the first match wins. Entries with empty identifiers are
                    // skipped, the match is case-sensitive, and a null identifier never matches.
                    if (!string.IsNullOrEmpty(item.Identifier) && item.Identifier.Equals(identifier)) {
                        return item;
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// 游戏中大地图上的可掉落物品数据结构类
        /// </summary>
        [Serializable]
        public class Dropable
        {
            /// <summary>
            /// Must be unique for Get to find this entry; a duplicate is shadowed by the earlier
            /// one.
            /// </summary>
            public string Identifier;       // 唯一识别名
            public string Name;             // 显示名称
            public GameObject Prefab;       // 对应的实体预制体
            /// <summary>
            /// What these two numbers mean is up to each dropable type.
            /// </summary>
            public float FloatValue;        // 浮点数数值
            public int IntValue;            // 整数值
        }
        #endregion        
    }
}
