/*
 * Builds a horizontal row of world planets from the game's world list and lets the player drag it,
 * snap to the nearest world and tap a planet to open its dialog. Awake instantiates one object per
 * world and records the container and camera start positions. Update then moves the container with
 * the pointer or eases it toward targetLocalPosition, reshapes the row and eases the camera. A tap
 * runs CheckWorldSelection, which calls ShowWorld, and the dialog's close callback calls
 * HideWorld; while selectedWorld is set, pointer input is ignored and the camera moves forward.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Worlds.ObjectModel;
using GaldaRix.Scenes.Adventure.LevelSelect;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GaldaRix.Scenes.Adventure
{
    /// <summary>
    /// 关卡世界选择的逻辑
    /// </summary>
    public class LevelWorldSelector : MonoBehaviour
    {
        [Tooltip("如果世界信息配置中没有配置 Prefab，使用这个替代")]
        public GameObject defaultPrefab;
        [Tooltip("每个星球之间的距离 X轴为水平间隔，Y轴纵向提升间隔，Z轴为深度间隔")]
        public Vector3 offset = new Vector3(1.5f, 0.0f, 0.65f);
        [Tooltip("对角某个球体时，摄像机拉近的距离")]
        public float cameraNearOffsetZ = 0.65f;
        [Tooltip("鼠标拖动速度因子")]
        public float mouseZoomSpeed = 5.0f;
        [Tooltip("球体回退速度")]
        public float rollbackSpeed = 5.0f;
        [Tooltip("摄像机推进速度")]
        public float cameraSpeed = 2.0f;
        [Tooltip("是否开始默认显示当前世界信息")]
        public bool showDefaultWorld = false;

        /// <summary>
        /// Only spawned objects that carry a WorldItem are kept here, so the row reshaping and
        /// canvas toggling reach just these.
        /// </summary>
        private readonly List<WorldItem> Worlds = new List<WorldItem>();
        private Vector3 originCameraPosition;
        private Vector3 originLocalPosition;
        private Vector3 targetLocalPosition;
        /// <summary>
        /// Container and pointer positions at press time; dragging offsets from these rather than
        /// adding up per-frame deltas.
        /// </summary>
        private Vector3 startLocalPosition;
        private WorldItem selectedWorldItem;
        private World selectedWorld;
        private Vector3 startMousePosition;
        private bool isDraging;
        private float clickTimer;

        /// <summary>
        /// 开始时生成世界对象
        /// </summary>
        private void Awake()
        {
            // 先根据世界的个数生成默认世界对象
            for (int i = 0; i < GameManager.Instance.Worlds.Items.Length; i++)
            {
                World world = GameManager.Instance.Worlds.Items[i];

                // 实例化世界物体
                GameObject prefab = world.GetPrefabInGame() ?? defaultPrefab;
                // World i sits i * offset.x along x inside the container, so world number n (i = n
                // - 1) is at (n - 1) * offset.x, which GetPositionByWorldNumber reverses.
                Vector3 position = new Vector3(i * offset.x, 0.0f, 0.0f);
                GameObject obj = Instantiate(prefab, position, Quaternion.identity);
                obj.transform.SetParent(transform, false);
                // CheckWorldSelection parses the number suffix of this name from the raycast hit,
                // so a tap only counts when the hit collider sits on this renamed root object.
                obj.name = "LevelWorld_" + world.Number;
                obj.SetActive(true);

                // 初始化世界
                WorldItem item = obj.GetComponent<WorldItem>();
                if (item != null)
                {
                    item.Initialize(world);
                    Worlds.Add(item);
                }
            }

            // 记录原始的世界位置和摄像机位置
            originCameraPosition = Camera.main.transform.position;
            // originLocalPosition must be recorded before GetPositionByWorldNumber is used below,
            // since every target position is measured from it.
            originLocalPosition = transform.localPosition;

            // 获取已选择世界对应的位置
            targetLocalPosition = GetPositionByWorldNumber(GameManager.Instance.Worlds.Selected.Number);

            // 默认展示最后一次打开或者最近配置选中的世界以及关卡
            if (showDefaultWorld)
            {
                StartCoroutine(DelayShowWorld());
            }
        }

        /// <summary>
        /// 延迟显示当前的世界
        /// </summary>
        private IEnumerator DelayShowWorld()
        {
            yield return new WaitForSeconds(1);
            ShowWorld(GameManager.Instance.Worlds.Selected);
        }

        /// <summary>
        /// 通过世界序号获取其相对于原本地位置的 World
        /// </summary>
        /// <param name="number">世界序号</param>
        /// <returns>世界位置</returns>
        private Vector3 GetPositionByWorldNumber(int number)
        {
            // Shifts the container left so the given world sits where world 1 started. For
            // example, number 3 with offset.x 1.5 gives originLocalPosition.x - 3.0, and number 1
            // gives the origin itself.
            return originLocalPosition - new Vector3(offset.x * (number - 1), 0.0f);
        }

        /// <summary>
        /// 更新摄像机信息
        /// </summary>
        private void Update()
        {
            // 没有选定世界的情况下处理用户拖动和触摸世界的情况，选择了世界不进行处理
            if (!selectedWorld)
            {
                // 记录开始按下的信息
                if (Input.GetMouseButtonDown(0))
                {
                    // 记录按下开始的信息
                    clickTimer = Time.realtimeSinceStartup;
                    startLocalPosition = transform.localPosition;
                    startMousePosition = Input.mousePosition;
                    isDraging = true;
                }
                // 释放鼠标左键
                else if (Input.GetMouseButtonUp(0))
                {
                    int index = 1;
                    if (transform.localPosition.x < originLocalPosition.x)
                    {
                        // Snaps to the nearest world. With origin x 0, offset.x 1.5 and the
                        // container at -2.0, (2.0 + 0.75) / 1.5 = 1.83, floored to 1, giving index
                        // 2. Dragging right of the origin leaves index 1, and the result is
                        // clamped to the world count.
                        index = 1 + Mathf.FloorToInt((originLocalPosition.x - transform.localPosition.x + (offset.x / 2)) / offset.x);
                        if (index > GameManager.Instance.Worlds.Items.Length)
                        {
                            index = GameManager.Instance.Worlds.Items.Length;
                        }
                    }
                    targetLocalPosition = GetPositionByWorldNumber(index);
                    isDraging = false;

                    // 根据手指移动的距离或者按下的时间来判断是否需要选择世界
                    float distance = (Input.mousePosition - startMousePosition).magnitude;
                    // A release counts as a tap if the pointer moved under 10 pixels or the press
                    // lasted under 0.2 seconds; either one is enough.
                    if (distance < 10 || (Time.realtimeSinceStartup - clickTimer) < 0.2f)
                    {
                        CheckWorldSelection();
                    }
                }
            }

            // 让装载世界的容器位置根据鼠标拖动来改变
            if (isDraging)
            {
                // Pointer travel is scaled so that a drag of Screen.width / mouseZoomSpeed pixels
                // moves the container one unit, e.g. 200 pixels on a 1000-pixel-wide screen at
                // speed 5.
                float deltaOffsetX = (Input.mousePosition.x - startMousePosition.x) / (Screen.width / mouseZoomSpeed);
                transform.localPosition = startLocalPosition + new Vector3(deltaOffsetX, 0.0f);
            }
            // 回退容器位置到目标位置
            else
            {
                // Each frame the Lerp closes rollbackSpeed * deltaTime of the remaining gap, so
                // the container slows as it nears the target.
                transform.localPosition = Vector3.Lerp(transform.localPosition, targetLocalPosition, rollbackSpeed * Time.deltaTime);
            }
            // 根据每个世界到原点的距离，以及 offset 定义的偏移，设置其位置信息
            foreach (var item in Worlds)
            {
                // Horizontal distance from centre in units of world spacing; farther worlds are
                // lifted by offset.y and pushed back by offset.z per step, giving the curved row.
                float steps = (Mathf.Abs(item.transform.position.x - originLocalPosition.x) / offset.x);
                item.transform.position = new Vector3(item.transform.position.x, steps * offset.y, steps * offset.z);
            }

            // 计算摄像机的位置
            Vector3 targetCameraPosition = originCameraPosition;
            if (selectedWorld != null)
            {
                // When a world is selected, the camera target moves cameraNearOffsetZ along the
                // camera's own forward axis; otherwise the camera eases back to its start
                // position.
                targetCameraPosition += Camera.main.transform.TransformDirection(0, 0, cameraNearOffsetZ);
            }
            // 摄像机位置根据世界选择状态
            Camera.main.transform.position = Vector3.Lerp(Camera.main.transform.position, targetCameraPosition, cameraSpeed * Time.deltaTime);
        }

        /// <summary>
        /// 检查世界选择
        /// </summary>
        private void CheckWorldSelection()
        {
            if (!selectedWorld)
            {
                // 通过射线查找在前端的世界
                var ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                if (Physics.Raycast(ray, out var hit))
                {
                    GameObject obj = hit.collider.gameObject;
                    if (obj != null && obj.name.StartsWith("LevelWorld_"))
                    {
                        // 11 is the length of the LevelWorld_ prefix, so the rest is the world
                        // number, which is accepted only within 1 to the world count.
                        int number = Convert.ToInt32(obj.name.Substring(11));
                        if (number > 0 && number <= GameManager.Instance.Worlds.Items.Length)
                        {
                            // Also re-centres the row on the picked world before opening its
                            // dialog.
                            selectedWorldItem = obj.GetComponentInChildren<WorldItem>();
                            targetLocalPosition = GetPositionByWorldNumber(number);
                            ShowWorld(GameManager.Instance.Worlds.GetItem(number));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 显示世界信息
        /// </summary>
        /// <param name="world">世界信息</param>
        private void ShowWorld(World world)
        {
            // selectedWorldItem is only assigned in CheckWorldSelection, so when DelayShowWorld
            // calls this without a prior tap it is null and no planet starts rotating.
            if (selectedWorldItem != null)
            {
                selectedWorldItem.SetEnableRotate(true);
            }
            // 隐藏其余世界的界面信息
            foreach (var item in Worlds)
            {
                item.SetShowCanvas(false);
            }
            // HideWorld is handed to the dialog as its close callback; it is the only place that
            // clears selectedWorld and so lets dragging resume.
            WorldDialog.Instance.Show(world, delegate ()
            {
                HideWorld();
            });
            // Setting selectedWorld stops Update from reading pointer input and pulls the camera
            // in.
            selectedWorld = world;
        }
        /// <summary>
        /// 关闭世界说明
        /// </summary>
        private void HideWorld()
        {
            if (selectedWorldItem != null)
            {
                selectedWorldItem.SetEnableRotate(false);
            }
            // 显示其余世界的界面信息
            foreach (var item in Worlds)
            {
                item.SetShowCanvas(true);
            }
            selectedWorld = null;
        }
    }

}
