using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// A fresh start of the game through the host, as a player drives it, with what it logs
public abstract class Play : IDisposable
{
    /// <summary>
    /// Shared by every test; the assembly setting runs tests one at a time because the engine and
    /// host are static.
    /// </summary>
    protected static readonly FramingServer framing = new FramingServer(Path.Combine(AppContext.BaseDirectory, "accounts.txt"));
    protected readonly List<string> log = new List<string>();
    /// <summary>
    /// A new folder per test, deleted in Dispose, so no saves carry over.
    /// </summary>
    readonly string data = Path.Combine(Path.GetTempPath(), "fractioquest-" + Guid.NewGuid());

    protected Play()
    {
        Application.persistentDataPath = data;
        // A fixed seed makes random motion repeat from run to run.
        UnityEngine.Random.InitState(7);
        Engine.log += log.Add;
    }

    protected void Start(string scene = "App/Intro") => Host.Start(scene, framing.Url);

    protected string Run(params string[] commands)
    {
        string shown = "";
        // Only the last command's output is returned.
        foreach (string command in commands) shown = Host.Run(command);
        return shown;
    }

    protected static GameObject Find(string path) => Host.Find(path);

    // A server that takes requests and never answers: FramingSave waits on it
    protected static TcpListener Silent()
    {
        // Port 0 lets the system pick a free port, read back by Url.
        TcpListener silent = new TcpListener(IPAddress.Loopback, 0);
        silent.Start();
        return silent;
    }

    protected static string Url(TcpListener server) => "http://127.0.0.1:" + ((IPEndPoint)server.LocalEndpoint).Port;

    // From the intro to the main menu, logged in
    protected void LogIn()
    {
        Start();
        Run("wait 2.1", "click Login/Box/Username", "type pupil", "key Tab", "type fractions", "key Return", "wait 1");
    }

    public virtual void Dispose()
    {
        // Unsubscribed before the reset so this test's log doesn't collect the next test's output.
        Engine.log -= log.Add;
        Engine.Reset();
        if (Directory.Exists(data)) Directory.Delete(data, true);
    }
}
