// Replacement for the Game Framework asset: GameItemManager, written from its callers in this repository.
namespace GameFramework.GameStructure.GameItems.ObjectModel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using Messaging;

    /// <summary>
    /// The items of one kind, in order of number, with the selected one. Selecting an item queues the
    /// message made by the selection callback; Unlocked.Invoke unlocks an item and stores it.
    /// </summary>
    public class GameItemManager<TItem, TParent> : IEnumerable<TItem> where TItem : GameItem where TParent : GameItem
    {
        private readonly Func<TItem, TItem, BaseMessage> selectionMessage;
        private TItem selected;

        public GameItemManager(TItem[] items, Func<TItem, TItem, BaseMessage> selectionMessage = null)
        {
            Items = items;
            this.selectionMessage = selectionMessage;
            selected = items.Length > 0 ? items[0] : null;
            Unlocked = new UnlockedEvent();
        }

        public TItem[] Items { get; private set; }

        public TItem Selected
        {
            get { return selected; }
            set { SetSelected(value); }
        }

        public UnlockedEvent Unlocked { get; private set; }

        public void SetSelected(TItem item)
        {
            var old = selected;
            selected = item;
            if (old != item && selectionMessage != null)
            {
                GameManager.SafeQueueMessage(selectionMessage(item, old));
            }
        }

        public void SetSelected(int number)
        {
            SetSelected(GetItem(number));
        }

        /// <summary>The item with the number, or null.</summary>
        public TItem GetItem(int number)
        {
            return Array.Find(Items, item => item.Number == number);
        }

        /// <summary>The item after the selected one, or null at the end.</summary>
        public TItem GetNextItem()
        {
            var index = Array.IndexOf(Items, selected);
            return index >= 0 && index + 1 < Items.Length ? Items[index + 1] : null;
        }

        public IEnumerator<TItem> GetEnumerator()
        {
            return ((IEnumerable<TItem>)Items).GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        /// <summary>Unlocks an item and stores its state.</summary>
        public class UnlockedEvent
        {
            public void Invoke(TItem item)
            {
                item.IsUnlocked = true;
                item.UpdatePlayerPrefs();
            }
        }
    }
}
