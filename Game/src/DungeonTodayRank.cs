/*
 * Shows today's dungeon ranking in a recycled list and opens the award and history windows. The
 * floor string arrives through SetFloor from DungeonMain and is later shown in the RankAward
 * window.
 */
using UnityEngine;
using System;
using LitJson;

public class DungeonTodayRank : UILayer
{
    public UIGrid m_objGrids;
    [HideInInspector]
    public ListCycle m_Cycle;
    string m_strCurFloor
    {
        get;
        set;
    }
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;

        WWWForm fields = new WWWForm();
        // Asks for 50 entries, starting at rank 1.
        fields.AddField("Amount", 50);
        fields.AddField("StartRank", 1);

        GameServer.Instance.Request("dungeon.php?do=GetRankUsers", fields, OnGetTodayRank);
    }

    private JsonData m_JsData;
    void OnGetTodayRank(GameServer.Response res)
    {

        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        m_JsData = res.Data["Ranks"];

        // ListCycle receives the row count and calls Callback with each index and row object to
        // fill from the stored Ranks array.
        m_Cycle.Init(res.Data["Ranks"].Count, Callback);
    }

    void Callback(int index, GameObject obj)
    {
        obj.GetComponent<TodayRankTarget>().Init(m_JsData[index]);
    }

    public void SetFloor(string floor)
    {
        m_strCurFloor = floor;
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }

    void OnClickRank()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/Dungeon/RankAward", (layer) =>
        {
            // The floor string set by SetFloor is written straight into the award window's label.
            layer.GetComponent<RankAward>().m_labelCurFoor.text = m_strCurFloor;
        });
    }
    void OnClickHistory()
    {
        UISystem.Instance.CreateWindow("GUI/Arena/Dungeon/HistoryRank");
    }
}
