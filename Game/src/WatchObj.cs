/*
 * One watchable battle row. Init shows both nicknames and copies the entry's battle server, port,
 * id, sign, time and both players into a match notify. It also keeps the host, time and sign from
 * the list reply. Watching opens the battle window as a spectator with those values and joins the
 * stored room.
 */
using LitJson;
using UnityEngine;

public class WatchObj : MonoBehaviour
{
    public UILabel m_labelNameL;
    public UILabel m_labelNameR;
    private MatchBattleProtocol.MatchSucess_Notify room;
    private string host;
    private int timestamp;
    private string sign;

    public void Init(JsonData d, string type, string host, int timestamp, string sign)
    {
        this.m_labelNameL.text = d["nick1"].ToString();
        this.m_labelNameR.text = d["nick2"].ToString();
        this.host = host;
        this.timestamp = timestamp;
        this.sign = sign;
        // The room time comes from the entry, while the timestamp field holds the list reply's
        // Time, which goes to the window's Init.
        this.room.timestamp = int.Parse(d["time"].ToString());
        this.room.battleServer = d["battlehost"].ToString();
        this.room.battlePort = int.Parse(d["battleport"].ToString());
        this.room.battleId = d["battleid"].ToString();
        this.room.bsign = d["bsign"].ToString();
        this.room.uida = d["uid1"].ToString();
        this.room.nicka = d["nick1"].ToString();
        this.room.uidb = d["uid2"].ToString();
        this.room.nickb = d["nick2"].ToString();
    }

    private void OnClickWatch()
    {
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround_Match", delegate (UILayer layer) {
            BattleGround_Match match = (BattleGround_Match) layer;
            match.Init(BattleGround_Match.MatchType.Spectator, this.host, this.timestamp, this.sign);
            match.JoinMatchBattle(this.room, false);
        }, new Color());
    }
}
