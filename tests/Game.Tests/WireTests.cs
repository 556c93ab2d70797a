/*
 * Builds the byte frames that a server would write, then checks the game's wire code against them.
 * The game's encoders (heartbeat struct, Data()) must produce those frames exactly, and its Parse
 * methods must read them back. Frames are also fed to the private TcpClient receive loop through
 * reflection, and real sockets are accepted on a loopback listener to capture what the chat and
 * match-making singletons actually send. Truncated frames must make parsing throw. A last test
 * checks that protobuf message ids map to their contract types.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Text;
using Xunit;

// The game's binary TCP messages (chat, co-op maze, real-time duel, match) and the protobuf id
// lookup: what the client writes and reads must be the frames a server writes and reads.
public class WireTests
{
    // A frame as the server side writes it: int size (bytes after itself), ushort type, then the
    // fields, little-endian; a string is an int byte count and UTF-8 bytes.
    static byte[] Frame(int type, params object[] fields)
    {
        // The type is written before the fields so that the size taken from body.Length counts the
        // type and the fields but not the size itself. For example, Frame(t, 0) gives a size of 6
        // (2 + 4) and a 10-byte frame.
        var body = new MemoryStream();
        var w = new BinaryWriter(body);
        w.Write((ushort)type);
        foreach (object f in fields)
        {
            switch (f)
            {
                case string s: byte[] b = Encoding.UTF8.GetBytes(s); w.Write(b.Length); w.Write(b); break;
                case short v: w.Write(v); break;
                case byte v: w.Write(v); break;
                // Any other boxed field is unboxed as an int and written as 4 bytes.
                default: w.Write((int)f); break;
            }
        }
        w.Flush();
        // The size prefix comes from BitConverter rather than the little-endian writer.
        return BitConverter.GetBytes((int)body.Length).Concat(body.ToArray()).ToArray();
    }

    // Feeds bytes to the game's TcpClient receive loop, as if they had arrived on the socket.
    static TcpClient.RecvBuff Receive(TcpClient client, byte[] bytes)
    {
        var recv = new TcpClient.RecvBuff();
        // recv.buff must be at least bytes.Length long, or Array.Copy throws.
        Array.Copy(bytes, recv.buff, bytes.Length);
        recv.wptr = bytes.Length;
        // Process is private, so it is called through reflection. An exception inside it arrives
        // wrapped in a TargetInvocationException.
        typeof(TcpClient).GetMethod("Process", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(client, new object[] { recv });
        return recv;
    }

    [Fact]
    public void Chat_HeartIsFramedAndRepliesDispatchAndParse()
    {
        // ChatServer.SendHeartbeat
        var heart = new ChatProtocol.Heart(0);
        // size excludes the size field. The expected frame is 4 + 2 + 4 bytes with a size of 6, so
        // this matches only if Heart marshals to 10 bytes with no padding.
        heart.head.size = Marshal.SizeOf(typeof(ChatProtocol.Heart)) - Marshal.SizeOf(heart.head.size.GetType());
        Assert.Equal(Frame((int)eChatNetMsg.EHeart, 0), ProtocolBase.StructToBytes(heart));

        // Two replies and the first half of a third in one read: each handler gets its frame, the
        // partial one waits.
        var got = new List<string>();
        var client = new TcpClient();
        client.RegisterMsg((int)eChatNetMsg.EServerToChannel, buf =>
        {
            var ack = ChatProtocol.ServerToChannel.Parse(buf);
            got.Add(ack.m_n32MessageType + " " + ack.src_id + " " + ack.src_name + " " + ack.dst_name + " " + ack.content);
            return true;
        });
        client.RegisterMsg((int)eChatNetMsg.EServerToTarget, buf =>
        {
            var ack = ChatProtocol.ServerToTarget.Parse(buf);
            got.Add(ack.src_id + " to " + ack.dst_name + ": " + ack.content);
            return true;
        });
        // This frame is 47 bytes: a 4-byte size, a 2-byte type, a 4-byte int, then four strings
        // taking 8, 7, 12 and 10 bytes.
        byte[] toChannel = Frame((int)eChatNetMsg.EServerToChannel, 7, "1001", "Ann", "Legion_5", "hi all");
        byte[] toTarget = Frame((int)eChatNetMsg.EServerToTarget, 2, "1002", "Bob", "1001", "psst");
        // The last 9 bytes are the size, the type and 3 of the 4 bytes of the int 7. That is not a
        // whole frame, so neither handler may see it.
        var recv = Receive(client, toChannel.Concat(toTarget).Concat(toChannel.Take(9)).ToArray());
        Assert.Equal(new[] { "7 1001 Ann Legion_5 hi all", "1002 to 1001: psst" }, got);
        // rptr stops at the start of the partial frame. Those bytes stay unread in the buffer
        // until the rest arrives.
        Assert.Equal(toChannel.Length + toTarget.Length, recv.rptr);

        // A frame cut short inside a string is not taken as a message.
        byte[] cut = Frame((int)eChatNetMsg.EServerToChannel, 7, "1001", "Ann", "Legion_5", "hi all");
        // Three bytes are dropped, so "hi all" keeps its 6-byte count but only 3 bytes follow it.
        Array.Resize(ref cut, cut.Length - 3);
        Assert.ThrowsAny<Exception>(() => ChatProtocol.ServerToChannel.Parse(cut));
    }

    // Reads one whole frame the game sent over the socket.
    static byte[] ReadFrame(System.Net.Sockets.TcpClient peer)
    {
        peer.ReceiveTimeout = 5000;
        var r = new BinaryReader(peer.GetStream());
        // The returned array keeps the 4-byte size prefix so it compares directly with Frame
        // output. ReadBytes can return fewer bytes if the peer closes the connection.
        byte[] size = r.ReadBytes(4);
        return size.Concat(r.ReadBytes(BitConverter.ToInt32(size, 0))).ToArray();
    }

    static System.Net.Sockets.TcpClient Accept(System.Net.Sockets.TcpListener listener)
    {
        var accept = listener.AcceptTcpClientAsync();
        // The wait is bounded at 5 seconds so a game that never connects fails the test instead of
        // hanging it.
        Assert.True(accept.Wait(5000), "the game did not connect");
        return accept.Result;
    }

    [Fact]
    public void ChatAndMatchServers_SendOverTheSocketAndDispatchReplies()
    {
        // Port 0 lets the OS pick a free port, and the next line reads back the one it chose.
        var listener = new System.Net.Sockets.TcpListener(System.Net.IPAddress.Loopback, 0);
        listener.Start();
        int port = ((System.Net.IPEndPoint)listener.LocalEndpoint).Port;
        try
        {
            // Chat: a world chat line goes out on the chat connection (one frame: the next one would
            // wait for the engine's main thread to finish the first send).
            ChatServer chat = ChatServer.Instance;
            chat.StartWork("127.0.0.1", port);
            using (var peer = Accept(listener))
            {
                // The game side may report Connected only after the listener has accepted, so the
                // test polls for up to 5 seconds before sending.
                Assert.True(System.Threading.SpinWait.SpinUntil(() => chat.Client.Connected, 5000));
                chat.SendToWorldChannel("hello");
                Assert.Equal(Frame((int)eChatNetMsg.ESendToChannel, 0, (int)Common.ChatMessageType.ChatMessageType_Channel, "chat_world", "hello"), ReadFrame(peer));
            }
            chat.StopWork();

            // Replies reach ChatServer's handlers by their ids: a channel line goes to the listeners,
            // a failed login ack tells the login listeners.
            var lines = new List<string>();
            var logins = new List<bool>();
            ChatServer.Process onLine = ack => { lines.Add(ack.src_name + "@" + ack.dst_name + ": " + ack.content); return true; };
            Action<bool> onLogin = ok => logins.Add(ok);
            chat.onServerToChannel += onLine;
            chat.onLoginAck += onLogin;
            // Both frames arrive in one buffer, and each is dispatched by its type id to
            // ChatServer's own handlers. A chat login ack carrying 1 is reported to the listeners
            // as false.
            Receive(chat.Client, Frame((int)eChatNetMsg.EServerToChannel, (int)Common.ChatMessageType.ChatMessageType_Channel, "1001", "Ann", "chat_world", "hi")
                .Concat(Frame((int)eChatNetMsg.ELoginAck, 1)).ToArray());
            // The handlers are removed right after the feed, so later uses of the same instance do
            // not add to these lists.
            chat.onServerToChannel -= onLine;
            chat.onLoginAck -= onLogin;
            Assert.Equal(new[] { "Ann@chat_world: hi" }, lines);
            Assert.Equal(new[] { false }, logins);

            // Match making: an exercise request goes out; the login ack's status decides the login.
            var results = new List<bool>();
            MatchMakingServer match = MatchMakingServer.Instance;
            // The callback collects each login result, which the match login ack frames below
            // decide.
            match.Connect("127.0.0.1", port, "s1", "sig", 5, ok => results.Add(ok));
            using (var peer = Accept(listener))
            {
                Assert.True(System.Threading.SpinWait.SpinUntil(() => match.Client.Connected, 5000));
                match.MatchExcercise(3);
                Assert.Equal(Frame((int)MsgType.MatchExercise_Req, 3), ReadFrame(peer));
            }
            // Status 2 is reported as false and status 1 as true, in arrival order. This differs
            // from the chat login ack above, where 1 meant failure.
            Receive(match.Client, Frame((int)MsgType.MatchLogin_Ack, 2).Concat(Frame((int)MsgType.MatchLogin_Ack, 1)).ToArray());
            match.StopWork();
            Assert.Equal(new[] { false, true }, results);
        }
        finally
        {
            listener.Stop();
        }
    }

    [Fact]
    public void Match_RequestsEncodeAndRepliesParse()
    {
        var login = new MatchBattleProtocol.MatchLogin_Req { host = "s1", sign = "sig", timestamp = 1700000000, nick = "Ann", uid = "1001" };
        // Fields go out in declared order: two strings, an int timestamp, then two strings.
        Assert.Equal(Frame((int)MsgType.MatchLogin_Req, "s1", "sig", 1700000000, "Ann", "1001"), login.Data());
        // Length() equals the whole encoded frame, including the 4-byte size prefix.
        Assert.Equal(login.Data().Length, login.Length());

        var join = new MatchBattleProtocol.BattleJoin_Req { battleId = "b9", timestamp = 5, bsign = "bs", uida = "1", uidb = "2", battleType = 1, reconnect = 1 };
        // battleType and reconnect are each encoded as 4-byte ints.
        Assert.Equal(Frame((int)MsgType.BattleJoin_Req, "b9", 5, "bs", "1", "2", 1, 1), join.Data());
        // round is a short, so the body is only 2 + 2 bytes.
        Assert.Equal(Frame((int)MsgType.PlayFinish_Req, (short)3), new MatchBattleProtocol.PlayFinish_Req { round = 3 }.Data());

        var room = MatchBattleProtocol.MatchSucess_Notify.Parse(
            Frame((int)MsgType.MatchSucess_Notify, "127.0.0.1", 9100, "b9", "bs", "1", "Ann", "2", "Bob", 5, "sig"));
        Assert.Equal("127.0.0.1:9100 b9 bs 1 Ann 2 Bob 5 sig", room.battleServer + ":" + room.battlePort + " " + room.battleId + " "
            + room.bsign + " " + room.uida + " " + room.nicka + " " + room.uidb + " " + room.nickb + " " + room.timestamp + " " + room.sign);

        var joinAck = MatchBattleProtocol.BattleJoin_Ack.Parse(Frame((int)MsgType.BattleJoin_Ack, (int)MatchBattleProtocol.BattleJoin_Ack.Status.SERVER_FULL));
        Assert.Equal(MatchBattleProtocol.BattleJoin_Ack.Status.SERVER_FULL, (MatchBattleProtocol.BattleJoin_Ack.Status)joinAck.status);
        // uuid is a string and status is a 2-byte short.
        var status = MatchBattleProtocol.UserStatusChange_Notify.Parse(Frame((int)MsgType.UserStatusChange_Notify, "2", (short)3));
        Assert.Equal("2/3", status.uuid + "/" + status.status);

        // Only the 4-byte size prefix is given, with no type bytes, so parsing must throw rather
        // than return an empty ack.
        Assert.ThrowsAny<Exception>(() => MatchBattleProtocol.MatchLogin_Ack.Parse(Frame((int)MsgType.MatchLogin_Ack).Take(4).ToArray()));
    }

    [Fact]
    public void RealtimeBattle_RequestsEncodeAndRepliesParse()
    {
        var invite = new RealtimeBattleProtocol.RealtimeBattle_Request(0) { uid = "1001", nick = "Ann", sex = 1, avatar = 12, targetUid = "1002", targetNick = "Bob" };
        // An int 0 precedes uid, sex is a short and avatar is an int.
        Assert.Equal(Frame((int)RealtimeBattleProtocol.ST.Request, 0, "1001", "Ann", (short)1, 12, "1002", "Bob"), invite.Data());
        var confirm = new RealtimeBattleProtocol.RealtimeBattle_Confirm(0) { sourceUid = "1001", opp = (byte)RealtimeBattleProtocol.OPP.AGREE };
        // opp is a single byte, so AGREE goes out as the one byte 1.
        Assert.Equal(Frame((int)RealtimeBattleProtocol.ST.Confirm, 0, "1001", (byte)1), confirm.Data());

        // Notify starts straight with the source uid, with no leading int.
        var notify = RealtimeBattleProtocol.RealtimeBattle_Notify.Parse(Frame((int)RealtimeBattleProtocol.ST.Notify, "1001", "Ann", (short)1, 12, 30));
        Assert.Equal("1001 Ann 1 12 30", notify.sourceUid + " " + notify.sourceNick + " " + notify.sourceSex + " " + notify.sourceAvatar + " " + notify.expiretime);
        var sync = RealtimeBattleProtocol.RealtimeBattle_SyncBattleNotify.Parse(
            Frame((int)RealtimeBattleProtocol.ST.SyncBattle_Notify, (short)RealtimeBattleProtocol.STATUS.SUCCESSED_SYNC, "b9"));
        Assert.Equal((short)RealtimeBattleProtocol.STATUS.SUCCESSED_SYNC, sync.status);
        Assert.Equal("b9", sync.battleId);

        // A chat notify that holds only a uid string is missing its remaining fields, so parsing
        // throws.
        Assert.ThrowsAny<Exception>(() => RealtimeBattleProtocol.RealtimeBattle_ChatNotify.Parse(Frame((int)RealtimeBattleProtocol.ST.Chat_Notify, "1001")));
    }

    [Fact]
    public void Proto_MessageIdFindsTheContractToDecode()
    {
        Assert.Equal(typeof(Protocol.ReturnCode), Framework.IDMapper.GetTypeById(1));
        Assert.Equal(typeof(Protocol.UserLogin_Ack), Framework.IDMapper.GetTypeById(8193));
        Assert.Equal(typeof(Protocol.UserCall_Ack), Framework.IDMapper.GetTypeById(8241));
        // An id with no mapped contract yields null rather than throwing.
        Assert.Null(Framework.IDMapper.GetTypeById(4242));

        // ProtoClient.Process: the body after the 24-byte head, decoded as the id's contract.
        var ack = Framework.ProtoMapper.Instance.Deserialize(new MemoryStream(new byte[] { 0x08, 0x01 }), null, Framework.IDMapper.GetTypeById(257));
        Assert.True(((FrameworkProtocol.ReportMeAck)ack).success);
    }
}
