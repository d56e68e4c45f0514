namespace GaldaRix.GameStructure.Launcher.Components
{
    /// <summary>
    /// The side that a launcher's bullets hurt; the first is the default.
    /// </summary>
    public enum DamageTargetType
    {
        Monster,
        Player
    }
}
