/*
 * Contest-mode lobby screen. On load and on every refresh it asks the web server for pair-server
 * data and fills in the grade, stars, rank, card group and time labels from the reply. The match
 * button shows a countdown loading screen and connects to the match-making server with the stored
 * credentials. A failed match is re-queued and a lost connection reconnects. On success it opens
 * BattleGround_Match in contest mode, calling Init before JoinMatchBattle.
 */
using System;
using UnityEngine;
using LitJson;

[AddComponentMenu("UILayer/ContestMode")]
public class ContestModeInterface : UILayer
{
    //声望等级
    public UILabel m_labelPeakGrade;
    //星星
    public UISprite[] m_Stars;
    //排名
    public UILabel m_labelRank;
    //按钮1
    public UILabel m_labelbtn01;
    //按钮2
    public StringIDLabel m_labelbtn02;

    private string m_strPre;
    //声望信息
    protected string matchServer;
    protected int matchPort;
    string host;
    int timestamp;
    string sign;
    int star;
    int summitLv;
    int winNum;
    int lordRank;

    #region command

    /// <summary>
    /// 显示窗口之前 调用
    /// </summary>
    /// <param name="op"></param>
    protected override void OnLoad(UISystem.Navigation op)
    {
        // Marks this navigation as loading; OnAckGetPairServer ends it whether or not the request
        // succeeds.
        op.startLoading = true;
        m_strPre = LanguageSystem.Instance.IDTable.GetUIString("dangqiankazu:");
        // 请求基本数据
        WWWForm form = new WWWForm();
        form.AddField("Type", "2");
        GameServer.Instance.Request("peakwar.php?do=GetPairServer", form, OnAckGetPairServer);
    }
    #endregion

    #region method

    //收到基本数据
    void OnAckGetPairServer(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // The match-making endpoint comes from the reply's chathost/chatport fields; Time, Host
        // and Sign are kept for both the match-making and battle connections.
        matchServer = res.Data["pairserver"]["chathost"].ToString();
        matchPort = int.Parse(res.Data["pairserver"]["chatport"].ToString());
        timestamp = int.Parse(res.Data["Time"].ToString());
        host = res.Data["Host"].ToString();
        sign = res.Data["Sign"].ToString();
        star = int.Parse(res.Data["Star"].ToString());
        // Every 3 stars is one grade and the remainder is lit: 7 stars give grade 3 with 7 % 3 = 1
        // star shown.
        summitLv = star / 3 + 1;
        lordRank = int.Parse(res.Data["MyRank"].ToString());

        UserData.Instance.PeakOfTheWarData.SetContestData(res.Data);

        m_labelPeakGrade.text = summitLv.ToString();
        SetStart(star % 3);
        // Rank 0 means the player is not on the leaderboard, so a text string replaces the number.
        if (lordRank == 0)
        {
            m_labelRank.text = LanguageSystem.Instance.IDTable.GetUIString("weishangbang");
        }
        else
        {
            m_labelRank.text = res.Data["MyRank"].ToString();
        }
        m_labelbtn01.text = m_strPre + UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).Name;
        // The end time comes first and the start time second, each with ":00" appended; the
        // label's format string depends on this order.
        string[] s = new string[2] { res.Data["battleovertime"].ToString() + ":00", res.Data["battlestarttime"].ToString() + ":00" };
        m_labelbtn02.Format(s);
    }

    /// <summary>
    /// Lights the first i of the three stars; any value outside 0 to 3 leaves the sprites
    /// unchanged.
    /// </summary>
    void SetStart(int i)
    {
        if (i == 0)
        {
            m_Stars[0].spriteName = "xingxing-kong";
            m_Stars[1].spriteName = "xingxing-kong";
            m_Stars[2].spriteName = "xingxing-kong";
        }
        else if (i == 1)
        {
            m_Stars[0].spriteName = "xingxing-shi";
            m_Stars[1].spriteName = "xingxing-kong";
            m_Stars[2].spriteName = "xingxing-kong";
        }
        else if (i == 2)
        {
            m_Stars[0].spriteName = "xingxing-shi";
            m_Stars[1].spriteName = "xingxing-shi";
            m_Stars[2].spriteName = "xingxing-kong";
        }
        else if (i == 3)
        {
            m_Stars[0].spriteName = "xingxing-shi";
            m_Stars[1].spriteName = "xingxing-shi";
            m_Stars[2].spriteName = "xingxing-shi";
        }
    }

    /// <summary>
    /// 显示窗口之后 调用
    /// </summary>
    /// <param name="op"></param>
    protected override void OnRefresh(UISystem.Navigation op)
    {
        // 阵营显示
        m_labelbtn01.text = m_strPre + UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).Name;
        base.OnRefresh(op);
        // Shows loading and requests fresh data each time the window comes back into view.
        UISystem.Instance.StartLoading(gameObject);
        // 请求基本数据
        WWWForm form = new WWWForm();
        form.AddField("Type", "2");
        GameServer.Instance.Request("peakwar.php?do=GetPairServer", form, OnAckGetPairServer);
    }
    #endregion

    #region onclick

    void OnBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }

    //规则
    void OnClickRule()
    {
        UISystem.Instance.CreateMessageBox("GUI/PeakOfTheWar/PeakOfTheWarRuleMsgBox", delegate(UIMessageBox box) { box.GetComponent<PeakOfTheWarRuleMsgBox>().m_content.stringID = "PeackOfTheWarRule_2"; });
    }

    //进度
    void OnClickLevel()
    {
        UISystem.Instance.CreateWindow("GUI/PeakOfTheWar/ProgressListInterface");
    }

    //排行
    void OnClickRank()
    {
        UISystem.Instance.CreateWindow("GUI/PeakOfTheWar/KingRankInterface");
    }

    //开始
    void OnClickMatch()
    {
        // The loading screen runs a 300 countdown whose callback stops match-making; Match is
        // started right after, without waiting for the loading layer.
        UISystem.Instance.StartLoading("GUI/PeakOfTheWar/CountDownLoadingInterface", delegate(GameObject layer)
        {
            RealtimeBattleLoading loading = layer.GetComponent<RealtimeBattleLoading>();
            loading.Init("zhengzaipipeiwanjiazhong", 300, delegate()
            {
                MatchMakingServer.Instance.StopWork();
            });
        });
        Match();
    }

    /// <summary>
    /// On a failed connect it ends loading, stops match-making and shows the "http_io" message. On
    /// success it queues for a contest with the player's level and stored stats.
    /// </summary>
    void Match()
    {
        MatchMakingServer.Instance.Connect(matchServer, matchPort, host, sign, timestamp, delegate(bool success)
        {
            if (!success)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                MatchMakingServer.Instance.StopWork();
                GameClient.Instance.PopGeneralMessageBox("http_io");
                return;
            }

            MatchMakingServer.Instance.MatchContest(UserData.Instance.Info.Level, winNum, summitLv, star, lordRank);
        });
    }
    //阵营
    void OnClickChangeCardGroup()
    {
        UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup");
    }

    /// <summary>
    /// A lost match-making connection starts a full reconnect and re-queue.
    /// </summary>
    void OnConnectionLost()
    {
        Match();
    }

    /// <summary>
    /// A failed match is queued again straight away with the same stats, over the existing
    /// connection.
    /// </summary>
    void OnMatchFailed()
    {
        Debug.LogWarning("Recv Match Failed!");
        MatchMakingServer.Instance.MatchContest(UserData.Instance.Info.Level, winNum, summitLv, star, lordRank);
    }

    /// <summary>
    /// Match-making is stopped before the battle window opens, and Init must run before
    /// JoinMatchBattle because the join reads its credentials.
    /// </summary>
    void OnMatchSucceed(MatchBattleProtocol.MatchSucess_Notify ack)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        MatchMakingServer.Instance.StopWork();

        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround_Match", delegate(UILayer layer)
        {
            BattleGround_Match narg = layer as BattleGround_Match;
            narg.Init(BattleGround_Match.MatchType.Contest, host, timestamp, sign);
            narg.JoinMatchBattle(ack, false);
        });
    }

    #endregion
}
