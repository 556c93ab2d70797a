/*
 * Shows the player's card fragment chips in pages of twenty and sends a compose request for the
 * selected one. OnLoad fetches the chip list. NetRGetCardChip stores it in m_FragData, computes
 * the page count and the fragment totals in m_nFrag3 to m_nFrag6, then UpdateList builds the
 * current page and UpdatePage writes the page label. Selecting a card records it in
 * m_mSelectFragCard, which OnCompose and NetRCompositeChip both read, so a selection must exist
 * before a compose request can go out. After a successful compose the coin balance is reduced on
 * the client and the chip list and totals are fetched again.
 */
using UnityEngine;
using LitJson;

public class CardCompose : UILayer
{
    /// <summary>
    /// Last chip list response. UpdateList reads CardChips from it and does nothing while it is
    /// null.
    /// </summary>
    private JsonData m_FragData;
    /// <summary>
    /// Current page, counted from 1. UpdateList turns it into the first index (m_nPage - 1) * 20.
    /// </summary>
    private int m_nPage = 1;
    private int m_MaxPage = 1;
    /// <summary>
    /// Cards per page; both the page count and the slice taken in UpdateList use it.
    /// </summary>
    private const int m_cnOnePageNum = 20;
    
    public UILabel m_objPage;
    public UILabel m_objFrag1;
    public UILabel m_objFrag2;
    public UILabel m_objFrag3;
    public UILabel m_objFrag4;
    public UILabel m_objMyCoin;
    public UILabel m_objNeedCoin;
    public UIGrid m_objGrid;

    public GameObject m_FragMaterialCard;

    public GameObject m_objCongratulations;
    public Transform m_transMsgCardParent;
    public UILabel m_labMsgCardName;

    private CardObject m_msgCardObj;
    /// <summary>
    /// Card currently highlighted. It is cleared whenever the grid is rebuilt, so after paging a
    /// compose needs a fresh selection.
    /// </summary>
    private FragMaterialCard m_mSelectFragCard;
    /// <summary>
    /// Totals shown in the four labels. m_nFrag3 to m_nFrag5 come from the chip entries with CardId
    /// 6001, 6002 and 6003, and m_nFrag6 from the supernum6 body field. Each card is given the
    /// total that matches its Star or its super race.
    /// </summary>
    int m_nFrag3;
    int m_nFrag4;
    int m_nFrag5;
    int m_nFrag6;
    /// <summary>
    /// Whether super fragments are used. It is passed to every FragMaterialCard.Init and sent as
    /// IsSuper 1 or 0 on compose.
    /// </summary>
    bool m_IsSuper = false;
    protected override void OnLoad(UISystem.Navigation op)
    {
        //GUI disable
        op.startLoading = true;
        m_objMyCoin.text = UserData.Instance.Info.Coins.ToString();

        // The loading indicator this request starts is closed by NetRGetCardChip whether or not
        // the request succeeds.
        NetSGetCardChip();
    }

    /// <summary>
    /// Requests the chip list with no form fields; the response goes to NetRGetCardChip.
    /// </summary>
    private void NetSGetCardChip()
    {
		UISystem.Instance.StartLoading(this.gameObject);
        //Build request param
        WWWForm param = null;
        //Build reqeust uri
        GameServer.Instance.Request("cardchip.php?do=GetCardChip", param, NetRGetCardChip);
    }

    private void NetRGetCardChip(GameServer.Response ret)
    {

        // Loading ends before the success check, so a failed request leaves the previous data and
        // labels untouched.
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (ret.Success)
        {
            DebugLog.Log(ret.Data.ToJson());
            m_FragData = ret.Data;
            int count = ret.Data["CardChips"].Count;
            // Page count rounds up. 45 chips give 45/20 + 1 = 3 pages. 40 chips also give 3, but
            // the exact multiple drops it to 2. 0 chips stay at 1 page.
            m_MaxPage = count / m_cnOnePageNum +1;
            if (m_MaxPage > 1 && count % m_cnOnePageNum == 0)
            {
                m_MaxPage--;
            }
            // A freshly loaded list always starts on page one.
            m_nPage = 1;
            
            m_nFrag6 = int.Parse(ret.Body["supernum6"].ToString());
            m_objFrag4.text = m_nFrag6.ToString();

            // Only the entries with these three CardIds set the totals. If an entry is absent from
            // the response, the earlier value and label stay in place.
            for (int i = 0; i < count; i++)
            {
                
                if (ret.Data["CardChips"][i]["CardId"].ToString() == "6001")
                {
                    m_nFrag3 = int.Parse(ret.Data["CardChips"][i]["ChipNum"].ToString());
                    m_objFrag1.text = m_nFrag3.ToString();
                }
                if (ret.Data["CardChips"][i]["CardId"].ToString() == "6002")
                {
                    m_nFrag4 = int.Parse(ret.Data["CardChips"][i]["ChipNum"].ToString());
                    m_objFrag2.text = m_nFrag4.ToString();
                }
                if (ret.Data["CardChips"][i]["CardId"].ToString() == "6003")
                {
                    m_nFrag5 = int.Parse(ret.Data["CardChips"][i]["ChipNum"].ToString());
                    m_objFrag3.text = m_nFrag5.ToString();
                }
                
            }
            UpdateList();
            UpdatePage();
        }
    }

    /// <summary>
    /// 更新整个列表
    /// </summary>
    private void UpdateList()
    {
        // Returns before clearing, so an empty list keeps whatever cards the grid already shows.
        if (m_FragData == null || m_FragData["CardChips"].Count == 0)
        {
            return;
        }
        //更新之前先清空
        for (int i = 0; i < m_objGrid.transform.childCount; i++)
        {
            Destroy(m_objGrid.transform.GetChild(i).gameObject);
        }
        // Destroy only takes effect at the end of the frame. DetachChildren takes the old cards
        // out of the grid at once, so the grid lays out only the new ones.
        m_objGrid.transform.DetachChildren();
        // The selected card was among the destroyed ones, so the selection and the cost label are
        // reset.
        m_mSelectFragCard = null;

        int index = 0;       // 开始的序号
        int count = m_FragData["CardChips"].Count;      //列表中一共有多少
        int instanNum = m_cnOnePageNum;    // 实例化的个数

        m_objNeedCoin.text = "0";
        // 计算id范围
        index += (m_nPage - 1) * m_cnOnePageNum;
        //检查是不是超限
        if (index == 0 || index >= m_FragData["CardChips"].Count)
        {
            // A start index past the end of the list falls back to the first page's slice.
            index = 0;
        }
        int endIndex = index + instanNum;
        // The last page is clamped. With 45 chips, page 3 runs from index 40 to 45 and shows five
        // cards.
        if (endIndex > m_FragData["CardChips"].Count)
        {
            endIndex = m_FragData["CardChips"].Count;
        }

        // 更新当前页面显示
        for (int i = index; i < endIndex; i++)
        {
            GameObject obj = Instantiate(m_FragMaterialCard) ;
            obj.transform.parent = m_objGrid.transform;

            obj.transform.localScale = Vector3.one;
            obj.transform.localPosition = Vector3.zero;
            FragMaterialCard mat = obj.GetComponent<FragMaterialCard>();
            int FragNum = 0;
            //判断属性卡碎片
            if (m_FragData["CardChips"][i]["CardId"].ToString() == "6004")
            {
                // An entry with CardId 6004 is set up with the super total and grade "6".
                FragNum = m_nFrag6;
                mat.Init(m_FragData["CardChips"][i], FragNum, m_IsSuper,"6");
            }
            CardData card = CardDataBase.Instance.GetCardForID(m_FragData["CardChips"][i]["CardId"].ToString());
            // Cards whose Race is 5 use the super total and grade 6. Every other card uses the
            // total matching its Star, and a Star other than 3, 4 or 5 gets 0.
            if (card.Race == "5")
            {
                FragNum = m_nFrag6;
                mat.Init(m_FragData["CardChips"][i], FragNum, m_IsSuper, "6");
            }
            else
            {
                //判断碎片星级
                switch(m_FragData["CardChips"][i]["Star"].ToString())
                {
                    case "3": FragNum = m_nFrag3;break;
                    case "4": FragNum = m_nFrag4; break;
                    case "5": FragNum = m_nFrag5; break;
                    
                }
                mat.Init(m_FragData["CardChips"][i],FragNum,m_IsSuper,m_FragData["CardChips"][i]["Star"].ToString());
            }
            
        }
        // The panel is the grid's parent. Resetting its scroll and flagging the grid makes the new
        // page start at the top and be laid out on the grid's next update.
        UIDraggablePanel panle = m_objGrid.transform.parent.GetComponent<UIDraggablePanel>();
        panle.ResetPosition();
        m_objGrid.repositionNow = true;
    }


    private void OnBackButton()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    private void OnPageLeft()
    {
        // Paging stops at page 1 and at m_MaxPage. Each step rebuilds the grid, which also drops
        // the selection.
        if (m_nPage > 1)
        {
            m_nPage--;
            UpdateList();
            UpdatePage();
        }
    }

    private void OnPageRight()
    {
        if (m_nPage < m_MaxPage)
        {
            m_nPage++;
            UpdateList();
            UpdatePage();
        }
    }

    private void UpdatePage()
    {
        // Shows the current and last page, for example 2/3.
        m_objPage.text = m_nPage.ToString() + "/" + m_MaxPage.ToString();
    }
    /// <summary>
    /// 选中碎片卡
    /// </summary>
    /// <param name="sel"></param>
    private void OnSelectCard(FragMaterialCard sel)
    {
        // The first pick highlights the card, and a later pick with a different ID unhighlights
        // the old one. Picking the same card again changes nothing, because the second test then
        // compares equal IDs.
        if (m_mSelectFragCard == null)
        {
            m_mSelectFragCard = sel;
            m_mSelectFragCard.UpdateSelect(true);
            m_objNeedCoin.text = m_mSelectFragCard.GetNeedCoins();
        }
        if ((m_mSelectFragCard != null) && (m_mSelectFragCard.GetID() != sel.GetID()))
        {
            m_mSelectFragCard.UpdateSelect(false);
            m_mSelectFragCard = sel;
            m_mSelectFragCard.UpdateSelect(true);
            m_objNeedCoin.text = m_mSelectFragCard.GetNeedCoins();
        }
    }
    /// <summary>
    /// 是否使用所有超卡属性碎片
    /// </summary>
    /// <param name="isActive"></param>
    private void OnUseAllFrag(bool isActive)
    {
        // The flag is broadcast to every card in the grid before the comparison, so the cards
        // receive it even when the value did not change. m_IsSuper keeps it for cards that
        // UpdateList builds later.
        m_objGrid.BroadcastMessage("OnUseAllFarg", isActive, SendMessageOptions.DontRequireReceiver);
        if (m_IsSuper == isActive)
        {
            return;
        }
        else
        {
            m_IsSuper = isActive;
        }
    }
    /// <summary>
    /// 合成
    /// </summary>
    private void OnCompose()
    {
        // Nothing is sent unless a card is selected and reports that it can compose.
        if (m_mSelectFragCard != null && m_mSelectFragCard.CanCompose())
        {
            // A positive count means super fragments will be spent. The player must confirm that
            // number in a message box, and only a result of 1 sends the request.
            int useNum = m_mSelectFragCard.userAllFarg();
            //计算使用的超魔卡属性碎片的数量
            if (useNum > 0)
            {
                string[] strArray = new string[1];
                strArray[0] = useNum.ToString();
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (layer) =>
                        {
                            Agree_Cancel_MsgBox Agree_Cancel_MsgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                            // The tip's $0 placeholder is filled with the fragment count from
                            // strArray.
                            Agree_Cancel_MsgBox.Init("superCardUseTips$0");
                            Agree_Cancel_MsgBox.Format(strArray);
                            Agree_Cancel_MsgBox.SetCallback(ret =>
                            {
                                if (ret == 1)
                                {
                                    UISystem.Instance.StartLoading(this.gameObject);
                                    //Build request param
                                    WWWForm param = new WWWForm();
                                    // ChipId is read when the player confirms, so it uses whatever
                                    // card is selected at that moment.
                                    param.AddField("ChipId", m_mSelectFragCard.GetID());
                                    if (m_IsSuper)
                                        param.AddField("IsSuper", 1);
                                    else
                                        param.AddField("IsSuper", 0);
                                    GameServer.Instance.Request("cardchip.php?do=CompositeChip", param, NetRCompositeChip);
                                }

                            });
                        }
                            );
            }
            else {
                // With no super fragments to spend, the request goes out without a confirmation.
                UISystem.Instance.StartLoading(this.gameObject);
                //Build request param
                WWWForm param = new WWWForm();
                param.AddField("ChipId", m_mSelectFragCard.GetID());
                if(m_IsSuper)
                    param.AddField("IsSuper", 1);
                else
                    param.AddField("IsSuper", 0);
                GameServer.Instance.Request("cardchip.php?do=CompositeChip", param, NetRCompositeChip);
            }
        }
    }

    private void NetRCompositeChip(GameServer.Response ret)
    {
        if (!ret.Success)
        {
            // On failure only the loading state ends; counts, coins and the list stay as they
            // were.
            UISystem.Instance.OnLoadOK(this.gameObject);
            return;
        }
        else
        {
            DebugLog.Log(ret.Body.ToJson());
            //本地实现碎片合成后的数量
            int fragRet = m_mSelectFragCard.subNum();
            // Coins are deducted on the client by parsing the selected card's cost text, not from
            // a balance in the response.
            UserData.Instance.Info.Coins = UserData.Instance.Info.Coins - int.Parse(m_mSelectFragCard.GetNeedCoins());
            m_objMyCoin.text = UserData.Instance.Info.Coins.ToString();

            // Looked up before the refresh request so that the callback can open the result window
            // for this card.
            CardData card = CardDataBase.Instance.GetCardForID(m_mSelectFragCard.GetID());
            
            //发协议获取卡片碎片列表
			//Build request param
			WWWForm param = null;
			//Build reqeust uri
			GameServer.Instance.Request("cardchip.php?do=GetCardChip", param, retList => {
					
					// This also ends the loading started by OnCompose, because the compose
					// response left it open.
					UISystem.Instance.OnLoadOK(this.gameObject);
					if (!retList.Success)
					{
						return;
					}
					// This callback reads the retList that came back from GetCardChip.
					m_FragData = retList.Data;
					int count = retList.Data["CardChips"].Count;
					m_MaxPage = count / m_cnOnePageNum + 1;
					if (m_MaxPage > 1 && count % m_cnOnePageNum == 0)
					{
						m_MaxPage--;
					}
					// The page is clamped when the list gets shorter, for example from page 3 to 2
					// when chips drop from 41 to 40. The grid is not rebuilt here; OnComposeOver
					// redraws the list and the page label.
					if (m_nPage > m_MaxPage)
					{
						m_nPage = m_MaxPage;
					}

					for (int i = 0; i < count; i++)
					{
						
						if (retList.Data["CardChips"][i]["CardId"].ToString() == "6001")
						{
							m_nFrag3 = int.Parse(retList.Data["CardChips"][i]["ChipNum"].ToString());
							m_objFrag1.text = m_nFrag3.ToString();
						}
						if (retList.Data["CardChips"][i]["CardId"].ToString() == "6002")
						{
							m_nFrag4 = int.Parse(retList.Data["CardChips"][i]["ChipNum"].ToString());
							m_objFrag2.text = m_nFrag4.ToString();
						}
						if (retList.Data["CardChips"][i]["CardId"].ToString() == "6003")
						{
							m_nFrag5 = int.Parse(retList.Data["CardChips"][i]["ChipNum"].ToString());
							m_objFrag3.text = m_nFrag5.ToString();
						}
						
					}
				// The result window opens only when the refresh succeeds, because the failure
				// branch returns first.
				UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface", (layer) =>
				{
					var obj = layer as CardRuneBornInterface;
					obj.InitCompose(card);
				});
				}
			);

        }
    }

    private void OnComposeOver()
    {
        // Rebuilds the grid and label from the data and page that the compose refresh stored.
        UpdateList();
        UpdatePage();
    }


    private void OnClickCloseMsg()
    {
        m_objCongratulations.SetActive(false);
    }
}
