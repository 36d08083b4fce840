using System;
using UnityEngine;

namespace DorteRiaTests
{
    /// <summary>A fresh engine and an empty save folder for each test; printed lines are kept in output; the world is
    /// shut down after. The steps a new player takes from the prologue into the lobby.</summary>
    public abstract class EngineTest : IDisposable
    {
        protected readonly string save = Path.Combine(Path.GetTempPath(), "DorteRiaTest_" + Guid.NewGuid().ToString("N"));
        protected readonly List<string> output = new List<string>();

        protected EngineTest()
        {
            Directory.CreateDirectory(save);
            EngineHost.persistentDataPath = save;
            EngineHost.output = output.Add;
            EngineHost.Reset();
        }

        public virtual void Dispose()
        {
            World.Shutdown();
            EngineHost.output = Console.WriteLine;
            try { Directory.Delete(save, true); } catch (IOException) { }
        }

        // The prologue's name, typed and confirmed.
        protected static void GiveName(string name)
        {
            World.Type("nameInput", name);
            World.Tap("confirmBtn");
        }

        // Taps the dialogue board until it has slid away.
        protected static void TapDialogue()
        {
            for (int i = 0; i < 10 && World.Find("boardBtn") != null; i++) { World.Tap("boardBtn"); World.Wait(1); }
            Assert.Null(World.Find("boardBtn"));
        }

        // A new player, Ann, through the prologue and the start dialogue into the lobby (no servers).
        protected void EnterLobby()
        {
            World.Boot(save, false);
            World.Wait(10);
            GiveName("Ann");
            World.Wait(10);
            TapDialogue();
            World.Wait(2);
        }

        // The lobby's play button, then the play popup's.
        protected static void PressPlay()
        {
            World.Tap("playBtn");
            World.Wait(1);
            World.Tap("PopupGamePlay/playBtn");
        }
    }
}
