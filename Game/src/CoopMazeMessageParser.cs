/*
 * Client-side message handling for the co-op maze hall, its rooms and the fight that follows,
 * carried over the chat server connection. Init registers one static handler per server-to-client
 * message id and hooks the chat server's login and channel events. It is guarded by a static flag
 * so it runs once. Each Request method builds a Message that starts with a head holding a C2G id,
 * appends fields in a fixed order and sends it. Each handler wraps the buffer, reads the head and
 * then the fields in the order the server writes them, fills a MemberInfo, RoomInfo or SyncData,
 * and passes the result by method name through Unity's SendMessage to the open CoopMazeHall or
 * CoopMazeMain window. Room chat goes as JSON through the shared "_coopParty_" channel, or as a
 * chat sync operation during a fight.
 */
using System;
using UnityEngine;

public class CoopMazeMessageParser : ProtocolBase
{
    /// <summary>
    /// Set on the first Init call so handlers are registered and events subscribed only once; a
    /// second += on the events would add a second lambda, and each room chat would then be added to
    /// the chat log twice.
    /// </summary>
    private static bool inited = false;

    public CoopMazeMessageParser()
    {
    }

    /// <summary>
    /// Handlers fill only the fields their message carries and leave the rest at their defaults
    /// (null strings, zero numbers); for example, the quit and kicked notifies set only uid.
    /// </summary>
    public struct MemberInfo
    {
        public string uid;
        public string nick;
        public short sex;
        public int avatar;
        public short level;
        public short proficient;
        public short master;
        public short status;
    }

    /// <summary>
    /// Shared by several handlers: the room list and new-room notify fill every field except
    /// status; the change notifies fill roomId plus either members or status; the create and join
    /// acks fill only status and roomId.
    /// </summary>
    public struct RoomInfo
    {
        public int roomId;
        public string uid;
        public string nick;
        public int legionId;
        public string legionName;
        public short condition;
        public short members;
        public short status;
    }

    /// <summary>
    /// RequestSyncStatus sends only op, param1 and param2; uid and nick arrive filled in the
    /// server's sync notify.
    /// </summary>
    public struct SyncData
    {
        public string uid;
        public string nick;
        public short op;
        public int param1;
        public string param2;
    }

    /// <summary>
    /// Dereferences ChatServer.Instance and its Client at once, so both must exist before the first
    /// call; later calls return at the guard.
    /// </summary>
    public static void Init()
    {
        if (inited) return;
        inited = true;

        // Each registration maps a G2C id to a static handler that takes the raw buffer; every
        // handler in this class returns true after reading its message.
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ACK_ENTER_COOP_MAZE_HALL, CoopMazeMessageParser.OnAckEnterCoopMazeHall);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ACK_ROOM_LIST_IN_HALL, CoopMazeMessageParser.OnAckRoomListInHall);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.NEW_ROOM_NOTIFY, CoopMazeMessageParser.OnNewRoomNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ROOM_MEMBERS_CHANGE_NOTIFY, CoopMazeMessageParser.OnRoomMembersChangeNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ROOM_STATUS_CHANGE_NOTIFY, CoopMazeMessageParser.OnRoomStatusChangeNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ACK_LEAVE_COOP_MAZE_HALL, CoopMazeMessageParser.OnAckLeaveCoopMazeHall);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ACK_CREATE_ROOM, CoopMazeMessageParser.OnAckCreateRoom);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ACK_JOIN_ROOM, CoopMazeMessageParser.OnAckJoinRoom);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.MEMBER_LIST_NOTIFY, CoopMazeMessageParser.OnMemberListNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.MEMBER_JOIN_NOTIFY, CoopMazeMessageParser.OnMemberJoinNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.MEMBER_QUIT_NOTIFY, CoopMazeMessageParser.OnMemberQuitNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ACK_QUIT_ROOM, CoopMazeMessageParser.OnAckQuitRoom);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.ACK_KICK_MEMBER, CoopMazeMessageParser.OnAckKickMember);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.MEMBER_KICKED_NOTIFY, CoopMazeMessageParser.OnMemberKickedNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.MEMBER_PREPARED_NOTIFY, CoopMazeMessageParser.OnMemberPrepairedNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.FIGHT_START_NOTIFY, CoopMazeMessageParser.OnFightStartNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.SYNC_STATUS_NOTIFY, CoopMazeMessageParser.OnSyncStatusNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.FIGHT_FINISH_NOTIFY, CoopMazeMessageParser.OnFightFinishNotify);
        ChatServer.Instance.Client.RegisterMsg((ushort)G2C.FIGHT_QUIT_NOTIFY, CoopMazeMessageParser.OnFightQuitNotify);

        // Runs on every login ack, reconnects included; a failed login does nothing, and a
        // successful one rejoins the room chat channel before refreshing the hall.
        ChatServer.Instance.onLoginAck += (bool success) =>
        {
            if (success == false) return;

            // 进入房间聊天
            CoopMazeMessageParser.EnterRoomChannel();

            // 如果停留在联机大厅，重连后要重新拉取数据显示
            if (UISystem.Instance.TopWindow is CoopMazeHall)
            {
                // The hall list is refetched only when the hall is the top window and the player
                // is not in a room; inside a room nothing is requested here.
                var hall = UISystem.Instance.TopWindow as CoopMazeHall;
                if (hall.inRoom == false)
                    CoopMazeMessageParser.RequestEnterCoopMazeHall(hall.hallId);
            }
        };

        // Returns true only when the message is claimed as room chat: it is addressed to
        // "_coopParty_", a CoopMazeHall exists and is in a room, and the JSON roomId matches
        // currRoomId. Any failed check returns false before a chat entry is built.
        ChatServer.Instance.onServerToChannel += (ChatProtocol.ServerToChannel ack) =>
        {
            if (ack.dst_name != "_coopParty_")
                return false;

            // 不在队伍中
            CoopMazeHall hall = UISystem.Instance.FindWindow<CoopMazeHall>();
            if (hall == null)
                return false;
            if (hall.inRoom == false)
                return false;

            // Content is the JSON written by SpeakInRoom. Every room speaks on the same channel
            // name, so only the roomId comparison keeps rooms apart: with currRoomId 12, a message
            // tagged 15 is rejected.
            LitJson.JsonData json = LitJson.JsonMapper.ToObject(ack.content);
            if (json["roomId"].Equals(hall.currRoomId) == false)
                return false;

            ChatServer.Chat chat = new ChatServer.Chat();
            chat.type = Common.ChatMessageType.ChatMessageType_Channel;
            chat.srcUID = ack.src_id;
            chat.srcName = ack.src_name;
            chat.dstName = ack.dst_name;
            // Compares the sender id with the local user's UID so the chat log can mark the
            // player's own lines.
            chat.bIsMe = (ack.src_id == UserData.Instance.Info.UID);
            chat.content = json["text"].ToString();
            chat.channelName = "coopParty";
            chat.time = System.DateTime.Now;
            ChatServer.Instance.AddChat(chat);
            return true;
        };
    }

    /// <summary>
    /// Message layout is the EnterChannel object followed by the channel name. Init's login hook
    /// calls this so channel membership is restored after each reconnect.
    /// </summary>
    static void EnterRoomChannel()
    {
        ChatProtocol.EnterChannel data = new ChatProtocol.EnterChannel((int)Version.SERVER_VERSION);
        string strChannelName = "_coopParty_";
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(data);
        msg.AddString(strChannelName);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
        msg.Close();
    }

    /// <summary>
    /// Drops the text without sending when no hall window exists or the player is not in a room.
    /// The room id travels inside the content so the receivers' channel filter can match it.
    /// </summary>
    public static void SpeakInRoom(string text)
    {
        CoopMazeHall hall = UISystem.Instance.FindWindow<CoopMazeHall>();
        if (hall == null)
            return;
        if (hall.inRoom == false)
            return;

        ChatProtocol.SendToChannel data = new ChatProtocol.SendToChannel((int)Version.SERVER_VERSION);
        data.m_n32MessageType = 101;
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(data);
        msg.AddString("_coopParty_");

        LitJson.JsonData json = new LitJson.JsonData();
        json["roomId"] = hall.currRoomId;
        json["text"] = text;
        // Content is appended after the channel name; the reader side parses it with JsonMapper
        // and reads the "roomId" and "text" keys.
        msg.AddString(json.ToJson());

        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
        msg.Close();
    }

    // 请求进入联机大厅
    public static void RequestEnterCoopMazeHall(short hallId)
    {
        // Layout is the head, then hallId as a short. Init's login hook also calls this after a
        // reconnect.
        msgHead head = new msgHead((ushort)C2G.REQUEST_ENTER_COOP_MAZE_HALL);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        msg.AddObject(hallId);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 返回请求进入联机大厅
    static bool OnAckEnterCoopMazeHall(byte[] buffer)
    {
        // The head is read only to move past it; the error short that follows is passed on
        // unchanged, and the hall window decides what it means.
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();
        short error = msg.ReadShort();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnAckEnterCoopMazeHall", error, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 请求取得大厅中的房间列表
    public static void RequestRoomListInHall(short hallId)
    {
        msgHead head = new msgHead((ushort)C2G.REQUEST_ROOM_LIST_IN_HALL);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        msg.AddObject(hallId);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 返回获得大厅中的房间列表
    static bool OnAckRoomListInHall(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();
        // A count of zero yields an empty array that is still forwarded. Records follow back to
        // back: for a count of 2 the loop reads roomId, uid, nick, legionId, legionName, condition
        // and members twice. Status is not on the wire and stays 0.
        short roomCount = msg.ReadShort();

        // RoomInfo is a struct, and array elements are variables, so rooms[i].field assigns in
        // place without copying.
        RoomInfo[] rooms = new RoomInfo[roomCount];
        for (int i = 0; i < roomCount; ++i)
        {
            rooms[i].roomId = msg.ReadInt();
            rooms[i].uid = msg.ReadString();
            rooms[i].nick = msg.ReadString();
            rooms[i].legionId = msg.ReadInt();
            rooms[i].legionName = msg.ReadString();
            rooms[i].condition = msg.ReadShort();
            rooms[i].members = msg.ReadShort();
        }

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnAckRoomListInHall", rooms, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 大厅中有新房间建立通知
    static bool OnNewRoomNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // Same layout as one record of the room list, read without a count.
        RoomInfo roomInfo = new RoomInfo();
        roomInfo.roomId = msg.ReadInt();
        roomInfo.uid = msg.ReadString();
        roomInfo.nick = msg.ReadString();
        roomInfo.legionId = msg.ReadInt();
        roomInfo.legionName = msg.ReadString();
        roomInfo.condition = msg.ReadShort();
        roomInfo.members = msg.ReadShort();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnNewRoomNotify", roomInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 房间中成员数量改变通知
    static bool OnRoomMembersChangeNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // Carries only roomId and the new member count; the hall matches the room by roomId.
        RoomInfo roomInfo = new RoomInfo();
        roomInfo.roomId = msg.ReadInt();
        roomInfo.members = msg.ReadShort();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnRoomMembersChangeNotify", roomInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 房间状态改变
    static bool OnRoomStatusChangeNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // Carries only roomId and the new status; members stays 0.
        RoomInfo roomInfo = new RoomInfo();
        roomInfo.roomId = msg.ReadInt();
        roomInfo.status = msg.ReadShort();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnRoomStatusChangeNotify", roomInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 请求离开联机大厅
    public static void RequestLeaveCoopMazeHall(short hallId)
    {
        msgHead head = new msgHead((ushort)C2G.REQUEST_LEAVE_COOP_MAZE_HALL);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        msg.AddObject(hallId);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 返回请求离开联机大厅
    static bool OnAckLeaveCoopMazeHall(byte[] buffer)
    {
        // The error code is read to consume the message; no window is notified.
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();
        short error = msg.ReadShort();

        return true;
    }

    // 请求建立新房间
    public static void RequestCreateRoom(short hallId, short condition, LitJson.JsonData user)
    {
        // Field order is sex, avatar, level, proficient, legionId, legionName, condition, hallId,
        // and the server reads them in that order. int.Parse throws FormatException if Avatar is
        // not numeric.
        msgHead head = new msgHead((ushort)C2G.REQUEST_CREATE_ROOM);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        msg.AddObject((short)(UserData.Instance.Info.Sex));
        msg.AddObject(int.Parse(UserData.Instance.Info.Avatar));
        msg.AddObject((short)UserData.Instance.Info.Level);
        // The JSON int is narrowed to a short; in an unchecked context a value of 40000 would
        // become -25536.
        msg.AddObject((short)(int)user["proficient"]);
        // Going through ToString lets legionId come from either a JSON number or a numeric string
        // before parsing.
        msg.AddObject(int.Parse(user["legionId"].ToString()));
        msg.AddString(user["legionName"].ToString());
        msg.AddObject(condition);
        msg.AddObject(hallId);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 返回请求建立新房间
    static bool OnAckCreateRoom(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        RoomInfo roomInfo = new RoomInfo();
        // The reply carries a short before the room id, the reverse of the room list order; it is
        // stored in status.
        roomInfo.status = msg.ReadShort();
        roomInfo.roomId = msg.ReadInt();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnAckCreateRoom", roomInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 请求加入新房间
    public static void RequestJoinRoom(short hallId, int roomId, LitJson.JsonData user)
    {
        // Starts with the same five fields as the create request, then roomId and hallId;
        // legionName and condition are not sent.
        msgHead head = new msgHead((ushort)C2G.REQUEST_JOIN_ROOM);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        msg.AddObject((short)(UserData.Instance.Info.Sex));
        msg.AddObject(int.Parse(UserData.Instance.Info.Avatar));
        msg.AddObject((short)UserData.Instance.Info.Level);
        msg.AddObject((short)(int)user["proficient"]);
        msg.AddObject(int.Parse(user["legionId"].ToString()));
        msg.AddObject(roomId);
        msg.AddObject(hallId);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 返回请求加入新房间
    static bool OnAckJoinRoom(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // Same reply layout as the create ack: a short into status, then roomId.
        RoomInfo roomInfo = new RoomInfo();
        roomInfo.status = msg.ReadShort();
        roomInfo.roomId = msg.ReadInt();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnAckJoinRoom", roomInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 同步房间中成员列表
    static bool OnMemberListNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();
        // The order is count, roomId, state, then count member records. roomId and state must be
        // read even though they are not forwarded, because reads are sequential and the records
        // start after them.
        short count = msg.ReadShort();
        int roomId = msg.ReadInt();
        short state = msg.ReadShort();
        MemberInfo[] members = new MemberInfo[count];
        for (int i = 0; i < count; ++i)
        {
            members[i].uid = msg.ReadString();
            members[i].nick = msg.ReadString();
            members[i].sex = msg.ReadShort();
            members[i].avatar = msg.ReadInt();
            members[i].level = msg.ReadShort();
            members[i].proficient = msg.ReadShort();
            members[i].master = msg.ReadShort();
            // Unlike the join notify, each list record includes master and status.
            members[i].status = msg.ReadShort();
        }

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnMemberListNotify", members, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 房间中有人加入的通知
    static bool OnMemberJoinNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // The join notify carries six fields; master is set to 0 explicitly and status stays at
        // its default 0.
        MemberInfo memberInfo = new MemberInfo();
        memberInfo.uid = msg.ReadString();
        memberInfo.nick = msg.ReadString();
        memberInfo.sex = msg.ReadShort();
        memberInfo.avatar = msg.ReadInt();
        memberInfo.level = msg.ReadShort();
        memberInfo.proficient = msg.ReadShort();
        memberInfo.master = 0;

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnMemberJoinNotify", memberInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 请求退出队伍成员
    public static void RequestQuitRoom(int roomId)
    {
        msgHead head = new msgHead((ushort)C2G.REQUEST_QUIT_ROOM);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        // Carries only the room id.
        msg.AddObject(roomId);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 返回请求退出队伍成员
    static bool OnAckQuitRoom(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        short error = msg.ReadShort();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnAckQuitRoom", error, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 房间中有人退出的通知
    static bool OnMemberQuitNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        MemberInfo memberInfo = new MemberInfo();
        // The quit, kick and kicked messages identify a member by uid alone.
        memberInfo.uid = msg.ReadString();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnMemberQuitNotify", memberInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 请求踢出队伍成员
    public static void RequestKickMember(int roomId, string uid)
    {
        msgHead head = new msgHead((ushort)C2G.REQUEST_KICK_MEMBER);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        // uid is written before roomId, the reverse of the parameter order; the server reads them
        // in this order.
        msg.AddString(uid);
        msg.AddObject(roomId);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 返回请求踢出队伍成员
    static bool OnAckKickMember(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // The error short is forwarded as is to the hall.
        short error = msg.ReadShort();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnAckKickMember", error, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 有某队伍成员被踢通知
    static bool OnMemberKickedNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        MemberInfo memberInfo = new MemberInfo();
        memberInfo.uid = msg.ReadString();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnMemberKickedNotify", memberInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 请求更新队伍成员准备状态
    public static void RequestPrepairedStatus(short status)
    {
        // Carries only the status short; no room id or uid is sent.
        msgHead head = new msgHead((ushort)C2G.REQUEST_PREPARED_STATUS);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        msg.AddObject(status);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 某队伍成员准备通知
    static bool OnMemberPrepairedNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        MemberInfo memberInfo = new MemberInfo();
        memberInfo.uid = msg.ReadString();
        // The notify adds the new status after the uid.
        memberInfo.status = msg.ReadShort();

        UISystem.Instance.FindWindow<CoopMazeHall>().SendMessage("OnMemberPrepairedNotify", memberInfo, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 队长请求开始战斗
    public static void RequestStartFight(string info)
    {
        msgHead head = new msgHead((ushort)C2G.REQUEST_START_FIGHT);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        // The info string is sent as given; members receive it back as mazeInfo in the fight start
        // notify.
        msg.AddString(info);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 战斗开始通知
    static bool OnFightStartNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // mazeInfo comes before roomId on the wire.
        string mazeInfo = msg.ReadString();
        int roomId = msg.ReadInt();

        // 队长
        CoopMazeMain main = UISystem.Instance.FindWindow<CoopMazeMain>();
        // An open CoopMazeMain is taken to mean this client started the fight, so the notify is
        // ignored with a warning. Otherwise the fight window is created for a joining member.
        if (main != null)
        {
            Debug.LogWarning("The team master received a fight start notify");
            return true;
        }

        // 队员
        UISystem.Instance.CreateWindow("GUI/CoopMaze/CoopMazeMain",
        delegate (UILayer layer)
        {
            // The callback runs once the layer exists and uses the roomId and mazeInfo captured
            // from this handler.
            CoopMazeMain coopMazeMain = layer as CoopMazeMain;
            coopMazeMain.Join(roomId, mazeInfo);
        });

        return true;
    }

    // 同步描述队友行为的Data
    public static void RequestSyncStatus(SyncData data)
    {
        msgHead head = new msgHead((ushort)C2G.REQUEST_SYNC_STATUS);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        // uid and nick are not written; the server supplies them in the notify.
        msg.AddObject(data.op);
        msg.AddObject(data.param1);
        msg.AddString(data.param2);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    static bool OnSyncStatusNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        SyncData data = new SyncData();
        data.uid = msg.ReadString();
        data.nick = msg.ReadString();
        data.op = msg.ReadShort();
        data.param1 = msg.ReadInt();
        data.param2 = msg.ReadString();

        // A chat operation is added to the chat log before being passed on; all other ops go
        // straight to the fight window.
        if (data.op == (short)SYNC_OP.SYNC_OP_CHAT)
        {
            ChatServer.Chat chat = new ChatServer.Chat();
            chat.srcUID = data.uid;
            chat.srcName = data.nick;
            chat.type = Common.ChatMessageType.ChatMessageType_Channel;
            chat.bIsMe = (data.uid == UserData.Instance.Info.UID);
            chat.content = data.param2;
            chat.channelName = "coopParty";
            chat.time = System.DateTime.Now;
            ChatServer.Instance.AddChat(chat);
            // The chat log's copy is filtered by Chat.content's setter; the copy passed on to the
            // fight screen is filtered here.
            data.param2 = LanguageSystem.Instance.Sensitive.Filter(data.param2, true);
        }

        // With no fight window open, sync data is dropped after any chat handling.
        CoopMazeMain main = UISystem.Instance.FindWindow<CoopMazeMain>();
        if (main != null)
        {
            main.OnSyncStatusNotify(data);
        }
        return true;
    }

    // 请求战斗结束
    public static void RequestFinishFight(string info)
    {
        msgHead head = new msgHead((ushort)C2G.REQUEST_FINISH_FIGHT);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        msg.AddString(info);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 战斗结束通知
    static bool OnFightFinishNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // The finish info string is forwarded unparsed to CoopMazeMain.
        string info = msg.ReadString();

        UISystem.Instance.FindWindow<CoopMazeMain>().SendMessage("OnFightFinishNotify", info, SendMessageOptions.DontRequireReceiver);

        return true;
    }

    // 请求退出战斗场景(战斗结束时)
    public static void RequestQuitFight(int roomId)
    {
        msgHead head = new msgHead((ushort)C2G.REQUEST_QUIT_FIGHT);
        ProtocolBase.Message msg = new ProtocolBase.Message();
        msg.AddObject(head);
        // Carries only the room id.
        msg.AddObject(roomId);
        ChatServer.Instance.Client.Send(msg.Result(), msg.Length());
    }

    // 队友退出战斗场景通知
    static bool OnFightQuitNotify(byte[] buffer)
    {
        ProtocolBase.Message msg = new ProtocolBase.Message(buffer);
        ProtocolBase.msgHead head = msg.ReadHead();

        // The uid identifies the teammate who left the fight scene.
        string uid = msg.ReadString();

        CoopMazeMain main = UISystem.Instance.FindWindow<CoopMazeMain>();
        // Unity's bool conversion is false for both null and destroyed objects, so the notice is
        // dropped unless a live fight window exists.
        if (main)
        {
            main.SendMessage("OnFightQuitNotify", uid, SendMessageOptions.DontRequireReceiver);
        }

        return true;
    }
}
