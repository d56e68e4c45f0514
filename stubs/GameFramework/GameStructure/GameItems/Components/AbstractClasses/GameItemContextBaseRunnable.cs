// Replacement for the Game Framework asset: GameItemContextBaseRunnable, written from its callers in this repository.
namespace GameFramework.GameStructure.GameItems.Components.AbstractClasses
{
    using ObjectModel;
    using UnityEngine;

    /// <summary>A component that works on the game item its context chooses; RunMethod runs at Start.</summary>
    public abstract class GameItemContextBaseRunnable<T> : MonoBehaviour where T : GameItem, new()
    {
        [SerializeField, Tooltip("Which item this works on.")]
        private GameItemContext _context = new GameItemContext();

        public GameItemContext Context
        {
            get { return _context; }
        }

        protected virtual void Awake()
        {
        }

        protected virtual void Start()
        {
            RunMethod(true);
        }

        public abstract void RunMethod(bool isStart = true);

        /// <summary>The selected item, or the one with the context's number.</summary>
        protected TItem GetGameItem<TItem>() where TItem : GameItem
        {
            var manager = GetGameItemManager();
            var item = Context.ContextMode == GameItemContext.ContextModeType.Selected ? manager.Selected : manager.GetItem(Context.Number);
            return item as TItem;
        }

        protected abstract GameItemManager<T, GameItem> GetGameItemManager();
    }
}
