/*
 * These tests check the asset-bundle update flow against a BundleServer. Each test publishes a
 * bundle set, points the game at the server through AssetsBaseUrl, starts the game, and answers
 * the update dialog with clicks. They then check the dialog texts, the paths the server saw, and
 * the files cached under DataPath/AssetBundles/Android. The tuples are (name, hash, entry line,
 * dependencies) as Publish takes them.
 */
using System.IO;
using GameFramework.GameStructure;
using GameFramework.Helper.AssetBundleManagement;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using Xunit;

namespace GaldaRix.Tests
{
    public class BundleTests
    {
        private const string Dialog = "Canvas/AssetBundleUpdator/Dialog";
        /// <summary>
        /// 81 bytes is the size of the Login and Shared files together: 37 + 44, as BundleServer
        /// writes them.
        /// </summary>
        private const string Confirm = "An update of 81 bytes is available. Download it now?";

        /// <summary>
        /// The login scene bundle depends on shared, and shared has no dependencies.
        /// </summary>
        private static readonly (string, string, string, string) Login = ("scenes/login", "a1", "scene Login", "shared");
        private static readonly (string, string, string, string) Shared = ("shared", "b1", "asset Localisation", "");

        /// <summary>Starts the game on the server and runs until the update is offered.</summary>
        private static void Start(BundleServer server, TestGame game)
        {
            // The base URL must be set before Start, because the update check runs during the
            // boot.
            game.Options.AssetsBaseUrl = server.Url;
            game.Start().Run(1f);
        }

        /// <summary>Confirms the update offered and runs until Login.</summary>
        private static void UpdateToLogin(TestGame game)
        {
            game.Click(Dialog + "/OK");
            game.RunUntilScene("Login", 5f);
        }

        private static string Cache(TestGame game, string name)
        {
            return Path.Combine(game.Options.DataPath, "AssetBundles", "Android", name);
        }

        [Fact]
        public void AnUpdateIsConfirmedDownloadedAndVerifiedOnceThenOnlyChangesAreFetched()
        {
            using (var server = new BundleServer())
            using (var game = new TestGame())
            {
                server.Publish(2, Login, Shared);
                Start(server, game);
                Assert.Equal(Confirm, game.Text(Dialog + "/TextMessage"));
                UpdateToLogin(game);
                Assert.True(File.Exists(Cache(game, "Android")) && File.Exists(Cache(game, "scenes/login")) && File.Exists(Cache(game, "shared")));
                // A first update fetches the list, then the manifest, then every bundle in the
                // order it was published.
                Assert.Equal(new[] { "/Android/Android.json", "/Android/Android", "/Android/scenes/login", "/Android/shared" }, server.Requests);

                server.Requests.Clear();
                Start(server, game);
                // With the same version and hashes, no dialog appears and only Android.json is
                // fetched.
                Assert.False(game.Find(Dialog).activeSelf);
                game.RunUntilScene("Login", 3f);
                Assert.Equal(new[] { "/Android/Android.json" }, server.Requests);

                // A newer set changes one bundle and drops the other.
                server.Requests.Clear();
                // Version 3 changes the hash of scenes/login and no longer has shared or any
                // dependency.
                server.Publish(3, ("scenes/login", "a2", "scene Login", ""));
                Start(server, game);
                UpdateToLogin(game);
                Assert.Equal(new[] { "/Android/Android.json", "/Android/Android", "/Android/scenes/login" }, server.Requests);
                // Only the changed bundle is downloaded, and the cached copy of the dropped bundle
                // is deleted.
                Assert.False(File.Exists(Cache(game, "shared")));
            }
        }

        [Fact]
        public void OnMobileDataTheUpdateAsksFirstAndDecliningItQuits()
        {
            using (var server = new BundleServer())
            using (var game = new TestGame())
            {
                server.Publish(2, Login, Shared);
                game.Options.Network = NetworkReachability.ReachableViaCarrierDataNetwork;
                Start(server, game);
                Assert.Equal("You are not on Wi-Fi: the update will use mobile data.", game.Text(Dialog + "/TextMessage"));
                // On mobile data, the warning comes first with OK hidden. Cancel on it leads on to
                // the usual confirmation, and only a second Cancel quits.
                Assert.False(game.Find(Dialog + "/OK").activeSelf);

                game.Click(Dialog + "/Cancel");
                game.Run(0.2f);
                Assert.Equal(Confirm, game.Text(Dialog + "/TextMessage"));
                game.Click(Dialog + "/Cancel");
                Assert.True(Runtime.QuitRequested);
                // Nothing is cached when the player declines.
                Assert.False(File.Exists(Cache(game, "Android")));
            }
        }

        [Fact]
        public void WithNoNetworkRetryAsksAgainAndCancelQuits()
        {
            using (var server = new BundleServer())
            using (var game = new TestGame())
            {
                server.Publish(2, Login, Shared);
                game.Options.Network = NetworkReachability.NotReachable;
                Start(server, game);
                Assert.Equal("No network connection.", game.Text(Dialog + "/TextMessage"));

                game.Click(Dialog + "/Retry");
                game.Run(0.2f);
                // Retry checks the network again. Since it is still unreachable, the same dialog
                // comes back.
                Assert.True(game.Find(Dialog).activeSelf);
                Assert.Equal("No network connection.", game.Text(Dialog + "/TextMessage"));
                game.Click(Dialog + "/Cancel");
                Assert.True(Runtime.QuitRequested);
                Assert.False(File.Exists(Cache(game, "Android")));
            }
        }

        [Fact]
        public void ADownloadErrorOffersRetryWhichUpdatesAfresh()
        {
            using (var server = new BundleServer())
            using (var game = new TestGame())
            {
                server.Publish(2, Login, Shared);
                // Deleting the file makes the server answer 404 for shared, so the download fails
                // after OK.
                File.Delete(Path.Combine(server.Root, "Android", "shared"));
                Start(server, game);
                game.Click(Dialog + "/OK");
                game.Run(0.5f);
                Assert.Equal("Updating the resources failed.", game.Text(Dialog + "/TextMessage"));
                Assert.True(game.Find(Dialog + "/Continue").activeSelf);
                // After the failure, the game stays in Loading with Continue offered.
                Assert.Equal("Loading", SceneManager.GetActiveScene().name);

                // Publishing again restores the file, and Retry starts over from the list, so the
                // confirmation appears again.
                server.Publish(2, Login, Shared);
                game.Click(Dialog + "/Retry");
                game.Run(0.2f);
                Assert.Equal(Confirm, game.Text(Dialog + "/TextMessage"));
                UpdateToLogin(game);
                Assert.True(File.Exists(Cache(game, "shared")));
            }
        }

        [Fact]
        public void TheGameEndButtonLoadsTheGameSpecificCharactersSceneFromItsBundle()
        {
            using (var server = new BundleServer())
            using (var game = new TestGame())
            {
                // The bundle name follows the hyphen and lower-case rule that BootTests checks,
                // under the galda-rix prefix that IdentifierBase GaldaRix gives.
                server.Publish(2, ("galda-rix/scenes/galda-rix-characters", "c1", "scene GaldaRix-Characters", "shared"), Shared);
                Start(server, game);
                Runtime.RegisterScene("Characters", () => { });
                Runtime.RegisterScene("GaldaRix-Characters", () => { });
                UpdateToLogin(game);
                // The identifier base is set after the update, so the Characters button on GameEnd
                // picks the game-specific scene.
                GameManager.Instance.IdentifierBase = "GaldaRix";
                GameKernel.LoadScene("GameEnd");
                game.RunUntilScene("GameEnd", 2f);

                var bundleLoads = 0;
                // SceneLoadingEnded is a static event, so the handler is removed in finally and
                // cannot count loads in later tests.
                AssetBundleManager.DelegateSceneLoadingEnded ended = () => bundleLoads++;
                AssetBundleManager.SceneLoadingEnded += ended;
                try
                {
                    // Time is stopped before the click, and the assertion below expects the scene
                    // load to leave the time scale at 1 again.
                    Time.timeScale = 0f;
                    game.Click("Canvas/Characters");
                    game.RunUntilScene("GaldaRix-Characters", 3f);
                    Assert.Equal(1, bundleLoads);
                    Assert.Equal(1f, Time.timeScale);
                }
                finally
                {
                    AssetBundleManager.SceneLoadingEnded -= ended;
                }

                TextAsset asset = null;
                // The coroutine loads the Localisation asset from the shared bundle and hands it
                // to the callback. The text is expected to start with a CSV header.
                GameKernel.Instance.StartCoroutine(GameKernel.LoadAssetAsync<TextAsset>("shared", "Localisation", loaded => asset = loaded));
                game.Run(0.2f);
                Assert.StartsWith("KEY,", asset.text);
            }
        }

        [Fact]
        public void ADamagedDependencyEndsTheSceneLoadAndLaterLoadsGoThrough()
        {
            using (var server = new BundleServer())
            using (var game = new TestGame())
            {
                server.Publish(2, ("scenes/level-1", "l1", "scene Level-1", "extra"), ("scenes/level-2", "l2", "scene Level-2", "extra"), ("extra", "e1", "asset Localisation", ""));
                Start(server, game);
                Runtime.RegisterScene("Level-1", () => { });
                UpdateToLogin(game);
                // Level-1 and Level-2 both depend on extra. The cached copy is damaged only after
                // the update, so no new download replaces it.
                File.WriteAllText(Cache(game, "extra"), "damaged");

                GameKernel.LoadLevelByNumber(1);
                game.Run(0.5f);
                // The load of Level-1 ends without a scene change, and the game stays on Login.
                Assert.Equal("Login", SceneManager.GetActiveScene().name);
                GameKernel.LoadScene("GameEnd");
                game.RunUntilScene("GameEnd", 2f);

                // A damaged scene bundle with dependencies fails its load, and again when the load is retried.
                File.WriteAllText(Cache(game, "scenes/level-2"), "damaged");
                GameKernel.LoadLevelByNumber(2);
                game.Run(0.5f);
                GameKernel.LoadLevelByNumber(2);
                game.Run(0.5f);
                GameKernel.LoadScene("Login");
                // Reaching Login after two failed loads shows that the failures leave later loads
                // working.
                game.RunUntilScene("Login", 2f);
            }
        }
    }
}
