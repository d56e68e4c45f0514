// Replacement for the Game Framework asset: CharacterChangedMessage, written from its callers in this repository.
namespace GameFramework.GameStructure.Characters.Messages
{
    using Messaging;
    using ObjectModel;

    /// <summary>A character changed (selected, unlocked or re-equipped).</summary>
    public class CharacterChangedMessage : BaseMessage
    {
        public CharacterChangedMessage(Character newItem, Character oldItem = null)
        {
            NewItem = newItem;
            OldItem = oldItem;
        }

        public Character NewItem { get; private set; }

        public Character OldItem { get; private set; }
    }
}
