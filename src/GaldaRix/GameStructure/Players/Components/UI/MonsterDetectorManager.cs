using GameFramework.GameObjects.Components;
using GaldaRix.GameStructure.Monsters.Components;
using UnityEngine;



namespace GaldaRix.GameStructure.Players.Components.UI
{


    /// <inheritdoc />
    /// <summary>
    /// 类 MonsterDetectorManager 实现了浏览游戏场景中怪物的功能。
    /// </summary>
    public class MonsterDetectorManager : Singleton<MonsterDetectorManager>
    {
        /// <summary>
        /// 怪物离玩家直线距离大于此值时提示
        /// </summary>
        [Tooltip("当怪物距离玩家的直线距离大于此值时提示")]
        public float WarningDistance = 5;
        /// <summary>
        /// Starts true so that SetVisible(false) in GameSetup gets past the no-change check and
        /// really hides the children.
        /// </summary>
        private bool isVisible = true;

        /// <summary>
        /// 指向方向的向量类型的参数名称
        /// </summary>
        private const string directVector = "Vector1_69584419";

        /// <summary>
        /// 感叹号上所有的MeshRenderer组件，需要关闭，否则会有遮罩挡住，显示不正常
        /// </summary>
        private MeshRenderer[] meshRenderers;



        /// <summary>
        /// The renderers are cached once, so children added after setup never receive the angle.
        /// </summary>
        protected override void GameSetup()
        {
            // - Get renderers
            meshRenderers = GetComponentsInChildren<MeshRenderer>();

            // - Set default visible state to false
            SetVisible(!isVisible);
        }



        /// <summary>
        /// 设置角度
        /// </summary>
        /// <param name="angle"></param>
        public void SetAngle(float angle)
        {
            // - Angle to pass to the shader: 1 for 0 degree and 0 for 360 degree on cw.
            var setAngle = Mathf.Clamp01(1f - Mathf.Abs(angle) / 360);

            // - Set the angle to the shader of every MeshRenderer's Material.
            foreach (var meshRenderer in meshRenderers)
            {
                // Reading .material creates a per-renderer material instance, so every arrow
                // renderer gets its own copy.
                if (!meshRenderer.material.HasProperty(directVector)) continue;

                meshRenderer.material.SetFloat(directVector, setAngle);
            }
        }

        /// <summary>
        /// 设置是否可见
        /// </summary>
        /// <param name="value"></param>
        private void SetVisible(bool value)
        {
            // Skips toggling the children when the state has not changed, because Update calls
            // this every frame.
            if (isVisible == value)
                return;

            isVisible = value;

            for (var i = 0; i < transform.childCount; i++)
            {
                transform.GetChild(i).gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Each frame this searches every MonsterController, so its cost grows with the monster
        /// count.
        /// </summary>
        private void Update()
        {
            // - Is singleton instance null
            if (!PlayerController.IsActive || !PlayerController.Instance.IsReady)
            {
                SetVisible(false);
                return;
            }


            // - Find all monsters
            var allMonsterControllers = FindObjectsOfType<MonsterController>();

            var playerTransform = PlayerController.Instance.transform;
            var minDistance = float.MaxValue;
            var angle = -1f;

            foreach (var monsterController in allMonsterControllers)
            {
                // - Distance between Monster and player
                float distanceOfMonster = Vector3.Distance(monsterController.transform.position, playerTransform.position);

                // A dead monster is passed over; any living monster inside WarningDistance hides
                // the arrow for the whole frame, even if other monsters are far away.
                if (monsterController.IsMonsterDead)
                    continue;

                if (distanceOfMonster < WarningDistance)
                {
                    // - no monster
                    angle = -1;
                    break;
                }

                if (distanceOfMonster >= minDistance)
                    continue;

                // - Is cloest monster
                minDistance = distanceOfMonster;

                // The direction is measured in screen space, so the angle follows the screen
                // rather than world north.
                Vector3 dir = Camera.main.WorldToScreenPoint(monsterController.transform.position) - Camera.main.WorldToScreenPoint(playerTransform.position);
                // Atan2(x, y) measures clockwise from screen up. Example: a monster to the right
                // gives 90, and one below gives 180. Negative results are shifted into 0 to 360.
                angle = Mathf.Atan2(dir.x, dir.y) * Mathf.Rad2Deg; // 计算相对于玩家和目标的角度
                if (angle < 0)
                    angle += 360;
            }

            // -1 marks "nothing to point at": no living monsters, or a near one.
            if (angle < 0)
            {
                // - Turn off this detector when no monster
                SetVisible(false);
            }
            else
            {
                // - Set angle when found a monster
                SetVisible(true);
                SetAngle(angle);
            }
        }


    }
}
