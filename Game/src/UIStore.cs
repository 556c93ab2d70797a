/*
 * Runs the store screen. OnLoad fills the currency labels and requests the goods list, and the
 * response builds one UIStoreElement per goods entry on the grid. Selecting an element stores its
 * GoodsId in m_strSelectID. The buy button checks the player's coins, cash and tickets against
 * that goods and opens a confirm box, which calls NetSBuy for a single or a ten-times purchase. A
 * successful buy deducts precomputed amounts, raises the goods' purchase count and opens the card
 * reveal window; after OnGatchaOver, the next OnRefresh opens the continue-buy window. The class
 * also handles gift-code redemption and an animated rules panel.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class UIStore : UILayer
{
    public UILabel m_labelCoins;
    public UILabel m_labelCash;
    public UILabel m_labelTicket;
	public GameObject m_GoodsElement;
	public UIGrid m_UIGrid;
	
	/// <summary>
	/// Goods from the last GetGoods response, keyed by GoodsId; m_dictGoodsElement uses the same
	/// keys for the grid elements.
	/// </summary>
	Dictionary<string, Goods> m_dictGoods = new Dictionary<string, Goods>();
	Dictionary<string,UIStoreElement> m_dictGoodsElement = new Dictionary<string, UIStoreElement>();

	/// <summary>
	/// GoodsId of the selected element, empty until OnSelectChange fires. Buying, purchase counting
	/// and continue-buy all look goods up through it.
	/// </summary>
	string m_strSelectID;

    /*<snippet0_0_0> 声明成员 */
    string m_strCardIDs;
    /// <summary>
    /// Text of the "chips" field from the last buy response. It is not cleared, so an earlier value
    /// stays when a later response has no such field.
    /// </summary>
    string m_strFragIDs;
    /// <summary>
    /// NetSBuy works these out before sending the request and subtracts them from the player's
    /// totals once the request succeeds.
    /// </summary>
    int m_n32CutCoins;
    int m_n32CutCash;
    int m_n32CutTicket;
    bool m_bSkip;
    public GameObject m_ObjInter;
	public GameObject m_objRuleBtn;
	public GameObject m_objRulePanel;
	/// <summary>
	/// Static switch read at the end of OnLoad. It sets the gift-code entry's visibility after the
	/// language checks have run.
	/// </summary>
	public static bool isShowGSCode = false;
    
    UIWidget m_widRuleMask;
    Transform m_transRuleContent;

    /// <summary>
    /// Set by NetSBuy to the mode of the last request and passed on to the continue-buy window.
    /// </summary>
    public bool isTenTimesBatch { get; protected set; }
    protected override void OnLoad(UISystem.Navigation op)
	{
		// Loading stays on until the GetGoods response calls OnLoadOK.
		op.startLoading = true;
        m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();
        
        m_widRuleMask = m_objRulePanel.transform.Find("BlackMask").GetComponent<UIWidget>();
        m_transRuleContent = m_objRulePanel.transform.Find("Content");
        // Outside the "chs" passport setup, the gift-code entry is hidden and the rules button
        // moves into its place. For any language other than "chs", the rules button is hidden too.
        if( !GameClient.Instance.isPassport || GameClient.Instance.m_strLanguage != "chs" )
        {
            m_ObjInter.SetActive( false );
			m_objRuleBtn.transform.localPosition = m_ObjInter.transform.localPosition;
        }
		if( GameClient.Instance.m_strLanguage != "chs" )
		{
			m_objRuleBtn.SetActive( false );
		}

        /*<snippet0_0_1> 向服务器 请求 数据 */
        NetSGetGoods();
        /*<snippet0_0_2> 根据 开关 是否显示 输入礼字码窗口 */
        m_ObjInter.gameObject.SetActive(isShowGSCode);
    }
    /// <summary>
    /// Set by OnGatchaOver and cleared by OnRefresh, so the continue-buy window opens once per
    /// reveal.
    /// </summary>
    bool isGatchaOver = false;
    protected override void OnRefresh(UISystem.Navigation op)
    {
        m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
        m_labelCash.text = UserData.Instance.Info.Cash.ToString();
        m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();
		if (isGatchaOver) {
			isGatchaOver = false;
			UISystem.Instance.CreateWindow("GUI/Store/UIStoreContinueBuy",(UILayer layer) =>
				{
					UIStoreContinueBuy continueBuy = layer.GetComponent<UIStoreContinueBuy>();
					Goods goods = m_dictGoods[m_strSelectID];
					continueBuy.SetCards(this, m_strCardIDs, m_strFragIDs, goods, isTenTimesBatch);
				});
		}
                
    }
	void NetSGetGoods()
	{
        GameServer.Instance.Request("shop.php?do=GetGoods", null, (GameServer.Response ret) => {
            // On a network error or failure, loading is released and the screen navigates back.
            if (ret.NetError | ret.Success == false)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                UISystem.Instance.Backward(gameObject);
                return;
            }
			if(ret.Success != false)
			{
				// The list is rebuilt from scratch each time. Dictionary.Add throws if two entries
				// share a GoodsId.
				m_dictGoods.Clear();
				for(int i = 0; i < ret.Data.Count; i ++)
				{
					Goods goods = new Goods(ret.Data[i]);
					m_dictGoods.Add(goods.GoodsId,goods);
				}
				
				AddGoods();
			}
            UISystem.Instance.OnLoadOK(gameObject);
        });
	}

    /*<snippet0_0_8> 商店 按 商品  创建 节点 */
	void AddGoods()
	{
		m_dictGoodsElement.Clear();
		
		foreach(string id in m_dictGoods.Keys)
		{
			// Each element is parented to the grid at zero position and unit scale; the grid then
			// lays them out when repositionNow is set.
			GameObject objGoods = Object.Instantiate(m_GoodsElement) as GameObject;
			objGoods.transform.parent = m_UIGrid.transform;
			objGoods.transform.localPosition = Vector3.zero;
			objGoods.transform.localScale = Vector3.one;

			Goods gData = m_dictGoods[id];
			
			UIStoreElement goodsElement = objGoods.GetComponent<UIStoreElement>();
			goodsElement.SetGoods(gData);

			m_dictGoodsElement.Add(id,goodsElement);
		}
		
		// 必须 重新整理 position 才能 滚动
		m_UIGrid.repositionNow = true;
	}
    
    /*<snippet0_0_9> 选择 一个 格子标签 */
	void OnStoreElementClick(string id)
	{
		// Selecting the current id again does nothing. Otherwise the previous element is
		// unhighlighted before the new id is stored; OnSelectChange highlights the new one.
		if(!string.IsNullOrEmpty(m_strSelectID) && m_strSelectID.Equals(id) )
		{
			return;
		}
		
		if(!string.IsNullOrEmpty(m_strSelectID) )
		{
			m_dictGoodsElement[m_strSelectID].SetSelect(false);
		}
		
		m_strSelectID = id;
		
		
	}
    
    /*<snippet0_0_10> 购买按钮 */
    void OnGUIBuy()
    {
		if(string.IsNullOrEmpty(m_strSelectID))
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",(UIMessageBox layer) => {
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.Init("请先选择商品",null);
			});
			return;
		}
		
		Goods gData = m_dictGoods[m_strSelectID];

		// A ten-times purchase is offered only when TenTimesBatchCost is positive and every
		// currency the goods charges covers that cost.
		bool canPurchaseTenTimesBatch = true;
		if (gData.TenTimesBatchCost <= 0) {
			canPurchaseTenTimesBatch = false;
		}

		// 判断财产
		if(gData.Coins > 0)
		{
			// 金币不足
			if(UserData.Instance.Info.Coins < gData.Coins + gData.Add * gData.Count)
			{
				// The single price grows with the purchase count: Coins 100, Add 10 and Count 3
				// require 130 coins.
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",(UIMessageBox layer) => {
					Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
					msgBox.Init("没有足够的金币",null);
				});
				return;
			}
			if(UserData.Instance.Info.Coins < gData.TenTimesBatchCost) {
				canPurchaseTenTimesBatch = false;
			}
		}

		if(gData.Cash > 0)
		{
			// 元宝不足
			if(UserData.Instance.Info.Cash < gData.Cash + gData.Add * gData.Count)
			{
				// Missing cash opens a different box from the coin and ticket cases.
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Cancel_Buy_MsgBox",(UIMessageBox layer) => {
					Cancel_Buy_MsgBox msgBox = layer.GetComponent<Cancel_Buy_MsgBox>();
					msgBox.Init("没有足够的游戏币");
				});
				return;
			}
			if(UserData.Instance.Info.Cash < gData.TenTimesBatchCost) {
				canPurchaseTenTimesBatch = false;
			}
		}

		if(gData.Ticket > 0)
		{
			// 魔幻劵不足
			if(UserData.Instance.Info.Ticket < gData.Ticket + gData.Add * gData.Count)
			{
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",(UIMessageBox layer) => {
					Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
					msgBox.Init("你还没有魔幻劵","dialog_sclose");
				});
				return;
			}
			if(UserData.Instance.Info.Ticket < gData.TenTimesBatchCost) {
				canPurchaseTenTimesBatch = false;
			}
		}
		
        UISystem.Instance.CreateMessageBox("GUI/Store/Store_MsgBox",(UIMessageBox layer) => {
			Store_MsgBox msgBox = layer.GetComponent<Store_MsgBox>();
			msgBox.Init(gData, canPurchaseTenTimesBatch);
            // Result 1 buys once, and 10 buys the batch; any other result does nothing.
            msgBox.SetCallback((int ret) => {
                if (ret == 1)
                {
                    NetSBuy(gData, false);
                }
                else if (ret == 10)
                {
                    NetSBuy(gData, true);
                }
            });
		});
    }

    private void NetSBuy( Goods goodData, bool buyTen)
    {
        isTenTimesBatch = buyTen;

        // Amounts to deduct on success; the batch cost replaces each price in use, while the
        // single price includes the Add × Count surcharge.
        m_n32CutCoins = goodData.Coins > 0 ? goodData.Coins + goodData.Add * goodData.Count : goodData.Coins;
        m_n32CutCash = goodData.Cash > 0 ? goodData.Cash + goodData.Add * goodData.Count : goodData.Cash;
        m_n32CutTicket = goodData.Ticket > 0 ? goodData.Ticket + goodData.Add * goodData.Count : goodData.Ticket;
        // Coins 100, Add 10, Count 3 and TenTimesBatchCost 900 give a deduction of 130 for a
        // single buy and 900 for a batch. A currency the goods does not charge stays at zero.
        if (isTenTimesBatch) {
            if (m_n32CutCoins > 0) {
                m_n32CutCoins = goodData.TenTimesBatchCost;
            }
            if (m_n32CutCash > 0) {
                m_n32CutCash = goodData.TenTimesBatchCost;
            }
            if (m_n32CutTicket > 0) {
                m_n32CutTicket = goodData.TenTimesBatchCost;
            }
        }

        // Loading lasts until the Buy response arrives, whether or not it succeeds.
        UISystem.Instance.StartLoading(this.gameObject);

        WWWForm form = new WWWForm();
        form.AddField("GoodsId", goodData.GoodsId);
        form.AddField("Chip", "1");
        if (isTenTimesBatch) {
            form.AddField("TenTimesBatch", 1);
        }
        GameServer.Instance.Request("shop.php?do=Buy", form, (GameServer.Response ret) => {
            UISystem.Instance.OnLoadOK(this.gameObject);

            if (ret.Success)
            {
                DebugLog.Log(ret.Body.ToJson());
                // Balances change locally by the amounts computed before the request; the response
                // is not used for them.
                UserData.Instance.Info.Coins -= m_n32CutCoins;
                UserData.Instance.Info.Cash -= m_n32CutCash;
                UserData.Instance.Info.Ticket -= m_n32CutTicket;
                m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
                m_labelCash.text = UserData.Instance.Info.Cash.ToString();
                m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();

                //判断计数次数
                AddBuyGoodsCount(m_strSelectID, buyTen ? 10 : 1);

                // Card ids joined by '_': "12_40_7" gives three cards for the reveal.
                m_strCardIDs = (string)ret.Data;
                if (ret.Body.Contains("chips"))
                {
                    m_strFragIDs = ret.Body["chips"].ToString();
                }
                UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface", (UILayer layer) =>
                {
                    //显示开箱界面
                    CardRuneBornInterface cardRuneBornInterface = layer as CardRuneBornInterface;
                    // Each id is looked up in CardDataBase, and whatever GetCardForID returns,
                    // null included, goes into the list passed to InitGatcha.
                    string[] parameter_Cards = m_strCardIDs.Split(new char[] { '_' });
                    List<CardData> cardset = new List<CardData>();
                    foreach (string id in parameter_Cards)
                    {
                        cardset.Add(Singleton<CardDataBase>.Instance.GetCardForID(id));
                    }
                    cardRuneBornInterface.InitGatcha(cardset);
                });
            }


        });
    }


    /// <summary>
    /// Only sets a flag; the continue-buy window opens at the next OnRefresh.
    /// </summary>
    void OnGatchaOver() {
        isGatchaOver = true;
    }


    /*<snippet0_0_11> 增加记录 购买物品次数 */
    public void AddBuyGoodsCount(string id,int count)
    {
        // Adds count to the goods' Count, which raises its next single price by Add for each
        // purchase. OnUpdateGoods is then broadcast to child objects without requiring a receiver.
        if (m_dictGoods.ContainsKey(id))
        {
            Goods gData = m_dictGoods[m_strSelectID];
            gData.Count += count;
            m_dictGoods[m_strSelectID]=gData;
            
            BroadcastMessage("OnUpdateGoods",gData,SendMessageOptions.DontRequireReceiver);
        }
    }
    
    /// <summary>
    /// Wraps one goods JSON entry. Each property reads and parses the JSON on every access, so a
    /// missing or non-numeric field throws when it is read, not at construction. ExtraContent and
    /// TenTimesBatchCost fall back to an empty string and 0 when absent.
    /// </summary>
    public class Goods
    {
	    JsonData m_jsonData;
		
	    public Goods(JsonData data)
	    {
		    m_jsonData = data;
	    }

	    public string GoodsId { get { return m_jsonData["GoodsId"].ToString();  } }
	    public string Banner { get { return m_jsonData["GatchaBanner"].ToString(); } }
	    public string Name { get { return m_jsonData["Name"].ToString(); } }
	    public string Content { get { return m_jsonData["Content"].ToString(); } }
	    public string ExtraContent { get { return m_jsonData.Contains("ExtraContent") ? m_jsonData["ExtraContent"].ToString() : string.Empty; } }
	    public int Coins { get { return int.Parse(m_jsonData["Coins"].ToString()); } }
	    public int Cash { get { return int.Parse(m_jsonData["Cash"].ToString()); } }
	    public int Ticket { get { return int.Parse(m_jsonData["Ticket"].ToString()); } }
		public int TenTimesBatchCost { get { return m_jsonData.Contains("TenTimesBatchCost") ? int.Parse(m_jsonData["TenTimesBatchCost"].ToString()) : 0; } }
	    /// <summary>
	    /// Count is written back into the JSON as a string, so the next read parses the new value.
	    /// </summary>
	    public int Count { get { return int.Parse(m_jsonData["Count"].ToString()); } set { m_jsonData["Count"] = value.ToString(); } }
	    public int Add { get { return int.Parse(m_jsonData["Add"].ToString()); } }
	}

    /*<snippet0_0_12> 切换 商品 界面 */
    protected override void OnSelectChange() 
    {
        // selected is the layer's current selection; a selection without a UIStoreElement is
        // ignored.
        UIStoreElement se = selected.GetComponent<UIStoreElement>();

        if ( null == se )
        {
            return;
        }
        se.SetSelect( true );
        OnStoreElementClick( se.Goods.GoodsId );
    }
    
    /*<snippet0_0_13> 点击 充值按钮 */
    void OnGUIRecharge()
    {
        // The recharge window opens only when an ID card or phone is bound; otherwise the
        // binding-choice box appears.
        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
        {
            UISystem.Instance.CreateWindow("GUI/Store/Recharge");
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox",(UIMessageBox box) =>{});
        }
    }

    /*<snippet0_0_14> 卡魂各层面按键 */
    void OnGUIFragment()
    {
        UISystem.Instance.CreateWindow("GUI/Store/MagicCardFragment");
    }
    
    /*<snippet0_0_15> 返回按键 */
    void OnGUIRetrun()
    {
        UISystem.Instance.Backward(gameObject);
    }
	
	#region 礼字码输入
	public void GiftCode()
	{
		UISystem.Instance.CreateMessageBox ("GUI/CommonWindows/Agree_Cancel_Input_MsgBox", (UIMessageBox layer) => {
			Agree_Cancel_Input_MsgBox msgBox = layer.GetComponent<Agree_Cancel_Input_MsgBox>();
			msgBox.Init("giftkey_input");
			// Only result 1 sends the code together with the game server id; the reply goes to
			// responseGSCode.
			msgBox.SetCallback2((ret,txt) => {
				if (ret == 1) {
					WWWForm form = new WWWForm ();
					form.AddField("Gscode", txt);
                    form.AddField("Server", UserPassportData.GameServerID);
					GameServer.Instance.Request ("activityCode.php?do=GetActiveCodeReward", form, responseGSCode);
				}
			});
		});
	}
	
	void responseGSCode(GameServer.Response res)
	{
		// Loading is released before any early return.
		UISystem.Instance.OnLoadOK(this.gameObject);
		if (res.NetError || !res.Success) {
			return;
		}
		
		string errorString = string.Empty;
		// Code 0 shows the rewards and leaves errorString empty, so only failures show a box.
		// Every other code picks one of six localized messages, and unlisted codes get the last
		// one.
		switch(int.Parse(res.Data["errorcode"].ToString())){
		case 0:
			showGSRewards(res.Data);
			break;
		case 19:
		case 20:
		case 10:
			errorString = LanguageSystem.Instance.IDTable.GetUIString("gsCodeError1");
			break;
		case 30:
		case 50:
			errorString = LanguageSystem.Instance.IDTable.GetUIString("gsCodeError2");
			break;
		case 31:
			errorString = LanguageSystem.Instance.IDTable.GetUIString("gsCodeError3");
			break;
		case 33:
			errorString = LanguageSystem.Instance.IDTable.GetUIString("gsCodeError4");
			break;
		case 35:
			errorString = LanguageSystem.Instance.IDTable.GetUIString("gsCodeError5");
			break;
		case 95:
		case 96:
		case 98:
		case 55:
			errorString = LanguageSystem.Instance.IDTable.GetUIString("gsCodeError6");
			break;
		default:
			errorString = LanguageSystem.Instance.IDTable.GetUIString("gsCodeError6");
			break;
		}
		
		if(errorString != string.Empty){
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",(UIMessageBox layer) => {
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
				msgBox.setInfoText(errorString);
				msgBox.setHintsID("dialog_sclose");
			});
		}
	}
	
	void showGSRewards(LitJson.JsonData _d)
	{
		if(_d.Contains("Cards")){
			for(int i = 0; i < _d["Cards"].Count; i ++)
			{
				// Each card is added once per Amount, so an Amount of 3 adds three identical bonus
				// entries.
				int num = int.Parse(_d["Cards"][i]["Amount"].ToString());
				for(int j = 0; j < num; j++){
					BonusShow.AddBonus ("Card_" + _d["Cards"][i]["CardId"].ToString ());
				}
			}
		}
		if(_d.Contains("Prop")){
			for(int i = 0; i < _d["Prop"].Count; i ++)
			{
				BonusShow.AddBonus ("Prop_" + _d["Prop"][i]["PropId"] + "_" + _d["Prop"][i]["Num"]);
			}
		}
		if(_d.Contains("CardChip")){
			for(int i = 0; i < _d["CardChip"].Count; i ++)
			{
				BonusShow.AddBonus ("CardChip_" + _d["CardChip"][i]["ChipId"] + "_" + _d["CardChip"][i]["Num"]);
			}
		}
		if(_d.Contains("Runes")){
			for(int i = 0; i < _d["Runes"].Count; i ++)
			{
				BonusShow.AddBonus ("Rune_" + _d["Runes"][i]["RuneId"] + "_" + _d["Runes"][i]["Amount"]);
			}
		}
		// A currency reward is skipped when its text is "0"; otherwise it is shown and added to
		// the local total. Energy is added but not shown.
		if(_d.Contains("Cash") && _d["Cash"].ToString () != "0"){
			BonusShow.AddBonus ("Cash_" + _d["Cash"].ToString ());
			UserData.Instance.Info.Cash += int.Parse (_d["Cash"].ToString ());
		}
		if(_d.Contains("Coins") && _d["Coins"].ToString () != "0"){
			BonusShow.AddBonus ("Coins_" + _d["Coins"].ToString ());
			UserData.Instance.Info.Coins += int.Parse (_d["Coins"].ToString ());
		}
		if(_d.Contains("Ticket") && _d["Ticket"].ToString () != "0"){
			BonusShow.AddBonus ("Ticket_" + _d["Ticket"].ToString ());
			UserData.Instance.Info.Ticket += int.Parse (_d["Ticket"].ToString ());
		}
		if(_d.Contains("Energy") && _d["Energy"].ToString () != "0"){
			UserData.Instance.Info.Energy += int.Parse (_d["Energy"].ToString ());
		}
		UISystem.Instance.OnLoadOK(this.gameObject);
		
		BonusShow.Show (null);
	}
	#endregion
    
    void OnGUIRule()
    {
        // The mask starts transparent and the content at zero scale; both tween in over 0.2
        // seconds.
        m_widRuleMask.alpha = 0;
        m_transRuleContent.localScale = Vector3.zero;
        m_objRulePanel.SetActive( true );
        TweenAlpha.Begin( m_widRuleMask.gameObject, 0.2f, 1.0f );
        TweenScale.Begin( m_transRuleContent.gameObject, 0.2f, Vector3.one );
    }
    
    bool m_bClosingRule;
    void OnGUICloseRule()
    {
        // m_bClosingRule blocks repeat closes while the tween runs, and nothing happens while the
        // store is inactive. The panel is hidden only when the alpha tween finishes.
        if( m_bClosingRule || !gameObject.activeSelf )
            return;
        m_bClosingRule = true;
        TweenScale.Begin( m_transRuleContent.gameObject, 0.2f, Vector3.zero );
        TweenAlpha.Begin( m_widRuleMask.gameObject, 0.2f, 0f ).onFinished = ( ( UITweener t ) =>{
            m_bClosingRule = false;
            m_objRulePanel.SetActive( false );
        } );
    }
}
