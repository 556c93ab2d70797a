/*
 * Lists pending salary awards fetched from the server, totals them by kind and lets the player
 * claim them all at once. OnLoad's request fills a grid with one record per entry while summing
 * coins, gems and tickets. A successful claim shows a confirmation box and adds those totals to
 * the local user info; closing the confirmation returns to the previous window.
 */
using UnityEngine;
using System;

public class AwardInterface : UILayer
{
    public UIGrid m_objGrids;

    public GameObject m_objAwardRecordPrefab;

    public UILabel m_labelCount;

    private string m_strCash;

    private GameObject[] m_objRecords;

    private int m_n32Coins;
    private int m_n32Gem;
    private int m_n32Ticket;

    protected override void OnLoad(UISystem.Navigation op)
    {
        // Holds the layer in a loading state until OnAckGetAwards calls OnLoadOK.
        op.startLoading = true;

        GameServer.Instance.Request("user.php?do=GetUserSalary", null, OnAckGetAwards);
    }

    void OnAckGetAwards(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);

        if (res.NetError || res.Success == false)
        {
            // A failed fetch goes straight back rather than showing an empty list.
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        m_objRecords = new GameObject[res.Data["SalaryInfos"].Count];

        for (int i = 0; i < res.Data["SalaryInfos"].Count; i++)
        {
            m_objRecords[i] = UnityEngine.Object.Instantiate(m_objAwardRecordPrefab) as GameObject;
            m_objRecords[i].transform.parent = m_objGrids.transform;

            m_objRecords[i].transform.localPosition = new Vector3(0, 0, 0);
            m_objRecords[i].transform.localScale = Vector3.one;

            // Five-digit zero-padded names (entry 12 becomes 00012) keep the names in index order
            // when compared as text.
            m_objRecords[i].name = i.ToString("00000");

            // AwardType 1, 2 and 3 feed the coin, gem and ticket totals; other types are shown but
            // not summed. For example, entries (1,100), (1,50) and (3,2) give 150 coins and 2
            // tickets.
            if (res.Data["SalaryInfos"][i]["AwardType"].ToString() == "1")
            {
                m_n32Coins = m_n32Coins + int.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());
            }
            else if (res.Data["SalaryInfos"][i]["AwardType"].ToString() == "2")
            {
                m_n32Gem = m_n32Gem + int.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());
            }
            else if (res.Data["SalaryInfos"][i]["AwardType"].ToString() == "3")
            {
                m_n32Ticket = m_n32Ticket + int.Parse(res.Data["SalaryInfos"][i]["AwardValue"].ToString());
            }

            m_objRecords[i].GetComponent<AwardPrefab>().Init(res.Data["SalaryInfos"][i]);
        }

        m_objGrids.Reposition();

        // Shows the entry count against a fixed 100.
        m_labelCount.text = res.Data["SalaryInfos"].Count + "/100";
    }

    void OnClickReceive()
    {
        GameServer.Instance.Request("user.php?do=AwardSalary", null, OnAckReceive);

        UISystem.Instance.StartLoading(this.gameObject);
    }
    
    void OnAckReceive(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);

        if (res.NetError || res.Success == false)
        {
            return;
        }

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
        {
            Alpha_MsgBox alpha = layer.GetComponent<Alpha_MsgBox>();
            alpha.Init("award_success", "dialog_sclose");
            alpha.SetCallback(click);
        });

        // Claimed totals are applied locally instead of refetching, and zero totals are skipped.
        UserData.Instance.Info.SalaryCount = 0;

        if (m_n32Coins != 0)
        {
            UserData.Instance.Info.Coins = UserData.Instance.Info.Coins + m_n32Coins;
        }

        if (m_n32Gem != 0)
        {
            UserData.Instance.Info.Cash = UserData.Instance.Info.Cash + m_n32Gem;
        }

        if (m_n32Ticket != 0)
        {
            UserData.Instance.Info.Ticket = UserData.Instance.Info.Ticket + m_n32Ticket;
        }
    }

    private void click(int ret)
    {
        OnClickBack();
    }

    void OnClickBack()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
}
