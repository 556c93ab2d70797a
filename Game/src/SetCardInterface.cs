/*
 * Lets the player build a seven-card tournament group from a given card pool and choose one of the
 * seven as the prize card before signing up. Init fills a CardsContainer from the pool and equips
 * any saved selection into the SelectCardSet. setUserCardsLoop then lists the pool in the
 * CardLoop, filtered by star and race and ordered by the chosen sort. Equip and unequip clicks
 * from the loop come back through OnGUIClickCardEquip, which keeps m_cardkeys and m_strPrize in
 * step with the select set. OnClickJoin sends the six other card ids and the prize card id to the
 * server, and the reply moves the tournament status forward and opens the group view.
 */
using System;
using UnityEngine;

public class SetCardInterface : UILayer
{
    public SelectCardSet m_objSelectCards;
    public GameObject m_objBackground_black;
    public GameObject m_objCardSeeDetails;
    public CardLoop m_parentCardLoop;
    public StringIDLabel m_StrIDSort;
    public StringIDLabel m_StrSeeDis;
    public GameObject m_objJoinEffect;
    public GameObject m_objPrizeEffect;

    private GameObject m_LastUI;
    private SelectGroup.OnClickElement m_OnClickSoftElement;
    /// <summary>
    /// User-card keys of the equipped cards, in select-slot order. It stays null until Init
    /// receives a saved selection, a card is equipped, or OnClickRank runs, and FindCard treats
    /// null as nothing equipped.
    /// </summary>
    private string[] m_cardkeys;
    /// <summary>
    /// Key of the card chosen as prize. Null means no prize yet: Update then chooses which effect
    /// to show on that basis, and OnClickJoin shows a tip instead of sending.
    /// </summary>
    private string m_strPrize;
    private Common.UICardSortType m_eUICardSortType;
    private Common.UIStar m_eCardUIStar;
    private Common.UIStar m_eRuneUIStar;
    private Common.UICardRace m_eUICardRace;
    private Common.UIRuneProperty m_eUIRuneProperty;
    /// <summary>
    /// Selects card mode for the filter and sort handlers; the rune branches only run when this is
    /// false.
    /// </summary>
    private bool m_bIsEditCards = true;
    /// <summary>
    /// Ten preset selections for OnClickRank, each holding seven underscore-separated keys.
    /// RefreshSelectCards picks its prize by an index from 0 to 6, so each entry needs at least
    /// seven keys.
    /// </summary>
    private string[] m_strUserCardIdSet = new string[10];  
    private CardsContainer m_objCardContainer = new CardsContainer();
    //Awake
    private void Awake()
    {
        // Assigns the string IDs of the sort and details labels when the component wakes.
        m_StrIDSort.stringID = "排序";
        m_StrSeeDis.stringID = "查看详情";
    }
    //初始化
    protected override void OnLoad(UISystem.Navigation op)
    {
        // Registered here so that a finished drag of the card loop can open the details panel
        // through OnDragFinished.
        m_parentCardLoop.onFinished = OnDragFinished;

        // 选择框
        m_objSelectCards.Init();
        //随机卡组       
        m_strUserCardIdSet[0] = "0_5_6_8_9_11_12";
        m_strUserCardIdSet[1] = "0_1_3_7_9_11_14";
        m_strUserCardIdSet[2] = "2_3_5_9_10_12_14";
        m_strUserCardIdSet[3] = "1_4_7_8_10_12_13";
        m_strUserCardIdSet[4] = "4_5_6_8_10_12_14";
        m_strUserCardIdSet[5] = "1_2_8_9_10_11_14";
        m_strUserCardIdSet[6] = "0_1_5_7_8_13_14";
        m_strUserCardIdSet[7] = "0_3_4_8_9_13_14";
        m_strUserCardIdSet[8] = "1_2_5_7_10_11_12";
        m_strUserCardIdSet[9] = "0_2_4_5_7_8_9";
    }

    /// <summary>
    /// The pool arrives as underscore-separated card ids, and the saved selection comes in the same
    /// form with the prize card last. Order matters: the container must be filled before
    /// GetUserCardIDs maps the saved ids to keys.
    /// </summary>
    public void Init(string cardIds, string selectCardIds, string prizeCardid)
    {
        m_bIsEditCards = true;
        OnGUISeeDetails(false); // 防止查看详情是显示的

        // 通过cardId，构建可编辑的卡牌
        string[] cardSet = cardIds.Split('_');
        for (int i = 0; i < cardSet.Length; ++i)
        {
            m_objCardContainer.AddCard(cardSet[i], 10);
        }

        m_objSelectCards.setMaxEquipNum(7);

        // With no saved selection, m_cardkeys and m_strPrize keep their current values and the
        // select set holds only what OnLoad's Init left.
        if (selectCardIds != null && !string.IsNullOrEmpty(selectCardIds))
        {
            string[] tmpCids = selectCardIds.Split('_');
            // Maps the saved card ids to user-card keys. tmpCids[i] is paired with m_cardkeys[i]
            // below, so both arrays are read by the same index.
            m_cardkeys = m_objCardContainer.GetUserCardIDs(tmpCids);
            for (int i = 0; i < m_cardkeys.Length; ++i)
            {
                m_objSelectCards.EquipCard(m_cardkeys[i], tmpCids[i]);
            }
            // The last saved entry is the prize because
            // TournamentCardGroupInterface.OnClickSetCards builds the selection as OtherCardId
            // followed by PrizeCardId. The final key therefore becomes the prize, and its slot
            // shows the select flag.
            m_strPrize = m_cardkeys[m_cardkeys.Length - 1];
            m_objSelectCards.m_objCards[m_cardkeys.Length - 1].m_objSelectFlag.SetActive(true);
        }


        // 更新 LOOP
        setUserCardsLoop();
    }

    // 刷新选择卡牌栏
    private void RefreshSelectCards()
    {
        // Rebuilds the select set from scratch out of m_cardkeys and then rolls a new prize.
        // Callers must set m_cardkeys first, as OnClickRank does.
        m_objSelectCards.Init();
        m_objSelectCards.setMaxEquipNum(7);
        // 通过cardId，构建可编辑的卡牌
		string[] cardIdSet = m_objCardContainer.GetCardIdsToArray(m_cardkeys);     
        for (int i = 0; i < m_cardkeys.Length; ++i)
        {
            m_objSelectCards.EquipCard(m_cardkeys[i], cardIdSet[i]);
        }          
        // 随机获得关主卡
        int prizeNum = UnityEngine.Random.Range(0, 7);
        // Random.Range with ints excludes the upper bound, so prizeNum runs from 0 to 6 and only
        // the first seven keys can become the prize. For example, a roll of 3 makes m_cardkeys[3]
        // the prize and flags slot 3.
        m_strPrize = m_cardkeys[prizeNum];

        m_objSelectCards.HideSelectFlag();
        m_objSelectCards.m_objCards[prizeNum].m_objSelectFlag.SetActive(true);

        // 刷新 Loop
        setUserCardsLoop();
    }
    /// <summary>
    /// Linear search of the equipped keys, used to mark loop elements that are already in the
    /// select set.
    /// </summary>
    private bool FindCard(string userCardId)
    {
        if (m_cardkeys == null)
            return false;

        for (int i = 0; i < m_cardkeys.Length; ++i)
        {
            if (userCardId == m_cardkeys[i])
            {
                return true;
            }
        }
        return false;
    }


    // 遍历当前所拥有的卡牌
    private void setUserCardsLoop()
    {
        // Hands the loop this layer's equip and details handlers together with the container;
        // ReShowCardsRunes clears the loop before calling here.
        m_parentCardLoop.Init(OnGUIClickCardEquip, OnGUISeeDetails, m_objCardContainer);
        string[] result = m_objCardContainer.GetUserCardIDs();

        // The walk direction comes from the sort type, while the container's order comes from
        // setCardSoft. The Down types walk the keys from index 0 upward and all other types walk
        // from the last index down. With three keys, a Down type adds indices 0, 1, 2 and an Up
        // type adds 2, 1, 0. An empty result adds nothing in either direction, because count
        // already equals max.
        bool order = (m_eUICardSortType == Common.UICardSortType.OrderByAttackDown ||
                        m_eUICardSortType == Common.UICardSortType.OrderByCostDown ||
                        m_eUICardSortType == Common.UICardSortType.OrderByHpDown ||
                        m_eUICardSortType == Common.UICardSortType.OrderByLevelDown);
        int count = order ? 0 : result.Length - 1;
        int max = order ? result.Length : -1;
        while (count != max)
        {
            CardData cd = Singleton<CardDataBase>.Instance.GetCardForID(m_objCardContainer.GetCardId(result[count]));
            // Each skip must step count in the walk direction before continue, or the loop would
            // test the same index forever.
            if (!isSelectStar(cd.CardId, true))
            {
                if (order)
                    count++;
                else
                    count--;
                continue;
            }
            if (!isSelectRace(cd.CardId))
            {
                if (order)
                    count++;
                else
                    count--;
                continue;
            }

            // Marks the element as equipped when its key is already in m_cardkeys.
            bool isEquip = FindCard(result[count]);
            
            // 添加至UI显示 
            m_parentCardLoop.addCardElement(result[count], 10, isEquip, true);
            if (order)
                count++;
            else
                count--;
        }
        m_parentCardLoop.Recenter(true);

        // Sent after the list is rebuilt so the star and race buttons show the current filters.
        gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar);//通知选框按钮更新为选择状态
        gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace);

    }

    private void NetSSetCardGroup()
    {
    }



    /// <summary>
    /// Empties the loop and closes the details panel, since the element that panel described is
    /// gone.
    /// </summary>
    private void ClearCardsRunes()
    {
        m_parentCardLoop.Clear();
        OnGUISeeDetails(false);
    }

    private void OnGUICancel()
    {
        UISystem.Instance.Backward(gameObject);
    }

    // 排序方式
    private void OnGUIClickSoft()
    {
        // Opens a choice list of nine sort options with ids 0 to 8, preselects the current sort,
        // and hands the picked id to OnClickCardSoftElement.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
        {
            SelectGroup sel_group = layer.GetComponent<SelectGroup>();
            sel_group.AddElement("cardArrange_1", 0);
            sel_group.AddElement("cardArrange_6", 1);
            sel_group.AddElement("cardArrange_7", 2);
            sel_group.AddElement("cardArrange_8", 3);
            sel_group.AddElement("cardArrange_8_5", 4);
            sel_group.AddElement("cardArrange_9", 5);
            sel_group.AddElement("cardArrange_10", 6);
            sel_group.AddElement("cardArrange_2", 7);
            sel_group.AddElement("cardArrange_3", 8);

            sel_group.setSelectElement((int)m_eUICardSortType);

            sel_group.ShowGroup(OnClickCardSoftElement);
        });
    }

    //卡牌，符文排序

    private void OnClickCardSoftElement(int id)
    {
        if (m_bIsEditCards)
        {
            // The id is cast straight to UICardSortType, so list ids must match that enum's
            // values. setCardSoft then maps the sort, and ReShowCardsRunes rebuilds the loop.
            m_eUICardSortType = (Common.UICardSortType)id;
            setCardSoft();
            ReShowCardsRunes();
        }

    }
    private void setCardSoft()
    {
        // Each Up and Down pair maps to one container sort, and setUserCardsLoop applies the
        // direction. Any other value falls to OrderByGetTime and resets m_eUICardSortType, so the
        // list order and the walk direction agree.
        switch (m_eUICardSortType)
        {
            case Common.UICardSortType.OrderByAttackUp:
            case Common.UICardSortType.OrderByAttackDown:
                m_objCardContainer.SetCardsSortType(CardSortType.OrderByAttack);
                break;
            case Common.UICardSortType.OrderByHpUp:
            case Common.UICardSortType.OrderByHpDown:
               m_objCardContainer.SetCardsSortType(CardSortType.OrderByHp);
                 break;
            case Common.UICardSortType.OrderByCostUp:
            case Common.UICardSortType.OrderByCostDown:
               m_objCardContainer.SetCardsSortType(CardSortType.OrderByCost);
                break;
            case Common.UICardSortType.OrderByLevelUp:
            case Common.UICardSortType.OrderByLevelDown:
               m_objCardContainer.SetCardsSortType(CardSortType.OrderByLevel);
                break;
            default:
                m_objCardContainer.SetCardsSortType(CardSortType.OrderByGetTime);
                m_eUICardSortType = Common.UICardSortType.OrderByGetTime;
                break;
        }
    }

    // 星星过滤
    private void OnGUIClickStar()
    {
        // Offers star filter choices 0 to 5, with 0 meaning all. The preselected and updated value
        // is the card star or the rune star, depending on m_bIsEditCards.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
        {
            SelectGroup sel_group = layer.GetComponent<SelectGroup>();
            sel_group.AddElement("allStartLv", 0);
            sel_group.AddElement("startLv_1", 1);
            sel_group.AddElement("startLv_2", 2);
            sel_group.AddElement("startLv_3", 3);
            sel_group.AddElement("startLv_4", 4);
            sel_group.AddElement("startLv_5", 5);

            if (m_bIsEditCards)
            {
                sel_group.setSelectElement((int)m_eCardUIStar);
            }
            else
            {
                sel_group.setSelectElement((int)m_eRuneUIStar);
            }
            sel_group.ShowGroup(OnClickStarElement);

        });
    }

    private void OnClickStarElement(int id)
    {
        if (m_bIsEditCards)
        {
            // The picked id is stored as a UIStar, and isSelectStar compares it as an int against
            // the card's Star.
            m_eCardUIStar = (Common.UIStar)id;
        }
        else
        {
            m_eRuneUIStar = (Common.UIStar)id;
        }

        ReShowCardsRunes();
    }
    //属性种族过滤
    private void OnGUIClickRaceProperty()
    {
        // In card mode this lists the races and routes the pick to OnClickCardRaceElement; the
        // race ids are not in list order. Otherwise it lists rune properties and routes the pick
        // to OnClickRunePropertyElement.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
        {
            SelectGroup sel_group = layer.GetComponent<SelectGroup>();
            if (m_bIsEditCards)
            {
                sel_group.AddElement("all_races", 0);
                sel_group.AddElement("kindom", 1);
                sel_group.AddElement("senlin", 2);
                sel_group.AddElement("hell", 4);
                sel_group.AddElement("manghuan", 3);
                sel_group.AddElement("mozu", 5);
                sel_group.setSelectElement((int)m_eUICardRace);

                sel_group.ShowGroup(OnClickCardRaceElement);
            }
            else
            {
                sel_group.AddElement("all_qua", 0);
                sel_group.AddElement("g_qua", 1);
                sel_group.AddElement("w_qua", 2);
                sel_group.AddElement("wi_qua", 3);
                sel_group.AddElement("f_qua", 4);
                sel_group.setSelectElement((int)m_eUIRuneProperty);

                sel_group.ShowGroup(OnClickRunePropertyElement);
            }


        });
    }

    private void OnClickCardRaceElement(int id)
    {
        // Ignores the pick unless the layer is still in card mode.
        if (m_bIsEditCards)
        {
            this.m_eUICardRace = (Common.UICardRace)id;
            ReShowCardsRunes();
        }
    }

    private void OnClickRunePropertyElement(int id)
    {
        // Ignores the pick unless the layer is in rune mode.
        if (!m_bIsEditCards)
        {
            this.m_eUIRuneProperty = (Common.UIRuneProperty)id;
            ReShowCardsRunes();
        }
    }


    // 更新卡组/符文组列表显示
    private void ReShowCardsRunes()
    {
        // Always clears first, but the list is only rebuilt in card mode, so in rune mode it stays
        // empty.
        ClearCardsRunes();

        if (m_bIsEditCards)
        {
            setUserCardsLoop();
        }
    }


    // 判断是否为选择的星级
    private bool isSelectStar(string userID, bool isCard)
    {
        // A filter of All accepts any id without a lookup. Otherwise a missing entry is rejected
        // and the enum's int must equal the Star value; for example, a filter cast from id 3 keeps
        // only cards whose Star is 3.
        if (isCard)
        {
            if (m_eCardUIStar == Common.UIStar.All)
				return true;
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userID);
			if(cardData == null)
				return false;
            if ((int)m_eCardUIStar == cardData.Star) 
                return true;
        }
		else
		{
			if(m_eRuneUIStar == Common.UIStar.All)
				return true;
			RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
			if(runeData == null)
				return false;
			if((int)m_eRuneUIStar == runeData.Star)
				return true;
		}
        return false;
    }

    private bool isSelectRace(string userID)
    {
        if (m_eUICardRace == Common.UICardRace.All)
            return true;
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userID);
        // Race is stored as a string and parsed as an integer; int.Parse throws on text that is
        // not a number.
        if (int.Parse(cardData.Race) == (int)m_eUICardRace)
        {
            return true;
        }
        return false;
    }

    private bool isSelectProperty(string userID)
    {
        if (m_eUIRuneProperty == Common.UIRuneProperty.All)
            return true;
        RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
        // A missing rune entry is rejected rather than read.
        if (runeData != null && int.Parse(runeData.Property) == (int)m_eUIRuneProperty)
        {
            return true;
        }
        return false;
    }

    // 拖动卡牌栏一次后，显示详细信息
    private void OnDragFinished()
    {
        // Opens the details panel only when the drag ended with a card selected.
        if (m_parentCardLoop.SelectCardObj != null)
        {
            OnGUISeeDetails(true);
        }
    }


    // 查看当前选择的卡牌详细信息
    public void OnGUISeeDetails(bool bShow)
    {
        m_objCardSeeDetails.SetActive(bShow);
    }

    private void OnGUIClickDefDetails()
    {
        // Shows the full card popup for the loop's selected card; nothing happens without a
        // selection or outside card mode.
        GameObject obj = null;
        if (m_parentCardLoop.SelectCardObj != null)
        {

           obj = m_parentCardLoop.SelectCardObj;
        }
        else
        {
            
            return;
        }


        if (obj && m_bIsEditCards)
         {
             UICardElement card = (UICardElement)obj.GetComponent("UICardElement");

             UserCardInfo info = new UserCardInfo("0", card.cardId,
                 10,
                 false);

            TiptopCardRuneDetails.ShowUserCard(info, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
            
         }
    }

    // 增减卡牌
    public bool OnGUIClickCardEquip(string userCardId, bool isEquip)
    {

        // This is the handler given to the loop. It returns true only when the select set accepted
        // the change, and then reloads m_cardkeys from the set so that FindCard and OnClickJoin
        // see the new slots.
        if (isEquip)
        {
            if (m_objSelectCards.EquipCard(userCardId, m_objCardContainer.GetCardId(userCardId)))
            {
                m_cardkeys = m_objSelectCards.GetEquipUserCards();
                return true;
            }
        }
        else
        {
            if (m_objSelectCards.UnEquipCard(userCardId))
            {
                // Removing the prize card clears the prize and its flag, so a new prize must be
                // chosen before joining.
                if(userCardId == m_strPrize)
                {
                    m_objSelectCards.HideSelectFlag();
                    m_strPrize = null;
                }
                m_cardkeys = m_objSelectCards.GetEquipUserCards();
                return true;
            }
        }
        return false;
    }

    private void OnGUIUnEquipCard(string id)
    {
        // Runs the same unequip path as a loop click. Only on success in card mode does it tell
        // the loop to drop the element's equipped state. SendMessage needs a receiver on the loop
        // object, while the broadcast tolerates none.
        if (OnGUIClickCardEquip(id, false) && m_bIsEditCards)
        {
            CardLoop.EquipStruct _equip = new CardLoop.EquipStruct();
            _equip.id = id;
            _equip.equip = false;
            m_parentCardLoop.SendMessage("OnEquipElement", _equip);
            m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
        }
    }

    public GameObject LastUI
    {
        get { return m_LastUI; }
        set { m_LastUI = value; }
    }

	void Update()
	{
        // There are three exclusive states. While the black background is up for prize picking,
        // both effects are off. With a prize set, the join effect shows once seven valid cards are
        // equipped. Without a prize, the prize effect shows at seven cards instead.
        if (m_objBackground_black.activeSelf)
        {
            m_objPrizeEffect.SetActive(false);
            m_objJoinEffect.SetActive(false);
        }
        else if (m_strPrize != null)
        {
            m_objPrizeEffect.SetActive(false);
            if (m_objSelectCards.ValidCard() == 7)
                m_objJoinEffect.SetActive(true);
            else
                m_objJoinEffect.SetActive(false);
        }
        else
        {
            if (m_objSelectCards.ValidCard() == 7)
                m_objPrizeEffect.SetActive(true);
            else
                m_objPrizeEffect.SetActive(false);

            m_objJoinEffect.SetActive(false);
        }
	}

    // 点击报名按钮
    private void OnClickJoin()
    {
        if (m_strPrize == null)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
            {
                layer.GetComponent<Alpha_MsgBox>().Init("cardFightChoiceRewardCardTips", "dialog_sclose");
            });
            return;
        }
        
        // 卡牌组合整理
        string equips = string.Empty;
        // Splits the equipped ids into the prize card, taken out once at its first match, and the
        // rest; a second copy of the prize card stays among the others. A null slot stops the join
        // with a tip.
        string[] groupCardid = m_objSelectCards.GetEquipCardIDs();
        string prizeCard = m_objCardContainer.GetCardId(m_strPrize);
        bool IsPrizeCardId = false;
        string[] otherCardId = new string[6];
        int cardheap = 0;
        for (int i = 0; i < groupCardid.Length; ++i)
        {
            // 错误情况下
            if (groupCardid[i] == null)
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                {
                    layer.GetComponent<Alpha_MsgBox>().Init("cardFightNoFightCardTips", "dialog_sclose");
                });
                return;
            }
            if (prizeCard == groupCardid[i] && !IsPrizeCardId)
            {
                IsPrizeCardId = true;
            }
            else
            {
                otherCardId[cardheap++] = groupCardid[i];
            }
        }
        // Joins the six others with underscores, so {a,b,c,d,e,f} gives "a_b_c_d_e_f"; the last
        // element is appended without a trailing separator.
        for (int i = 0; i < otherCardId.Length - 1; ++i)
        {
            equips += otherCardId[i];
            equips += "_";
        }
        equips += otherCardId[otherCardId.Length - 1];
        
        // 发送请求，等待响应请求
		WWWForm form = new WWWForm();
		// The server receives the tournament type, the other card ids and the prize card id, not
		// user-card keys.
		form.AddField("type", Singleton<TournamentLogicData>.Instance.type);
		form.AddField("OtherCardId", equips);
        form.AddField("PrizeCardId", m_objCardContainer.GetCardId(m_strPrize));
        GameServer.Instance.Request("melee.php?do=SetCardGroup", form, OnAckSetCards);
        // Loading starts after the request is sent, and OnAckSetCards ends it.
        UISystem.Instance.StartLoading(gameObject);
    }

    private void OnAckSetCards(GameServer.Response res)
    {
        // Loading ends before the result check so a failed request still clears it; on failure the
        // layer stays open.
        UISystem.Instance.OnLoadOK(gameObject);

        if (!res.Success || res.NetError)
        {
            return;
        }
        // In the competitive phase the layer just closes. In sign-up, the local status moves to
        // competitive, this layer closes, and the player's own group view opens with a success
        // hint. Any other status leaves the layer open.
        if (Singleton<TournamentLogicData>.Instance.status == TournamentMatchInfo.Status.COMPETETIVE)
        {
            UISystem.Instance.Backward(gameObject);
        }
        else if (Singleton<TournamentLogicData>.Instance.status == TournamentMatchInfo.Status.SIGN_UP)
        {
            Singleton<TournamentLogicData>.Instance.status = TournamentMatchInfo.Status.COMPETETIVE;
            UISystem.Instance.Backward(gameObject);          
            UISystem.Instance.CreateWindow("GUI/Arena/Tournament/TournamentCardGroupInterface", (obj) =>
            {
                obj.GetComponent<TournamentCardGroupInterface>().Init(UserData.Instance.Info.UID, Singleton<TournamentLogicData>.Instance.type, false);
                obj.GetComponent<TournamentCardGroupInterface>().SetHint();
            });
        }
    }
    
    // 确定关主
    private void OnClickSetPrize()
    {
        //没有装满
        if (m_objSelectCards.ValidCard() < 7)
        {
            return;
        }
        // Prize picking needs at least seven valid cards. It raises the black background, which
        // turns off both effects in Update, and enables the slot set flags.
        m_objBackground_black.SetActive(true);
        m_objSelectCards.EnableSetFlag();
    }

    public void SetPrize(string userCardId)
    {
        // Ends prize picking: stores the chosen key and undoes what OnClickSetPrize turned on.
        m_strPrize = userCardId;
        m_objSelectCards.HideSelectFlag();
        m_objBackground_black.SetActive(false);
        m_objSelectCards.DisableSetFlag();
        
    }

	// 重新获得卡组
	private void OnClickRank()
	{
        // Replaces the selection with a random preset. Random.Range with ints excludes the upper
        // bound, so any of the ten entries can be picked.
        int nIndex = UnityEngine.Random.Range(0, m_strUserCardIdSet.Length);
        m_cardkeys = m_strUserCardIdSet[nIndex].Split('_');
        RefreshSelectCards();
	}
}
