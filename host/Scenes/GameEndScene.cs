using GameFramework.UI.Buttons.Components;
using GaldaRix.GameStructure.Game.Components;
using GaldaRix.Scenes.Adventure;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The end-of-game scene, "GameEnd": GameEndScene, the run's time, coins and kills, and a button that
    /// loads "Characters" (through its asset bundle when there is one).
    /// </summary>
    internal static class GameEndSceneBuilder
    {
        public const string AdsName = "GameAds";

        /// <summary>The ads scene at the end of a run, "GameAds": GameAdsScene, which goes on to GameEnd.</summary>
        public static void BuildAds(HostOptions options)
        {
            MainCamera();
            Add<GameAdsScene>("GameAdsScene");
        }

        public const string Name = "GameEnd";

        public static void Build(HostOptions options)
        {
            MainCamera();
            var canvas = Canvas().transform;
            Add<GameEndScene>("GameEndScene", canvas);
            Text("CostTime", canvas).gameObject.AddComponent<ShowGameCostTime>();
            Text("EarnedCoins", canvas).gameObject.AddComponent<ShowGameEarnedCoins>();
            Text("KilledCount", canvas).gameObject.AddComponent<ShowGameKilledCount>();
            var back = Button("Characters", canvas).gameObject.AddComponent<OnButtonClickLoadAssetBundleScene>();
            back.SceneName = "Characters";
        }
    }
}
