/*
 * Spawns configured enemy waves in SpawnTime order and reports victory once every wave is out and
 * dead. GameSetup gathers and hides child warp gates and spawn points. Start waits for
 * LevelManager and GameKernel, then copies the waves and starts the level. Update spawns the
 * earliest pending wave once the level's running seconds reach its time. After victory it shows
 * the game-over window and, except on the last level, one warp gate.
 */
using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Game;
using GameFramework.GameStructure.Levels;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.UI.Dialogs.Components;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace GaldaRix.GameObjects.Components.Maps.Spawner
{
    /// <summary>
    /// 按照波数产生敌人的装置.<br>
    /// System to spawn waves of enemies.<br>
    /// 主要是设置怪物出生的波序列
    /// </summary>
    /// <remarks>
    /// 包含有效参数设定的游戏对象.<br>
    /// Game object's properties contains effective parameter settings.
    /// </remarks>
    public class WaveBasedEnemySpawner : Singleton<WaveBasedEnemySpawner>
    {
        /// <summary>
        /// Copied into waves at initialization, so spawning removes entries from the copy, not from
        /// this list.
        /// </summary>
        [SerializeField, Tooltip("按波出生的敌人配置")]
        private List<EnemySpawnWave> EnemySpawnWaves = new List<EnemySpawnWave>();
        /// <summary>
        /// Gates nearer the player than this are passed over by ShowWarpGate.
        /// </summary>
        [SerializeField, Tooltip("星际之门（关卡传送门）距离玩家的最近距离")]
        public float warpGateMinDistance = 1.0f;

        /// <summary>
        /// 内部使用：从开关状态变量
        /// </summary>
        private bool timerEnabled;

        private int countOfWaves;
        /// <summary>
        /// Holds one monster list per spawned wave; its count reaching countOfWaves means every
        /// configured wave has spawned.
        /// </summary>
        private List<List<MonsterController>> enemiesOfWaves = new List<List<MonsterController>>();
        private List<EnemySpawnWave> waves = new List<EnemySpawnWave>();
        private List<EnemySpawnPoint> enemySpawnPoints = new List<EnemySpawnPoint>();
        private List<WarpGate> warpGates = new List<WarpGate>();        

        /// <summary>
        /// Includes inactive children and hides all of them, so gates appear only through
        /// ShowWarpGate and spawn points only while spawning.
        /// </summary>
        protected override void GameSetup()
        {
            foreach(var gate in GetComponentsInChildren<WarpGate>(true))
            {
                warpGates.Add(gate);
                gate.gameObject.SetActive(false);
            }
            foreach (var spawn in GetComponentsInChildren<EnemySpawnPoint>(true))
            {
                enemySpawnPoints.Add(spawn);
                spawn.gameObject.SetActive(false);
            }
        }

        // Use this for initialization
        IEnumerator Start()
    {
            // 先等候一帧，等待场景中其它Manager初始化完成。
            while (!LevelManager.IsActive || !GameKernel.IsActive || !GameKernel.Instance.IsInitialised) {
                // Polls each frame, so Initialize never runs before LevelManager and an
                // initialised GameKernel are active.
                yield return new WaitForEndOfFrame();
            }
            Initialize();
        }

        /// <summary>
        /// 从基类 MonoBehaviour Awake/Start 方法转移过来的业务代码.
        /// </summary>
        void Initialize() {
            this.waves.AddRange(this.EnemySpawnWaves.ToArray());
            this.countOfWaves = this.waves.Count;
            if (!LevelManager.Instance.IsLevelStarted) {
                LevelManager.Instance.StartLevel();
            }
            // Update is inert until this is set; victory clears it so the win is reported once.
            this.timerEnabled = true;
        }

        void Update()
        {
            if (!timerEnabled || !LevelManager.IsActive || !LevelManager.Instance.IsLevelRunning) {
                return;
            }
            // 所有波序列的怪物都已经出生
            if (enemiesOfWaves.Count == countOfWaves) {
                // Counts leading waves with no living monster and stops at the first live one:
                // dead, alive, dead gives 1, so only all-dead waves reach countOfWaves.
                int deadOfWaves = 0;
                // 检查各波怪物是否全部死亡
                for (int i = 0; i < enemiesOfWaves.Count; i++) {
                    // Destroyed monsters compare equal to null and count as dead.
                    bool hasLivingMonster = false;
                    foreach (var monster in enemiesOfWaves[i]) {
                        if (monster != null && !monster.IsMonsterDead) {
                            hasLivingMonster = true;
                            break;
                        }
                    }
                    if (!hasLivingMonster) {
                        deadOfWaves = i + 1;
                    } else {
                        break;
                    }
                }
                
                // With zero configured waves this is true on the first running frame, since both
                // counts are zero.
                if (deadOfWaves == countOfWaves) {
                    timerEnabled = false;
                    // 本局游戏胜利！弹出游戏结束窗口
                    GaldaRixGameOver.Instance.DelayShow(true);
                    if (!GameHelper.IsCurrentLevelLastInGame()) {
                        StartCoroutine(DelayShowWarpGate(LevelManager.Instance.ShowGameOverDialogDelay + 1.0f));
                    }
                    return;
                }
            }

            if (waves.Count <= 0) {
                return;
            }
            // Finds the smallest SpawnTime regardless of list order; the strict comparison keeps
            // the earlier index on ties, so times 30, 10, 10 pick index 1.
            float earliestSpawnTime = float.MaxValue;
            int spawnWaveIndex = -1;
            for (int i = 0; i < waves.Count; i++) {
                if (waves[i].SpawnTime < earliestSpawnTime) {
                    earliestSpawnTime = waves[i].SpawnTime;
                    spawnWaveIndex = i;
                }
            }

            // 条件：如果到了它的出生时间，则开始出生怪物
            if (spawnWaveIndex != -1 && LevelManager.Instance.SecondsRunning >= earliestSpawnTime)
            {
                // 取出最先出生的怪物队列
                var waveEnemies = waves[spawnWaveIndex].Enemies;
                // At most one wave spawns per frame, so waves with equal times spawn on
                // consecutive frames.
                waves.RemoveAt(spawnWaveIndex);
                // 出生怪物
                Spawn(waveEnemies);
            }
        }

        /// <summary>
        /// Route enemies are staggered by DelayActiveSeconds times their index: 2 seconds gives 0,
        /// 2 and 4 for three enemies.
        /// </summary>
        IEnumerator EnableEnemy(GameObject target, float delay)
        {
            yield return new WaitForSeconds(delay);
            target.SetActive(true);
        }

        private void Spawn(List<Enemies> enemies) {
            // Added before any checks, so a wave whose entries are all skipped still counts as
            // spawned and, being empty, as dead.
            var enemiesOfWave = new List<MonsterController>();
            enemiesOfWaves.Add(enemiesOfWave);
            // 根据需要，出生这一波次的所有怪物
            foreach (var enemy in enemies) {
                if (enemy.Enemy == null || enemy.Amount <= 0) {
                    continue;
                }
                if (enemy.TargetRoteNodes != null) {
                    // Every route enemy starts at the route's first point with a path finder bound
                    // to the same route.
                    List<Vector3> points = enemy.TargetRoteNodes.GetPoints();
                    for (int i = 0; i < enemy.Amount; i++) {
                        GameObject spawnEnemy = Instantiate(enemy.Enemy.gameObject, points[0], Quaternion.identity);
                        FindingPathFromRouteNodes pathFinder = spawnEnemy.AddComponent<FindingPathFromRouteNodes>();
                        pathFinder.simpleRouteNodes = enemy.TargetRoteNodes;
                        var monster = spawnEnemy.GetComponent<MonsterController>();
                        enemiesOfWave.Add(monster);
                        spawnEnemy.SetActive(false);
                        StartCoroutine(EnableEnemy(spawnEnemy, enemy.DelayActiveSeconds * i));
                    }
                } else  {
                    // 复制出生地点列表，每个出生地点在一波中只出生一个怪物。
                    List<EnemySpawnPoint> spawnPoints = new List<EnemySpawnPoint>();
                    spawnPoints.AddRange(this.enemySpawnPoints.ToArray());
                    // The point list is rebuilt per entry, so points can repeat across entries but
                    // not within one, and Amount is capped: 5 with 3 points spawns 3.
                    for (int i = 0, pc = Mathf.Min(enemy.Amount, spawnPoints.Count); i < pc; i++) {
                        var index = Random.Range(0, spawnPoints.Count);
                        var sp = spawnPoints[index];
                        // Zero or less makes the spawn point wait for its own effects duration
                        // instead.
                        sp.DelayActiveSeconds = enemy.DelayActiveSeconds;
                        spawnPoints.RemoveAt(index);
                        var spawnEnemy = Instantiate(enemy.Enemy.gameObject, sp.transform.position, Quaternion.identity);
                        var monster = spawnEnemy.GetComponent<MonsterController>();
                        enemiesOfWave.Add(monster);
                        spawnEnemy.SetActive(false);
                        // Deactivating first triggers OnDisable, which reveals any enemy the point
                        // still holds; reactivating triggers OnEnable, which restarts its timer
                        // for the new enemy.
                        sp.gameObject.SetActive(false);

                        sp.Target = spawnEnemy;
                        sp.gameObject.SetActive(true);
                    }
                }
            }
        }

        IEnumerator DelayShowWarpGate(float delay)
        {
            yield return new WaitForSeconds(delay);
            ShowWarpGate();
        }

        /// <summary>
        /// Shows the warp gate.<br>
        /// 显示星际之门
        /// </summary>
        void ShowWarpGate()
        {
            var p = GameObject.FindGameObjectWithTag("Player");
            var player = p.transform.parent == null ? p.transform : p.transform.parent;

            float min = float.MaxValue;
            int minIndex = -1;
            for (int i = 0; i < warpGates.Count; i++)
            {
                float dist = Vector3.Distance(player.position, warpGates[i].transform.position);

                // Distances 0.5, 4 and 2 with a minimum of 1 choose index 2, the nearest allowed
                // gate.
                if( dist < min && dist >= warpGateMinDistance)
                {
                    min = dist;
                    minIndex = i;
                }
            }
            if(minIndex != -1)
            {
                warpGates[minIndex].gameObject.SetActive(true);
            }
            else if(warpGates.Count > 0)
            {
                // If every gate is too close, the first is shown anyway.
                warpGates[0].gameObject.SetActive(true);
            }

        }

        #region Inner used data struction

        [System.Serializable]
        public class EnemySpawnWave
        {
            [Tooltip("从关卡开始计算，延时多长时间（秒）出生这一波敌人")]
            public float SpawnTime;
            /// <summary>
            /// 需要出生的敌人列表
            /// </summary>
            public List<Enemies> Enemies = new List<Enemies>();
        }

        [System.Serializable]
        public class Enemies
        {
            [Tooltip("敌人的游戏对象预制体（须装载 MonsterController 组件）")]
            public MonsterController Enemy;
            [Tooltip("出生敌人的数量")]
            public int Amount;
            /// <summary>
            /// For route entries it is the spacing between activations, so zero activates them all
            /// at once.
            /// </summary>
            [Tooltip("敌人出生时间，如果小于等于零，则使用出生点对象的粒子系统时间")]
            public float DelayActiveSeconds;
            [Tooltip("怪物寻路路径")]
            public SimpleRouteNodes TargetRoteNodes;
        }

        #endregion
    }
}
