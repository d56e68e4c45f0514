/*
 * Checks the menus end to end in a booted game: the weapons menu and its rows, the video preview,
 * buying and equipping launchers, choosing a world and level, the settings dialog and the loading
 * percentage. StartAtCharacters writes a preferences file holding only the coin count before the
 * game boots, so every test starts from known coins. Rows, Row and Tap are also used by
 * MenuRuleTests. Clicks go through game.Click or Execute with object paths, and game.Run advances
 * time so animations and scene loads finish before each check.
 */
using System.IO;
using System.Linq;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Levels;
using GameFramework.Localisation;
using GameFramework.Preferences;
using GaldaRix.GameStructure.Launcher.Components;
using GaldaRix.GameStructure.Players.Components;
using GaldaRix.Host;
using GaldaRix.Scenes.Adventure.LevelSelect;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static GaldaRix.Tests.LevelTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// The menus: the weapons menu, world and level selection, the settings dialog, and the loading
    /// screen's percentage.
    /// </summary>
    public class MenuTests
    {
        /// <summary>
        /// Object path to the content that holds one LauncherItem clone per launcher row.
        /// </summary>
        public const string Rows = "Canvas/Launchers/Dialog/Panel/Content";

        /// <summary>Boots into the Characters scene, with the coins given, the first character selected.</summary>
        public static TestGame StartAtCharacters(int coins = 0)
        {
            // The data folder must exist before the preferences file is written into it.
            var game = new TestGame();
            Directory.CreateDirectory(game.Options.DataPath);
            // Writes the preferences file with just the coin count under P0.Coins, for example {
            // "P0.Coins": 1000 } for 1000 coins; it must be in place before Start so the boot
            // reads it.
            File.WriteAllText(Path.Combine(game.Options.DataPath, PlayerPrefs.FileName), "{ \"P0.Coins\": " + coins + " }");
            game.Start().Run(0.1f);
            SceneManager.LoadScene("Characters");
            game.RunUntilScene("Characters");
            game.Run(0.1f);
            return game;
        }

        /// <summary>The rows of the open weapons menu, by launcher name.</summary>
        public static Transform Row(TestGame game, string name)
        {
            // Finds the Text named Name whose text is the launcher's name and returns its parent,
            // the row; Single throws if no row, or more than one, matches.
            return game.Find(Rows).GetComponentsInChildren<Text>().Single(t => t.name == "Name" && t.text == name).transform.parent;
        }

        internal static void Tap(float x, float y)
        {
            // InvariantCulture keeps a dot as the decimal mark, so a tap at 100.5 reads "tap 100.5
            // 540" under any locale.
            Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", x, y));
        }

        [Fact]
        public void TheWeaponsMenuSlidesInWithARowForEachLauncherAndTheOneEquippedIsFiredInTheNextLevel()
        {
            using (var game = StartAtCharacters())
            {
                // Marks Seeker as unlocked, so its row offers Select.
                PreferencesFactory.SetInt("SeekerIsU", 2);
                game.Click("Canvas/ButtonLaunchers");
                var panel = game.Find<RectTransform>("Canvas/Launchers/Dialog/Panel");
                // The panel's x before the slide; 0.3 s later it must have moved more than 500
                // units left.
                var start = panel.anchoredPosition.x;
                game.Run(0.3f);
                Assert.True(panel.anchoredPosition.x < start - 500f);
                // Rows appear in this fixed order, and the label, price and bullet checks below
                // look them up by name.
                Assert.Equal(new[] { "Blaster", "Seeker", "Repeater", "Laser" }, game.Find(Rows).GetComponentsInChildren<Text>().Where(t => t.name == "Name").Select(t => t.text));
                Assert.Equal("Equipped", Row(game, "Blaster").Find("Select/Text").GetComponent<Text>().text);
                Assert.Equal("Select", Row(game, "Seeker").Find("Select/Text").GetComponent<Text>().text);
                Assert.Equal("Unlocks at 2", Row(game, "Repeater").Find("Select/Text").GetComponent<Text>().text);
                Assert.Equal("800", Row(game, "Laser").Find("Price/PriceText").GetComponent<Text>().text);
                Assert.Equal("tracking", Row(game, "Seeker").Find("Bullet").GetComponent<Image>().sprite.name);

                // The preview plays the launcher's video under its name.
                Execute("click " + Rows + "/LauncherItem(Clone)/Preview");
                Assert.Equal("Blaster", game.Text("Canvas/VideoPlayer/Title"));
                Assert.True(game.Find<VideoPlayer>("Canvas/VideoPlayer").isPlaying);
                // Split('/')[1] turns "Videos/Blaster" into "Blaster", the clip's expected name.
                Assert.Equal("Videos/Blaster".Split('/')[1], game.Find<VideoPlayer>("Canvas/VideoPlayer").clip.name);
                game.Click("Canvas/VideoPlayer/Close");
                Assert.False(game.Find<VideoPlayer>("Canvas/VideoPlayer").isPlaying);

                // Selecting row 1, Seeker, equips it and closes the menu.
                Execute("click " + Rows + "/LauncherItem(Clone)[1]/Select");
                game.Run(0.3f);
                Assert.False(game.Find("Canvas/Launchers/Dialog").activeSelf);

                game.Click("Canvas/ButtonLaunchers");
                game.Run(0.3f);
                Assert.Equal("Equipped", Row(game, "Seeker").Find("Select/Text").GetComponent<Text>().text);
                // A tap at (100, 540) dismisses the open menu without a selection.
                Tap(100f, 540f);
                game.Run(0.3f);
                Assert.False(game.Find("Canvas/Launchers/Dialog").activeSelf);

                SceneManager.LoadScene("Level-1");
                game.RunUntilScene("Level-1");
                game.Run(0.1f);
                // The equipped Seeker shows up in the level as a TrackingLauncher clone under the
                // player's default launch point; SingleOrDefault yields null, failing the assert,
                // if it is absent.
                Assert.NotNull(PlayerController.Instance.Context.DefaultLaunchPoint.GetComponentsInChildren<DefaultBulletLauncher>().SingleOrDefault(l => l.name == "TrackingLauncher(Clone)"));
            }
        }

        [Fact]
        public void CoinsSpentOnALauncherStaySpentAndItStaysEquippedAfterTheGameQuits()
        {
            using (var game = StartAtCharacters(1000))
            {
                game.Click("Canvas/ButtonLaunchers");
                game.Run(0.3f);
                // Buys Laser with 1000 coins, then shuts down without running another frame, so
                // the purchase must already be stored.
                Execute("click " + Rows + "/LauncherItem(Clone)[3]/Select");
                // Ends the running game; Start boots it again from the stored preferences, where
                // 1000 less Laser's 800 leaves 200.
                Runtime.Shutdown();
                game.Start().Run(0.1f);
                Assert.Equal(200, GameManager.Instance.Player.Coins);

                SceneManager.LoadScene("Characters");
                game.RunUntilScene("Characters");
                game.Click("Canvas/ButtonLaunchers");
                game.Run(0.3f);
                Assert.Equal("Equipped", Row(game, "Laser").Find("Select/Text").GetComponent<Text>().text);
            }
        }

        /// <summary>Presses the mouse at one x and drags it to another, holding it there.</summary>
        private static void Drag(TestGame game, float fromX, float toX)
        {
            // Presses at fromX and holds for one frame before moving, so the press lands at the
            // start point before the drag begins. The button stays down on return, and the caller
            // releases it.
            Input.SetMousePosition(new Vector3(fromX, 540f));
            Input.SetKey(KeyCode.Mouse0, true);
            game.Run(Runtime.FrameSeconds);
            Input.SetMousePosition(new Vector3(toX, 540f));
            game.Run(0.3f);
        }

        [Fact]
        public void ATappedWorldOpensItsDialogAndStartOnAnUnlockedLevelLoadsIt()
        {
            using (var game = StartAtCharacters())
            {
                game.Click("Canvas/ButtonWorlds");
                game.RunUntilScene("LevelSelect");
                game.Run(0.2f);
                var worlds = game.Find("Worlds").GetComponentsInChildren<WorldItem>();
                Assert.Equal(2, worlds.Length);
                Assert.Equal(1f, worlds[0].GetComponent<MeshRenderer>().material.GetFloat("Vector1_DE6DDEA3"));
                Assert.Equal(0f, worlds[1].GetComponent<MeshRenderer>().material.GetFloat("Vector1_DE6DDEA3"));

                // A drag to the left scrolls the row, and it snaps to the second world.
                var row = game.Find("Worlds").transform;
                // Dragging from x 960 to 500 moves the world row left past -0.5 while held; once
                // released it settles at -1.5 within 1.5 s.
                Drag(game, 960f, 500f);
                Assert.True(row.localPosition.x < -0.5f);
                Input.SetKey(KeyCode.Mouse0, false);
                game.Run(1.5f);
                Assert.Equal(-1.5f, row.localPosition.x, 1);
                Assert.Equal(0.65f, worlds[0].transform.position.z, 2);
                // A drag alone opens no world dialog.
                Assert.False(game.Find("Canvas/WorldDialog/Dialog").activeSelf);

                // Back to the first world, and a tap on it opens its dialog.
                Drag(game, 500f, 1400f);
                Input.SetKey(KeyCode.Mouse0, false);
                game.Run(1.5f);
                // The world's position is projected to screen space so the tap lands on its mesh.
                var point = Camera.main.WorldToScreenPoint(worlds[0].transform.position);
                Tap(point.x, point.y);
                Assert.True(game.Find("Canvas/WorldDialog/Dialog").activeSelf);
                Assert.Equal("Verdant Moon", game.Text("Canvas/WorldDialog/Dialog/WorldName"));
                var labels = game.Find("Canvas/WorldDialog/Dialog/Levels").GetComponentsInChildren<Text>().Select(t => t.text).ToArray();
                // The first world lists level 1 and a level labelled BOSS.
                Assert.Equal(new[] { "1", "BOSS" }, labels);

                // Clicking a level shows StartGame and that item's Selected marker.
                Execute("click Canvas/WorldDialog/Dialog/Levels/Content/LevelItem(Clone)/Container/Button");
                Assert.True(game.Find("Canvas/WorldDialog/Dialog/StartGame").activeSelf);
                Assert.True(game.Find("Canvas/WorldDialog/Dialog/Levels/Content/LevelItem(Clone)/Container/Selected").activeSelf);
                game.Click("Canvas/WorldDialog/Dialog/StartGame");
                game.RunUntilScene("Level-1");
                // Starting stores the chosen level's number under LH.StartLevelNumber.
                Assert.Equal(1, PreferencesFactory.GetInt("LH.StartLevelNumber"));
            }
        }

        [Fact]
        public void TheStartButtonsStartTheFirstOrTheSelectedLevelAndTheListIsRebuiltForAnotherWorld()
        {
            using (var game = StartAtCharacters())
            {
                game.Click("Canvas/ButtonWorlds");
                game.RunUntilScene("LevelSelect");
                game.Run(0.2f);
                // With level 1 selected this button can be pressed; selecting level 2, still
                // locked, turns it off, and clicking it then leaves the game in LevelSelect.
                var start = game.Find<Button>("Canvas/ButtonStartLevelGame");
                Assert.True(start.interactable);
                GameManager.Instance.Levels.SetSelected(2);
                game.Run(0.1f);
                Assert.False(start.interactable);
                game.Click("Canvas/ButtonStartLevelGame");
                game.Run(0.5f);
                Assert.Equal("LevelSelect", SceneManager.GetActiveScene().name);

                // With the dialog shown, another world rebuilds the level list.
                WorldDialog.Instance.Show(GameManager.Instance.Worlds.GetItem(1));
                game.Run(0.1f);
                // Keeps the current content; selecting world 2 must swap in a new content object
                // and deactivate the old one.
                var content = game.Find<ScrollRect>("Canvas/WorldDialog/Dialog/Levels").content;
                GameManager.Instance.Worlds.SetSelected(2);
                game.Run(0.1f);
                Assert.NotSame(content, game.Find<ScrollRect>("Canvas/WorldDialog/Dialog/Levels").content);
                Assert.False(content.gameObject.activeSelf);

                // ButtonStartGame loads Level-1 and ends with world 1 selected, although world 2
                // was selected just before.
                game.Click("Canvas/ButtonStartGame");
                game.RunUntilScene("Level-1");
                Assert.Equal(1, GameManager.Instance.Worlds.Selected.Number);
            }
        }

        [Fact]
        public void TheSettingsShowTheStoredChoicesAndOkAppliesThemForGoodWhileTheLanguageSwitchesAtOnce()
        {
            using (var game = StartAtCharacters())
            {
                game.Click("Canvas/ButtonSettings");
                // The dialog opens on the stored quality 5.
                Assert.True(game.Find<Toggle>("Canvas/Settings/Dialog/QualityArea/Quality5").isOn);
                game.Click("Canvas/Settings/Dialog/RenderArea/Low");
                game.Click("Canvas/Settings/Dialog/QualityArea/Quality1");
                Assert.False(game.Find<Toggle>("Canvas/Settings/Dialog/QualityArea/Quality5").isOn);
                // OK stores "Low" under kRenderRenderPipelineName, sets quality 1 and installs the
                // pipeline asset named Low.
                game.Click("Canvas/Settings/Dialog/OK");
                Assert.Equal("Low", PreferencesFactory.GetString("kRenderRenderPipelineName"));
                Assert.Equal(1, QualitySettings.GetQualityLevel());
                Assert.Equal("Low", GraphicsSettings.renderPipelineAsset.name);

                game.Click("Canvas/ButtonSettings");
                // No OK is clicked: the language takes effect as soon as it is chosen, and the
                // weapons menu's Equipped label shows it at once.
                game.Click("Canvas/Settings/Dialog/LanguageArea/Chinese");
                Assert.Equal("Chinese", GlobalLocalisation.Language);
                game.Click("Canvas/ButtonLaunchers");
                Assert.Equal("已装备", Row(game, "Blaster").Find("Select/Text").GetComponent<Text>().text);

                // After a restart the choices hold; in a level, post-processing is off on Low.
                game.Start().Run(3f);
                Assert.Equal(1, QualitySettings.GetQualityLevel());
                Assert.Equal("Low", GraphicsSettings.renderPipelineAsset.name);
                SceneManager.LoadScene("Level-1");
                game.RunUntilScene("Level-1");
                // On Low the level has its post-processing volume off and HDR off on the main
                // camera.
                Assert.False(Object.FindObjectOfType<PostProcessVolume>().enabled);
                Assert.False(Camera.main.allowHDR);
                game.Click("Canvas/HUD/Pause");
                // Options in the pause window opens the same settings dialog, showing Low as
                // chosen.
                game.Click("Canvas/PauseWindow/Dialog/Options");
                Assert.True(game.Find("Canvas/Settings/Dialog").activeSelf);
                Assert.True(game.Find<Toggle>("Canvas/Settings/Dialog/RenderArea/Low").isOn);
            }
        }

        [Fact]
        public void TheLoadingSliderIsLabelledWithItsPercentage()
        {
            using (var game = new TestGame().Start())
            {
                // After a second of loading the slider is full and its label reads 100%.
                game.Run(1f);
                Assert.Equal("100%", game.Text("Canvas/SliderValue"));
                // The label follows the value with no frame run: 0.42 becomes "42%".
                game.Find<Slider>("Canvas/Slider").value = 0.42f;
                Assert.Equal("42%", game.Text("Canvas/SliderValue"));
            }
        }
    }
}
