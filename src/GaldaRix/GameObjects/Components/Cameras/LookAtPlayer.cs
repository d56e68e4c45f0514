using UnityEngine;

namespace GaldaRix.GameObjects.Components.Cameras
{
    /// <summary>
    /// 将私人武器指向玩家(主相机)的准星(屏幕中心)，让武器炮口一直瞄着玩家
    /// </summary>
    public class LookAtPlayer : MonoBehaviour {

        // Update is called once per frame
        void Update()
        {
            //变换坐标到屏幕坐标系下，让对象面向主摄像机
            Vector3 p = Camera.main.WorldToScreenPoint(transform.position);
            // Drops the depth returned by WorldToScreenPoint: at depth 0 the screen point maps
            // back onto the main camera itself, which the object then faces.
            p.z = 0;
            transform.LookAt(Camera.main.ScreenToWorldPoint(p));
        }

        /// <summary>
        /// 插值算法，返回圆弧上的某个点
        /// </summary>
        /// <param name="from"></param>
        /// <param name="to"></param>
        /// <param name="center"></param>
        /// <param name="radius"></param>
        /// <returns></returns>
        private Vector3 GetCenterPoint(Vector3 from, Vector3 to, Vector3 center, float radius) {
            Vector3 aim=Vector3.Cross(from - center,to - center);
            Vector3 direction = Vector3.Cross(aim.normalized, (from - to).normalized).normalized;
            return direction * radius + center;
        }
    }
}
