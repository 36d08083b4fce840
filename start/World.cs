// The host's part of a Unity player, as a library: Program and the tests drive the game through this class
// exactly alike. Boot builds the prefab templates, registers the scene builder, starts the stand-in servers and
// loads the Container scene as the player loads scene 0; then time runs only when asked (60 frames a second of
// simulated time), so runs repeat.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using DorteRia;
using DorteRiaServers;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace DorteRiaStart
{
    public static class World
    {
        public const int FPS = 60;

        /// <summary>The stand-in servers (game API, map tool, team-chat webhook, reachability ping), or null.</summary>
        public static StandInServer Server { get; private set; }
        public static bool IsBooted { get; private set; }
        static bool _bootedBefore;

        /// <summary>
        /// Starts the game from scratch with its save folder (Application.persistentDataPath: PlayerPrefs file,
        /// local data, log). Two boots on the same folder share the player's progress. One frame runs, in which
        /// the Container scene loads and its Awake starts everything else.
        /// </summary>
        public static void Boot(string saveFolder, bool startServers = true)
        {
            if (IsBooted) Shutdown();
            string save = Path.GetFullPath(saveFolder);
            Directory.CreateDirectory(save);
            EngineHost.persistentDataPath = save;
            EngineHost.Reset();
            DG.Tweening.DOTween.Clear();        // the last run's tweens (DOTween's list outlives EngineHost.Reset)
            if (_bootedBefore) ResetGameStatics();  // a first boot has nothing to reset (and must not build them early)
            _bootedBefore = true;
            FB.HostReset();

            EngineHost.sceneBuilder = Scenes.Build;
            Prefabs.Build();
            if (startServers) StartServers();
            else InternetReachabilityVerifier.checkUrl = null;

            IsBooted = true;
            SceneManager.LoadScene("Container", LoadSceneMode.Single);
            EngineHost.Step(1f / FPS);
        }

        /// <summary>Quits as the player does (OnApplicationQuit), then clears the engine; the servers stop.</summary>
        public static void Shutdown()
        {
            if (IsBooted)
            {
                EngineHost.SendApplicationQuit();
                PlayerPrefs.Save();
            }
            EngineHost.Reset();
            EngineHost.sceneBuilder = null;
            IsBooted = false;
            if (Server != null) { Server.Stop(); Server = null; }
        }

        // ---------------------------------------------------------------- the device

        /// <summary>Runs that many seconds of game time, at 60 frames a second.</summary>
        public static void Wait(float seconds) => EngineHost.Run(seconds, FPS);

        /// <summary>Runs frames until the condition holds or maxSeconds pass; true if it held.</summary>
        public static bool WaitUntil(Func<bool> condition, float maxSeconds) => EngineHost.RunUntil(condition, maxSeconds, FPS);

        /// <summary>Taps the first active object of that name (see Device.Find for "A/B" paths).</summary>
        public static string Tap(string name) => Device.Tap(name);
        public static string Drag(string from, string to) => Device.Drag(from, to);
        public static string Type(string name, string text) => Device.Type(name, text);
        public static string Key(string name) => Device.Key(name);
        public static string Screen() => Device.Screen();
        public static GameObject Find(string name) => Device.Find(name);
        public static List<GameObject> ActiveObjects() => Device.ActiveObjects();

        /// <summary>The text the first active object of that name shows, or null.</summary>
        public static string TextOf(string name)
        {
            GameObject go = Find(name);
            if (go == null) return null;
            var input = go.GetComponent<UnityEngine.UI.InputField>();
            if (input != null) return input.text;
            var text = go.GetComponent<UnityEngine.UI.Text>();
            return text != null ? text.text : null;
        }

        /// <summary>
        /// One command of the device, as Program reads them: wait SECONDS | tap NAME | drag NAME1 NAME2 |
        /// type NAME TEXT | key escape | screen | reconnect (the game's Container.Reconnect, which no screen of this
        /// source calls). Returns what to print (errors as "error: ...").
        /// </summary>
        public static string Execute(string line)
        {
            string l = line.Trim();
            if (l.Length == 0 || l.StartsWith("#")) return null;
            string[] w = l.Split((char[])null, 3, StringSplitOptions.RemoveEmptyEntries);
            string cmd = w[0].ToLowerInvariant();
            try
            {
                switch (cmd)
                {
                    case "wait":
                        if (w.Length < 2 || !float.TryParse(w[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float s))
                            return "error: wait SECONDS";
                        Wait(s);
                        return null;
                    case "tap":
                        if (w.Length < 2) return "error: tap NAME";
                        return Tap(l.Substring(w[0].Length).Trim());
                    case "drag":
                        if (w.Length < 3) return "error: drag NAME1 NAME2";
                        return Drag(w[1], w[2]);
                    case "type":
                        if (w.Length < 2) return "error: type NAME TEXT";
                        return Type(w[1], w.Length > 2 ? w[2] : "");
                    case "key":
                        if (w.Length < 2) return "error: key NAME";
                        return Key(w[1]);
                    case "screen":
                        return Screen().TrimEnd('\n');
                    case "reconnect":
                        Container.Instance.Reconnect();
                        return "reconnect: Container.Reconnect";
                    default:
                        return "error: unknown command '" + w[0] + "' (wait, tap, drag, type, key, screen, reconnect)";
                }
            }
            catch (InvalidOperationException e)
            {
                return "error: " + e.Message;
            }
        }

        // ---------------------------------------------------------------- setup

        static void StartServers()
        {
            try
            {
                if (Server == null || !Server.IsRunning) Server = new StandInServer().Start();
            }
            catch (Exception e)
            {
                EngineHost.output?.Invoke("[start] stand-in servers not started: " + e.Message);
                Server = null;
                InternetReachabilityVerifier.checkUrl = null;
                return;
            }
            NetworkManager.NETWORK_URL = Server.ApiUrl;
            NetworkManagerOLD.DEFAULT_URL = Server.BaseUrl;
            NetworkManagerOLD.DEFAULT_MAPTOOL_URL = Server.MapToolUrl;
            AppEventBase.JANDI_WEBHOOK_URL = Server.JandiUrl;
            InternetReachabilityVerifier.checkUrl = Server.PingUrl;
        }

        // A new run in the same process starts without the last run's singletons (EngineHost.Reset destroys the
        // objects without OnDestroy, so SingletonForGameObject.Release never cleared them).
        static void ResetGameStatics()
        {
            foreach (System.Type t in Kit.GameAssembly.GetTypes())
                for (System.Type b = t; b != null; b = b.BaseType)
                    if (b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition() == typeof(SingletonForGameObject<>))
                        b.GetField("singletonInstance", BindingFlags.Static | BindingFlags.Public)?.SetValue(null, null);
                    else if (b.IsGenericType && !b.ContainsGenericParameters && b.GetGenericTypeDefinition() == typeof(Singleton<>) && b.GetGenericArguments()[0] == t)
                        ResetFields(b.GetProperty("Instance").GetValue(null), Activator.CreateInstance(t, true), t, b);
        }

        // A plain Singleton<T> lives as long as the process (e.g. LocalPacketManager keeps the last run's
        // save folder): its fields go back to those of a new instance.
        static void ResetFields(object live, object fresh, System.Type t, System.Type stop)
        {
            for (; t != stop; t = t.BaseType)
                foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    f.SetValue(live, f.GetValue(fresh));
        }
    }
}
