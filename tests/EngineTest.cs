using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace DorteRiaTests
{
    /// <summary>A fresh engine and an empty save folder for each test; printed lines are kept in output.</summary>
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
            EngineHost.Reset();
            EngineHost.output = Console.WriteLine;
            try { Directory.Delete(save, true); } catch (IOException) { }
        }
    }
}
