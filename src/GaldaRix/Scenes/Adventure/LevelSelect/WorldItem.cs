/*
 * Sets up one level-select planet for a World. Initialize stores the world and caches the optional
 * FixedRotation and Canvas found anywhere beneath the planet. It puts both in the unselected state
 * and tints each active child mesh's material to show whether the world is unlocked. The selector
 * later calls SetEnableRotate and SetShowCanvas when a planet is picked or released, and both do
 * nothing if their component was not found.
 */
using GameFramework.Display.Placement.Components;
using GameFramework.GameStructure.Worlds.ObjectModel;
using UnityEngine;

namespace GaldaRix.Scenes.Adventure.LevelSelect
{
    /// <summary>
    /// 关卡星球物体描述，将关卡物体挂这个组件，可以实现一些通用逻辑
    /// </summary>
    public class WorldItem : MonoBehaviour
    {
        private FixedRotation _fixedRotation;
        private Canvas _canvas;

        /// <summary>
        /// Material property names; each renderer's material is checked with HasProperty first, so
        /// materials without them are left untouched.
        /// </summary>
        private readonly string[] lockVectorNames = new string[] { "Vector1_DE6DDEA3" };
        private readonly string[] colorNames = new string[] { "Color_78F15E01" };
        /// <summary>
        /// Unlocked worlds get full white and locked ones a 0.35 gray; both keep alpha 0.
        /// </summary>
        private readonly Color colorUnlocked = new Color(1, 1, 1, 0);
        private readonly Color colorLock = new Color(0.35f, 0.35f, 0.35f, 0);

        /// <summary>
        /// 关联的世界数据
        /// </summary>
        public World TargetWorld { get; private set; }

        /// <summary>
        /// 初始化关卡星球物体
        /// </summary>
        /// <param name="world">关卡世界</param>
        public void Initialize(World world)
        {
            TargetWorld = world;

            // 查找替换通用信息
            _fixedRotation = GetComponentInChildren<FixedRotation>(true);
            // Passing true includes inactive children, so a canvas or rotation component that
            // starts disabled is still found.
            _canvas = GetComponentInChildren<Canvas>(true);

            // 初始化
            SetEnableRotate(false);
            SetShowCanvas(true);
            // Without the includeInactive flag only renderers on active objects are tinted.
            // Reading Renderer.material gives this renderer its own material instance, so the tint
            // does not spread to other objects sharing the asset.
            var renderers = GetComponentsInChildren<MeshRenderer>();
            foreach (var item in renderers)
            {
                foreach (var vector in lockVectorNames)
                {
                    if (item.material.HasProperty(vector))
                    {
                        // The lock value is 1 for an unlocked world and 0 for a locked one.
                        item.material.SetFloat(vector, world.IsUnlocked ? 1 : 0);
                    }
                }
                foreach (var color in colorNames)
                {
                    if (item.material.HasProperty(color))
                    {
                        item.material.SetColor(color, world.IsUnlocked ? colorUnlocked : colorLock);
                    }
                }
            }
        }

        /// <summary>
        /// 控制是否中心始终朝向摄像机
        /// </summary>
        /// <param name="value">是否控制</param>
        public void SetEnableRotate(bool value)
        {
            if (_fixedRotation != null)
            {
                _fixedRotation.enabled = value;
            }
        }

        /// <summary>
        /// 是否显示界面
        /// </summary>
        /// <param name="value">是否显示界面</param>
        public void SetShowCanvas(bool value)
        {
            if (_canvas != null)
            {
                _canvas.gameObject.SetActive(value);
            }
        }
    }

}
