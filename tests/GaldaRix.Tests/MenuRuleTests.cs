/*
 * Drives a booted game through its menus and checks the rules behind them: what each weapons-menu
 * row does in each state, when the level dialog's Start button shows, where the level list
 * scrolls, and that Cancel in the settings leaves nothing changed. Games come from
 * MenuTests.StartAtCharacters, which writes the coin count before boot, and StartAtLevelSelect
 * builds on it. Each test mutates the GameManager, GaldaRixSettings and WorldDialog singletons of
 * the game it made, then disposes that game. The two small helpers keep row clicks and menu checks
 * uniform.
 */
using System.Linq;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Characters.Messages;
using GameFramework.GameStructure.Levels.ObjectModel;
using GameFramework.GameStructure.Worlds.ObjectModel;
using GameFramework.Preferences;
using GaldaRix.GameStructure.Characters.ObjectModel;
using GaldaRix.GameStructure.Game.ObjectModel;
using GaldaRix.Scenes.Adventure.LevelSelect;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using static GaldaRix.Tests.LevelTests;
using static GaldaRix.Tests.MenuTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// The rules under the menus: each launcher row's state and action, when Start shows, the level
    /// list's scroll position, and the settings' OK against Cancel.
    /// </summary>
    public class MenuRuleTests
    {
        /// <summary>
        /// Clicks the Select button of the row-th cloned LauncherItem under Rows. Rows come in the
        /// order Blaster, Seeker, Repeater, Laser, so 0 is Blaster and 3 is Laser. It then runs 0.3
        /// s so the menu can finish sliding or closing before anything is checked.
        /// </summary>
        private static void Select(TestGame game, int row)
        {
            Execute(string.Format("click {0}/LauncherItem(Clone)[{1}]/Select", Rows, row));
            game.Run(0.3f);
        }

        private static bool IsMenuOpen(TestGame game)
        {
            // Uses activeSelf on the dialog itself, so this reads whether the menu was closed,
            // whatever its parents' state.
            return game.Find("Canvas/Launchers/Dialog").activeSelf;
        }

        [Fact]
        public void EachLauncherRowActsOnItsState()
        {
            using (var game = StartAtCharacters(1000))
            {
                var changes = 0;
                // Counts every CharacterChangedMessage in this game, so the test can tell which
                // row actions changed the character; the lambda always returns true.
                GameManager.SafeAddListener<CharacterChangedMessage>(message => ++changes > 0);
                // The selected character's extension is what IsSameLauncher asks about the
                // equipped launcher.
                var extension = GameManager.Instance.Characters.Selected.GetExtension<CharacterExtension>();
                var items = GaldaRixSettings.Instance.LauncherItems;

                // Equipped: the row closes the menu. Locked until a level: nothing happens.
                game.Click("Canvas/ButtonLaunchers");
                game.Run(0.3f);
                // Row 2 is Repeater, still locked, so its Select leaves the menu open; row 0 is
                // the equipped Blaster, which closes it without raising a change.
                Select(game, 2);
                Assert.True(IsMenuOpen(game));
                Select(game, 0);
                Assert.False(IsMenuOpen(game));
                Assert.Equal(0, changes);

                // For sale, with coins enough: bought and equipped.
                game.Click("Canvas/ButtonLaunchers");
                game.Run(0.3f);
                // Laser costs 800, so 1000 coins become 200, and buying equips it, raising one
                // change message.
                Select(game, 3);
                Assert.False(IsMenuOpen(game));
                Assert.Equal(200, GameManager.Instance.Player.Coins);
                Assert.True(items.Single(i => i.name == "Laser").IsUnlocked);
                Assert.True(extension.IsSameLauncher(items.Single(i => i.name == "Laser").Launcher));
                Assert.Equal(1, changes);

                // Unlocked: equipped again, for nothing.
                PreferencesFactory.SetInt("SeekerIsU", 2);
                game.Click("Canvas/ButtonLaunchers");
                game.Run(0.3f);
                Select(game, 1);
                Assert.True(extension.IsSameLauncher(items.Single(i => i.name == "Seeker").Launcher));
                Assert.Equal(200, GameManager.Instance.Player.Coins);
                // Two changes in all: the Laser purchase and the Seeker equip.
                Assert.Equal(2, changes);
            }
            // A second game started with only 100 coins, fewer than Laser's 800.
            using (var game = StartAtCharacters(100))
            {
                // For sale, with too few coins: the shop opens instead.
                game.Click("Canvas/ButtonLaunchers");
                game.Run(0.3f);
                Select(game, 3);
                Assert.False(IsMenuOpen(game));
                // activeInHierarchy is checked because the shop sits under the purchasing object,
                // whose own state counts too.
                Assert.True(game.Find("Canvas/GaldaRixPurchasing/Shop").activeInHierarchy);
                Assert.Equal(100, GameManager.Instance.Player.Coins);
                Assert.False(GaldaRixSettings.Instance.LauncherItems.Single(i => i.name == "Laser").IsUnlocked);
            }
        }

        /// <summary>
        /// Boots into Characters, then loads LevelSelect and runs a tenth of a second so its dialog
        /// and lists exist.
        /// </summary>
        private static TestGame StartAtLevelSelect()
        {
            var game = StartAtCharacters();
            SceneManager.LoadScene("LevelSelect");
            game.RunUntilScene("LevelSelect");
            game.Run(0.1f);
            return game;
        }

        /// <summary>
        /// Shows the world's dialog, picks the level item with the given number and returns whether
        /// StartGame is showing. Single throws if no item, or more than one, carries that number,
        /// and the assert fails if the dialog refuses the selection.
        /// </summary>
        private static bool StartShownFor(TestGame game, int world, int level)
        {
            WorldDialog.Instance.Show(GameManager.Instance.Worlds.GetItem(world));
            var item = game.Find("Canvas/WorldDialog/Dialog/Levels/Content").GetComponentsInChildren<LevelItem>().Single(i => i.TargetLevel.Number == level);
            Assert.True(WorldDialog.Instance.SetSelectedLevelItem(item));
            return game.Find("Canvas/WorldDialog/Dialog/StartGame").activeSelf;
        }

        [Fact]
        public void StartShowsOnlyWhenBothTheWorldAndTheLevelAreUnlocked()
        {
            using (var game = StartAtLevelSelect())
            {
                Assert.True(StartShownFor(game, 1, 1));
                Assert.False(StartShownFor(game, 1, 2));
                // Points the game's current levels at world 2's before unlocking its level 3, so
                // the checks below work on world 2's own level objects.
                GameManager.Instance.Levels = GameManager.Instance.Worlds.GetItem(2).Levels;
                GameManager.Instance.Worlds.GetItem(2).Levels.GetItem(3).IsUnlocked = true;
                // Level 3 is unlocked but world 2 is not, so Start stays hidden; unlocking the
                // world then shows it.
                Assert.False(StartShownFor(game, 2, 3));
                GameManager.Instance.Worlds.GetItem(2).IsUnlocked = true;
                Assert.True(StartShownFor(game, 2, 3));
                game.Click("Canvas/WorldDialog/Dialog/StartGame");
                // Starting level 3 of world 2 loads the scene named Level-3.
                game.RunUntilScene("Level-3");
            }
        }

        [Fact]
        public void TheLevelListScrollsToTheLastUnlockedLevelOrToAnEnd()
        {
            using (var game = StartAtLevelSelect())
            {
                // Ten levels numbered 1 to 10, each named by its number.
                var levels = Enumerable.Range(1, 10).Select(n => new Level { Number = n, Name = n.ToString() }).ToArray();
                var world = ScriptableObject.CreateInstance<World>();
                // JsonUtility overwrites the world's serialized _firstLevel and _lastLevel fields,
                // giving it the range 1 to 10 to match the levels set next.
                JsonUtility.FromJsonOverwrite("{\"_firstLevel\":1,\"_lastLevel\":10}", world);
                world.SetLevels(levels);
                var scroll = game.Find<ScrollRect>("Canvas/WorldDialog/Dialog/Levels");
                // Each pair is the last unlocked level and the expected horizontal scroll: 3
                // scrolls to the left end (0), 6 to the middle (0.5), and 8 to the right end (1).
                foreach (var (unlocked, position) in new[] { (3, 0f), (6, 0.5f), (8, 1f) })
                {
                    foreach (var level in levels)
                    {
                        level.IsUnlocked = level.Number <= unlocked;
                    }
                    WorldDialog.Instance.Show(world);
                    // Compared to three decimals; the dialog also selects the last unlocked level
                    // itself.
                    Assert.Equal(position, scroll.horizontalNormalizedPosition, 3);
                    Assert.Equal(unlocked, WorldDialog.Instance.SelectedLevelItem.TargetLevel.Number);
                }
            }
        }

        [Fact]
        public void TheSettingsCancelChangesNothing()
        {
            using (var game = StartAtCharacters())
            {
                // High render and quality 2 are chosen and then cancelled, so no render key is
                // stored, quality stays at 5 and no pipeline asset is set.
                game.Click("Canvas/ButtonSettings");
                game.Click("Canvas/Settings/Dialog/RenderArea/High");
                game.Click("Canvas/Settings/Dialog/QualityArea/Quality2");
                game.Click("Canvas/Settings/Dialog/Cancel");
                Assert.False(PreferencesFactory.HasKey("kRenderRenderPipelineName"));
                Assert.Equal(5, QualitySettings.GetQualityLevel());
                Assert.Null(UnityEngine.Rendering.GraphicsSettings.renderPipelineAsset);

                // Reopening shows the stored quality 5 again, not the cancelled 2.
                game.Click("Canvas/ButtonSettings");
                Assert.True(game.Find<Toggle>("Canvas/Settings/Dialog/QualityArea/Quality5").isOn);
                Assert.False(game.Find<Toggle>("Canvas/Settings/Dialog/QualityArea/Quality2").isOn);
            }
        }
    }
}
