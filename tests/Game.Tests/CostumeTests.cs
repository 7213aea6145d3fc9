/*
 * Drives the costume screen (roles, cups and pets) through scripted Session commands and checks
 * its texts, prices, red points, purchases, unlock popups and saved state. Each test builds a
 * Session from a prefs string and runs newline-separated commands such as wait, click, press and
 * tapcell. It then reads texts back by slash-separated object path. Returning puts a profile JSON,
 * serialized again as a JSON string, after the tutorial prefs. Bar carries a session from the
 * costume screen into a game to see which costume objects the bar shows.
 */
using System;
using System.Linq;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    public class CostumeTests
    {
        // A returning player's PlayerPrefs with these profile fields.
        static string Returning(string fields) => Session.TutorialPassed + ",\"playerData\":" + JsonSerializer.Serialize("{\"worldData\":[],\"unlockedRoleData\":[]," +
                "\"unlockedPets\":[],\"unlockedCups\":[],\"boxSave\":{\"lockedBox\":0,\"getBoxTimeStamp\":\"\"},\"signInTimeStamp\":\"\"," + fields + "}");

        /// <summary>
        /// For each object path ending in /RedPoint it keeps the segment just before it, so a path
        /// ending "CostumeBtn/RedPoint" gives "CostumeBtn". The order follows Objects(), and the
        /// tests compare these arrays in order.
        /// </summary>
        static string[] RedPoints(Session s) => s.Objects().Where(o => o.EndsWith("/RedPoint")).Select(o => o.Split('/')[^2]).ToArray();

        /// <summary>
        /// Keeps every path under the prefix with the prefix cut off, deeper descendants included:
        /// "BarLogic/PetPoint/Pet2(Clone)" under "BarLogic/" gives "PetPoint/Pet2(Clone)". Because
        /// each prefix ends in a slash, the parent object itself is left out.
        /// </summary>
        static string[] Shown(Session s, string under) => s.Objects().Where(o => o.StartsWith(under)).Select(o => o[under.Length..]).ToArray();

        // Closes the costume screen, starts a game and breaks a group: what the bar shows.
        static string[] Bar(Session s)
        {
            // The costume screen is closed first, and the wait of 3 gives the new game time to lay
            // out its board before it is read.
            s.Run("click Role_Cup_PetUI.OnClickClose\nwait 1\nclick MainUI.OnClickStartGame\nwait 3");
            // Takes the first cell of the biggest group of two or more on the fresh board, so the
            // tap is sure to break something and start the bar.
            var group = Player.BiggestGroup(s.Board());
            s.Run($"tapcell {group[0].c} {group[0].r}\nwait 1");
            return Shown(s, "BarLogic/");
        }

        [Fact]
        public void CostumeScreenOpensOnRolesTabsSwitchAndArrowsShowPriceOrProgress()
        {
            using var s = new Session(Session.TutorialPassed);
            // The screen command returns a text listing, and the costume panel must appear in it
            // after the costume button is clicked.
            Assert.Contains("panel Role_Cup_PetUI", s.Run("wait 3\nclick MainUI.OnClickCostume\nwait 1\nscreen"));
            Assert.Equal("小厨师", s.Text("RoleView/Name"));
            Assert.Equal("使用中", s.Text("RoleView/ChooseBtn/Info"));
            // One step right shows a price on the choose button. The next step shows a progress
            // text instead of a price.
            s.Run("press RoleView.right\nwait 1");
            Assert.Equal("500", s.Text("RoleView/ChooseBtn/Info"));
            s.Run("press RoleView.right\nwait 1");
            Assert.Equal("0/2000", s.Text("RoleView/Proceed/Text"));
            s.Run("press RoleView.left\nwait 1");
            Assert.Equal("甜心", s.Text("RoleView/Name"));

            // Switching to the cup tab must remove the role view from the listing, not just cover
            // it.
            s.Run("press Role_Cup_PetUI.btnCup\nwait 1");
            Assert.DoesNotContain("RoleView", s.Run("screen"));
            Assert.Equal("奶茶杯", s.Text("CupView/Name"));
            // This first step right passes one cup. The loop's three steps then reach the three
            // cups whose progress is counted.
            s.Run("press CupView.right\nwait 1");
            foreach (var p in new[] { "0/3", "1/2", "0/3" }) // games played, sign-in days, ads watched
            {
                s.Run("press CupView.right\nwait 1");
                Assert.Equal(p, s.Text("CupView/Proceed/Text"));
            }
            s.Run("press CupView.right\npress CupView.right\nwait 1");
            Assert.Equal("神秘杯", s.Text("CupView/Name"));

            s.Run("press Role_Cup_PetUI.btnPet\nwait 1");
            Assert.Equal("小猫", s.Text("PetView/Name"));
            Assert.Equal("200", s.Text("PetView/ChooseBtn/Info"));
        }

        [Fact]
        public void ChooseBuysAfterTheBalanceCheckAndTheChoiceIsShownAndUsedByTheBar()
        {
            // 700 coins and 20 gems: enough for the 500-coin role and a 20-gem pet, but not for
            // the 50-gem role or, after the role, the 300-coin cup.
            using var s = new Session(Returning("\"Coin\":700,\"Gem\":20"));
            s.Run("wait 3\nclick MainUI.OnClickCostume\nwait 1\npress RoleView.right\npress RoleView.chooseBtn\nwait 1");
            // 700 minus the role's 500 leaves 200. The button then offers to use the role, so
            // buying does not put it in use.
            Assert.Equal("200", s.Text("CoinText"));
            Assert.Equal("去使用", s.Text("RoleView/ChooseBtn/Info"));
            s.Run("press RoleView.chooseBtn\nwait 1");
            Assert.Equal("使用中", s.Text("RoleView/ChooseBtn/Info"));
            Assert.Equal(new[] { "Role1(Clone)" }, Shown(s, "RoleMgr/RolePoint/"));

            // Two more steps reach a gem-priced role. The tip appears, and the price still showing
            // proves nothing was bought.
            s.Run("press RoleView.right\npress RoleView.right\npress RoleView.chooseBtn");
            Assert.Equal("钻石不足", s.Text("poptips_text(Clone)/Text"));
            Assert.Equal("50", s.Text("RoleView/ChooseBtn/Info"));
            s.Run("wait 3\npress Role_Cup_PetUI.btnCup\nwait 1\npress CupView.right\npress CupView.chooseBtn");
            Assert.Equal("金币不足", s.Text("poptips_text(Clone)/Text"));
            Assert.Equal("300", s.Text("CupView/ChooseBtn/Info"));

            // The first press buys the pet and the second puts it in use. The gems drop from 20 to
            // 0.
            s.Run("wait 3\npress Role_Cup_PetUI.btnPet\nwait 1\npress PetView.right\npress PetView.chooseBtn\npress PetView.chooseBtn\nwait 1");
            Assert.Equal("使用中", s.Text("PetView/ChooseBtn/Info"));
            Assert.Equal("0", s.Text("GemText"));
            Assert.Equal(new[] { "Pet2(Clone)" }, Shown(s, "RoleMgr/PetPoint/"));

            // The bar shows the role and pet just chosen and the default cup 0, and the profile
            // keeps the pet id 2.
            var bar = Bar(s);
            Assert.Contains("Role1(Clone)", bar);
            Assert.Contains("PetPoint/Pet2(Clone)", bar);
            Assert.Contains("Cup0(Clone)", bar);
            Assert.Equal(2, s.Profile().GetProperty("RecentUsingPetId").GetInt32());
        }

        [Fact]
        public void ProgressUnlocksAtStartShowPopupsAndRedPointsUntilEachIsChosen()
        {
            // The sign-in of this new day makes 2 days; best score 2000 reaches role 2 and pet 3.
            using var s = new Session(Returning("\"SignInGameTimes\":1,\"BestScore\":2000"));
            s.Run("wait 3");
            // The unlocks reached at start each show their own popup, one after another in this
            // order, and each must be closed before the next appears.
            foreach (var name in new[] { "汽水杯", "酷哥", "小鸟" })
            {
                Assert.Contains("popup UnlockNewSkin", s.Run("screen"));
                Assert.Equal(name, s.Text("NewSkinPopup(Clone)/Name"));
                s.Run("click UnlockNewSkin.OnClickClose\nwait 1");
            }
            Assert.DoesNotContain("popup", s.Run("screen"));
            // With every popup closed, the main scene carries a red point on the costume button
            // only.
            Assert.Equal(new[] { "CostumeBtn" }, RedPoints(s));

            s.Run("click MainUI.OnClickCostume\nwait 1");
            // Opening the screen adds red points on all three tabs. The role view opens on the new
            // role, ready to be used.
            Assert.Equal(new[] { "CostumeBtn", "RoleTab", "CupTab", "PetTab" }, RedPoints(s));
            Assert.Equal("酷哥", s.Text("RoleView/Name"));
            Assert.Equal("去使用", s.Text("RoleView/ChooseBtn/Info"));
            // Choosing the role clears only the role tab's red point. The costume button keeps its
            // point while the cup and pet are still unchosen.
            s.Run("press RoleView.chooseBtn\npress Role_Cup_PetUI.btnCup\nwait 1");
            Assert.Equal(new[] { "CostumeBtn", "CupTab", "PetTab" }, RedPoints(s));
            Assert.Equal("汽水杯", s.Text("CupView/Name"));
            s.Run("press CupView.chooseBtn\npress Role_Cup_PetUI.btnPet\nwait 1");
            Assert.Equal("小鸟", s.Text("PetView/Name"));
            s.Run("press PetView.chooseBtn\nwait 1");
            Assert.Empty(RedPoints(s));
            Assert.Equal(new[] { "Role2(Clone)" }, Shown(s, "RoleMgr/RolePoint/"));
            // Once the last item is chosen, the petId pref is empty.
            Assert.Equal("", s.Prefs().GetProperty("petId").GetString());
        }

        [Fact]
        public void ItemWaitingForAnAdUnlocksAfterTheAdAndItsRedPointLastsBetweenRuns()
        {
            // Declared outside the try so the first session's directory outlives it.
            string dir;
            // Set only for the first session and cleared in finally, so a failing assert does not
            // leave it set for the second session or other tests.
            Environment.SetEnvironmentVariable("LORBETRA_AD_READY", "0");
            try
            {
                // Three games played unlock cup 2, which then waits for an ad.
                using var first = new Session(Returning("\"GameTimes\":3"));
                first.Run("wait 3");
                Assert.Equal("咖啡杯", first.Text("NewSkinPopup(Clone)/Name"));
                first.Run("click UnlockNewSkin.OnClickClose\nwait 1\nclick MainUI.OnClickCostume\nwait 1\npress Role_Cup_PetUI.btnCup\nwait 1\npress CupView.chooseBtn");
                Assert.Equal("广告还没准备好", first.Text("poptips_text(Clone)/Text"));
                // Choosing while the ad is unavailable leaves cup 2 waiting, and the cupId pref
                // holds it.
                Assert.Equal("2", first.Prefs().GetProperty("cupId").GetString());
                dir = first.Dir;
            }
            finally
            {
                Environment.SetEnvironmentVariable("LORBETRA_AD_READY", null);
            }

            // Opened on the same directory with no prefs, so it reads what the first session
            // saved.
            using var s = new Session(dir: dir);
            s.Run("wait 3");
            Assert.DoesNotContain("popup", s.Run("screen"));
            Assert.Equal(new[] { "CostumeBtn" }, RedPoints(s));
            s.Run("click MainUI.OnClickCostume\nwait 1\npress Role_Cup_PetUI.btnCup\nwait 1");
            Assert.Equal("咖啡杯", s.Text("CupView/Name"));
            // While the cup waits for its ad, the choose button has no Info text at all.
            Assert.DoesNotContain("CupView/ChooseBtn/Info", s.Run("screen"));
            // Now that the variable is unset, one press gets through the ad and unlocks the cup. A
            // second press puts it in use.
            s.Run("press CupView.chooseBtn\nwait 1");
            Assert.Equal("去使用", s.Text("CupView/ChooseBtn/Info"));
            s.Run("press CupView.chooseBtn\nwait 1");
            Assert.Contains("Cup2(Clone)", Bar(s));
        }

        [Fact]
        public void GoalsReachedByAGameShowTheirUnlockPopupsInTheMainSceneWithARedPoint()
        {
            using var s = new Session(Returning("\"GameTimes\":4"));
            // Seed 30 fixes the boards. The unlock popup shown at start is closed before the game
            // begins.
            s.Run("seed 30\nwait 3\nclick UnlockNewSkin.OnClickClose\nwait 1\nclick MainUI.OnClickStartGame\nwait 3");
            // the greedy player passes day 1, misses day 2 at 2495 and lets the revive time out
            do
            {
                Player.PlayDay(s);
                Player.CloseToolOffers(s);
            } while (s.Popup() == null);
            Assert.Equal("2495", s.Text("GameOverPopup(Clone)/BestScore"));
            s.Run("click PopUpGameOver.OnClickClose\nwait 3");
            Assert.Contains("scene MainScene", s.Run("screen"));
            // best score 2000 and 1000, five games played
            foreach (var name in new[] { "酷哥", "小鸟", "小兔" })
            {
                Assert.Equal("UnlockNewSkin", s.Popup());
                Assert.Equal(name, s.Text("NewSkinPopup(Clone)/Name"));
                s.Run("click UnlockNewSkin.OnClickClose\nwait 1");
            }
            Assert.Equal(new[] { "CostumeBtn" }, RedPoints(s));
            s.Run("click MainUI.OnClickCostume\nwait 1\npress Role_Cup_PetUI.btnPet\nwait 1");
            Assert.Equal("小鸟", s.Text("PetView/Name"));
            // The petId pref lists both new pets, matching the two ids saved in unlockedPets.
            Assert.Equal("3,5", s.Prefs().GetProperty("petId").GetString());
            Assert.Equal(new[] { 3, 5 }, s.Profile().GetProperty("unlockedPets").EnumerateArray().Select(p => p.GetProperty("Id").GetInt32()));
        }
    }
}
