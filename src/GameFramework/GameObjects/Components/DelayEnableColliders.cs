/*
 * Holds this object's colliders off for a short time at startup. Awake turns off the ones that
 * were enabled and remembers them, and Update turns them back on after DelaySeconds. After that
 * the component removes or disables itself. Colliders that were disabled to begin with stay
 * disabled.
 */
using System.Collections.Generic;
using UnityEngine;

namespace GameFramework.GameObjects.Components
{
    /// <summary>
    /// 延时开启碰撞器，作用是游戏开始时在碰撞器启用前执行一些动画、场景检测，以实现游戏开始时镜头/画面优化
    /// </summary>
    [AddComponentMenu("Game Framework/GameObjects/DelayEnableColliders")]
    public class DelayEnableColliders : MonoBehaviour
    {
        [SerializeField]
        [Tooltip("从程序运行开始，延时多长时间（秒）激活碰撞器\n编辑器模式下已激活的碰撞器在启动时（关闭并）延时激活")]
        private float _delaySeconds = 0.2f;

        [SerializeField]
        [Tooltip("完成操作后是否移除此脚本")]
        private bool _removeScript;

        private bool isDone;
        private float timer;
        private List<Collider> colliders = new List<Collider>();

        public float DelaySeconds
        {
            get { return _delaySeconds; }
            set { _delaySeconds = value; }
        }

        public bool RemoveScript
        {
            get { return _removeScript; }
            set { _removeScript = value; }
        }

        private void Awake()
        {
            // Only colliders on this same GameObject are affected; colliders on children are not.
            foreach (var col in GetComponents<Collider>())
            {
                if (col.enabled)
                {
                    colliders.Add(col);
                    col.enabled = false;
                }
            }
        }

        private void Update()
        {
            if (isDone)
                return;

            timer += Time.deltaTime;
            // The timer counts scaled time, so with 0.2 seconds at 60 fps the colliders return
            // after about 12 frames, and a timeScale of 0 holds them off.
            if (timer >= DelaySeconds)
            {
                isDone = true;

                foreach (var col in colliders)
                    col.enabled = true;

                // DestroyImmediate removes the component in this same frame.
                if (RemoveScript)
                    DestroyImmediate(this);
                else
                    enabled = false;
            }
        }
    }
}
