/*
 * Shows a list of bet entries from the server. OnLoad turns on the loading screen and requests the
 * bet info. OnGetInfo ends the loading screen and closes the layer on a network error or failed
 * reply. On success it stores the data and sizes the ListCycle to its entry count, and Callback
 * fills each recycled row from the stored array by index.
 */
using UnityEngine;
using LitJson;

public class BetContentInterface : UILayer
{
    private JsonData m_JsData;
    public ListCycle m_Cycle;
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        GameServer.Instance.Request("bet.php?do=GetBetInfo",null, OnGetInfo);
    }

    private void OnGetInfo(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        m_JsData = res.Data;
        m_Cycle.Init(res.Data.Count, Callback);
    }

    private void Callback(int index,GameObject obj)
    {
        // Rows are recycled, so every call re-initialises the row's MyBetItem with the entry at
        // the current index rather than keeping earlier content.
        obj.GetComponent<MyBetItem>().Init(m_JsData[index]);
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
}
