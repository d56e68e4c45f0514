using UnityEngine;
using GameFramework.GameObjects.Components;

/// <summary>
/// Pivot based follow camera.(摄像机跟随实现)
/// </summary>
namespace GaldaRix.GameObjects.Components.Cameras
{
    // 将 PivotBasedFollowCamera 标记为 Singleton<PivotBasedFollowCamera> 后，全局只有一个实例
    public class PivotBasedFollowCamera : Singleton<PivotBasedFollowCamera>
    {
        [SerializeField, Tooltip("摄像机跟随的游戏对象（可以不填写）。")]
        private Transform _target;
        [SerializeField, Tooltip("摄像机跟随移动速度。")]
        private float _movingSpeed = 2.0f;
        [SerializeField, Tooltip("摄像机跟随旋转速度。")]
        private float _rotateSpeed = 1.0f;

        #region  Properties
        
        /// <summary>
        /// Gets or sets the target which camera will follow.
        /// </summary>
        /// <value>The target.</value>
        public Transform Target { get { return _target; } set { _target = value; } }       

        /// <summary>
        /// Gets or sets the moving speed.
        /// </summary>
        /// <value>The moving speed.</value>
        public float MovingSpeed { get { return _movingSpeed; } set { _movingSpeed = value; } }
        
        /// <summary>
        /// Gets or sets the rotate speed.
        /// </summary>
        /// <value>The rotate speed.</value>
        public float RotateSpeed { get { return _rotateSpeed; } set { _rotateSpeed = value; } }

        #endregion

        #region Unity Message Handling

        /// <summary>
        /// Raises the update event.
        /// </summary>
        void Update()
        {
            // Searches by the Player tag every frame until one is found.
            if (Target == null)
            {
                var player = GameObject.FindGameObjectWithTag("Player");
                if (player != null)
                {
                    // Follows the tagged object's parent when it has one, one level up only.
                    Target = player.transform.parent == null ? player.transform : player.transform.parent;
                }
            }
            FollowTarget(Time.deltaTime);
        }

        #endregion

        #region Methods

        /// <summary>
        /// Follows the target.
        /// </summary>
        /// <param name="deltaTime">The time elapsed between frames.</param>
        private void FollowTarget(float deltaTime)
        {
            // A zero delta, as with a time scale of zero, leaves the camera where it is.
            if (Target == null || deltaTime <= 0)
            {
                return;
            }

            // Eases a fraction of the remaining gap each frame, so speed depends on frame rate:
            // speed 2 at 60 fps gives t of about 0.033. Lerp clamps t at 1, which snaps.
            this.transform.position = Vector3.Lerp(this.transform.position, Target.position, MovingSpeed * deltaTime);
            // The factor 50 makes rotation much quicker than movement: speed 1 at 60 fps gives t
            // of about 0.83.
            this.transform.rotation = Quaternion.Lerp(this.transform.rotation, Target.rotation, RotateSpeed * 50.0f * deltaTime);
        }

        #endregion

    }
}
