// Stand-in for the chat server's real-time friend duel part (the client's RealtimeBattleProtocol.cs, on the
// chat connection): an invite goes to the invited player, the answer to both players, the battle id one of
// them syncs to the other, and the in-battle notices (play/operate finish, user control, chat) between the
// two players of a duel. Only relays: the battle itself comes from the game server (br.php).
using System.Collections.Generic;
using System.IO;
using static Servers.Frame;
using Client = Servers.Frame.Peer;

namespace Servers
{
    partial class ChatServer
    {
        // RealtimeBattleProtocol.ST
        const ushort DuelRequest = 101, DuelRequestAck = 102, DuelNotify = 103, DuelConfirm = 104, DuelConfirmNotify = 105,
            DuelSync = 106, DuelSyncNotify = 107, DuelPlayFinish = 108, DuelPlayFinishNotify = 109, DuelOperateFinish = 110,
            DuelOperateFinishNotify = 111, DuelOver = 112, DuelUserControl = 113, DuelUserControlNotify = 114, DuelChat = 115, DuelChatNotify = 116;
        // RealtimeBattleProtocol.STATUS
        const short Successed = 0, Offline = 4, Refused = 6, SuccessedSync = 9;
        const int InviteSeconds = 60;

        readonly Dictionary<string, string> m_duels = new Dictionary<string, string>();   // uid -> opponent uid

        bool Duel(Client c, ushort type, BinaryReader m)
        {
            if (type < DuelRequest || type > DuelChatNotify)
                return false;
            m.ReadInt32();   // version
            switch (type)
            {
                case DuelRequest:
                    {
                        string uid = ReadString(m), nick = ReadString(m);
                        short sex = m.ReadInt16();
                        int avatar = m.ReadInt32();
                        string target = ReadString(m);
                        var to = Members(o => o.Uid == target);
                        Send(c, DuelRequestAck, w => { w.Write(to.Count == 0 ? Offline : Successed); w.Write(InviteSeconds); });
                        foreach (var p in to)
                            Send(p, DuelNotify, w => { WriteString(w, uid); WriteString(w, nick); w.Write(sex); w.Write(avatar); w.Write(InviteSeconds); });
                        break;
                    }
                case DuelConfirm:
                    {
                        string source = ReadString(m);
                        bool agree = m.ReadByte() == 1;
                        var both = Members(o => o.Uid == source);
                        short status = both.Count == 0 ? Offline : agree ? Successed : Refused;
                        if (status == Successed)
                            lock (m_duels) { m_duels[source] = c.Uid; m_duels[c.Uid] = source; }
                        if (status != Refused)   // a refusal is told to the inviter only (the client has nothing to show the one who declined)
                            both.Add(c);
                        foreach (var p in both)
                            Send(p, DuelConfirmNotify, w => { WriteString(w, source); WriteString(w, c.Uid); w.Write(status); });
                        break;
                    }
                case DuelSync:
                    {
                        // The player who started the battle has it; the other opens it by its id.
                        string battleId = ReadString(m);
                        Send(c, DuelSyncNotify, w => { w.Write(Successed); WriteString(w, battleId); });
                        foreach (var p in Opponent(c))
                            Send(p, DuelSyncNotify, w => { w.Write(SuccessedSync); WriteString(w, battleId); });
                        break;
                    }
                case DuelPlayFinish:
                    {
                        string uid = ReadString(m);
                        var both = Opponent(c);
                        both.Add(c);
                        foreach (var p in both)
                            Send(p, DuelPlayFinishNotify, w => WriteString(w, uid));
                        break;
                    }
                case DuelOperateFinish:
                    {
                        string uid = ReadString(m);
                        foreach (var p in Opponent(c))
                            Send(p, DuelOperateFinishNotify, w => WriteString(w, uid));
                        break;
                    }
                case DuelUserControl:
                    {
                        string uid = ReadString(m);
                        short status = m.ReadInt16();
                        foreach (var p in Opponent(c))
                            Send(p, DuelUserControlNotify, w => { WriteString(w, uid); w.Write(status); });
                        break;
                    }
                case DuelChat:
                    {
                        string uid = ReadString(m), content = ReadString(m);
                        foreach (var p in Opponent(c))
                            Send(p, DuelChatNotify, w => { WriteString(w, uid); WriteString(w, content); });
                        break;
                    }
                case DuelOver:
                    lock (m_duels)
                    {
                        string other;
                        if (m_duels.Remove(c.Uid, out other))
                            m_duels.Remove(other);
                    }
                    break;
            }
            return true;
        }

        List<Client> Opponent(Client c)
        {
            string other;
            lock (m_duels)
                if (!m_duels.TryGetValue(c.Uid, out other))
                    return new List<Client>();
            return Members(o => o.Uid == other);
        }
    }
}
