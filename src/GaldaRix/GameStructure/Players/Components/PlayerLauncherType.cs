namespace GaldaRix.GameStructure.Players.Components
{
    /// <summary>
    /// Which of the player's launchers a HUD element shows.
    /// </summary>
    public enum PlayerLauncherType
    {
        EquippedLauncher,
        SparingLauncher
    }
}
