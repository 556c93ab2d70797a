/*
 * Shows the king rank list in a recycling list. Loading and the top button ask the contest master
 * for 150 ranks from rank 1. The my-rank button asks for 50 ranks starting at the player's rank
 * from the last reply. Each reply resets the list and stores the rows, and the list calls Callback
 * with a row index to fill each visible entry.
 */
using LitJson;
using System;
using UnityEngine;

public class KingRankInterface : UILayer
{
    public UIButton m_btnMyRank;
    private JsonData m_JsRankUsers;
    private string m_strRank;
    public ListCycle m_Cycle;

    private void Callback(int index, GameObject obj)
    {
        obj.GetComponent<KingRankTarget>().Init(this.m_JsRankUsers[index]);
    }

    private void OnClickBack()
    {
        UISystem.Instance.Backward(base.gameObject);
    }

    private void OnClickMyRank()
    {
        WWWForm form = new WWWForm();
        // m_strRank holds the MyRank of the last reply, so this request depends on one reply
        // having arrived.
        form.AddField("StartRank", this.m_strRank);
        form.AddField("Amount", "50");
        GameServer.Instance.Request(UserData.Instance.PeakOfTheWarData.ContestMaster + "peakwarmaster.php?do=GetRanks", form, new System.Action<GameServer.Response>(this.OnGetProgressList));
        UISystem.Instance.StartLoading(base.gameObject);
    }

    private void OnClickRankAwards()
    {
        UISystem.Instance.CreateWindow("GUI/PeakOfTheWar/PeakAwardInterface", new Color());
    }

    private void OnClickTop()
    {
        WWWForm form = new WWWForm();
        form.AddField("StartRank", "1");
        form.AddField("Amount", "150");
        GameServer.Instance.Request(UserData.Instance.PeakOfTheWarData.ContestMaster + "peakwarmaster.php?do=GetRanks", form, new System.Action<GameServer.Response>(this.OnGetProgressList));
        UISystem.Instance.StartLoading(base.gameObject);
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("StartRank", "1");
        form.AddField("Amount", "150");
        GameServer.Instance.Request(UserData.Instance.PeakOfTheWarData.ContestMaster + "peakwarmaster.php?do=GetRanks", form, new System.Action<GameServer.Response>(this.OnGetProgressList));
    }

    private void OnGetProgressList(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.OnLoadOK(base.gameObject);
            UISystem.Instance.Backward(base.gameObject);
        }
        else
        {
            this.m_Cycle.Clear();
            this.m_strRank = res.Data["MyRank"].ToString();
            // The rows are stored before Init so that Callback, which reads them by index, sees
            // this reply's data.
            this.m_JsRankUsers = res.Data["RankUsers"];
            this.m_Cycle.Init(res.Data["RankUsers"].Count, new ListCycle.UpdateCallback(this.Callback));
            // A MyRank of 0 disables the my-rank button, and nothing in this class enables it
            // again.
            if (this.m_strRank == "0")
            {
                this.m_btnMyRank.isEnabled = false;
            }
        }
    }
}
