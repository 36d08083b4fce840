// Stand-in for Best HTTP (BestHTTP.HTTPRequest, HTTPResponse, HTTPMethods, HTTPRequestStates), handed on to
// System.Net.Http. Send() starts the request on a worker (short timeouts) and returns, as Best HTTP does; a coroutine
// that yields the request resumes once it is finished. The first poll gives the request up to FirstPollWait of real
// time, so a prompt server answers within the frame it was asked in (runs repeat); a slower one leaves it pending
// for later frames. Form fields go as application/x-www-form-urlencoded.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post
    }

    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }

    // Yielding a request in a coroutine waits until it is finished (Best HTTP's IEnumerator).
    public sealed class HTTPRequest : IEnumerator
    {
        static readonly TimeSpan ConnectTimeout = TimeSpan.FromSeconds(5);
        static readonly TimeSpan RequestTimeout = TimeSpan.FromSeconds(5);
        static readonly TimeSpan FirstPollWait = TimeSpan.FromSeconds(0.5);   // how long the first poll waits for an answer
        static HttpClient client;

        Task running;
        bool polled;

        readonly List<KeyValuePair<string, string>> headers = new List<KeyValuePair<string, string>>();
        readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public HTTPRequest(Uri uri)
        {
            Uri = uri;
            MethodType = HTTPMethods.Get;
            State = HTTPRequestStates.Initial;
        }

        public Uri Uri { get; set; }
        public HTTPMethods MethodType { get; set; }
        public HTTPRequestStates State { get { return state; } private set { state = value; } }
        public Exception Exception { get; private set; }
        public HTTPResponse Response { get; private set; }
        volatile HTTPRequestStates state;
        public bool IsRedirected { get; set; }
        public int RedirectCount { get; set; }
        public int Downloaded { get; set; }
        public int DownloadLength { get; set; }

        public void SetHeader(string name, string value)
        {
            headers.RemoveAll(h => string.Equals(h.Key, name, StringComparison.OrdinalIgnoreCase));
            headers.Add(new KeyValuePair<string, string>(name, value));
        }

        // Fields stay on the request (as in Best HTTP) until it is cleared.
        public void AddField(string fieldName, string value)
        {
            fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }

        public void ClearForm() { fields.Clear(); }

        public HTTPRequest Send()
        {
            State = HTTPRequestStates.Processing;
            Exception = null;
            Response = null;
            polled = false;
            var message = new HttpRequestMessage(MethodType == HTTPMethods.Post ? HttpMethod.Post : HttpMethod.Get, Uri);
            if (MethodType == HTTPMethods.Post || fields.Count > 0)
                message.Content = new FormUrlEncodedContent(fields);
            foreach (var h in headers)
            {
                // The form's own Content-Type stands (the body is url-encoded).
                if (string.Equals(h.Key, "Content-Type", StringComparison.OrdinalIgnoreCase))
                    continue;
                if (!message.Headers.TryAddWithoutValidation(h.Key, h.Value) && message.Content != null)
                    message.Content.Headers.TryAddWithoutValidation(h.Key, h.Value);
            }
            running = Task.Factory.StartNew(() => Perform(message), TaskCreationOptions.LongRunning);   // its own thread, not the pool
            return this;
        }

        // On the worker: the exchange, then the result and, last, the state.
        void Perform(HttpRequestMessage message)
        {
            using var cts = new CancellationTokenSource(RequestTimeout);
            try
            {
                using HttpResponseMessage res = Client.Send(message, HttpCompletionOption.ResponseContentRead, cts.Token);
                byte[] data = res.Content.ReadAsByteArrayAsync(cts.Token).GetAwaiter().GetResult();
                Response = new HTTPResponse(data);
                Downloaded = DownloadLength = data.Length;
                State = HTTPRequestStates.Finished;
            }
            catch (OperationCanceledException e) when (cts.IsCancellationRequested)
            {
                Exception = e;
                State = HTTPRequestStates.TimedOut;
            }
            catch (Exception e) when (IsConnectTimeout(e))
            {
                Exception = e;
                State = HTTPRequestStates.ConnectionTimedOut;
            }
            catch (Exception e)
            {
                Exception = e;
                State = HTTPRequestStates.Error;
            }
            finally
            {
                message.Dispose();
            }
        }

        static bool IsConnectTimeout(Exception e)
        {
            for (Exception x = e; x != null; x = x.InnerException)
                if (x is TimeoutException || x is OperationCanceledException)
                    return true;
            return false;
        }

        static HttpClient Client
        {
            get
            {
                if (client == null)
                {
                    var handler = new SocketsHttpHandler { ConnectTimeout = ConnectTimeout, UseProxy = false, AllowAutoRedirect = true };
                    client = new HttpClient(handler) { Timeout = System.Threading.Timeout.InfiniteTimeSpan };
                }
                return client;
            }
        }

        bool IsFinished
        {
            get
            {
                return State >= HTTPRequestStates.Finished;
            }
        }

        object IEnumerator.Current { get { return null; } }
        bool IEnumerator.MoveNext()
        {
            if (!polled && running != null && !IsFinished)
                running.Wait(FirstPollWait);
            polled = true;
            return !IsFinished;
        }
        void IEnumerator.Reset() { }
    }

    public sealed class HTTPResponse
    {
        readonly byte[] data;
        string text;

        internal HTTPResponse(byte[] data)
        {
            this.data = data;
        }

        public string DataAsText
        {
            get { return text ?? (text = data == null ? null : Encoding.UTF8.GetString(data)); }
        }
    }
}
