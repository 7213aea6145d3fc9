/*
 * Plays games from a fixed seed and checks scoring, falling blocks, cup sales, daily targets, the
 * revive, the settlement and the gem cell. Each test compares what the game shows and saves with
 * what the Player helpers work out from the board. Start opens a session straight into a game.
 * Profile builds a returning player's data with single quotes swapped for double ones before it is
 * serialized as a JSON string. Runtime state is read by member name through Session.Get, Call and
 * Static.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    public class DayTests
    {
        /// <summary>
        /// Profile's result starts with a comma, so it joins the tutorial prefs directly.
        /// </summary>
        static Session Start(int seed, string profile = "") => Session.InGame(seed, Session.TutorialPassed + profile);

        // role 2 (+10% of the game's coins) in use, decoration levels 2 + 1 (+3%)
        static string Profile(int boxes, string fields = "") => ",\"playerData\":" + JsonSerializer.Serialize(("{" + fields + "'RecentUsingCostumeId':2," +
            "'worldData':[{'Id':0,'decorations':[{'Id':1,'Level':2},{'Id':2,'Level':1}]}],'unlockedRoleData':[],'unlockedCups':[]," +
            "'unlockedPets':[],'propSave':[],'signInTimeStamp':'','Coin':1000,'boxSave':{'lockedBox':" + boxes + ",'getBoxTimeStamp':''}}").Replace('\'', '"'));

        static int Score(Session s) => int.Parse(s.Text("CurrentScore"));

        static int Saved(Session s, string name) => s.Profile().GetProperty(name).GetInt32();

        static int Count(object list) => ((ICollection)list).Count;

        // objects handed out by the pools whose name starts so
        static int Active(Session s, string pool) => ((IDictionary)Session.Get(s.Static("ObjectPoolMgr", "Instance"), "poolDic")).Values
            .Cast<object>().Where(p => $"{p}".StartsWith(pool)).Sum(p => Count(Session.Get(p, "activatedObjects")));

        static object Bar(Session s, string member) => Session.Get(s.Static("BarLogic", "Instance"), member);

        static string Heard(object source) => (string)Session.Get(Session.Get(source, "lastPlayed"), "name");

        /// <summary>
        /// Player.At reads board[9 - r], so row 0 is the bottom line of the board; cells off the
        /// board read '.'.
        /// </summary>
        static char At(string[] board, (int c, int r) p) => Player.At(board, p.c, p.r);

        /// <summary>
        /// All 100 cells, column i % 10 and row i / 10: i = 23 gives (3, 2).
        /// </summary>
        static readonly (int c, int r)[] Cells = Enumerable.Range(0, 100).Select(i => (i % 10, i / 10)).ToArray();

        static (int c, int r)[] Beside((int c, int r) p) => new[] { (p.c + 1, p.r), (p.c - 1, p.r), (p.c, p.r + 1), (p.c, p.r - 1) };

        /// <summary>
        /// Returns the group's size so callers can price the cups it makes.
        /// </summary>
        static int Tap(Session s, string wait = "wait 2")
        {
            var g = Player.BiggestGroup(s.Board());
            Player.Tap(s, g[0], wait);
            return g.Count;
        }

        // a group of n makes n cups of its level, sold for 1, 2, 3 or 5 (from 2, 5, 8 and 12 blocks)
        static int Cups(int n) => n * (n < 5 ? 1 : n < 8 ? 2 : n < 12 ? 3 : 5);

        /// <summary>
        /// True when one group is left. The loops stop there, so the day-ending tap, which brings
        /// the bonus and a new board, is handled on its own.
        /// </summary>
        static bool LastTap(string[] board) => Player.BiggestGroup(Player.Without(board, Player.BiggestGroup(board))) == null;

        [Fact]
        public void GroupsBreakForFiveNSquaredWithPraiseBySizeThenBlocksFallAndColumnsShiftLeft()
        {
            using var s = Start(10);
            var board = s.Board();
            // A block whose four neighbours all differ from it. The tap on it must leave the board
            // unchanged.
            var lone = Cells.First(p => Beside(p).All(q => At(board, q) != At(board, p)));
            s.Run($"tapcell {lone.c} {lone.r}\nwait 1");
            Assert.Equal(board, s.Board());
            var effect = Session.Get(s.Static("AudioPlayer", "instance"), "effect");
            int shifts = 0;
            for (; !LastTap(board); board = s.Board())
            {
                var group = Player.BiggestGroup(board);
                var expected = Player.Without(board, group);
                int n = group.Count, score = Score(s), level = n < 5 ? 0 : n < 8 ? 1 : n < 12 ? 2 : 3;
                // No wait, so the praise sound and score pops are read while they play.
                Tap(s, "wait 0");
                // the praise sound by break level (GameConfig: 5, 8 and 12 blocks)
                Assert.Equal(level == 0 ? null : $"Audio/ShowText{level}Audio", Heard(effect).Contains("ShowText") ? Heard(effect) : null);
                // each block's score pops up: 5, 15, 25, ...
                s.Run("wait 0.5");
                // Score pops are 10k + 5 for k below n, at most five shown: n = 3 gives 5, 15, 25,
                // which add up to 45 = 5 * 3 * 3.
                Assert.Equal(Enumerable.Range(0, Math.Min(n, 5)).Select(k => (10 * k + 5).ToString()), s.Shown("/poptips_score("));
                Assert.NotEqual(0, Active(s, "BreakEffect"));
                // The bottom row gets shorter once blanks are trimmed only when a whole column
                // empties, so this counts the taps that shift columns left.
                if (expected[9].Trim('.').Length < board[9].Trim('.').Length) shifts++;
                s.Run("wait 2.5");
                // Each group adds 5 * n * n: a group of 6 adds 180.
                Assert.Equal(score + 5 * n * n, Score(s));
                Assert.Equal(expected, s.Board());
            }
            Assert.True(shifts > 0);
            // After 10 s every break effect has gone back to its pool.
            s.Run("wait 10");
            Assert.Equal(0, Active(s, "BreakEffect"));
        }

        [Fact]
        public void EachGroupQueuesCupsThatAreSoldForCoinsAndSpaceEndsTheGame()
        {
            using var s = Start(3);
            Assert.Equal(5, Tap(s, "wait 0.3"));
            // five cups of level 2 (price 2): one in the making, four queued; the role plays level 2
            Assert.Equal(4, Count(Bar(s, "works")));
            Assert.Equal("Audio/Action_2Audio", Heard(Bar(s, "RoleAudio")));
            // The coin pop for a level-2 cup is "+2", and after 4 s more all five cups are sold: 5
            // * 2 = 10 added to 1000.
            s.Run("wait 3.5");
            Assert.Contains("+2", s.Shown("/poptips_coin("));
            s.Run("wait 4");
            Assert.Equal("1010", s.Text("CoinText"));
            Assert.Equal(1010, Saved(s, "Coin"));
            Assert.Equal(0, Count(Bar(s, "Cups")) + Count(Bar(s, "Coins")));
            Assert.Equal(0, Active(s, "CoinPool"));
            // Space ends the game at once, and the game is counted in GameTimes.
            s.Run("key Space");
            Assert.Equal("PopUpGameOver", s.Popup());
            Assert.Equal(1, Saved(s, "GameTimes"));
        }

        [Fact]
        public void ClearedBoardGivesTheBonusAndTheNextDayWithTheNextTarget()
        {
            using var s = Start(12);
            for (var board = s.Board(); !LastTap(board); board = s.Board()) Tap(s);
            // Not waiting lets the sampling below catch the bonus from its first value.
            Tap(s, "wait 0");
            var shown = new List<string>();
            for (int i = 0; i < 40; i++, s.Run("wait 0.1"))
                shown.AddRange(s.Shown("/Bonus/").Where(b => b != shown.LastOrDefault()));
            s.Run("wait 8");
            // 7 blocks left: each costs 20 + 40k, 2000 - 20 * 7 * 7 in all, added to the taps' 1675
            Assert.Equal(new[] { "2000", "1980", "1920", "1820", "1680", "1500", "1280", "1020" }, shown);
            Assert.Equal(1675 + 1020, Score(s));
            Assert.Equal("目标:2500", s.Text("TargetScore"));
            Assert.Equal("第 2 关", s.Text("Day"));
            Assert.DoesNotContain('.', string.Concat(s.Board()));
            // Targets for days 1 to 8, worked out by the game's own method.
            Assert.Equal(new[] { 1000, 2500, 4500, 7000, 9000, 11500, 13530, 15590 },
                Enumerable.Range(1, 8).Select(day => (int)Session.Call(s.Static("GameLogic", "Instance"), "CalculateTargetScore", day)));
        }

        // the day ends when no group is left; the greedy player misses day 1 of seed 19 (945 of 1000)
        // with cups still queued and one in the making; gives the price of the cups made
        static int MissedDay(Session s)
        {
            int made = 0;
            while (Player.BiggestGroup(s.Board()) != null) made += Cups(Tap(s));
            s.Run("wait 4");
            Player.CloseToolOffers(s);
            return made;
        }

        [Fact]
        public void BelowTargetTheReviveRestartsTheDayOnANewBoardOnceAGame()
        {
            using var s = Start(19);
            MissedDay(s);
            Assert.Equal("PopUpContinueGame", s.Popup());
            // Continuing restarts day 1 with score 0 on a full board.
            s.Run("click PopUpContinueGame.OnClickContinueGame\nwait 1");
            Assert.Null(s.Popup());
            Assert.Equal(0, Score(s));
            Assert.Equal("第 1 关", s.Text("Day"));
            Assert.DoesNotContain('.', string.Concat(s.Board()));
            // played on until a day is missed again: then the game is over at once
            for (int day = 0; day < 8 && s.Popup() != "PopUpGameOver"; day++)
            {
                MissedDay(s);
                Assert.NotEqual("PopUpContinueGame", s.Popup());
            }
            Assert.Equal("PopUpGameOver", s.Popup());
        }

        [Theory]
        [InlineData("wait 5", 0)]
        [InlineData("click PopUpContinueGame.OnClickDontContinue", 5000)]
        public void DecliningOrTheTimeoutEndsTheGameWithTheSettlement(string decline, int best)
        {
            using var s = Start(19, Profile(0, $"'BestScore':{best},'GameTimes':2,"));
            // every cup made is sold by the day's end
            int coins = MissedDay(s), skin = (coins + 9) / 10, deco = (coins * 3 + 99) / 100;
            Assert.Equal("PopUpContinueGame", s.Popup());
            // The day's sales are saved before the settlement, which then adds both bonuses on
            // top.
            Assert.Equal(1000 + coins, Saved(s, "Coin"));
            s.Run(decline + "\nwait 0.5");
            // The new best is the larger of the saved best and this game's 945, so it is 945 when
            // the saved best is 0 and 5000 when it is 5000.
            best = Math.Max(best, 945);
            // The popup lists score, best, coins, role bonus and decoration bonus, in that order.
            Assert.Equal(new[] { "945", $"{best}", $"{coins}", $"+{skin}", $"+{deco}" }, s.Shown("/GameOverPopup("));
            Assert.Equal(1000 + coins + skin + deco, Saved(s, "Coin"));
            Assert.Equal(best, Saved(s, "BestScore"));
            Assert.Equal(3, Saved(s, "GameTimes"));
            s.Run("click PopUpGameOver.OnClickClose\nwait 2");
            Assert.Contains("scene MainScene", s.Run("screen"));
        }

        [Fact]
        public void WithFourBoxesHeldDayTwoHasAGemThatAGroupBesideItWins()
        {
            using var s = Start(2, Profile(4));
            // No 'C' or '$' cell on day one.
            Assert.DoesNotMatch("[C$]", string.Concat(s.Board()));
            Player.PlayDay(s);
            var board = s.Board();
            var cell = Cells.Single(p => At(board, p) == '$');
            // A neighbour of the gem that has a same-coloured neighbour of its own, so tapping it
            // breaks a group beside the gem.
            var tap = Beside(cell).First(p => Beside(p).Any(q => "RGYBP".Contains(At(board, q)) && At(board, q) == At(board, p)));
            Player.Tap(s, tap, "wait 2.3");
            Assert.DoesNotContain('$', string.Concat(s.Board()));
            // Winning the gem leaves lockedBox at 4 and shows one gem.
            Assert.Equal(4, s.Profile().GetProperty("boxSave").GetProperty("lockedBox").GetInt32());
            Assert.Equal("1", s.Text("GemText"));
        }
    }
}
