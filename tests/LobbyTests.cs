/*
 * Drives the lobby the way a player would. World boots the game on the test's save, advances
 * simulated seconds, taps and types into objects found by name or by "a/b" path, and reads their
 * text. NewPlayer and Lobby bring each test to a known point: either the first start line, or the
 * room of episode 1 with its icons and a chosen coin count. OpenBoard and Buy then work one icon
 * slot. The coin counts, levels and dialogue lines asserted here come from the shipped tables.
 */
using DorteRia;
using UnityEngine;

namespace DorteRiaTests
{
    // The lobby's jobs, each from a new player's start (the prologue), through taps on the objects by name.
    public class LobbyTests : EngineTest
    {
        /// <summary>
        /// said is the captured log output under another name; sound cues such as the furniture
        /// success effect appear in it.
        /// </summary>
        protected List<string> said => output;

        // ---------------------------------------------------------------- the way in

        protected static BasicUserData User => DataManager.Instance.GetUserData().basicUserData;
        /// <summary>
        /// A name or path counts as shown when World.Find returns an object for it; the tests read
        /// null as hidden or gone.
        /// </summary>
        protected static bool Shown(string name) => World.Find(name) != null;
        protected static string Text(string name) => World.TextOf(name);

        // A new player named Mia, up to the first line of the start dialogue (gid set at the prologue).
        protected void NewPlayer(int gid = 1)
        {
            // Boot starts the game on the test's save folder, and ten simulated seconds pass while
            // the start loads.
            World.Boot(save, false);
            World.Wait(10);
            // A level other than 1 is set before naming, since a new player starts at 1. Lobby(0,
            // gid: 11) uses this to sit one past max_level.
            if (gid != 1) User.SetGIDForDebugger(gid);
            GiveName("Mia");
            Assert.True(World.WaitUntil(() => Shown("boardBtn"), 10));
            World.Wait(1);
        }

        // The room of episode 1 with its icons, and that many coins.
        protected void Lobby(int coins, int gid = 1)
        {
            NewPlayer(gid);
            TapDialogue();
            Assert.True(World.WaitUntil(() => Shown("SelectIcon"), 5));
            World.Wait(1);
            // UpdateForDebugger adds to the coins: after Lobby(89), UpdateForDebugger(1) makes 90,
            // the sofa's price.
            if (coins != 0) User.UpdateForDebugger(coins);
        }

        /// <summary>
        /// Reads every active tfName text, so the result is the icon names in the order
        /// ActiveObjects yields them.
        /// </summary>
        protected static string[] IconNames() =>
            World.ActiveObjects().Where(g => g.name == "tfName").Select(g => g.GetComponent<UnityEngine.UI.Text>().text).ToArray();

        protected static void OpenBoard(int order)
        {
            // The slot number is padded to two digits, so slot 1 is icon_01. The first tap opens
            // the icon and the second asks for its board.
            World.Tap("icon_" + order.ToString("00") + "/selectBtn");
            World.Tap("icon_" + order.ToString("00") + "/infoBtn");
            World.Wait(1);
        }

        // Buys the piece of that icon slot in its first variant and taps through its dialogue.
        protected static void Buy(int order)
        {
            OpenBoard(order);
            // confirmBtn pays for the variant being previewed, which is the first one because no
            // variant was tapped.
            World.Tap("confirmBtn");
            World.Wait(1);
            TapDialogue();
            World.Wait(1);
        }

        // ---------------------------------------------------------------- the jobs

        [Fact]
        public void TheStartDialoguePlaysLineByLineThenTheRoomFadesInWithItsIcons()
        {
            NewPlayer();
            Assert.Equal("Mia", Text("nameTxt"));
            Assert.Equal("So this is the old trailer...\nIt needs a lot of love.", Text("scriptTxt"));
            Assert.True(Shown("characterRoot/Jennifer"));
            Assert.False(Shown("SelectIcon"));
            World.Tap("boardBtn");
            Assert.Equal("Andy", Text("nameTxt"));
            Assert.Equal("Welcome to town, Mia! It looks empty in there.", Text("scriptTxt"));
            Assert.True(Shown("characterRoot/Andy") && !Shown("characterRoot/Jennifer"));
            World.Tap("boardBtn");
            Assert.StartsWith("Let's clear some levels", Text("scriptTxt"));
            World.Tap("boardBtn");
            World.Wait(1);
            Assert.False(Shown("boardBtn"));

            // Right after the last start line, the room's CanvasGroup is still below half alpha.
            // It reaches 1 by the time the icons show, so the room fades in before the icons
            // appear.
            CanvasGroup room = World.Find("Trailer_001/room").GetComponent<CanvasGroup>();
            Assert.True(room.alpha < 0.5f);
            Assert.True(World.WaitUntil(() => Shown("SelectIcon"), 5));
            Assert.Equal(1f, room.alpha);
            Assert.Equal(new[] { "Sofa", "Wallpaper", "Lamp" }, IconNames());
            Assert.True(Shown("coinBtn") && Shown("playBtn"));
            // Finishing the start lines sets hasPassedStart on episode 1.
            Assert.True(DataManager.Instance.GetUserData().trailerUserData.GetEpisodeTrailer(1).hasPassedStart);
        }

        [Fact]
        public void AnIconOpensOnATapClosesElsewhereAndItsPriceBuysOnlyWithEnoughCoins()
        {
            Lobby(89, gid: 2);      // level 2: no coin hint until the lock asks for it
            World.Tap("icon_01/selectBtn");
            Assert.True(Shown("icon_01/infoBtn"));
            // Opening icon_01 hides the other icons until btnReleaseIcon closes it and all three
            // come back.
            Assert.False(Shown("icon_02"));
            World.Tap("btnReleaseIcon");
            Assert.False(Shown("infoBtn"));
            Assert.Equal(3, IconNames().Length);

            Assert.False(Shown("playGuide"));
            OpenBoard(1);           // 89 coins, the sofa costs 90
            Assert.False(Shown("boardObj"));
            // With too few coins the board stays shut, and the guide tells the player how to earn
            // coins instead.
            Assert.Equal("Clear this level to earn coins!", Text("guideTxt"));
            Assert.False(Shown("infoBtn"));             // the lock played, the icon shrank back
            Assert.Equal(3, IconNames().Length);

            World.Tap("icon_01/selectBtn");
            World.Tap("icon_01/infoBtn");
            // A second try on the locked icon leaves its SelectIcon animator in the IC_LOCK state.
            Assert.True(World.Find("icon_01/SelectIcon").GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("IC_LOCK"));
            World.Wait(1);

            // One more coin makes 90, exactly the price, and now the board opens.
            User.UpdateForDebugger(1);
            OpenBoard(1);
            Assert.True(Shown("boardObj"));
            // buttonRoot holds one button per variant, three for the sofa. While the board is
            // open, icon_01 is hidden from the icon row.
            Assert.Equal(3, World.Find("buttonRoot").transform.childCount);
            Assert.False(Shown("icons/icon_01"));
        }

        [Fact]
        public void AVariantPreviewsThenConfirmPaysAndPlacesItOrCancelPutsTheRoomBack()
        {
            Lobby(100);
            OpenBoard(1);
            // The board previews variant A in the sofa's place, and tapping C swaps the preview.
            Assert.True(Shown("furniture_01/Furniture_1_1/A"));
            World.Tap("C");
            Assert.True(Shown("furniture_01/Furniture_1_1/C") && !Shown("furniture_01/Furniture_1_1/A"));
            World.Tap("cancelBtn");
            World.Wait(1);
            Assert.False(Shown("boardObj"));
            // Cancel removes the previewed piece, brings back all three icons and takes no coins.
            Assert.False(Shown("Furniture_1_1"));
            Assert.Equal(new[] { "Sofa", "Wallpaper", "Lamp" }, IconNames());
            Assert.Equal(100, User.coin);

            OpenBoard(1);
            World.Tap("B");
            World.Tap("confirmBtn");
            World.Wait(1);
            // Variant B also costs 90, so 100 − 90 leaves 10.
            Assert.Equal(10, User.coin);
            Assert.True(Shown("furniture_01/Furniture_1_1/B"));
            Assert.True(Shown("furniture_01/eff_furniture_select2"));
            // The success sound shows up in the log, and the piece's dialogue line starts.
            Assert.Contains("pt_sfx_episode_insert_furni_success", string.Join("\n", said));
            Assert.Equal("A soft sofa at last. Time for a break!", Text("scriptTxt"));
            TapDialogue();
            World.Wait(1);
            // coinTxt shows 10 once the dialogue is tapped through, and the bought sofa has left
            // the icon row.
            Assert.Equal("10", Text("coinTxt"));
            Assert.Equal(new[] { "Wallpaper", "Lamp" }, IconNames());

            World.Boot(save, false);        // saved: a new run shows the same
            Assert.True(World.WaitUntil(() => Text("coinTxt") == "10", 15));
            Assert.True(Shown("furniture_01/Furniture_1_1/B"));
        }

        [Fact]
        public void TheLastPieceEndsTheEpisodeAndTheNextOneOpensUntilNoneIsLeft()
        {
            // 2000 coins cover both episodes: episode 1's pieces cost 360 and episode 2's cost
            // 510, leaving 1130 at the end.
            Lobby(2000);
            Buy(1);
            Buy(2);
            Buy(3);
            // The third buy fires both effects, then the complete pop-up, then the end dialogue.
            Assert.True(Shown("eff_firework_style") && Shown("eff_full_trailer_effect"));
            Assert.True(World.WaitUntil(() => Shown("PopupEpisodeComplete"), 3));
            Assert.True(World.WaitUntil(() => Shown("boardBtn"), 3));
            World.Wait(1);
            Assert.Equal("Mia, your trailer is the nicest in town!", Text("scriptTxt"));
            TapDialogue();

            Assert.True(World.WaitUntil(() => Text("title") == "The Tea Party", 5));
            // The next episode loads behind a loading curtain with its title and chapter, and
            // Trailer_002 replaces Trailer_001.
            Assert.True(Shown("loading_curtain") && Shown("Trailer_002") && !Shown("Trailer_001"));
            Assert.Equal("Chapter 2", Text("chapter"));
            Assert.True(World.WaitUntil(() => Shown("boardBtn"), 10));
            World.Wait(1);
            Assert.Equal("Guests are coming soon.\nI need a place to serve tea.", Text("scriptTxt"));
            TapDialogue();
            Assert.True(World.WaitUntil(() => Shown("SelectIcon"), 5));
            World.Wait(1);
            Assert.Equal(new[] { "Tea Table", "Wall Paint", "Bookshelf" }, IconNames());

            Buy(1);
            Buy(2);
            Buy(3);
            Assert.True(World.WaitUntil(() => Text("scriptTxt") == "Best tea party ever!", 5));
            World.Wait(1);
            TapDialogue();
            World.Wait(1);
            // Clearing the last of the two episodes leaves episodeID at 3 and the guide says more
            // are coming. The play button still opens PopupGamePlay.
            Assert.Equal(3, User.episodeID);
            Assert.Equal("New episodes are coming!", Text("guideTxt"));
            Assert.Equal((2000 - 360 - 510).ToString(), Text("coinTxt"));
            World.Tap("playBtn");
            World.Wait(1);
            Assert.True(Shown("PopupGamePlay"));
        }

        [Fact]
        public void ThePlayButtonStartsTheUsersLevelAndAClearedLevelPaysAndMovesOn()
        {
            Lobby(0);
            PressPlay();
            // The level starts within 15 simulated seconds and shows level 1.
            Assert.True(World.WaitUntil(() => IngameManager.Instance.isRunning, 15));
            Assert.Equal("Lv.1", Text("TxtLevel"));

            // The level's finale ends in the clear popup; its button leaves the level.
            PopupManager.Instance.Show<PopupGameClear>().Set(IngameManager.Instance.ProcessAfterGameEnd);
            World.Wait(1);
            World.Tap("PopupGameClear/btnOk");
            // seen gathers every coinTxt value read while waiting. A value other than 0, 90 or
            // empty proves the count rolled up through in-between numbers.
            var seen = new HashSet<string>();
            Assert.True(World.WaitUntil(() => { seen.Add(Text("coinTxt") ?? ""); return Text("coinTxt") == "90"; }, 15));
            Assert.Contains(seen, s => s != "0" && s != "90" && s != "");     // it counted up
            // The clear pays 90 and moves gid from 1 to 2, shown as "# 2".
            Assert.Equal("# 2", Text("levelTxt"));
            Assert.Equal(90, User.coin);
            Assert.Equal(2, User.gid);
        }

        [Fact]
        public void TheCheatBoxStaysHiddenAndOnceShownSetsOrStartsALevel()
        {
            Lobby(0);
            Assert.False(Shown("cheatBtn"));
            LobbyUIManager.Instance.inputBox.button.gameObject.SetActive(true);     // as the editor can
            World.Tap("cheatBtn");
            // Typing into inputLevel sets the level at once, so "5" gives gid 5. "five" is not a
            // number and leaves gid at 5.
            World.Type("inputLevel", "5");
            Assert.Equal("# 5", Text("levelTxt"));
            Assert.Equal(5, User.gid);
            World.Type("inputLevel", "five");
            Assert.Equal(5, User.gid);
            // A second tap on cheatBtn hides both inputs. A third shows them again, and
            // inputLevel2 starts the typed level instead of only setting it.
            World.Tap("cheatBtn");
            Assert.False(Shown("inputLevel") || Shown("inputLevel2"));
            World.Tap("cheatBtn");
            World.Type("inputLevel2", "3");
            Assert.True(World.WaitUntil(() => IngameManager.Instance.isRunning, 15));
            Assert.Equal("20", Text("TxtMoveCount"));     // level 3 has 20 moves
        }

        [Fact]
        public void PopupCommonShowsEachFormAndRunsItsCallbacksOnce()
        {
            Lobby(0);
            var log = new List<string>();
            PopupCommon Show() => PopupManager.Instance.Show<PopupCommon>();

            // Set with only a message shows the small pop-up with one OK button. It adds nothing
            // to the log, since no callback was given.
            Show().Set("Hello");
            Assert.Equal("Hello", Text("descText"));
            Assert.Equal("OK", Text("smallObject/textSmallOne"));
            Assert.True(Shown("smallObject/buttonSmallOne") && !Shown("buttonSmallApply") && !Shown("largeObject"));
            World.Tap("buttonSmallOne");
            Assert.False(Shown("PopupCommon"));

            // The first callback belongs to the single button and the last to closing, so pressing
            // Retry logs only "one".
            Show().Set(PopupCommon.E_Size.LARGE, PopupCommon.E_Button.RETRY, () => log.Add("one"), () => log.Add("close"));
            Assert.Equal("Retry", Text("largeObject/textLargeOne"));
            Assert.False(Shown("smallObject"));
            World.Tap("buttonLargeOne");
            Assert.False(Shown("PopupCommon"));

            // With two buttons the right one runs the second callback, so Apply logs "right".
            Show().Set(PopupCommon.E_Size.SMALL, PopupCommon.E_Button.CANCEL_OK, () => log.Add("left"), () => log.Add("right"), () => log.Add("close"));
            Assert.Equal("Cancel", Text("textSmallCancel"));
            Assert.Equal("OK", Text("textSmallApply"));
            Assert.False(Shown("buttonSmallOne"));
            World.Tap("buttonSmallApply");

            Show().Set(PopupCommon.E_Size.SMALL, PopupCommon.E_Button.CANCEL_RETRY, () => log.Add("left"), () => log.Add("right"), () => log.Add("close"));
            Assert.Equal("Retry", Text("textSmallApply"));
            // Escape closes the pop-up through its close callback, which logs "close".
            World.Key("escape");
            Assert.False(Shown("PopupCommon"));

            // A timed pop-up shows no buttons and closes itself after 2 seconds: it is still up at
            // 1.8, gone at 2.2, and logs "timeout".
            Show().Set(PopupCommon.E_Size.SMALL, 2f, () => log.Add("timeout"));
            Assert.False(Shown("buttonSmallOne") || Shown("buttonSmallCancel") || Shown("buttonSmallApply"));
            World.Wait(1.8f);
            Assert.True(Shown("PopupCommon"));
            World.Wait(0.4f);
            Assert.False(Shown("PopupCommon"));
            Assert.Equal(new[] { "one", "right", "close", "timeout" }, log);

            // a callback that shows the pop-up again with new callbacks keeps them for the next press
            log.Clear();
            // The first press calls Set again from inside its own callback. The second press must
            // run the new "one" callback, so the pop-up keeps the callbacks that were set during
            // the press.
            Show().Set(PopupCommon.E_Size.SMALL, PopupCommon.E_Button.OK, () => Show().Set(PopupCommon.E_Size.SMALL, PopupCommon.E_Button.OK, () => log.Add("one"), null), null);
            World.Tap("buttonSmallOne");
            World.Tap("buttonSmallOne");
            // The same rule holds for the close button's callback, and below for the apply button
            // of a two-button pop-up.
            Show().Set(PopupCommon.E_Size.SMALL, PopupCommon.E_Button.OK, null, () => Show().Set(PopupCommon.E_Size.SMALL, PopupCommon.E_Button.OK, null, () => log.Add("close")));
            World.Tap("buttonSmallX");
            World.Tap("buttonSmallX");
            Show().Set(PopupCommon.E_Size.SMALL, PopupCommon.E_Button.CANCEL_OK, null, () => Show().Set(PopupCommon.E_Size.SMALL, PopupCommon.E_Button.CANCEL_OK, null, () => log.Add("right"), null), null);
            World.Tap("buttonSmallApply");
            World.Tap("buttonSmallApply");
            Assert.Equal(new[] { "one", "close", "right" }, log);
        }

        // ---------------------------------------------------------------- the rules the jobs rest on

        [Fact]
        public void ANewRunPicksUpTheEpisodeWhereItStood()
        {
            Lobby(0);
            TrailerUserData trailers = DataManager.Instance.GetUserData().trailerUserData;
            // All three pieces are owned through the data alone, with the end dialogue not yet
            // seen; the next boot resumes from this state.
            for (int id = 1; id <= 3; id++) trailers.GetEpisodeTrailer(1).UpdateOnFurnitureOpen(id, 1);

            World.Boot(save, false);        // every piece owned, the end unseen: the end dialogue, no icons
            Assert.True(World.WaitUntil(() => Text("scriptTxt") == "Mia, your trailer is the nicest in town!", 15));
            // The end dialogue plays without the icon row or the firework effect. Tapping through
            // then loads episode 2 with its title.
            Assert.False(Shown("SelectIcon") || Shown("eff_firework_style"));
            World.Wait(1);
            TapDialogue();
            Assert.True(World.WaitUntil(() => Text("title") == "The Tea Party", 5));

            // Episode 2 is filled in variant 2, both of its dialogues are marked seen and the
            // episode is cleared, so the boot finds episodeID past the last episode.
            EpisodeTrailerUser ep2 = trailers.GetEpisodeTrailer(2);
            for (int id = 1; id <= 3; id++) ep2.UpdateOnFurnitureOpen(id, 2);
            ep2.FinishScript(true);
            ep2.FinishScript(false);
            User.UpdateForEpisodeClear();
            World.Boot(save, false);        // past the last episode: the finished room, its effect, the guide
            Assert.True(World.WaitUntil(() => Text("guideTxt") == "New episodes are coming!", 15));
            Assert.True(Shown("Trailer_002") && Shown("eff_full_trailer_effect") && !Shown("eff_firework_style"));
            // The third piece comes back in its saved variant B, the second variant.
            Assert.True(Shown("furniture_03/Furniture_2_3/B"));
            Assert.False(Shown("boardBtn") || Shown("SelectIcon"));
        }

        [Fact]
        public void PastTheLastLevelThePlayButtonShowsMaxAndStartsTheLastLevel()
        {
            Lobby(0, gid: 11);      // max_level is 10
            // One past the last level, the play button shows max with the InfiniteLevel mark, and
            // pressing it starts the last level.
            Assert.Equal("max", Text("levelTxt"));
            Assert.True(Shown("playBtn/Button/InfiniteLevel"));
            Assert.Equal("New levels are coming!", Text("guideTxt"));
            PressPlay();
            Assert.True(World.WaitUntil(() => IngameManager.Instance.isRunning, 15));
            Assert.Equal("25", Text("TxtMoveCount"));       // level 10
        }
    }
}
