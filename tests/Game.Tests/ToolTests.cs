/*
 * Exercises the colour brush, hammer and shuffle tools, their free uses and gem price, ad rewards
 * and the ad-for-tool popup. Each test opens its own session through InGame and drives it with Run
 * scripts of clicks, cell taps, waits and keys. It then checks the board through Player, labels
 * through Text, the saved profile as JSON, and live objects reached from static instances via Get
 * and Call, which the helpers at the top chain together.
 */
using System;
using System.Collections;
using System.Linq;
using Xunit;
using static Game.Tests.Session;

namespace Game.Tests
{
    public class ToolTests
    {
        static Session Game() => InGame(7);

        static char Cell(Session s, int c, int r) => Player.At(s.Board(), c, r);

        static object Go(object component) => Get(component, "gameObject");

        static bool Active(object go) => (bool)Get(go, "activeSelf");

        static float X(object component) => (float)Get(Get(Get(component, "transform"), "position"), "x");

        static bool HammerUp(Session s) => Active(Go(Call(Get(s.Static("Hammer", "Instance"), "transform"), "GetChild", 0)));

        /// <summary>
        /// Null entries are skipped by the null-conditional; if no panel has that type name, First
        /// throws and the test fails.
        /// </summary>
        static object Panel(Session s, string type) => ((IEnumerable)Get(s.Static("UIController", "Instance"), "panels"))
            .Cast<object>().First(p => p?.GetType().Name == type);

        static int Prof(Session s, string field) => s.Profile().GetProperty(field).GetInt32();

        /// <summary>
        /// Tool numbers start at 1 and index propSave from 0, in the order changeColor, hammer,
        /// shuffle that the ad test uses.
        /// </summary>
        static int Uses(Session s, int tool) => s.Profile().GetProperty("propSave")[tool - 1].GetProperty("remnantTimes").GetInt32();

        [Fact]
        public void ChangeColourFollowsTapsAndRecoloursWhenTheBrushEnds()
        {
            using var s = Game();
            var g = Player.BiggestGroup(s.Board());
            s.Run($"tapcell {g[0].c} {g[0].r}\nwait 2");
            // Clearing the biggest group first leaves an empty cell, and its column is used later
            // to tap an empty cell at row 9.
            int empty = s.Board()[0].IndexOf('.');
            var brush = s.Static("Brush", "Instance");
            Assert.False(Active(Go(brush)));
            Assert.Contains("panel ChangeColorUI", s.Run("click GameUI.OnClickChangeColor\nwait 0.5\nscreen"));
            Assert.True(Active(Go(brush)));
            s.Run("tapcell 2 0");
            float x2 = X(brush);
            s.Run($"tapcell 7 0\ntapcell {empty} 9");
            // Going from column 2 to column 7 is five columns at 0.6 each, so the brush shifts 3;
            // the tap on the empty cell must leave it on column 7.
            Assert.Equal(3f, X(brush) - x2, 2);
            char old = Cell(s, 7, 0);
            var blocks = ((IEnumerable)Get(Panel(s, "ChangeColorUI"), "colorBlock")).Cast<object>().ToArray();
            for (int i = 0; i < 5; i++) Assert.Equal("RGYBP"[i] != old, Active(blocks[i]));
            // Taking the next colour round the list always differs from the old one, e.g. P at
            // index 4 gives (4 + 1) % 5 = 0, which is R.
            int pick = ("RGYBP".IndexOf(old) + 1) % 5;
            // a stray tap while the brush paints
            s.Run($"click ChangeColorUI.OnClickColor {pick}\ntapcell 2 0\nwait 0.2");
            // Still the old colour 0.2 seconds after choosing, because the recolour waits for the
            // brush to finish; the stray tap must not move it off column 7.
            Assert.Equal(old, Cell(s, 7, 0));
            Assert.DoesNotContain("panel ChangeColorUI", s.Run("wait 0.5\nscreen"));
            Assert.Equal("RGYBP"[pick], Cell(s, 7, 0));
            Assert.False(Active(Go(brush)));
            Assert.Equal("10", s.Text("ChangeColorBtn/Times"));
        }

        [Fact]
        public void HammerMovesOnATapAndBreaksOnTheSecondWhenTheStrikeLands()
        {
            using var s = Game();
            Assert.False(HammerUp(s));
            s.Run("click GameUI.OnClickHammer\nwait 0.5\ntapcell 3 0");
            Assert.True(HammerUp(s));
            var hammer = s.Static("Hammer", "Instance");
            float x3 = X(hammer);
            var before = s.Board();
            s.Run("tapcell 4 0");
            // One column to the right moves the hammer 0.6, the same step per column as the brush,
            // and the board stays unchanged.
            Assert.Equal(0.6f, X(hammer) - x3, 2);
            Assert.Equal(before, s.Board());
            s.Run("tapcell 4 0\ntapcell 4 0\nwait 0.2");
            // Repeated taps start the strike, but 0.2 seconds later nothing has broken; the board
            // changes only once the strike lands.
            Assert.Equal(before, s.Board());
            s.Run("wait 1");
            Assert.False(HammerUp(s));
            // Blocks fall toward row 0: breaking (4,0) pulls (4,1) down into it and leaves the top
            // cell (4,9) empty.
            Assert.Equal('.', Cell(s, 4, 9));
            Assert.Equal(Player.At(before, 4, 1), Cell(s, 4, 0));
            Assert.Equal("10", s.Text("HammerBtn/Times"));
            Assert.Equal(0, Prof(s, "Gem"));
        }

        [Fact]
        public void ShuffleSwapsBlocksAndFreesTheToolWhenAllHaveLanded()
        {
            using var s = Game();
            var before = s.Board();
            s.Run("click GameUI.OnClickShuffle\nwait 0.2\nclick GameUI.OnClickHammer");
            // 0.2 seconds after a shuffle the blocks are still moving, so the hammer does not
            // rise.
            Assert.False(HammerUp(s));
            var after = s.Board();
            Assert.NotEqual(before, after);
            Assert.Equal(before.SelectMany(r => r).OrderBy(c => c), after.SelectMany(r => r).OrderBy(c => c));
            s.Run("wait 0.5\nclick GameUI.OnClickHammer");
            Assert.True(HammerUp(s));
        }

        [Fact]
        public void TheActiveToolCancelsAndToolsWaitWhileTheBoardMoves()
        {
            using var s = Game();
            s.Run("click GameUI.OnClickHammer\nclick GameUI.OnClickHammer");
            Assert.False(HammerUp(s));
            // Choosing the hammer while the colour tool is chosen replaces it, so the panel is
            // gone and the hammer is up.
            Assert.DoesNotContain("panel ChangeColorUI", s.Run("click GameUI.OnClickChangeColor\nwait 0.5\nclick GameUI.OnClickHammer\nwait 0.5\nscreen"));
            Assert.True(HammerUp(s));
            Assert.DoesNotContain("panel ChangeColorUI", s.Run("click GameUI.OnClickChangeColor\nwait 0.5\nclick GameUI.OnClickChangeColor\nwait 0.5\nscreen"));
            Assert.False(HammerUp(s));
            Assert.Equal("1", s.Text("HammerBtn/Times"));
            var g = Player.BiggestGroup(s.Board());
            s.Run($"tapcell {g[0].c} {g[0].r}\nwait 0.1\nclick GameUI.OnClickHammer");
            Assert.False(HammerUp(s));
        }

        [Fact]
        public void UsesCostGemsAfterFreeOnesAndAdsGiveGemsUpToTheDailyLimit()
        {
            using var s = Game();
            var gemIcon = Go(Get(Panel(s, "GameUI"), "shuffleGem"));
            Assert.False(Active(gemIcon));
            s.Run("click GameUI.OnClickShuffle\nwait 1");
            Assert.Equal("10", s.Text("ShuffleBtn/Times"));
            Assert.True(Active(gemIcon));
            // With the free use spent, a shuffle the player cannot pay for opens the reward popup,
            // which shows three ads left today.
            Assert.Contains("popup GetAssetPopup", s.Run("click GameUI.OnClickShuffle\nwait 0.5\nscreen"));
            Assert.Equal("今日广告次数3/3", s.Text("RemnantTimes"));
            s.Run("click GetAssetPopup.OnClickAdGetAsset\nwait 0.5");
            // One ad from the popup plus two through the gem button make three, after which the
            // gem label reads 12.
            for (int i = 0; i < 2; i++) s.Run("click PlayerGemUI.OnClickAdGet\nwait 0.5\nclick GetAssetPopup.OnClickAdGetAsset\nwait 0.5");
            Assert.Equal("12", s.Text("GemText"));
            s.Run("click GameUI.OnClickShuffle\nwait 1");
            Assert.Equal(2, Prof(s, "Gem"));
            Assert.Contains("钻石不足", s.Run("click GameUI.OnClickShuffle\nwait 0.1\nscreen"));
            s.Run("click PlayerGemUI.OnClickAdGet\nwait 0.5");
            // A fourth ad is refused at the daily limit: the counter reads 0/3, gems stay at 2 and
            // the profile records 3 rewards today.
            Assert.Equal("今日广告次数0/3", s.Text("RemnantTimes"));
            Assert.Contains("今日广告次数已达上限！", s.Run("click GetAssetPopup.OnClickAdGetAsset\nwait 0.1\nscreen"));
            Assert.Equal(2, Prof(s, "Gem"));
            Assert.Equal(3, Prof(s, "DailyGetGemTimes"));
        }

        [Fact]
        public void AdForToolPopupComesEveryIntervalAndGivesTheToolItShows()
        {
            using var s = Game();
            s.Run("click GameUI.OnClickPause\nwait 29");
            // Thirty-one seconds into a pause only the pause popup shows; the ad-for-tool popup
            // appears once play continues.
            Assert.Contains("popup PausePopup", s.Run("wait 2\nscreen"));
            Assert.Contains("popup AdForToolPopup", s.Run("click PausePopup.OnClickContinue\nwait 0.5\nscreen"));
            var popup = Get(s.Static("PopupWindowUI", "instance"), "CurrentVisiblePopUp");
            string shown = (string)Get(Get(Get(popup, "icon"), "sprite"), "name");
            // The icon's sprite name decides the tool, e.g. a name ending in hammer gives index 1,
            // so tool 2 and the HammerBtn label.
            int tool = Array.FindIndex(new[] { "changeColor", "hammer", "shuffle" }, shown.EndsWith) + 1;
            string label = new[] { "ChangeColor", "Hammer", "Shuffle" }[tool - 1] + "Btn/Times";
            Assert.Equal("1", s.Text(label));
            Assert.DoesNotContain("popup", s.Run("click AdForToolPopup.OnClickAdGetTool\nwait 0.5\nscreen"));
            Assert.Equal("2", s.Text(label));
            Assert.Equal(2, Uses(s, tool));
        }

        static void CloseAll(Session s)
        {
            for (string p; (p = s.Popup()) != null;)
                s.Run($"click {p}.OnClickClose\nwait 4");
        }

        [Fact]
        public void ToolsWaitInBonusTimeAndWorkOnTheNextDayAndGame()
        {
            using var s = Game();
            s.Run("click GameUI.OnClickHammer\nwait 0.5\ntapcell 0 0\ntapcell 0 0\nwait 1");
            for (var g = Player.BiggestGroup(s.Board()); g != null; g = Player.BiggestGroup(s.Board()))
                s.Run($"tapcell {g[0].c} {g[0].r}\nwait 0.5");
            Assert.DoesNotContain("panel ChangeColorUI", s.Run("wait 0.5\nclick GameUI.OnClickChangeColor\nwait 0.5\nscreen"));
            string screen;
            // Polls every half second while the first-day label is on screen, and no popup may
            // show until the day changes; the ad-for-tool popup then opens on the next day.
            for (screen = s.Run("screen"); screen.Contains("第 1 关"); screen = s.Run("wait 0.5\nscreen"))
                Assert.DoesNotContain("popup", screen);
            Assert.Contains("popup AdForToolPopup", screen);
            CloseAll(s);
            Assert.Contains("panel ChangeColorUI", s.Run("click GameUI.OnClickChangeColor\nwait 0.5\nscreen"));
            s.Run("key Space\nwait 2");
            CloseAll(s);
            // After Space and the popup sweep, a new game is started from MainUI; the colour tool
            // opens there and a second click puts it away.
            s.Run("click MainUI.OnClickStartGame\nwait 3");
            Assert.Contains("panel ChangeColorUI", s.Run("click GameUI.OnClickChangeColor\nwait 0.5\nscreen"));
            Assert.DoesNotContain("panel ChangeColorUI", s.Run("click GameUI.OnClickChangeColor\nwait 0.5\nscreen"));
        }
    }
}
