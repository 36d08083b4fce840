using System;
using System.Collections.Generic;
using System.IO;
using DorteRia;
using DorteRiaStart;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace DorteRiaTests
{
    // The match-3 level, played from a new player's start: the prologue, the lobby's play button, then
    // taps and drags on the cells by name (Cell_<x>x<y>, x right, y up).
    public class LevelTests : IDisposable
    {
        readonly string save = Path.Combine(Path.GetTempPath(), "DorteRiaLevel_" + Guid.NewGuid().ToString("N"));
        readonly List<string> said = new List<string>();
        readonly ITestOutputHelper log;

        public LevelTests(ITestOutputHelper o) { log = o; EngineHost.output = said.Add; }

        public void Dispose()
        {
            World.Shutdown();
            EngineHost.output = Console.WriteLine;
            try { Directory.Delete(save, true); } catch (IOException) { }
        }

        // ---------------------------------------------------------------- the way in

        // A new player: name, the opening dialogue, then level gid from the lobby's play button.
        void Enter(int gid, bool closeTutorial = true)
        {
            World.Boot(save, false);
            World.Wait(10);
            if (World.Find("nameInput") == null)
            {
                var tm = typeof(DG.Tweening.Tween).Assembly.GetType("DG.Tweening.Core.TweenManager");
                var tw = (System.Collections.IList)tm.GetField("tweens", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null);
                throw new Exception("tweens " + tw.Count + " last " + tm.GetField("lastTickFrame", System.Reflection.BindingFlags.Static | System.Reflection.BindingFlags.NonPublic).GetValue(null) + " frame " + EngineHost.frameCount + " ts " + Time.timeScale);
            }
            World.Type("nameInput", "Ann");
            World.Tap("confirmBtn");
            World.Wait(10);
            while (World.Find("boardBtn") != null) { World.Tap("boardBtn"); World.Wait(1); }
            World.Wait(2);
            if (gid != 1) DataManager.Instance.GetUserData().basicUserData.SetGIDForDebugger(gid);
            Play(closeTutorial);
        }

        // From the lobby: the play button, the play popup's button, the start slide, the tutorial.
        static void Play(bool closeTutorial = true)
        {
            World.Tap("playBtn");
            World.Wait(1);
            World.Tap("PopupGamePlay/playBtn");
            Assert.True(World.WaitUntil(() => World.Find("PopupGameStartSlide") != null, 10));
            Assert.True(World.WaitUntil(() => IngameManager.Instance.isRunning, 10));
            World.Wait(0.5f);
            if (closeTutorial && World.Find("PopupTutorial") != null) World.Tap("PopupTutorial/btnClose");
        }

        static Cell CellAt(int x, int y) => IngameManager.boardHandler.GetCell(x, y);
        static string Name(int x, int y) => "Cell_" + x + "x" + y;
        static BoardIngredient TypeAt(int x, int y)
        {
            Cell c = CellAt(x, y);
            return c && c.GetChip() ? c.GetChip().type : BoardIngredient.None;
        }
        static int Moves => int.Parse(World.TextOf("TxtMoveCount"));
        static void Settle() => World.WaitUntil(() => IngameManager.boardHandler.IsStableBoard(), 10);

        // A swap of two plain chips that lines up three, the one that scores best (by the colour lined up
        // and the place of the first cell); null if none.
        static string[] FindMove(Func<BoardIngredient, int, int, int> score)
        {
            string[] best = null;
            int bestScore = int.MinValue;
            for (int x = 0; x < Board.width; x++)
                for (int y = 0; y < Board.height; y++)
                    foreach (var (dx, dy) in new[] { (1, 0), (0, 1) })
                    {
                        int x2 = x + dx, y2 = y + dy;
                        BoardIngredient a = TypeAt(x, y), b = TypeAt(x2, y2);
                        if (!Utils.IsColorChip(a) || !Utils.IsColorChip(b) || a == b) continue;
                        if (CellAt(x, y).SlotLayered || CellAt(x2, y2).SlotLayered) continue;
                        Func<int, int, BoardIngredient> t = (i, j) =>
                            i == x && j == y ? b : i == x2 && j == y2 ? a : TypeAt(i, j);
                        foreach (var (px, py, c) in new[] { (x, y, b), (x2, y2, a) })
                        {
                            if (Line(t, px, py, c) < 3 || score(c, px, py) <= bestScore) continue;
                            bestScore = score(c, px, py);
                            best = new[] { Name(x, y), Name(x2, y2) };
                        }
                    }
            return best;
        }

        // Plays matches chosen by score until a popup ends the turn loop; returns the moves made.
        int PlayUntilPopup(Func<BoardIngredient, int, int, int> score, int max = 40)
        {
            int n = 0;
            while (n < max && World.Find("PopupGameClear") == null && World.Find("PopupOutOfMoves") == null)
            {
                World.WaitUntil(() => IngameManager.Instance.isRunning && IngameManager.boardHandler.IsStableBoard()
                                      || World.Find("PopupGameClear") != null || World.Find("PopupOutOfMoves") != null, 30);
                if (!IngameManager.Instance.isRunning) { World.Wait(1); continue; }
                string[] m = FindMove(score);
                if (m == null) { World.Wait(1); continue; }
                World.Drag(m[0], m[1]);
                World.Wait(1);
                n++;
            }
            World.Wait(1);
            return n;
        }

        static int Line(Func<int, int, BoardIngredient> t, int x, int y, BoardIngredient c)
        {
            int h = 1, v = 1;
            for (int i = x - 1; t(i, y) == c; i--) h++;
            for (int i = x + 1; t(i, y) == c; i++) h++;
            for (int j = y - 1; t(x, j) == c; j--) v++;
            for (int j = y + 1; t(x, j) == c; j++) v++;
            return Math.Max(h, v);
        }

        static string Dump()
        {
            var sb = new System.Text.StringBuilder();
            for (int y = Board.height - 1; y >= 0; y--)
            {
                for (int x = 0; x < Board.width; x++)
                {
                    Cell c = CellAt(x, y);
                    if (!c) continue;
                    string t = TypeAt(x, y).ToString();
                    sb.Append((t.Length > 6 ? t.Substring(0, 6) : t).PadRight(7));
                    if (c.SlotBase is Block || c.SlotLayered || c.SlotCarpet) sb.Append("+");
                }
                sb.Append('\n');
            }
            return sb.ToString();
        }

        static string Goals()
        {
            var sb = new System.Text.StringBuilder();
            foreach (var kv in IngameManager.levelProperty.listClearCondition)
                sb.Append(kv.Key + "=" + kv.Value.GetType().GetField("conditionCount", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Public)?.GetValue(kv.Value) + " ");
            return sb.ToString() + " moves " + World.TextOf("TxtMoveCount");
        }

        static string Objs(params (int, int)[] cells)
        {
            var sb = new System.Text.StringBuilder();
            foreach (var (x, y) in cells)
            {
                Cell c = CellAt(x, y);
                sb.Append("(" + x + "," + y + ")=" + (c ? c.name + ":" + (c.GetChip() ? c.GetChip().name : "-") + "@" + c.transform.position : "null") + " ");
            }
            return sb.ToString();
        }

        [Fact]
        public void Scratch()
        {
            Enter(7);
            int n = 0;
            while (World.Find("PopupOutOfMoves") == null && World.Find("PopupGameClear") == null && n++ < 30)
            {
                World.WaitUntil(() => IngameManager.Instance.isRunning && IngameManager.boardHandler.IsStableBoard(), 10);
                string[] m = FindMove((c, x, y) => c == BoardIngredient.RedChip || c == BoardIngredient.GreenChip ? -100 : y);
                World.Drag(m[0], m[1]);
                if (Moves == 0) break;
                World.Wait(0.2f);
            }
            World.WaitUntil(() => World.Find("PopupOutOfMoves") != null, 10); log.WriteLine(Goals() + " n=" + n); Assert.NotNull(World.Find("PopupOutOfMoves"));
            said.Clear();
            log.WriteLine(World.Tap("PopupOutOfMoves/btnGiveUp"));
            log.WriteLine(World.Tap("PopupGameFail/btnRetry"));
            World.Wait(8);
            log.WriteLine(Dump());
            int cells = 0;
            foreach (var go in World.ActiveObjects()) if (go.GetComponent<Cell>() != null) { cells++; var c = go.GetComponent<Cell>(); if (go.name != "Cell_" + c.pos.x + "x" + c.pos.y || IngameManager.boardHandler.GetCell(c.pos.x, c.pos.y) != c) log.WriteLine("bad " + go.name + " " + c.pos.x + "," + c.pos.y); }
            log.WriteLine("cells " + cells + " dict " + IngameManager.boardHandler.board.cells.Count);
            log.WriteLine(string.Join("\n", said.FindAll(l => !l.Contains("SESSION") && !l.Contains("_strUID"))));
        }
    }
}
