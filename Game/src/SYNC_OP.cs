/// <summary>
/// Op of a co-op maze sync record (CoopMazeMessageParser.SyncData.op); CoopMazeMain.OnSyncStatusNotify
/// reads 1 as chat (plain text in param2), 2 move, 3 battle, 4 revive.
/// </summary>
public enum SYNC_OP
{
    SYNC_OP_CHAT = 1,
}
