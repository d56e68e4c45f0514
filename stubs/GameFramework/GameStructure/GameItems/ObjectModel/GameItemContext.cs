// Replacement for the Game Framework asset: GameItemContext, written from its callers in this repository.
namespace GameFramework.GameStructure.GameItems.ObjectModel
{
    using System;

    /// <summary>Which item a component works on: the selected one, or the one with a given number.</summary>
    [Serializable]
    public class GameItemContext
    {
        public enum ContextModeType
        {
            Selected,
            ByNumber
        }

        public ContextModeType ContextMode;

        public int Number;
    }
}
