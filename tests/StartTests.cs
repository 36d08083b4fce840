/*
 * These tests drive the game through World the way a player would: they boot on a save folder,
 * poll with WaitUntil for named objects and texts, tap, type and press keys, then check what the
 * screen shows. Each test starts from a fresh boot on save, and the second-start test shuts down
 * and boots again on the same folder. GiveName and TapDialogue walk the name panel and the
 * dialogue, and are shared by most tests. Only the bundle test skips the boot; it loads files
 * straight from disk.
 */
using DorteRia;
using UnityEngine;
using Xunit.Abstractions;

namespace DorteRiaTests
{
    // The start as a player meets it: the loading bar, the prologue's name, the curtain and the episode title
    // into the lobby's first dialogue, a second start on the same save folder, the back key, the command loop.
    public class StartTests : EngineTest
    {
        /// <summary>
        /// Engine log lines are sent to xunit's output, so each test's log appears with its result.
        /// </summary>
        public StartTests(ITestOutputHelper o) { EngineHost.output = o.WriteLine; }

        public override void Dispose()
        {
            // The base cleanup runs first; afterwards only the two extra folders from the command
            // loop test are left to delete.
            base.Dispose();
            // An IOException while deleting is swallowed so that leftover files never fail an
            // otherwise passing test.
            foreach (string d in new[] { save + "a", save + "b" })
                try { if (Directory.Exists(d)) Directory.Delete(d, true); } catch (IOException) { }
        }

        // A new player up to the question of the name; returns every text the loading bar showed.
        List<string> BootToPrologue()
        {
            var shown = new List<string>();
            World.Boot(save, false);
            Assert.True(World.WaitUntil(() =>
            {
                string p = World.TextOf("tfProgress");
                // A text is added only when it differs from the last one kept, so polling an
                // unchanged bar adds nothing: "12%", "12%", "40%" is recorded as 12%, 40%.
                if (p != null && (shown.Count == 0 || shown[shown.Count - 1] != p)) shown.Add(p);
                // The poll ends as soon as the name field exists; if the limit of 15 runs out,
                // World.Screen() becomes the failure message.
                return World.Find("nameInput") != null;
            }, 15), World.Screen());
            return shown;
        }

        // The name, then the start dialogue line by line into the lobby.
        void NameAndDialogue(string name)
        {
            GiveName(name);
            // The dialogue is tapped only after boardBtn exists, since that button marks the
            // dialogue as open.
            Assert.True(World.WaitUntil(() => World.Find("boardBtn") != null, 15));
            TapDialogue();
        }

        [Fact]
        public void FirstStartFillsTheBarTo99AndAsksTheName()
        {
            List<string> shown = BootToPrologue();

            int last = -1;
            foreach (string p in shown)
            {
                // Each text like "40%" loses its sign and is parsed, and it must never drop below
                // the value before it.
                int v = int.Parse(p.TrimEnd('%'));
                Assert.True(v >= last, string.Join(" ", shown));
                last = v;
            }
            // The first reading is checked to be under 35, so the bar is seen filling rather than
            // appearing full.
            Assert.True(int.Parse(shown[0].TrimEnd('%')) < 35);
            Assert.Equal("99%", shown[shown.Count - 1]);     // a new member is held at 99%
            Assert.Equal("", World.TextOf("nameInput"));
            Assert.NotNull(World.Find("Prologue/confirmBtn"));
        }

        [Fact]
        public void NameLeadsThroughCurtainAndTitleToTheStartDialogue()
        {
            BootToPrologue();
            // The name is given with spaces around it; nameTxt later shows "Alice", so the spaces
            // are trimmed.
            GiveName(" Alice ");

            Assert.True(World.WaitUntil(() => World.Find("loading_curtain") != null, 3));
            Assert.True(World.WaitUntil(() => World.TextOf("chapterTitle/title") == "A New Home", 10));
            Assert.Equal("Chapter 1", World.TextOf("chapterTitle/chapter"));
            Assert.True(World.WaitUntil(() => World.Find("boardBtn") != null, 15));
            Assert.Null(World.Find("Prologue"));
            Assert.Null(World.Find("loading_curtain"));
            Assert.Equal("Alice", World.TextOf("nameTxt"));
            Assert.StartsWith("So this is the old trailer", World.TextOf("scriptTxt"));
        }

        [Fact]
        public void EmptyNameKeepsTheDefaultName()
        {
            BootToPrologue();
            // A name of only spaces leaves the default in place, yet still marks the name as set.
            GiveName("   ");
            Assert.True(World.WaitUntil(() => World.Find("boardBtn") != null, 15));
            Assert.Equal("Jennifer", World.TextOf("nameTxt"));
            Assert.True(DataManager.Instance.GetUserData().basicUserData.hasSetName);   // not asked again
        }

        [Fact]
        public void SecondStartGoesStraightToTheLobbyWithSavedNameAndCoins()
        {
            BootToPrologue();
            NameAndDialogue("Alice");
            // The coins are set to 250 before shutdown, so the second boot has to read them back
            // from the save.
            DataManager.Instance.GetUserData().basicUserData.UpdateForDebugger(250);   // as if levels were cleared
            // Shutdown comes before the second Boot, so that boot starts again from the saved
            // folder.
            World.Shutdown();

            World.Boot(save, false);
            bool prologue = false, curtain = false;
            Assert.True(World.WaitUntil(() =>
            {
                // The flags are or-ed on every poll, so even a prologue or curtain that appears
                // only briefly is caught.
                prologue |= World.Find("Prologue") != null;
                curtain |= World.Find("loading_curtain") != null;
                return World.TextOf("coinTxt") == "250";
            }, 15));
            Assert.False(prologue);
            Assert.False(curtain);
            // Without boardBtn no dialogue is open: the second start plays no start dialogue.
            Assert.Null(World.Find("boardBtn"));

            // the name shows in the dialogues: buying the sofa plays its line
            World.Tap("icon_01/selectBtn");
            World.Tap("icon_01/infoBtn");
            World.Wait(1);
            // Confirming the purchase opens the sofa's dialogue, and the coins drop from 250 to
            // 160, a cost of 90.
            World.Tap("uiSelectBoard/confirmBtn");
            Assert.True(World.WaitUntil(() => World.Find("boardBtn") != null, 10));
            Assert.Equal("Alice", World.TextOf("nameTxt"));
            Assert.Equal("160", World.TextOf("coinTxt"));
        }

        [Fact]
        public void EscapeClosesOnlyThePopupOnTopThatAllowsIt()
        {
            BootToPrologue();
            NameAndDialogue("Alice");
            World.Tap("playBtn");
            World.Wait(1);
            // A common popup is stacked on the gameplay popup that playBtn opened.
            PopupManager.Instance.Show<PopupCommon>().Set("network error");
            World.Wait(0.5f);

            // Each escape closes only the top popup: first the common one, then the gameplay one.
            World.Key("escape");
            World.Wait(1);
            Assert.Null(World.Find("PopupCommon"));
            Assert.NotNull(World.Find("PopupGamePlay"));
            World.Key("escape");
            World.Wait(1);
            Assert.Null(World.Find("PopupGamePlay"));

            // The fail popup ignores escape and stays open after the key.
            PopupManager.Instance.Show<PopupGameFail>();   // leaves only through its buttons
            World.Wait(0.5f);
            World.Key("escape");
            World.Wait(1);
            Assert.NotNull(World.Find("PopupGameFail"));
        }

        // A bundle read with the one it depends on releases that one too when its asset is let go.
        [Fact]
        public void ABundleLoadedWithItsDependencyReleasesBoth()
        {
            foreach (string b in new[] { "room", "shared" })
            {
                Directory.CreateDirectory(Path.Combine(save, b));
                // Each bundle folder holds one text file named after the bundle, with the bundle's
                // name as its content.
                File.WriteAllText(Path.Combine(save, b, b + ".txt"), b);
            }
            var loader = new AssetBundleLoaderBase(AssetBundleLoaderBase.E_AssetBundleType.RESOURCE, save);
            AssetBundleData room = loader.GetAssetBundleData("room"), shared = loader.GetAssetBundleData("shared");
            // The dependency is set before loading, so reading room also reads shared.
            room.dependencyNames = new[] { "shared" };
            Assert.Equal("room", loader.GetAssetFromAssetBundle<TextAsset>("room", true, true).text);
            Assert.NotNull(shared.assetbundle);
            // Letting go of room's asset empties room's bundle and also its dependency's.
            Assert.True(room.UnloadAsset("room"));
            Assert.Null(room.assetbundle);
            Assert.Null(shared.assetbundle);
        }

        [Fact]
        public void CommandLoopRunsEachFormAndRepeats()
        {
            string[] lines = { "wait 3", "type nameInput Bo", "tap confirmBtn", "wait 8", "key escape", "screen" };
            // Each run boots on its own new folder, so both start as a new player.
            string Run(string folder)
            {
                World.Boot(folder, false);
                var o = new List<string>();
                foreach (string l in lines) o.Add(World.Execute(l));
                return string.Join("\n", o);
            }
            string a = Run(save + "a"), b = Run(save + "b");
            // Identical output from the two runs shows the command loop gives the same result each
            // time.
            Assert.Equal(a, b);
            Assert.Contains("typed 'Bo' into Prologue/namePanel/nameInput", a);
            Assert.Contains("clicked Prologue/namePanel/confirmBtn", a);
            Assert.Contains("pressed Escape", a);
            Assert.Contains("nameTxt \"Bo\"", a);

            // A line starting with # is skipped and returns null.
            Assert.Null(World.Execute("# a comment"));
            // Malformed, unknown or unmatched commands return a text that starts with "error:" and
            // do not throw.
            Assert.StartsWith("error: wait SECONDS", World.Execute("wait soon"));
            Assert.StartsWith("error: no active object named 'nobody'", World.Execute("tap nobody"));
            Assert.StartsWith("error: unknown command 'jump'", World.Execute("jump"));
            Assert.StartsWith("error: unknown key", World.Execute("key nokey"));
        }
    }
}
