using GameFramework.UI.Buttons.Components;
using GaldaRix.Scenes.Adventure;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The end-of-game scene, "GameEnd": GameEndScene, and a button that loads "Characters" (through its
    /// asset bundle when there is one).
    /// </summary>
    internal static class GameEndSceneBuilder
    {
        public const string Name = "GameEnd";

        public static void Build(HostOptions options)
        {
            MainCamera();
            var canvas = Canvas().transform;
            Add<GameEndScene>("GameEndScene", canvas);
            var back = Button("Characters", canvas).gameObject.AddComponent<OnButtonClickLoadAssetBundleScene>();
            back.SceneName = "Characters";
        }
    }
}
