/*
 * xUnit tests that start a Session from a scripted save, drive it with text commands such as wait,
 * click, key, tapcell and screen, and check the box flow through label texts, object paths, the
 * log and the saved profile read as JSON. Each test owns its Session through using. Holding writes
 * a returning player's save with a box count, a countdown stamp and optional owned costumes; the
 * last test plays a seeded day instead. Commands run in the order given, and each wait lets
 * scenes, popups and animations settle before the next check reads the screen.
 */
using System;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    // Boxes held in MainScene: the countdown, the ad speed-up, the opening and its rewards.
    public class BoxTests
    {
        // A returning player holding boxes; stamp: the countdown's end ("" = none running).
        static string Holding(int boxes, string stamp = "", string owned = "") => Session.TutorialPassed + ",\"playerData\":" + JsonSerializer.Serialize((
            "{'worldData':[],'propSave':[],'signInTimeStamp':'','Coin':1000,'unlockedRoleData':[],'unlockedCups':[],'unlockedPets':[]," + owned +
            "'boxSave':{'lockedBox':" + boxes + ",'getBoxTimeStamp':'" + stamp + "'}}").Replace('\'', '"'));

        /// <summary>
        /// A countdown end five seconds in the past, as DateTime ticks, so the held box is already
        /// due when MainScene starts.
        /// </summary>
        static string Due => DateTime.Now.AddSeconds(-5).Ticks.ToString();

        // A countdown label shows about this many seconds left.
        static void Left(double seconds, Session s, string label) => Assert.InRange(TimeSpan.Parse(s.Text(label)).TotalSeconds, seconds - 60, seconds);

        /// <summary>
        /// Matches on the end of each object path from Objects, so the name counts if it appears
        /// under that parent path anywhere in the hierarchy.
        /// </summary>
        static bool Shows(Session s, string pathEnd) => s.Objects().Any(o => o.EndsWith(pathEnd));

        // The reward entries of BoxRwdPopup as "name +amount", in order.
        static string[] Entries(Session s)
        {
            // Keeps only the screen dump's lines under a Reward(Clone) object and takes the text
            // after " = ", dropping a Windows line end.
            var lines = s.Run("screen").Split('\n').Where(l => l.Contains("/Reward(Clone)/")).Select(l => l.Split(" = ")[1].TrimEnd('\r')).ToArray();
            // Each reward gives two lines, amount first and name second, and they are joined as
            // name then amount, so ["+120", "X"] becomes "X +120"; an odd last line is dropped by
            // the integer halving.
            return Enumerable.Range(0, lines.Length / 2).Select(i => lines[2 * i + 1] + " " + lines[2 * i]).ToArray();
        }

        /// <summary>
        /// The number after the plus sign, so "X +120" gives 120; an entry without a plus throws.
        /// </summary>
        static int Amount(string entry) => int.Parse(entry.Split('+')[1]);

        static int Boxes(JsonElement profile) => profile.GetProperty("boxSave").GetProperty("lockedBox").GetInt32();

        /// <summary>
        /// The field of the first entry with the given Id in the named profile list; a missing
        /// entry gives 0, the default int from FirstOrDefault.
        /// </summary>
        static int Of(JsonElement profile, string list, int id, string field = "state") => profile.GetProperty(list).EnumerateArray()
            .Where(e => e.GetProperty("Id").GetInt32() == id).Select(e => e.GetProperty(field).GetInt32()).FirstOrDefault();

        // The box-only cup 5, pet 4 and role 4 unlocked.
        static bool BoxCostumesOwned(JsonElement p) => Of(p, "unlockedCups", 5) == 2 && Of(p, "unlockedPets", 4) == 2 && Of(p, "unlockedRoleData", 4) == 2;

        [Fact]
        public void HeldBoxStartsItsCountdownOnMainSceneAndTheBoxesPopupShowsIt()
        {
            // Three held boxes and no stamp: once MainScene loads, a two-hour countdown is
            // running, so nothing is ready and the red point stays hidden.
            using var s = new Session(Holding(3));
            s.Run("wait 4");
            // Left parses the label with TimeSpan.Parse and allows up to a minute below the
            // target: "01:59:57" is 7197 seconds, inside 7140 to 7200.
            Left(7200, s, "BoxBtn/BoxTimer");
            Assert.False(Shows(s, "BoxBtn/RedPoint"));

            s.Run("click MainUI.OnClickBox\nwait 1");
            Assert.Equal("BoxesPopup", s.Popup());
            Left(7200, s, "Count/CountTime");
            Assert.Equal("加速打开", s.Text("BoxPopup(Clone)/BtnText"));
            Assert.True(Shows(s, "BoxPopup(Clone)/AdIcon"));
            // one box counts down, the other two wait in their slots
            Assert.True(Shows(s, "BoxPopup(Clone)/Box1"));
            Assert.False(Shows(s, "BoxPopup(Clone)/Box2"));
        }

        [Fact]
        public void SpeedUpWithNoBoxOnlyRefreshesAndWithNoAdShowsTheTip()
        {
            // Zero boxes with a stamp that is not ticks: clicking open has nothing to speed up, so
            // the plain open text shows, no ad icon appears and no speed-up ad is created.
            using (var empty = new Session(Holding(0, "END")))
            {
                empty.Run("wait 4\nclick MainUI.OnClickBox\nwait 1\nclick BoxesPopup.OnClickOpen\nwait 1");
                Assert.Equal("打开", empty.Text("BoxPopup(Clone)/BtnText"));
                Assert.False(Shows(empty, "BoxPopup(Clone)/AdIcon"));
                Assert.DoesNotContain("CreateAd ad_speedUpBox", empty.Log);
            }
            // The variable is process-wide, so the finally block clears it again; set to 0, it
            // makes the session act as if no ad is ready.
            Environment.SetEnvironmentVariable("LORBETRA_AD_READY", "0");
            try
            {
                using var s = new Session(Holding(1));
                s.Run("wait 4\nclick MainUI.OnClickBox\nwait 1\nclick BoxesPopup.OnClickOpen\nwait 0.5");
                // The tip appears, the countdown keeps its full two hours and no watched ad is
                // counted.
                Assert.Contains("= 广告还没准备好", s.Run("screen"));
                Left(7200, s, "BoxBtn/BoxTimer");
                Assert.Equal(0, s.Profile().GetProperty("watchedAdTimes").GetInt32());
            }
            finally
            {
                Environment.SetEnvironmentVariable("LORBETRA_AD_READY", null);
            }
        }

        [Fact]
        public void OpeningADueBoxListsItsRewardsQueuesTheUnlocksAndStartsTheNextCountdown()
        {
            // Two boxes with a due countdown: the main button and the popup both offer opening,
            // and the red point shows.
            using var s = new Session(Holding(2, Due));
            s.Run("wait 4");
            Assert.Equal("打开", s.Text("BoxBtn/BoxTimer"));
            Assert.True(Shows(s, "BoxBtn/RedPoint"));
            s.Run("click MainUI.OnClickBox\nwait 1");
            Assert.Equal("打开", s.Text("BoxPopup(Clone)/BtnText"));

            s.Run("click BoxesPopup.OnClickOpen\nwait 0.5");
            Assert.Equal("BoxRwdPopup", s.Popup());
            // The close button stays hidden while the opening animation plays.
            Assert.False(Shows(s, "BoxRwdPopup(Clone)/CloseBtn"));
            // the opening animation's end lists coin, gem and prop; the costumes wait as popups
            s.Run("wait 1.5");
            var entries = Entries(s);
            Assert.Equal(3, entries.Length);
            // The first two entries share one name; their amounts go to Coin and Gem in that
            // order.
            Assert.All(entries.Take(2), e => Assert.StartsWith("宝藏 +", e));
            Assert.True(Shows(s, "BoxRwdPopup(Clone)/CloseBtn"));

            var profile = s.Profile();
            Assert.Equal(1000 + Amount(entries[0]), profile.GetProperty("Coin").GetInt32());
            Assert.Equal(Amount(entries[1]), profile.GetProperty("Gem").GetInt32());
            // The prop's Id is its name's place in the list plus one, and the saved count is one
            // above the amount: the second name with +2 means Id 2 and remnantTimes 3.
            int prop = Array.IndexOf(new[] { "换色刷", "锤子", "洗牌" }, entries[2].Split(' ')[0]) + 1;
            Assert.Equal(1 + Amount(entries[2]), Of(profile, "propSave", prop, "remnantTimes"));
            Assert.True(BoxCostumesOwned(profile));
            // one box spent; the next one's countdown starts at once
            Assert.Equal(1, Boxes(profile));
            Left(7200, s, "BoxBtn/BoxTimer");

            // The first close goes to BoxRwdPopup and each later one to UnlockNewSkin, which must
            // name the three costumes in this order.
            var closing = "BoxRwdPopup";
            foreach (var skin in new[] { "神秘杯", "小熊", "宝箱侠" })
            {
                s.Run($"click {closing}.OnClickClose\nwait 1");
                closing = "UnlockNewSkin";
                Assert.Equal("UnlockNewSkin", s.Popup());
                Assert.Equal(skin, s.Text("NewSkinPopup(Clone)/Name"));
            }
            s.Run("click UnlockNewSkin.OnClickClose\nwait 1");
            Assert.Null(s.Popup());
        }

        [Fact]
        public void WithEveryBoxCostumeOwnedABoxGivesOnlyCoinsGemsAndProps()
        {
            // The owned lists are spliced in right before boxSave, so the string ends with a
            // comma; with all three box costumes held, no UnlockNewSkin popup follows.
            using var s = new Session(Holding(1, Due, "'unlockedCups':[{'Id':5,'state':2}],'unlockedPets':[{'Id':4,'state':2}],'unlockedRoleData':[{'Id':4,'state':2}],"));
            s.Run("wait 4\nclick MainUI.OnClickBox\nwait 1\nclick BoxesPopup.OnClickOpen\nwait 2");
            Assert.Equal(3, Entries(s).Length);
            s.Run("click BoxRwdPopup.OnClickClose\nwait 1");
            Assert.Null(s.Popup());
            Assert.Equal(0, Boxes(s.Profile()));
            // The only box is spent, so no countdown label is left.
            Assert.DoesNotContain(s.Texts().Keys, k => k.EndsWith("BoxTimer"));
        }

        // Seed 2: a chest beside a group on day 2; its box opens in MainScene after two speed-ups.
        [Fact]
        public void BoxWonInADayOpensFromMainSceneAfterTwoSpeedUps()
        {
            // Seed 2 fixes the board; Single throws unless it holds exactly one chest.
            using var s = Session.InGame(2);
            Player.PlayDay(s);
            var board = s.Board();
            (int c, int r)[] Around((int c, int r) p) => new[] { (p.c + 1, p.r), (p.c - 1, p.r), (p.c, p.r + 1), (p.c, p.r - 1) };
            // Cells 0 to 99 map to column i % 10 and row i / 10, so 23 is column 3, row 2.
            var chest = Enumerable.Range(0, 100).Select(i => (c: i % 10, r: i / 10)).Single(p => Player.At(board, p.c, p.r) == 'C');
            // Picks the first of the chest's four neighbours that holds a colour letter from RGYBP
            // and has a same-coloured neighbour of its own, a group of at least two; First throws
            // when none fits.
            var tap = Around(chest).First(n => "RGYBP".Contains(Player.At(board, n.c, n.r))
                && Around(n).Any(m => Player.At(board, m.c, m.r) == Player.At(board, n.c, n.r)));
            Player.CloseToolOffers(s);
            s.Run($"tapcell {tap.c} {tap.r}\nwait 3");
            Assert.Equal(1, Boxes(s.Profile()));

            s.Run("key Space\nwait 1");
            Player.CloseToolOffers(s);
            Assert.Equal("PopUpGameOver", s.Popup());
            s.Run("click PopUpGameOver.OnClickClose\nwait 4");
            while (s.Popup() == "UnlockNewSkin") s.Run("click UnlockNewSkin.OnClickClose\nwait 1");
            // Coins read after the day are the base for the reward check below.
            int coins = int.Parse(s.Text("CoinText"));
            Left(7200, s, "BoxBtn/BoxTimer");

            s.Run("click MainUI.OnClickBox\nwait 1\nclick BoxesPopup.OnClickOpen\nwait 1");
            // Each speed-up takes an hour off: one leaves about 3600 seconds, and the second makes
            // the box ready with two watched ads counted.
            Left(3600, s, "Count/CountTime");
            s.Run("click BoxesPopup.OnClickOpen\nwait 1");
            Assert.Equal("打开", s.Text("BoxBtn/BoxTimer"));
            Assert.Equal(2, s.Profile().GetProperty("watchedAdTimes").GetInt32());

            s.Run("click BoxesPopup.OnClickOpen\nwait 2");
            var entries = Entries(s);
            var profile = s.Profile();
            Assert.Equal(0, Boxes(profile));
            // The reward coins add to the count read before opening.
            Assert.Equal(coins + Amount(entries[0]), profile.GetProperty("Coin").GetInt32());
            Assert.Equal(Amount(entries[1]), profile.GetProperty("Gem").GetInt32());
            Assert.True(BoxCostumesOwned(profile));
        }
    }
}
