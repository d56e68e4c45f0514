using System;
using System.IO;
using GaldaRix.Host.Scenes;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;

namespace GaldaRix.Host
{
    /// <summary>
    /// What the player's device would set: the data folder, the language, the asset server, the
    /// network state and the screen; and whether the build is a debug build.
    /// </summary>
    public sealed class HostOptions
    {
        public string DataPath { get; set; } = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData, Environment.SpecialFolderOption.Create), "GaldaRix");

        /// <summary>An engine language name ("Chinese") or a locale ("zh_CN"); null takes the environment's.</summary>
        public string Language { get; set; }

        /// <summary>The asset server's base URL; setting one enables the asset bundles.</summary>
        public string AssetsBaseUrl { get; set; }

        public NetworkReachability Network { get; set; } = NetworkReachability.ReachableViaLocalAreaNetwork;

        /// <summary>The device's screen width, in pixels.</summary>
        public int ScreenWidth { get; set; } = 1920;

        /// <summary>The device's screen height, in pixels.</summary>
        public int ScreenHeight { get; set; } = 1080;

        /// <summary>A debug build: the GameManager reports everything (DebugLevel Infomation).</summary>
        public bool Debug { get; set; }
    }

    /// <summary>
    /// Starts the game the way the Unity player does: a fresh engine, the scene builders registered, and
    /// the first scene ("Loading") loaded in the first frame.
    /// </summary>
    public static class GameHost
    {
        public static void Start(HostOptions options)
        {
            Runtime.Reset(options.DataPath);
            if (!string.IsNullOrEmpty(options.Language))
            {
                SystemLanguage language;
                Application.systemLanguage = Enum.TryParse(options.Language, true, out language) ? language : Application.LanguageOf(options.Language);
            }
            Application.internetReachability = options.Network;
            Screen.width = options.ScreenWidth;
            Screen.height = options.ScreenHeight;
            Runtime.RegisterScene(LoadingSceneBuilder.Name, () => LoadingSceneBuilder.Build(options));
            Runtime.RegisterScene(LoginSceneBuilder.Name, () => LoginSceneBuilder.Build(options));
            Runtime.RegisterScene(CharactersSceneBuilder.Name, () => CharactersSceneBuilder.Build(options));
            for (var level = 1; level <= LevelSceneBuilder.Levels; level++)
            {
                var number = level;
                Runtime.RegisterScene(string.Format(LevelSceneBuilder.Name, number), () => LevelSceneBuilder.Build(options, number));
            }
            Runtime.RegisterScene(LevelSelectSceneBuilder.Name, () => LevelSelectSceneBuilder.Build(options));
            Runtime.RegisterScene(GameEndSceneBuilder.Name, () => GameEndSceneBuilder.Build(options));
            Runtime.RegisterScene(GameEndSceneBuilder.AdsName, () => GameEndSceneBuilder.BuildAds(options));
            CharactersSceneBuilder.RegisterPrefabs();
            LevelPrefabs.Register();
            MonsterPrefabs.Register();
            LevelSelectSceneBuilder.RegisterPrefabs();
            SceneManager.LoadScene(LoadingSceneBuilder.Name);
            Runtime.Frame(Runtime.FrameSeconds);
        }

        /// <summary>
        /// The object at a path of names from a root object of a loaded scene (active or not), or null;
        /// "Name[N]" picks the N-th of the children so named, from 0.
        /// </summary>
        public static GameObject Find(string path)
        {
            var names = path.Trim('/').Split('/');
            foreach (var root in Runtime.Roots())
            {
                var found = root.name == names[0] ? Descend(root.transform, names, 1) : null;
                if (found != null)
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        private static Transform Descend(Transform transform, string[] names, int index)
        {
            if (index == names.Length)
            {
                return transform;
            }
            // "Name[N]" is the N-th child of that name (from 0), for siblings that share a name.
            var name = names[index];
            var nth = -1;
            var bracket = name.LastIndexOf('[');
            if (name.EndsWith("]") && bracket > 0 && int.TryParse(name.Substring(bracket + 1, name.Length - bracket - 2), out nth))
            {
                name = name.Substring(0, bracket);
            }
            foreach (Transform child in transform)
            {
                if (child.name != name || nth > 0 && nth-- > 0)
                {
                    continue;
                }
                var found = Descend(child, names, index + 1);
                if (found != null || nth == 0)
                {
                    return found;
                }
            }
            return null;
        }
    }
}
