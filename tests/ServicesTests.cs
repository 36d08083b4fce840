using System;
using System.IO;
using System.Linq;
using DorteRia;
using DorteRiaStart;
using UnityEngine;
using Xunit;
using Xunit.Abstractions;

namespace DorteRiaTests
{
    public class ServicesTests : IDisposable
    {
        readonly string save = Path.Combine(Path.GetTempPath(), "DorteRiaSvc_" + Guid.NewGuid().ToString("N"));
        readonly ITestOutputHelper log;
        public ServicesTests(ITestOutputHelper o) { log = o; EngineHost.output = s => log.WriteLine(s); }
        public void Dispose() { World.Shutdown(); EngineHost.output = Console.WriteLine; try { Directory.Delete(save, true); } catch (IOException) { } }

        [Fact]
        public void Scratch2()
        {
            World.Boot(save);
            World.Wait(3);
            bool ok = false, fail = false;
            NetworkManager.Instance.WaitSample(() => ok = true, () => fail = true);
            log.WriteLine("after call ok=" + ok + " cover=" + CoverManager.Instance.gameObject.activeSelf);
            World.Wait(0.1f);
            log.WriteLine("ok=" + ok + " fail=" + fail + " cover=" + CoverManager.Instance.gameObject.activeSelf);
            foreach (var p in World.Server.GamePackets) log.WriteLine(string.Join(",", p.Select(kv => kv.Key + "=" + kv.Value)));
            log.WriteLine("irv=" + IRVManager.Instance.currentNetStatus + " url=" + InternetReachabilityVerifier.checkUrl);
            NetworkManager.Instance.SendSample();
            World.Wait(0.1f);
            foreach (var p in World.Server.GamePackets) log.WriteLine(string.Join(",", p.Select(kv => kv.Key + "=" + kv.Value)));
            log.WriteLine(string.Join("\n", Directory.GetFiles(save, "*", SearchOption.AllDirectories)));
            foreach (var p in World.Server.JandiPosts) log.WriteLine(p);
            log.WriteLine("count=" + World.Server.GamePackets.Count);
            World.Server.Stop();
            NetworkManager.Instance.WaitSample(() => ok = true, () => fail = true);
            World.Wait(1f);
            log.WriteLine(World.Screen());
        }

        [Fact]
        public void Scratch()
        {
            World.Boot(save);
            World.Wait(3);
            World.Type("nameInput", "Ann");
            World.Tap("confirmBtn");
            World.Wait(8);
            log.WriteLine(World.Screen());
            Container.Instance.Reconnect();
            World.Wait(15);
            log.WriteLine(World.Screen());
        }
    }
}
