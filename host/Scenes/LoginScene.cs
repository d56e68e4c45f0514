using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The "Login" scene.
    /// </summary>
    internal static class LoginSceneBuilder
    {
        public const string Name = "Login";

        public static void Build(HostOptions options)
        {
            MainCamera();
            Canvas();
        }
    }
}
