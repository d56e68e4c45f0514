namespace GaldaRix.GameStructure.Monsters.Components
{
    /// <summary>
    /// The kind of a monster, carried by MonsterDeathMessage.
    /// </summary>
    public enum MonsterType
    {
        Default
    }
}
