using GameFramework.Helper.Utils;
using GameFramework.GameObjects.Components;
using GameFramework.GameObjects.Components.FauxGravity;
using UnityEngine;

namespace GaldaRix.GameObjects.Components.Maps
{
    /// <summary>
    /// 怪物出生点的定义.<br>
    /// Defined enemy spawn point.
    /// </summary>
    public class EnemySpawnPoint : MapElement
    {
        private Transform player;
        private float timer;
        private float effectsDuration;

        /// <summary>
        /// Gets or sets the enemey game object.
        /// </summary>
        /// <value>The enemey game object.</value>
        public GameObject Target { get; set; }
        /// <summary>
        /// Gets or sets the delay seconds before target show.
        /// </summary>
        /// <value>The delay active seconds.</value>
        public float DelayActiveSeconds { get; set; }

        #region Unity Message Handling

        /// <summary>
        /// Raises the awake event.
        /// </summary>
        void Awake() {
            // Fallback wait used when DelayActiveSeconds is not above zero.
            this.effectsDuration = this.gameObject.GetEffectsDuration(0.25f);
        }

        /// <summary>
        /// Raises the enable event.
        /// </summary>
        void OnEnable()
        {
            // Only a point carrying an enemy hides its own colliders and mesh while counting down.
            // Nothing shown turns them back on.
            if (this.Target == null) {
                return;
            }
            foreach (var childCollider in GetComponentsInChildren<Collider>()) {
                childCollider.enabled = false;
            }
            var mr = GetComponent<MeshRenderer>();
            if(mr != null) {
                mr.enabled = false;
            }
            timer = 0;
        }

        /// <summary>
        /// Raises the disable event.
        /// </summary>
        void OnDisable()
        {
            // Disabling early still reveals a pending enemy, so none is left inactive.
            ShowTarget();
            Target = null;
            timer = 0;
        }
        
        // Update is called once per frame
        void Update()
        {
            this.timer += Time.deltaTime;
            // For example a delay of 0 with effects lasting 1.5 s reveals the enemy after 1.5 s.
            var duration = this.DelayActiveSeconds > 0 ? this.DelayActiveSeconds : this.effectsDuration;
            // This also runs with no Target; the point then just deactivates after the wait.
            if (this.timer >= duration)
            {
                ShowTarget();
                Target = null;
                timer = 0;
                gameObject.SetActive(false);
            }
        }

        #endregion

        #region Methods for FauxGravity

        /// <summary>
        /// This is a util method to get a point on the circular arc.<br>
        /// 取怪物圆弧上的一点.<br>
        /// 主要用于寻找玩家.
        /// </summary>
        /// <returns>The center point of the game object.</returns>
        /// <param name="from">Original point.</param>
        /// <param name="to">Destination point.</param>
        /// <param name="center">Gravity's center.</param>
        /// <param name="radius">Radius.</param>
        private Vector3 GetCenterPoint(Vector3 from, Vector3 to, Vector3 center, float radius) {
            // Returns the point on the sphere above the midpoint of the arc. For example from
            // (r,0,0) to (0,r,0) about the origin gives (0.707r, 0.707r, 0). If the three points
            // are collinear, the cross product is zero and the result collapses to center.
            Vector3 aim = Vector3.Cross(from - center, to - center);
            Vector3 direction = Vector3.Cross(aim.normalized, (from - to).normalized).normalized;
            return direction * radius + center;
        }
        #endregion

        #region Other Methods

        /// <summary>
        /// Shows the enemy target.
        /// </summary>

        void ShowTarget()
        {
            if (Target == null) {
                return;
            }

            var p = GameObject.FindGameObjectWithTag("Player");
            // Without a player, the enemy is shown with its spawn rotation.
            if (p == null) {
                Target.SetActive(true);
                Target = null;
                return;
            }
            player = p.transform.parent == null ? p.transform : p.transform.parent;
            Transform enemy = Target.transform;
            if (!FauxGravityAttractor.IsActive) {
                enemy.LookAt(player);
                Target.SetActive(true);
                Target = null;
                return;
            }

            Vector3 center = FauxGravityAttractor.Instance.transform.position;
            float radius = FauxGravityAttractor.Instance.Radius;
            Vector3 to = player.position;
            // Each pass halves the arc toward the enemy, ending on a nearby point that sets a
            // facing along the surface. The count caps the loop at 999 passes, for when the enemy
            // is off the sphere and the 0.05 gap is never reached.
            int step = 1000; // 防止卡死
            while (--step > 0 && Vector3.Distance(enemy.position, to) > 0.05f) { 
                to = this.GetCenterPoint(enemy.position, to, center, radius);
            }
            // The up vector is the direction from the attractor center to this spawn point.
            Target.transform.LookAt(to, (this.transform.position - center).normalized);
            Target.SetActive(true);
            Target = null;
        }

        #endregion
    }
}
