using GameFramework.GameObjects.Components;
using GameFramework.GameStructure;
using GaldaRix.Scenes.Loading;
using GameFramework.UI.Other.Components;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The first scene, "Loading": the persistent GameManager object (GameManager with the menu music
    /// playing, the buttons' click sound and the FPS label, GameKernel with its Low, Medium and High
    /// render pipelines), the scene transition, the loading screen (a background fitted to the
    /// screen, LoadingScene with its slider, the slider's percentage and text) and the
    /// AssetBundleUpdator dialog.
    /// </summary>
    internal static class LoadingSceneBuilder
    {
        public const string Name = "Loading";

        /// <summary>A render pipeline asset (the project's pipelines are engine assets: here, names only).</summary>
        private sealed class PipelineAssetStandIn : RenderPipelineAsset
        {
        }

        public static void Build(HostOptions options)
        {
            var manager = GameManagerObject();
            var music = manager.AddComponent<AudioSource>();
            music.clip = Resources.Load<AudioClip>("Audio/Menu");
            music.Play();
            if (options.Debug)
            {
                manager.GetComponent<GameManager>().DebugLevel = DebugLevel.Infomation;
            }
            manager.AddComponent<DisplayFPSAtRectangle>();
            var kernel = manager.AddComponent<GameKernel>();
            kernel.AssetsBaseUrl = options.AssetsBaseUrl;
            kernel.AssetBundleEnabled = !string.IsNullOrEmpty(options.AssetsBaseUrl);
            foreach (var pipeline in kernel.RenderPipelineAssets)
            {
                pipeline.Asset = ScriptableObject.CreateInstance<PipelineAssetStandIn>();
                pipeline.Asset.name = pipeline.Name;
            }
            SdkObjectsBuilder.Build();

            var transition = Create("SceneTransition", null, typeof(RectTransform));
            transition.AddComponent<Canvas>();
            transition.AddComponent<CanvasGroup>();
            transition.AddComponent<SceneTransition>().Fader = transition.AddComponent<CanvasFader>();

            MainCamera();

            var canvas = Canvas().transform;
            Background(canvas);
            var loading = Add<LoadingScene>("LoadingScene", canvas);
            loading.sliderProgress = Add<Slider>("Slider", canvas);
            loading.textMessage = Text("TextMessage", canvas);
            Text("SliderValue", canvas).gameObject.AddComponent<ToggleSliderValue>().TargetSlider = loading.sliderProgress;

            var updator = Add<AssetBundleUpdator>("AssetBundleUpdator", canvas);
            var dialog = Create("Dialog", updator.transform, typeof(RectTransform)).transform;
            Text("TextMessage", dialog);
            Button("Cancel", dialog, updator, nameof(AssetBundleUpdator.CancelDone));
            Button("OK", dialog, updator, nameof(AssetBundleUpdator.OkDone));
            Button("Continue", dialog, updator, nameof(AssetBundleUpdator.ContinueDone));
            Button("Retry", dialog, updator, nameof(AssetBundleUpdator.RetryDone));
        }
    }
}
