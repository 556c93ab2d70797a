/*
 * Shows the star-expedition rank rewards in a scrolling list, in one of two modes fetched from the
 * same pve endpoint: a plain request, or one that posts type=layer. The response sets the player's
 * rank label and feeds a ListCycle. The ListCycle's callback builds each row and picks the rank
 * badge for the current mode.
 */
using UnityEngine;
using LitJson;

public class RankBattleStarExpeditionAwards : UILayer
{
    public UIGrid m_objGrids;
    public ListCycle m_Cycle;

    public UILabel m_labelRank;
    private JsonData m_JsData;
    /// <summary>
    /// Set to 0 for the plain request and 1 for the layer request at the moment the request is
    /// sent, so rows built from any later response use the most recently requested mode.
    /// </summary>
    private int types;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        LoadBPPaimin();
    }
    private void LoadBPPaimin()
    {
        GameServer.Instance.Request("pve.php?do=GetRankAwardInfo", null, OnGetRank);
        types = 0;
    }
    private void Loadcenshu()
    {
        WWWForm form = new WWWForm();
        form.AddField("type", "layer");
        GameServer.Instance.Request("pve.php?do=GetRankAwardInfo", form, OnGetRank);
        types = 1;
    }
    /// <summary>
    /// Ends the loading state before checking the result; on failure the whole layer closes.
    /// </summary>
    private void OnGetRank(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        
        m_JsData = res.Body["Award"];
        // ListCycle calls Callback with an index into m_JsData for each row it needs.
        m_Cycle.Init(res.Body["Award"].Count, Callback);
        m_labelRank.text = res.Body["rank"].ToString();
    }
    private void Callback(int index, GameObject obj)
    {
        obj.GetComponent<RankBattleStarExpeditionAwardTarget>().Init(m_JsData[index]);
        if (types == 0)
        {
            obj.GetComponent<RankBattleStarExpeditionAwardTarget>().sRank.gameObject.SetActive(false);
            obj.GetComponent<RankBattleStarExpeditionAwardTarget>().jRank.gameObject.SetActive(true);
        }
        else
        {
            obj.GetComponent<RankBattleStarExpeditionAwardTarget>().sRank.gameObject.SetActive(true);
            obj.GetComponent<RankBattleStarExpeditionAwardTarget>().jRank.gameObject.SetActive(false);
        }
    }
    private void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    private void OnClickJiFen()
    {
        LoadBPPaimin();
    }

    private void OnClickcengshu()
    {
        Loadcenshu();
    }
}
