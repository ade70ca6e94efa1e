using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>One client: the host's scene, against a game server stand-in of its own, in this process.</summary>
public class Game : IDisposable
{
    public readonly GameServer Server = new GameServer();
    readonly string url;
    static readonly HttpClient client = new HttpClient();

    public Game()
    {
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        Server.Start(port);
        url = "http://127.0.0.1:" + port;
        PlayerPrefs.DeleteAll();
        // A new app: the billing controller that Purchaser keeps in a static is not there yet.
        typeof(Purchaser).GetField("m_StoreController", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
        Host.Setup(url);
    }

    public void Dispose() { Server.Stop(); }

    public string Screen { get { return Host.Show(); } }

    public void Tap(string command)
    {
        Assert.Equal("", Host.Command(command));
        Host.Wait(Host.FrameTime);
    }

    public void Wait(float seconds) { Host.Wait(seconds); }

    /// <summary>Runs frames until the condition holds; fails after the given seconds of game time.</summary>
    public void Until(Func<bool> condition, float seconds = 10, string what = "condition")
    {
        for (float t = 0; !condition(); t += Host.FrameTime)
        {
            Assert.True(t < seconds, what + " did not come; the screen:\n" + Screen);
            Host.Wait(Host.FrameTime);
        }
    }

    public void UntilShown(string text, float seconds = 10) { Until(() => Screen.Contains(text), seconds, "'" + text + "'"); }

    public void SignIn(string name, string password = "pw")
    {
        Tap("Launcher.Name " + name);
        Tap("Launcher.Password " + password);
        Tap("Launcher.Login");
        UntilShown(name + "[");
        Wait(2.5f);
    }

    /// <summary>Another player joins the host player's party by that player's posts; the answer to the accept.</summary>
    public string Join(string name)
    {
        var party = Player("alice").Party;
        Post("OutGame/Party/Invite.php", "PartyID", party, "Inviter", "alice", "Invited", name);
        var invite = Server.PartyInvites.Find(i => i.To == Player(name).ID);
        return Post("OutGame/Party/Replay.php", "Replay", "Accept", "RequestID", invite.aid, "PartyID", party, "PlayerID", Player(name).ID);
    }

    public T Find<T>() { return Host.Scene().SelectMany(r => r.GetComponentsInChildren<T>()).FirstOrDefault(); }

    public GameServer.Player Player(string name) { return Server.ByName(name); }

    /// <summary>The server stand-in answers the path as a lost request (404) while the condition holds; gives the count of posts to it.</summary>
    public Func<int> Fail(string path, Func<bool> lost)
    {
        var paths = (Dictionary<string, Func<NameValueCollection, string>>)typeof(GameServer).GetField("paths", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Server);
        var answer = paths[path];
        int posts = 0;
        lock (Server) paths[path] = form => { posts++; return lost() ? null : answer(form); };
        return () => posts;
    }

    /// <summary>A post of another client, straight to the server stand-in.</summary>
    public string Post(string path, params string[] fields)
    {
        var form = new List<KeyValuePair<string, string>> { new KeyValuePair<string, string>("serverPassword", "****") };
        for (int i = 0; i < fields.Length; i += 2) form.Add(new KeyValuePair<string, string>(fields[i], fields[i + 1]));
        return client.PostAsync(url + "/games/JevoyOnline/game/" + path, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }
}
