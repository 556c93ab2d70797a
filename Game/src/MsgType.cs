/// <summary>
/// Message type ids (msgHead.type) of the matchmaking connection (MatchMakingServer) and of the
/// match battle connection (MatchGameServer). The bodies are in MatchBattleProtocol.
/// </summary>
public enum MsgType
{
    // matchmaking server
    MatchLogin_Req = 1,
    MatchLogin_Ack = 2,
    MatchHeart = 3,             // both ways, head only
    MatchExercise_Req = 4,
    MatchContest_Req = 5,
    Match_Ack = 6,
    MatchFail_Notify = 7,       // body: MatchBattleProtocol.Match_Notify
    MatchSucess_Notify = 8,

    // battle server
    BattleLogin_Req = 101,
    BattleLogin_Ack = 102,
    BattleHeart = 103,          // both ways, head only
    BattleJoin_Req = 104,
    BattleJoin_Ack = 105,
    BattleInit_Notify = 106,
    BattleRefresh_Notify = 107,
    BattleResult_Notify = 108,
    PlayFinish_Req = 109,
    PlayFinish_Notify = 110,
    ManualBattle_Req = 111,
    UserStatusChange_Req = 112,
    UserStatusChange_Notify = 113,
    Chat_Req = 114,
    Chat_Notify = 115,
}
