/*
 * Spawns random batches of a prefab at distinct spawn points for a limited time. Start gathers the
 * points once, and Spawn starts or restarts a session with the given or default settings. Update
 * then spawns a batch every SpawnInterval seconds until SpawnDuration passes or the player is not
 * ready. Instances come from the global pool when it is ready and are instantiated otherwise.
 */
using System.Collections.Generic;
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GaldaRix.GameStructure.Players.Components;
using ProPooling.Components;
using UnityEngine;

namespace GaldaRix.GameStructure.Game.Components
{
    [System.Serializable]
    public class RandomSpawnerData
    {
        [Tooltip("生成对象预制体")]
        public GameObject Prefab;
        [Tooltip("持续时间")]
        public float SpawnDuration = 10f;
        [Tooltip("在持续时间内每次生成的时间间隔")]
        public float SpawnInterval = 1f;
        [Tooltip("在持续时间内每次生成的最小数量")]
        public int SpawnMinCount = 3;
        [Tooltip("在持续时间内每次生成的最大数量")]
        public int SpawnMaxCount = 18;
    }

    /// <summary>
    /// 随机生成器
    /// </summary>
    public class RandomSpawner : Singleton<RandomSpawner>
    {
        [Tooltip("生成点父对象集合，每个父对象下的全部一级子节点为出生点")]
        public Transform[] SpawnPointParents;
        [Tooltip("默认随机生成配置信息")]
        public RandomSpawnerData Configuration;

        private RandomSpawnerData spawnerData;
        private bool isSpawning;
        private float spawnTotalTimer;
        private float spawnWaveTimer;
        private readonly List<Transform> spawnPoints = new List<Transform>();

        void Start()
        {
            if (SpawnPointParents == null || SpawnPointParents.Length == 0)
            {
                // With no parents set, this object's own direct children are the spawn points.
                SpawnPointParents = new Transform[] { transform };
            }

            spawnPoints.Clear();
            foreach (var parent in SpawnPointParents)
            {
                // Only direct children count; deeper descendants are not spawn points.
                for (int i = 0; i < parent.childCount; i++)
                {
                    spawnPoints.Add(parent.GetChild(i));
                }
            }
        }

        /// <summary>
        /// 生成指定的对象
        /// </summary>
        /// <param name="data"></param>
        public void Spawn(RandomSpawnerData data)
        {
            if (data == null || data.Prefab == null || !GameManager.IsActive)
            {
                return;
            }
            // Calling Spawn during a session replaces its settings and restarts both timers.
            spawnerData = data;
            spawnTotalTimer = 0;
            spawnWaveTimer = 0f;
            isSpawning = true;
        }


        /// <summary>
        /// 使用默认配置生成指定的对象
        /// </summary>
        public void Spawn()
        {
            Spawn(Configuration);
        }

        /// <summary>
        /// 随机生成位置编号
        /// </summary>
        /// <param name="count"></param>
        /// <returns></returns>
        private List<int> RandomPointIds(int count)
        {
            List<int> list = new List<int>();
            // Capping at the point count lets the rejection loop end; e.g. asking for 5 of 3
            // points returns all three indices in random order.
            count = Mathf.Min(count, spawnPoints.Count);
            while (list.Count < count)
            {
                // Picks indices until enough distinct ones are collected, discarding repeats.
                int index = Random.Range(0, spawnPoints.Count);
                if (!list.Contains(index))
                {
                    list.Add(index);
                }
            }
            return list;
        }

        void Update()
        {
            if (isSpawning && spawnerData != null)
            {
                spawnTotalTimer += Time.deltaTime;
                spawnWaveTimer += Time.deltaTime;
                // The first batch appears one interval after Spawn, not at once.
                if (spawnWaveTimer >= spawnerData.SpawnInterval)
                {
                    spawnWaveTimer = 0;

                    //批量生成新对象在
                    int count = Random.Range(spawnerData.SpawnMinCount, Mathf.Min(spawnerData.SpawnMaxCount, spawnPoints.Count) + 1);
                    // count comes from the int Random.Range, whose upper bound is exclusive, hence
                    // the + 1: with min 3, max 18 and 10 points, a batch has 3 to 10 objects.
                    var ids = RandomPointIds(count);
                    for (int i = 0; i < ids.Count; i++)
                    {
                        var point = spawnPoints[ids[i]];
                        if (GlobalPools.IsActive && GlobalPools.Instance.IsInitialised)
                        {
                            GlobalPools.Instance.Spawn(spawnerData.Prefab, point.position, point.rotation, null);
                        }
                        else
                        {
                            Instantiate(spawnerData.Prefab, point.position, point.rotation);
                        }
                    }
                }

                // Checked after the batch, so a batch can still spawn on the frame the duration
                // runs out.
                if (!PlayerController.IsActive || !PlayerController.Instance.IsReady
                || spawnTotalTimer >= spawnerData.SpawnDuration)
                {
                    isSpawning = false;
                    spawnTotalTimer = 0;
                    spawnWaveTimer = 0f;
                }
            }
        }
    }
}
