// Replacement for the Game Framework asset: GameHelper, written from its callers in this repository.
namespace GameFramework.GameStructure.Game
{
    /// <summary>Questions about the game's progress.</summary>
    public static class GameHelper
    {
        /// <summary>Whether the selected level is the last one of the last world.</summary>
        public static bool IsCurrentLevelLastInGame()
        {
            var manager = GameManager.Instance;
            return manager.Levels.GetNextItem() == null && (manager.Worlds.Items.Length == 0 || manager.Worlds.GetNextItem() == null);
        }
    }
}
