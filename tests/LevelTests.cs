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
            World.Type("nameInput", "Ann");
            World.Tap("confirmBtn");
            World.Wait(10);
            while (World.Find("boardBtn") != null) { World.Tap("boardBtn"); World.Wait(1); }
            World.Wait(2);
            if (gid != 1) DataManager.Instance.GetUserData().basicUserData.SetGIDForDebugger(gid);
            World.Tap("playBtn");
            World.Wait(1);
            World.Tap("PopupGamePlay/playBtn");
            Assert.True(World.WaitUntil(() => IngameManager.Instance.isRunning, 15));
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

        // A swap of two plain chips that lines up three, preferring the given colours; null if none.
        static string[] FindMove(params BoardIngredient[] prefer)
        {
            string[] best = null;
            int bestScore = -1;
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
                            if (Line(t, px, py, c) < 3) continue;
                            int score = Array.IndexOf(prefer, c) >= 0 ? 1 : 0;
                            if (score > bestScore) { bestScore = score; best = new[] { Name(x, y), Name(x2, y2) }; }
                        }
                    }
            return best;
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

        [Fact]
        public void Scratch()
        {
            Enter(1);
            log.WriteLine(World.Screen());
        }
    }
}
