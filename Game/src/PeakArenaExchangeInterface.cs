/*
 * Runs the peak arena exchange shop. OnLoad requests the goods list. OnGetGoods stores the JSON,
 * reads the balance, the refresh counts and the refresh cost, works out the page count and sets
 * the refresh time label. UpdateList then shows up to six goods for the current page in m_Items.
 * Items call OnBuyGoods to lower the balance after a purchase. The refresh button checks the
 * refresh limit, asks for confirmation and requests the list again with Type=Refresh, reusing
 * OnGetGoods.
 */
using UnityEngine;
using System;

public class PeakArenaExchangeInterface : UILayer
{
    private const int m_cnOnePageNum = 6;
    
    /// <summary>
    /// Balance the items check before a purchase; OnGetGoods and OnBuyGoods keep it equal to the
    /// number in m_objCoin.
    /// </summary>
    public int m_coin
    {
        get;
        set;
    }

    private LitJson.JsonData m_JsData;

    public UILabel m_objCoin;
    public UILabel m_objPage;
    public StringIDLabel m_objRefresh;
    public PeakArenaExchangeItem[] m_Items;

    private int m_refresh;
    private int m_maxRefresh;
    private int m_nPage = 1;
    private int m_MaxPage = 1;
    private int m_refreshCost = 10;

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;

        m_coin = 0;
        if (m_objPage.transform.parent.gameObject.activeSelf)
        {
            m_objPage.transform.parent.gameObject.SetActive(false);
        }

        GameServer.Instance.Request("peakarena.php?do=GetExchangeGoods", null, OnGetGoods);
    }

    private void OnGetGoods(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        m_JsData = res.Data;
        // A missing or null ArenaReward shows 0; m_coin is then parsed from the label, so the
        // label and m_coin agree.
        if (res.Data.Contains("ArenaReward") && res.Data["ArenaReward"] != null)
        {
            m_objCoin.text = res.Data["ArenaReward"].ToString();
        }
        else
        {
            m_objCoin.text = "0";
        }

        m_coin = int.Parse(m_objCoin.text);

        m_refresh = int.Parse(res.Data["RefreshTimes"].ToString());
        m_maxRefresh = int.Parse(res.Data["MaxRefreshTimes"].ToString());
        m_refreshCost = int.Parse(res.Data["RefreshCash"].ToString());

        int count = res.Data["Goods"].Count;
        // Six goods per page: e.g. 13 goods give 2 + 1 = 3 pages, 12 give 3 and then drop back to
        // 2, and 0 goods give 1 page.
        m_MaxPage = count / 6 + 1;
        if (m_MaxPage > 1 && count % 6 == 0)
        {
            --m_MaxPage;
        }


        m_nPage = 1;

        // Uses the device's local hour: before 21 it shows 21:00, otherwise the "tomorrow" string
        // with 21:00 appended.
        if (DateTime.Now.Hour < 21)
        {
            m_objRefresh.text = "21:00";
        }
        else
        {
            m_objRefresh.stringID = "tomorrow";
            m_objRefresh.text += "21:00";
        }



        UpdateList();
    }

    private void UpdateList()
    {
        // With no goods it returns before touching the items, so they keep their previous state.
        if (m_JsData == null || m_JsData["Goods"].Count == 0)
        {
            return;
        }

        int nGoodsStart = 0;
        nGoodsStart += (m_nPage - 1) * 6;
        // A page past the end falls back to the first page.
        if (nGoodsStart >= m_JsData["Goods"].Count)
        {
            nGoodsStart = 0;
        }

        // Hides slots past the last good; e.g. 8 goods on page 2 start at index 6, so slots 0 and
        // 1 show goods 6 and 7 and slots 2 to 5 are hidden.
        for (int i = 0; i < 6; i++)
        {
            if (i + nGoodsStart >= m_JsData["Goods"].Count)
            {
                if (m_Items[i].gameObject.activeSelf)
                {
                    m_Items[i].gameObject.SetActive(false);
                }
                
                continue;
            }
            if (!m_Items[i].gameObject.activeSelf)
            {
                m_Items[i].gameObject.SetActive(true);
            }

            m_Items[i].Init(m_JsData["Goods"][i + nGoodsStart], this);
        }
        m_objPage.text = m_nPage.ToString() + "/" + m_MaxPage.ToString();
    }

    /// <summary>
    /// Subtracts whatever amount is passed and redraws the label; the value is not clamped at zero.
    /// </summary>
    public void OnBuyGoods(int price)
    {
        m_coin -= price;
        m_objCoin.text = m_coin.ToString();
    }

    private void OnBtnBack()
    {
        UISystem.Instance.Backward(gameObject);
    }

    private void OnBtnRefresh()
    {
        // Refreshing is refused once the used count reaches the maximum, and the message shows
        // that maximum.
        if (m_refresh >= m_maxRefresh)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", layer =>
            {
                Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();

                msgBox.Init("ui_peakArena_cannotRefresh", "dialog_sclose");
                msgBox.setFormatInfo(new string[] { m_maxRefresh.ToString() });
            });
            return;
        }

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", layer => {
            Agree_Cancel_MsgBox agreebox = layer.GetComponent<Agree_Cancel_MsgBox>();
            agreebox.Init("ui_peakArena_refreshInfo");
            agreebox.Format(new string[] { m_refreshCost.ToString(), m_refresh.ToString(), m_maxRefresh.ToString() });
            agreebox.SetCallback((int ret) =>
            {
                if (ret == 1)
                {
                    UISystem.Instance.StartLoading(gameObject);
                    WWWForm form = new WWWForm();
                    form.AddField("Type", "Refresh");
                    // Uses the same handler as the first load, so goods, balance and counts are
                    // all reloaded and the page resets to 1.
                    GameServer.Instance.Request("peakarena.php?do=GetExchangeGoods", form, OnGetGoods);
                }
            });
        }
        );
    }
}
