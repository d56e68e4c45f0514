/*
 * Each frame, turns the object toward the assigned camera, or toward the main camera read once at
 * wake; if neither exists, the object is left unturned.
 */
using UnityEngine;

namespace GaldaRix.GameObjects.Components.Cameras
{
    /// <summary>
    /// 使 UI 朝向相机
    /// </summary>
    public class LookAtCamera : MonoBehaviour
    {
        /// <summary>
        /// 朝向目标相机
        /// </summary>
        public Camera Target;

        void Awake()
        {
            if (Target == null)
            {
                Target = Camera.main;
            }
        }

        void Update()
        {
            if (Target != null)
            {
                transform.LookAt(Target.transform);
            }
        }
    }
}
