/*
 * Static utility hooks; both methods have empty bodies, so calling them has no effect.
 */
namespace GaldaRix.GameStructure
{
    /// <summary>
    /// Defines Game's Utilities.
    /// </summary>
    public static class GameUtils
    {
        public static void ResetPlayerAdventureInfo()
        {
        }

        public static void SetShouldShowADs()
        {
        }
    }
}
