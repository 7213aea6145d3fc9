/*
 * Plays the settings popup, the store and the first-run tutorial through the host, checking both
 * what the screen shows and what PlayerPrefs keeps. Helpers read an audio source's volume from the
 * AudioPlayer instance, the tutorial dialog's text, a step flag from the saved prefs, and the
 * expected dialog text from the tutorial resource file.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// Settings, store and the first-run tutorial, played through the host.
    /// </summary>
    public class SettingsTutorialTests
    {
        /// <summary>
        /// Reads the volume of the named source field on the AudioPlayer instance; the cast expects
        /// a float.
        /// </summary>
        static float Volume(Session s, string source) =>
            (float)Session.Get(Session.Get(s.Static("AudioPlayer", "instance"), source), "volume");

        /// <summary>The tutorial dialog's text on screen, or null when no dialog shows.</summary>
        static string Dialog(Session s) => s.Texts().Where(t => t.Key.EndsWith("Dialog/Content")).Select(t => t.Value).SingleOrDefault();

        /// <summary>
        /// A step missing from prefs reads as 0, the same as an unpassed one; Prefs writes the file
        /// first, so the flag matches the running game.
        /// </summary>
        static int Tut(Session s, int step) => s.Prefs().TryGetProperty("tut" + step, out var v) ? v.GetInt32() : 0;

        /// <summary>
        /// Expected texts come from TutorialDialog.json in the Resources folder beside the test
        /// binaries instead of being written into the test.
        /// </summary>
        static string Asset(string key) => JsonDocument.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory,
            "Resources", "TutorialDialog.json"))).RootElement.GetProperty(key).GetString();

        [Fact]
        public void SettingsSwitchTheAudioAndHoldAtTheNextStart()
        {
            string dir;
            using (var s = new Session(Session.TutorialPassed))
            {
                Assert.Contains("popup SettingPopup", s.Run("wait 3\nclick MainUI.OnClickSetting\nwait 1\nscreen"));
                Assert.Equal("开", s.Text("Music"));
                s.Run("click SettingPopup.OnClickMusic\nwait 0.5");
                Assert.Equal("关", s.Text("Music"));
                // Turning music off drops only the music source to 0; effects stay at 1 until
                // their own switch is clicked.
                Assert.Equal(0f, Volume(s, "music"));
                Assert.Equal(1f, Volume(s, "effect"));
                s.Run("click SettingPopup.OnClickEffect\nwait 0.5");
                Assert.Equal("关", s.Text("Effect"));
                Assert.Equal(0f, Volume(s, "effect"));
                Assert.DoesNotContain("popup", s.Run("click SettingPopup.OnClickClose\nwait 1\nscreen"));
                // Both volumes are saved as 0 in the profile, which the next session reads back.
                Assert.Equal(0, s.Profile().GetProperty("musicVolume").GetInt32());
                Assert.Equal(0, s.Profile().GetProperty("effectVolume").GetInt32());
                dir = s.Dir;
            }
            // Same directory and no prefs argument, so the existing PlayerPrefs.json is loaded.
            using var next = new Session(dir: dir);
            next.Run("wait 3");
            Assert.Equal(0f, Volume(next, "music"));
            Assert.Equal(0f, Volume(next, "effect"));
            next.Run("click MainUI.OnClickSetting\nwait 1");
            Assert.Equal("关", next.Text("Music"));
        }

        [Fact]
        public void StoreOpensOnItsPageAndCloses()
        {
            using var s = new Session(Session.TutorialPassed);
            var screen = s.Run("wait 3\nclick MainUI.OnClickStore\nwait 1\nscreen");
            Assert.Contains("popup StorePopUp", screen);
            // The store opens with Page1's text on screen and nothing from Page0.
            Assert.Contains("StorePopup(Clone)/Page1 = ", screen);
            Assert.DoesNotContain("StorePopup(Clone)/Page0", screen);
            screen = s.Run("click StorePopUp.OnClickClose\nwait 1\nscreen");
            Assert.DoesNotContain("popup", screen);
            Assert.DoesNotContain("StorePopup", screen);
        }

        [Fact]
        public void TutorialRunsItsSixStepsOverBothScenes()
        {
            using var s = new Session();
            // step 1: the first dialog is typed out, and a click before it has ended does nothing
            string first = null;
            // Polls about every thirtieth of a second, up to 200 times, until a dialog text
            // appears, so the first text caught is part of a line still being typed.
            for (int i = 0; i < 200 && first == null; i++)
            {
                s.Run("wait 0.0333");
                first = Dialog(s);
            }
            // The caught text must differ from the full line yet be its prefix: typing has started
            // but not ended.
            Assert.NotEqual(Asset("dialog1"), first);
            Assert.StartsWith(first, Asset("dialog1"));
            // After this click and three seconds the full line shows but step 1 stays 0; only the
            // next click passes it.
            s.Run("click DialogPopup.OnClickNext\nwait 3");
            Assert.Equal(Asset("dialog1"), Dialog(s));
            Assert.Equal(0, Tut(s, 1));
            s.Run("click DialogPopup.OnClickNext\nwait 3");
            Assert.Equal(1, Tut(s, 1));
            // step 2: the decoration button, passed by opening the decorations
            Assert.Equal(Asset("dialog2"), Dialog(s));
            Assert.Contains("panel DecoUI", s.Run("click MainUI.OnClickDeco\nwait 2\nscreen"));
            Assert.Equal(1, Tut(s, 2));
            // step 3: the thumb points at the upgrade button tagged tut_step3
            Assert.Null(Dialog(s));
            var tutorial = s.Static("Tutorial", "Instance");
            var go = Session.Get(tutorial, "gameObject");
            // FindWithTag is static, so it is invoked with a null target on the GameObject type.
            var tagged = go.GetType().GetMethod("FindWithTag").Invoke(null, new object[] { "tut_step3" });
            var thumb = Session.Get(tutorial, "thumb");
            Assert.Equal(Session.Get(Session.Get(tagged, "transform"), "position"), Session.Get(thumb, "position"));
            var screen = s.Run("click DecoUI.OnClickUpgrade 1\nwait 5\nscreen");
            Assert.Contains("panel MainUI", screen);
            Assert.DoesNotContain("panel DecoUI", screen);
            Assert.Equal(1, Tut(s, 3));
            // step 4: the start button
            Assert.Equal(Asset("dialog3"), Dialog(s));
            Assert.Contains("scene GameScene", s.Run("seed 99\nclick MainUI.OnClickStartGame\nwait 5\nscreen"));
            Assert.Equal(1, Tut(s, 4));
            // step 5: only a tap inside the unmasked rect counts; on the seed-1 board it holds a group
            Assert.Equal(Asset("dialog4"), Dialog(s));
            var board = s.Board();
            // At(board, 0, 1) and At(board, 1, 1) hold the same block, so tapping column 0 breaks
            // a group, while the tap at column 2 changes neither board nor step 5.
            Assert.Equal(Player.At(board, 0, 1), Player.At(board, 1, 1));
            s.Run("tapcell 2 1\nwait 1");
            Assert.Equal(board, s.Board());
            Assert.Equal(0, Tut(s, 5));
            s.Run("tapcell 0 1\nwait 3");
            var after = s.Board();
            Assert.NotEqual(board, after);
            Assert.Equal("20", s.Text("CurrentScore"));
            Assert.Equal(1, Tut(s, 5));
            // step 6: the last dialog
            Assert.Equal(Asset("dialog5"), Dialog(s));
            s.Run("wait 2\nclick DialogPopup.OnClickNext\nwait 2");
            Assert.Null(Dialog(s));
            Assert.Equal(1, Tut(s, 6));
        }

        [Fact]
        public void KeptStepsResumeAndAFinishedTutorialDoesNotShowAgain()
        {
            // left during the upgrade step: the next start counts it passed and shows the start step
            using (var s = new Session("\"tut1\":1,\"tut2\":1"))
            {
                s.Run("wait 5");
                Assert.Equal(Asset("dialog3"), Dialog(s));
                Assert.Equal(1, Tut(s, 3));
                Assert.Equal(0, Tut(s, 4));
            }
            using (var s = new Session(Session.TutorialPassed))
            {
                s.Run("wait 5");
                // With all six flags set no dialog shows in the main scene, in the game scene, or
                // after a group is broken.
                Assert.Null(Dialog(s));
                s.Run("click MainUI.OnClickStartGame\nwait 5");
                Assert.Null(Dialog(s));
                var board = s.Board();
                var group = Player.BiggestGroup(board);
                s.Run($"tapcell {group[0].c} {group[0].r}\nwait 3");
                Assert.NotEqual(board, s.Board());
                Assert.Null(Dialog(s));
            }
        }
    }
}
