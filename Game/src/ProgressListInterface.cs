/*
 * Shows the player progress list in a recycling list, filled from the contest master's GetUsers
 * reply. Loading and the top button ask for 150 entries from rank 1. The my-rank button derives
 * its start from the player's contest stars. Each reply resets the list and keeps the users, which
 * Callback reads by index to fill each visible ProgressTarget.
 */
using LitJson;
using System;
using UnityEngine;

public class ProgressListInterface : UILayer
{
    public ListCycle m_Cycle;
    private JsonData m_JsServerList;

    private void Callback(int index, GameObject obj)
    {
        obj.GetComponent<ProgressTarget>().Init(this.m_JsServerList[index]);
    }

    private void OnClickBack()
    {
        UISystem.Instance.Backward(base.gameObject);
    }

    private void OnClickMyRank()
    {
        WWWForm form = new WWWForm();
        // The start rank is stars divided by 3 in integers, plus 1, so 0 to 2 stars give 1 and 7
        // stars give 3.
        form.AddField("StartRank", ((UserData.Instance.PeakOfTheWarData.Contest.star / 3) + 1).ToString());
        form.AddField("Amount", "50");
        // Like the top list, this request uses the ContestMaster prefix.
        GameServer.Instance.Request(UserData.Instance.PeakOfTheWarData.ContestMaster + "peakwarmaster.php?do=GetUsers", form, new System.Action<GameServer.Response>(this.OnGetProgressList));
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
        GameServer.Instance.Request(UserData.Instance.PeakOfTheWarData.ContestMaster + "peakwarmaster.php?do=GetUsers", form, new System.Action<GameServer.Response>(this.OnGetProgressList));
        UISystem.Instance.StartLoading(base.gameObject);
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        WWWForm form = new WWWForm();
        form.AddField("StartRank", "1");
        form.AddField("Amount", "150");
        GameServer.Instance.Request(UserData.Instance.PeakOfTheWarData.ContestMaster + "peakwarmaster.php?do=GetUsers", form, new System.Action<GameServer.Response>(this.OnGetProgressList));
    }

    private void OnGetProgressList(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(base.gameObject);
        // On a failed reply the window goes back instead of showing a list.
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.OnLoadOK(base.gameObject);
            UISystem.Instance.Backward(base.gameObject);
        }
        else
        {
            this.m_Cycle.Clear();
            // The users are stored before Init so that Callback, which reads them by index, sees
            // this reply's data.
            this.m_JsServerList = res.Data["Users"];
            this.m_Cycle.Init(res.Data["Users"].Count, new ListCycle.UpdateCallback(this.Callback));
        }
    }
}
