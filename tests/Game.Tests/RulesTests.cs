using System;
using System.Collections;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The rules the jobs rest on, called on the running game's own objects.
    /// </summary>
    public class RulesTests
    {
        static Session MainScene(out object player)
        {
            var session = new Session(Session.TutorialPassed);
            session.Run("wait 3");
            player = session.Static("SaveData", "playerData");
            return session;
        }

        static int State(object save) => Convert.ToInt32(Session.Get(save, "state"));

        [Fact]
        public void RewardUnlockGoesThroughTheAdStateOnlyWhenTheConfigAsksForAnAd()
        {
            using var session = MainScene(out var player);
            // cup 0 unlocks by default on lookup; cup 1 (coin) unlocks at once; cup 2 waits for an ad
            Assert.Equal(2, State(Session.Call(player, "GetCupSaveById", 0)));
            Assert.Equal(0, State(Session.Call(player, "GetCupSaveById", 1)));
            Assert.True((bool)Session.Call(player, "UnlockCup", 1));
            Assert.Equal(2, State(Session.Call(player, "GetCupSaveById", 1)));
            Assert.False((bool)Session.Call(player, "UnlockCup", 2));
            Assert.Equal(1, State(Session.Call(player, "GetCupSaveById", 2)));
            Assert.True((bool)Session.Call(player, "UnlockCup", 2));
            Assert.False((bool)Session.Call(player, "UnlockCup", 2));
            Assert.Equal(2, State(Session.Call(player, "GetCupSaveById", 2)));
        }

        [Fact]
        public void FreePropsAreSpentBeforeGems()
        {
            using var session = MainScene(out var player);
            Session.Call(player, "AddGem", 25);
            Session.Call(player, "UseProp", 2);
            Assert.Equal(0, (int)Session.Get(Session.Call(player, "GetPropSave", 2), "remnantTimes"));
            Assert.Equal(25, (int)Session.Get(player, "Gem"));
            Session.Call(player, "UseProp", 2);
            Assert.Equal(15, (int)Session.Get(player, "Gem"));
            Assert.Equal(1, (int)Session.Get(Session.Call(player, "GetPropSave", 1), "remnantTimes"));
        }

        [Fact]
        public void BoxStampsCountDownSpeedUpAndEndOnOpening()
        {
            using var session = MainScene(out var player);
            Session.Call(player, "GetBox");
            Assert.False((bool)Session.Call(player, "IsCountTime"));
            Session.Call(player, "OpenBox", 2);
            Assert.True((bool)Session.Call(player, "IsCountTime"));
            Session.Call(player, "SpeedUpBoxOpen", 60);
            Assert.False((bool)Session.Call(player, "IfCanUnlockBox"));
            Session.Call(player, "SpeedUpBoxOpen", 61);
            Assert.True((bool)Session.Call(player, "IfCanUnlockBox"));
            var rewards = (IList)Activator.CreateInstance(typeof(System.Collections.Generic.List<>)
                .MakeGenericType(Session.Get(player, "boxSave").GetType().Assembly.GetType("BoxRwd")));
            Session.Call(player, "UnlockBox", rewards);
            Assert.False((bool)Session.Call(player, "IsCountTime"));
            Assert.Equal(0, (int)Session.Get(Session.Get(player, "boxSave"), "lockedBox"));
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
            Assert.Contains("popup GetAssetPopup", session.Run("click BoxesPopup.OnClickClose\nwait 0.5\nscreen"));
            Assert.Contains("closed box popup", session.Log);
            Assert.Contains("popup SettingPopup", session.Run("click MainUI.OnClickSetting\nwait 0.5\nscreen"));
        }
    }
}
