/*
 * Loads the previous ranking with GetOldRank, navigates back on failure, and fills a recycled list
 * with one HistoryRankTarget row per entry of Ranks.
 */
using UnityEngine;
using System;
using LitJson;

public class HistoryRank : UILayer
{
    public UIGrid m_objGrids;
    JsonData m_JsData;
    [HideInInspector]
    public ListCycle m_Cycle;
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        GameServer.Instance.Request("dungeon.php?do=GetOldRank", null, OnGetRank);
    }
    void OnGetRank(GameServer.Response res)
    {

        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        m_JsData = res.Data["Ranks"];

        // ListCycle gets the entry count and calls Callback to bind each row.
        m_Cycle.Init(res.Data["Ranks"].Count, Callback);
    }
    void Callback(int index, GameObject obj)
    {
        obj.GetComponent<HistoryRankTarget>().Init(m_JsData[index]);
    }
    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
