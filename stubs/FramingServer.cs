// Stand-in for the Framing server, which can't be had here: a plain sign-in and save service on
// loopback. POST /login (username, password) answers the participant, or a refusal, from the accounts
// file; POST /save (participant_id, topics) records the results of a logged-in participant.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

public class FramingServer : IDisposable
{
    readonly HttpListener listener = new HttpListener();
    readonly Dictionary<string, string[]> accounts = new Dictionary<string, string[]>();

    public string Url { get; }
    // Each save: the participant, then the topics as they came
    public ConcurrentQueue<string> Saves { get; } = new ConcurrentQueue<string>();
    public event Action<string> saved;

    // accounts: a line a pupil, "username<TAB>password<TAB>participant id"
    public FramingServer(string accountsFile)
    {
        foreach (string line in File.ReadAllLines(accountsFile).Skip(1))
        {
            string[] account = line.Split('\t');
            if (account.Length == 3) accounts[account[0]] = account;
        }
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        int port = ((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        Url = "http://127.0.0.1:" + port;
        listener.Prefixes.Add(Url + "/");
        listener.Start();
        Task.Run(Serve);
    }

    async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try { context = await listener.GetContextAsync(); } catch { return; }
            string body = new StreamReader(context.Request.InputStream).ReadToEnd();
            Dictionary<string, string> form = body.Split('&', StringSplitOptions.RemoveEmptyEntries).Select(p => p.Split('=', 2))
                .ToDictionary(p => WebUtility.UrlDecode(p[0]), p => p.Length > 1 ? WebUtility.UrlDecode(p[1]) : "");
            (int status, string reply) = Answer(context.Request.Url.AbsolutePath, form);
            byte[] bytes = Encoding.UTF8.GetBytes(reply);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }
    }

    (int, string) Answer(string path, Dictionary<string, string> form)
    {
        form.TryGetValue("username", out string user);
        form.TryGetValue("password", out string password);
        form.TryGetValue("participant_id", out string participant);
        if (path == "/login")
            return user != null && accounts.TryGetValue(user, out string[] account) && account[1] == password
                ? (200, "{\"participant_id\":\"" + account[2] + "\"}")
                : (403, "{\"error\":\"Wrong username or password\"}");
        if (path == "/save" && accounts.Values.Any(a => a[2] == participant))
        {
            string save = participant + " " + form["topics"];
            Saves.Enqueue(save);
            saved?.Invoke(save);
            return (200, "{}");
        }
        return path == "/save" ? (403, "{\"error\":\"Not logged in\"}") : (404, "{\"error\":\"Not found\"}");
    }

    public void Dispose() => listener.Close();
}
