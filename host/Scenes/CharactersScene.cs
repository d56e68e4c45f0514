using UniRx.Sdk;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The "Characters" scene: the button that shows an ad for coins.
    /// </summary>
    internal static class CharactersSceneBuilder
    {
        public const string Name = "Characters";

        public static void Build(HostOptions options)
        {
            MainCamera();
            Button("ButtonCoinsAd", Canvas().transform).gameObject.AddComponent<OnClickViewAdRewardCoins>();
        }
    }
}
