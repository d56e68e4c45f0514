/*
 * Checks background music, button sounds, the colour-based button group, scrolling tips,
 * background sizing, the FPS label and several small object helpers by booting the game through
 * TestGame, moving between scenes with SceneManager and asserting on the components the running
 * game exposes. Each test holds its TestGame in a using block, so it is disposed before the next
 * one starts. Several tests start from the StartAtCharacters and StartLevel helpers, which are
 * imported statically from the other test classes. Time moves only through game.Run, so every
 * assertion depends on how many seconds were run before it.
 */
using GameFramework.Audio.Components;
using GameFramework.GameStructure;
using GameFramework.UI.Buttons.Components;
using GameFramework.UI.Other.Components;
using GaldaRix.GameStructure.Players.Components;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.StandIn;
using UnityEngine.UI;
using UnityEngine.Video;
using Xunit;
using static GaldaRix.Tests.CharacterTests;
using static GaldaRix.Tests.LevelTests;
using static GaldaRix.Tests.MenuTests;

namespace GaldaRix.Tests
{
    /// <summary>
    /// Music, sounds and the small helpers, each in the scene where a player meets it.
    /// </summary>
    public class HelperTests
    {
        /// <summary>
        /// Read fresh from GameManager.Instance on every access, so after a scene load the tests
        /// see the current clip, volume and playing state.
        /// </summary>
        private static AudioSource Music
        {
            get { return GameManager.Instance.BackGroundAudioSource; }
        }

        private static AudioClip OneShot
        {
            // Index 1 requires at least two AudioSource components on the GameManager object. The
            // click tests read the name of its oneShotClip right after each click.
            get { return GameManager.Instance.GetComponents<AudioSource>()[1].oneShotClip; }
        }

        [Fact]
        public void ALevelPlaysItsOwnTrackAndTheMenusCrossFadeBackToTheDefault()
        {
            using (var game = StartAtCharacters())
            {
                game.Run(3f);
                SceneManager.LoadScene("Level-1");
                game.RunUntilScene("Level-1");
                // Six seconds lets the level's track finish coming in, so the volume is exactly 1
                // when it is checked.
                game.Run(6f);
                Assert.Equal("Level1", Music.clip.name);
                Assert.True(Music.isPlaying);
                Assert.Equal(1f, Music.volume);

                SceneManager.LoadScene("Characters");
                game.RunUntilScene("Characters");
                // Half a second after going back, the level clip is still loaded but its volume is
                // already below 1: the old track fades out before the clip is swapped.
                game.Run(0.5f);
                Assert.Equal("Level1", Music.clip.name);
                Assert.True(Music.volume < 1f);
                // Six seconds later the default Menu clip has replaced it and is back at full
                // volume.
                game.Run(6f);
                Assert.Equal("Menu", Music.clip.name);
                Assert.Equal(1f, Music.volume);
            }
        }

        /// <summary>Walks ahead (1) or back (-1) until the condition holds, at most 3 s.</summary>
        private static void WalkUntil(TestGame game, float direction, System.Func<bool> condition)
        {
            // The stick is pushed straight up or down (x = 0). The condition is checked before
            // each frame, so the loop stops on the frame it first holds and gives up after 3 s of
            // game time. The final assertion then fails the test if the condition never held.
            Push(Movement, 0f, direction);
            for (var time = 0f; time < 3f && !condition(); time += Runtime.FrameSeconds)
            {
                game.Run(Runtime.FrameSeconds);
            }
            Execute("release " + Movement);
            Assert.True(condition());
        }

        [Fact]
        public void ButtonsClickWithTheGameManagersSoundAndOneButtonWithItsOwn()
        {
            // Started without a helper, so the Login scene is reached first and its button can be
            // clicked.
            using (var game = new TestGame().Start())
            {
                game.RunUntilScene("Login");
                game.Run(1f);
                // An ordinary button plays the GameManager's shared "Click" clip.
                game.Click("Canvas/ButtonLogin");
                Assert.Equal("Click", OneShot.name);
                game.RunUntilScene("Characters");
                game.Run(0.5f);
                game.Click("Canvas/ButtonLaunchers");
                Assert.Equal("Click", OneShot.name);
                Tap(100f, 540f);
                TapCharacter(1);
                // The character button plays its own "Start" clip instead of the shared click.
                game.Click("Canvas/ButtonCharacter");
                Assert.Equal("Start", OneShot.name);
            }
        }

        [Fact]
        public void TheSectionsHighlightOneButtonTipsScrollUpBackgroundsCoverTheScreenAndADebugBuildShowsTheFps()
        {
            using (var game = StartAtCharacters())
            {
                game.Click("Canvas/ButtonSettings");
                // The group's initial highlight is on Graphics when the dialog opens.
                var group = game.Find<ColorBasedButtonGroup>("Canvas/Settings/Dialog/Sections");
                Assert.Equal("Graphics", group.HoverButton.name);
                Assert.Equal(group.HoverBackgroundColor, game.Find<Image>("Canvas/Settings/Dialog/Sections/Graphics").color);
                // After clicking Language, Language takes the hover highlight and its text turns
                // to the hover text colour, while Graphics goes back to the normal background
                // colour.
                game.Click("Canvas/Settings/Dialog/Sections/Language");
                Assert.Equal("Language", group.HoverButton.name);
                Assert.Equal(group.NormalBackgroundColor, game.Find<Image>("Canvas/Settings/Dialog/Sections/Graphics").color);
                Assert.Equal(group.HoverTextColor, game.Find<Text>("Canvas/Settings/Dialog/Sections/Language/Text").color);

                // With the default options, no FPS display is added to the GameManager.
                Assert.Null(GameManager.Instance.GetComponent<DisplayFPSAtRectangle>());
            }
            using (var game = new TestGame())
            {
                // Options are set before Start because Start boots the game with them.
                game.Options.Debug = true;
                game.Start().Run(0.5f);
                // With the default screen the background is 1920 by 1440.
                Assert.Equal(new Vector2(1920f, 1440f), game.Find<Image>("Canvas/Background").rectTransform.sizeDelta);
                // GuiLabels returns what the component draws; its first label must read "FPS: 60".
                Assert.Equal("FPS: 60", Runtime.GuiLabels(GameManager.Instance.GetComponent<DisplayFPSAtRectangle>())[0]);

                SceneManager.LoadScene("Level-1");
                game.RunUntilScene("Level-1");
                ScrollingTips.Show("Energy full");
                var tip = game.Find("Canvas/ScrollingTips/Tip(Clone)");
                Assert.Equal("Energy full", tip.GetComponent<Text>().text);
                // The tip's starting height is recorded, so the next check can measure how far it
                // has risen.
                var start = tip.transform.localPosition.y;
                game.Run(0.5f);
                // In half a second the tip must rise more than 100 units.
                Assert.True(tip.transform.localPosition.y > start + 100f);
                game.Run(2f);
                // Two and a half seconds after Show, the tip has deactivated itself.
                Assert.False(tip.activeSelf);
                // The speed is changed on this existing item before the next Show. The following
                // assertion checks that this same object is inactive again 2 s later.
                tip.GetComponent<ScrollingTipsItem>().ScrollingSpeed = 7f;
                ScrollingTips.Show("Rage full");
                game.Run(2f);
                Assert.False(tip.activeSelf);
            }
            // A wide screen and a 4:3 one: the background covers the canvas, which keeps their shapes.
            foreach (var (width, size) in new[] { (2400, new Vector2(2400f, 1800f)), (1440, new Vector2(1440f, 1080f)) })
            {
                using (var game = new TestGame())
                {
                    // In both cases the height is three quarters of the width: 2400 × 0.75 = 1800
                    // and 1440 × 0.75 = 1080. The default 1920 by 1440 above keeps the same shape.
                    game.Options.ScreenWidth = width;
                    game.Start().Run(0.5f);
                    Assert.Equal(size, game.Find<Image>("Canvas/Background").rectTransform.sizeDelta);
                }
            }
        }

        [Fact]
        public void TheObjectHelpersSpinHideLookPlayFlipRemoveThemselvesAndScore()
        {
            using (var game = StartAtCharacters())
            {
                var character = GameObject.Find("Character1(Clone)").transform;
                // The character starts turned to 135 degrees about y.
                Assert.Equal(135f, character.eulerAngles.y, 1);
                // The drag goes from x 640 to x 540, which is 100 pixels left. The angle rises
                // from 135 to 235, one degree per pixel.
                Execute("press Character1(Clone) 640 633");
                Execute("drag Character1(Clone) 540 633");
                Execute("release Character1(Clone) 540 633");
                Assert.Equal(235f, character.eulerAngles.y, 1);
            }
            using (var game = StartLevel())
            {
                // On the default screen the HUD frame is shown. At width 2400, at the end of this
                // test, it is hidden.
                Assert.True(game.Find("Canvas/HUD/Frame").activeSelf);
                Assert.Null(GameObject.Find("SphereMapMaker"));
                var beacon = game.Find("Planet/Beacon").transform;
                Assert.NotEqual(Quaternion.identity, beacon.rotation);
                // The beacon is rotated so that its forward axis points at the main camera, within
                // 1 degree.
                Assert.InRange(Vector3.Angle(beacon.forward, Camera.main.transform.position - beacon.position), 0f, 1f);

                var movie = game.Find<VideoPlayer>("Billboard");
                Assert.False(movie.isPlaying);
                // Each Space key press toggles the billboard's video between playing and stopped.
                Execute("key Space");
                Assert.True(movie.isPlaying);
                Execute("key Space");
                Assert.False(movie.isPlaying);

                var lights = game.Find<Animator>("Planet/Building");
                // The first click sets both IsLit and Flash. The second click clears IsLit.
                game.Click("Canvas/HUD/AnimatorTester");
                Assert.True(lights.GetBool("IsLit"));
                Assert.True(lights.GetBool("Flash"));
                game.Click("Canvas/HUD/AnimatorTester");
                Assert.False(lights.GetBool("IsLit"));

                // The model's animation events raise and lower the score.
                var score = GameManager.Instance.Player.Score;
                // SendMessage reaches the model the same way its animation events do. Two
                // increases and one decrease leave the score one higher.
                PlayerController.Instance.Context.SendMessage("IncreasePlayerScore");
                PlayerController.Instance.Context.SendMessage("IncreasePlayerScore");
                PlayerController.Instance.Context.SendMessage("DecreasePlayerScore");
                Assert.Equal(score + 1, GameManager.Instance.Player.Score);
            }
            using (var game = new TestGame())
            {
                game.Options.ScreenWidth = 2400;
                game.Start().Run(0.1f);
                SceneManager.LoadScene("Level-1");
                game.RunUntilScene("Level-1");
                Assert.False(game.Find("Canvas/HUD/Frame").activeSelf);
            }
        }

        [Fact]
        public void TheSwitcherCrossFadesToANewClipRestoresTheDefaultAndStops()
        {
            using (var game = StartAtCharacters())
            {
                // The scene's first Restore, which creates the switcher, keeps the default clip playing.
                game.Run(3f);
                var switcher = BackgroundMusickSwitcher.Instance;
                Assert.True(Music.isPlaying);
                Assert.Equal("Menu", Music.clip.name);
                Assert.Equal(1f, Music.volume);

                // Half a second after Play, the old Menu clip is still on while its volume falls,
                // and only later is Boss swapped in. After 6 s Boss is playing at full volume.
                switcher.Play(Resources.Load<AudioClip>("Audio/Boss"));
                game.Run(0.5f);
                Assert.Equal("Menu", Music.clip.name);
                Assert.InRange(Music.volume, 0.01f, 0.9f);
                game.Run(6f);
                Assert.Equal("Boss", Music.clip.name);
                Assert.Equal(1f, Music.volume);

                switcher.PlayDefault();
                game.Run(6f);
                Assert.Equal("Menu", Music.clip.name);
                // Stop without an argument fades out. The music is still playing at 0.5 s and has
                // stopped by 3.5 s.
                switcher.Stop();
                game.Run(0.5f);
                Assert.True(Music.isPlaying);
                game.Run(3f);
                Assert.False(Music.isPlaying);
                // Play with no clip brings back the default Menu track.
                switcher.Play();
                game.Run(3f);
                Assert.Equal("Menu", Music.clip.name);
                // Stop(true) stops within the same call, since no time is run before the check.
                switcher.Stop(true);
                Assert.False(Music.isPlaying);
            }
        }

        [Fact]
        public void WalkingIntoTheYardAndItsPorchPlaysTheirTracksAndLeavingPopsBackToTheOuterThenStops()
        {
            using (var game = StartLevel())
            {
                var track = game.Find<AudioSource>("Planet/SoundTrack");
                // Walking ahead reaches the porch, whose clip must be playing.
                WalkUntil(game, 1f, () => track.isPlaying && track.clip.name == "Porch");
                // Stepping back into the yard switches to its clip, which keeps playing.
                WalkUntil(game, -1f, () => track.clip.name == "Yard");
                Assert.True(track.isPlaying);
                // Leaving the yard stops the sound, but the Yard clip stays loaded.
                WalkUntil(game, -1f, () => !track.isPlaying);
                Assert.Equal("Yard", track.clip.name);
            }
        }

        [Fact]
        public void TheGroupKeepsOneHighlightAndIgnoresItsOutsider()
        {
            using (var game = StartAtCharacters())
            {
                game.Click("Canvas/ButtonSettings");
                var group = game.Find<ColorBasedButtonGroup>("Canvas/Settings/Dialog/Sections");
                game.Click("Canvas/Settings/Dialog/Sections/Language");
                // A second click on the already highlighted button leaves it highlighted rather
                // than toggling it off.
                game.Click("Canvas/Settings/Dialog/Sections/Language");
                Assert.Equal(group.HoverBackgroundColor, game.Find<Image>("Canvas/Settings/Dialog/Sections/Language").color);
                // Close sits under Sections but is not one of the group's buttons. Clicking it
                // closes the dialog without moving the highlight.
                game.Click("Canvas/Settings/Dialog/Sections/Close");
                Assert.Equal("Language", group.HoverButton.name);
                Assert.False(game.Find("Canvas/Settings/Dialog").activeSelf);
            }
        }
    }
}
