/*
 * These tests cover the boot path: the Loading scene, the choice of language, and the naming of
 * scene bundles. Each test restarts the same TestGame with different options and then reads texts
 * and state through GameKernel, GameManager and GlobalLocalisation.
 */
using GameFramework.GameStructure;
using GameFramework.Localisation;
using UnityEngine.UI;
using Xunit;

namespace GaldaRix.Tests
{
    public class BootTests
    {
        [Fact]
        public void TheLoadingSceneShowsReadyThenLoadsLogin()
        {
            using (var game = new TestGame().Start())
            {
                game.Run(1f);
                Assert.Equal("Loading", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
                // After a second of running, the Loading scene still shows the ready message with
                // the slider full. It then moves on to Login.
                Assert.Equal("Ready", game.Text("Canvas/TextMessage"));
                Assert.Equal(1f, game.Find<Slider>("Canvas/Slider").value);

                game.RunUntilScene("Login", 2f);
                Assert.True(GameKernel.Instance.IsInitialised);
            }
        }

        [Fact]
        public void TheLanguageIsChosenOnceAndAManualChoiceIsKept()
        {
            using (var game = new TestGame())
            {
                game.Options.Language = "zh_CN";
                game.Start().Run(0.5f);
                // On the first start, the zh_CN option selects the Chinese texts.
                Assert.Equal("准备就绪", game.Text("Canvas/TextMessage"));

                game.Options.Language = "English";
                // A second start with another option keeps Chinese, because the language is chosen
                // only once.
                game.Start().Run(0.5f);
                Assert.Equal("Chinese", GlobalLocalisation.Language);

                // A language set by hand wins over the option on the next start.
                GlobalLocalisation.Language = "English";
                game.Options.Language = "Chinese";
                game.Start().Run(0.5f);
                Assert.Equal("Ready", game.Text("Canvas/TextMessage"));
            }
        }

        [Fact]
        public void TraditionalChineseFallsBackToChineseWithoutTraditionalTexts()
        {
            using (var game = new TestGame())
            {
                game.Options.Language = "zh_TW";
                // zh_TW ends up as Chinese because no Traditional Chinese texts are present.
                game.Start().Run(0.5f);
                Assert.Equal("Chinese", GlobalLocalisation.Language);
            }
        }

        [Theory]
        [InlineData("", "MainMenu", "scenes/main-menu")]
        [InlineData("", "Level-3", "scenes/level-3")]
        [InlineData("GaldaRix", "Login", "galda-rix/scenes/login")]
        public void TheSceneBundleNameIsHyphenatedBeforeCapitalsAndLowerCased(string identifierBase, string scene, string bundle)
        {
            using (var game = new TestGame().Start())
            {
                GameManager.Instance.IdentifierBase = identifierBase;
                GameKernel.Instance.AssetBundleEnabled = true;
                Assert.Equal(bundle, GameKernel.GetNameOfSceneBundle(scene));

                GameKernel.Instance.AssetBundleEnabled = false;
                // When asset bundles are disabled, no bundle name is given at all.
                Assert.Null(GameKernel.GetNameOfSceneBundle(scene));
            }
        }
    }
}
