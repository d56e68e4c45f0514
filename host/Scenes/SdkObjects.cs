using GameFramework.Advertising.DAP;
using GaldaRix.UI.Other.Components;
using UniRx.Sdk;
using static GaldaRix.Host.Scenes.SceneBuilder;

namespace GaldaRix.Host.Scenes
{
    /// <summary>
    /// The persistent objects of the first scene that sign-in, ads and messages use: the platform SDK
    /// bridge (awake first, since SdkAdvertising subscribes only to a helper that exists), SdkAdvertising,
    /// DapAdsManager, and the SystemMessage canvas with its hidden label.
    /// </summary>
    internal static class SdkObjectsBuilder
    {
        public static void Build()
        {
            Add<PlatformSdkHelper>("PlatformSdkHelper");
            Add<SdkAdvertising>("SdkAdvertising");
            Add<DapAdsManager>("DapAdsManager");

            var canvas = Canvas("SystemMessage");
            var message = Text("Message", canvas.transform);
            message.gameObject.SetActive(false);
            canvas.gameObject.AddComponent<SystemMessage>().MessageText = message;
        }
    }
}
