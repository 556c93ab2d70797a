/// <summary>
/// Message type ids (msgHead.type) of the chat server connection. The co-op maze (C2G/G2C) and the
/// real-time battle (RealtimeBattleProtocol.ST) messages travel on the same connection, so their ids
/// must not meet these.
/// </summary>
public enum eChatNetMsg
{
    Eping = 1,                  // S->C: NullMsg, int code (1 logged in elsewhere, 2 not logged in, 3 whisper failed)
    ELogin = 2,                 // C->S: ChatProtocol.LoginReq, string key, string uid, string nick
    ELoginAck = 3,              // S->C: NullMsg, int eChatResult
    EHeart = 4,                 // C->S: ChatProtocol.Heart
    EHeartAck = 5,              // S->C: NullMsg
    EEnterChannel = 6,          // C->S: ChatProtocol.EnterChannel, string channel
    EEnterChannelSucess = 7,    // S->C: ChatProtocol.EnterChannelSucess, string channel
    EEnterChannelFailure = 8,   // S->C: ChatProtocol.EnterChannelFailure, string channel
    ESendToChannel = 9,         // C->S: ChatProtocol.SendToChannel, string channel, string content
    ESendToTarget = 10,         // C->S: ChatProtocol.SendToTarget, string target uid, string content
    EServerToChannel = 11,      // S->C: ChatProtocol.ServerToChannel
    EServerToTarget = 12,       // S->C: ChatProtocol.ServerToTarget
    EBan = 13,                  // S->C: ChatProtocol.Ban, string text ("level_N" or the ban time)
}
