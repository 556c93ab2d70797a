/// <summary>
/// Co-op maze requests, client to chat server (msgHead.type), ProtocolBase framing; bodies as
/// CoopMazeMessageParser writes them (short/int little-endian, string = int byte count + UTF-8):
///   REQUEST_ENTER_COOP_MAZE_HALL  short hallId
///   REQUEST_ROOM_LIST_IN_HALL     short hallId
///   REQUEST_LEAVE_COOP_MAZE_HALL  short hallId
///   REQUEST_CREATE_ROOM           short sex, int avatar, short level, short proficient, int legionId, string legionName, short condition, short hallId
///   REQUEST_JOIN_ROOM             short sex, int avatar, short level, short proficient, int legionId, int roomId, short hallId
///   REQUEST_QUIT_ROOM             int roomId
///   REQUEST_KICK_MEMBER           string uid, int roomId
///   REQUEST_PREPARED_STATUS       short status
///   REQUEST_START_FIGHT           string info
///   REQUEST_SYNC_STATUS           short op, int param1, string param2
///   REQUEST_FINISH_FIGHT          string info
///   REQUEST_QUIT_FIGHT            int roomId
/// </summary>
public enum C2G
{
    REQUEST_ENTER_COOP_MAZE_HALL = 201,
    REQUEST_ROOM_LIST_IN_HALL = 202,
    REQUEST_LEAVE_COOP_MAZE_HALL = 203,
    REQUEST_CREATE_ROOM = 204,
    REQUEST_JOIN_ROOM = 205,
    REQUEST_QUIT_ROOM = 206,
    REQUEST_KICK_MEMBER = 207,
    REQUEST_PREPARED_STATUS = 208,
    REQUEST_START_FIGHT = 209,
    REQUEST_SYNC_STATUS = 210,
    REQUEST_FINISH_FIGHT = 211,
    REQUEST_QUIT_FIGHT = 212,
}
