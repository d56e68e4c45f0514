/*
 * Runs in edit mode too; at start it destroys its own object whenever GameManager is active, so it
 * remains only while no game manager is running.
 */
using UnityEngine;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;

namespace GaldaRix.GameObjects.Components.Maps.Tools
{
    /// <summary>
    /// 地图工具.<br>
    /// 游戏运行时自动销毁.
    /// </summary>
    [ExecuteInEditMode]
    public class SphereMapMaker : MonoBehaviour
    {
        public Transform SphereTarget;
    
        void Start()
        {
            if (GameManager.IsActive) {
                Destroy(gameObject);
                return;
            }
        }
    }
}
