using System;
using System.IO;
using System.Reflection;
using GameFramework.Helper.AssetBundleManagement;
using GaldaRix.Host;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace GaldaRix.Tests
{
    /// <summary>
    /// Starts the game through the host on a fresh data folder; a restart keeps the folder.
    /// </summary>
    public sealed class TestGame : IDisposable
    {
        public TestGame()
        {
            Options = new HostOptions { DataPath = Path.Combine(Path.GetTempPath(), "GaldaRix.Tests", Guid.NewGuid().ToString("N")), Language = "English" };
        }

        public HostOptions Options { get; }

        public TestGame Start()
        {
            GameHost.Start(Options);
            // A start is a fresh player process: no bundle or manifest is kept from the last one, nor
            // the settings asset loaded by the last one.
            AssetBundleManager.UnloadAllAssetBundles();
            typeof(AssetBundleManager).GetMethod("SetManifest", BindingFlags.NonPublic | BindingFlags.Static).Invoke(null, new object[] { null, null });
            typeof(GaldaRix.GameStructure.Game.ObjectModel.GaldaRixSettings).GetField("_instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
            return this;
        }

        /// <summary>Clicks the button at the path, as the host's click command does.</summary>
        public void Click(string path)
        {
            Assert.True(Find(path).activeInHierarchy, path + " is inactive");
            Commands.Execute("click " + path, TextWriter.Null);
        }

        public void Run(float seconds)
        {
            Runtime.Run(seconds);
        }

        /// <summary>Runs frames until the scene is loaded, at most the given seconds.</summary>
        public void RunUntilScene(string name, float seconds = 10f)
        {
            for (var time = 0f; time < seconds && SceneManager.GetActiveScene().name != name; time += Runtime.FrameSeconds)
            {
                Runtime.Frame(Runtime.FrameSeconds);
            }
            Assert.Equal(name, SceneManager.GetActiveScene().name);
        }

        public GameObject Find(string path)
        {
            var found = GameHost.Find(path);
            Assert.True(found != null, "no object at " + path);
            return found;
        }

        public T Find<T>(string path)
        {
            return Find(path).GetComponent<T>();
        }

        public string Text(string path)
        {
            return Find<Text>(path).text;
        }

        public void Dispose()
        {
            Runtime.Shutdown();
            if (Directory.Exists(Options.DataPath))
            {
                Directory.Delete(Options.DataPath, true);
            }
        }
    }
}
