using System;
using DorteRia;
using UnityEngine;

namespace DorteRiaTests
{
    // A match-3 level played from a new player's start: the prologue, the lobby's play button, then taps
    // and drags on the cells by name (Cell_<x>x<y>, x to the right, y up). Levels 2-9 preset the chips
    // their test moves (data/Resources/LevelJson); the rest of each board comes from the fixed seed.
    public abstract class LevelTest : EngineTest
    {
        protected List<string> said => output;

        // A new player names herself and passes the opening dialogue, then plays level gid (the lobby
        // plays the player's level, set here as the cheat box's level field sets it).
        protected void Enter(int gid, bool closeTutorial = true)
        {
            EnterLobby();
            Play(gid, closeTutorial);
        }

        // From the lobby: the play button and the play popup's, then the start slide and the tutorial.
        protected static void Play(int gid, bool closeTutorial = true)
        {
            DataManager.Instance.GetUserData().basicUserData.SetGIDForDebugger(gid);
            LobbyUIManager.Instance.uiPlayButton.SetValue(gid);
            PressPlay();
            Assert.True(World.WaitUntil(() => World.Find("PopupGameStartSlide") != null, 10));
            Assert.True(World.WaitUntil(() => IngameManager.Instance.isRunning, 10));
            World.Wait(0.5f);
            if (closeTutorial && World.Find("PopupTutorial") != null) World.Tap("PopupTutorial/btnClose");
        }

        // The option button, then the same level again from the lobby.
        protected static void Again(int gid)
        {
            World.Tap("btnOption");
            Assert.True(World.WaitUntil(() => World.Find("playBtn") != null, 10));
            World.Wait(1);
            Play(gid);
        }

        protected static Cell CellAt(int x, int y) => IngameManager.boardHandler.GetCell(x, y);
        protected static Chip ChipAt(int x, int y) => CellAt(x, y) ? CellAt(x, y).GetChip() : null;
        // Nothing the level left behind faulted on the way out (exceptions and errors are logged, not thrown).
        protected void LeftCleanly() => Assert.DoesNotContain(said, l => l.StartsWith("[exception]") || l.StartsWith("[error]"));
        protected static BoardIngredient TypeAt(int x, int y) => ChipAt(x, y) ? ChipAt(x, y).type : BoardIngredient.None;
        protected static int Moves => int.Parse(World.TextOf("TxtMoveCount"));
        protected static void Settle(float s = 3) => World.Wait(s);
        protected static bool Heard(List<string> said, string sfx) => said.Any(l => l.EndsWith(" " + sfx));
        protected static Chip[] Chips() => World.ActiveObjects().Select(g => g.GetComponent<Chip>()).Where(c => c && c.curCell && c.curCell.GetChip() == c).ToArray();

        // The goals as shown, in the level file's order (a met goal shows its check icon: 0).
        protected static int[] Goals() => World.ActiveObjects().Select(g => g.GetComponent<ClearCondition>()).Where(c => c)
            .Select(c => c.objCheckIcon.activeSelf ? 0 : int.Parse(c.txtClearConditionCount.text)).ToArray();

        // The colour that swapping these two chips lines up by three or more or into a square, or None.
        static BoardIngredient Matches(int x, int y, int x2, int y2)
        {
            Func<int, int, BoardIngredient> t = (i, j) => i == x && j == y ? TypeAt(x2, y2) : i == x2 && j == y2 ? TypeAt(x, y) : TypeAt(i, j);
            foreach (var (px, py) in new[] { (x, y), (x2, y2) })
            {
                BoardIngredient c = t(px, py);
                int h = 1, v = 1;
                for (int i = px - 1; t(i, py) == c; i--) h++;
                for (int i = px + 1; t(i, py) == c; i++) h++;
                for (int j = py - 1; t(px, j) == c; j--) v++;
                for (int j = py + 1; t(px, j) == c; j++) v++;
                if (h >= 3 || v >= 3) return c;
                foreach (var (dx, dy) in new[] { (1, 1), (1, -1), (-1, 1), (-1, -1) })
                    if (t(px + dx, py) == c && t(px, py + dy) == c && t(px + dx, py + dy) == c) return c;
            }
            return BoardIngredient.None;
        }

        // Two neighbouring plain chips whose swap matches, the best by score(colour matched, x, y of the
        // first); with matching false, two whose swap matches nothing. Null if none.
        protected static string[] FindSwap(Func<BoardIngredient, int, int, int> score, bool matching = true)
        {
            string[] best = null;
            int bestScore = int.MinValue;
            for (int x = 0; x < Board.width; x++)
                for (int y = 0; y < Board.height; y++)
                    foreach (var (x2, y2) in new[] { (x + 1, y), (x, y + 1) })
                    {
                        BoardIngredient a = TypeAt(x, y), b = TypeAt(x2, y2);
                        if (!Utils.IsColorChip(a) || !Utils.IsColorChip(b) || a == b || CellAt(x, y).SlotLayered || CellAt(x2, y2).SlotLayered) continue;
                        BoardIngredient c = Matches(x, y, x2, y2);
                        if ((c != BoardIngredient.None) != matching || score(c, x, y) <= bestScore) continue;
                        bestScore = score(c, x, y);
                        best = new[] { "Cell_" + x + "x" + y, "Cell_" + x2 + "x" + y2 };
                    }
            return best;
        }

        // Plays matches chosen by score until the clear or out-of-moves popup shows.
        protected static void PlayUntilPopup(Func<BoardIngredient, int, int, int> score)
        {
            for (int n = 0; n < 60 && World.Find("PopupGameClear") == null && World.Find("PopupOutOfMoves") == null; n++)
            {
                World.WaitUntil(() => IngameManager.Instance.isRunning && IngameManager.boardHandler.IsStableBoard()
                                      || World.Find("PopupGameClear") != null || World.Find("PopupOutOfMoves") != null, 30);
                string[] m = IngameManager.Instance.isRunning ? FindSwap(score) : null;
                if (m != null) World.Drag(m[0], m[1]);
                World.Wait(0.5f);
            }
            World.WaitUntil(() => World.Find("PopupGameClear") != null || World.Find("PopupOutOfMoves") != null, 30);
        }
    }

    public class LevelTests : LevelTest
    {
        [Fact]
        public void EnteringALevelShowsTheSlideTheBoardMovesGoalsAndTutorial()
        {
            Enter(1, closeTutorial: false);
            Assert.Equal(49, World.ActiveObjects().Count(g => g.GetComponent<Cell>() && g.name.StartsWith("Cell_")));
            Assert.Equal(49, Chips().Length);
            Assert.Equal("15", World.TextOf("TxtMoveCount"));
            Assert.Equal(new[] { 6, 6 }, Goals());
            Assert.Null(World.Find("PopupGameStartSlide"));
            Assert.NotNull(World.Find("PopupTutorial/page_00"));
            Assert.True(Heard(said, "pt_sfx_ingame_level_start") && Heard(said, "pt_bgm_ingame_normal"));
            World.Tap("PopupTutorial/btnClose");
            Assert.Null(World.Find("PopupTutorial"));
        }

        [Fact]
        public void ASwapMatchesByDragOrTwoTapsSwapsBackOnNoMatchAndABlockedPieceShakes()
        {
            Enter(4);
            string[] no = FindSwap((c, x, y) => y, matching: false);
            Chip a = World.Find(no[0]).GetComponent<Cell>().GetChip();
            World.Drag(no[0], no[1]);
            Settle(1);
            Assert.Same(a, World.Find(no[0]).GetComponent<Cell>().GetChip());
            Assert.True(Heard(said, "pt_sfx_ingame_block_miss"));
            Assert.Equal(20, Moves);

            Chip jailed = ChipAt(1, 3);
            World.Drag("Cell_1x3", "Cell_1x4");
            World.Wait(0.1f);
            Assert.NotEqual(0f, jailed.sprite.transform.localPosition.y);
            Settle(1);
            Assert.Same(jailed, ChipAt(1, 3));
            Assert.Equal(Vector3.zero, jailed.sprite.transform.localPosition);
            Assert.Equal(20, Moves);

            World.Tap("Cell_3x3");          // preset: R R jailed, then Y under an R
            ControlManager.Instance.TouchBegin(World.Find("Board"));    // a touch on no cell keeps the selection
            World.Tap("Cell_3x4");
            Settle();
            Assert.Equal(19, Moves);
            Assert.Equal(BoardIngredient.RedChip, TypeAt(1, 3));
            Assert.Null(CellAt(1, 3).SlotLayered);
        }

        // Level 9 presets a row of four, a column of four, a square, an L and a row of five, one swap each.
        [Fact]
        public void FourInARowMakeALineBombASquareTheToyBallAnLTheRoundBombFiveTheRainbow()
        {
            Enter(9);
            Chip[] top = { ChipAt(0, 7), ChipAt(1, 7), ChipAt(3, 7) };
            World.Drag("Cell_2x6", "Cell_2x7");
            Settle();
            Assert.IsType<VerticalBomb>(ChipAt(2, 7));
            Assert.All(new[] { 0, 1, 3 }, x => Assert.DoesNotContain(ChipAt(x, 7), top));    // refilled
            foreach (var (from, to, x, y, type, fall) in new[] {
                ("Cell_5x2", "Cell_6x2", 6, 1, typeof(HorizontalBomb), 6),
                ("Cell_5x5", "Cell_6x5", 5, 5, typeof(ToyBall), 4),
                ("Cell_0x4", "Cell_0x3", 0, 1, typeof(RoundBomb), 0),
                ("Cell_3x2", "Cell_3x1", 3, 1, typeof(RainbowYarn), 1) })
            {
                Again(9);
                Chip above = ChipAt(fall, 7);
                World.Drag(from, to);
                Settle();
                Assert.IsType(type, ChipAt(x, y));
                Assert.NotSame(above, ChipAt(fall, 7));    // fallen, and refilled from the top
            }
        }

        // Level 9 presets a horizontal bomb (1,6) over a vertical one (1,5), a rainbow (2,4), a round bomb
        // (3,4) and a toy ball (4,4).
        [Fact]
        public void EachSpecialFires()
        {
            Enter(9);
            Chip[] row6 = Enumerable.Range(0, 7).Select(x => ChipAt(x, 6)).ToArray();
            World.Tap("Cell_1x6");
            World.Tap("Cell_1x6");
            Settle();
            Assert.Empty(Chips().Intersect(row6));
            Assert.Equal(19, Moves);

            Again(9);
            Chip[] col0 = Enumerable.Range(1, 7).Where(y => y != 5).Select(y => ChipAt(0, y)).ToArray();
            World.Drag("Cell_1x5", "Cell_0x5");         // the vertical bomb onto a blue chip
            Settle();
            Assert.Empty(Chips().Intersect(col0));

            Again(9);
            Chip[] cyan = Chips().Where(c => c.type == BoardIngredient.CyanChip).ToArray();
            World.Drag("Cell_2x4", "Cell_1x4");         // the rainbow onto a cyan chip
            Settle();
            Assert.Empty(Chips().Intersect(cyan));
            Assert.True(Heard(said, "pt_sfx_ingame_block_5x1_use"));

            Again(9);
            Chip[] right = { ChipAt(5, 4), ChipAt(6, 4) };
            Chip round = ChipAt(3, 4);
            World.Drag("Cell_4x4", "Cell_5x4");         // the toy ball rolls right to the edge
            Settle();
            Assert.Empty(Chips().Intersect(right));
            Assert.Same(round, ChipAt(3, 4));

            Again(9);
            Chip[] both = Enumerable.Range(0, 7).Select(x => ChipAt(x, 5)).Concat(Enumerable.Range(1, 7).Select(y => ChipAt(1, y))).ToArray();
            World.Drag("Cell_1x6", "Cell_1x5");         // horizontal onto vertical: both fire where they land
            Settle();
            Assert.Empty(Chips().Intersect(both));
        }

        [Fact]
        public void AllGoalsMetPlaysTheFinaleThenTheClearPopupLeadsToTheLobbyWithTheLevelCleared()
        {
            Enter(1);
            Func<bool> finale = () => Heard(said, "pt_sfx_ingame_level_clear");
            for (int n = 0; n < 15 && !finale(); n++)
            {
                World.WaitUntil(() => IngameManager.Instance.isRunning && IngameManager.boardHandler.IsStableBoard() || finale(), 10);
                string[] m = finale() ? null : FindSwap((c, x, y) => c == BoardIngredient.RedChip || c == BoardIngredient.CyanChip ? 1 : 0);
                if (m != null) World.Drag(m[0], m[1]);
            }
            int left = Moves, start = said.Count;
            Assert.True(left > 0);
            Assert.True(World.WaitUntil(() => World.Find("PopupGameClear") != null, 30));
            Assert.Equal(new[] { 0, 0 }, Goals());
            Assert.Equal(0, Moves);             // each move left became a special
            Assert.True(said.Skip(start).Count(l => l.EndsWith(" pt_sfx_ingame_block_4x1_or_3x3_appear")) >= left);
            Assert.True(Heard(said, "pt_sfx_ingame_level_clear") && Heard(said, "pt_sfx_ingame_level_cleared"));
            World.Tap("PopupGameClear/btnOk");
            Assert.True(World.WaitUntil(() => World.Find("playBtn") != null, 10));
            World.Wait(5);
            Assert.Equal("# 2", World.TextOf("levelTxt"));
            Assert.Equal("90", World.TextOf("coinTxt"));
            Assert.Contains(said, l => l.Contains("LEVEL_CLEARED") && l.Contains("EXTRA_MOVE_PURCHASE=0"));
            Assert.Null(World.Find("Board"));
            LeftCleanly();
        }

        // Level 3's goals are the grass in columns 2-3: matches elsewhere run the moves out.
        static int AwayFromTheGrass(BoardIngredient c, int x, int y) => x == 2 || x == 3 ? -100 : y;

        [Fact]
        public void OutOfMovesAddingMovesPlaysOnGivingUpFailsAndRetryPlaysTheLevelAgain()
        {
            Enter(3);
            PlayUntilPopup(AwayFromTheGrass);
            Assert.NotNull(World.Find("PopupOutOfMoves"));
            World.Tap("PopupOutOfMoves/btnAddMoves");
            Assert.Equal(5, Moves);
            Assert.Equal(1, AppEventUtil.OUTOFMOVE_CNT);
            PlayUntilPopup(AwayFromTheGrass);
            World.Tap("PopupOutOfMoves/btnGiveUp");
            Assert.NotNull(World.Find("PopupGameFail"));
            Assert.True(Heard(said, "pt_sfx_ingame_level_fail"));
            Assert.Null(World.Find("Board"));

            World.Tap("PopupGameFail/btnRetry");
            Assert.True(World.WaitUntil(() => World.Find("PopupGameStartSlide") != null, 5));
            Assert.Equal(new[] { 4, 1 }, Goals());
            Assert.Equal(20, Moves);
            Assert.True(World.WaitUntil(() => World.Find("PopupTutorial/page_02") != null, 5));
            World.Tap("PopupTutorial/btnClose");
            World.Drag("Cell_1x2", "Cell_2x2");         // the preset grass match
            Settle();
            Assert.Equal(19, Moves);
            Assert.Equal(new[] { 2, 0 }, Goals());
            LeftCleanly();
        }

        [Fact]
        public void GivingUpAndClosingTheFailPopupReturnsToTheLobbyAsFailed()
        {
            Enter(3);
            PlayUntilPopup(AwayFromTheGrass);
            World.Tap("PopupOutOfMoves/btnGiveUp");
            World.Tap("PopupGameFail/btnClose");
            Assert.True(World.WaitUntil(() => World.Find("playBtn") != null, 10));
            Assert.Equal("# 3", World.TextOf("levelTxt"));
            Assert.Contains(said, l => l.Contains("LEVEL_FAILED"));
            Assert.Equal(0, AppEventUtil.OUTOFMOVE_CNT);
            LeftCleanly();
        }

        // A screen narrower than 16:9: the game camera's DynamicScreen keeps the 1280 width, and a drag still lands on its cells.
        [Fact]
        public void OnANarrowScreenTheCameraKeepsThe1280WidthAndTheCellsStillTakeASwap()
        {
            try
            {
                EngineHost.screenWidth = 1440;
                EngineHost.screenHeight = 1080;
                Enter(1);
                Camera cam = Container.Instance.gameCamera;
                Assert.Equal(480f, cam.orthographicSize, 3);
                Assert.True(cam.enabled);
                string[] m = FindSwap((c, x, y) => y);
                World.Drag(m[0], m[1]);
                Settle();
                Assert.Equal(14, Moves);
            }
            finally { EngineHost.screenWidth = 1280; EngineHost.screenHeight = 720; }
        }

        [Fact]
        public void TheOptionButtonLeavesTheLevelAsOut()
        {
            Enter(1);
            World.Tap("btnOption");
            Assert.True(World.WaitUntil(() => World.Find("playBtn") != null, 10));
            World.Wait(1);
            Assert.Equal("# 1", World.TextOf("levelTxt"));
            Assert.Null(World.Find("Board"));
            Assert.Contains(said, l => l.Contains("LEVEL_FAILED"));
            LeftCleanly();
        }
    }
}
