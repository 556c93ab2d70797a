// Stand-in for the chat server's co-op maze part (the client's C2G/G2C messages, CoopMazeMessageParser.cs):
// players enter a tower's hall, list its rooms, create, join and quit rooms, kick members, mark themselves
// ready, and the room's fight messages are relayed to its members. Shorts, ints and strings as ChatServer.cs.
using System.Collections.Generic;
using System.IO;
using static Servers.Frame;
using Client = Servers.Frame.Peer;

namespace Servers
{
    partial class ChatServer
    {
        // C2G
        const ushort EnterHall = 201, RoomList = 202, LeaveHall = 203, CreateRoom = 204, JoinRoom = 205, QuitRoom = 206,
            KickMember = 207, Prepared = 208, StartFight = 209, SyncStatus = 210, FinishFight = 211, QuitFight = 212;
        // G2C
        const ushort AckEnterHall = 301, AckRoomList = 302, NewRoom = 303, RoomMembers = 304, RoomStatus = 305, AckLeaveHall = 306,
            AckCreateRoom = 307, AckJoinRoom = 308, MemberList = 309, MemberJoin = 310, MemberQuit = 311, AckQuitRoom = 312,
            AckKick = 313, MemberKicked = 314, MemberPrepared = 315, FightStart = 316, SyncNotify = 317, FightFinish = 318, FightQuit = 319;
        const int RoomSize = 3;

        class Member
        {
            public Client Client;
            public short Hall = -1, Sex, Level, Proficient, Status;
            public int Avatar, LegionId;
            public string LegionName = string.Empty;
            public Room Room;
        }

        class Room
        {
            public int Id;
            public short Hall, Condition;
            public readonly List<Member> Members = new List<Member>();   // the first is the master
        }

        readonly Dictionary<Client, Member> m_members = new Dictionary<Client, Member>();
        readonly Dictionary<int, Room> m_rooms = new Dictionary<int, Room>();
        int m_n32NextRoom = 1;

        void Coop(Client c, ushort type, BinaryReader m)
        {
            lock (m_rooms)
            {
                Member me;
                if (!m_members.TryGetValue(c, out me))
                    m_members[c] = me = new Member { Client = c };
                switch (type)
                {
                    case EnterHall:
                        me.Hall = m.ReadInt16();
                        Send(c, AckEnterHall, w => w.Write((short)0));
                        break;
                    case RoomList:
                        {
                            short hall = m.ReadInt16();
                            var rooms = new List<Room>();
                            foreach (var r in m_rooms.Values)
                                if (r.Hall == hall) rooms.Add(r);
                            Send(c, AckRoomList, w =>
                            {
                                w.Write((short)rooms.Count);
                                foreach (var r in rooms) WriteRoom(w, r);
                            });
                            break;
                        }
                    case LeaveHall:
                        m.ReadInt16();
                        Leave(me);
                        me.Hall = -1;
                        Send(c, AckLeaveHall, w => w.Write((short)0));
                        break;
                    case CreateRoom:
                        {
                            ReadMember(me, m);
                            me.LegionName = ReadString(m);
                            short condition = m.ReadInt16();
                            me.Hall = m.ReadInt16();
                            Leave(me);
                            var room = new Room { Id = m_n32NextRoom++, Hall = me.Hall, Condition = condition };
                            room.Members.Add(me);
                            me.Room = room;
                            me.Status = 0;
                            m_rooms[room.Id] = room;
                            Send(c, AckCreateRoom, w => { w.Write((short)1); w.Write(room.Id); });
                            foreach (var o in InHall(room.Hall, me))
                                Send(o.Client, NewRoom, w => WriteRoom(w, room));
                            break;
                        }
                    case JoinRoom:
                        {
                            ReadMember(me, m);
                            int id = m.ReadInt32();
                            me.Hall = m.ReadInt16();
                            Room room;
                            // 2: the room is gone; 3: full; 4: the same-legion condition is not met.
                            short status = !m_rooms.TryGetValue(id, out room) ? (short)2 : room.Members.Count >= RoomSize ? (short)3
                                : room.Condition == 1 && room.Members[0].LegionId != me.LegionId ? (short)4 : (short)1;
                            Send(c, AckJoinRoom, w => { w.Write(status); w.Write(id); });
                            if (status != 1)
                                break;
                            Leave(me);
                            foreach (var o in room.Members)
                                Send(o.Client, MemberJoin, w => { WriteMember(w, me); });
                            room.Members.Add(me);
                            me.Room = room;
                            me.Status = 0;
                            Send(c, MemberList, w =>
                            {
                                w.Write((short)room.Members.Count);
                                w.Write(room.Id);
                                w.Write((short)0);
                                foreach (var o in room.Members)
                                {
                                    WriteMember(w, o);
                                    w.Write((short)(o == room.Members[0] ? 1 : 0));
                                    w.Write(o.Status);
                                }
                            });
                            MembersChanged(room);
                            break;
                        }
                    case QuitRoom:
                        m.ReadInt32();
                        Leave(me);
                        Send(c, AckQuitRoom, w => w.Write((short)1));
                        break;
                    case KickMember:
                        {
                            string uid = ReadString(m);
                            m.ReadInt32();
                            Room room = me.Room;
                            Member kicked = room == null || room.Members[0] != me ? null : room.Members.Find(o => o.Client.Uid == uid && o != me);
                            Send(c, AckKick, w => w.Write((short)(kicked != null ? 1 : 0)));
                            if (kicked == null)
                                break;
                            foreach (var o in room.Members)
                                if (o != me) Send(o.Client, MemberKicked, w => WriteString(w, uid));
                            room.Members.Remove(kicked);
                            kicked.Room = null;
                            MembersChanged(room);
                            break;
                        }
                    case Prepared:
                        me.Status = m.ReadInt16();
                        if (me.Room != null)
                            foreach (var o in me.Room.Members)
                                Send(o.Client, MemberPrepared, w => { WriteString(w, c.Uid); w.Write(me.Status); });
                        break;
                    case StartFight:
                        {
                            string info = ReadString(m);
                            Room room = me.Room;
                            if (room == null || room.Members[0] != me)
                                break;
                            foreach (var o in room.Members)
                                Send(o.Client, FightStart, w => { WriteString(w, info); w.Write(room.Id); });
                            foreach (var o in InHall(room.Hall, null))
                                Send(o.Client, RoomStatus, w => { w.Write(room.Id); w.Write((short)1); });
                            break;
                        }
                    case SyncStatus:
                        {
                            short op = m.ReadInt16();
                            int param1 = m.ReadInt32();
                            string param2 = ReadString(m);
                            if (me.Room != null)
                                foreach (var o in me.Room.Members)
                                    Send(o.Client, SyncNotify, w => { WriteString(w, c.Uid); WriteString(w, c.Nick); w.Write(op); w.Write(param1); WriteString(w, param2); });
                            break;
                        }
                    case FinishFight:
                        {
                            string info = ReadString(m);
                            if (me.Room != null)
                                foreach (var o in me.Room.Members)
                                    Send(o.Client, FightFinish, w => WriteString(w, info));
                            break;
                        }
                    case QuitFight:
                        m.ReadInt32();
                        if (me.Room != null)
                            foreach (var o in me.Room.Members)
                                if (o != me) Send(o.Client, FightQuit, w => WriteString(w, c.Uid));
                        Leave(me);
                        break;
                }
            }
        }

        /// <summary>A player who disconnects leaves the room and the hall.</summary>
        void Gone(Client c)
        {
            lock (m_rooms)
            {
                Member me;
                if (!m_members.TryGetValue(c, out me))
                    return;
                Leave(me);
                m_members.Remove(c);
            }
        }

        /// <summary>Takes the member out of its room; the master leaving dismisses the room.</summary>
        void Leave(Member me)
        {
            Room room = me.Room;
            if (room == null)
                return;
            me.Room = null;
            foreach (var o in room.Members)
                if (o != me) Send(o.Client, MemberQuit, w => WriteString(w, me.Client.Uid));
            if (room.Members[0] == me)
            {
                foreach (var o in room.Members) o.Room = null;
                m_rooms.Remove(room.Id);
                foreach (var o in InHall(room.Hall, null))
                    Send(o.Client, RoomStatus, w => { w.Write(room.Id); w.Write((short)0); });
                return;
            }
            room.Members.Remove(me);
            MembersChanged(room);
        }

        void MembersChanged(Room room)
        {
            foreach (var o in InHall(room.Hall, null))
                Send(o.Client, RoomMembers, w => { w.Write(room.Id); w.Write((short)room.Members.Count); });
        }

        /// <summary>The players in a hall who are not in a room (they see its room list).</summary>
        List<Member> InHall(short hall, Member except)
        {
            var list = new List<Member>();
            foreach (var o in m_members.Values)
                if (o != except && o.Hall == hall && o.Room == null) list.Add(o);
            return list;
        }

        static void ReadMember(Member me, BinaryReader m)
        {
            me.Sex = m.ReadInt16();
            me.Avatar = m.ReadInt32();
            me.Level = m.ReadInt16();
            me.Proficient = m.ReadInt16();
            me.LegionId = m.ReadInt32();
        }

        static void WriteMember(BinaryWriter w, Member o)
        {
            WriteString(w, o.Client.Uid);
            WriteString(w, o.Client.Nick);
            w.Write(o.Sex);
            w.Write(o.Avatar);
            w.Write(o.Level);
            w.Write(o.Proficient);
        }

        static void WriteRoom(BinaryWriter w, Room r)
        {
            Member master = r.Members[0];
            w.Write(r.Id);
            WriteString(w, master.Client.Uid);
            WriteString(w, master.Client.Nick);
            w.Write(master.LegionId);
            WriteString(w, master.LegionName);
            w.Write(r.Condition);
            w.Write((short)r.Members.Count);
        }
    }
}
