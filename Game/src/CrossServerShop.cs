/*
 * Lists cross-server buff items bought with the premium currency and handles their purchase.
 * OnLoad requests the goods, GetGoods rebuilds m_dictGoods keyed by prop ID, and AddGoods creates
 * one grid element per entry, registered under the same key in m_dictGoodsElement. A click stores
 * the selected ID, and buying then checks the balance and asks for confirmation before NetSBuy
 * sends the purchase. On success NetRBuy takes the new balance from the server and requests the
 * goods again, so the list is rebuilt through the same GetGoods path.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;


public class CrossServerShop : UILayer 
{
    public GameObject m_GoodsElement;
    public UIGrid m_UIGrid;

    private string m_strSelectID;

    private Dictionary<string, Goods> m_dictGoods = new Dictionary<string, Goods>();
    private Dictionary<string, CrossServerProp> m_dictGoodsElement = new Dictionary<string, CrossServerProp>();

    public UILabel m_labelCash;

    private int m_n32CutCash = 0;

    /// <summary>
    /// Wraps one JSON goods entry. Each property reads the JSON again on every access instead of
    /// caching the value.
    /// </summary>
    public class Goods
    {
        /// <summary>
        /// Set from the response's single mapPropExpire value, so every goods entry in one response
        /// gets the same T.
        /// </summary>
        public int T;
        private JsonData m_jsonData;

        public Goods(JsonData data)
        {
            m_jsonData = data;
        }

        public string PropId
        {
            get
            {
                return m_jsonData["PropId"].ToString();
            }
        }

        public string Name
        {
            get
            {
                return m_jsonData["Name"].ToString();
            }
        }
        //说明
        public string Description
        {
            get
            {
                return m_jsonData["Description"].ToString();
            }
        }
        //价钱
        public int Cash
        {
            get
            {
                // Price must be integer text, or int.Parse throws. OnGUIBuy treats a value of 0 or
                // below as nothing to buy.
                return int.Parse(m_jsonData["Price"].ToString());
            }
        }
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        // Keeps the loading screen up until GetGoods calls OnLoadOK.
        op.startLoading = true;
        //显示钻石数
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();

        WWWForm form = new WWWForm();
        form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
        form.AddField("Domain", GameClient.Instance.m_strHost);
        form.AddField("Time", UserData.Instance.CrossServer.Gettime());
        form.AddField("Uid", UserData.Instance.Info.UID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetBuffProperty", form, GetGoods);
    }

    void GetGoods(GameServer.Response ret)
    {
        // Releases the loading screen both for the first load and for the refetch after a
        // purchase.
        UISystem.Instance.OnLoadOK(gameObject);

        if (ret.NetError || !ret.Success)
        {
            GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage, null);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        if (ret.Success)
        {
            //清理记录列表
            Debug.Log(ret.Data.ToJson());
            // Destroy only takes effect at the end of the frame, so the old elements are still
            // children here. DetachChildren then removes them from the grid at once, so the new
            // elements are not laid out next to them.
            for (int i = 0; i < m_UIGrid.gameObject.transform.childCount; i++)
            {
                Destroy(m_UIGrid.transform.GetChild(i).gameObject);
            }
            m_UIGrid.gameObject.transform.DetachChildren();

            m_dictGoods.Clear();

            for (int i = 0; i < ret.Data["props"].Count; i++)
            {
                Goods goods = new Goods(ret.Data["props"][i]);
                goods.T = int.Parse(ret.Data["mapPropExpire"].ToString());
                // Keys are prop IDs, so a repeated PropId in one response makes Dictionary.Add
                // throw.
                m_dictGoods.Add(goods.PropId, goods);
            }


            AddGoods();
        }
    }

    void AddGoods()
    {
        // Cleared here because GetGoods destroyed the old elements. After a refresh, the stored
        // selection ID maps to the new element that has the same key.
        m_dictGoodsElement.Clear();

        foreach (string key in m_dictGoods.Keys)
        {
            GameObject store_element = Instantiate(m_GoodsElement) as GameObject;
            store_element.transform.parent = m_UIGrid.transform;
            store_element.transform.localPosition = Vector3.zero;
            store_element.transform.localScale = Vector3.one;
            Goods g = m_dictGoods[key];
            CrossServerProp se = store_element.GetComponent<CrossServerProp>();
            se.SetGoods(g);
            m_dictGoodsElement.Add(key, se);
        }

        // Defers layout to the grid's next update instead of repositioning now.
        m_UIGrid.repositionNow = true;
    }

    void OnStoreElementClick(string id)
    {
        // Re-clicking the current item returns early. Otherwise the previous element is deselected
        // before the new ID is stored, and the new element's own highlight is not set here.
        if (!string.IsNullOrEmpty(m_strSelectID) && m_strSelectID.Equals(id))
        {
            return;
        }
        if (!string.IsNullOrEmpty(m_strSelectID))
        {
            m_dictGoodsElement[m_strSelectID].SetSelect(false);
        }

        m_strSelectID = id;
    }

    void OnGUIBuy()
    {
        // Without a selection, only a notice is shown.
        if (string.IsNullOrEmpty(m_strSelectID))
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
                box.Init("请先选择商品", "dialog_sclose");
            });
            return;
        }

        Goods gData = m_dictGoods[m_strSelectID];

        // When Cash is 0 or below, no branch runs and the method ends without a request.
        if (gData.Cash > 0)//现购买
        {
            // For example, a balance of 50 and a price of 80 opens the recharge prompt instead of
            // the confirmation.
            if (UserData.Instance.Info.Cash < gData.Cash)
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Cancel_Buy_MsgBox", delegate(UIMessageBox layer)
                {
                    Cancel_Buy_MsgBox mb = layer.GetComponent<Cancel_Buy_MsgBox>();
                    mb.Init("没有足够的游戏币");
                    mb.SetCallback(RejectRecharge);
                });
                return;
            }
            //游戏币格式化
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
            {
                Agree_Cancel_MsgBox mb = layer.GetComponent<Agree_Cancel_MsgBox>();
                mb.Init("buyWarning");
                mb.Format(new string[] { gData.Cash.ToString(), gData.Name });
                mb.SetCallback(RejectBuyCash);
            });
            return;
        }

    }

    void RejectRecharge(int ret)
    {
        if (ret == 1)
        {
        }
        else
        {
            DebugLog.Log("Recharge---------0");
        }
    }

    void RejectBuyCash(int ret)
    {
        // Button 1 is the confirm answer. The goods are looked up again by the stored ID, so the
        // purchase uses the item selected at confirm time.
        if (ret == 1)
        {
            Goods goods = m_dictGoods[m_strSelectID];
            NetSBuy(goods.PropId, 0, goods.Cash, 0);
        }
        else
        {
            DebugLog.Log("buy---------0");
        }
    }

    void NetSBuy(string id,int coins,int cash,int ticket)
    {
        m_n32CutCash = cash;//这次购买减掉的钻石数

        WWWForm form = new WWWForm();
        form.AddField("PropId", id);
        form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
        form.AddField("Domain", GameClient.Instance.m_strHost);
        form.AddField("Time", UserData.Instance.CrossServer.Gettime());
        form.AddField("Uid", UserData.Instance.Info.UID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=BuyBuffProperty", form, NetRBuy);

        // Loading starts after the request is sent, and NetRBuy releases it on every outcome.
        UISystem.Instance.StartLoading(gameObject);
    }

    void NetRBuy(GameServer.Response ret)
    {
        if (ret.Success)
        {
            DebugLog.Log(ret.Body.ToJson());
            // The balance is replaced by the server's value instead of being reduced by the price,
            // which keeps it in step with the server.
            UserData.Instance.Info.Cash = int.Parse(ret.Data["Cash"].ToString());
            m_labelCash.text = ret.Data["Cash"].ToString();
            WWWForm form = new WWWForm();
            form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
            form.AddField("Domain", GameClient.Instance.m_strHost);
            form.AddField("Time", UserData.Instance.CrossServer.Gettime());
            form.AddField("Uid", UserData.Instance.Info.UID);
            // Refetches the list with the same callback as OnLoad, so GetGoods clears and rebuilds
            // the elements.
            GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetBuffProperty", form, GetGoods);
        }
        else
        {
            GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage, null);
        }

        UISystem.Instance.OnLoadOK(gameObject);
    }


    void OnGUIRecharge()
    {
        // The recharge window opens only when an ID card or phone is bound. Otherwise a box
        // offering the binding types is shown.
        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
        {
            UISystem.Instance.CreateWindow("GUI/Store/Recharge");
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox", delegate(UIMessageBox box) { return; });
        }
    }

    void OnGUIRetrun()
    {
        UISystem.Instance.Backward(gameObject);
    }

}
