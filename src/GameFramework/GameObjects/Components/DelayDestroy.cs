/*
 * Destroys its GameObject a set number of seconds after a chosen event: Awake, Start, OnEnable, or
 * a collision or trigger with an object of the given tag. With NeverStart, nothing is destroyed
 * unless some code calls DestroySelf. Each event that qualifies starts its own coroutine, which
 * waits and then destroys the object.
 */
using System.Collections;
using UnityEngine;

namespace GameFramework.GameObjects.Components
{
    /// <summary>
    /// 延时销毁的特效
    /// </summary>
    [AddComponentMenu("Game Framework/GameObjects/DelayDestroy")]
    public class DelayDestroy : MonoBehaviour
    {
        /// <summary>
        /// 延时类型
        /// </summary>
        public enum DelayType { NeverStart, OnAwake, OnStart, OnEnable, OnCollision, OnTrigger }

        [SerializeField]
        [Tooltip("从什么时候开始延时销毁")]
        private DelayType _delayStartType;

        [SerializeField]
        [Tooltip("如果使用 OnCollision 或 OnTrigger 类型延时，碰撞体的标签名")]
        private string _tagName = "Untagged";

        [SerializeField]
        [Tooltip("延时多长时间（秒）自动销毁")]
        private float _delay = 0.5f;

        public DelayType DelayStartType
        {
            get { return _delayStartType; }
            set { _delayStartType = value; }
        }

        public string TagName
        {
            get { return _tagName; }
            set { _tagName = value; }
        }

        public float Delay
        {
            get { return _delay; }
            set { _delay = value; }
        }

        private void Awake()
        {
            // Delay is read when the event fires, so later changes do not affect a countdown
            // already running.
            if (DelayStartType == DelayType.OnAwake)
                DestroySelf(Delay);
        }

        private void Start()
        {
            if (DelayStartType == DelayType.OnStart)
                DestroySelf(Delay);
        }

        private void OnEnable()
        {
            // Deactivating the GameObject stops its coroutines, so with OnEnable each reactivation
            // starts the full delay again.
            if (DelayStartType == DelayType.OnEnable)
                DestroySelf(Delay);
        }

        private void OnCollisionEnter(Collision collision)
        {
            // Each matching collision starts another coroutine. The first one to finish destroys
            // the object, and the rest end with it.
            if (DelayStartType == DelayType.OnCollision
                && collision.gameObject.CompareTag(TagName))
            {
                DestroySelf(Delay);
            }
        }

        private void OnTriggerEnter(Collider other)
        {
            if (DelayStartType == DelayType.OnTrigger
                && other.CompareTag(TagName))
            {
                DestroySelf(Delay);
            }
        }

        /// <summary>
        /// 销毁自己 协程版
        /// </summary>
        /// <param name="delay"></param>
        /// <returns></returns>
        public IEnumerator DestroySelfAsync(float delay)
        {
            // WaitForSeconds counts scaled time, so a timeScale of 0 pauses the countdown.
            yield return new WaitForSeconds(delay);
            Destroy(gameObject);
        }

        /// <summary>
        /// 调用者一般不知道协程状态，开启终止条件简单，不建议调用者使用
        /// </summary>
        /// <param name="delay"></param>
        public void DestroySelf(float delay)
        {
            // The coroutine runs on this component, so the countdown needs its GameObject to be
            // active.
            StartCoroutine(DestroySelfAsync(delay));
        }
    }
}
