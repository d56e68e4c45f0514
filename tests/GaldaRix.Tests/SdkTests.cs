/*
 * Checks the platform SDK side of the game: signing in on the Login scene through
 * PlatformSdkHelper, the bridge's logging and Escape-to-quit, SdkAdvertising's callbacks, the
 * daily coins ad on Characters, and DapAdsManager's video ads. Ad outcomes are scripted ahead with
 * AndroidActivity.SetNextAdAnswersForTests. Several tests destroy the PlatformSdkHelper object to
 * check the paths that run without the SDK. Handlers added to Runtime.LogReceived are removed in a
 * finally block, so they never outlive their test.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DAP;
using GameFramework.Advertising.DAP;
using GameFramework.GameStructure;
using GameFramework.Preferences;
using UniRx.Sdk;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using Xunit;

namespace GaldaRix.Tests
{
    public class SdkTests
    {
        /// <summary>
        /// Invokes the button's onClick directly instead of simulating a pointer, then runs a tenth
        /// of a second so the handlers and any scene load get a frame.
        /// </summary>
        private static void Click(TestGame game, string path)
        {
            game.Find<Button>(path).onClick.Invoke();
            game.Run(0.1f);
        }

        /// <summary>
        /// From a fresh start, waits up to 4 seconds for Login, taps its button, and expects
        /// Characters within a second.
        /// </summary>
        private static void ToCharacters(TestGame game)
        {
            game.RunUntilScene("Login", 4f);
            game.Run(0.1f);
            Click(game, "Canvas/ButtonLogin");
            game.RunUntilScene("Characters", 1f);
        }

        [Fact]
        public void TheLoginSceneSignsInThenATapLoadsCharacters()
        {
            using (var game = new TestGame().Start())
            {
                game.RunUntilScene("Login", 4f);
                game.Run(0.1f);
                // The button is set to draw attention, and the user is already signed in before
                // any tap.
                Assert.True(game.Find<Animator>("Canvas/ButtonLogin").GetBool("Attention"));
                Assert.True(PlatformSdkHelper.Instance.GetBoolean("isLoggedIn"));

                // After a logout, the first tap only signs in again and stays on Login; the second
                // tap loads Characters.
                PlatformSdkHelper.Instance.Logout();
                Click(game, "Canvas/ButtonLogin");
                Assert.Equal("Login", SceneManager.GetActiveScene().name);
                Assert.True(PlatformSdkHelper.Instance.GetBoolean("isLoggedIn"));

                Click(game, "Canvas/ButtonLogin");
                game.RunUntilScene("Characters", 1f);
            }
        }

        [Fact]
        public void WithoutTheSdkATapLoadsCharacters()
        {
            using (var game = new TestGame().Start())
            {
                // With the helper gone, a single tap still leads on to Characters.
                UnityEngine.Object.Destroy(PlatformSdkHelper.Instance.gameObject);
                ToCharacters(game);
            }
        }

        [Fact]
        public void TheBridgeLogsAFailedCallAndExitsWhenEscapeIsReleased()
        {
            var logs = new List<string>();
            Action<LogType, string> log = (type, message) => logs.Add(type + " " + message);
            Runtime.LogReceived += log;
            try
            {
                using (var game = new TestGame().Start())
                {
                    game.Run(0.1f);
                    // An unknown method name is caught and logged as an exception that names it,
                    // instead of being thrown into the test.
                    PlatformSdkHelper.Instance.Call("noSuchMethod");
                    Assert.Contains(logs, line => line.StartsWith("Exception") && line.Contains("noSuchMethod"));

                    // Quitting waits for the key's release, so holding Escape down requests
                    // nothing.
                    Input.SetKey(KeyCode.Escape, true);
                    game.Run(0.05f);
                    Assert.False(Runtime.QuitRequested);
                    Input.SetKey(KeyCode.Escape, false);
                    game.Run(0.05f);
                    Assert.True(Runtime.QuitRequested);
                }
            }
            finally
            {
                Runtime.LogReceived -= log;
            }
        }

        [Fact]
        public void EachAdAnswerFiresItsCallbackOnceAndWithoutTheSdkTheAdFailsAtOnce()
        {
            using (var game = new TestGame().Start())
            {
                game.Run(0.1f);
                var fired = new List<string>();
                // Queues, in order, the answers the ad requests below will receive.
                AndroidActivity.SetNextAdAnswersForTests(3, 4, 1, 2, 3, 4, 1, 2);
                SdkAdvertising.Instance.ShowRewardAds(() => fired.Add("finished"), () => fired.Add("clicked"), () => fired.Add("skipped"), () => fired.Add("failed"));
                // No callback runs inside the call; they come once the game runs a frame.
                Assert.Empty(fired);
                game.Run(0.1f);
                // The queued answers fired these four callbacks in this order, each once.
                Assert.Equal(new[] { "clicked", "skipped", "failed", "finished" }, fired);

                // A failed ad asks again from its callback: the second answer reaches the second request.
                fired.Clear();
                // The failed callback makes a second request, and only that request's failure is
                // recorded.
                SdkAdvertising.Instance.ShowLevelAds(null, null, null, () => SdkAdvertising.Instance.ShowLevelAds(null, null, null, () => fired.Add("failed again")));
                game.Run(0.1f);
                Assert.Equal(new[] { "failed again" }, fired);

                fired.Clear();
                UnityEngine.Object.Destroy(PlatformSdkHelper.Instance.gameObject);
                // A frame passes so the destroyed helper is gone before the ad request.
                game.Run(0.05f);
                SdkAdvertising.Instance.ShowDeathAds(() => fired.Add("finished"), null, null, () => fired.Add("failed"));
                // Without the SDK, the failed callback runs at once, inside the call, and finished
                // never runs.
                Assert.Equal(new[] { "failed" }, fired);
            }
        }

        [Fact]
        public void TheCoinsAdPaysWhenFinishedWithinTheIntervalAndTheDailyLimit()
        {
            using (var game = new TestGame().Start())
            {
                ToCharacters(game);
                var player = GameManager.Instance.Player;
                var coins = player.Coins;

                // With no answer scripted, the ad pays nothing and the view count stays 0, yet the
                // reset date is already set to the next UTC midnight.
                Click(game, "Canvas/ButtonCoinsAd");
                Assert.Equal(coins, player.Coins);
                Assert.Equal(0, PreferencesFactory.GetInt("DailyCoins.ViewCount"));
                Assert.Equal(DateTime.UtcNow.Date.AddDays(1), DateTime.Parse(PreferencesFactory.GetString("DailyCoins.Date"), CultureInfo.InvariantCulture));

                AndroidActivity.SetNextAdAnswersForTests(2);
                Click(game, "Canvas/ButtonCoinsAd");
                // A finished ad pays 100 coins and saves them at once under the player's Coins
                // key.
                Assert.Equal(coins + 100, player.Coins);
                Assert.Equal(coins + 100, PlayerPrefs.GetInt(player.FullKey("Coins")));
                Assert.Equal("You got 100 coins!", game.Text("SystemMessage/Message"));

                AndroidActivity.SetNextAdAnswersForTests(2);
                // A second ad straight after is refused with the wait still left, and the message
                // hides itself within 2 seconds.
                Click(game, "Canvas/ButtonCoinsAd");
                Assert.StartsWith("Next reward in 4 min 5", game.Text("SystemMessage/Message"));
                game.Run(2f);
                Assert.False(game.Find("SystemMessage/Message").activeSelf);

                // Ten views reach the daily limit, so the tap is refused and nothing is paid.
                PreferencesFactory.SetInt("DailyCoins.ViewCount", 10);
                Click(game, "Canvas/ButtonCoinsAd");
                Assert.Equal("No more rewards today.", game.Text("SystemMessage/Message"));
                Assert.Equal(coins + 100, player.Coins);

                // Moving the reset date into the past starts a new day: the next finished ad pays
                // again, and the count restarts at 1.
                PreferencesFactory.SetString("DailyCoins.Date", DateTime.UtcNow.AddSeconds(-1).ToString(CultureInfo.InvariantCulture));
                AndroidActivity.SetNextAdAnswersForTests(2);
                Click(game, "Canvas/ButtonCoinsAd");
                Assert.Equal(coins + 200, player.Coins);
                Assert.Equal(1, PreferencesFactory.GetInt("DailyCoins.ViewCount"));
            }
        }

        [Fact]
        public void ADapVideoAdFailsUnfilledAndCompletesFilled()
        {
            var mainThread = Environment.CurrentManagedThreadId;
            var notifiedOn = -1;
            Action<LogType, string> log = (type, message) =>
            {
                // Records which thread logged this result line.
                if (message == "isSuccessfulView : False, isCallToActionClicked : False")
                {
                    notifiedOn = Environment.CurrentManagedThreadId;
                }
            };
            Runtime.LogReceived += log;
            try
            {
                using (var game = new TestGame().Start())
                {
                    game.Run(0.1f);
                    // The line was logged during startup on the main thread.
                    Assert.Equal(mainThread, notifiedOn);

                    var events = new List<string>();
                    DapAdsManager.Instance.ShowVideoAds(() => events.Add("loaded"), () => events.Add("failed"), null, () => events.Add("completed"));
                    game.Run(0.1f);
                    // An unfilled request reports only failed, never loaded or completed.
                    Assert.Equal(new[] { "failed" }, events);

                    events.Clear();
                    // Fills the next request, which then reports loaded and then completed.
                    VideoAd.FillNextForTests();
                    DapAdsManager.Instance.ShowVideoAds(() => events.Add("loaded"), () => events.Add("failed"), null, () => events.Add("completed"));
                    game.Run(0.1f);
                    Assert.Equal(new[] { "loaded", "completed" }, events);
                }
            }
            finally
            {
                Runtime.LogReceived -= log;
            }
        }
    }
}
