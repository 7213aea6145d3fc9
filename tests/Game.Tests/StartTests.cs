/*
 * Checks first start and game start: a new profile reaches the main scene with default counters
 * and one sign-in, reopening its saved directory keeps that count at one, and starting a game
 * shows a 10 by 10 board of colours only.
 */
using Xunit;

namespace Game.Tests
{
    public class StartTests
    {
        [Fact]
        public void NewProfileReachesMainSceneAndSignsInOncePerDay()
        {
            // The first session is disposed before the second opens on the same directory, so the
            // second reads what the first saved.
            string dir;
            using (var first = new Session())
            {
                var screen = first.Run("wait 4\nscreen");
                Assert.Contains("scene MainScene", screen);
                Assert.Contains("panel MainUI", screen);
                Assert.Equal("1000", first.Text("CoinText"));
                Assert.Equal("0", first.Text("GemText"));
                Assert.Equal("0", first.Text("BestScoreText"));
                Assert.Equal("0/10", first.Text("DecoProceed"));
                Assert.Equal(1, first.Profile().GetProperty("SignInGameTimes").GetInt32());
                dir = first.Dir;
            }
            using var second = new Session(dir: dir);
            second.Run("wait 4");
            Assert.Equal("1000", second.Text("CoinText"));
            Assert.Equal(1, second.Profile().GetProperty("SignInGameTimes").GetInt32());
        }

        [Fact]
        public void StartGameShowsTheFirstDayAndAFullBoard()
        {
            using var session = new Session(Session.TutorialPassed);
            var screen = session.Run("wait 3\nclick MainUI.OnClickStartGame\nwait 3\nscreen");
            Assert.Contains("scene GameScene", screen);
            Assert.Contains("panel GameUI", screen);
            var board = session.Board();
            Assert.Equal(10, board.Length);
            // Every cell must be one of five colour letters, so no cell starts empty.
            Assert.All(board, row => Assert.Matches("^[RGYBP]{10}$", row.TrimEnd('\r')));
        }
    }
}
