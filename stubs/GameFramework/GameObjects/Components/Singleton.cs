// Replacement for the Game Framework asset: Singleton, written from its callers in this repository.
namespace GameFramework.GameObjects.Components
{
    using UnityEngine;

    /// <summary>
    /// One instance per type: Instance is set in Awake before GameSetup runs; a later duplicate destroys
    /// its GameObject; GameDestroy runs when the instance is destroyed.
    /// </summary>
    public abstract class Singleton<T> : MonoBehaviour where T : Component
    {
        /// <summary>The instance, or null when there is none.</summary>
        public static T Instance { get; private set; }

        public static bool IsActive
        {
            get { return Instance != null; }
        }

        protected virtual void Awake()
        {
            if (Instance != null && Instance != this)
            {
                Destroy(gameObject);
                return;
            }
            Instance = this as T;
            GameSetup();
        }

        protected virtual void OnDestroy()
        {
            if (Instance == this)
            {
                GameDestroy();
                Instance = null;
            }
        }

        protected virtual void GameSetup()
        {
        }

        protected virtual void GameDestroy()
        {
        }
    }

    /// <summary>A singleton kept across scene loads.</summary>
    public abstract class SingletonPersistant<T> : Singleton<T> where T : Component
    {
        protected override void Awake()
        {
            if (Instance == null)
            {
                DontDestroyOnLoad(gameObject);
            }
            base.Awake();
        }
    }
}
