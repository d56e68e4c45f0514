// Replacement for the Game Framework asset: GameManager, written from its callers in this repository.
namespace GameFramework.GameStructure
{
    using System;
    using System.Collections.Generic;
    using GameObjects.Components;
    using Localisation;
    using Messaging;
    using Players.ObjectModel;
    using UnityEngine;

    /// <summary>
    /// The persistent game manager: it loads the localisation and the player, then reports initialised, loads resources
    /// (game-specific first), maps scene names, and delivers queued messages to listeners in its Update.
    /// </summary>
    public class GameManager : SingletonPersistant<GameManager>
    {
        [SerializeField, Tooltip("Game identifier: resources under Resources/<identifier>/ and scenes named <identifier>-<scene> take precedence.")]
        private string _identifierBase = string.Empty;

        [SerializeField, Tooltip("Lives a player starts a game with.")]
        private int _defaultLives = 3;

        private readonly Queue<BaseMessage> messages = new Queue<BaseMessage>();
        private readonly Dictionary<Type, List<MessageListenerDelegate>> listeners = new Dictionary<Type, List<MessageListenerDelegate>>();

        /// <summary>Game identifier: resources under Resources/&lt;identifier&gt;/ and scenes named &lt;identifier&gt;-&lt;scene&gt; take precedence.</summary>
        public string IdentifierBase
        {
            get { return _identifierBase; }
            set { _identifierBase = value; }
        }

        /// <summary>Lives a player starts a game with.</summary>
        public int DefaultLives
        {
            get { return _defaultLives; }
            set { _defaultLives = value; }
        }

        public bool IsInitialised { get; private set; }

        public Player Player { get; private set; }

        protected override void GameSetup()
        {
            base.GameSetup();
            GlobalLocalisation.Load();
            Player = new Player(0, DefaultLives);
            IsInitialised = true;
        }

        private void Update()
        {
            while (messages.Count > 0)
            {
                var message = messages.Dequeue();
                List<MessageListenerDelegate> handlers;
                if (listeners.TryGetValue(message.GetType(), out handlers))
                {
                    foreach (var handler in handlers.ToArray())
                    {
                        handler(message);
                    }
                }
            }
        }

        /// <summary>Queues a message for delivery in a later frame; false when there is no GameManager.</summary>
        public static bool SafeQueueMessage(BaseMessage message)
        {
            if (!IsActive)
            {
                return false;
            }
            Instance.messages.Enqueue(message);
            return true;
        }

        public static void SafeAddListener<T>(MessageListenerDelegate handler) where T : BaseMessage
        {
            if (!IsActive)
            {
                return;
            }
            List<MessageListenerDelegate> handlers;
            if (!Instance.listeners.TryGetValue(typeof(T), out handlers))
            {
                Instance.listeners[typeof(T)] = handlers = new List<MessageListenerDelegate>();
            }
            handlers.Add(handler);
        }

        public static void SafeRemoveListener<T>(MessageListenerDelegate handler) where T : BaseMessage
        {
            List<MessageListenerDelegate> handlers;
            if (IsActive && Instance.listeners.TryGetValue(typeof(T), out handlers))
            {
                handlers.Remove(handler);
            }
        }

        public static string GetIdentifierBase()
        {
            return IsActive ? Instance.IdentifierBase : string.Empty;
        }

        /// <summary>The scene to load for a name: "&lt;identifier&gt;-&lt;name&gt;" when the game has one, else the name.</summary>
        public static string GetIdentifierScene(string sceneName)
        {
            var specific = string.Format("{0}-{1}", GetIdentifierBase(), sceneName);
            return !string.IsNullOrEmpty(GetIdentifierBase()) && Application.CanStreamedLevelBeLoaded(specific) ? specific : sceneName;
        }

        /// <summary>Loads a resource; a game-specific one (under the identifier's folder) is tried first when asked.</summary>
        public static T LoadResource<T>(string name, bool isGameSpecific = false) where T : UnityEngine.Object
        {
            var baseId = GetIdentifierBase();
            T resource = null;
            if (isGameSpecific && !string.IsNullOrEmpty(baseId))
            {
                resource = Resources.Load<T>(string.Format("{0}/{1}", baseId, name));
            }
            return resource != null ? resource : Resources.Load<T>(name);
        }
    }
}
