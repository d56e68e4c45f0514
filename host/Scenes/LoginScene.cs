using GaldaRix.Scenes.Login;
using UnityEngine;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The "Login" scene: the login button, with the Animator that gets "Attention".
    /// </summary>
    internal static class LoginSceneBuilder
    {
        public const string Name = "Login";

        public static void Build(HostOptions options)
        {
            MainCamera();
            var button = Button("ButtonLogin", Canvas().transform);
            button.gameObject.AddComponent<Animator>();
            button.gameObject.AddComponent<ButtonLogin>();
        }
    }
}
