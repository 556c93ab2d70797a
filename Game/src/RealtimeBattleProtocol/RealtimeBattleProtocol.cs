using System;

// Real-time duel messages; they travel on the chat server connection (ChatServer.Instance.Client),
// in the framing of ProtocolBase (TcpClient.cs): msgHead {int size, ushort type (ST)}, size counting
// the bytes after itself; then the fields below in order; int 4 bytes, short 2, byte 1,
// little-endian; a string is an int byte count followed by that many UTF-8 bytes. A request
// starts with the int version its constructor takes, as the chat requests do.
//
//   C->S  Request          int version, string uid, string nick, short sex, int avatar, string targetUid, string targetNick
//   S->C  Request_ack      short status, int expiretime (seconds)
//   S->C  Notify           string sourceUid, string sourceNick, short sourceSex, int sourceAvatar, int expiretime
//   C->S  Confirm          int version, string sourceUid, byte opp (OPP)
//   S->C  Confirm_notify   string sourceUid, string targetUid, short status
//   C->S  SyncBattle       int version, string battleId, string offensiveUid
//   S->C  SyncBattle_Notify  short status, string battleId
//   C->S  PlayFinish       int version, string uid, short round
//   S->C  PlayFinish_Notify  string uid
//   C->S  OperateFinish    int version, string uid
//   S->C  OperateFinish_Notify  string uid
//   C->S  BattleOver       int version, string uid
//   C->S  UserControl      int version, string uid, short status
//   S->C  UserControl_Notify  string uid, short status
//   C->S  Chat             int version, string uid, string content
//   S->C  Chat_Notify      string uid, string content
namespace RealtimeBattleProtocol
{
    /// <summary>
    /// Message type ids; they share the chat connection with eChatNetMsg (1..) and C2G/G2C (201.., 301..).
    /// </summary>
    public enum ST
    {
        Request = 101,
        Request_ack = 102,
        Notify = 103,
        Confirm = 104,
        Confirm_notify = 105,
        SyncBattle = 106,
        SyncBattle_Notify = 107,
        PlayFinish = 108,
        PlayFinish_Notify = 109,
        OperateFinish = 110,
        OperateFinish_Notify = 111,
        BattleOver = 112,
        UserControl = 113,
        UserControl_Notify = 114,
        Chat = 115,
        Chat_Notify = 116,
    }

    /// <summary>
    /// Status of an invite, a confirm or a battle sync. WAITING is 2 because BattleGroundBase.RefreshBattle
    /// reads status 2 as "the opponent has finished playing".
    /// </summary>
    public enum STATUS
    {
        SUCCESSED = 0,
        FAILED = 1,
        WAITING = 2,
        ERROR = 3,
        OFFLINE = 4,
        INVITED = 5,
        REFUSED = 6,
        RECONFIRM = 7,
        RECONFIRM_SYNC = 8,
        SUCCESSED_SYNC = 9,
        TOKEN_EXPIRED = 10,
        OPPO_OCUPPIED = 11,
        YOU_OCUPPIED = 12,
    }

    /// <summary>
    /// The answer a confirm carries.
    /// </summary>
    public enum OPP
    {
        REJECT = 0,
        AGREE = 1,
    }

    public struct RealtimeBattle_Request
    {
        public int version;
        public string uid;
        public string nick;
        public short sex;
        public int avatar;
        public string targetUid;
        public string targetNick;

        public RealtimeBattle_Request(int version) : this()
        {
            this.version = version;
        }

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)ST.Request));
            m.AddObject(version);
            m.AddString(uid);
            m.AddString(nick);
            m.AddObject(sex);
            m.AddObject(avatar);
            m.AddString(targetUid);
            m.AddString(targetNick);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct RealtimeBattle_Confirm
    {
        public int version;
        public string sourceUid;
        public byte opp;

        public RealtimeBattle_Confirm(int version) : this()
        {
            this.version = version;
        }

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)ST.Confirm));
            m.AddObject(version);
            m.AddString(sourceUid);
            m.AddObject(opp);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct RealtimeBattle_SyncBattleID
    {
        public int version;
        public string battleId;
        public string offensiveUid;

        public RealtimeBattle_SyncBattleID(int version) : this()
        {
            this.version = version;
        }

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)ST.SyncBattle));
            m.AddObject(version);
            m.AddString(battleId);
            m.AddString(offensiveUid);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct RealtimeBattle_PlayFinishRequest
    {
        public int version;
        public string uid;
        public short round;

        public RealtimeBattle_PlayFinishRequest(int version) : this()
        {
            this.version = version;
        }

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)ST.PlayFinish));
            m.AddObject(version);
            m.AddString(uid);
            m.AddObject(round);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct RealtimeBattle_OperateFinishRequest
    {
        public int version;
        public string uid;

        public RealtimeBattle_OperateFinishRequest(int version) : this()
        {
            this.version = version;
        }

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)ST.OperateFinish));
            m.AddObject(version);
            m.AddString(uid);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct RealtimeBattle_BattleOverRequest
    {
        public int version;
        public string uid;

        public RealtimeBattle_BattleOverRequest(int version) : this()
        {
            this.version = version;
        }

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)ST.BattleOver));
            m.AddObject(version);
            m.AddString(uid);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct RealtimeBattle_UserControlRequest
    {
        public int version;
        public string uid;
        public short status;

        public RealtimeBattle_UserControlRequest(int version) : this()
        {
            this.version = version;
        }

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)ST.UserControl));
            m.AddObject(version);
            m.AddString(uid);
            m.AddObject(status);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct RealtimeBattle_ChatRequest
    {
        public int version;
        public string uid;
        public string content;

        public RealtimeBattle_ChatRequest(int version) : this()
        {
            this.version = version;
        }

        public byte[] Data()
        {
            ProtocolBase.Message m = new ProtocolBase.Message();
            m.AddObject(new ProtocolBase.msgHead((ushort)ST.Chat));
            m.AddObject(version);
            m.AddString(uid);
            m.AddString(content);
            return ProtocolBase.ToBytes(m);
        }
        public int Length() { return Data().Length; }
    }

    public struct RealtimeBattle_Ack
    {
        public short status;
        public int expiretime;

        public static RealtimeBattle_Ack Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            RealtimeBattle_Ack msg = new RealtimeBattle_Ack();
            msg.status = r.ReadShort();
            msg.expiretime = r.ReadInt();
            return msg;
        }
    }

    public struct RealtimeBattle_Notify
    {
        public string sourceUid;
        public string sourceNick;
        public short sourceSex;
        public int sourceAvatar;
        public int expiretime;

        public static RealtimeBattle_Notify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            RealtimeBattle_Notify msg = new RealtimeBattle_Notify();
            msg.sourceUid = r.ReadString();
            msg.sourceNick = r.ReadString();
            msg.sourceSex = r.ReadShort();
            msg.sourceAvatar = r.ReadInt();
            msg.expiretime = r.ReadInt();
            return msg;
        }
    }

    public struct RealtimeBattle_ConfirmNotify
    {
        public string sourceUid;
        public string targetUid;
        public short status;

        public static RealtimeBattle_ConfirmNotify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            RealtimeBattle_ConfirmNotify msg = new RealtimeBattle_ConfirmNotify();
            msg.sourceUid = r.ReadString();
            msg.targetUid = r.ReadString();
            msg.status = r.ReadShort();
            return msg;
        }
    }

    public struct RealtimeBattle_SyncBattleNotify
    {
        public short status;
        public string battleId;

        public static RealtimeBattle_SyncBattleNotify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            RealtimeBattle_SyncBattleNotify msg = new RealtimeBattle_SyncBattleNotify();
            msg.status = r.ReadShort();
            msg.battleId = r.ReadString();
            return msg;
        }
    }

    public struct RealtimeBattle_PlayFinishNotify
    {
        public string uid;

        public static RealtimeBattle_PlayFinishNotify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            RealtimeBattle_PlayFinishNotify msg = new RealtimeBattle_PlayFinishNotify();
            msg.uid = r.ReadString();
            return msg;
        }
    }

    public struct RealtimeBattle_OperateFinishNotify
    {
        public string uid;

        public static RealtimeBattle_OperateFinishNotify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            RealtimeBattle_OperateFinishNotify msg = new RealtimeBattle_OperateFinishNotify();
            msg.uid = r.ReadString();
            return msg;
        }
    }

    public struct RealtimeBattle_UserControlNotify
    {
        public string uid;
        public short status;

        public static RealtimeBattle_UserControlNotify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            RealtimeBattle_UserControlNotify msg = new RealtimeBattle_UserControlNotify();
            msg.uid = r.ReadString();
            msg.status = r.ReadShort();
            return msg;
        }
    }

    public struct RealtimeBattle_ChatNotify
    {
        public string uid;
        public string content;

        public static RealtimeBattle_ChatNotify Parse(byte[] buff)
        {
            ProtocolBase.Message r = new ProtocolBase.Message(buff);
            r.ReadHead();
            RealtimeBattle_ChatNotify msg = new RealtimeBattle_ChatNotify();
            msg.uid = r.ReadString();
            msg.content = r.ReadString();
            return msg;
        }
    }
}
