/*
 * Loads the dungeon rank awards, navigates back on failure, and binds each entry of Awards to a
 * RankAwardTarget row.
 */
using UnityEngine;
using System;
using LitJson;

public class RankAward : UILayer
{
    public UIGrid m_objGrids;
    [HideInInspector]
    public ListCycle m_Cycle;
    public UILabel m_labelCurFoor;
    JsonData m_JsData;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        GameServer.Instance.Request("dungeon.php?do=Award", null, OnGetRank);
    }
    void OnGetRank(GameServer.Response res)
    {

        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // m_labelCurFoor is filled by DungeonTodayRank before or after this reply arrives; this
        // method does not touch it.
        m_JsData = res.Data["Awards"];

        m_Cycle.Init(res.Data["Awards"].Count, Callback);
    }
    void Callback(int index, GameObject obj)
    {
        obj.GetComponent<RankAwardTarget>().Init(m_JsData[index]);
    }
    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
