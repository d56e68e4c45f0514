namespace GaldaRix.GameStructure.Game.Components
{
    /// <summary>
    /// The kinds of timed environment buffers that EnvironmentBufferManager keeps.
    /// </summary>
    public enum EnvironmentBufferType
    {
        MonsterDeceleration,
        PlayerBulletRebound
    }
}
