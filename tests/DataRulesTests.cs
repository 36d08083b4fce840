/*
 * Checks the table and save rules on the shipped tables with no scene involved. Each test calls
 * Load, which follows the start's loading order through DataManager.Init, and then reads rows and
 * user data directly. Restart resets the engine host and loads again over the same save folder, so
 * any value asserted after it must have been written by the calls before it. The numbers in the
 * asserts come from those tables: max level 10, two episodes, three pieces in each.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using DorteRia;
using UnityEngine;
using Xunit;

namespace DorteRiaTests
{
    // The rules of the tables and the player's save that the start and the lobby rest on, on the shipped tables.
    public class DataRulesTests : EngineTest
    {
        // As the start loads them: the bundles, the five tables, the user's prefix, then DataManager.Init.
        static DataManager Load()
        {
            AssetBundleManager.Instance.Initialize(null);
            TableManager.Instance.LoadAllData(() => { });
            PlayerPrefsManager.SetUID("u");
            DataManager data = DataManager.Instance;
            data.onDataReady = u => { };
            data.Init();
            return data;
        }

        // A later start on the same save folder: only what the game saved is there.
        static DataManager Restart()
        {
            EngineHost.Reset();
            return Load();
        }

        [Fact]
        public void TablesFindTheirRowsAMissingIdGivesNullAndADuplicateIdIsRefused()
        {
            Load();
            TableManager t = TableManager.Instance;
            // The MAX_LEVEL row holds 10, the bound that the clear test below rests on.
            Assert.Equal(10, t.GetconfigRow(Table_configRow.MAX_LEVEL).value);
            Table_furnitureRow paint = t.GetfurnitureRow(202);
            Assert.Equal((2, 2, 150f), (paint.episode, paint.type, paint.price));
            Assert.Equal("A New Home", t.GetscriptRow(10000).script_en);

            Assert.Null(t.GetfurnitureRow(104));
            // A missing id gives null and logs a line naming the table and the id. The output is
            // cleared so that the next check sees only what the sentinel lookup logs.
            Assert.Contains(output, l => l.Contains("Table_furniture is null [ id = 104"));
            output.Clear();
            Assert.Null(t.GetscriptRow(TableManager.EMPTY));        // the sentinel asks quietly
            Assert.DoesNotContain(output, l => l.Contains("is null"));

            var twice = JsonUtility.FromJson<Table_furniture>("{\"listfurnitureRow\":[{\"id\":101},{\"id\":101}]}");
            // Assert.Throws matches the exact type, so Reflection must throw a plain Exception,
            // not a subclass, when it meets the second row with id 101.
            Assert.Throws<Exception>(() => twice.Reflection());
        }

        [Fact]
        public void ClearsPayAndStopOnePastTheLastLevelEpisodesClampAndAllOfItSurvivesARestart()
        {
            BasicUserData user = Load().GetUserData().basicUserData;
            user.SetGIDForDebugger(10);                 // max_level is 10
            Assert.True(user.CheckPlayable());
            // From gid 10, one clear moves to 11, one past max_level, where CheckPlayable turns
            // false. The second clear leaves gid at 11.
            user.UpdateForLevelClear();
            Assert.False(user.CheckPlayable());
            user.UpdateForLevelClear();                 // no further than max_level + 1
            user.UpdateForBuyFurniture(120);
            user.UpdateUserName("Mia");
            // Two episode clears take episodeID from 1 to 3, while lobbyEpisode stops at 2, the
            // last episode.
            user.UpdateForEpisodeClear();
            user.UpdateForEpisodeClear();               // past the last of 2 episodes
            Assert.Equal(2, user.lobbyEpisode);
            Assert.False(user.CheckProceedEpisode());

            DataManager data = Restart();
            user = data.GetUserData().basicUserData;
            // After the restart the saved values come back: gid 11, episodeID 3, the name with
            // hasSetName set, and 60 coins left after the 120 spent.
            Assert.Equal((60, 11, 3, "Mia", true), (user.coin, user.gid, user.episodeID, user.name, user.hasSetName));
            Assert.Equal(2, user.lobbyEpisode);
            Assert.Equal("Best tea party ever!", data.GetSpecData().scriptSpecData.GetEpisodeScript(2).endScriptList[0].script);
            bool told = false;
            // A freshly built UserData still calls the callback given to ParseData; the test only
            // asks that it is called.
            new UserData().ParseData(() => told = true);
            Assert.True(told);
        }

        [Fact]
        public void OwnedPiecesTheirVariantsAndTheSeenDialogueSurviveARestart()
        {
            EpisodeTrailerUser ep = Load().GetUserData().trailerUserData.GetEpisodeTrailer(1);
            Assert.Equal(new[] { 1, 2, 3 }, ep.GetLockedFurnitureList());
            // Piece 2 is taken in variant 3 and piece 3 in variant 1. FinishScript(true) marks the
            // start dialogue as seen, so after the restart hasPassedStart is true and hasPassedEnd
            // stays false.
            ep.UpdateOnFurnitureOpen(2, 3);
            ep.UpdateOnFurnitureOpen(3, 1);
            ep.UpdateOnFurnitureOpen(2, 1);             // owned already: ignored, no carry into another piece
            ep.FinishScript(true);

            ep = Restart().GetUserData().trailerUserData.GetEpisodeTrailer(1);
            Assert.Equal(new[] { 2, 3 }, ep.GetOpenedFurnitureList());
            Assert.Equal(2, ep.GetOpenedFurnitureNum());
            Assert.Equal(new[] { 1 }, ep.GetLockedFurnitureList());
            Assert.True(ep.isOpenedFurniture(2) && !ep.isOpenedFurniture(1));
            Assert.Equal((3, 1), (ep.GetCurrentType(2), ep.GetCurrentType(3)));
            // The possession list of piece 2 holds only variant 3, because the later call with
            // variant 1 was ignored.
            Assert.Equal(new[] { 3 }, ep.GetPossessionList(2));
            Assert.True(ep.hasPassedStart);
            Assert.False(ep.hasPassedEnd);

            // The episode is cleared through a restarted DataManager, so the next restart loads
            // with episode 2 current.
            Restart().GetUserData().basicUserData.UpdateForEpisodeClear();      // on to episode 2
            DataManager data = Restart();
            TrailerUserData trailers = data.GetUserData().trailerUserData;
            trailers.UpdateOnFurnitureOpen(1, 1, 1);                            // episode 1 is not loaded: left alone
            Assert.False(trailers.isOpenedFurniture(1, 1));
            // GetEpisodeTrailer(1) still reads the saved pieces 2 and 3, so the ignored call
            // changed nothing.
            Assert.Equal(new[] { 2, 3 }, trailers.GetEpisodeTrailer(1).GetOpenedFurnitureList());

            // Raising max_furniture to 32 lets piece 32 exist in episode 3.
            data.GetSpecData().optionSpecData.max_furniture = 32;
            ep = trailers.GetEpisodeTrailer(3);
            ep.UpdateOnFurnitureOpen(32, 1);                                    // the top bit
            // The checks run on a task with a five-second wait, so a count or list that never
            // returns fails the test instead of stalling the run. Piece 32 must count as one piece
            // and list as 32.
            Assert.True(Task.Run(() => ep.GetOpenedFurnitureNum() == 1 && ep.GetOpenedFurnitureList().SequenceEqual(new[] { 32 })).Wait(5000));
        }

        [Fact]
        public void TheIconListHoldsLockedPiecesByOrderUpToTheExposureCount()
        {
            DataManager data = Load();
            FurnitureSpecData spec = data.GetSpecData().furnitureSpecData;
            // Piece 2 of episode 2 is the paint row 202, so CheckPaintType is true for it and
            // false for piece 3, whose price is 240.
            Assert.True(spec.CheckPaintType(2, 2) && !spec.CheckPaintType(2, 3));
            Assert.Equal(240, spec.GetEpisodeFurniture(2).GetFurniturePrice(3));

            var ep = new EpisodeFurniture();            // the episode's rows, fed in reverse order
            foreach (Table_furnitureRow row in TableManager.Instance.GetAllfurnitureRow().Where(r => r.episode == 2).Reverse())
                ep.ParseRowData(row);
            // icons maps a list of locked piece numbers to the ids of the rows GetIconDisplayList
            // returns. Whatever the order of the locked list or of the fed rows, the ids come back
            // in row order: locked 3, 1, 2 gives 201, 202, 203.
            Func<int[], int[]> icons = locked => ep.GetIconDisplayList(locked.ToList()).Select(r => r.id).ToArray();
            Assert.Equal(new[] { 201, 202, 203 }, icons(new[] { 3, 1, 2 }));    // config: 3 icons at most
            Assert.Equal(new[] { 202, 203 }, icons(new[] { 3, 2 }));
            data.GetSpecData().optionSpecData.max_furniture_icon_exposure = 2;
            // With the exposure set to 2, locked 1, 2, 3 is cut to the first two, 201 and 202.
            Assert.Equal(new[] { 201, 202 }, icons(new[] { 1, 2, 3 }));
        }

        [Fact]
        public void AnEpisodesDialogueSplitsIntoStartEndAndEachPieceLeavingOutTheTitle()
        {
            EpisodeScript script = Load().GetSpecData().scriptSpecData.GetEpisodeScript(2);
            // The start lines begin at 20001, leaving out the title; row 10000 holds episode 1's
            // title, "A New Home".
            Assert.Equal(new[] { 20001, 20002 }, script.startScriptList.Select(i => i.id));
            Assert.Equal(new[] { 29901, 29902 }, script.endScriptList.Select(i => i.id));
            // Piece 3 of episode 2 has exactly one line, row 20301.
            Assert.Equal(20301, Assert.Single(script.GetFurnitureScript(3)).id);
            // The script text keeps its line break as \n.
            Assert.Equal("Guests are coming soon.\nI need a place to serve tea.", script.startScriptList[0].script);
        }
    }
}
