// Stand-in for the game's servers: starts the passport server, the game server and the chat server
// on 127.0.0.1 and holds the accounts they share while it runs (see README).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading.Tasks;

namespace Servers
{
    /// <summary>One player account: passport credentials plus the game data the game server keeps for it.</summary>
    public class Account
    {
        public string UserName, Password, Uid, Key, Udid;
        public string Timestamp;
        public string GsId;   // the game server the account last played on, as the game named it to the passport (none yet: the first)
        public DateTime LastLogin;   // the game server's last login of the account (none yet: default)
        public JsonObject UserInfo;   // reply of GetUserinfo for this account (nick, level, resources…)
        public bool NickSet;
        public string Telephone = string.Empty, PhoneCode, IdCard, RealName;   // account security (passport)
        public JsonArray Tickets;   // the account's mail (ticket.php)
        public HashSet<string> SubMazesCleared = new HashSet<string>();   // the mystic maze's sub-mazes ("2".."8") the account cleared
    }

    public class StandIns
    {
        public int PassportPort { get; private set; }
        public int GamePort { get; private set; }
        public int ChatPort { get; private set; }
        public int MatchPort { get; private set; }
        public int BattlePort { get; private set; }
        public string DataDir { get; private set; }
        /// <summary>How long the force battle lasts from the servers' start, in seconds (<c>$FORCE_BATTLE_SECONDS</c>, else 3725); then its results show.</summary>
        public int ForceBattleSeconds { get; set; } = int.TryParse(Environment.GetEnvironmentVariable("FORCE_BATTLE_SECONDS"), out int s) ? s : 3725;

        public string PassportUrl { get { return "http://127.0.0.1:" + PassportPort + "/pp/"; } }
        public string GameUrl { get { return "http://127.0.0.1:" + GamePort + "/"; } }

        public readonly Dictionary<string, Account> Accounts = new Dictionary<string, Account>();
        readonly object m_lock = new object();
        int m_n32NextUid = 10001;

        PassportServer m_passport;
        GameServer m_game;
        ChatServer m_chat;
        MatchServer m_match;
        internal BattleServer Battle { get; private set; }
        internal FriendOps Friends { get; private set; }

        /// <summary>Starts the three servers; a port of 0 picks a free one.</summary>
        public static StandIns Start(string dataDir, int passportPort, int gamePort, int chatPort, int tries = 5)
        {
            var s = new StandIns();
            s.DataDir = dataDir;
            s.PassportPort = passportPort != 0 ? passportPort : FreePort();
            s.GamePort = gamePort != 0 ? gamePort : FreePort();
            s.ChatPort = chatPort != 0 ? chatPort : FreePort();
            s.m_passport = new PassportServer(s);
            s.m_game = new GameServer(s);
            s.m_chat = new ChatServer(s);
            // The match and battle servers take free ports; the game server's peakwar replies point at them.
            s.MatchPort = FreePort();
            s.BattlePort = FreePort();
            s.m_match = new MatchServer(s);
            s.Battle = new BattleServer(s);
            s.Friends = new FriendOps(s);
            try
            {
                s.m_passport.Start();
                s.m_game.Start();
                s.m_chat.Start();
                s.m_match.Start();
                s.Battle.Start();
            }
            // A picked free port was taken (another test's servers) before it was bound: start on new ones.
            catch (Exception e) when ((e is HttpListenerException || e is SocketException) && tries > 1)
            {
                s.Stop();
                return Start(dataDir, passportPort, gamePort, chatPort, tries - 1);
            }
            return s;
        }

        public void Stop()
        {
            m_passport.Stop();
            m_game.Stop();
            m_chat.Stop();
            m_match.Stop();
            Battle.Stop();
        }

        public static int FreePort()
        {
            var l = new TcpListener(IPAddress.Loopback, 0);
            l.Start();
            int port = ((IPEndPoint)l.LocalEndpoint).Port;
            l.Stop();
            return port;
        }

        public Account FindByName(string name)
        {
            lock (m_lock) { Account a; return Accounts.TryGetValue(name, out a) ? a : null; }
        }

        public Account FindByKey(string key)
        {
            lock (m_lock)
            {
                foreach (var a in Accounts.Values)
                    if (a.Key == key) return a;
                return null;
            }
        }

        public Account FindByNick(string nick)
        {
            lock (m_lock)
            {
                foreach (var a in Accounts.Values)
                    if (a.NickSet && (string)a.UserInfo["NickName"] == nick) return a;
                return null;
            }
        }

        public List<Account> AllAccounts()
        {
            lock (m_lock) return new List<Account>(Accounts.Values);
        }

        /// <summary>Two accounts that are friends already (what a friend application agreed to gives).</summary>
        public void MakeFriends(Account a, Account b)
        {
            Friends.Befriend(a.Uid, b.Uid);
        }

        /// <summary>A card the account gains outside the game server's own replies (a playground prize).</summary>
        public void Gain(Account acc, string cardId) { m_game.Gain(acc, cardId); }

        public Account FindByUid(string uid)
        {
            lock (m_lock)
            {
                foreach (var a in Accounts.Values)
                    if (a.Uid == uid) return a;
                return null;
            }
        }

        /// <summary>The signature of the peak-war credentials the game server hands out and the match/battle servers check.</summary>
        public static string PeakSign(string host, string time, string uid)
        {
            return Convert.ToHexString(System.Security.Cryptography.MD5.HashData(Encoding.UTF8.GetBytes(host + time + uid + "peakwar"))).ToLowerInvariant();
        }

        public Account FindByUdid(string udid)
        {
            lock (m_lock)
            {
                foreach (var a in Accounts.Values)
                    if (a.Udid == udid) return a;
                return null;
            }
        }

        public Account Create(string name, string password, string udid)
        {
            lock (m_lock)
            {
                var a = new Account();
                a.Uid = (m_n32NextUid++).ToString();
                // A guest (name null) is named after its uid.
                name = name ?? "guest" + a.Uid;
                while (Accounts.ContainsKey(name))
                    name += "_";
                a.UserName = name;
                a.Password = password;
                a.Udid = udid;
                a.Key = Guid.NewGuid().ToString("N");
                a.Timestamp = DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
                a.UserInfo = (JsonObject)ReadData("user", "GetUserinfo")["data"];
                a.UserInfo["Uid"] = a.Uid;
                a.UserInfo["UserName"] = name;
                a.UserInfo["InviteCode"] = "INV" + a.Uid;   // the code friends enter to join by this player's invite
                Accounts[name] = a;
                return a;
            }
        }

        /// <summary>The reply file of one game-server operation: data/&lt;file&gt;.&lt;Op&gt;.json, or null.</summary>
        public JsonNode ReadData(string file, string op)
        {
            string path = Path.Combine(DataDir, file + "." + op + ".json");
            if (!File.Exists(path))
                return null;
            return JsonNode.Parse(File.ReadAllText(path));
        }

        /// <summary>The game servers the passport lists ("1" S1 and "2" S2), both this game server (S2 under the path s2/).</summary>
        public JsonObject[] ServerEntries()
        {
            return new[] { ServerEntry("1", GameUrl), ServerEntry("2", GameUrl + "s2/") };
        }

        JsonObject ServerEntry(string id, string url)
        {
            return new JsonObject
            {
                ["gsId"] = id, ["gsName"] = "S" + id, ["gsDesc"] = "S" + id, ["gsIp"] = url,
                ["gsChatIp"] = "127.0.0.1", ["gsChatPort"] = ChatPort.ToString(), ["gsPort"] = GamePort.ToString(),
                ["gsServiceType"] = "1", ["gsState"] = "1", ["gsPlatform"] = "wp8", ["gsServiceUrl"] = url,
                ["gsCreateDate"] = "2013-07-31", ["userCount"] = "0",
            };
        }

        // ---- shared HTTP plumbing ----
        internal static void Serve(HttpListener listener, Func<HttpListenerRequest, HttpListenerResponse, string> handler)
        {
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await listener.GetContextAsync(); }
                    catch { return; }
                    _ = Task.Run(() =>
                    {
                        string body;
                        try { body = handler(ctx.Request, ctx.Response); }
                        catch (Exception ex) { Console.Error.WriteLine(ex); ctx.Response.StatusCode = 500; body = ""; }
                        byte[] bytes = Encoding.UTF8.GetBytes(body);
                        ctx.Response.ContentType = "application/json; charset=utf-8";
                        ctx.Response.ContentLength64 = bytes.Length;
                        try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); } catch { }
                    });
                }
            });
        }

        internal static string ReadBody(HttpListenerRequest req)
        {
            using (var r = new StreamReader(req.InputStream, Encoding.UTF8))
                return r.ReadToEnd();
        }
    }
}
