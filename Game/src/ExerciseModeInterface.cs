/*
 * Runs exercise-mode matchmaking. Loading shows the current deck name and fetches the pair-server
 * reply, whose match server, port, time, host and sign are kept in fields. Pressing match shows a
 * countdown loading layer, connects with those fields and queues for an exercise match at the
 * player's level. A failed match is queued again and a lost connection reconnects. A match success
 * stops matchmaking and opens the battle window with the same host, time and sign.
 */
using LitJson;
using System;
using UnityEngine;

public class ExerciseModeInterface : UILayer
{
    public UILabel m_labelCurCardGroup;
    private string m_strPre;

    private void Match()
    {
        // This needs the fields filled by OnAckGetPairServer; the connect callback decides between
        // queueing and giving up.
        MatchMakingServer.Instance.Connect(this.matchServer, this.matchPort, this.host, this.sign, this.timestamp, delegate (bool success) {
            if (success)
            {
                MatchMakingServer.Instance.MatchExcercise(UserData.Instance.Info.Level);
            }
            else
            {
                // A failed connect ends the loading view, stops matchmaking, shows the network
                // message box and clears pending.
                UISystem.Instance.OnLoadOK(base.gameObject);
                MatchMakingServer.Instance.StopWork();
                GameClient.Instance.PopGeneralMessageBox("http_io", string.Empty, null);
                this.pending = false;
            }
        });
    }

    private void OnAckGetPairServer(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(base.gameObject);
        }
        else
        {
            UserData.Instance.PeakOfTheWarData.SetExcerciseData(res.Data);
            this.matchServer = res.Data["pairserver"]["chathost"].ToString();
            this.matchPort = int.Parse(res.Data["pairserver"]["chatport"].ToString());
            this.timestamp = int.Parse(res.Data["Time"].ToString());
            this.host = res.Data["Host"].ToString();
            this.sign = res.Data["Sign"].ToString();
        }
    }

    private void OnBackButton()
    {
        UISystem.Instance.Backward(base.gameObject);
    }

    private void OnClickChangeCardGroup()
    {
        UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup", new Color());
    }

    private void OnClickMatch()
    {
        // pending stays true until a match success, a failed connect or the loading layer's
        // callback clears it; OnLoad also resets it.
        this.pending = true;
        UISystem.Instance.StartLoading("GUI/PeakOfTheWar/CountDownLoadingInterface", delegate (GameObject layer) {
            // The callback given to the loading layer stops matchmaking and clears pending; the
            // first argument is a UI string ID.
            layer.GetComponent<RealtimeBattleLoading>().Init("zhengzaipipeiwanjiazhong", 300f, delegate {
                MatchMakingServer.Instance.StopWork();
                this.pending = false;
            });
        });
        this.Match();
    }

    private void OnClickRule()
    {
        UISystem.Instance.CreateMessageBox("GUI/PeakOfTheWar/PeakOfTheWarRuleMsgBox", delegate (UIMessageBox box) {
            box.GetComponent<PeakOfTheWarRuleMsgBox>().m_content.stringID = "PeackOfTheWarRule_1";
        });
    }

    private void OnConnectionLost()
    {
        this.Match();
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        this.m_strPre = LanguageSystem.Instance.IDTable.GetUIString("dangqiankazu:");
        // The label is the looked-up prefix plus the name of the user's default card group;
        // OnRefresh rebuilds it the same way after a deck change.
        this.m_labelCurCardGroup.text = this.m_strPre + UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).Name;
        WWWForm form = new WWWForm();
        form.AddField("Type", "1");
        GameServer.Instance.Request("peakwar.php?do=GetPairServer", form, new Action<GameServer.Response>(this.OnAckGetPairServer));
        op.startLoading = true;
        this.pending = false;
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        this.m_labelCurCardGroup.text = this.m_strPre + UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).Name;
    }

    private void OnMatchFailed()
    {
        DebugLog.LogWarning("Recv Match Failed!");
        // Queues again at the current level without reconnecting.
        MatchMakingServer.Instance.MatchExcercise(UserData.Instance.Info.Level);
    }

    private void OnMatchSucceed(MatchBattleProtocol.MatchSucess_Notify ack)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        this.pending = false;
        // Matchmaking is stopped before the battle window opens, and the notify is passed to the
        // battle as received.
        MatchMakingServer.Instance.StopWork();
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround_Match", delegate (UILayer layer) {
            BattleGround_Match match = (BattleGround_Match) layer;
            match.Init(BattleGround_Match.MatchType.Excerise, this.host, this.timestamp, this.sign);
            match.JoinMatchBattle(ack, false);
        }, new Color());
    }

    public bool pending { get; protected set; }

    protected string matchServer;

    protected int matchPort;

    protected string sign;

    protected string host;

    protected int timestamp;
}
