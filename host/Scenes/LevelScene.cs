using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The level scenes "Level-&lt;n&gt;" (for now a camera only).
    /// </summary>
    internal static class LevelSceneBuilder
    {
        public const string Name = "Level-1";

        public static void Build(HostOptions options)
        {
            MainCamera();
        }
    }
}
