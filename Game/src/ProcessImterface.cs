/*
 * Shows the cross-server match list for the current round. OnLoad and OnRefresh request the match
 * info, and OnGetMatchInfo takes the first matchRule entry and, when its Type is "1", sizes the
 * cycling list to its battles. The list then asks Callback to fill each item.
 */
using UnityEngine;
using LitJson;

public class ProcessImterface : UILayer
{
    public ListCycle m_Cycle;
    JsonData m_JsServerList;
    public UILabel m_Round;                         //轮次显示
    public UILabel[] m_strNames = new UILabel[16];
    public GameObject[] m_btn_8 = new GameObject[8];
    public GameObject[] m_btn_4 = new GameObject[4];
    public GameObject[] m_btn_2 = new GameObject[2];

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        // Sent without a form and with a path that has no battle server prefix, unlike the other
        // cross-server requests.
        GameServer.Instance.Request("crossServerBattle.php?do=GetMatchInfo", null, OnGetMatchInfo);
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        // Clears the existing items before the new data arrives.
        m_Cycle.Clear();
        GameServer.Instance.Request("crossServerBattle.php?do=GetMatchInfo", null, OnGetMatchInfo);
        UISystem.Instance.StartLoading(gameObject);
    }
    //接受服务器数据
    void OnGetMatchInfo(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        // Only the first matchRule entry is read, and only Type "1" fills the list. The round
        // label below is set either way.
        if (res.Data["matchRule"][0]["Type"].ToString() == "1")
        {
            // Stored before m_Cycle.Init, because Callback reads it by index as the items are
            // filled.
            m_JsServerList = res.Data["matchRule"][0]["BattleServer"];
            m_Cycle.Init(res.Data["matchRule"][0]["BattleServer"].Count, Callback);
        }
        //轮次显示
        m_Round.text = UserData.Instance.CrossServer.GetActRound();
    }
    //回调函数
    void Callback(int index, GameObject obj)
    {
        // index is a position in m_JsServerList.
        obj.GetComponent<ProcessItem>().Init(m_JsServerList[index]);
    }
    #region 按钮消息
    //关闭
    void OnClickClose()
    {
        UISystem.Instance.Backward(gameObject);
    }
    //返回
    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
    #endregion
}
