// Replacement for the Game Framework asset: GameManager, written from its callers in this repository.
namespace GameFramework.GameStructure
{
    using System;
    using System.Collections.Generic;
    using Characters.ObjectModel;
    using GameItems.ObjectModel;
    using GameObjects.Components;
    using Levels.Messages;
    using Levels.ObjectModel;
    using Localisation;
    using Messaging;
    using Players.ObjectModel;
    using Preferences;
    using UnityEngine;
    using Worlds.Messages;
    using Worlds.ObjectModel;

    /// <summary>How much the game reports, from the most to the least.</summary>
    public enum DebugLevel
    {
        Infomation,
        Warning,
        Error,
        None
    }

    /// <summary>
    /// The persistent game manager: it loads the localisation, the player and the game items (characters,
    /// worlds and levels from the resources "Characters/1", "Characters/2"... until one is missing),
    /// then reports initialised; it loads resources
    /// (game-specific first), maps scene names, delivers queued messages to listeners in its Update, and writes
    /// the player to the preferences as the game quits.
    /// </summary>
    public class GameManager : SingletonPersistant<GameManager>
    {
        [SerializeField, Tooltip("Game identifier: resources under Resources/<identifier>/ and scenes named <identifier>-<scene> take precedence.")]
        private string _identifierBase = string.Empty;

        [SerializeField, Tooltip("Lives a player starts a game with.")]
        private int _defaultLives = 3;

        [SerializeField, Tooltip("How much the game reports.")]
        private DebugLevel _debugLevel = DebugLevel.Warning;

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

        public DebugLevel DebugLevel
        {
            get { return _debugLevel; }
            set { _debugLevel = value; }
        }

        public Player Player { get; private set; }

        /// <summary>The first AudioSource on this object (added when there is none): the background music.</summary>
        public AudioSource BackGroundAudioSource { get; private set; }

        private AudioSource EffectAudioSource { get; set; }

        public GameItemManager<Character, GameItem> Characters { get; private set; }

        public GameItemManager<World, GameItem> Worlds { get; private set; }

        /// <summary>The levels of the selected world (all the levels when there are no worlds).</summary>
        public GameItemManager<Level, World> Levels { get; set; }

        protected override void GameSetup()
        {
            base.GameSetup();
            var sources = new List<AudioSource>(GetComponents<AudioSource>());
            while (sources.Count < 2)
            {
                sources.Add(gameObject.AddComponent<AudioSource>());
            }
            BackGroundAudioSource = sources[0];
            EffectAudioSource = sources[1];
            GlobalLocalisation.Load();
            Player = new Player(0, DefaultLives);
            Characters = new GameItemManager<Character, GameItem>(LoadItems<Character>());
            var levels = LoadItems<Level>();
            Worlds = new GameItemManager<World, GameItem>(LoadItems<World>(), (n, o) => new WorldChangedMessage(n, o));
            foreach (var world in Worlds)
            {
                world.SetLevels(levels);
            }
            Levels = Worlds.Selected != null ? Worlds.Selected.Levels : new GameItemManager<Level, World>(levels, (n, o) => new LevelChangedMessage(n, o));
            IsInitialised = true;
        }

        private static T[] LoadItems<T>() where T : GameItem, new()
        {
            var items = new List<T>();
            for (T item; (item = GameItem.LoadFromResources<T>(items.Count + 1)) != null;)
            {
                items.Add(item);
            }
            return items.ToArray();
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

        /// <summary>Writes the player's coins and score and saves the preferences, as the game quits.</summary>
        private void OnApplicationQuit()
        {
            if (Instance == this)
            {
                Player.UpdatePlayerPrefs();
                PreferencesFactory.Save();
            }
        }

        /// <summary>Plays a sound effect once, at a pitch picked between the two given.</summary>
        public void PlayEffect(AudioClip clip, float pitchLow = 1f, float pitchHigh = 1f)
        {
            if (clip != null)
            {
                EffectAudioSource.pitch = UnityEngine.Random.Range(pitchLow, pitchHigh);
                EffectAudioSource.PlayOneShot(clip);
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
