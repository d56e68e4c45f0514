// Replacement for the Game Framework asset: CharacterButton, written from its callers in this repository.
namespace GameFramework.GameStructure.Characters.Components
{
    using GameItems.ObjectModel;
    using Messages;
    using Messaging;
    using ObjectModel;
    using UnityEngine;
    using UnityEngine.UI;

    /// <summary>
    /// A button showing the selected character; its display is set up at Start, whenever it is enabled
    /// again and when a CharacterChangedMessage arrives.
    /// </summary>
    [RequireComponent(typeof(Button))]
    public class CharacterButton : MonoBehaviour
    {
        [SerializeField, Tooltip("Whether the button sets up its children (name, image, lock, highlight) itself.")]
        private bool _legacyDisplayMode = true;

        [SerializeField, Tooltip("The image showing the character (optional).")]
        private Image _displayImage;

        [SerializeField, Tooltip("Shown while the character is locked (optional).")]
        private GameObject _lockGameObject;

        [SerializeField, Tooltip("Shown while the character is the selected one (optional).")]
        private GameObject _highlightGameObject;

        private bool started;

        public bool LegacyDisplayMode
        {
            get { return _legacyDisplayMode; }
            set { _legacyDisplayMode = value; }
        }

        public Image DisplayImage
        {
            get { return _displayImage; }
            set { _displayImage = value; }
        }

        public GameObject LockGameObject
        {
            get { return _lockGameObject; }
            set { _lockGameObject = value; }
        }

        public GameObject HighlightGameObject
        {
            get { return _highlightGameObject; }
            set { _highlightGameObject = value; }
        }

        /// <summary>The character shown: the selected one.</summary>
        public GameItem GameItem { get; private set; }

        protected virtual void Start()
        {
            started = true;
            GameManager.SafeAddListener<CharacterChangedMessage>(OnCharacterChanged);
            Refresh();
        }

        protected virtual void OnEnable()
        {
            if (started)
            {
                Refresh();
            }
        }

        protected virtual void OnDestroy()
        {
            GameManager.SafeRemoveListener<CharacterChangedMessage>(OnCharacterChanged);
        }

        public GameItemManager<Character, GameItem> GetGameItemManager()
        {
            return GameManager.Instance.Characters;
        }

        /// <summary>
        /// SetupDisplay has an empty body in this stub, so the display image, lock and highlight
        /// objects are never set, unlike the Game Framework asset, whose button sets up its name,
        /// image, lock and highlight itself.
        /// </summary>
        public virtual void SetupDisplay()
        {
        }

        private bool OnCharacterChanged(BaseMessage message)
        {
            Refresh();
            return true;
        }

        private void Refresh()
        {
            GameItem = GetGameItemManager().Selected;
            if (GameItem != null)
            {
                SetupDisplay();
            }
        }
    }
}
