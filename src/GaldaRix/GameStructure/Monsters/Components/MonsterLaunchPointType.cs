namespace GaldaRix.GameStructure.Monsters.Components
{
    /// <summary>
    /// The launch point that a new monster launcher is mounted on.
    /// </summary>
    public enum MonsterLaunchPointType
    {
        Default,
        Barrage,
        Raged,
        Special
    }
}
