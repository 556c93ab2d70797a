// Stand-in for the game's TCP match battle server (MatchGameServer.cs), framing and layouts as in
// MatchServer.cs. It holds the rooms the matchmaker opened: players (and spectators) log in and join a
// room; once both players are in, each gets the battle's start (data/matchbattle.Init.json with the two
// players' uuids, nicknames and levels filled in); a spectator who joins gets it at once, with the turns played so far
// (BattleRefresh_Notify). Round ends, status changes and chat lines are relayed
// to the room; a surrender ends the battle with the other player as winner. Each player's turn (ManualBattle_Req)
// gets the room the next turn of the battle's record (data/matchbattle.Turns.json), the last with the winner. No
// battle rules are run. A contest's end carries the bonus of the record (ExtData: BonusWin / BonusLose). The rooms still
// being played are the watch list (peakwarmaster.php?do=GetList).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text.Json.Nodes;

namespace Servers
{
    class BattleServer
    {
        const ushort Login = 101, LoginAck = 102, Heart = 103, Join = 104, JoinAck = 105, InitNotify = 106, RefreshNotify = 107, ResultNotify = 108,
            PlayFinish = 109, PlayFinishNotify = 110, ManualBattle = 111, StatusChange = 112, StatusNotify = 113, Chat = 114, ChatNotify = 115;
        const int OK = 0, NotYourRoom = 2, RoomNotMatch = 3, BattleOver = 9;
        const short Surrender = 5;

        public class Room
        {
            public string Id, Sign, UidA, NickA, UidB, NickB, HostA, HostB;
            public int Time, Turn, Mode;   // mode 1 exercise, 2 contest
            public bool Over;
            public readonly List<Frame.Peer> Peers = new List<Frame.Peer>();
            public readonly HashSet<string> Joined = new HashSet<string>();
            public string UuidA { get { return HostA + UidA; } }
            public string UuidB { get { return HostB + UidB; } }
        }

        readonly StandIns m_servers;
        readonly TcpListener m_listener;
        readonly Dictionary<string, Room> m_rooms = new Dictionary<string, Room>();

        public BattleServer(StandIns servers)
        {
            m_servers = servers;
            m_listener = new TcpListener(IPAddress.Loopback, servers.BattlePort);
        }

        public void Start() { Frame.Listen(m_listener, Handle, Left); }

        public void Stop() { m_listener.Stop(); }

        /// <summary>A room for two matched players (a as attacker, b as defender).</summary>
        public Room Open(Frame.Peer a, Frame.Peer b, int mode)
        {
            var room = new Room
            {
                Mode = mode,
                Id = Guid.NewGuid().ToString("N"), UidA = a.Uid, NickA = a.Nick, HostA = a.Host, UidB = b.Uid, NickB = b.Nick, HostB = b.Host,
                Time = (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds(),
            };
            room.Sign = StandIns.PeakSign(room.Id, room.Time.ToString(), a.Uid + b.Uid);
            lock (m_rooms) m_rooms[room.Id] = room;
            return room;
        }

        void Handle(Frame.Peer p, ushort type, BinaryReader m)
        {
            var room = p.Room as Room;
            switch (type)
            {
                case Heart:
                    Frame.Send(p, Heart, w => { });
                    break;
                case Login:
                    {
                        p.Host = Frame.ReadString(m);
                        string sign = Frame.ReadString(m);
                        int time = m.ReadInt32();
                        p.Nick = Frame.ReadString(m);
                        p.Uid = Frame.ReadString(m);
                        bool ok = sign == StandIns.PeakSign(p.Host, time.ToString(), p.Uid);
                        Console.WriteLine("[battle] login " + p.Uid + " " + p.Nick + (ok ? "" : " refused"));
                        Frame.Send(p, LoginAck, w => w.Write(ok ? 0 : 2));
                        break;
                    }
                case Join:
                    {
                        string id = Frame.ReadString(m);
                        m.ReadInt32();
                        string bsign = Frame.ReadString(m);
                        Frame.ReadString(m);
                        Frame.ReadString(m);
                        int battleType = m.ReadInt32();
                        lock (m_rooms) m_rooms.TryGetValue(id, out room);
                        int status = room == null || bsign != room.Sign ? RoomNotMatch
                            : room.Over ? BattleOver
                            : battleType != 3 && p.Uid != room.UidA && p.Uid != room.UidB ? NotYourRoom : OK;
                        Frame.Send(p, JoinAck, w => w.Write(status));
                        if (status != OK) break;
                        Console.WriteLine("[battle] " + p.Nick + " joins room " + id);
                        bool start;
                        lock (room)
                        {
                            p.Room = room;
                            room.Peers.Add(p);
                            start = battleType != 3 && room.Joined.Add(p.Uid) && room.Joined.Count == 2;
                            // A spectator (battle type 3) is sent the battle so far: its start and the turns played.
                            if (battleType == 3) Frame.Send(p, RefreshNotify, w => Frame.WriteString(w, Start(room, room.Turn)));
                        }
                        if (start)
                            ToRoom(room, InitNotify, w => Frame.WriteString(w, Start(room, 0)));
                        break;
                    }
                case PlayFinish:
                    if (room == null) break;
                    ToRoom(room, PlayFinishNotify, w => { Frame.WriteString(w, p.Host + p.Uid); w.Write(30); });
                    break;
                case ManualBattle:
                    {
                        if (room == null || room.Over) break;
                        Console.WriteLine("[battle] " + p.Nick + " plays " + Frame.ReadString(m));
                        var record = m_servers.ReadData("matchbattle", "Turns")["data"];
                        var turns = (JsonArray)record["Turns"];
                        lock (room)   // a spectator joining meanwhile gets each turn once, in its start or here
                        {
                            int turn = room.Turn++;
                            if (turn >= turns.Count) break;
                            room.Over = turn == turns.Count - 1;
                            var result = new JsonObject { ["data"] = new JsonObject { ["BattleId"] = room.Id, ["Win"] = room.Over ? record["Win"].DeepClone() : 0, ["Battle"] = turns[turn].DeepClone() } };
                            if (room.Over && room.Mode == 2) result["data"]["ExtData"] = record["ExtData"].DeepClone();
                            ToRoom(room, ResultNotify, w => Frame.WriteString(w, result.ToJsonString()));
                        }
                        break;
                    }
                case StatusChange:
                    {
                        if (room == null) break;
                        short status = m.ReadInt16();
                        ToRoom(room, StatusNotify, w => { Frame.WriteString(w, p.Host + p.Uid); w.Write(status); });
                        if (status != Surrender || room.Over) break;
                        room.Over = true;
                        // The battle ends; the other player wins (Win: 1 attacker, 2 defender).
                        var result = new JsonObject { ["data"] = new JsonObject { ["BattleId"] = room.Id, ["Win"] = p.Uid == room.UidA ? 2 : 1 } };
                        if (room.Mode == 2) result["data"]["ExtData"] = m_servers.ReadData("matchbattle", "Turns")["data"]["ExtData"].DeepClone();
                        ToRoom(room, ResultNotify, w => Frame.WriteString(w, result.ToJsonString()));
                        break;
                    }
                case Chat:
                    {
                        if (room == null) break;
                        string text = Frame.ReadString(m);
                        Console.WriteLine("[battle] " + p.Nick + ": " + text);
                        ToRoom(room, ChatNotify, w => { Frame.WriteString(w, p.Host + p.Uid); Frame.WriteString(w, p.Nick); Frame.WriteString(w, text); });
                        break;
                    }
            }
        }

        /// <summary>The rooms of the mode whose battle goes on, as the watch list shows them.</summary>
        public JsonArray Live(int mode)
        {
            var list = new JsonArray();
            lock (m_rooms)
                foreach (var r in m_rooms.Values)
                    if (r.Mode == mode && !r.Over && r.Joined.Count == 2)
                        list.Add(new JsonObject { ["battlehost"] = "127.0.0.1", ["battleport"] = m_servers.BattlePort, ["battleid"] = r.Id, ["bsign"] = r.Sign,
                            ["uid1"] = r.UidA, ["nick1"] = r.NickA, ["uid2"] = r.UidB, ["nick2"] = r.NickB, ["time"] = r.Time });
            return list;
        }

        /// <summary>The battle's start: the data file's sides, each with its player's uuid, nickname and level; then the record's first turns played, if any.</summary>
        string Start(Room room, int played)
        {
            var battle = m_servers.ReadData("matchbattle", "Init");
            var data = battle["data"];
            if (played > 0)
            {
                var turns = (JsonArray)m_servers.ReadData("matchbattle", "Turns")["data"]["Turns"];
                data["Battle"] = new JsonArray();
                for (int i = 0; i < played && i < turns.Count; i++)
                    foreach (var step in (JsonArray)turns[i]) ((JsonArray)data["Battle"]).Add(step.DeepClone());
            }
            data["BattleId"] = room.Id;
            data["FirstUUID"] = room.UuidA;
            Player(data["AttackPlayer"], room.UidA, room.UuidA, room.NickA);
            Player(data["DefendPlayer"], room.UidB, room.UuidB, room.NickB);
            return battle.ToJsonString();
        }

        void Player(JsonNode side, string uid, string uuid, string nick)
        {
            side["Uid"] = uid;
            side["UUID"] = uuid;
            side["NickName"] = nick;
            Account acc = m_servers.FindByUid(uid);
            if (acc != null)
                foreach (string k in new[] { "Level", "Avatar", "Sex" })
                    if (acc.UserInfo[k] != null) side[k] = acc.UserInfo[k].DeepClone();
        }

        void ToRoom(Room room, ushort type, Action<BinaryWriter> body)
        {
            List<Frame.Peer> peers;
            lock (room) peers = new List<Frame.Peer>(room.Peers);
            foreach (var to in peers)
                Frame.Send(to, type, body);
        }

        void Left(Frame.Peer p)
        {
            var room = p.Room as Room;
            if (room == null) return;
            lock (room) room.Peers.Remove(p);
            // A player who drops is shown offline (status 2) to the others.
            if (p.Uid == room.UidA || p.Uid == room.UidB)
                ToRoom(room, StatusNotify, w => { Frame.WriteString(w, p.Host + p.Uid); w.Write((short)2); });
        }
    }
}
