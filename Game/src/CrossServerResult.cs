/*
 * Shows the outcome screen of a cross-server battle. Init fills both camps' names and server
 * labels from the cached cross-server data, puts the two given counts in the stone labels, and
 * shows a win image on the side with the larger count. The buttons open the rule panel or the
 * ranking window, or go back.
 */
using UnityEngine;

public class CrossServerResult : UILayer 
{
    public UILabel m_LName;             //左边阵营名
    public UILabel m_LServer;           //左边阵营区服
    public UILabel m_RName;             //右边阵营名
    public UILabel m_RServer;           //右边阵营区服
    public UILabel m_LStone;            //胜利阵营灵气球
    public UILabel m_RStone;            //失败阵营灵气球
    public UITexture m_texR;            //右边阵营胜败状态图
    public UITexture m_texL;            //左边阵营胜败状态图

    protected override void OnLoad(UISystem.Navigation op)
    {
    }
    #region 初始化结果界面
    public void Init(string red,string blue)
    {
        // The left side takes the RedTeam entry and the right side takes the BlueTeam entry,
        // matching the red and blue arguments.
        m_LName.text = UserData.Instance.CrossServer.m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["RedTeam"]["ServerName"].ToString();
        m_RName.text = UserData.Instance.CrossServer.m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["BlueTeam"]["ServerName"].ToString();
        m_LServer.text = UserData.Instance.CrossServer.m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["RedTeam"]["Server"].ToString();
        m_RServer.text = UserData.Instance.CrossServer.m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["BlueTeam"]["Server"].ToString();
        m_LStone.text = red;
        m_RStone.text = blue;
        // Both arguments must be integer text, or int.Parse throws. For example, red "12" and blue
        // "7" shows only the left image, and a tie hides both images.
        if (int.Parse(red) > int.Parse(blue))
        {
            m_texL.gameObject.SetActive(true);
            m_texR.gameObject.SetActive(false);
        }
        else if( int.Parse(red) < int.Parse(blue)) 
        {
            m_texL.gameObject.SetActive(false);
            m_texR.gameObject.SetActive(true);
        }
        else
        {
            m_texL.gameObject.SetActive(false);
            m_texR.gameObject.SetActive(false);
        }
    }
    #endregion

    #region 按钮消息
    //查看规则按钮
    void OnClickRule()
    {
        // The rule prefab is loaded asynchronously and parented under this layer at local z -100.
        ResourceSystem.LoadAsync("GUI/PowerBattle/DetailRule", delegate(UnityEngine.Object prefab)
        {
            GameObject obj = (GameObject)GameObject.Instantiate(prefab);
            obj.transform.parent = gameObject.transform;
            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = new Vector3(0, 0, -100);
        });
    }
    //查看排行榜按钮
    void OnClickRank()
    {
        UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossServerRankInterface");
    }
    //关闭按钮
    void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
    #endregion
}
