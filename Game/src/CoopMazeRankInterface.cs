/*
 * Shows a daily ranking list. OnLoad turns on the loading screen, and GetDayRank sends the given
 * id as "did". The reply ends the loading screen and closes the layer on failure. On success it
 * stores the Ranks array and sizes the ListCycle to it, and UpdateCallback fills each recycled row
 * with the entry at its index.
 */
using UnityEngine;
using System;
using LitJson;

public class CoopMazeRankInterface : UILayer 
{
    private JsonData mData;
    public ListCycle m_Cycle;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
    }

    public void GetDayRank(int id)
    {
        WWWForm form = new WWWForm();
        form.AddField("did", id); 
        GameServer.Instance.Request("towerdup.php?do=DayRank", form, OnGetDayRank);
    }

    private void OnGetDayRank(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // The stored array is what UpdateCallback indexes, so it must be set before the cycle is
        // initialised.
        mData = res.Data["Ranks"];
        m_Cycle.Init(res.Data["Ranks"].Count, UpdateCallback);
    }

    private void UpdateCallback(int index, GameObject obj)
    {
        obj.GetComponent<CoopMazeRankItem>().Init(mData[index]);
    }

    void Backward()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
