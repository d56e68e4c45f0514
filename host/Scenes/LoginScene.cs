using GaldaRix.Scenes.Login;
using UnityEngine;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The "Login" scene: a background fitted to the screen and the login button, with the Animator
    /// that gets "Attention".
    /// </summary>
    internal static class LoginSceneBuilder
    {
        public const string Name = "Login";

        public static void Build(HostOptions options)
        {
            GameManagerObject();
            MainCamera();
            var canvas = Canvas().transform;
            Background(canvas);
            var button = Button("ButtonLogin", canvas);
            button.gameObject.AddComponent<Animator>();
            button.gameObject.AddComponent<ButtonLogin>();
        }
    }
}
