// Replacement for the Game Framework asset: GameItem, written from its callers in this repository.
namespace GameFramework.GameStructure.GameItems.ObjectModel
{
    using System;
    using Preferences;
    using UnityEngine;

    /// <summary>
    /// An item of the game (character, world, level), loaded from a JSON resource
    /// "&lt;IdentifierBase&gt;s/&lt;Number&gt;". Whether it is unlocked is kept in the preferences under
    /// FullKey("IsU") (1 unlocked, 0 locked).
    /// </summary>
    public class GameItem : ScriptableObject
    {
        public enum LocalisableSpriteType
        {
            Default,
            SelectionMenu
        }

        public enum LocalisablePrefabType
        {
            InGame,
            SelectionMenu
        }

        [Serializable]
        public class SpriteEntry
        {
            public LocalisableSpriteType Type;
            public Sprite Sprite;
        }

        [Serializable]
        public class PrefabEntry
        {
            public LocalisablePrefabType Type;
            public GameObject Prefab;
        }

        [SerializeField, Tooltip("Display name.")]
        private string _name;

        [SerializeField, Tooltip("Display description.")]
        private string _description;

        [SerializeField, Tooltip("Whether the item is unlocked before anything is stored.")]
        private bool _startUnlocked;

        [SerializeField, Tooltip("Coins needed to unlock the item.")]
        private int _valueToUnlock;

        [SerializeField, Tooltip("Sprites by type.")]
        private SpriteEntry[] _sprites = new SpriteEntry[0];

        [SerializeField, Tooltip("Prefabs by type.")]
        private PrefabEntry[] _prefabs = new PrefabEntry[0];

        [SerializeField, Tooltip("Extension data (a GameItemExtension resource).")]
        private GameItemExtension _extension;

        public int Number { get; set; }

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string Description
        {
            get { return _description; }
            set { _description = value; }
        }

        public int ValueToUnlock
        {
            get { return _valueToUnlock; }
            set { _valueToUnlock = value; }
        }

        public bool IsUnlocked { get; set; }

        /// <summary>There is no unlock animation here: an unlocked item counts as shown.</summary>
        public bool IsUnlockedAnimationShown
        {
            get { return IsUnlocked; }
        }

        /// <summary>The kind of item, such as "Character": the prefix of its keys and resources.</summary>
        public virtual string IdentifierBase
        {
            get { return "GameItem"; }
        }

        /// <summary>The player whose preferences hold this item's state.</summary>
        public Players.ObjectModel.Player Player
        {
            get { return GameManager.IsActive ? GameManager.Instance.Player : null; }
        }

        public Sprite Sprite
        {
            get { return GetSpriteByType(LocalisableSpriteType.Default); }
        }

        /// <summary>Loads the item with the number from its resource; null when there is none.</summary>
        public static T LoadFromResources<T>(int number) where T : GameItem, new()
        {
            var item = GameManager.LoadResource<T>(string.Format("{0}s/{1}", new T().IdentifierBase, number), true);
            if (item != null)
            {
                item.Number = number;
                item.LoadData();
            }
            return item;
        }

        /// <summary>
        /// Reads the stored unlock state, then hands the item to its extension's Initialize(item), found
        /// by name as the extension's own type declares it.
        /// </summary>
        public virtual void LoadData()
        {
            IsUnlocked = PreferencesFactory.GetBool(FullKey("IsU"), _startUnlocked);
            var initialize = _extension == null ? null : _extension.GetType().GetMethod("Initialize", new[] { GetType() });
            if (initialize != null)
            {
                initialize.Invoke(_extension, new object[] { this });
            }
        }

        /// <summary>Stores the unlock state.</summary>
        public virtual void UpdatePlayerPrefs()
        {
            PreferencesFactory.SetBool(FullKey("IsU"), IsUnlocked);
        }

        /// <summary>This item's preference key for a name, e.g. "Character2.IsU".</summary>
        public string FullKey(string key)
        {
            return string.Format("{0}{1}.{2}", IdentifierBase, Number, key);
        }

        public Sprite GetSpriteByType(LocalisableSpriteType type)
        {
            var entry = Array.Find(_sprites, s => s.Type == type);
            return entry == null ? null : entry.Sprite;
        }

        public GameObject GetPrefabInGame()
        {
            return GetPrefab(LocalisablePrefabType.InGame);
        }

        public GameObject GetPrefabSelectionMenu()
        {
            return GetPrefab(LocalisablePrefabType.SelectionMenu);
        }

        private GameObject GetPrefab(LocalisablePrefabType type)
        {
            var entry = Array.Find(_prefabs, p => p.Type == type);
            return entry == null ? null : entry.Prefab;
        }

        public T GetExtension<T>() where T : GameItemExtension
        {
            return _extension as T;
        }
    }
}
