// Stand-in for the game's servers, in one HttpListener on 127.0.0.1 that the start program and the tests run in-process:
//  - the game server's api.php (NetworkManager, InAppPurchaser): form posts; cmd "gameInfo" -> {"result":true,"spec":{"option":[]}},
//    the version check (device_id, no cmd) -> {"result":true}, cmd "purchase" -> {"result":<the billing store says paid>};
//  - the map tool (NetworkManagerOLD): form field "data" = {"cmd":"load","param":{"start":N,"end":N}} -> the level files
//    <LevelFolder>/<gid>.json as {"result":"true","error":0,"game":[...]};
//  - the Jandi team chat's incoming webhook (AppEventBase): keeps each JSON post;
//  - GET /ping (or /) answers 200, for a reachability check.
// What arrives is kept in lists for the tests; a test may hold the game server's answers (HoldApi) to see the game wait.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Newtonsoft.Json.Linq;
using UnityEngine.Purchasing;

namespace DorteRiaServers
{
    public class StandInServer : IDisposable
    {
        public const string ApiPath = "/ppr_server/api.php";
        public const string MapToolPath = "/maptool";
        public const string JandiPath = "/jandi";
        public const string PingPath = "/ping";

        /// <summary>Folder of the level files; default the copy beside the program (Resources/LevelJson).</summary>
        public string LevelFolder = Path.Combine(AppContext.BaseDirectory, "Resources", "LevelJson");

        readonly object _lock = new object();
        readonly List<Dictionary<string, string>> _gamePackets = new List<Dictionary<string, string>>();
        readonly List<string> _jandiPosts = new List<string>();
        readonly List<string> _mapToolRequests = new List<string>();
        readonly ManualResetEventSlim _apiAnswers = new ManualResetEventSlim(true);
        HttpListener _listener;

        public int Port { get; private set; }
        public bool IsRunning { get { return _listener != null && _listener.IsListening; } }
        public string BaseUrl { get { return "http://127.0.0.1:" + Port + "/"; } }
        public string ApiUrl { get { return "http://127.0.0.1:" + Port + ApiPath; } }
        public string MapToolUrl { get { return "http://127.0.0.1:" + Port + MapToolPath; } }
        public string JandiUrl { get { return "http://127.0.0.1:" + Port + JandiPath; } }
        public string PingUrl { get { return "http://127.0.0.1:" + Port + PingPath; } }

        /// <summary>Form fields of every post to api.php, in arrival order (nested values as JSON text).</summary>
        public List<Dictionary<string, string>> GamePackets { get { lock (_lock) return new List<Dictionary<string, string>>(_gamePackets); } }
        /// <summary>Body of every post to the webhook, in arrival order.</summary>
        public List<string> JandiPosts { get { lock (_lock) return new List<string>(_jandiPosts); } }
        /// <summary>Request JSON of every map-tool post.</summary>
        public List<string> MapToolRequests { get { lock (_lock) return new List<string>(_mapToolRequests); } }

        /// <summary>For tests: posts to api.php are taken in but not answered until ReleaseApi (at most 10 s).</summary>
        public void HoldApi() { _apiAnswers.Reset(); }
        public void ReleaseApi() { _apiAnswers.Set(); }

        /// <summary>A port nobody listens on now.</summary>
        public static int FreePort()
        {
            TcpListener l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        /// <summary>Starts listening on 127.0.0.1:port (0 = a free port). Starting again after Stop keeps the port and the lists.</summary>
        public StandInServer Start(int port = 0)
        {
            if (IsRunning) return this;
            Port = port != 0 ? port : (Port != 0 ? Port : FreePort());
            _listener = new HttpListener();
            _listener.Prefixes.Add(BaseUrl);
            _listener.Start();
            HttpListener listener = _listener;
            Task.Run(() => Loop(listener));
            return this;
        }

        public void Stop()
        {
            _apiAnswers.Set();
            HttpListener listener = _listener;
            _listener = null;
            if (listener == null) return;
            try { listener.Stop(); listener.Close(); } catch (Exception) { }
        }

        public void Dispose() { Stop(); }

        async Task Loop(HttpListener listener)
        {
            while (listener.IsListening)
            {
                HttpListenerContext ctx;
                try { ctx = await listener.GetContextAsync(); }
                catch (Exception) { return; }
                _ = Task.Factory.StartNew(() => Handle(ctx), TaskCreationOptions.LongRunning);   // a held answer keeps no pool thread
            }
        }

        void Handle(HttpListenerContext ctx)
        {
            try
            {
                string path = ctx.Request.Url.AbsolutePath.TrimEnd('/');
                string body;
                using (StreamReader reader = new StreamReader(ctx.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();

                if (ctx.Request.HttpMethod == "GET")
                {
                    if (path == "" || path == PingPath) Reply(ctx, 200, "ok");
                    else Reply(ctx, 404, "");
                    return;
                }
                if (path == ApiPath)
                {
                    string answer = Api(ReadFields(ctx.Request.ContentType, body));
                    _apiAnswers.Wait(TimeSpan.FromSeconds(10));
                    Reply(ctx, 200, answer);
                }
                else if (path == MapToolPath) Reply(ctx, 200, MapTool(ReadFields(ctx.Request.ContentType, body)));
                else if (path == JandiPath)
                {
                    lock (_lock) _jandiPosts.Add(body);
                    Reply(ctx, 200, "{}");
                }
                else Reply(ctx, 404, "");
            }
            catch (Exception e)
            {
                try { Reply(ctx, 500, e.Message); } catch (Exception) { }
            }
        }

        string Api(Dictionary<string, string> fields)
        {
            lock (_lock) _gamePackets.Add(fields);
            string cmd;
            fields.TryGetValue("cmd", out cmd);
            if (cmd == "gameInfo") return "{\"result\":true,\"spec\":{\"option\":[]}}";
            if (cmd == "purchase")
            {
                string receipt;
                bool paid = false;
                if (fields.TryGetValue("receipt", out receipt) && !string.IsNullOrEmpty(receipt))
                    paid = BillingStore.IsPaid((string)JObject.Parse(receipt)["TransactionID"]);
                return paid ? "{\"result\":true}" : "{\"result\":false}";
            }
            if (cmd == null && fields.ContainsKey("device_id")) return "{\"result\":true}";
            return "{\"result\":false}";
        }

        string MapTool(Dictionary<string, string> fields)
        {
            string data;
            if (!fields.TryGetValue("data", out data)) return "{\"result\":\"false\",\"error\":400}";
            lock (_lock) _mapToolRequests.Add(data);
            JObject req = JObject.Parse(data);
            if ((string)req["cmd"] != "load") return "{\"result\":\"false\",\"error\":400}";
            int start = (int)req["param"]["start"], end = (int)req["param"]["end"];
            JArray game = new JArray();
            for (int gid = start; gid <= end; ++gid)
            {
                string file = Path.Combine(LevelFolder, gid + ".json");
                if (!File.Exists(file)) return "{\"result\":\"false\",\"error\":404}";
                game.Add(JObject.Parse(File.ReadAllText(file)));
            }
            JObject res = new JObject { ["result"] = "true", ["error"] = 0, ["game"] = game };
            return res.ToString(Newtonsoft.Json.Formatting.None);
        }

        /// <summary>Fields of a form post: multipart, url-encoded, or a JSON object (top level; nested values as JSON text).</summary>
        static Dictionary<string, string> ReadFields(string contentType, string body)
        {
            Dictionary<string, string> fields = new Dictionary<string, string>();
            contentType = contentType ?? "";
            int b = contentType.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
            if (contentType.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) && b >= 0)
            {
                string boundary = "--" + contentType.Substring(b + 9).Trim('"');
                foreach (string part in body.Split(new[] { boundary }, StringSplitOptions.None))
                {
                    int headEnd = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    int n = part.IndexOf("name=\"", StringComparison.Ordinal);
                    if (headEnd < 0 || n < 0 || n > headEnd) continue;
                    string name = part.Substring(n + 6, part.IndexOf('"', n + 6) - n - 6);
                    string value = part.Substring(headEnd + 4);
                    if (value.EndsWith("\r\n")) value = value.Substring(0, value.Length - 2);
                    fields[name] = value;
                }
            }
            else if (body.TrimStart().StartsWith("{"))
            {
                foreach (KeyValuePair<string, JToken> kv in JObject.Parse(body))
                    fields[kv.Key] = kv.Value.Type == JTokenType.String ? (string)kv.Value : kv.Value.ToString(Newtonsoft.Json.Formatting.None);
            }
            else
            {
                foreach (string pair in body.Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string key = eq < 0 ? pair : pair.Substring(0, eq);
                    string value = eq < 0 ? "" : pair.Substring(eq + 1);
                    fields[Uri.UnescapeDataString(key.Replace('+', ' '))] = Uri.UnescapeDataString(value.Replace('+', ' '));
                }
            }
            return fields;
        }

        static void Reply(HttpListenerContext ctx, int status, string text)
        {
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = "application/json; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            ctx.Response.OutputStream.Write(bytes, 0, bytes.Length);
            ctx.Response.OutputStream.Close();
        }
    }
}
