using System;

// Messages of the matchmaking and match battle connections, in the framing of ProtocolBase
// (TcpClient.cs): msgHead {int size, ushort type (MsgType)}, size counting the bytes after itself;
// then the fields below in order; int 4 bytes, short 2 bytes, little-endian; a string is an int
// byte count followed by that many UTF-8 bytes. Requests: Data() is the whole frame, Length() its
// length. Replies: Parse(buffer) reads one frame from the start of buffer.
//
//   C->S  MatchLogin_Req / BattleLogin_Req  string host, string sign, int timestamp, string nick, string uid
//   S->C  MatchLogin_Ack / BattleLogin_Ack  int status (2 or 4: refused)
//   both  MatchHeart / BattleHeart          (head only)
//   C->S  MatchExercise_Req     int level
//   C->S  MatchContest_Req      int level, int win, int summitLv, int star, int lordRank
//   S->C  Match_Ack             (head only)
//   S->C  Match_Notify          (head only; type MatchFail_Notify)
//   S->C  MatchSucess_Notify    string battleServer, int battlePort, string battleId, string bsign,
//                               string uida, string nicka, string uidb, string nickb, int timestamp, string sign
//   C->S  BattleJoin_Req        string battleId, int timestamp, string bsign, string uida, string uidb, int battleType, int reconnect
//   S->C  BattleJoin_Ack        int status (BattleJoin_Ack.Status)
//   S->C  BattleInit_Notify / BattleRefresh_Notify  string battleResult (JSON {"data":{...}})
//   S->C  BattleResult_Notify   string result (the same JSON)
//   C->S  PlayFinish_Req        short round
//   S->C  PlayFinish_Notify     string uuid, int countdown
//   C->S  ManualBattle_Req      string cardids, int manual
//   C->S  UserStatusChange_Req  short status
//   S->C  UserStatusChange_Notify  string uuid, short status
//   C->S  Chat_Req              string text
//   S->C  Chat_Notify           string uuid, string nick, string text
namespace MatchBattleProtocol
{
    public struct MatchLogin_Req
    {
        public string host;
        public string sign;
        public int timestamp;
        public string nick;
        public string uid;

        public byte[] Data() { return Body.Login(MsgType.MatchLogin_Req, host, sign, timestamp, nick, uid); }
        public int Length() { return Data().Length; }
    }

    public struct MatchLogin_Ack
    {
        public int status;

        public static MatchLogin_Ack Parse(byte[] buff)
        {
            return new MatchLogin_Ack { status = Body.OneInt(buff) };
        }
    }

    public struct MatchHeart
    {
        public byte[] Data() { return Body.HeadOnly(MsgType.MatchHeart); }
        public int Length() { return Data().Length; }
    }

    public struct MatchExercise_Req
    {
        public int level;

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)MsgType.MatchExercise_Req));
            m.AddObject(level);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct MatchContest_Req
    {
        public int level;
        public int win;
        public int summitLv;
        public int star;
        public int lordRank;

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)MsgType.MatchContest_Req));
            m.AddObject(level);
            m.AddObject(win);
            m.AddObject(summitLv);
            m.AddObject(star);
            m.AddObject(lordRank);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct Match_Ack
    {
        public static Match_Ack Parse(byte[] buff)
        {
            new ProtocolBase.Message(buff).ReadHead();
            return new Match_Ack();
        }
    }

    public struct Match_Notify
    {
        public static Match_Notify Parse(byte[] buff)
        {
            new ProtocolBase.Message(buff).ReadHead();
            return new Match_Notify();
        }
    }

    /// <summary>
    /// The room a match found; also filled from the game server's battle info to rejoin or watch.
    /// </summary>
    public struct MatchSucess_Notify
    {
        public string battleServer;
        public int battlePort;
        public string battleId;
        public string bsign;
        public string uida;
        public string nicka;
        public string uidb;
        public string nickb;
        public int timestamp;
        public string sign;

        /// <summary>
        /// An empty room (the argument is the protocol version, which the notice does not carry).
        /// </summary>
        public MatchSucess_Notify(int version) : this()
        {
        }

        public static MatchSucess_Notify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            MatchSucess_Notify notify = new MatchSucess_Notify(0);
            notify.battleServer = r.ReadString();
            notify.battlePort = r.ReadInt();
            notify.battleId = r.ReadString();
            notify.bsign = r.ReadString();
            notify.uida = r.ReadString();
            notify.nicka = r.ReadString();
            notify.uidb = r.ReadString();
            notify.nickb = r.ReadString();
            notify.timestamp = r.ReadInt();
            notify.sign = r.ReadString();
            return notify;
        }
    }

    public struct BattleLogin_Req
    {
        public string host;
        public string sign;
        public int timestamp;
        public string nick;
        public string uid;

        public byte[] Data() { return Body.Login(MsgType.BattleLogin_Req, host, sign, timestamp, nick, uid); }
        public int Length() { return Data().Length; }
    }

    public struct BattleLogin_Ack
    {
        public int status;

        public static BattleLogin_Ack Parse(byte[] buff)
        {
            return new BattleLogin_Ack { status = Body.OneInt(buff) };
        }
    }

    public struct BattleHeart
    {
        public byte[] Data() { return Body.HeadOnly(MsgType.BattleHeart); }
        public int Length() { return Data().Length; }
    }

    public struct BattleJoin_Req
    {
        public string battleId;
        public int timestamp;
        public string bsign;
        public string uida;
        public string uidb;
        public int battleType;
        public int reconnect;

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)MsgType.BattleJoin_Req));
            m.AddString(battleId);
            m.AddObject(timestamp);
            m.AddString(bsign);
            m.AddString(uida);
            m.AddString(uidb);
            m.AddObject(battleType);
            m.AddObject(reconnect);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct BattleJoin_Ack
    {
        public enum Status
        {
            OK = 0,
            DENIED = 1,
            NOT_YOUR_ROOM = 2,
            ROOM_NOT_MATCH = 3,
            ROOM_NOT_READY = 4,
            SERVER_PREPARING = 5,
            REJOIN_STARGING = 6,
            REJOIN_ING = 7,
            SERVER_FULL = 8,
            BATTLE_OVER = 9,
        }

        public int status;

        public static BattleJoin_Ack Parse(byte[] buff)
        {
            return new BattleJoin_Ack { status = Body.OneInt(buff) };
        }
    }

    public struct BattleInit_Notify
    {
        public string battleResult;

        public static BattleInit_Notify Parse(byte[] buff)
        {
            return new BattleInit_Notify { battleResult = Body.OneString(buff) };
        }
    }

    public struct BattleRefresh_Notify
    {
        public string battleResult;

        public static BattleRefresh_Notify Parse(byte[] buff)
        {
            return new BattleRefresh_Notify { battleResult = Body.OneString(buff) };
        }
    }

    public struct BattleResult_Notify
    {
        public string result;

        public static BattleResult_Notify Parse(byte[] buff)
        {
            return new BattleResult_Notify { result = Body.OneString(buff) };
        }
    }

    public struct PlayFinish_Req
    {
        public short round;

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)MsgType.PlayFinish_Req));
            m.AddObject(round);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct PlayFinish_Notify
    {
        public string uuid;
        public int countdown;

        public static PlayFinish_Notify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            PlayFinish_Notify notify = new PlayFinish_Notify();
            notify.uuid = r.ReadString();
            notify.countdown = r.ReadInt();
            return notify;
        }
    }

    public struct ManualBattle_Req
    {
        public string cardids;
        public int manual;

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)MsgType.ManualBattle_Req));
            m.AddString(cardids);
            m.AddObject(manual);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct UserStatusChange_Req
    {
        public short status;

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)MsgType.UserStatusChange_Req));
            m.AddObject(status);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct UserStatusChange_Notify
    {
        public string uuid;
        public short status;

        public static UserStatusChange_Notify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            UserStatusChange_Notify notify = new UserStatusChange_Notify();
            notify.uuid = r.ReadString();
            notify.status = r.ReadShort();
            return notify;
        }
    }

    public struct Chat_Req
    {
        public string text;

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)MsgType.Chat_Req));
            m.AddString(text);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct Chat_Notify
    {
        public string uuid;
        public string nick;
        public string text;

        public static Chat_Notify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            Chat_Notify notify = new Chat_Notify();
            notify.uuid = r.ReadString();
            notify.nick = r.ReadString();
            notify.text = r.ReadString();
            return notify;
        }
    }

    /// <summary>The bodies that several messages share: a login, a head alone, one int, one string.</summary>
    static class Body
    {
        public static byte[] Login(MsgType type, string host, string sign, int timestamp, string nick, string uid)
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)type));
            m.AddString(host);
            m.AddString(sign);
            m.AddObject(timestamp);
            m.AddString(nick);
            m.AddString(uid);
            return ProtocolBase.ToBytes(m);
        }

        public static byte[] HeadOnly(MsgType type)
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)type));
            return ProtocolBase.ToBytes(m);
        }

        public static int OneInt(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            return r.ReadInt();
        }

        public static string OneString(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            return r.ReadString();
        }
    }
}
