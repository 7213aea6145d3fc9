/*
 * Checks two game rules through Session: the cup level chosen for a group size, read from the
 * game's config object by reflection, and the order in which queued popups appear. MainScene
 * starts past the tutorial and waits three seconds so the main scene is up before either test
 * reads or clicks anything.
 */
using System;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the jobs rest on, called on the running game's own objects.
    /// </summary>
    public class RulesTests
    {
        /// <summary>
        /// Starts a session with every tutorial flag set and hands back the save data's player
        /// object through the out parameter; callers that need only the session discard it.
        /// </summary>
        static Session MainScene(out object player)
        {
            var session = new Session(Session.TutorialPassed);
            session.Run("wait 3");
            player = session.Static("SaveData", "playerData");
            return session;
        }

        [Fact]
        public void GroupSizePicksTheHighestCupLevelReached()
        {
            using var session = MainScene(out _);
            var config = session.Static("GameConfig", "Instance");
            int Level(int count) => Convert.ToInt32(Session.Get(Session.Call(config, "GetCupDataWithCount", count), "Level"));
            Assert.Equal(0, Level(2));
            Assert.Equal(0, Level(4));
            Assert.Equal(1, Level(5));
            Assert.Equal(2, Level(11));
            Assert.Equal(3, Level(30));
            Assert.Equal(0, (int)Session.Get(Session.Call(config, "GetCupDataWithCount", 1), "Price"));
        }

        [Fact]
        public void QueuedPopupsWaitTheirTurnAndPopUpGoesFirst()
        {
            using var session = MainScene(out _);
            Assert.Contains("popup BoxesPopup", session.Run("click MainUI.OnClickBox\nwait 0.5\nscreen"));
            Assert.Contains("popup BoxesPopup", session.Run("click PlayerGemUI.OnClickAdGet\nwait 0.5\nscreen"));
            // The gem popup asked for while the box popup was open shows only once the box popup
            // closes.
            Assert.Contains("popup GetAssetPopup", session.Run("click BoxesPopup.OnClickClose\nwait 0.5\nscreen"));
            Assert.Contains("closed box popup", session.Log);
            Assert.Contains("popup SettingPopup", session.Run("click MainUI.OnClickSetting\nwait 0.5\nscreen"));
        }
    }
}
