/*
 * Sale screen for selling cards and runes together. It keeps two SelectElementData lists that the
 * player fills through SelectBase windows, whose show and select callbacks decide which items are
 * eligible. Each list is mirrored into a DynamisObj strip, and the template prices are summed into
 * the total label. OnLoad resets prices, marks the layer as loading and requests the card group;
 * OnGetUserCardGroup ends loading or backs out on failure. OnSell asks for confirmation when a
 * high-star or levelled pick is present. SellCard then posts both ID lists joined with
 * underscores, and OnSellResult credits the summed price locally and clears both lists.
 */
using System.Collections.Generic;
using UnityEngine;

public class SellMsg : UILayer
{
    public UILabel m_uilabCoin;
    public UILabel m_uilabPrice;
    private int m_n32CardPrice = 0;
    private int m_n32RunePrice = 0;
    private int m_n32Coins = 0;

    public StringIDLabel m_strIDLabelCard;
    public StringIDLabel m_strIDLabelRune;

    public DynamisObj m_DynamisObj_Card;
    public DynamisObj m_DynamisObj_Rune;

    /// <summary>
    /// Passed by reference into SelectBase. Whatever is picked there is what SetPrice, the strips
    /// and the sale request read.
    /// </summary>
    private SelectElementData m_CardData = new SelectElementData();
    private SelectElementData m_RuneData = new SelectElementData();

    protected override void OnLoad(UISystem.Navigation op)
    {
        m_strIDLabelCard.stringID = "ui_sell_cards";
        m_strIDLabelRune.stringID = "ui_sell_runes";

        m_DynamisObj_Card.m_CreateObjCallback = AddObjCallBack_Card;
        m_DynamisObj_Rune.m_CreateObjCallback = AddObjCallBack_Rune;
        // Keeps the layer in its loading state until OnLoadOK is called in OnGetUserCardGroup.
        op.startLoading = true;
        m_n32CardPrice = 0;
        m_n32RunePrice = 0;
        SetPrice();

        m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();
        UserData.Instance.RequestUserCardGroup();
    }

    /// <summary>
    /// Rebuilds both strips and the total from the lists, which picks up edits made in a SelectBase
    /// window.
    /// </summary>
    protected override void OnRefresh(UISystem.Navigation op)
    {
        m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();
        DynamisAddCards();
        DynamisAddRunes();
        SetPrice();
    }


    /// <summary>
    /// Ends loading before checking the result, so the loading state clears on both success and
    /// failure.
    /// </summary>
    private void OnGetUserCardGroup(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
    }

    public void SetStrengthenCard()
    {
        DynamisAddCards();
        SetPrice();
    }

    public void SetStrengthenRune()
    {
        DynamisAddRunes();
        SetPrice();
    }

    /// <summary>
    /// Sums the template Price for each selected ID that resolves to a user record; unresolved IDs
    /// add nothing. Example: cards priced 50 and 120 plus a rune priced 30 show "200". The two
    /// subtotals are kept for OnSellResult.
    /// </summary>
    private void SetPrice()
    {
        m_n32CardPrice = 0;
        foreach (string strid in m_CardData.m_strIDs)
        {
            UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(strid);
            if (null != userCardInfo)
            {
                CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
                m_n32CardPrice += carddata.Price;
            }
        }

        m_n32RunePrice = 0;
        foreach (string strid in m_RuneData.m_strIDs)
        {
            UserRuneInfo useruneinfo = UserData.Instance.Runes.GetUserRuneInfo(strid);
            if (null != useruneinfo)
            {
                RuneData runedata = Singleton<RuneDataBase>.Instance.GetRuneForID(useruneinfo.RuneId);
                m_n32RunePrice += runedata.Price;
            }
        }
        m_uilabPrice.text = (m_n32CardPrice + m_n32RunePrice).ToString();
    }

    private int calculateCradCoins(string id)
    {
        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(id);
        CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
        return carddata.Price;
    }

    private int calculateRuneCoins(string id)
    {
        UserRuneInfo useruneinfo = UserData.Instance.Runes.GetUserRuneInfo(id);
        RuneData runedata = Singleton<RuneDataBase>.Instance.GetRuneForID(useruneinfo.RuneId);
        return runedata.Price;
    }

    /// <summary>
    /// Drops the ID if present, then rebuilds the card strip and the total.
    /// </summary>
    private void OnRemoveCard(string id)
    {
        if (m_CardData.m_strIDs.Contains(id))
        {
            m_CardData.m_strIDs.Remove(id);
        }
        DynamisAddCards();
        SetPrice();
    }

    private void OnRemoveRune(string id)
    {
        if (m_RuneData.m_strIDs.Contains(id))
        {
            m_RuneData.m_strIDs.Remove(id);
        }
        DynamisAddRunes();
        SetPrice();
    }

    /// <summary>
    /// Cards are checked first. Either check opens the same confirm box wired to SellCard;
    /// otherwise SellCard runs at once with 1.
    /// </summary>
    private void OnSell()
    {
        if (haveEliteStarCard())
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Agree_Cancel_MsgBox MsgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                    MsgBox.Init("四星符文卡牌出售提示");
                    MsgBox.SetCallback(SellCard);
                });
        }
        else if (haveEliteStarRune())
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Agree_Cancel_MsgBox MsgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                    MsgBox.Init("四星符文卡牌出售提示");
                    MsgBox.SetCallback(SellCard);
                });
        }
        else
        {
            SellCard(1);
        }
    }

    private void SellCard(int ret)
    {
        // Only 1 sends the request; any other value does nothing.
        if (ret == 1)
        {
            WWWForm form = new WWWForm();

            // Each field is the list's IDs joined with "_". An empty list sends an empty string.
            form.AddField("Cards", getPreyCards());
            form.AddField("Runes", getPreyRunes());

            GameServer.Instance.Request("card.php?do=SaleCardRunes", form, OnSellResult);
        }
    }

    private void OnSellResult(GameServer.Response ret)
    {
        DebugLog.Log("----------  " + ret.ToJson());
        if (ret.Success)
        {
            // Coins are credited from the locally computed subtotals, not from the response.
            // Clearing the lists before the rebuilds below leaves both strips and the total empty.
            UserData.Instance.Info.Coins += (m_n32CardPrice + m_n32RunePrice);
            m_CardData.m_strIDs.Clear();
            m_RuneData.m_strIDs.Clear();
            m_n32CardPrice = 0;
            m_n32RunePrice = 0;
            SetStrengthenCard();
            SetStrengthenRune();
            SetPrice();
            m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();
        }
    }

    /// <summary>
    /// True when any selected card has Star 4 or more or Level 5 or more.
    /// </summary>
    private bool haveEliteStarCard()
    {
        for (int i = 0; i < m_CardData.m_strIDs.Count; ++i)
        {
            UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_CardData.m_strIDs[i]);
            CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
            if (carddata.Star >=4)
            {
                return true;
            }
            if (userCardInfo.Level >= 5)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Runes are checked on Star only.
    /// </summary>
    private bool haveEliteStarRune()
    {
        for (int i = 0; i < m_RuneData.m_strIDs.Count; ++i)
        {
            UserRuneInfo useruneinfo = UserData.Instance.Runes.GetUserRuneInfo(m_RuneData.m_strIDs[i]);
            RuneData runedata = Singleton<RuneDataBase>.Instance.GetRuneForID(useruneinfo.RuneId);
            if (runedata.Star >= 4)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// The callbacks are attached to the shared data before Init. The completion delegate only logs
    /// the count, and the picks stay in m_CardData for OnRefresh to show.
    /// </summary>
    private void OnSelectCard()
    {
        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SelectBase",
            delegate(UILayer layer)
            {
                SelectBase selectbase = layer.GetComponent<SelectBase>();
                m_CardData.m_IsCanSelectCallback = OnCanSelect_Card;
                m_CardData.m_IsCanShowCallback = OnCanShow_Card;
                selectbase.Init(m_CardData, true, true, SelectBase.InterfaceType.eCardMaterial, delegate(SelectElementData data)
                {
                    DebugLog.Log(data.m_strIDs.Count);
                });
            });
    }

    private void OnSelectRune()
    {
        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SelectBase",
            delegate(UILayer layer)
            {
                SelectBase selectbase = layer.GetComponent<SelectBase>();
                m_RuneData.m_IsCanSelectCallback = OnCanSelect_Rune;
                m_RuneData.m_IsCanShowCallback = OnCanShow_Rune;
                selectbase.Init(m_RuneData, true, true, SelectBase.InterfaceType.eRuneMaterial, delegate(SelectElementData data)
                {
                    DebugLog.Log(data.m_strIDs.Count);
                });
            });
    }

    private void OnClickBackButton()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// Joins the IDs with "_", with no leading separator. Example: ["a","b","c"] gives "a_b_c".
    /// </summary>
    private string getPreyCards()
    {
        string strForge = string.Empty;
        for (int i = 0; i < m_CardData.m_strIDs.Count; ++i)
        {
            if (i != 0)
            {
                strForge += "_";
            }
            strForge += m_CardData.m_strIDs[i];
        }
        return strForge;
    }

    private string getPreyRunes()
    {
        string strForge = string.Empty;
        for (int i = 0; i < m_RuneData.m_strIDs.Count; ++i)
        {
            if (i != 0)
            {
                strForge += "_";
            }
            strForge += m_RuneData.m_strIDs[i];
        }
        return strForge;
    }

    private void DynamisAddCards()
    {
        // Builds a fresh JSON array with one string element per ID. m_DynamisObj_Card.Init
        // receives it, with the create callback set in OnLoad.
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject("[]");
        string[] strArr = null;
        strArr = m_CardData.m_strIDs.ToArray();
        if (strArr.Length > 0)
        {
            for (int i = 0; i < strArr.Length; ++i)
            {
                jsonData.Add(strArr[i]);
            }
        }
        m_DynamisObj_Card.Init(jsonData);
    }

    private void DynamisAddRunes()
    {
        LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject("[]");
        string[] strArr = null;
        strArr = m_RuneData.m_strIDs.ToArray();
        if (strArr.Length > 0)
        {
            for (int i = 0; i < strArr.Length; ++i)
            {
                jsonData.Add(strArr[i]);
            }
        }
        m_DynamisObj_Rune.Init(jsonData);
    }

    /// <summary>
    /// Turns the JSON element back into the user card ID for the strip item.
    /// </summary>
    private void AddObjCallBack_Card(GameObject obj, LitJson.JsonData data)
    {
        string strUserCardID = data.ToString();
        PreyCardRune preycardrune = obj.GetComponent<PreyCardRune>();
        preycardrune.SetCard(strUserCardID);
    }

    private void AddObjCallBack_Rune(GameObject obj, LitJson.JsonData data)
    {
        string strUserRuneID = data.ToString();
        PreyCardRune preycardrune = obj.GetComponent<PreyCardRune>();
        preycardrune.SetRune(strUserRuneID);
    }

    /// <summary>
    /// Hides cards in the current group. With the checkbox flag set it also hides cards above level
    /// 0.
    /// </summary>
    private bool OnCanShow_Card(string userID, bool bCheckbox)
    {
        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(userID);
        CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
        if (null == userCardInfo || null == carddata)
            return false;
        if (bCheckbox && userCardInfo.Level > 0)
            return false;
        if (UserData.Instance.CardGroup.GetUserCardInfo(userID) != null)
            return false;
        return true;
    }

    private bool OnCanShow_Rune(string userID, bool bCheckbox)
    {
        UserRuneInfo userCardInfo = UserData.Instance.Runes.GetUserRuneInfo(userID);
        RuneData carddata = Singleton<RuneDataBase>.Instance.GetRuneForID(userCardInfo.RuneId);
        if (null == userCardInfo || null == carddata)
            return false;
        if (bCheckbox && userCardInfo.Level > 0)
            return false;
        if (UserData.Instance.CardGroup.GetUserRuneInfo(userID) != null)
            return false;
        return true;
    }
    
    /// <summary>
    /// Rejects cards at Level 5 or above, Star 4 or above, or locked. bCheckbox is ignored.
    /// </summary>
    private bool OnCanSelect_Card(string userID, bool bCheckbox)
    {
        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(userID);
        CardData carddata = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
        if (null == userCardInfo || null == carddata)
            return false;
        if (userCardInfo.Level >= 5)
            return false;
        if (carddata.Star >= 4)
            return false;
        if (userCardInfo.Lock)
            return false;
        return true;
    }

    /// <summary>
    /// A rune is selectable only at level 0 with Star below 4. bCheckbox is ignored.
    /// </summary>
    private bool OnCanSelect_Rune(string userID, bool bCheckbox)
    {
        UserRuneInfo useruneInfo = UserData.Instance.Runes.GetUserRuneInfo(userID);
        RuneData runedata = Singleton<RuneDataBase>.Instance.GetRuneForID(useruneInfo.RuneId);
        if (null == useruneInfo || null == runedata)
            return false;
        if (useruneInfo.Level > 0)
            return false;
        if (runedata.Star >= 4)
            return false;
        return true;
    }
}
