// Replacement for the Game Framework asset: RunOnMessage, written from its callers in this repository.
namespace GameFramework.Messaging.Components.AbstractClasses
{
    using GameStructure;
    using UnityEngine;

    /// <summary>Runs RunMethod for each message of type T from Start until the component is destroyed.</summary>
    public abstract class RunOnMessage<T> : MonoBehaviour where T : BaseMessage
    {
        public virtual void Awake()
        {
        }

        public virtual void Start()
        {
            GameManager.SafeAddListener<T>(OnMessage);
        }

        public virtual void OnDestroy()
        {
            GameManager.SafeRemoveListener<T>(OnMessage);
        }

        public abstract bool RunMethod(T message);

        private bool OnMessage(BaseMessage message)
        {
            return RunMethod((T)message);
        }
    }
}
