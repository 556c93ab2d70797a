// Stand-in for the game server's friend.php operations that depend on the accounts: the friends and
// friend applications each account has, kept while the server runs. Search finds accounts by nickname,
// Apply files an application with the other account, DisposeFriendApply (agree / reject) answers one,
// DelFriend ends a friendship, GetFriends / GetFriendApplys / GetAddFriends list them, Shield gives the
// details of the players on a blacklist (their uids joined by '_'). fenergy.php: SendFEnergy sends a friend energy
// once, GetFEnergy collects (once) the energy a friend sent, one point, into the account's Energy.
using System.Collections.Generic;
using System.Text.Json.Nodes;

namespace Servers
{
    class FriendOps
    {
        readonly StandIns m_servers;
        readonly Dictionary<string, List<string>> m_friends = new Dictionary<string, List<string>>();
        readonly Dictionary<string, List<string>> m_applys = new Dictionary<string, List<string>>();   // uid -> applicants
        readonly HashSet<string> m_sent = new HashSet<string>(), m_collected = new HashSet<string>();   // "from>to": energy sent, collected

        public FriendOps(StandIns servers) { m_servers = servers; }

        /// <summary>The reply data of friend.php?do=op for the account, or null where the data file answers.</summary>
        public JsonObject Handle(string op, JsonObject fields, Account acc)
        {
            lock (this)
            {
                var friends = List(m_friends, acc.Uid);
                m_viewer = acc.Uid;
                switch (op)
                {
                    case "GetFriends":
                        return new JsonObject { ["Friends"] = Rows(friends), ["Applys"] = new JsonArray(), ["FriendNum"] = friends.Count, ["FriendNumMax"] = 20 };
                    case "GetFriendApplys":
                        return new JsonObject { ["FriendApplys"] = Rows(List(m_applys, acc.Uid)) };
                    case "GetAddFriends":
                        {
                            var others = new List<string>();
                            foreach (var a in m_servers.AllAccounts())
                                if (a.Uid != acc.Uid && a.NickSet && !friends.Contains(a.Uid)) others.Add(a.Uid);
                            return new JsonObject { ["AddFriends"] = Rows(others) };
                        }
                    case "Search":
                        {
                            string nick = Str(fields, "NickName");
                            var found = new List<string>();
                            foreach (var a in m_servers.AllAccounts())
                                if (a.NickSet && nick.Length > 0 && ((string)a.UserInfo["NickName"]).Contains(nick)) found.Add(a.Uid);
                            return new JsonObject { ["Friends"] = Rows(found) };
                        }
                    case "Apply":
                        {
                            string to = Str(fields, "FUid");
                            var applys = List(m_applys, to);
                            if (m_servers.FindByUid(to) != null && !applys.Contains(acc.Uid) && !friends.Contains(to)) applys.Add(acc.Uid);
                            return new JsonObject();
                        }
                    case "DisposeFriendApply":
                        {
                            string from = Str(fields, "ApplyUid");
                            if (List(m_applys, acc.Uid).Remove(from) && Str(fields, "type") == "agree")
                            {
                                friends.Add(from);
                                List(m_friends, from).Add(acc.Uid);
                            }
                            return new JsonObject();
                        }
                    case "Shield":
                        {
                            var blocked = new List<string>(Str(fields, "Uids").Split('_', System.StringSplitOptions.RemoveEmptyEntries));
                            return new JsonObject { ["Friends"] = Rows(blocked) };
                        }
                    case "DelFriend":
                        {
                            string other = Str(fields, "FUid");
                            friends.Remove(other);
                            List(m_friends, other).Remove(acc.Uid);
                            return new JsonObject();
                        }
                    case "SendFEnergy":
                        if (friends.Contains(Str(fields, "Fid"))) m_sent.Add(acc.Uid + ">" + Str(fields, "Fid"));
                        return new JsonObject();
                    case "GetFEnergy":
                        {
                            string key = Str(fields, "Fid") + ">" + acc.Uid;
                            if (m_sent.Contains(key) && m_collected.Add(key))
                                acc.UserInfo["Energy"] = (int)acc.UserInfo["Energy"] + 1;
                            return new JsonObject();
                        }
                }
                return null;
            }
        }

        public void Befriend(string uid1, string uid2)
        {
            lock (this)
            {
                List(m_friends, uid1).Add(uid2);
                List(m_friends, uid2).Add(uid1);
            }
        }

        /// <summary>The user info field FriendApplyNum: the account's open applications.</summary>
        public int ApplyCount(Account acc)
        {
            lock (this) return List(m_applys, acc.Uid).Count;
        }

        public int FriendCount(Account acc)
        {
            lock (this) return List(m_friends, acc.Uid).Count;
        }

        string m_viewer;   // the account asking: its energy sent to each row's player, and left to collect from it

        JsonArray Rows(List<string> uids)
        {
            var rows = new JsonArray();
            foreach (string uid in uids)
            {
                Account a = m_servers.FindByUid(uid);
                if (a == null) continue;
                var u = a.UserInfo;
                rows.Add(new JsonObject
                {
                    ["Uid"] = a.Uid, ["NickName"] = u["NickName"]?.DeepClone(), ["Level"] = u["Level"]?.DeepClone(),
                    ["Avatar"] = u["Avatar"]?.DeepClone() ?? "0", ["Sex"] = u["Sex"]?.DeepClone() ?? "0", ["Coins"] = u["Coins"]?.DeepClone() ?? 0,
                    ["Rank"] = 0, ["Win"] = 0, ["Lose"] = 0, ["LegionName"] = "", ["LastLogin"] = 0, ["FEnergySend"] = m_sent.Contains(m_viewer + ">" + a.Uid) ? 0 : 1,
                    ["FEnergySurplus"] = m_sent.Contains(a.Uid + ">" + m_viewer) && !m_collected.Contains(a.Uid + ">" + m_viewer) ? 1 : 0,
                });
            }
            return rows;
        }

        static List<string> List(Dictionary<string, List<string>> d, string uid)
        {
            List<string> l;
            if (!d.TryGetValue(uid, out l)) d[uid] = l = new List<string>();
            return l;
        }

        static string Str(JsonObject o, string k)
        {
            var v = o[k];
            return v == null ? string.Empty : v.ToString();
        }
    }
}
