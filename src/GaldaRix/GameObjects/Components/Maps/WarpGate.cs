using GameFramework.GameObjects.Components;
using GameFramework.GameObjects.Components.FauxGravity;
using GameFramework.GameStructure.Levels;
using UnityEngine;

namespace GaldaRix.GameObjects.Components.Maps
{
    /// <summary>
    /// 星际之门（引线）.<br>
    /// Warp gate.<br>
    /// 通过星际之门可以到达其它行星.<br>
    /// You can pass to other planet by warp gate.<br>
    /// 游戏打关了之后，会显示星际之门.<br>
    /// just show warp gate on level completed.
    /// </summary>
    public class WarpGate : MapElement
    {
        void Awake()
        {
            // Includes the gate's own collider but skips children inactive at Awake. Triggers let
            // the player pass through and raise trigger events instead of colliding.
            foreach(var collider in GetComponentsInChildren<Collider>())
            {
                collider.isTrigger = true;
            }
        }
    }
}
