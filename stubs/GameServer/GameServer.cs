// Stand-in for the game's server (not the server itself): answers the forms the client posts,
// path by path as ../shared/SERVER.md gives them, from state kept in memory. It listens on
// 127.0.0.1 only. Start it with `dotnet run --project stubs/GameServer -- PORT`.
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;

public class GameServer
{
    public class Player
    {
        public string ID, Name, Password, Email = "", PlayCharacter = "GokuBlackRose", State = "null", Party = "null", SID = "null", FirstLogin = "YES";
        public int Lvl, CharacterLvl = 1, Crystal = 100, Gold = 1000, ChargeCount, Victory, Loss, Killed;
        public float EXP;
        public HashSet<string> Characters = new HashSet<string> { "GokuBlackRose" };
        public float ATK { get { return Lvl + Victory + Killed + CharacterLvl * CharacterLvl + 2838; } }
    }
    public class Item { public string Name, Coin, State; public int Price, Sale; }
    public class Member { public string aid, PlayerID, Leader, State = "Waiting"; }
    public class Party { public string ID, Place; public List<Member> Members = new List<Member>(); }
    public class Request { public string aid, From, To, PartyID; }
    public class Row
    {
        public Player Player;
        public string State = "Alive", Doing = "Idle", Target = "null", px = "0", py = "0", pz = "0", rx = "0", ry = "0", rz = "0";
        public float HP;
        public int Killed;
    }
    public class Session { public string SID, Place, State = "Waiting"; public List<Player> Players = new List<Player>(); public List<Row> Rows = new List<Row>(); }

    public const int AdReward = 50;
    public readonly List<Player> Players = new List<Player>();
    public readonly List<Item> Store = new List<Item>
    {
        new Item { Name = "GokuBlackRose", Price = 5000, Sale = 0, Coin = "Gold", State = "OLD" },
        new Item { Name = "YoRHa", Price = 1000, Sale = 200, Coin = "Crystal", State = "NEW" },
    };
    public readonly List<(string aid, string A, string B)> Friends = new List<(string, string, string)>();
    public readonly List<Request> FriendRequests = new List<Request>();
    public readonly List<Request> PartyInvites = new List<Request>();
    public readonly List<Party> Parties = new List<Party>();
    public readonly List<Session> Sessions = new List<Session>();
    int ids;
    readonly Dictionary<string, Func<NameValueCollection, string>> paths;
    readonly HttpListener listener = new HttpListener();

    public static void Main(string[] args)
    {
        CultureInfo.DefaultThreadCurrentCulture = CultureInfo.InvariantCulture;
        new GameServer().Start(int.Parse(args[0]));
        Console.WriteLine("Game server stand-in on http://127.0.0.1:" + args[0]);
        Thread.Sleep(Timeout.Infinite);
    }

    public void Start(int port)
    {
        listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
        listener.Start();
        new Thread(() => { while (listener.IsListening) try { Answer(listener.GetContext()); } catch (Exception) { } }) { IsBackground = true }.Start();
    }

    public void Stop() { listener.Close(); }

    void Answer(HttpListenerContext context)
    {
        var form = HttpUtility.ParseQueryString(new StreamReader(context.Request.InputStream).ReadToEnd());
        var path = context.Request.Url.AbsolutePath;
        var at = path.IndexOf("/game/", StringComparison.Ordinal);
        string answer = null;
        lock (this)
            if (at >= 0 && paths.TryGetValue(path.Substring(at + 6), out var handle)) answer = handle(form);
        if (answer == null) context.Response.StatusCode = 404;
        var bytes = Encoding.UTF8.GetBytes(answer ?? "Not Found");
        context.Response.OutputStream.Write(bytes, 0, bytes.Length);
        context.Response.Close();
    }

    string NewID() { return (++ids).ToString(CultureInfo.InvariantCulture); }
    static string N(float f) { return f.ToString(CultureInfo.InvariantCulture); }
    static float F(string s) { float.TryParse(s, NumberStyles.Float, CultureInfo.InvariantCulture, out var f); return f; }
    public Player ByName(string name) { return Players.FirstOrDefault(p => p.Name == name); }
    public Player ByID(string id) { return Players.FirstOrDefault(p => p.ID == id); }
    Party PartyOf(string id) { return Parties.FirstOrDefault(p => p.ID == id); }
    Session SessionOf(string sid) { return Sessions.FirstOrDefault(s => s.SID == sid); }
    Row RowOf(Session s, string name) { return s?.Rows.FirstOrDefault(r => r.Player.Name == name); }
    Row RowFor(Session s, Player p)
    {
        var row = RowOf(s, p.Name);
        if (row == null) s.Rows.Add(row = new Row { Player = p, HP = p.ATK * 20 });
        return row;
    }

    string Record(Player p)
    {
        return "data is : ID:" + p.ID + ",Name:" + p.Name + ",PlayCharacter:" + p.PlayCharacter + ",State:" + p.State + ",Party:" + p.Party +
            ",SID:" + p.SID + ",Lvl:" + p.Lvl + ",CharacterLvl:" + p.CharacterLvl + ",EXP:" + N(p.EXP) + ",Crystal:" + p.Crystal + ",Gold:" + p.Gold +
            ",ChargeCount:" + p.ChargeCount + ",Victory:" + p.Victory + ",Loss:" + p.Loss + ",Killed:" + p.Killed + ",FirstLogin:" + p.FirstLogin + ",";
    }

    void Join(Session wanted, Player p, string sid, string place)
    {
        var s = wanted ?? Sessions.FirstOrDefault(x => x.Place == place && x.State == "Waiting" && x.Players.Count < 20);
        if (s == null) Sessions.Add(s = new Session { SID = sid, Place = place });
        s.Players.Add(p);
        p.SID = s.SID;
    }

    string LeaveParty(Player p, string nextLeader)
    {
        var party = PartyOf(p.Party);
        if (party == null) return "not in party";
        party.Members.RemoveAll(m => m.PlayerID == p.ID);
        p.Party = "null";
        foreach (var m in party.Members.Where(m => m.PlayerID == nextLeader)) m.Leader = "YES";
        if (party.Members.Count == 0) Parties.Remove(party);
        return "out from party";
    }

    public GameServer()
    {
        paths = new Dictionary<string, Func<NameValueCollection, string>>
        {
            ["OutGame/LoginSystem/Login.php"] = f =>
            {
                var p = ByName(f["Name"]);
                if (p == null) Players.Add(new Player { ID = NewID(), Name = f["Name"], Password = f["Password"] });
                else if (p.Password != f["Password"]) return "Wrong password";
                return "done";
            },
            ["Sys/PlayerData.php"] = f =>
            {
                var p = f["ID"] != "null" ? ByID(f["ID"]) : ByName(f["Name"]);
                return p == null ? "Player Not Exist" : Record(p);
            },
            ["OutGame/LoginSystem/Player/State.php"] = f => { var p = ByName(f["Name"]); if (p == null) return "Player Not Exist"; p.State = f["State"]; return "done"; },
            ["Sys/Player/State.php"] = f => { var p = ByID(f["ID"]); if (p == null) return "Player Not Exist"; p.State = f["State"]; return "done"; },
            ["OutGame/LoginSystem/Player/FirstLogin.php"] = f =>
            {
                var p = ByName(f["Name"]);
                if (p == null) return "Player Not Exist";
                p.FirstLogin = "NO";
                p.Characters.Add("YoRHa");
                return "done";
            },
            ["Sys/Player/UpLevel.php"] = f =>
            {
                var p = ByID(f["ID"]);
                if (p == null || p.EXP < (p.Lvl + 1) * 1000) return "Not enough EXP";
                p.EXP -= (p.Lvl + 1) * 1000;
                p.Lvl++;
                return "Up Level";
            },
            ["OutGame/LoginSystem/Changes/ReName.php"] = f =>
            {
                var p = ByID(f["ID"]);
                if (p == null) return "error , try again";
                if (ByName(f["Value"]) != null) return "Username Exists";
                p.Name = f["Value"];
                return "Successfully Changed";
            },
            ["OutGame/LoginSystem/Changes/ReEmail.php"] = f =>
            {
                var p = ByID(f["ID"]);
                if (p == null) return "error , try again";
                if (Players.Any(o => o.Email == f["Value"])) return "Email Exists";
                p.Email = f["Value"];
                return "Successfully Changed";
            },
            ["OutGame/LoginSystem/Changes/RePassword.php"] = f =>
            {
                var p = ByID(f["ID"]);
                if (p == null) return "error , try again";
                p.Password = f["Value"];
                return "Successfully Changed";
            },
            ["Sys/GetRewardAds.php"] = f => { var p = ByID(f["ID"]); if (p == null) return "error , try again"; p.Crystal += AdReward; return "done"; },
            ["Sys/Purchase.php"] = f =>
            {
                var p = ByID(f["ID"]);
                if (p == null) return "error , try again";
                if (f["Coin"] == "Gold") p.Gold += int.Parse(f["Value"]);
                else p.Crystal += int.Parse(f["Value"]);
                p.ChargeCount++;
                return "done";
            },

            ["OutGame/Store/Sync.php"] = f => "data is : " + string.Concat(Store.Select(i => "Name:" + i.Name + ",Price:" + i.Price + ",Sale:" + i.Sale + ",Coin:" + i.Coin + ",State:" + i.State + ",;")),
            ["OutGame/Store/Check.php"] = f => ByID(f["ID"])?.Characters.Contains(f["Name"]) == true ? "Item exist" : "Item not exist",
            ["OutGame/Store/Buy.php"] = f =>
            {
                var p = ByID(f["ID"]);
                var item = Store.FirstOrDefault(i => i.Name == f["Name"]);
                if (p == null || item == null) return "error , try again";
                int cost = item.Price - item.Sale;
                if ((item.Coin == "Gold" ? p.Gold : p.Crystal) < cost) return "Currency is not enough";
                if (item.Coin == "Gold") p.Gold -= cost; else p.Crystal -= cost;
                p.Characters.Add(item.Name);
                return "Character was purchased";
            },
            ["OutGame/Store/Equip.php"] = f =>
            {
                var p = ByID(f["ID"]);
                if (p == null || !p.Characters.Contains(f["Name"])) return "error , try again";
                p.PlayCharacter = f["Name"];
                return "Character Equipped";
            },

            ["OutGame/Friends/Sync.php"] = f =>
            {
                var mine = Friends.Where(x => x.A == f["ID"] || x.B == f["ID"]).ToList();
                return mine.Count == 0 ? "no friends" : "data is : " + string.Concat(mine.Select(x => "aid:" + x.aid + ",ID:" + (x.A == f["ID"] ? x.B : x.A) + ",;"));
            },
            ["OutGame/Friends/Requests.php"] = f =>
            {
                var r = FriendRequests.FirstOrDefault(x => x.To == ByName(f["Name"])?.ID);
                return r == null ? "no requests" : "data is : aid:" + r.aid + ",Inviter:" + ByID(r.From).Name + ",";
            },
            ["OutGame/Friends/Add.php"] = f =>
            {
                Player from = ByName(f["Inviter"]), to = ByName(f["Invited"]);
                if (from == null || to == null) return "Player Not Exists";
                if (Friends.Any(x => (x.A == from.ID && x.B == to.ID) || (x.A == to.ID && x.B == from.ID))) return "Already friends";
                if (FriendRequests.Any(x => (x.From == from.ID && x.To == to.ID) || (x.From == to.ID && x.To == from.ID))) return "Already invited";
                FriendRequests.Add(new Request { aid = NewID(), From = from.ID, To = to.ID });
                return "Friend request sent";
            },
            ["OutGame/Friends/Replay.php"] = f =>
            {
                var r = FriendRequests.FirstOrDefault(x => x.aid == f["RequestID"] && x.To == f["PlayerID"]);
                if (r == null) return "error , try again";
                FriendRequests.Remove(r);
                if (f["Replay"] != "Accept") return "Invitation canceled";
                Friends.Add((NewID(), r.From, r.To));
                return "Friend added";
            },

            ["OutGame/Party/Create.php"] = f =>
            {
                var p = ByID(f["PlayerID"]);
                if (p == null || p.Party != "null") return "error , try again";
                Parties.Add(new Party { ID = f["ID"], Place = f["Place"], Members = { new Member { aid = NewID(), PlayerID = p.ID, Leader = "YES" } } });
                p.Party = f["ID"];
                return "party created";
            },
            ["OutGame/Party/Out.php"] = f => ByID(f["PlayerID"]) is Player p ? LeaveParty(p, f["NextLeader"]) : "not in party",
            ["OutGame/Party/Sync.php"] = f =>
            {
                var party = PartyOf(f["ID"]);
                return party == null ? "Party Not Exists" : "data is : " + string.Concat(party.Members.Select(m =>
                    "aid:" + m.aid + ",ID:" + party.ID + ",PlayerID:" + m.PlayerID + ",Leader:" + m.Leader + ",State:" + m.State + ",Place:" + party.Place + ",;"));
            },
            ["OutGame/Party/Requests.php"] = f =>
            {
                var r = PartyInvites.FirstOrDefault(x => x.To == ByName(f["Name"])?.ID);
                return r == null ? "no requests" : "data is : aid:" + r.aid + ",PartyID:" + r.PartyID + ",Inviter:" + ByID(r.From).Name + ",";
            },
            ["OutGame/Party/Invite.php"] = f =>
            {
                Player from = ByName(f["Inviter"]), to = ByName(f["Invited"]);
                var party = PartyOf(f["PartyID"]);
                if (from == null || to == null || party == null) return "Player Not Exists";
                if (to.Party != "null") return "Player in party";
                if (party.Members.Count >= 5) return "Party Full";
                if (PartyInvites.Any(x => x.To == to.ID && x.PartyID == party.ID)) return "Already invited";
                PartyInvites.Add(new Request { aid = NewID(), From = from.ID, To = to.ID, PartyID = party.ID });
                return "Player successfully invited";
            },
            ["OutGame/Party/Replay.php"] = f =>
            {
                var r = PartyInvites.FirstOrDefault(x => x.aid == f["RequestID"] && x.To == f["PlayerID"]);
                if (r == null) return "error , try again";
                PartyInvites.Remove(r);
                if (f["Replay"] != "Accept") return "Invitation canceled";
                var party = PartyOf(r.PartyID);
                if (party == null) return "Party Not Exists";
                if (party.Members.Count >= 5) return "Party Full";
                party.Members.Add(new Member { aid = NewID(), PlayerID = r.To, Leader = "NO" });
                ByID(r.To).Party = party.ID;
                return "Joined";
            },
            ["OutGame/Party/SetLeader.php"] = f =>
            {
                var party = PartyOf(f["ID"]);
                var me = party?.Members.FirstOrDefault(m => m.PlayerID == f["MyID"] && m.Leader == "YES");
                var next = party?.Members.FirstOrDefault(m => m.PlayerID == f["PlayerID"]);
                if (me == null || next == null) return "error , try again";
                me.Leader = "NO";
                next.Leader = "YES";
                return "The leader was changed";
            },
            ["OutGame/Party/ChangePlace.php"] = f => { var party = PartyOf(f["ID"]); if (party == null) return "Party Not Exists"; party.Place = f["Place"]; return "done"; },
            ["OutGame/Party/ChangeState.php"] = f =>
            {
                var m = PartyOf(f["ID"])?.Members.FirstOrDefault(x => x.PlayerID == f["PlayerID"]);
                if (m == null) return "Party Not Exists";
                m.State = f["State"];
                return "done";
            },

            ["OutGame/Play/SoloJoin.php"] = f =>
            {
                var p = ByID(f["ID"]);
                if (p == null) return "error , try again";
                Join(null, p, f["RandomSID"], f["Place"]);
                return "done";
            },
            ["OutGame/Play/PartyJoin.php"] = f =>
            {
                var party = PartyOf(f["Party"]);
                if (party == null) return "Party Not Exists";
                if (party.Members.Any(m => m.Leader != "YES" && m.State != "Ready")) return "The party is not ready";
                Session s = null;
                foreach (var key in f.AllKeys.Where(k => k.StartsWith("ID") && f[k] != "null"))
                    if (ByID(f[key]) is Player p)
                    {
                        Join(s, p, f["RandomSID"], f["Place"]);
                        s = SessionOf(p.SID);
                    }
                return "done";
            },
            ["OutGame/Play/Sync.php"] = f => SessionOf(f["ID"]) is Session s ? "data is : Players:" + s.Players.Count + ",State:" + s.State + "," : "error , try again",
            ["OutGame/Play/Playing.php"] = f =>
            {
                var s = SessionOf(f["SID"]);
                if (s == null) return "error , try again";
                if (s.Players.Select(p => p.Party == "null" ? p.ID : "party " + p.Party).Distinct().Count() < 2) return "done";
                s.State = "Playing";
                foreach (var p in s.Players) RowFor(s, p);
                return "done";
            },
            ["OutGame/Play/Out.php"] = f =>
            {
                var s = SessionOf(f["SID"]);
                var p = ByName(f["Name"]);
                if (s == null || p == null || s.State != "Waiting") return "error , try again";
                foreach (var leaving in f["Party"] == "null" ? new List<Player> { p } : Players.Where(o => o.Party == f["Party"]).ToList())
                    if (s.Players.Remove(leaving)) leaving.SID = "null";
                if (s.Players.Count == 0) Sessions.Remove(s);
                return "done";
            },

            ["InGame/Sync.php"] = f =>
            {
                var s = SessionOf(f["SID"]);
                var p = ByName(f["Name"]);
                if (s == null || p == null) return "error , try again";
                var row = RowFor(s, p);
                row.Doing = f["Doing"]; row.Target = f["Target"];
                row.px = f["px"]; row.py = f["py"]; row.pz = f["pz"]; row.rx = f["rx"]; row.ry = f["ry"]; row.rz = f["rz"];
                return "data is : " + string.Concat(s.Rows.Select(r =>
                    "Name:" + r.Player.Name + ",State:" + r.State + ",Doing:" + r.Doing + ",PlayCharacter:" + r.Player.PlayCharacter + ",Party:" + r.Player.Party +
                    ",Target:" + r.Target + ",ATK:" + N(r.Player.ATK) + ",DEF:" + N(r.Player.ATK / 3) + ",HP:" + N(r.HP) + ",S0:1,S1:1,S2:1,S3:1" +
                    ",px:" + r.px + ",py:" + r.py + ",pz:" + r.pz + ",rx:" + r.rx + ",ry:" + r.ry + ",rz:" + r.rz + ",Killed:" + r.Killed + ",;"));
            },
            ["InGame/State.php"] = f =>
            {
                var row = RowOf(SessionOf(f["SID"]), f["Name"]);
                if (row == null) return "error , try again";
                if (row.State != "Dead") row.State = f["State"];
                return "done";
            },
            ["InGame/MinusHP.php"] = f =>
            {
                var s = SessionOf(f["SID"]);
                Row row = RowOf(s, f["Name"]), target = RowOf(s, f["Target"]);
                if (row == null || target == null) return "error , try again";
                target.HP -= F(f["ATK"]);
                if (target.HP > 0) return "done";
                target.HP = 0;
                target.State = "Dead";
                row.Killed++;
                return "done Killed";
            },
            ["InGame/PlusHP.php"] = f =>
            {
                var row = RowOf(SessionOf(f["SID"]), f["Name"]);
                if (row == null) return "error , try again";
                row.HP = F(f["FullHP"]);
                return "done";
            },
            ["InGame/Reward.php"] = f =>
            {
                var p = ByName(f["Name"]);
                if (p == null) return "error , try again";
                p.EXP += F(f["EXP"]);
                p.Gold += (int)F(f["Gold"]);
                p.Crystal += (int)F(f["Crystal"]);
                if (f["State"] == "Victory") p.Victory++; else p.Loss++;
                p.Killed += RowOf(SessionOf(p.SID), p.Name)?.Killed ?? 0;
                return "done";
            },
            ["InGame/Out.php"] = f =>
            {
                var s = SessionOf(f["SID"]);
                var p = ByName(f["Name"]);
                if (p == null) return "error , try again";
                var row = RowOf(s, p.Name);
                if (row != null) row.State = "Dead";
                s?.Players.Remove(p);
                p.SID = "null";
                return "out";
            },
        };
    }
}
