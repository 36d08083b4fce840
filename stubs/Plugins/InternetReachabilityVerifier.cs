// Stand-in for the Internet Reachability Verifier asset (InternetReachabilityVerifier): reports whether the game's
// server answers. Every few seconds of game time (and on Check()) it sends a short HTTP GET to checkUrl: an answer
// gives NetVerified, none gives Offline; statusChangedDelegate is raised on each change. checkUrl null = verified.
using System;
using System.Net.Http;
using System.Threading;
using UnityEngine;

public class InternetReachabilityVerifier : MonoBehaviour
{
    public enum Status
    {
        Offline,
        NetVerified
    }

    public delegate void StatusChangedDelegate(Status newStatus);

    // Host-side (start/tests): the URL that stands for "the server is reachable"; null means always verified.
    public static string checkUrl { get; set; }
    // Host-side (start/tests): seconds of game time between two checks.
    public static float checkPeriod = 5f;

    static HttpClient client;

    public StatusChangedDelegate statusChangedDelegate;

    Status _status = Status.Offline;
    bool firstUpdateDone;
    float untilNextCheck;

    public Status status
    {
        get { return _status; }
    }

    void Update()
    {
        // The first check waits one frame, so that listeners added in Start hear it (the real check is asynchronous).
        if (!firstUpdateDone)
        {
            firstUpdateDone = true;
            return;
        }
        untilNextCheck -= Time.deltaTime;
        if (untilNextCheck <= 0f)
            Check();
    }

    // Host-side (start/tests): checks now and raises statusChangedDelegate if the status changed.
    public void Check()
    {
        untilNextCheck = checkPeriod;
        SetStatus(Probe(checkUrl) ? Status.NetVerified : Status.Offline);
    }

    void SetStatus(Status s)
    {
        if (s == _status)
            return;
        _status = s;
        StatusChangedDelegate d = statusChangedDelegate;
        if (d == null)
            return;
        try { d(s); }
        catch (Exception e) { Debug.LogException(e); }
    }

    static bool Probe(string url)
    {
        if (url == null)
            return true;
        try
        {
            if (client == null)
                client = new HttpClient(new SocketsHttpHandler { ConnectTimeout = TimeSpan.FromSeconds(2), UseProxy = false })
                    { Timeout = Timeout.InfiniteTimeSpan };
            using var cts = new CancellationTokenSource(TimeSpan.FromSeconds(2));
            using var req = new HttpRequestMessage(HttpMethod.Get, url);
            using HttpResponseMessage res = client.Send(req, HttpCompletionOption.ResponseHeadersRead, cts.Token);
            return true;    // any answer counts
        }
        catch (Exception)
        {
            return false;
        }
    }
}
