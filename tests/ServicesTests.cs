/*
 * Boots the game against World.Server and checks the work that leaves the process: Facebook app
 * events and their copies posted to a team-chat webhook, game-server requests with their cover and
 * error popup, the on-disk queue for packets sent offline, map-tool level data, unfinished store
 * purchases, local notifications and reconnect. Each test boots World on the save folder and runs
 * frames with World.Wait. Where an answer comes from another thread, it polls real time through
 * Until. The constructor and Dispose reset the billing store and notifications so that nothing
 * carries over between tests.
 */
using System;
using System.Diagnostics;
using System.Threading;
using Assets.SimpleAndroidNotifications;
using DorteRia;
using Facebook.Unity;
using Newtonsoft.Json.Linq;
using UnityEngine;
using UnityEngine.Purchasing;

namespace DorteRiaTests
{
    // The jobs that reach outside services, each through the game's own classes against the stand-ins in stubs/.
    public class ServicesTests : EngineTest
    {
        public ServicesTests()
        {
            EngineHost.output = s => { lock (output) output.Add(s); };     // failed posts log from a worker
            // Both are reset through static calls, so each test starts with no held purchase and
            // no scheduled notification.
            BillingStore.Reset();
            NotificationManager.CancelAll();
        }

        public override void Dispose()
        {
            base.Dispose();
            // Reset again after the base teardown, so purchases added here do not reach the next
            // test.
            BillingStore.Reset();
        }

        /// <summary>
        /// Lines copies the output under the same lock the writer uses, because worker threads may
        /// still be adding to it.
        /// </summary>
        string[] Lines() { lock (output) return output.ToArray(); }

        // Runs frames until the condition holds, giving the stand-in servers real time to answer (at most 5 s).
        static bool Until(Func<bool> condition)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed > TimeSpan.FromSeconds(5)) return false;
                World.Wait(Device.FRAME);
                Thread.Sleep(2);
            }
            return true;
        }

        static bool Active(string name) => World.Find(name) != null;

        void ToLobby()
        {
            // After giving the name Ann, 8 s of game time let the lobby load.
            World.Boot(save);
            World.Wait(3f);
            GiveName("Ann");
            World.Wait(8f);
        }

        // ---------------------------------------------------------------- analytics

        [Fact]
        public void AppEventsGoToFacebookAndThePostsToTheTeamChat()
        {
            World.Boot(save);
            World.Wait(3f);
            GiveName("Ann");
            World.Wait(3f);
            // An event may be logged more than once, so the first check uses Distinct, which keeps
            // first occurrences in order, while names keeps every entry for counting posts.
            string[] names = FB.loggedEvents.Select(e => e.name).ToArray();
            Assert.Equal(new[] { "INITIAL_LOADING_TIME", "PR_USER_NAME_ASKED", "PR_USER_NAME_INPUTTED", "FIRST_SESSION_TIME" }, names.Distinct());
            Assert.Contains(Lines(), l => l.StartsWith("[FB] LogAppEvent PR_USER_NAME_INPUTTED 1 {UID=") && l.EndsWith(", NAME=Ann}"));

            // Each event is also posted to the webhook from another thread, so the test waits for
            // at least as many posts as events; sorting both sides ignores the order in which they
            // arrive.
            Assert.True(Until(() => World.Server.JandiPosts.Count >= names.Length));
            JObject[] posts = World.Server.JandiPosts.Select(JObject.Parse).ToArray();
            Assert.Equal(names.OrderBy(n => n), posts.Take(names.Length).Select(p => ((string)p["body"]).Split(' ')[0]).OrderBy(n => n));
            JObject post = posts.Single(p => ((string)p["body"]).StartsWith("PR_USER_NAME_INPUTTED"));
            // A post's body is the event name, a colon and the value, and the event's parameters
            // travel as connectInfo entries of title and description.
            Assert.Equal("PR_USER_NAME_INPUTTED : 1", (string)post["body"]);
            Assert.Equal("Ann", (string)post["connectInfo"].Single(i => (string)i["title"] == "NAME")["description"]);
        }

        [Fact]
        public void AFailedTeamChatPostDoesNotStopTheGame()
        {
            World.Boot(save);
            AppEventBase.JANDI_WEBHOOK_URL = "http://127.0.0.1:" + DorteRiaServers.StandInServer.FreePort() + "/jandi";   // nobody there
            World.Wait(3f);
            Thread.Sleep(300);          // the refused posts come back
            GiveName("Ann");
            World.Wait(8f);
            Assert.True(Active("playBtn"));
            Assert.Contains("PR_USER_NAME_INPUTTED", FB.loggedEvents.Select(e => e.name));
            // Refused posts must not surface as exceptions or keep the lobby from loading, and the
            // server's list stays empty because nothing reached it.
            Assert.DoesNotContain(Lines(), l => l.StartsWith("[exception]"));
            Assert.Empty(World.Server.JandiPosts);
        }

        // ---------------------------------------------------------------- the game server

        [Fact]
        public void ARequestShowsTheCoverWhileItWaitsThenCallsBack()
        {
            World.Boot(save);
            World.Wait(3f);
            // HoldApi keeps the server from answering until ReleaseApi, so the cover can be seen
            // while the request waits; it must be gone once the callback has run.
            World.Server.HoldApi();
            bool ok = false, failed = false;
            NetworkManager.Instance.WaitSample(() => ok = true, () => failed = true);
            Assert.True(Active("goBlackBg") && !Active("goIcon"));
            World.Wait(0.6f);
            Assert.True(Active("goIcon") && !ok);          // the spinner after half a second

            World.Server.ReleaseApi();
            Assert.True(Until(() => ok));
            Assert.False(failed || Active("CanvasCoverManager"));
            Dictionary<string, string> packet = World.Server.GamePackets.Single();
            Assert.Equal("gameInfo", packet["cmd"]);
            // The param is the request body as JSON, with uid and um_idx both sent as strings.
            Assert.Equal("{\"uid\":\"1000000000000001\",\"um_idx\":\"96\"}", packet["param"]);

            NetworkManager.Instance.WaitCheckVersion();
            Assert.True(Until(() => World.Server.GamePackets.Count == 2));
            Assert.Equal("test_device", World.Server.GamePackets[1]["device"]);
            Assert.False(World.Server.GamePackets[1].ContainsKey("cmd"));     // the reused request sends only its own fields
        }

        [Fact]
        public void AFailedRequestShowsTheNetworkErrorPopupAndCallsNeither()
        {
            World.Boot(save);
            World.Wait(3f);
            // With the server stopped the request fails: a common popup shows the error text, the
            // cover goes away and neither callback runs.
            World.Server.Stop();
            bool called = false;
            NetworkManager.Instance.WaitSample(() => called = true, () => called = true);
            Assert.True(Until(() => Active("PopupCommon(Clone)")));
            Assert.Equal("Error\nCannot connect to the network.", World.TextOf("descText"));
            Assert.False(called || Active("goBlackBg"));
        }

        // ---------------------------------------------------------------- the offline queue

        [Fact]
        public void APacketSentOfflineWaitsOnDiskAndGoesWhenTheServerIsBack()
        {
            World.Boot(save);
            World.Wait(1f);
            World.Server.Stop();
            // Six seconds without the server let the reachability check report Offline before the
            // packet is sent.
            World.Wait(6f);
            Assert.Equal(InternetReachabilityVerifier.Status.Offline, IRVManager.Instance.currentNetStatus);

            NetworkManager.Instance.SendSample();
            // Sent while offline, the packet is written as ReqSample.dat somewhere under the save
            // folder, and Single proves there is exactly one such file.
            string file = Directory.GetFiles(save, "ReqSample.dat", SearchOption.AllDirectories).Single();
            // A file that does not parse is placed beside it; the resend must cope without an
            // exception line and without sending it.
            File.WriteAllText(Path.Combine(Path.GetDirectoryName(file), "Broken.dat"), "not a packet");
            World.Server.Start();
            World.Wait(6f);
            Assert.Equal(InternetReachabilityVerifier.Status.NetVerified, IRVManager.Instance.currentNetStatus);
            // Once the net is verified again, the queued file is sent and deleted, and exactly one
            // gameInfo packet arrives.
            Assert.True(Until(() => !File.Exists(file)));
            Assert.Equal("gameInfo", World.Server.GamePackets.Single()["cmd"]);
            Assert.DoesNotContain(Lines(), l => l.StartsWith("[exception]"));
            var inUse = (List<BestHTTP.HTTPRequest>)typeof(NetworkManager).GetField("_listUseRequest", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(NetworkManager.Instance);
            Assert.Empty(inUse);        // the sent request is back in the pool
        }

        // ---------------------------------------------------------------- level data from the map tool

        [Fact]
        public void TheMapToolServesALevelAndAnErrorStopsTheNetwork()
        {
            World.Boot(save);
            ResPacketLevelData level = null;
            // The request for level 3 asks the map tool with target 1 and start and end both 3,
            // and the single game returned carries the board data of 3.json in the server's level
            // folder.
            NetRequestLevelData.Request(3, res => level = res);
            Assert.True(Until(() => level != null));
            PacketGameInfo file = JsonUtility.FromJson<PacketGameInfo>(File.ReadAllText(Path.Combine(World.Server.LevelFolder, "3.json")));
            Assert.Equal(3, level.game.Single().gid);
            Assert.Equal(file.board_data, level.game[0].board_data);
            Assert.Equal("{\"cmd\":\"load\",\"param\":{\"target\":\"1\",\"start\":3,\"end\":3}}", World.Server.MapToolRequests.Single());

            bool called = false;
            NetRequestLevelData.Request(99, res => called = true);     // no such level: result "false", error 404
            // The failure shows a popup carrying the error code and never calls the callback.
            Assert.True(Until(() => Active("PopupCommon(Clone)")));
            Assert.Equal("Network Error, error code : 404", World.TextOf("descText"));
            Assert.False(called);
        }

        // ---------------------------------------------------------------- purchases

        // A purchase the market still held (flag shop_errMarket) and that the test paid for.
        [Fact]
        public void AnUnfinishedPaidPurchaseIsConsumedAndReportedToTheServer()
        {
            ToLobby();
            BillingStore.AddPurchase("product_2", true);
            PlayerPrefsManager.SetInt(PlayerPrefsManager.PURCHASE_ERROR_MARKET, Table_shopRow.PRODUCT_2);
            bool done = false;
            Singleton<SequenceNotice>.Instance.Reset();
            // The completion action is set after Reset and before the start, so done turns true
            // only once every step of this run has finished.
            Singleton<SequenceNotice>.Instance.SetOnComplete(() => done = true);
            Singleton<SequenceNotice>.Instance.ShowBySequence();

            // Completion must leave the receipt consumed, one packet naming the shop id, both
            // flags at -999, and no cover or popup open.
            Assert.True(Until(() => done));
            Assert.Empty(BillingStore.GetPendingReceipts());
            Dictionary<string, string> packet = World.Server.GamePackets.Single();
            Assert.Equal(Table_shopRow.PRODUCT_2.ToString(), packet["shop_id"]);
            Assert.Equal(-999, PlayerPrefsManager.GetInt(PlayerPrefsManager.PURCHASE_ERROR_MARKET));
            Assert.Equal(-999, PlayerPrefsManager.GetInt(PlayerPrefsManager.PURCHASE_ERROR_SERVER));
            Assert.False(Active("CanvasCoverManager") || Active("PopupCommon(Clone)"));
        }

        // The store answers "unpaid". A server flag alone sends the kept receipt, which the server refuses: the flag
        // stays for the next launch and the market is not asked. The market flag asks the market, whose purchase is
        // unpaid: a popup, nothing consumed, and the flag stays.
        [Fact]
        public void AnUnpaidPurchaseIsNeitherConsumedNorCleared()
        {
            ToLobby();
            BillingStore.AddPurchase("product_1", false);
            PlayerPrefsManager.SetInt(PlayerPrefsManager.PURCHASE_ERROR_SERVER, Table_shopRow.PRODUCT_3);
            SequenceNotice notice = Singleton<SequenceNotice>.Instance;
            bool done = false;
            notice.Reset();
            notice.SetOnComplete(() => done = true);
            notice.ShowBySequence();
            Assert.True(Until(() => done));
            Assert.Equal("purchase", World.Server.GamePackets.Single()["cmd"]);
            Assert.Equal(Table_shopRow.PRODUCT_3, PlayerPrefsManager.GetInt(PlayerPrefsManager.PURCHASE_ERROR_SERVER));
            Assert.False(Active("PopupCommon(Clone)"));

            PlayerPrefsManager.SetInt(PlayerPrefsManager.PURCHASE_ERROR_MARKET, Table_shopRow.PRODUCT_1);
            done = false;
            notice.Reset();
            notice.SetOnComplete(() => done = true);
            notice.ShowBySequence();
            // The popup is already up before any frame runs, and the sequence waits on its button;
            // tapping it finishes the run with the receipt still pending.
            Assert.Equal("An unfinished purchase has been completed.", World.TextOf("descText"));
            Assert.Single(BillingStore.GetPendingReceipts());
            World.Tap("buttonSmallOne");
            Assert.True(Until(() => done));
            Assert.Equal(Table_shopRow.PRODUCT_1, PlayerPrefsManager.GetInt(PlayerPrefsManager.PURCHASE_ERROR_MARKET));
        }

        // ---------------------------------------------------------------- local notifications

        [Fact]
        public void NotificationsAreScheduledAndCancelledButCancelAllKnowsOnlyItsIds()
        {
            LocalPushManager push = Singleton<LocalPushManager>.Instance;
            push.SendLocalPushNotification("Lives", "Your lives are full", LocalPushManager.SAMPLE1, 600);
            push.SendLocalPushNotification("Trailer", "Come back", LocalPushManager.SAMPLE2, 60);
            push.SendLocalPushNotification("Other", "Not in the list", 7, 30);
            ScheduledNotification lives = NotificationManager.Scheduled[LocalPushManager.SAMPLE1];
            // Each notification is kept under its id, with the delay given in seconds, so 600
            // means ten minutes.
            Assert.Equal(("Lives", "Your lives are full", TimeSpan.FromSeconds(600)), (lives.title, lives.message, lives.delay));
            Assert.Equal(new Color(1f, 0.3f, 0.15f), lives.smallIconColor);

            push.CancelLocalPushNotification(LocalPushManager.SAMPLE2);
            // Cancelling SAMPLE2 leaves keys 1 and 7, so SAMPLE1 is id 1.
            Assert.Equal(new[] { 1, 7 }, NotificationManager.Scheduled.Keys.OrderBy(k => k));
            push.CancelAllLocalPushNotification();
            // CancelAll cancels only the ids LocalPushManager lists, so id 7, sent directly, stays
            // scheduled.
            Assert.Equal(new[] { 7 }, NotificationManager.Scheduled.Keys);
        }

        // ---------------------------------------------------------------- reconnect

        [Fact]
        public void ReconnectTearsDownAndComesBackThroughTheLoaderToTheLobby()
        {
            ToLobby();
            // Only lines written after this point are checked, so anything logged while booting
            // does not count.
            int before = Lines().Length;
            // Execute answers with a line naming the command and the method it ran.
            Assert.Equal("reconnect: Container.Reconnect", World.Execute("reconnect"));
            Assert.True(World.WaitUntil(() => Active("Reconnect"), 1f));
            Assert.True(World.WaitUntil(() => Active("tfProgress"), 1f));        // the loading bar
            // The reload is finished when the name reads Ann again and the Loader is gone, within
            // 10 s of game time.
            Assert.True(World.WaitUntil(() => World.TextOf("nameTxt") == "Ann" && !Active("Loader"), 10f));
            Assert.True(Active("Lobby") && Active("playBtn"));
            Assert.DoesNotContain(Lines().Skip(before), l => l.StartsWith("[exception]") || l.StartsWith("[error]"));
        }

        [Fact]
        public void ReconnectWhileTheCurtainOpensComesBackToTheLobby()
        {
            World.Boot(save, false);
            World.Wait(3f);
            GiveName("Ann");
            // The chapter title appears after the name is given, so the reconnect below interrupts
            // the opening while it is still running.
            Assert.True(World.WaitUntil(() => World.TextOf("chapterTitle/title") == "A New Home", 10f));
            World.Wait(1.2f);       // the title fades out and the curtain opens
            DataManager.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(1).FinishScript(true);
            World.Execute("reconnect");     // the start dialogue counts as seen: the loader goes straight to the lobby
            Assert.True(World.WaitUntil(() => Active("playBtn") && !Active("Loader"), 10f));
            // Two more seconds show that nothing left from the interrupted opening takes the lobby
            // away.
            World.Wait(2f);
            Assert.True(Active("Lobby") && Active("playBtn"));
            Assert.DoesNotContain(Lines(), l => l.StartsWith("[exception]"));
        }
    }
}
