// Replacement for the Game Framework asset: Character, written from its callers in this repository.
namespace GameFramework.GameStructure.Characters.ObjectModel
{
    using GameItems.ObjectModel;

    /// <summary>A playable character (resources "Characters/&lt;Number&gt;").</summary>
    public class Character : GameItem
    {
        public override string IdentifierBase
        {
            get { return "Character"; }
        }
    }
}
