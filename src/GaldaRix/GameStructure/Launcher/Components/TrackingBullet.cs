/*
 * A pooled bullet that, after a short delay, picks one target and steers toward it along the
 * surface of the gravity sphere. Update runs the base bullet movement first, then ramps a speed
 * bonus and calls Tracking each frame once the delay has passed and the player is active and
 * ready. Tracking finds a heading along the great circle to the target by repeated arc halving in
 * GetCenterPoint, then turns the bullet toward it. OnDespawned clears the per-spawn state.
 */
using GameFramework.GameObjects.Components.FauxGravity;
using GaldaRix.GameStructure.Monsters.Components;
using GaldaRix.GameStructure.Players.Components;
using ProPooling;
using UnityEngine;

namespace GaldaRix.GameStructure.Launcher.Components
{
    public class TrackingBullet : DefaultBullet
    {
        [Tooltip("追踪弹的转弯速度，速度越大越容易跟紧目标")]
        public float turningSpeed = 5;
        [Tooltip("子弹发出后多长时间开始寻找追踪目标")]
        public float trackingStartDelay = 0.25f;
        [Tooltip("子弹在追踪状态下行动速度增加值")]
        public float movingSpeedAddOnTracking = 3f;
        [Tooltip("在锁定距离内，子弹必中目标")]
        public float lockedDistance = 0.35f;

        private Transform trackingTarget;//buffer
        private float addingSpeed = 0;//buffer
        private float turnTimer;

        protected override void Update()
        {
            base.Update();
            turnTimer += Time.deltaTime;
            if (turnTimer > trackingStartDelay && PlayerController.IsActive && PlayerController.Instance.IsReady)
            {
                // The bonus grows by one fiftieth of the cap per frame. With the default 3 that is
                // 0.06 a frame, and it is clamped to 3 after about 50 frames.
                if (addingSpeed < movingSpeedAddOnTracking)
                {
                    addingSpeed += movingSpeedAddOnTracking / 50f;
                }
                else
                {
                    addingSpeed = movingSpeedAddOnTracking;
                }
                Tracking();
            }
        }

        public override void OnDespawned(PoolItem poolItem)
        {
            base.OnDespawned(poolItem);
            // Pooled bullets are reused, so the old target, the tracking delay and the speed bonus
            // must not carry over to the next spawn.
            trackingTarget = null;
            turnTimer = 0;
            moveingSpeedAdd = 0;
        }

        private void Tracking()
		{
            if (trackingTarget == null)//每次子弹只选取一个目标来追踪
            {
                // Picking a new target restarts the speed ramp from zero.
                addingSpeed = 0;
                if (DamageTarget == DamageTargetType.Player)
                {
                    trackingTarget = PlayerController.Instance.transform;
                }
                else
                {
                    float nearestDistance = float.MaxValue;
                    // Nearest by straight-line distance, not distance over the sphere. With no
                    // monsters the target stays null and the return below skips steering.
                    foreach (var monster in Object.FindObjectsOfType<MonsterController>())
                    {
                        var distance = Vector3.Distance(transform.position, monster.transform.position);
                        if (distance < nearestDistance)
                        {
                            trackingTarget = monster.transform;
                            nearestDistance = distance;
                        }
                    }
                }
            }
            if (trackingTarget == null) return;

            var sphereCenter = FauxGravityAttractor.Instance.transform.position;
            var radius = FauxGravityAttractor.Instance.Radius;
            var endPoint = trackingTarget.position;

            int count = 1000;//防止死循环。实际上不会运行到1000次，只是超过了100次循环基本上也达到预期位置了。
            // Each pass moves endPoint to the arc midpoint between the bullet and endPoint, so a
            // 90° arc becomes 45°, then 22.5°, until the chord is under 0.05 units and endPoint
            // lies just ahead along the great circle.
            while (--count > 0 && Vector3.Distance(transform.position, endPoint) > 0.05f) 
            {
                endPoint = GetCenterPoint(transform.position, endPoint, sphereCenter, radius);
            }

            var towards = transform.position - sphereCenter;
            var targetRotation = Quaternion.LookRotation(endPoint - transform.position, towards.normalized);

            // Outside lockedDistance the bullet turns part of the way per frame (5 × 0.02 = 0.1
            // with defaults). Inside it snaps to the heading and gets twice the full bonus, 6 with
            // defaults.
            if (Vector3.Distance(transform.position, trackingTarget.position) > lockedDistance)
            {
                transform.rotation = Quaternion.Slerp(transform.rotation, targetRotation, turningSpeed * Time.deltaTime);
                moveingSpeedAdd = addingSpeed;
            }
            else
            {
                transform.rotation = targetRotation;
                moveingSpeedAdd = movingSpeedAddOnTracking * 2;
            }
        }

        private Vector3 GetCenterPoint(Vector3 from, Vector3 to, Vector3 center, float radius)
        {
            // Returns the point at radius from center along (from−center)+(to−center), which is
            // the arc midpoint for points on the sphere. If both points lie on one line through
            // center, the cross product is zero and the result is center.
            var perpendicular = Vector3.Cross(from - center, to - center);
            var cross = Vector3.Cross(perpendicular.normalized, (from - to).normalized);
            return cross.normalized * radius + center;
        }

    }
}
