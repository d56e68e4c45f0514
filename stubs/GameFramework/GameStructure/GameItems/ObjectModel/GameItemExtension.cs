// Replacement for the Game Framework asset: GameItemExtension, written from its callers in this repository.
namespace GameFramework.GameStructure.GameItems.ObjectModel
{
    using UnityEngine;

    /// <summary>Game-specific data attached to a game item.</summary>
    public class GameItemExtension : ScriptableObject
    {
    }
}
