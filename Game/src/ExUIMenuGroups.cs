/*
 * Builds the channel menu and the goods grid of a recharge screen. ActivateMenu turns on each
 * button whose PayChannel occurs in the given channel string and numbers those buttons in
 * activation order. AddGoods files GoodsData lists by payID, and ShowPageGoods finds the button
 * with a given menu number, rebuilds the grid from that button's payID list and updates every
 * button's look. Clicks on goods store an index that GetSelectGoods maps back to data. Goods whose
 * payID equals the static m_YiBaoPayID are expanded into one entry per name in m_yiBaoPayName, and
 * their selection index encodes both positions.
 */
using UnityEngine;
using System.Collections.Generic;

public class ExUIMenuGroups : MonoBehaviour
{
    #region 易宝支付
    //易宝支付的payID会改变，所以需要单独处理
    public static string m_YiBaoPayID = null;
    public const string m_YiBaoPayChannel = "YEEPAY";
    public static string[] m_yiBaoPayName = new string[] {
                                                             "QQCARD",
                                                             "TELECOM",
                                                             "JIUYOU",
                                                             "ZHENGTU",
                                                             "JUNNET",
                                                             "UNICOM",
                                                             "SNDACARD",
                                                             "SOHU",
                                                             "TIANHONG",
                                                             "TIANXIA",
                                                             "WANMEI",
                                                             "NETEASE",
                                                             "SZX",
                                                             "YPCARD",
                                                             "ZONGYOU"
                                                         };
    #endregion

    public ExUIMenuBtn[] m_ExUIMenuBtn;
    public UIGrid m_GridMenuBtns;
    public UIGrid m_GridGoods;

    /// <summary>
    /// The next menu number to hand out. It is incremented once per activated button and is not
    /// reset by ClearUI or ClearMenu.
    /// </summary>
    private int m_n32MenuNum = 0;

    /// <summary>
    /// Holds a menu number, not an array slot. Buttons are numbered in activation order, so
    /// GetMenuPayID and ShowPageGoods search for the button whose Index matches.
    /// </summary>
    private int m_n32SelectMenu = -1;
    public int SelectMenu
    {
        get { return m_n32SelectMenu; }
        set { m_n32SelectMenu = value; }
    }

    /// <summary>
    /// Set from goods clicks, with -1 meaning no goods are chosen. For m_YiBaoPayID goods it packs
    /// the list position and the name slot together.
    /// </summary>
    private int m_n32SelectGoods = -1;

    //key payID
    private Dictionary<string, List<GoodsData>> m_DicGoods = new Dictionary<string, List<GoodsData>>();

    void Awake()
    {
        // Destroys any goods entries left in the grid and hides every button, so only channels
        // later passed to ActivateMenu appear.
        ClearUI();
        for(int i=0; i<m_ExUIMenuBtn.Length; i++)
        {
            m_ExUIMenuBtn[i].gameObject.SetActive(false);
        }

        if (m_ExUIMenuBtn.Length > 0)
        {
            m_n32SelectMenu = -1;
            m_n32SelectGoods = -1;
        }
    }


    public void ActivateMenu(string channel, string payID)
    {
        for (int i = 0; i < m_ExUIMenuBtn.Length; i++)
        {
            // This is a substring test: a button matches when its PayChannel occurs anywhere
            // inside channel. One channel string can therefore activate several buttons, and each
            // receives the same payID.
            int n = channel.IndexOf(m_ExUIMenuBtn[i].PayChannel);
            if (n != -1)
            {
                m_ExUIMenuBtn[i].gameObject.name = m_n32MenuNum + channel;
                m_ExUIMenuBtn[i].gameObject.SetActive(true);
                m_ExUIMenuBtn[i].Init(m_n32MenuNum, payID);
                if (m_n32SelectMenu == -1)
                {
                    m_n32SelectMenu = m_n32MenuNum;
                }
                m_n32MenuNum++;
            }

            //易宝充值成功后charge_time时间的payID会变成具体运营商，这里做一个特殊处理
            if (string.IsNullOrEmpty(m_YiBaoPayID))
            {
                n = channel.IndexOf(m_YiBaoPayChannel);
                if (n != -1)
                {
                    m_YiBaoPayID = payID;
                }
            }
        }
    }

    public void Reposition()
    {
        m_GridMenuBtns.repositionNow = true;
    }

    public void AddGoods(GoodsData goods)
    {
        // Goods keep their insertion order per payID, and that order gives the list positions used
        // by ShowPageGoods and GetSelectGoods.
        if (m_DicGoods.ContainsKey(goods.payID))
        {
            m_DicGoods[goods.payID].Add(goods);
        }
        else
        {
            List<GoodsData> list = new List<GoodsData>();
            list.Add(goods);
            m_DicGoods.Add(goods.payID, list);
        }
    }

    void ClearUI()
    {
        if (m_GridGoods.transform.GetChildCount() > 0)
        {
            UIDraggablePanel p = m_GridGoods.transform.parent.GetComponent<UIDraggablePanel>();
            p.ResetPosition();
        }

        // Destroy takes effect only at the end of the frame. DetachChildren below is what removes
        // the children from the grid immediately, so a following reposition does not count them.
        for (int i = 0; i < m_GridGoods.transform.GetChildCount(); i++)
        {
            Destroy(m_GridGoods.transform.GetChild(i).gameObject);
        }

        m_GridGoods.transform.DetachChildren();
    }

    void ClearGoodsData()
    {
        m_DicGoods.Clear();
    }

    /// <summary>
    /// 渠道列表添加了新的渠道，有可能会引起原有渠道被替换的情况
    /// </summary>
    /// <param name="payID"></param>
    public void ClearMenu(string payID)
    {
        // Only the goods list is removed. The button that holds this payID stays active and shows
        // an empty grid when its page is opened.
        if (m_DicGoods.ContainsKey(payID))
        {
            m_DicGoods.Remove(payID);
        }
    }

    public void ShowNowPageGoods()
    {
        ShowPageGoods(SelectMenu);
    }

    void ShowPageGoods(int index)
    {
        //计算一个中间值做数组的下标
        if (index < 0 || index >= m_ExUIMenuBtn.Length)
        {
            return;
        }

        ClearUI();

        m_n32SelectMenu = index;
        // Changing page discards the goods selection, so GetSelectGoods returns null until a goods
        // entry on the new page is clicked.
        m_n32SelectGoods = -1;

        int n = -1;
        for (int i = 0; i < m_ExUIMenuBtn.Length; i++)
        {
            if (m_ExUIMenuBtn[i].Index == index)
            {
                n = i;
                break;
            }
        }
        if (n == -1)
        {
            return;
        }

        string strPayIDTemp = m_ExUIMenuBtn[n].PayID;

        if (m_DicGoods.ContainsKey(strPayIDTemp))
        {
            List<GoodsData> list = m_DicGoods[strPayIDTemp];
            for (int i = 0; i < list.Count; i++)
            {
                GoodsData goods = list[i];
                //易宝支付
                if (!string.IsNullOrEmpty(m_YiBaoPayID) && goods.payID == m_YiBaoPayID)
                {
                    yiBaoAddGoods(i, n, goods);
                }
                else
                {
                    // goods.index is the list position, which GetSelectGoods later uses directly
                    // as the list index.
                    goods.index = i;
                    GameObject obj = m_ExUIMenuBtn[n].CreateElement(goods);
                    obj.transform.parent = m_GridGoods.transform;
                    obj.transform.localPosition = Vector3.zero;
                    obj.transform.localScale = Vector3.one;
                    obj.name = goods.index + "_Goods";
                }
            }
            m_GridGoods.repositionNow = true;
        }

        for (int i = 0; i < m_ExUIMenuBtn.Length; i++)
        {
            m_ExUIMenuBtn[i].SetMenuSelect(index);
        }
    }

    void yiBaoAddGoods(int n, int btnIndex, GoodsData data)
    {
        for (int i = 0; i < m_yiBaoPayName.Length; i++)
        {
            GoodsData goods = new GoodsData(data.data, false);
            // Builds one copy per name, indexed by the name slot plus the list position times the
            // name count. With 15 names, list position 2 and slot 4 give 4 + 2 * 15 = 34.
            goods.index = i + n * m_yiBaoPayName.Length;
            goods.productName = m_yiBaoPayName[i];
            GameObject obj = m_ExUIMenuBtn[btnIndex].CreateElement(goods);
            obj.transform.parent = m_GridGoods.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            obj.name = goods.index + "_Goods";
        }
    }

    void OnClickRechargeGoods(int index)
    {
        // Stores the clicked entry's index as it arrives; its meaning depends on whether the
        // current page uses the m_YiBaoPayID expansion.
        m_n32SelectGoods = index;
    }

    public string GetMenuPayID(int index)
    {
        int n = -1;
        for (int i = 0; i < m_ExUIMenuBtn.Length; i++)
        {
            if (m_ExUIMenuBtn[i].Index == index)
            {
                n = i;
                break;
            }
        }
        if (n == -1)
        {
            return null;
        }

        if (n >= 0 && n < m_ExUIMenuBtn.Length)
        {
            return m_ExUIMenuBtn[n].PayID;
        }
        return null;
    }

    public string GetMenuPayChannel(int index)
    {
        int n = -1;
        for (int i = 0; i < m_ExUIMenuBtn.Length; i++)
        {
            if (m_ExUIMenuBtn[i].Index == index)
            {
                n = i;
                break;
            }
        }
        if (n == -1)
        {
            return null;
        }

        if (n >= 0 && n < m_ExUIMenuBtn.Length)
        {
            return m_ExUIMenuBtn[n].PayChannel;
        }
        return null;
    }

    public GoodsData GetSelectGoods()
    {
        string key = GetMenuPayID(m_n32SelectMenu);
        if (!string.IsNullOrEmpty(key))
        {
            if (!string.IsNullOrEmpty(m_YiBaoPayID) && key == m_YiBaoPayID)
            {
                // Reverses the packing in yiBaoAddGoods: index 34 with 15 names gives list
                // position 34 / 15 = 2 and name slot 34 % 15 = 4.
                int n1 = m_n32SelectGoods / m_yiBaoPayName.Length;
                int n2 = m_n32SelectGoods % m_yiBaoPayName.Length;
                if (m_n32SelectGoods >= 0 && n1 >= 0 && n1 < m_DicGoods[key].Count)
                {
                    GoodsData goods = m_DicGoods[key][n1];
                    // A fresh copy carries the chosen name, leaving the stored GoodsData
                    // unchanged.
                    GoodsData newGoods = new GoodsData(goods.data, false);
                    newGoods.index = goods.index;
                    newGoods.productName = m_yiBaoPayName[n2];
                    return newGoods;
                }
            }
            else if (m_n32SelectGoods >= 0 && m_n32SelectGoods < m_DicGoods[key].Count)
            {
                GoodsData goods = m_DicGoods[key][m_n32SelectGoods];
                return goods;
            }
        }
        return null;
    }

    public bool IsYiBaoPay()
    {
        string key = GetMenuPayID(m_n32SelectMenu);
        if (!string.IsNullOrEmpty(key) && !string.IsNullOrEmpty(m_YiBaoPayID) && key == m_YiBaoPayID)
        {
            return true;
        }

        return false;
    }
}
