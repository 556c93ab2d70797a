/*
 * A UI layer for a consecutive-login reward activity. On load it requests the activity info, fills
 * a DynamisObj list with one LastingLoginItem per entry, and shows the last entry's card in
 * m_cardAward. An item claims its reward by sending NetGetActReward upward with its range. The
 * reply adds coin and cash amounts to the local user totals and queues bonus entries for display.
 * It then re-requests the activity info, so the list refreshes through OnGetActInfo. A failed
 * reply to either request goes back out of the layer.
 */
using UnityEngine;
using LitJson;

public class LastingLogin : UILayer
{
    public CardAward m_cardAward;
    public GameObject m_objAwardInfoPrefab;
    public DynamisObj m_DynamisObj;
    private JsonData m_JsData;

    /// <summary>
    /// The loading state started here is ended by OnGetActInfo; the create callback must be set
    /// before DynamisObj.Init builds the items.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        m_DynamisObj.m_CreateObjCallback = AddObjCallBack; 
        GameServer.Instance.Request("lastingLogin.php?do=GetActInfo", null, OnGetActInfo);
    }

    void OnGetActInfo(GameServer.Response res)
    {
        // Loading ends before the success check, so a failed reply clears it before going back.
        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);    
            return;
        }
        m_JsData = res.Data["actInfo"];
        bool isGet = false;
        
        // isGet becomes true if any entry has status "1"; the user info is re-requested only when
        // none does.
        for (int i = 0; i < m_JsData.Count;i++ )
        {
            if (m_JsData[i]["status"].ToString() == "1")
            {
                isGet = true;
            }
        }
        if (!isGet)
        {
            UserData.Instance.RequestUserInfo();
        }
        m_DynamisObj.Init(m_JsData);
        
        int _n = m_JsData.Count; 
 
        m_cardAward.gameObject.SetActive(true);

        // The shown card comes from the last actInfo entry, so the list needs at least one entry.
        m_cardAward.Init(m_JsData[_n - 1]["id"].ToString());
        
    }

    
    /// <summary>
    /// DynamisObj calls this for each object it creates; the object must carry a LastingLoginItem,
    /// which reads its own fields from the entry.
    /// </summary>
    void AddObjCallBack(GameObject obj, JsonData data)
    {
        LastingLoginItem lastingloginItem = obj.GetComponent<LastingLoginItem>();
        lastingloginItem.Init(data);

    }



    #region Button Callback
    private void OnClickBack()
    {
        UISystem.Instance.Backward(gameObject);
    }
    #endregion

    /// <summary>
    /// Reached through SendMessageUpwards from LastingLoginItem.OnGetActReward, which passes the
    /// item's range as the Days field.
    /// </summary>
    void NetGetActReward(string range)
    {
        UISystem.Instance.StartLoading(gameObject);
        WWWForm form = new WWWForm();
        form.AddField("Days", range);
        
        GameServer.Instance.Request("lastingLogin.php?do=GetActReward", form, RNetGetActReward);
    }
    
    /// <summary>
    /// Each reward key under lastingLoginReward is optional and is checked separately.
    /// </summary>
    void RNetGetActReward(GameServer.Response res)
    {
        if (!res.Success || res.NetError)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        DebugLog.Log(res.ToString());
        bool haveRewardInfo = false;  
        // Amounts are parsed as int and applied only when nonzero, queuing a bonus string such as
        // "Coins_100" for a value of 100.
        if (res.Data["lastingLoginReward"].Contains("Coins"))
        {
            int coins = int.Parse(res.Data["lastingLoginReward"]["Coins"].ToString());
            if (coins != 0)
            {
                haveRewardInfo = true;
                UserData.Instance.Info.Coins += coins;
                string cs = "Coins_" + coins.ToString();
                BonusShow.AddBonus(cs); 
            }
        }

        if (res.Data["lastingLoginReward"].Contains("Cash"))
        {
            int coins = int.Parse(res.Data["lastingLoginReward"]["Cash"].ToString());
            if (coins != 0)
            {
                haveRewardInfo = true;
                UserData.Instance.Info.Cash += coins;
                string cs = "Cash_" + coins.ToString();
                BonusShow.AddBonus(cs); 
            }
        }

        if (res.Data["lastingLoginReward"].Contains("Ticket"))
        {
            int coins = int.Parse(res.Data["lastingLoginReward"]["Ticket"].ToString());
            if (coins != 0)
            {
                haveRewardInfo = true;
                UserData.Instance.Info.Coins += coins;
                string cs = "Ticket_" + coins.ToString();
                BonusShow.AddBonus(cs); 
            }
        }

        if (res.Data["lastingLoginReward"].Contains("Card"))
        {
            // A card is queued as "Card_" plus its ID, but only when the ID resolves in
            // CardDataBase.
            for (int i = 0; i < res.Data["lastingLoginReward"]["Card"].Count; i++)
            {
                CardData cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(res.Data["lastingLoginReward"]["Card"][i]["CardId"].ToString());
                if (cardInfo != null)
                {
                    haveRewardInfo = true;
                    string cs = "Card_" + res.Data["lastingLoginReward"]["Card"][i]["CardId"].ToString();
                    BonusShow.AddBonus(cs); 
                }
            }
        }

        if (res.Data["lastingLoginReward"].Contains("CardChips"))
        {
            for (int i = 0; i < res.Data["lastingLoginReward"]["CardChips"].Count; i++)
            {
                CardData cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(res.Data["lastingLoginReward"]["CardChips"][i]["ChipId"].ToString());
                // A chip is queued when its card resolves and it has both ChipId and Num; ChipId
                // 2001 with Num 3 gives "CardChip_2001_3".
                if (cardInfo != null && res.Data["lastingLoginReward"]["CardChips"][i].Contains("ChipId") && res.Data["lastingLoginReward"]["CardChips"][i].Contains("Num"))
                {
                    haveRewardInfo = true;
                    string cs = "CardChip_" + res.Data["lastingLoginReward"]["CardChips"][i]["ChipId"].ToString() + "_" + res.Data["lastingLoginReward"]["CardChips"][i]["Num"].ToString();
                    BonusShow.AddBonus(cs);
                }
            }
        }

        if (haveRewardInfo)
        {
            // Shows the queued bonuses only when at least one was added.
            BonusShow.Show(null);
        }
        // Refreshing the info updates the item statuses; OnGetActInfo's OnLoadOK also ends the
        // loading state started in NetGetActReward.
        GameServer.Instance.Request("lastingLogin.php?do=GetActInfo", null, OnGetActInfo);           
    }
}
