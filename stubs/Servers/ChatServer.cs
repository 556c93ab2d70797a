// Stand-in for the game's TCP chat server, in the framing of the client's TcpClient.cs/ChatProtocol
// (MatchServer.cs's Frame): int size (bytes after itself), ushort type, then the body; strings are an int byte count + UTF-8.
// It logs players in, lets them enter channels (everyone is in "chat_world"), relays channel lines
// to the channel's members and whispers to their target, and answers heartbeats.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using static Servers.Frame;
using Client = Servers.Frame.Peer;

namespace Servers
{
    partial class ChatServer
    {
        // eChatNetMsg
        const ushort Ping = 1, Login = 2, LoginAck = 3, Heart = 4, HeartAck = 5, EnterChannel = 6, EnterChannelSucess = 7,
            SendToChannel = 9, SendToTarget = 10, ServerToChannel = 11, ServerToTarget = 12;
        const int Wisper = 1;   // ChatMessageType_Wisper

        readonly TcpListener m_listener;
        readonly List<Client> m_clients = new List<Client>();

        public ChatServer(StandIns servers)
        {
            m_listener = new TcpListener(IPAddress.Loopback, servers.ChatPort);
        }

        public void Start()
        {
            Listen(m_listener, Handle, c => { lock (m_clients) m_clients.Remove(c); Gone(c); }, c => { lock (m_clients) m_clients.Add(c); });
        }

        public void Stop()
        {
            m_listener.Stop();
            lock (m_clients)
                foreach (var c in m_clients) c.Stream.Close();
        }

        void Handle(Client c, ushort type, BinaryReader m)
        {
            switch (type)
            {
                case Heart:
                    Send(c, HeartAck, w => { });
                    break;
                case Login:
                    m.ReadInt32();
                    ReadString(m);   // server key
                    c.Uid = ReadString(m);
                    c.Nick = ReadString(m);
                    Console.WriteLine("[chat] login " + c.Uid + " " + c.Nick);
                    Send(c, LoginAck, w => w.Write(0));
                    break;
                case EnterChannel:
                    m.ReadInt32();
                    string channel = ReadString(m);
                    lock (m_clients) c.Channels.Add(channel);
                    Send(c, EnterChannelSucess, w => WriteString(w, channel));
                    break;
                case SendToChannel:
                    {
                        m.ReadInt32();
                        int msgType = m.ReadInt32();
                        string dst = ReadString(m), content = ReadString(m);
                        Console.WriteLine("[chat] " + c.Nick + " -> " + dst + ": " + content);
                        foreach (var other in Members(o => o.Channels.Contains(dst)))
                            Send(other, ServerToChannel, w => WriteLine(w, msgType, c, dst, content));
                        break;
                    }
                case SendToTarget:
                    {
                        m.ReadInt32();
                        m.ReadInt32();
                        string target = ReadString(m), content = ReadString(m);
                        var targets = Members(o => o.Uid == target);
                        if (targets.Count == 0)
                        {
                            Send(c, Ping, w => w.Write(3));   // whisper failed
                            break;
                        }
                        targets.Add(c);
                        foreach (var other in targets)
                            Send(other, ServerToTarget, w => WriteLine(w, Wisper, c, target, content));
                        break;
                    }
                default:
                    if (!Duel(c, type, m))   // real-time friend duels (RealtimeDuels.cs)
                        Coop(c, type, m);   // co-op maze halls and rooms (CoopRooms.cs)
                    break;
            }
        }

        List<Client> Members(Predicate<Client> match)
        {
            lock (m_clients) return m_clients.FindAll(match);
        }

        static void WriteLine(BinaryWriter w, int msgType, Client src, string dst, string content)
        {
            w.Write(msgType);
            WriteString(w, src.Uid);
            WriteString(w, src.Nick);
            WriteString(w, dst);
            WriteString(w, content);
        }
    }
}
