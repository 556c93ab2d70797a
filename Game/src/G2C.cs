/// <summary>
/// Co-op maze acks and notices, chat server to client (msgHead.type), ProtocolBase framing; bodies
/// as CoopMazeMessageParser reads them (short/int little-endian, string = int byte count + UTF-8;
/// room = int roomId, string uid, string nick, int legionId, string legionName, short condition,
/// short members; member = string uid, string nick, short sex, int avatar, short level,
/// short proficient, short master, short status):
///   ACK_ENTER_COOP_MAZE_HALL    short error
///   ACK_ROOM_LIST_IN_HALL       short count, room x count
///   NEW_ROOM_NOTIFY             room
///   ROOM_MEMBERS_CHANGE_NOTIFY  int roomId, short members
///   ROOM_STATUS_CHANGE_NOTIFY   int roomId, short status
///   ACK_LEAVE_COOP_MAZE_HALL    short error
///   ACK_CREATE_ROOM             short status, int roomId
///   ACK_JOIN_ROOM               short status, int roomId
///   MEMBER_LIST_NOTIFY          short count, int roomId, short state, member x count
///   MEMBER_JOIN_NOTIFY          string uid, string nick, short sex, int avatar, short level, short proficient
///   MEMBER_QUIT_NOTIFY          string uid
///   ACK_QUIT_ROOM               short error
///   ACK_KICK_MEMBER             short error
///   MEMBER_KICKED_NOTIFY        string uid
///   MEMBER_PREPARED_NOTIFY      string uid, short status
///   FIGHT_START_NOTIFY          string mazeInfo, int roomId
///   SYNC_STATUS_NOTIFY          string uid, string nick, short op, int param1, string param2
///   FIGHT_FINISH_NOTIFY         string info
///   FIGHT_QUIT_NOTIFY           string uid
/// </summary>
public enum G2C
{
    ACK_ENTER_COOP_MAZE_HALL = 301,
    ACK_ROOM_LIST_IN_HALL = 302,
    NEW_ROOM_NOTIFY = 303,
    ROOM_MEMBERS_CHANGE_NOTIFY = 304,
    ROOM_STATUS_CHANGE_NOTIFY = 305,
    ACK_LEAVE_COOP_MAZE_HALL = 306,
    ACK_CREATE_ROOM = 307,
    ACK_JOIN_ROOM = 308,
    MEMBER_LIST_NOTIFY = 309,
    MEMBER_JOIN_NOTIFY = 310,
    MEMBER_QUIT_NOTIFY = 311,
    ACK_QUIT_ROOM = 312,
    ACK_KICK_MEMBER = 313,
    MEMBER_KICKED_NOTIFY = 314,
    MEMBER_PREPARED_NOTIFY = 315,
    FIGHT_START_NOTIFY = 316,
    SYNC_STATUS_NOTIFY = 317,
    FIGHT_FINISH_NOTIFY = 318,
    FIGHT_QUIT_NOTIFY = 319,
}
