using UnityEngine;

namespace GaldaRix.GameObjects.Components.Maps
{
    /// <summary>
    /// 地图元素基类.<br>
    /// Base class for map element.<br>
    /// 所有3D地图元素类都必须在继承 MapElement 类.<br>
    /// 地图元素包括：<br>
    /// <see cref="GaldaRix.GameObjects.Components.Maps.EnemySpawnPoint">怪物出生点.</see><br>
    /// <see cref="GaldaRix.GameObjects.Components.Maps.WarpGate">星际之门（关卡传送门）.</see>
    /// </summary>
    public class MapElement : MonoBehaviour
    {
    }
}
