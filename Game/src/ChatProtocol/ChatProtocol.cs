using System;
using System.Runtime.InteropServices;

// Messages of the chat server connection, in the framing of ProtocolBase (TcpClient.cs): every
// message starts with msgHead {int size, ushort type}, size counting the bytes after itself; all
// numbers little-endian; a string is an int byte count followed by that many UTF-8 bytes
// (ProtocolBase.Message.AddString/ReadString). The structs are packed (Pack = 1, no padding).
//
//   C->S  LoginReq        head(6) int version | string key, string uid, string nick
//   C->S  Heart           head(6) int version                       (size = 6)
//   C->S  EnterChannel    head(6) int version | string channel
//   C->S  SendToChannel   head(6) int version, int messageType | string channel, string content
//   C->S  SendToTarget    head(6) int version, int messageType | string targetUid, string content
//   S->C  ServerToChannel head(6) int messageType | string src_id, string src_name, string dst_name, string content
//   S->C  ServerToTarget  the same as ServerToChannel
//   S->C  EnterChannelSucess / EnterChannelFailure  head(6) | string channel
//   S->C  Ban             head(6) | string text
//   S->C  FriendsListLive head(6) int friendsCount
namespace ChatProtocol
{
    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct LoginReq
    {
        public ProtocolBase.msgHead head;
        public int m_n32Version;

        public LoginReq(int version)
        {
            head = new ProtocolBase.msgHead((ushort)eChatNetMsg.ELogin);
            m_n32Version = version;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Heart
    {
        public ProtocolBase.msgHead head;
        public int m_n32Version;

        public Heart(int version)
        {
            head = new ProtocolBase.msgHead((ushort)eChatNetMsg.EHeart);
            m_n32Version = version;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EnterChannel
    {
        public ProtocolBase.msgHead head;
        public int m_n32Version;

        public EnterChannel(int version)
        {
            head = new ProtocolBase.msgHead((ushort)eChatNetMsg.EEnterChannel);
            m_n32Version = version;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendToChannel
    {
        public ProtocolBase.msgHead head;
        public int m_n32Version;
        public int m_n32MessageType;

        public SendToChannel(int version)
        {
            head = new ProtocolBase.msgHead((ushort)eChatNetMsg.ESendToChannel);
            m_n32Version = version;
            m_n32MessageType = 0;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SendToTarget
    {
        public ProtocolBase.msgHead head;
        public int m_n32Version;
        public int m_n32MessageType;

        public SendToTarget(int version)
        {
            head = new ProtocolBase.msgHead((ushort)eChatNetMsg.ESendToTarget);
            m_n32Version = version;
            m_n32MessageType = 0;
        }
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EnterChannelSucess
    {
        public ProtocolBase.msgHead head;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct EnterChannelFailure
    {
        public ProtocolBase.msgHead head;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct Ban
    {
        public ProtocolBase.msgHead head;
    }

    [Serializable]
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct FriendsListLive
    {
        public ProtocolBase.msgHead head;
        public int m_n32FriendsCnt;
    }

    /// <summary>
    /// A chat line the server relays to a channel the player has entered.
    /// </summary>
    public class ServerToChannel
    {
        public int m_n32MessageType;
        public string src_id;
        public string src_name;
        public string dst_name;
        public string content;

        public static ServerToChannel Parse(byte[] buffer)
        {
            ServerToChannel msg = new ServerToChannel();
            ProtocolBase.Message reader = new ProtocolBase.Message(buffer);
            reader.ReadHead();
            msg.m_n32MessageType = reader.ReadInt();
            msg.src_id = reader.ReadString();
            msg.src_name = reader.ReadString();
            msg.dst_name = reader.ReadString();
            msg.content = reader.ReadString();
            return msg;
        }
    }

    /// <summary>
    /// A line the server sends to this player only (whisper, notices).
    /// </summary>
    public class ServerToTarget
    {
        public int m_n32MessageType;
        public string src_id;
        public string src_name;
        public string dst_name;
        public string content;

        public static ServerToTarget Parse(byte[] buffer)
        {
            ServerToTarget msg = new ServerToTarget();
            ProtocolBase.Message reader = new ProtocolBase.Message(buffer);
            reader.ReadHead();
            msg.m_n32MessageType = reader.ReadInt();
            msg.src_id = reader.ReadString();
            msg.src_name = reader.ReadString();
            msg.dst_name = reader.ReadString();
            msg.content = reader.ReadString();
            return msg;
        }
    }
}
