namespace GaldaRix.GameStructure.Launcher.ObjectModel
{
    /// <summary>
    /// How a launcher is unlocked: by winning its level, or bought with coins.
    /// </summary>
    public enum LauncherUnlockType
    {
        Level,
        Coins
    }
}
