// Stand-in for the game's TCP matchmaking server (MatchMakingServer.cs), in the framing of the client's
// ProtocolBase (TcpClient.cs) with the message types of MsgType.cs and the layouts of MatchBattleProtocol:
// int size (bytes after itself), ushort type, then the body; strings are an int byte count + UTF-8.
// It logs players in with the credentials the game server signed (peakwar.php?do=GetPairServer), queues
// them per mode (exercise / contest) and pairs the first two of a queue into a room of the battle server.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading.Tasks;

namespace Servers
{
    class MatchServer
    {
        const ushort Login = 1, LoginAck = 2, Heart = 3, Exercise = 4, Contest = 5, MatchAck = 6, Success = 8;

        readonly StandIns m_servers;
        readonly TcpListener m_listener;
        readonly Dictionary<int, Frame.Peer> m_queues = new Dictionary<int, Frame.Peer>();   // mode -> the one waiting

        public MatchServer(StandIns servers)
        {
            m_servers = servers;
            m_listener = new TcpListener(IPAddress.Loopback, servers.MatchPort);
        }

        public void Start() { Frame.Listen(m_listener, Handle, Left); }

        public void Stop() { m_listener.Stop(); }

        void Handle(Frame.Peer p, ushort type, BinaryReader m)
        {
            switch (type)
            {
                case Heart:
                    Frame.Send(p, Heart, w => { });
                    break;
                case Login:
                    {
                        string host = Frame.ReadString(m), sign = Frame.ReadString(m);
                        int time = m.ReadInt32();
                        p.Nick = Frame.ReadString(m);
                        p.Uid = Frame.ReadString(m);
                        p.Host = host;
                        bool ok = sign == StandIns.PeakSign(host, time.ToString(), p.Uid);
                        Console.WriteLine("[match] login " + p.Uid + " " + p.Nick + (ok ? "" : " refused"));
                        Frame.Send(p, LoginAck, w => w.Write(ok ? 0 : 2));
                        break;
                    }
                case Exercise:
                case Contest:
                    {
                        int mode = type == Exercise ? 1 : 2;
                        Frame.Send(p, MatchAck, w => { });
                        Frame.Peer other;
                        lock (m_queues)
                        {
                            m_queues.TryGetValue(mode, out other);
                            if (other == null || other == p)
                            {
                                m_queues[mode] = p;
                                Console.WriteLine("[match] " + p.Nick + " waits (mode " + mode + ")");
                                return;
                            }
                            m_queues.Remove(mode);
                        }
                        var room = m_servers.Battle.Open(other, p, mode);
                        Console.WriteLine("[match] room " + room.Id + ": " + other.Nick + " vs " + p.Nick);
                        foreach (var to in new[] { other, p })
                            Frame.Send(to, Success, w =>
                            {
                                Frame.WriteString(w, "127.0.0.1");
                                w.Write(m_servers.BattlePort);
                                Frame.WriteString(w, room.Id);
                                Frame.WriteString(w, room.Sign);
                                Frame.WriteString(w, room.UidA);
                                Frame.WriteString(w, room.NickA);
                                Frame.WriteString(w, room.UidB);
                                Frame.WriteString(w, room.NickB);
                                w.Write(room.Time);
                                Frame.WriteString(w, StandIns.PeakSign(room.Id, room.Time.ToString(), string.Empty));
                            });
                        break;
                    }
            }
        }

        void Left(Frame.Peer p)
        {
            lock (m_queues)
                foreach (var mode in new List<int>(m_queues.Keys))
                    if (m_queues[mode] == p) m_queues.Remove(mode);
        }
    }

    /// <summary>The framing the client's ProtocolBase reads and writes, shared by the match, battle and chat stand-ins.</summary>
    static class Frame
    {
        public class Peer
        {
            public NetworkStream Stream;
            public string Uid = string.Empty, Nick = string.Empty, Host = string.Empty;
            public object Room;
            public readonly HashSet<string> Channels = new HashSet<string> { "chat_world" };   // the chat server's: everyone is in the world channel
        }

        public static void Listen(TcpListener listener, Action<Peer, ushort, BinaryReader> handle, Action<Peer> left, Action<Peer> joined = null)
        {
            listener.Start();
            Task.Factory.StartNew(() =>
            {
                while (true)
                {
                    TcpClient tcp;
                    try { tcp = listener.AcceptTcpClient(); }
                    catch { return; }
                    // Each link reads on a thread of its own (as the listener does): a link waits for its next message, and on the
                    // pool's threads a few such links would hold up a new one's answers until the pool grows (seconds), past the
                    // game's link timeout.
                    _ = Task.Factory.StartNew(() =>
                    {
                        var p = new Peer { Stream = tcp.GetStream() };
                        if (joined != null) joined(p);
                        var r = new BinaryReader(p.Stream, Encoding.UTF8);
                        try
                        {
                            while (true)
                            {
                                int size = r.ReadInt32();
                                byte[] body = r.ReadBytes(size);
                                if (body.Length < size) break;
                                var m = new BinaryReader(new MemoryStream(body), Encoding.UTF8);
                                handle(p, m.ReadUInt16(), m);
                            }
                        }
                        catch (IOException) { }
                        catch (ObjectDisposedException) { }
                        left(p);
                        tcp.Close();
                    }, TaskCreationOptions.LongRunning);
                }
            }, TaskCreationOptions.LongRunning);
        }

        public static void Send(Peer p, ushort type, Action<BinaryWriter> body)
        {
            var ms = new MemoryStream();
            var w = new BinaryWriter(ms, Encoding.UTF8);
            w.Write(0);
            w.Write(type);
            body(w);
            w.Flush();
            byte[] bytes = ms.ToArray();
            BitConverter.TryWriteBytes(new Span<byte>(bytes, 0, 4), bytes.Length - 4);
            lock (p)
            {
                try { p.Stream.Write(bytes, 0, bytes.Length); } catch (IOException) { } catch (ObjectDisposedException) { }
            }
        }

        public static string ReadString(BinaryReader r)
        {
            int n = r.ReadInt32();
            return Encoding.UTF8.GetString(r.ReadBytes(n));
        }

        public static void WriteString(BinaryWriter w, string s)
        {
            byte[] b = Encoding.UTF8.GetBytes(s ?? string.Empty);
            w.Write(b.Length);
            w.Write(b);
        }
    }
}
