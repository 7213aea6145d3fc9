/*
 * Opens the decoration screen from the main scene and checks prices, levels, saved data and the
 * upgrade show across the two worlds. Upgrade clicks one decoration's upgrade and takes a screen
 * listing 0.6 s in, during the show. It then waits for the show to end and returns the listing
 * taken during it. Level, Panel, Rows and Ticks read runtime objects by member name, and Deco
 * reads the same levels from the saved profile.
 */
using System;
using System.Collections;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    /// <summary>
    /// The decoration screen, the upgrade show and the worlds, played through MainScene.
    /// </summary>
    public class DecorationTests
    {
        static Session Open()
        {
            var session = new Session(Session.TutorialPassed);
            session.Run("wait 3");
            return session;
        }

        static string Upgrade(Session s, int decoId)
        {
            // The listing is taken 0.6 s in, during the show. The wait of 3 afterwards lets the
            // show finish before the next command.
            return s.Run($"click MainUI.OnClickDeco\nwait 1\nclick DecoUI.OnClickUpgrade {decoId}\nwait 0.6\nscreen\nwait 3");
        }

        static object Data(Session s) => s.Static("SaveData", "playerData");
        static int Level(Session s, int world, int deco) => (int)Session.Call(Data(s), "GetDecoLevelById", world, deco);
        /// <summary>
        /// Panel 0 is used as the main panel, with finger, blackOverlay and btnsUI, and panel 1 as
        /// the decoration panel, with DecoItems.
        /// </summary>
        static object Panel(Session s, int id) => ((Array)Session.Get(s.Static("UIController", "Instance"), "panels")).GetValue(id);
        static bool Active(object component) => (bool)Session.Get(Session.Get(component, "gameObject"), "activeSelf");
        static object Child(object t, int i) => Session.Call(t, "GetChild", i);

        static object[] Rows(Session s) => ((IEnumerable)Session.Get(Panel(s, 1), "DecoItems")).Cast<object>().ToArray();
        /// <summary>
        /// One flag per decoration level, true where that level's check mark is active.
        /// </summary>
        static bool[] Ticks(object row) =>
            ((IEnumerable)Session.Get(row, "DecoItems")).Cast<object>().Select(i => Active(Session.Get(i, "check"))).ToArray();

        /// <summary>
        /// Finds the world, then the decoration, in the saved profile. First throws if either is
        /// missing.
        /// </summary>
        static JsonElement Deco(Session s, int world, int deco) => s.Profile().GetProperty("worldData").EnumerateArray()
            .First(w => w.GetProperty("Id").GetInt32() == world).GetProperty("decorations").EnumerateArray()
            .First(d => d.GetProperty("Id").GetInt32() == deco);

        [Fact]
        public void DecoScreenListsEachDecorationWithItsNextPriceCurrencyAndLevels()
        {
            using var s = Open();
            var screen = s.Run("click MainUI.OnClickDeco\nwait 1\nscreen");
            Assert.Contains("panel DecoUI", screen);
            // Every cost line of the list, keeping the text after the price label.
            var costs = screen.Split('\n').Where(l => l.Contains("DecoUI/List") && l.Contains("/Cost = ")).Select(l => l.Split("价格:")[1]);
            Assert.Equal(new[] { "100", "100", "100", "5", "2", "100", "100", "100", "1", "5" }, costs);
            var rows = Rows(s);
            Assert.Equal(2, rows.Length);
            // Each row's upgrade icon uses that row's coin sprite.
            Assert.All(rows, r => Assert.Same(Session.Get(r, "coin"), Session.Get(Session.Get(r, "upgradeIcon"), "sprite")));
            Assert.All(rows, r => Assert.Equal(new bool[5], Ticks(r)));

            Upgrade(s, 1);
            s.Run("click MainUI.OnClickDeco\nwait 1");
            // One upgrade of decoration 1 ticks the first level of the first row only.
            Assert.Equal(new[] { true, false, false, false, false }, Ticks(Rows(s)[0]));
            Assert.Equal(new bool[5], Ticks(Rows(s)[1]));
        }

        [Fact]
        public void CoinUpgradePaysRaisesTheLevelAndPlaysTheShow()
        {
            using var s = Open();
            // Child 0 of the current world is decoration 1. Its child 1 is shown only from level 1
            // on.
            var deco1 = Child(Session.Get(Session.Get(s.Static("DecorationManager", "Instance"), "currentWorld"), "transform"), 0);
            Assert.False(Active(Child(deco1, 1)));
            var during = Upgrade(s, 1);
            // During the show the coins already read 900 after the 100-coin price, and the main
            // panel stays hidden.
            Assert.Contains("CoinText = 900", during);
            Assert.DoesNotContain("panel MainUI", during);
            Assert.Contains("Event_UpgradeBuild 1", s.Log);
            var screen = s.Run("screen");
            Assert.Contains("panel MainUI", screen);
            Assert.DoesNotContain("panel DecoUI", screen);
            Assert.Equal("1/10", s.Text("DecoProceed"));
            Assert.Equal("+1%", s.Text("Addition"));
            Assert.True(Active(Child(deco1, 1)));
            Assert.False(Active(Child(deco1, 2)));
            Assert.Equal(1, Deco(s, 0, 1).GetProperty("Level").GetInt32());
        }

        [Fact]
        public void ShortBalanceShowsItsTipAndChangesNothing()
        {
            using var s = Open();
            // Three coin upgrades bring decoration 1 to level 3, whose next price is 5 gems.
            for (int i = 0; i < 3; i++) Upgrade(s, 1);
            var screen = s.Run("click MainUI.OnClickDeco\nwait 1\nclick DecoUI.OnClickUpgrade 1\nwait 0.5\nscreen");
            Assert.Contains("= 钻石不足", screen);
            Assert.Contains("UpgradeBtn/Price = 5", screen);
            Assert.Contains("panel DecoUI", screen);
            Assert.Equal(3, Level(s, 0, 1));

            var finger = (object)Session.Get(Panel(s, 0), "finger");
            Assert.False((bool)Session.Get(finger, "activeSelf"));
            // After 300 coins of upgrades, taking 650 leaves 50, short of decoration 2's price.
            // That brings up the coin tip and the main panel's finger.
            Session.Call(Data(s), "DeductCoin", 650);
            screen = s.Run("click DecoUI.OnClickUpgrade 2\nwait 0.5\nscreen");
            Assert.Contains("= 金币不足", screen);
            Assert.True((bool)Session.Get(finger, "activeSelf"));
            Assert.Equal("50", s.Text("CoinText"));
            Assert.Equal(0, Level(s, 0, 2));
        }

        [Fact]
        public void MaxingWorldZeroWithCoinsGemsAndAdsUnlocksWorldOne()
        {
            using var s = Open();
            for (int i = 0; i < 3; i++)
                s.Run("click PlayerGemUI.OnClickAdGet\nwait 1\nclick GetAssetPopup.OnClickAdGetAsset\nwait 1");
            Assert.Equal("12", s.Text("GemText"));
            // Three coin levels, then a 5-gem level, leave 7 gems and +4%.
            for (int i = 0; i < 4; i++) Upgrade(s, 1);
            Assert.Equal("7", s.Text("GemText"));
            Assert.Equal("+4%", s.Text("Addition"));
            // the last level of deco 1 asks for two ads: the first one only counts
            var after = Upgrade(s, 1);
            Assert.Contains("panel DecoUI", after);
            Assert.Equal(4, Level(s, 0, 1));
            Assert.Equal(1, Deco(s, 0, 1).GetProperty("adTimes").GetInt32());
            Upgrade(s, 1);
            Assert.Equal(5, Level(s, 0, 1));
            Assert.Equal("+5%", s.Text("Addition"));
            Assert.Equal("5/10", s.Text("DecoProceed"));

            // Five levels of decoration 2 fill the world to 10/10 and +10%, leaving 2 gems.
            for (int i = 0; i < 5; i++) Upgrade(s, 2);
            Assert.Equal("10/10", s.Text("DecoProceed"));
            Assert.Equal("+10%", s.Text("Addition"));
            Assert.Equal("2", s.Text("GemText"));

            // With world 0 full, world 1 opens its decoration screen, starting at 0/10 with a 200
            // price.
            var world1 = s.Run("click MainUI.OnClickChangeWorldBtn 1\nwait 1\nclick MainUI.OnClickDeco\nwait 1\nscreen");
            Assert.Contains("panel DecoUI", world1);
            Assert.Contains("DecoProceed = 0/10", world1);
            Assert.Contains("UpgradeBtn/Price = 200", world1);
            Assert.False(Active(Session.Get(Panel(s, 0), "blackOverlay")));
        }

        [Fact]
        public void WorldArrowsMoveBetweenTheTwoWorldsAndDarkenALockedOne()
        {
            using var s = Open();
            var main = Panel(s, 0);
            var manager = s.Static("DecorationManager", "Instance");
            // Stepping left from world 0 stays on world 0.
            s.Run("click MainUI.OnClickChangeWorldBtn -1\nwait 1");
            Assert.Equal(0, (int)Session.Get(manager, "CurrentWorldIndex"));
            Upgrade(s, 1);
            Assert.Equal("1/10", s.Text("DecoProceed"));

            s.Run("click MainUI.OnClickChangeWorldBtn 1\nwait 1");
            Assert.Equal("World1(Clone)", (string)Session.Get(Session.Get(manager, "currentWorld"), "name"));
            Assert.Equal("0/10", s.Text("DecoProceed"));
            // The locked world is darkened and its buttons cannot be used. Its decoration screen
            // shows the tip instead of opening.
            Assert.True(Active(Session.Get(main, "blackOverlay")));
            Assert.False((bool)Session.Get(Session.Get(main, "btnsUI"), "interactable"));
            Assert.Contains("= 请先完成上一场景所有升级", s.Run("click MainUI.OnClickDeco\nwait 0.5\nscreen"));
            // Another step right stays on world 1, which is still saved as the recent world.
            s.Run("click MainUI.OnClickChangeWorldBtn 1\nwait 1");
            Assert.Equal(1, s.Profile().GetProperty("recentWorldId").GetInt32());

            // Back on world 0, its progress from before is kept and the darkening is gone.
            s.Run("click MainUI.OnClickChangeWorldBtn -1\nwait 1");
            Assert.Equal("World0(Clone)", (string)Session.Get(Session.Get(manager, "currentWorld"), "name"));
            Assert.Equal("1/10", s.Text("DecoProceed"));
            Assert.False(Active(Session.Get(main, "blackOverlay")));
            Assert.True((bool)Session.Get(Session.Get(main, "btnsUI"), "interactable"));
        }
    }
}
