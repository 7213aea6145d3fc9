/*
 * Checks how an unfinished day is kept in the gameData entry of PlayerPrefs and brought back:
 * leaving through the pause popup, losing focus mid-day, and picking a new game from the continue
 * query. Each test starts on a seeded board and taps its biggest group, then reads the saved JSON
 * through Session.Prefs, which writes the prefs file before reading it.
 */
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    public class SaveTests
    {
        /// <summary>
        /// An empty gameData string means no day is saved and gives null; callers use .Value where
        /// a save must exist, so a missing save throws there.
        /// </summary>
        static JsonElement? GameData(Session s)
        {
            var text = s.Prefs().GetProperty("gameData").GetString();
            return text == "" ? null : JsonDocument.Parse(text).RootElement;
        }

        // Starts a game and breaks the biggest group of the first board.
        static Session MidDay(int seed = 7)
        {
            // The seed goes to the host before the game starts, so each run gets the same board
            // and BiggestGroup picks the same cells.
            var s = Session.InGame(seed);
            var group = Player.BiggestGroup(s.Board());
            // tapcell takes the column, then the row; the wait lets the tap take effect before
            // callers read the board.
            s.Run($"tapcell {group[0].c} {group[0].r}\nwait 2");
            return s;
        }

        [Fact]
        public void PauseContinuesOrSavesTheDayAndContinueResumesItAfterARestart()
        {
            string dir, score;
            string[] board;
            using (var s = Session.InGame(7))
            {
                Player.PlayDay(s);
                Assert.Equal("第 2 关", s.Text("Day"));
                Player.Tap(s, Player.BiggestGroup(s.Board())[0], "wait 2");
                board = s.Board();
                score = s.Text("CurrentScore");
                // the pause popup catches a tap on the board; once it is closed the tap breaks the group
                var cell = Player.BiggestGroup(board)[0];
                var tap = $"tapcell {cell.c} {cell.r}\nwait 2";
                Assert.Contains("popup PausePopup", s.Run("click GameUI.OnClickPause\nwait 1\nscreen"));
                s.Run(tap);
                Assert.Equal(board, s.Board());
                Assert.Equal(score, s.Text("CurrentScore"));
                Assert.DoesNotContain("popup ", s.Run("click PausePopup.OnClickContinue\nwait 1\nscreen"));
                s.Run(tap);
                // The left argument is evaluated before the assignment, so the pre-tap board is
                // compared with the new one, and board then holds the new board for the save
                // checks below.
                Assert.NotEqual(board, board = s.Board());
                score = s.Text("CurrentScore");
                Assert.Contains("popup PausePopup", s.Run("click GameUI.OnClickPause\nwait 1\nscreen"));
                int coin = (int)Session.Call(s.Static("GameLogic", "Instance"), "GameCoin");
                // Losing focus while the screen fades out must not overwrite the save with the cleared board.
                Assert.Contains("scene MainScene", s.Run("click PausePopup.OnClickBack2Main\nfocus false\nfocus true\nwait 3\nscreen"));
                var save = GameData(s).Value;
                Assert.Equal(2, save.GetProperty("day").GetInt32());
                Assert.Equal(score, save.GetProperty("score").GetInt32().ToString());
                Assert.Equal(coin, save.GetProperty("coin").GetInt32());
                Assert.True(coin > 0);
                // Every board character other than '.' and '\r' counts as one saved block; rows
                // "RG." and "B.." would give 3.
                Assert.Equal(string.Concat(board).Count(ch => ch != '.' && ch != '\r'), save.GetProperty("blockSave").GetArrayLength());
                dir = s.Dir;
            }
            // Reusing the directory keeps PlayerPrefs.json, so this session starts the way a
            // restart would, with day 2 saved.
            using var again = new Session(dir: dir);
            Assert.Contains("popup QueryPopup", again.Run("wait 3\nclick MainUI.OnClickStartGame\nwait 1\nscreen"));
            Assert.Contains("scene GameScene", again.Run("click QueryPopup.OnClickContinue\nwait 3\nscreen"));
            Assert.Equal(board, again.Board());
            Assert.Equal(score, again.Text("CurrentScore"));
            Assert.Equal("第 2 关", again.Text("Day"));
            Assert.Equal("目标:2500", again.Text("TargetScore"));
        }

        [Fact]
        public void FocusLossSavesMidDayButNotOnceTheGameIsOver()
        {
            using var s = MidDay();
            var board = s.Board();
            s.Run("focus false\nfocus true");
            var save = GameData(s).Value;
            Assert.Equal(1, save.GetProperty("day").GetInt32());
            Assert.Equal(s.Text("CurrentScore"), save.GetProperty("score").GetInt32().ToString());
            Assert.Equal(string.Concat(board).Count(ch => ch != '.' && ch != '\r'), save.GetProperty("blockSave").GetArrayLength());

            // Space brings up the game-over popup; focus loss after that must leave gameData
            // empty, and starting again goes straight to day 1 without the query.
            Assert.Contains("popup PopUpGameOver", s.Run("key Space\nwait 1\nscreen"));
            s.Run("focus false\nfocus true");
            Assert.Null(GameData(s));
            Assert.Contains("scene MainScene", s.Run("click PopUpGameOver.OnClickClose\nwait 3\nscreen"));
            var screen = s.Run("click MainUI.OnClickStartGame\nwait 3\nscreen");
            Assert.DoesNotContain("popup QueryPopup", screen);
            Assert.Contains("scene GameScene", screen);
            Assert.Equal("第 1 关", s.Text("Day"));
            Assert.Equal("0", s.Text("CurrentScore"));
        }

        [Fact]
        public void NewGameFromTheQueryDropsTheSaveAndStartsDayOne()
        {
            using var s = MidDay();
            s.Run("click GameUI.OnClickPause\nwait 1\nclick PausePopup.OnClickBack2Main\nwait 3");
            // Leaving through the pause popup kept a save, which is why the start button asks
            // before starting.
            Assert.NotNull(GameData(s));
            Assert.Contains("popup QueryPopup", s.Run("click MainUI.OnClickStartGame\nwait 1\nscreen"));
            Assert.Contains("scene GameScene", s.Run("click QueryPopup.OnClickNewGame\nwait 3\nscreen"));
            Assert.Null(GameData(s));
            Assert.Equal("第 1 关", s.Text("Day"));
            Assert.Equal("0", s.Text("CurrentScore"));
            Assert.Equal("目标:1000", s.Text("TargetScore"));
            // Board splits on '\n' only, so any '\r' is trimmed; ten block letters and no '.' in
            // every row shows a freshly filled board, not the saved one.
            Assert.All(s.Board(), row => Assert.Matches("^[RGYBP]{10}$", row.TrimEnd('\r')));
        }
    }
}
