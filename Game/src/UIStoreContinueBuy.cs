/*
 * Shows the cards and fragments from a store purchase and lets the player buy the same goods
 * again, either once or as a ten-times batch. SetCards takes the goods, the costs and the drawn
 * IDs from the store and lists them. OnGUIContinueBuy checks balances, asks which purchase to
 * make, sets isTenTimesBatch and sends the buy request. NetRBuy then recomputes the cost, deducts
 * it on the client, tells UIStore the purchase count and opens the card reveal window. Drawn IDs
 * travel as underscore-separated strings in m_strCardIDs and m_strFragIDs, which OnGatchaOver uses
 * to redraw the list.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

/// <summary>
/// 连续购买商品
/// </summary>
public class UIStoreContinueBuy : UILayer
{
    private string m_strGoodsID;                            //当前正在购买的商品ID
    public GameObject m_StoreCard;                          //购买卡牌滚动界面中用于实例化的元素
    public UIDraggablePanel m_UIDraggablePanel;             //购买卡牌滚动界面
    public UIGrid m_UIGrid;                                 //购买卡牌滚动界面中用于排列布局的元素
    private string m_strSelectID;                           //当前抽到的卡牌
    private string m_strCardIDs;                            //当前抽到的所有卡牌
    private string m_strFragIDs;                            //当前抽到的所有卡牌碎片
    /// <summary>
    /// A cost is positive only for a currency the goods is priced in. Zero means that currency is
    /// neither checked nor deducted.
    /// </summary>
    private int m_n32CutCoins;                              //此次购买需要消耗的金币
    private int m_n32CutCash;                               //此次购买需要消耗的钻石
    private int m_n32CutTicket;                             //此次购买需要消耗的魔石
    public UILabel m_labelCoins;
    public UILabel m_labelCash;
    public UILabel m_labelTicket;
    public GameObject m_10Buy;
    /// <summary>
    /// Store that opened this layer; it is told how many units were bought after each success.
    /// </summary>
    private UIStore m_UIStore;

    /// <summary>
    /// Alternative list builder. OnLoad registers AddObjCallBack as its per-item callback, and
    /// DynamisAddCards feeds it the item data.
    /// </summary>
    public DynamisObj m_DynamisStoreCard;
    /// <summary>
    /// Whether the current or last purchase is a batch. It changes the cost, the TenTimesBatch form
    /// field and the count reported to the store.
    /// </summary>
    public bool isTenTimesBatch { get; protected set; }
    /// <summary>
    /// 商品购买界面的系统资源加载之后执行
    /// </summary>
    /// <param name="op"></param>
    protected override void OnLoad(UISystem.Navigation op)
    {
        // These labels show the client copy of the balances; NetRBuy updates them after each
        // purchase.
        m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();
        m_DynamisStoreCard.m_CreateObjCallback = AddObjCallBack;
    }

    /// <summary>
    /// 初始化购买界面的数据
    /// </summary>
    /// <param name="store">商店界面对象的引用</param>
    /// <param name="strCards">被划取出，将向玩家展示的卡牌列表</param>
    /// <param name="strFrags">被划取出，将向玩家展示的碎片列表</param>
    /// <param name="goodData">在购买界面中需展示的商品数据</param>
    public void SetCards(UIStore store, string strCards, string strFrags, UIStore.Goods goodData, bool tenTimesBatch = false)
    {
        // Kept so that NetRBuy and OnGUIContinueBuy can recompute prices later.
        gData = goodData;
        isTenTimesBatch = tenTimesBatch;
        m_UIStore = store;
        m_strGoodsID = goodData.GoodsId;
        m_n32CutCoins = goodData.Coins;
        m_n32CutCash = goodData.Cash;
        m_n32CutTicket = goodData.Ticket;
        // In a batch, each currency the goods is priced in costs TenTimesBatchCost instead. For
        // example, Coins 100, Cash 0 and a batch cost of 900 give 900 coins and no cash.
        if (isTenTimesBatch)
        {
            // 如果是十倍批次，则更改要消耗的费用
            if (m_n32CutCoins > 0)
            {
                m_n32CutCoins = goodData.TenTimesBatchCost;
            }
            if (m_n32CutCash > 0)
            {
                m_n32CutCash = goodData.TenTimesBatchCost;
            }
            if (m_n32CutTicket > 0)
            {
                m_n32CutTicket = goodData.TenTimesBatchCost;
            }
        }
        m_strCardIDs = strCards;
        m_strFragIDs = strFrags;
        // The ten-buy object starts hidden.
        m_10Buy.SetActive(false);
        UpdateCardList(strCards, strFrags);
    }

    /// <summary>
    /// 更新购买界面中展示的列表
    /// </summary>
    /// <param name="strCards">被划取出，将向玩家展示的卡牌列表</param>
    /// <param name="strFrags">被划取出，将向玩家展示的碎片列表</param>
    private void UpdateCardList(string strCards, string strFrags)
    {
        for (int i = 0; i < m_UIGrid.transform.childCount; i++)
        {
            Destroy(m_UIGrid.transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame. Detaching clears the grid at once so
        // only the new items are laid out.
        m_UIGrid.transform.DetachChildren();

        // Card IDs come from m_strCardIDs rather than the strCards argument, so the field must be
        // set first. Each underscore-separated ID becomes one StoreCard, so 101_102_103 gives
        // three.
        string[] array = m_strCardIDs.Split('_');
        for (int i = 0; i < array.Length; i ++)
        {
            GameObject obj = Instantiate(m_StoreCard);
            obj.transform.parent = m_UIGrid.transform;
            obj.transform.localPosition = Vector3.zero;
            obj.transform.localScale = Vector3.one;
            StoreCard card = obj.GetComponent<StoreCard>();
            card.SetCardID(array[i]);
        }
        // Fragments are optional: a null or empty string adds none, while the card string is
        // always split.
        if(!string.IsNullOrEmpty(strFrags))
        {
            string[] fragArray = strFrags.Split('_');
            for (int i = 0; i < fragArray.Length; i ++)
            {
                GameObject obj = Instantiate(m_StoreCard);
                obj.transform.parent = m_UIGrid.transform;
                obj.transform.localPosition = Vector3.zero;
                obj.transform.localScale = Vector3.one;
                StoreCard card = obj.GetComponent<StoreCard>();
                card.SetCardID(fragArray[i], true);
            }
        }
        // Resetting the scroll and then calling Reposition immediately lays the new items out in
        // the same frame.
        m_UIDraggablePanel.ResetPosition();
        m_UIGrid.repositionNow = true;
        m_UIGrid.Reposition();
    }

    /// <summary>
    /// 通过网络接口购买物品
    /// </summary>
    private void NetSBuy()
    {
        // Each currency is checked only when it has a cost. The first shortfall shows its message
        // and stops the request.
        if ((m_n32CutCoins > 0) && (UserData.Instance.Info.Coins < m_n32CutCoins))
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
            {
                Alpha_MsgBox Alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();
                Alpha_MsgBox.Init("没有足够的金币", null);
            });
            return;
        }

        if ((m_n32CutCash > 0) && (UserData.Instance.Info.Cash < m_n32CutCash))
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Cancel_Buy_MsgBox", (layer) =>
            {
                Cancel_Buy_MsgBox Cancel_Buy_MsgBox = layer.GetComponent<Cancel_Buy_MsgBox>();
                Cancel_Buy_MsgBox.Init("没有足够的游戏币");
            });
            return;
        }

        if ((m_n32CutTicket > 0) && (UserData.Instance.Info.Ticket < m_n32CutTicket))
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
            {
                Alpha_MsgBox Alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();
                Alpha_MsgBox.Init("你还没有魔幻劵", "dialog_sclose");
            });
            return;
        }

        //loading logic
        UISystem.Instance.StartLoading(this.gameObject);
        //Build request param
        WWWForm param = new WWWForm();
        // Chip 1 is sent with every buy, and TenTimesBatch is added only for a batch.
        param.AddField("GoodsId", m_strGoodsID);
        param.AddField("Chip", "1");                    //将用于判断返回卡牌还是碎片
        if (isTenTimesBatch) param.AddField("TenTimesBatch", 1);
        GameServer.Instance.Request("shop.php?do=Buy", param, NetRBuy);
    }

    /// <summary>
    /// 网络接口回执
    /// </summary>
    /// <param name="ret"></param>
    private void NetRBuy(GameServer.Response ret)
    {
        // Loading ends first, and a failed purchase closes this layer.
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (!ret.Success)
        {
            OnGUIRetrun();
            return;
        }

        // Costs are rebuilt from gData rather than reused. A single price is the base plus Add
        // times Count, so Coins 100, Add 20 and Count 3 give 160. This runs before the store's
        // count is updated below.
        m_n32CutCoins = gData.Coins > 0 ? gData.Coins + gData.Add * gData.Count : gData.Coins;
        m_n32CutCash = gData.Cash > 0 ? gData.Cash + gData.Add * gData.Count : gData.Cash;
        m_n32CutTicket = gData.Ticket > 0 ? gData.Ticket + gData.Add * gData.Count : gData.Ticket;
        // Batch pricing then replaces each nonzero cost, as in SetCards.
        if (isTenTimesBatch)
        {
            // 如果是十倍批次，则更改要消耗的费用
            if (m_n32CutCoins > 0)
            {
                m_n32CutCoins = gData.TenTimesBatchCost;
            }
            if (m_n32CutCash > 0)
            {
                m_n32CutCash = gData.TenTimesBatchCost;
            }
            if (m_n32CutTicket > 0)
            {
                m_n32CutTicket = gData.TenTimesBatchCost;
            }
        }

        DebugLog.Log(ret.Body.ToJson());
        //Client Process
        UserData.Instance.Info.Coins -= m_n32CutCoins;
        UserData.Instance.Info.Cash -= m_n32CutCash;
        UserData.Instance.Info.Ticket -= m_n32CutTicket;
        m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();

        //通知父控件扣钱
        m_UIStore.AddBuyGoodsCount(m_strGoodsID, isTenTimesBatch ? 10 : 1);

        // After the store is told 10 units for a batch or 1 otherwise, the response Data is taken
        // as the drawn card ID string. A missing chips field sets m_strFragIDs to null, so the
        // fragment list is skipped.
        m_strCardIDs = (string)ret.Data;
        if (ret.Body.Contains("chips"))
        {
            m_strFragIDs = ret.Body["chips"].ToString();
        }
        else
        {
            m_strFragIDs = null;
        }

        // The reveal window gets one CardData per drawn card ID, in response order; fragments are
        // not passed to it.
        UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface", (layer) =>
        {
            var cardsborn = layer as CardRuneBornInterface;
            var cards = m_strCardIDs.Split('_');
            var cardCollection = new List<CardData>();
            foreach (var card in cards)
            {
                cardCollection.Add(CardDataBase.Instance.GetCardForID(card));
            }
            cardsborn.InitGatcha(cardCollection);
        });
    }

    /// <summary>
    /// 取卡动作结束事件
    /// </summary>
    private void OnGatchaOver()
    {
        // Redraws the list with the IDs stored by the last purchase.
        UpdateCardList(m_strCardIDs, m_strFragIDs);
    }

    /// <summary>
    /// 点击继续抽按钮
    /// </summary>
    private void OnGUIContinueBuy()
    {
        bool canPurchaseTenTimesBatch = true; // 十倍抽默认可以进行抽取，但是如果消费不够十倍抽的代价，就更改为false
        // A batch is offered only when its cost is positive and every priced currency's balance
        // covers it.
        if (gData.TenTimesBatchCost <= 0)
        {
            canPurchaseTenTimesBatch = false;
        }
        if (gData.Coins > 0)
        {
            // A single purchase needs the base plus Add times Count, for example 140 coins for
            // Coins 100, Add 20 and Count 2. A shortfall here shows a message and ends the click.
            if (UserData.Instance.Info.Coins < (gData.Coins + gData.Add * gData.Count))
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                {
                    Alpha_MsgBox Alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();
                    Alpha_MsgBox.Init("没有足够的金币", null);
                });
                return;
            }
            if (UserData.Instance.Info.Coins < gData.TenTimesBatchCost)
            {
                canPurchaseTenTimesBatch = false;
            }
        }

        if (gData.Cash > 0)
        {
            if (UserData.Instance.Info.Cash < (gData.Cash + gData.Add * gData.Count))
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Cancel_Buy_MsgBox", (layer) =>
                {
                    Cancel_Buy_MsgBox Cancel_Buy_MsgBox = layer.GetComponent<Cancel_Buy_MsgBox>();
                    Cancel_Buy_MsgBox.Init("没有足够的游戏币");
                });
                return;
            }
            if (UserData.Instance.Info.Cash < gData.TenTimesBatchCost)
            {
                canPurchaseTenTimesBatch = false;
            }
        }

        if (gData.Ticket > 0)
        {
            if (UserData.Instance.Info.Ticket < (gData.Ticket + gData.Add * gData.Count))
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                {
                    Alpha_MsgBox Alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();
                    Alpha_MsgBox.Init("你还没有魔幻劵", "dialog_sclose");
                });
                return;
            }
            if (UserData.Instance.Info.Ticket < gData.TenTimesBatchCost)
            {
                canPurchaseTenTimesBatch = false;
            }
        }

        // The choice box decides the mode: result 1 buys once, 10 buys a batch, and anything else
        // sends nothing. isTenTimesBatch is set before NetContinueBuy because both the request and
        // NetRBuy read it.
        UISystem.Instance.CreateMessageBox("GUI/Store/Store_MsgBox", (layer) =>
        {
            Store_MsgBox Content_MsgBox = layer.GetComponent<Store_MsgBox>();
            Content_MsgBox.Init(gData, canPurchaseTenTimesBatch);
            string[] values = new string[1];
            Content_MsgBox.SetCallback((ret) =>
            {
                if (ret == 1)
                {
                    isTenTimesBatch = false;
                    NetContinueBuy();
                }
                else if (ret == 10)
                {
                    isTenTimesBatch = true;
                    NetContinueBuy();
                }
            });
        });
    }

    /// <summary>
    /// 通过网络接口继续购买商品
    /// </summary>
    private void NetContinueBuy()
    {
        //loading logic
        UISystem.Instance.StartLoading(this.gameObject);

        //Build request param
        WWWForm form = new WWWForm();
        // Sends the same fields as NetSBuy, and the reply goes to the same NetRBuy.
        form.AddField("GoodsId", m_strGoodsID);
        form.AddField("Chip", "1");                     //将用于判断返回卡牌还是碎片
        if (isTenTimesBatch)
        {
            form.AddField("TenTimesBatch", 1);
        }
        GameServer.Instance.Request("shop.php?do=Buy", form, NetRBuy);
    }

    /// <summary>
    /// 退出商品购买界面
    /// </summary>
    private void OnGUIRetrun()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    /// <summary>
    /// 对cards分割之
    /// 综合考虑性能优化和功能经济实用性做出的决定，使用字符串进行卡牌信息的传递
    /// </summary>
    /// <param name="strCard"></param>
    /// <returns></returns>
    private string[] SortCards(string strCard)
    {
        // A string without underscores splits into one element and comes back unchanged.
        string[] cardStrs = strCard.Split('_');
        if (cardStrs.Length <= 1)
        {
            return cardStrs;
        }
        // Cards are ordered with CardData.ComparerByStar, and their IDs are written back into the
        // split array in that order. Each ID has to resolve through CardDataBase.
        SortList<CardData> sortCardData = new SortList<CardData>(new CardData.ComparerByStar());
        for (int i = 0; i < cardStrs.Length; i ++)
        {
            CardData card = CardDataBase.Instance.GetCardForID(cardStrs[i]);
            sortCardData.Add(card);
        }
        CardData[] array = sortCardData.ToArray();
        for (int i = 0; i < cardStrs.Length; i ++)
        {
            cardStrs[i] = array[i].CardId;
        }
        return cardStrs;
    }

    private void DynamisAddCards()
    {
        for (int i = 0; i < m_UIGrid.transform.childCount; i++)
        {
            Destroy(m_UIGrid.transform.GetChild(i).gameObject);
        }
        m_UIGrid.transform.DetachChildren();

        // Builds a JSON array of id and type entries, cards first and then fragments tagged frag,
        // for DynamisStoreCard to create items from.
        JsonData data = JsonMapper.ToObject("[]");
        string[] array = m_strCardIDs.Split('_');
        for (int i = 0; i < array.Length; i++)
        {
            JsonData carddata = new JsonData();
            carddata["id"] = array[i];
            carddata["type"] = "card";
            data.Add(carddata);
        }
        if (!string.IsNullOrEmpty(m_strFragIDs))
        {
            string[] fragArray = m_strFragIDs.Split('_');
            for (int i = 0; i < fragArray.Length; i++)
            {
                JsonData frgdata = new JsonData();
                frgdata["id"] = fragArray[i];
                frgdata["type"] = "frag";

                data.Add(frgdata);
            }
        }
        m_DynamisStoreCard.Init(data);
    }

    private void AddObjCallBack(GameObject obj, JsonData data)
    {
        string strStar = data.ToString();
        StoreCard card = obj.GetComponent<StoreCard>();
        bool isFrag = false;
        // Only the type value frag marks a fragment; any other type is shown as a card.
        if (data["type"].ToString() == "frag")
        {
            isFrag = true;
        }
        card.SetCardID(data["id"].ToString(), isFrag);
    }

    /// <summary>
    /// Goods passed to SetCards. It must be set before NetRBuy or OnGUIContinueBuy read its prices.
    /// </summary>
    private UIStore.Goods gData;
}
