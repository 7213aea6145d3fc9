/*
 * Checks the host's network-facing services: time validation against a local time server process,
 * the remote config value for ad gems, the rewarded-ad flow, an ad that is not ready, and
 * analytics events. TimeServer starts the server with an offset in seconds and its address is
 * given to Session, which passes it to the host through an environment variable. BoxProfile seeds
 * a profile whose box countdown and sign-in counts show which clock the game ended up using.
 */
using System;
using System.Diagnostics;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json;
using Xunit;

namespace Game.Tests
{
    public class ServiceTests
    {
        /// <summary>
        /// The local time server (stubs/TimeServer) started beside the host, on a free port.
        /// </summary>
        sealed class TimeServer : IDisposable
        {
            readonly Process process;
            public readonly string Address;

            public TimeServer(double offsetSeconds)
            {
                // Binding to port 0 lets the OS choose a free port; the listener is stopped at
                // once so the server process can bind that port.
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                int port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
                Address = "127.0.0.1:" + port;
                // Uses the dotnet host that runs the tests when DOTNET_HOST_PATH is set, otherwise
                // the dotnet on the path.
                var start = new ProcessStartInfo(Environment.GetEnvironmentVariable("DOTNET_HOST_PATH") ?? "dotnet")
                    { RedirectStandardOutput = true };
                start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "TimeServer.dll"));
                start.ArgumentList.Add(port.ToString());
                // Invariant culture keeps '.' as the decimal separator whatever the machine's
                // locale.
                start.ArgumentList.Add(offsetSeconds.ToString(System.Globalization.CultureInfo.InvariantCulture));
                process = Process.Start(start);
                // ReadLine blocks until the server prints its first line, so the constructor
                // returns only after the server has announced the expected address.
                Assert.StartsWith("time server on " + Address, process.StandardOutput.ReadLine());
            }

            public void Dispose()
            {
                process.Kill();
                process.WaitForExit();
            }
        }

        // A profile that signed in today (device clock) holding one box whose countdown ends in an hour.
        static string BoxProfile()
        {
            // Both stamps are DateTime ticks written as JSON strings: the box ends one hour from
            // now and sign-in is set to now.
            var now = DateTime.Now;
            string data = "{\"Coin\":1000,\"DailyGetGemTimes\":2,\"worldData\":[],\"unlockedRoleData\":[],\"unlockedCups\":[],"
                + "\"unlockedPets\":[],\"propSave\":[],\"boxSave\":{\"lockedBox\":1,\"getBoxTimeStamp\":\"" + now.AddHours(1).Ticks
                + "\"},\"signInTimeStamp\":\"" + now.Ticks + "\",\"SignInGameTimes\":1,\"musicVolume\":1,\"effectVolume\":1}";
            // The profile is itself a JSON string inside PlayerPrefs, so Serialize quotes and
            // escapes it before it follows the tutorial flags.
            return Session.TutorialPassed + ",\"playerData\":" + JsonSerializer.Serialize(data);
        }

        static TimeSpan Countdown(Session session)
        {
            // The timer label is parsed as a TimeSpan, so "00:55:00" gives 3300 seconds; a label
            // that is not a time throws.
            return TimeSpan.Parse(session.Text("BoxBtn/BoxTimer"));
        }

        static object Validator(Session session)
        {
            return session.Static("TimeValidator", "Instance");
        }

        [Fact]
        public void ServerMinutesAheadShortensTheBoxCountdown()
        {
            using var server = new TimeServer(300);
            using var session = new Session(BoxProfile(), timeServer: server.Address);
            session.Run("wait 4");
            var left = Countdown(session);
            // A server 300 s ahead leaves 3600 − 300 = 3300 s on the box; the lower bound allows
            // up to a minute of run time before the label is read.
            Assert.InRange(left.TotalSeconds, 3300 - 60, 3300 + 1);
            Assert.True((bool)Session.Get(Validator(session), "IsValidated"));
            // The offset is device time minus server time, so a server 300 s ahead gives about
            // −300.
            Assert.InRange((double)Session.Get(Validator(session), "TimeOffset"), -301, -299);
            Assert.Contains("Time Offset = -", session.Log);
        }

        [Fact]
        public void ServerADayAheadCountsANewDay()
        {
            using var server = new TimeServer(86400);
            using var session = new Session(BoxProfile(), timeServer: server.Address);
            session.Run("wait 4");
            // A day ahead puts the server past the box's end, so the timer shows its open label,
            // and the saved sign-in now falls on an earlier day.
            Assert.Equal("打开", session.Text("BoxBtn/BoxTimer"));
            var profile = session.Profile();
            // The new day raises the sign-in count from 1 to 2 and resets the daily gem count from
            // 2 to 0.
            Assert.Equal(2, profile.GetProperty("SignInGameTimes").GetInt32());
            Assert.Equal(0, profile.GetProperty("DailyGetGemTimes").GetInt32());
        }

        [Fact]
        public void RightClockValidatesWithoutOffset()
        {
            using var server = new TimeServer(0);
            using var session = new Session(BoxProfile(), timeServer: server.Address);
            session.Run("wait 4");
            Assert.True((bool)Session.Get(Validator(session), "IsValidated"));
            Assert.Equal(0d, (double)Session.Get(Validator(session), "TimeOffset"));
            Assert.Contains("serverTime:", session.Log);
            Assert.InRange(Countdown(session).TotalSeconds, 3600 - 60, 3600);
        }

        [Fact]
        public void NoServerFallsBackToTheDeviceClock()
        {
            // Without a timeServer argument Session keeps its default address, where no TimeServer
            // runs, so the connection fails and the counts from BoxProfile stay as they were.
            using var session = new Session(BoxProfile());
            session.Run("wait 4");
            Assert.False((bool)Session.Get(Validator(session), "IsValidated"));
            Assert.Contains("Failed to connect to", session.Log);
            Assert.InRange(Countdown(session).TotalSeconds, 3600 - 60, 3600);
            var profile = session.Profile();
            Assert.Equal(1, profile.GetProperty("SignInGameTimes").GetInt32());
            Assert.Equal(2, profile.GetProperty("DailyGetGemTimes").GetInt32());
        }

        [Fact]
        public void RemoteConfigSetsTheGemsAnAdGives()
        {
            using var session = new Session(Session.TutorialPassed);
            File.WriteAllText(Path.Combine(session.Dir, "RemoteConfig.json"), "{\"ADGemCount\":7}");
            session.Run("wait 4");
            // the fetch that reads the setting tells the remote settings' listeners
            var updated = session.Static("SaveData", "playerData").GetType().Assembly.GetType("RemoteSettingHandler").GetEvent("OnRemoteSettingsUpdated");
            int updates = 0;
            // CreateDelegate wraps the Action's Invoke in the event's own delegate type, which
            // works only while that type takes no parameters and returns nothing.
            updated.AddEventHandler(null, Delegate.CreateDelegate(updated.EventHandlerType, (Action)(() => updates++), "Invoke"));
            session.Run("click PlayerGemUI.OnClickAdGet\nwait 2");
            Assert.Equal("观看一段广告并获取7钻石", session.Text("AdAmount"));
            Assert.NotEqual(0, updates);
            session.Run("click GetAssetPopup.OnClickAdGetAsset\nwait 2");
            Assert.Equal("7", session.Text("GemText"));
        }

        [Fact]
        public void RewardedAdCompletesThroughMediationAndCountsTheAd()
        {
            using var session = new Session(Session.TutorialPassed);
            session.Run("wait 4\nclick PlayerGemUI.OnClickAdGet\nwait 2");
            Assert.Equal("观看一段广告并获取4钻石", session.Text("AdAmount"));
            var screen = session.Run("click GetAssetPopup.OnClickAdGetAsset\nwait 2\nscreen");
            Assert.DoesNotContain("popup GetAssetPopup", screen);
            Assert.Equal("4", session.Text("GemText"));
            Assert.Contains("LorbetraSdkUtil.CreateAd show_GetAdGem", session.Log);
            Assert.Contains("LorbetraSdkUtil.CreateAd ad_getAdGem", session.Log);
            Assert.Contains("Mediation->rewardVideoPresentComplete", session.Log);
            Assert.Contains("LogEvent AD_PlayRewardVideo_Success", session.Log);
            var profile = session.Profile();
            Assert.Equal(1, profile.GetProperty("watchedAdTimes").GetInt32());
            Assert.Equal(1, profile.GetProperty("DailyGetGemTimes").GetInt32());
        }

        [Fact]
        public void NoAdReadyShowsTheTipAndGivesNothing()
        {
            // Set before the session starts and cleared in finally so later tests see ads ready
            // again; the assembly runs tests one at a time, so no other session sees the variable.
            Environment.SetEnvironmentVariable("LORBETRA_AD_READY", "0");
            try
            {
                using var session = new Session(Session.TutorialPassed);
                var screen = session.Run("wait 4\nclick PlayerGemUI.OnClickAdGet\nwait 2\nclick GetAssetPopup.OnClickAdGetAsset\nwait 0.5\nscreen");
                Assert.Contains("popup GetAssetPopup", screen);
                Assert.Contains("= 广告还没准备好", screen);
                Assert.Equal("0", session.Text("GemText"));
                Assert.Equal(0, session.Profile().GetProperty("watchedAdTimes").GetInt32());
            }
            finally
            {
                Environment.SetEnvironmentVariable("LORBETRA_AD_READY", null);
            }
        }

        [Fact]
        public void TutorialAndGameEventsReachTheAnalyticsLog()
        {
            // Only steps 1 and 2 are marked passed, so starting the game runs through later
            // tutorial steps and logs their events along with the game start.
            using var session = new Session("\"tut1\":1,\"tut2\":1");
            session.Run("wait 4\nclick MainUI.OnClickStartGame\nwait 3");
            Assert.Contains("LorbetraSdkUtil.LogEvent Tut_ClickUpgradeBtn", session.Log);
            Assert.Contains("LorbetraSdkUtil.LogEvent Tut_ClickStartGame", session.Log);
            Assert.Contains("LorbetraSdkUtil.LogEvent Event_GameStart", session.Log);
        }
    }
}
