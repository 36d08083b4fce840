// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB): init and app-event analytics. Nothing is sent;
// each logged event is printed through EngineHost.output and kept in FB.loggedEvents.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Facebook.Unity
{
    public delegate void InitDelegate();
    public delegate void HideUnityDelegate(bool isUnityShown);

    public static class FB
    {
        static readonly List<LoggedAppEvent> events = new List<LoggedAppEvent>();

        public static bool IsInitialized { get; private set; }

        // Initialises at once, then calls onInitComplete.
        public static void Init(InitDelegate onInitComplete = null, HideUnityDelegate onHideUnity = null, string authResponse = null)
        {
            IsInitialized = true;
            if (onInitComplete != null)
                onInitComplete();
        }

        public static void ActivateApp()
        {
            if (!IsInitialized)
                throw new InvalidOperationException("FB.Init() has not been called");
        }

        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            if (!IsInitialized)
                throw new InvalidOperationException("FB.Init() has not been called");
            var copy = parameters != null ? new Dictionary<string, object>(parameters) : new Dictionary<string, object>();
            events.Add(new LoggedAppEvent(logEvent));

            var sb = new StringBuilder("[FB] LogAppEvent ").Append(logEvent);
            if (valueToSum.HasValue)
                sb.Append(' ').Append(valueToSum.Value.ToString(CultureInfo.InvariantCulture));
            sb.Append(" {");
            bool first = true;
            foreach (var kv in copy)
            {
                if (!first) sb.Append(", ");
                first = false;
                sb.Append(kv.Key).Append('=').Append(Convert.ToString(kv.Value, CultureInfo.InvariantCulture));
            }
            sb.Append('}');
            EngineHost.output?.Invoke(sb.ToString());
        }

        // Host-side (tests): every event logged since the last HostReset, in order.
        public static IReadOnlyList<LoggedAppEvent> loggedEvents { get { return events; } }

        // Host-side (tests): back to "not initialised", logged events cleared.
        public static void HostReset()
        {
            IsInitialized = false;
            events.Clear();
        }
    }

    // Host-side (tests): one FB.LogAppEvent call.
    public sealed class LoggedAppEvent
    {
        public readonly string name;

        internal LoggedAppEvent(string name)
        {
            this.name = name;
        }
    }
}
