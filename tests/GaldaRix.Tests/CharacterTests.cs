/*
 * These tests drive the Characters scene as a player would, by tapping models, clicking buttons
 * and confirming dialogs, and they also check the upgrade data of a character directly.
 * StartAtCharacters comes from MenuTests through the using static line. Its argument is the
 * player's starting coins: 700 − 500 leaves 200, and 100 stays 100. Restarting the same TestGame
 * checks that unlocks, coins and upgrade levels are stored.
 */
using System.IO;
using GameFramework.GameStructure;
using GameFramework.GameStructure.Characters.ObjectModel;
using GaldaRix.GameStructure.Characters.ObjectModel;
using GaldaRix.Host;
using UnityEngine;
using Xunit;
using static GaldaRix.Tests.MenuTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// The Characters scene: choosing a character, unlocking it with coins, and its upgrades.
    /// </summary>
    public class CharacterTests
    {
        /// <summary>Taps the screen where the character with the number stands.</summary>
        internal static void TapCharacter(int number)
        {
            // Spawned models are named "Character<number>(Clone)", so a number outside the shown
            // range gives null here.
            var model = GameObject.Find(string.Format("Character{0}(Clone)", number));
            // The point one unit above the model's position is projected to screen coordinates.
            var point = Camera.main.WorldToScreenPoint(model.transform.position + Vector3.up);
            // InvariantCulture keeps the decimal point as "." whatever the locale, so the tap
            // command always gets the same format. TextWriter.Null discards its output.
            Commands.Execute(string.Format(System.Globalization.CultureInfo.InvariantCulture, "tap {0} {1}", point.x, point.y), TextWriter.Null);
        }

        [Fact]
        public void TappingACharacterSelectsItAndItsButtonStartsTheFirstLevel()
        {
            using (var game = StartAtCharacters())
            {
                TapCharacter(1);
                Assert.Equal(1, GameManager.Instance.Characters.Selected.Number);
                Assert.False(game.Find("Canvas/ButtonCharacter/Lock").activeSelf);
                // The test expects only the selected model to remain.
                Assert.Null(GameObject.Find("Character2(Clone)"));
                var cameraBefore = Camera.main.transform.position;
                game.Run(0.5f);
                // After half a second, the camera must be closer to the chosen character than it
                // was before.
                Assert.True(Vector3.Distance(Camera.main.transform.position, GameObject.Find("Character1(Clone)").transform.position) < Vector3.Distance(cameraBefore, GameObject.Find("Character1(Clone)").transform.position));

                Commands.Execute("click Canvas/ButtonCharacter", TextWriter.Null);
                game.RunUntilScene("Level-1");
            }
        }

        [Fact]
        public void UnlockingWithEnoughCoinsSpendsThemAndIsKeptAfterARestart()
        {
            using (var game = StartAtCharacters(700))
            {
                TapCharacter(2);
                Assert.True(game.Find("Canvas/ButtonCharacter/Lock").activeSelf);
                Commands.Execute("click Canvas/ButtonCharacter/Lock/UnlockSelectedButton", TextWriter.Null);
                // The unlock costs 500 coins, which 700 covers.
                Assert.Equal("Unlock Rix for 500 coins?", game.Text("Canvas/DialogManager/ConfirmDialog(Clone)/Text"));

                // Confirming spends the coins at once: 700 − 500 = 200.
                Commands.Execute("click Canvas/DialogManager/ConfirmDialog(Clone)/OK", TextWriter.Null);
                game.Run(0.1f);
                Assert.Equal(200, GameManager.Instance.Player.Coins);
                Assert.True(GameManager.Instance.Characters.Selected.IsUnlocked);
                Assert.False(game.Find("Canvas/ButtonCharacter/Lock").activeSelf);

                // After a restart, both the spent coins and the unlock are still there.
                game.Start().Run(0.1f);
                Assert.Equal(200, GameManager.Instance.Player.Coins);
                Assert.True(GameManager.Instance.Characters.GetItem(2).IsUnlocked);
            }
        }

        [Fact]
        public void UnlockingWithTooFewCoinsOpensTheShopAndSpendsNothing()
        {
            using (var game = StartAtCharacters(100))
            {
                TapCharacter(2);
                Commands.Execute("click Canvas/ButtonCharacter/Lock/UnlockSelectedButton", TextWriter.Null);
                // With 100 coins, the 500-coin unlock opens the shop instead of the confirmation,
                // and nothing changes.
                Assert.True(game.Find("Canvas/GaldaRixPurchasing/Shop").activeInHierarchy);
                Assert.Equal("Pouch of coins", game.Text("Canvas/GaldaRixPurchasing/Shop/Products/Product(Clone)/Name"));
                Assert.Null(GameObject.Find("ConfirmDialog(Clone)"));
                Assert.Equal(100, GameManager.Instance.Player.Coins);
                Assert.False(GameManager.Instance.Characters.Selected.IsUnlocked);
            }
        }

        [Fact]
        public void AnUpgradeRaisesTheStatsAndIsStoredForThePlayer()
        {
            using (var game = new TestGame().Start())
            {
                var character = GameManager.Instance.Characters.GetItem(2);
                // LoadData is called before the extension is read, here and after the restart, so
                // the level read is the stored one.
                character.LoadData();
                var extension = character.GetExtension<CharacterExtension>();
                Assert.Equal(0, extension.Level);
                // At level 0, the next upgrade costs 200.
                Assert.Equal(200, extension.UpgradePrice);

                extension.Upgrade();
                extension.Upgrade();
                Assert.Equal(2, extension.Level);
                // The third argument rounds both floats to 3 decimals before comparing.
                Assert.Equal(0.2f, extension.DamageValue, 3);
                Assert.Equal(0.5f, extension.MovingSpeed, 3);
                Assert.Equal(1, extension.IndexDamageValue);
                Assert.Equal(0.5f, extension.PercentOfDamageValue, 3);

                // Restarting the same game and reading level 2 again shows that the upgrades were
                // stored.
                game.Start();
                character = GameManager.Instance.Characters.GetItem(2);
                character.LoadData();
                Assert.Equal(2, character.GetExtension<CharacterExtension>().Level);
            }
        }

        [Fact]
        public void TheUpgradeTableIsWrittenToCsvAndReadBack()
        {
            using (var game = new TestGame().Start())
            {
                var extension = GameManager.Instance.Characters.GetItem(3).GetExtension<CharacterExtension>();
                var file = Path.Combine(game.Options.DataPath, "upgrades.csv");
                // The table is written under DataPath, and WriteCsv reports success with true.
                Assert.True(extension.WriteCsv(file));

                var table = CharacterExtension.LoadCsv(file);
                // There is one row per ExtensionProperties entry. The floats are compared exactly,
                // so the CSV must keep every value without loss.
                Assert.Equal(extension.ExtensionProperties.Length, table.Count);
                for (var i = 0; i < table.Count; i++)
                {
                    Assert.Equal(extension.ExtensionProperties[i].Price, table[i].Price);
                    Assert.Equal(extension.ExtensionProperties[i].DamageValue, table[i].DamageValue);
                    Assert.Equal(extension.ExtensionProperties[i].MovingSpeed, table[i].MovingSpeed);
                    Assert.Equal(extension.ExtensionProperties[i].Health, table[i].Health);
                }
            }
        }
    }
}
