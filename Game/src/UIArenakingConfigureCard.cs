/*
 * Lets the player choose which arena cards and runes go into a team, then saves that team. Init
 * stores the team ID and the edit mode, then asks the server for the arena card list. EnterSelect
 * caches those cards, sets up the card and rune placement panels, equips the saved team and fills
 * the scrolling list. With no team ID outside the hall, it instead equips the IDs "1" to "10".
 * Sort, star, race and property choices are kept per mode in fields, and any change clears and
 * rebuilds the list through ReShowCardsRunes. NetSSetCardGroup sends the placed IDs and, on
 * success, goes back to the arena entry layer.
 */
using System;
using UnityEngine;

public class UIArenakingConfigureCard : UILayer
{
	public UICardPlaceMain m_UICardPlaceMain;
	public UIRunePlaceMain m_UIRunePlaceMain;
	public GameObject m_objCardElement;
	public GameObject m_objRuneElement;
	public GameObject m_objCardSeeDetails;
    public GameObject m_objCardSetSkill;

	public CardLoop m_parentCardLoop;

	public StringIDLabel m_StrIDSort;		//	上部锚点排序
	public StringIDLabel m_StrSeeDis;		//	下部锚点查看详情

    public UILabel m_lavelEquipNum;
    /// <summary>
    /// True when no team ID was given, so saving creates a team instead of updating one. Init sets
    /// it, and so does IsCreateNewGroud.
    /// </summary>
    private bool m_bIsCreateNewGroud = false;

	private bool m_bIsEditCards = true;//true 编辑卡片 false 编辑rune
	private GameObject m_LastUI = null;//lastUI
	/// <summary>
	/// While true, list entries take their equip marks from the saved team. EnterSelect clears it
	/// after the first list build, and from then on the marks follow the placement panel.
	/// </summary>
	private bool m_bIsFirstIn = true;
	private string m_strNowGroupId = null;//小队ID
	private bool m_bLoaded = false;
	
	private SelectGroup.OnClickElement 	  m_OnClickSoftElement;	//  选择排序方式回调
    private int m_GroupType = 0;
    private Common.UICardSortType m_eUICardSortType = Common.UICardSortType.OrderByGetTime;		//	卡片排序方式
    private Common.UIRuneSortType m_eUIRuneSortType = Common.UIRuneSortType.OrderByGetTime;		//	符文排序方式
    private Common.UIStar m_eCardUIStar = Common.UIStar.All;		//	卡片星级选择
    private Common.UIStar m_eRuneUIStar = Common.UIStar.All;		//	符文星级选择
    private Common.UICardRace m_eUICardRace = Common.UICardRace.All;		//	卡片善恶选择
    private Common.UIRuneProperty m_eUIRuneProperty = Common.UIRuneProperty.All;	//	符文属性选择

    private Effect m_objEffect;       // 卡片选中特效

    /// <summary>
    /// Init sets it. When true, the no-team-ID path skips auto-equipping and the skill tip message
    /// box.
    /// </summary>
    bool m_bIsHall = false;      //是否进来直接打开

	protected override void OnLoad(UISystem.Navigation op)
	{
		m_StrIDSort.stringID = "排序";
		m_StrSeeDis.stringID = "查看详情";

		// Keeps the layer in its loading state until EnterSelect calls OnLoadOK.
		op.startLoading = true;
	}

	/// <summary>
	/// Server callback for the EnterConfigure request made by Init. On failure the window is
	/// dropped and navigation goes back.
	/// </summary>
	private void EnterSelect(GameServer.Response ret)
	{
		if (ret.Success)
		{
			UISystem.Instance.OnLoadOK(gameObject);

			//	set user cards
			if(ret.Data.Contains("CardInfos"))
			{
				// Card data must be cached before the placement panel and the list are built,
				// because both read ArenaKingCards.
				UserData.Instance.setArenakingCards(ret.Data["CardInfos"]);

				m_parentCardLoop.onFinished = OnDragFinished;

				// The "Cost" field is parsed with int.Parse, so a missing or non-numeric value
				// throws here.
				m_UICardPlaceMain.Init(int.Parse(ret.Data["Cost"].ToString()));
				m_UIRunePlaceMain.Init();

                // Applies the limits and, for an existing team, equips its saved cards and runes
                // before the list is drawn.
                setEquipCardsRunes();

                if (string.IsNullOrEmpty(m_strNowGroupId) && !m_bIsHall)
                {
                    // With no team ID and outside the hall, the cached team is reset and
                    // EquipAllCard places the card IDs "1" to "10".
                    UserData.Instance.setArenakingCardGroup(string.Empty, null);
					EquipAllCard();
				}

				if(m_bIsEditCards)
				{
					setUserCardsLoop();
				}
				else
				{
					setUserRunesLoop();
				}
				// After this, every list rebuild reads equip marks from the placement panel.
				m_bIsFirstIn = false;
			}
            // Shown on every successful response that meets this condition, even when CardInfos is
            // absent.
            if (string.IsNullOrEmpty(m_strNowGroupId) && !m_bIsHall)
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("pvpDeployskillTips", "dialog_sclose");
                });
            }
		}
        else
        {
            UISystem.Instance.OnWindowLoadFailedAndBackward(this);
        }
	}

	/// <summary>
	/// Resets the mode and flags, then starts the asynchronous load; the list is only built later
	/// in EnterSelect. Example: Init(true, null, false) opens card editing for a new team, so
	/// m_bIsCreateNewGroud becomes true.
	/// </summary>
	public void Init(bool isCard, string nowGroupId, bool isHall)
	{
        m_bIsHall = isHall;

		m_bLoaded = false;

		m_bIsEditCards = isCard;
		
		m_strNowGroupId = nowGroupId;

        m_GroupType = 0;

        // Hides the details panel and any skill effect left over from an earlier use of this
        // layer.
        OnGUISeeDetails(false);

		m_bIsFirstIn = true;
        if(string.IsNullOrEmpty(m_strNowGroupId))
        {
            m_bIsCreateNewGroud = true;
        }
        else
        {
            m_bIsCreateNewGroud = false;
        }

		GameServer.Instance.Request("arenaking.php?do=EnterConfigure", null, EnterSelect);
	}


	public void EquipAllCard()
	{
		// Passes the strings "1" through "10" as card IDs, with one EquipCard call each.
		for(int i = 0; i < 10; i++)
		{
			m_UICardPlaceMain.EquipCard(( i + 1 ).ToString());
        }
    }

    /// <summary>
    /// Sets the limits of ten cards, total cost 100 and four runes. For an existing team it equips
    /// the saved cards and runes of m_strNowGroupId.
    /// </summary>
    private void setEquipCardsRunes()
    {
        //	update cards
        {
			int maxCardNum = 10;
			int maxCostAll = 100;
            m_UICardPlaceMain.setMaxEquipNum(maxCardNum, maxCostAll);
			if(!m_bIsCreateNewGroud)
			{
				// The result of GetUserCardGroup is used directly, so this path expects the team
				// to exist in ArenaKingCardGroup.
				string[] cardIDs = UserData.Instance.ArenaKingCardGroup.GetUserCardGroup(m_strNowGroupId).GetUserCardIDs();
				for(int i = 0; i < cardIDs.Length; i++)
				{
					m_UICardPlaceMain.EquipCard(cardIDs[i]);
				}
			}
        }
        //	update runes
        {
			int maxRuneNum = 4;
			m_UIRunePlaceMain.setMaxEquipNum(maxRuneNum);
			if(!m_bIsCreateNewGroud)
			{
				string[] runeIDs = UserData.Instance.ArenaKingCardGroup.GetUserCardGroup(m_strNowGroupId).GetUserRuneIDs();
				for(int i = 0; i < runeIDs.Length; i++)
				{
					m_UIRunePlaceMain.EquipRune(runeIDs[i]);
				}
			}
		}
	}
	
	//	获取玩家卡片
	private void OnGUIGetUserCards()
	{	
		// Switches to card mode, returning early only when the layer is already loaded in card
		// mode.
		if(m_bLoaded && m_bIsEditCards)
		{
			return;
		}

		ClearCardsRunes();

		m_bIsEditCards = true;
        // setEquipCardsRunes runs here only before the first list build; after that, the placement
        // panel already holds the choices.
        if (m_bIsFirstIn)
        {
            setEquipCardsRunes();
        }

		ReShowCardsRunes();
	}

	//	获取玩家符文
	private void OnGUIGetUserRunes()
	{
		// Rune counterpart of OnGUIGetUserCards, returning early only when the layer is already
		// loaded in rune mode.
		if(m_bLoaded && !m_bIsEditCards)
		{
			return;
		}

		ClearCardsRunes();

		m_bIsEditCards = false;
        if (m_bIsFirstIn)
        {
            setEquipCardsRunes();
        }

		ReShowCardsRunes();
	}

	/** 卡片羽滚动 **/
	private void OnDragFinished()
	{
		// Called by the card loop when a drag ends; it opens details only if an element is
		// selected.
		if(m_parentCardLoop.SelectCardObj != null)
		{
			OnGUISeeDetails(true);
		}
	}

	//	设置玩家卡片滚动条
	private void setUserCardsLoop()
	{
		// Card clicks go to OnGUIClickCardEquip and detail requests go to OnGUISeeDetails.
		m_parentCardLoop.Init(OnGUIClickCardEquip,OnGUISeeDetails);

		// Sets the sort key in ArenaKingCards before the IDs are read below.
		setCardSoft();

        string[] cardIDs = UserData.Instance.ArenaKingCards.GetUserCardIDs();
		// "Down" sort types walk the ID array front to back, and all others walk it back to front.
		// Example: three IDs with OrderByCostDown visit indices 0, 1, 2 and stop at 3. With
		// OrderByCostUp they visit 2, 1, 0 and stop at -1.
		bool descending = (m_eUICardSortType == Common.UICardSortType.OrderByAttackDown ||
		                   m_eUICardSortType == Common.UICardSortType.OrderByCostDown ||
		                   m_eUICardSortType == Common.UICardSortType.OrderByHpDown ||
		                   m_eUICardSortType == Common.UICardSortType.OrderByLevelDown) ? true : false;
        int startIndex = descending ? 0 : cardIDs.Length-1;
        int endIndex = descending ? cardIDs.Length : -1;

        UserCardGroup userCardGroup = null;
        if(UserData.Instance.ArenaKingCardGroup != null){
        	userCardGroup = UserData.Instance.ArenaKingCardGroup.GetUserCardGroup(m_strNowGroupId);
        }
        
        // An empty array gives startIndex equal to endIndex in both directions (0 and 0, or -1 and
        // -1), so nothing is added.
        while(startIndex != endIndex)
        {
            UserCardInfo info = UserData.Instance.ArenaKingCards.GetUserCardInfo(cardIDs[startIndex]);
            if(info != null &&
               isSelectStar( info.CardId, true) &&
               isSelectRace( info.CardId) )
            {
				bool isEquip              = false;
                // On the first build, a new team marks every card as equipped when there is no
                // team ID and the layer is not in the hall, which matches EquipAllCard. Otherwise
                // membership in the saved team decides. Later builds ask the placement panel
                // instead.
                if (m_bIsFirstIn)
                { 
					if (m_bIsCreateNewGroud)
					{
					    if (string.IsNullOrEmpty(m_strNowGroupId) && !m_bIsHall)
					    {
						    isEquip = true;
					    }
					    else {
						    isEquip = false;
					    }
					}
					else {
					    isEquip = (userCardGroup == null) ? false : (userCardGroup.GetUserCardInfo(cardIDs[startIndex]) != null);
					}
                }
                else {
                    isEquip = m_UICardPlaceMain.FindCard(cardIDs[startIndex]);
                }
				
				m_parentCardLoop.addCardElement( cardIDs[startIndex], info.Level, isEquip, true);
			}
			
			if(descending)
			{
                startIndex ++;
			}
			else {
                startIndex --;
			}
        }
		
		// Passes true for the card list; the rune list passes false.
		m_parentCardLoop.Recenter(true);

		// Tells child components the current filters so their buttons match the stored state.
		gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar);
		gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace);
	}

	//	设置玩家符文滚动条
	private void setUserRunesLoop()
	{
		// Rune version of setUserCardsLoop with the same walk rule; only OrderByLevelDown and
		// OrderByStarDown walk front to back.
		m_parentCardLoop.Init(OnGUIClickRuneEquip,OnGUISeeDetails);
		
		setRuneSoft();
		
		string[] runeIDs = UserData.Instance.ArenaKingRunes.GetUserRuneIDs();
		bool descending = (m_eUIRuneSortType == Common.UIRuneSortType.OrderByLevelDown ||
		                   m_eUIRuneSortType == Common.UIRuneSortType.OrderByStarDown) ? true : false;
        int startIndex = descending ? 0 : runeIDs.Length-1;
        int endIndex = descending ? runeIDs.Length : -1;

        UserCardGroup userCardGroup = null;
        if(UserData.Instance.ArenaKingCardGroup != null){
        	userCardGroup = UserData.Instance.ArenaKingCardGroup.GetUserCardGroup(m_strNowGroupId);
        }

        while (startIndex != endIndex)
        {
			UserRuneInfo rInfo = UserData.Instance.ArenaKingRunes.GetUserRuneInfo(runeIDs[startIndex]);
			if( isSelectStar(rInfo.RuneId, false) && isSelectProperty(rInfo.RuneId))
			{		
				bool isEquip = false;
				// A new team starts with no rune marked on the first build.
				if (m_bIsFirstIn)
				{
					if (m_bIsCreateNewGroud)
					{
					    isEquip = false;
					}
					else {
						isEquip = (userCardGroup == null) ? false : (userCardGroup.GetUserRuneInfo(runeIDs[startIndex]) != null);
					}
				}
                else {
				    isEquip = m_UIRunePlaceMain.FindRune(runeIDs[startIndex]);
                }

				m_parentCardLoop.addCardElement( runeIDs[startIndex], rInfo.Level, isEquip, true);
			}

			if(descending)
			{
                startIndex ++;
			}
			else {
                startIndex --;
			}
        }

		m_parentCardLoop.Recenter(false);

		gameObject.BroadcastMessage("OnGUIStar", m_eRuneUIStar);
		gameObject.BroadcastMessage("OnGUIRuneProperty", m_eUIRuneProperty);
	}	
	
	//	request
	private void NetSSetCardGroup()
	{
		UISystem.Instance.StartLoading(gameObject);
		
		WWWForm form = new WWWForm();
		//	pass cards
		string cardStr = string.Empty;
		string[] cardIDs = m_UICardPlaceMain.GetEquipCards();
		if(cardIDs != null)
		{
			for(int i = 0; i < cardIDs.Length; i++)
			{
                if(!string.IsNullOrEmpty(cardIDs[i]))
                {
                    if (cardStr != string.Empty)
                    {
                        cardStr += "_";
                    }
                    cardStr += cardIDs[i];
                }
			}
		}
		//	pass runes
		string runeStr = string.Empty;
		string[] runeIDs = m_UIRunePlaceMain.GetEquipRunes();
		if(runeIDs != null)
		{
			for(int i = 0; i < runeIDs.Length; i++)
			{
				if(!string.IsNullOrEmpty(runeIDs[i]))
                {
                    if (runeStr != string.Empty)
                    {
                        runeStr += "_";
                    }
					
					// The rune slots hold user rune IDs, but the value sent is the RuneId looked
					// up through ArenaKingRunes.
					UserRuneInfo info = UserData.Instance.ArenaKingRunes.GetUserRuneInfo(runeIDs[i]);
					runeStr += info.RuneId;

                }
            }
        }
		//	pass new group id ,empty when create new
		form.AddField("UserCardIds", cardStr);
		// GroupId is left out when creating a new team.
		if (!m_bIsCreateNewGroud)
        {
            form.AddField("GroupId", m_strNowGroupId);
        }
		form.AddField("RuneIds", runeStr);
		
		GameServer.Instance.Request("arenaking.php?do=SaveCardGroup", form, NetRSetCardGroup);
	}	
	//	respond
	private void NetRSetCardGroup(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		
		if (ret.Success)
		{
            UIArenakingEnterGame.m_bUpdateSchedule = m_bIsCreateNewGroud;
            UISystem.Instance.Backward (gameObject);
		}
	}	

	//	clear card/rune list
	private void ClearCardsRunes()
	{
		m_parentCardLoop.Clear();

		//	close dis
		OnGUISeeDetails(false);
	}

	private void OnGUICancel()
	{
        UISystem.Instance.Backward(this.gameObject);
	}
	
	/// <summary>
	/// The option ids passed to AddElement are cast straight to the sort enums in the callbacks, so
	/// each id must equal the enum value it stands for. The display order here is separate from
	/// those values.
	/// </summary>
	private void OnGUIClickSoft()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
		                                   {
			SelectGroup selectGroup = layer.GetComponent<SelectGroup>();
			
			if(m_bIsEditCards)
			{
				selectGroup.AddElement("cardArrange_1",0);
				selectGroup.AddElement("cardArrange_6",1);
				selectGroup.AddElement("cardArrange_7",2);
				selectGroup.AddElement("cardArrange_8",3);
				selectGroup.AddElement("cardArrange_8_5",4);
				selectGroup.AddElement("cardArrange_9",5);
				selectGroup.AddElement("cardArrange_10",6);
				selectGroup.AddElement("cardArrange_2",7);
				selectGroup.AddElement("cardArrange_3",8);
				selectGroup.setSelectElement((int)m_eUICardSortType);
				selectGroup.ShowGroup(OnClickCardSoftElement);
			}
			else {
				selectGroup.AddElement("cardArrange_1",0);
				selectGroup.AddElement("cardArrange_11",1);
				selectGroup.AddElement("cardArrange_12",2);
				selectGroup.AddElement("cardArrange_4",3);
				selectGroup.AddElement("cardArrange_5",4);
				selectGroup.setSelectElement((int)m_eUIRuneSortType);
				selectGroup.ShowGroup(OnClickRuneSoftElement);
			}
		});	
	}
	
	/// <summary>
	/// Ignored if the mode changed while the dialog was open, so a card choice never changes the
	/// rune sort.
	/// </summary>
	private void OnClickCardSoftElement( int id )
	{
		if(m_bIsEditCards)
		{
			m_eUICardSortType = (Common.UICardSortType)id;
			
			ReShowCardsRunes();
		}
	}

	/// <summary>
	/// Maps each up/down pair to one data sort key. An unknown value falls back to get-time order
	/// and also resets the UI field, so setUserCardsLoop then walks back to front.
	/// </summary>
	private void setCardSoft()
	{
		switch(m_eUICardSortType)
		{
		case Common.UICardSortType.OrderByAttackUp:
		case Common.UICardSortType.OrderByAttackDown:
            UserData.Instance.ArenaKingCards.SetCardsSortType(CardSortType.OrderByAttack);
			break;
		case Common.UICardSortType.OrderByHpUp:
		case Common.UICardSortType.OrderByHpDown:
            UserData.Instance.ArenaKingCards.SetCardsSortType(CardSortType.OrderByHp);
			break;
		case Common.UICardSortType.OrderByCostUp:
		case Common.UICardSortType.OrderByCostDown:
            UserData.Instance.ArenaKingCards.SetCardsSortType(CardSortType.OrderByCost);
			break;
		case Common.UICardSortType.OrderByLevelUp:
		case Common.UICardSortType.OrderByLevelDown:
            UserData.Instance.ArenaKingCards.SetCardsSortType(CardSortType.OrderByLevel);
			break;
		default:
            UserData.Instance.ArenaKingCards.SetCardsSortType(CardSortType.OrderByGetTime);
				m_eUICardSortType = Common.UICardSortType.OrderByGetTime;
			break;
		}
	}
	
	private void OnClickRuneSoftElement( int id )
	{
		if(!m_bIsEditCards)
		{
			m_eUIRuneSortType = (Common.UIRuneSortType)id;
			
			ReShowCardsRunes();
		}
	}
	
	/// <summary>
	/// Same mapping for runes; unknown values reset m_eUIRuneSortType to OrderByGetTime.
	/// </summary>
	private void setRuneSoft()
	{
		switch(m_eUIRuneSortType)
		{
		case Common.UIRuneSortType.OrderByStarUp:
		case Common.UIRuneSortType.OrderByStarDown:
            UserData.Instance.ArenaKingRunes.SetRunesSortType(RuneSortType.OrderByStar);
			break;
		case Common.UIRuneSortType.OrderByLevelUp:
		case Common.UIRuneSortType.OrderByLevelDown:
            UserData.Instance.ArenaKingRunes.SetRunesSortType(RuneSortType.OrderByLevel);
			break;
		default:
            UserData.Instance.ArenaKingRunes.SetRunesSortType(RuneSortType.OrderByGetTime);
				m_eUIRuneSortType = Common.UIRuneSortType.OrderByGetTime;
			break;
		}
	}

	//	选择星级
	private void OnGUIClickStar()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
		                                   {
			SelectGroup selectGroup = layer.GetComponent<SelectGroup>();
			
			selectGroup.AddElement("allStartLv",0);
			selectGroup.AddElement("startLv_1",1);
			selectGroup.AddElement("startLv_2",2);
			selectGroup.AddElement("startLv_3",3);
			selectGroup.AddElement("startLv_4",4);
			selectGroup.AddElement("startLv_5",5);
			if(m_bIsEditCards)
			{
				selectGroup.setSelectElement((int)m_eCardUIStar);
			}
			else {
				selectGroup.setSelectElement((int)m_eRuneUIStar);
			}
			selectGroup.ShowGroup(OnClickStarElement);
		});
	}
	
	/// <summary>
	/// Does not check the mode, so the choice is stored into whichever mode is active when it
	/// arrives.
	/// </summary>
	private void OnClickStarElement( int id )
	{
		if(m_bIsEditCards)
		{
			m_eCardUIStar = (Common.UIStar)id;
		}
		else {
			m_eRuneUIStar = (Common.UIStar)id;
		}

		ReShowCardsRunes();
	}
	
	//	善恶属性
	private void OnGUIClickRaceProperty()
	{
		// For cards the ids are race values, listed with 4 before 3 on screen; for runes they are
		// property values. Both are cast to their enums by the callbacks.
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
		                                   {
			SelectGroup selectGroup = layer.GetComponent<SelectGroup>();
			
			if(m_bIsEditCards)
			{
				selectGroup.AddElement("all_races",0);
				selectGroup.AddElement("kindom",1);
				selectGroup.AddElement("senlin",2);
				selectGroup.AddElement("hell",4);
				selectGroup.AddElement("manghuan",3);
				selectGroup.AddElement("mozu",5);
				selectGroup.setSelectElement((int)m_eUICardRace);
				selectGroup.ShowGroup(OnClickCardRaceElement);
			}
			else {
				selectGroup.AddElement("all_qua",0);
				selectGroup.AddElement("g_qua",1);
				selectGroup.AddElement("w_qua",2);
				selectGroup.AddElement("wi_qua",3);
				selectGroup.AddElement("f_qua",4);
				selectGroup.setSelectElement((int)m_eUIRuneProperty);
				selectGroup.ShowGroup(OnClickRunePropertyElement);
			}
		});
	}

	private void OnClickCardRaceElement( int id )
	{
		if(m_bIsEditCards)
		{
			m_eUICardRace = (Common.UICardRace)id; 

			ReShowCardsRunes();
		}
	}
	
	private void OnClickRunePropertyElement( int id )
	{
		if(!m_bIsEditCards)
		{
            m_eUIRuneProperty = (Common.UIRuneProperty) id; 
			
			ReShowCardsRunes();
		}
	}

	//	根据需求重新显示卡牌或者符文，卡牌类型或者卡牌算法
	private void ReShowCardsRunes()
	{
		ClearCardsRunes();

		if(m_bIsEditCards)
		{
			setUserCardsLoop();
		}
		else {
			setUserRunesLoop();
		}
	}

	//	select userCard by star
	private bool isSelectStar(string userID, bool isCard)
	{
		if(isCard)
		{
			if(m_eCardUIStar == Common.UIStar.All) 
			{
				return true;
			}

			CardData baseData = Singleton<CardDataBase>.Instance.GetCardForID(userID);
			if(baseData == null)
			{
				return false;
			}
			
			if((int)m_eCardUIStar == baseData.Star)
			{//  卡牌显示星级
				return true;
			}
		}
		else {
			if(m_eRuneUIStar == Common.UIStar.All) 
			{
				return true;
			}

			RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
			if(runeData == null)
			{
				return false;
			}
			
			if((int)m_eRuneUIStar == runeData.Star)
			{//  卡牌显示星级
				return true;
			}
		}
		
		return false;
	}
	
	//	select userCard by race
	private bool isSelectRace( string userID)
	{
		// Base data is fetched first so the All case can still drop cards of race "98".
		CardData baseData = Singleton<CardDataBase>.Instance.GetCardForID(userID);
		
		if(m_eUICardRace == Common.UICardRace.All)
		{
			if(baseData != null && baseData.Race == "98")	//玩家卡和敌方卡都有的公共属性，不走这条路
			{
				return false;
			}
			
			return true;
		}

        // A specific race passes only when Race, parsed with int.Parse, equals the enum value, so
        // a non-numeric Race throws here.
        if (baseData != null && int.Parse(baseData.Race) == (int)m_eUICardRace)
        {//  卡牌善恶属性
            return true;
        }

		return false;
	}

	//	select userRune by property
	private bool isSelectProperty(string userID)
	{
		// All passes without a lookup. Otherwise the parsed Property must equal the enum value,
		// and missing rune data fails.
		if(m_eUIRuneProperty == Common.UIRuneProperty.All)
		{
			return true;
		}
		
		RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
        if (runeData != null && int.Parse(runeData.Property) == (int)m_eUIRuneProperty)
        {  
            return true;
        }

		return false;
	}

	//	卡牌详情
	public void OnGUISeeDetails(bool bShow)
	{
		m_objCardSeeDetails.SetActive(bShow);

        if (m_objEffect != null)
        {
            UnityEngine.GameObject.Destroy(m_objEffect.gameObject);
        }
		
		if(m_bIsEditCards)
		{
            m_objCardSetSkill.SetActive(true);
			if(bShow && (m_parentCardLoop.SelectCardObj))
			{
				UICardElement cardObj = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                string cardId = cardObj.cardId;

                //  增加判断是否设置了技能，显示特效

                UserCardInfo userCardInfo = UserData.Instance.ArenaKingCards.GetUserCardInfo(cardObj.cardId);
                if (userCardInfo != null)
                {
                    if (string.IsNullOrEmpty(userCardInfo.SkillNew) || userCardInfo.SkillNew == "0")
                    {
                        Effect.Create("fx_rectBtn_active", (effect) =>
                        {
                            m_objEffect = effect;
                            m_objEffect.transform.parent = m_objCardSetSkill.transform;
                            GameClient.Instance.NextTick(() =>
                            {
                                m_objEffect.transform.localScale = Vector3.one;
                            });
                            m_objEffect.transform.localPosition = new Vector3(0, 0, 0);
                        });

                    }
                }
			}
		}
        else {
            // Rune mode has no skills, so the set-skill button is hidden.
            m_objCardSetSkill.SetActive(false);
        }

		if(!bShow)
		{
		    // Hiding the details also hides the "n/max" copy counter written by
		    // OnGUIClickCardEquip.
		    m_lavelEquipNum.transform.parent.gameObject.SetActive(false);
        }
	}

	/// <summary>
	/// Opens the detail popup for the selected element. For cards, the popup's ConfigureSkill
	/// button opens the skill editor with the element's card ID.
	/// </summary>
	private void OnGUIClickDefDetails()
	{
		if( m_parentCardLoop.SelectCardObj )
		{
			if(m_bIsEditCards)
			{
				UICardElement cardObj = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                string cardId = cardObj.cardId;

				UserCardInfo info = UserData.Instance.ArenaKingCards.GetUserCardInfo(cardObj.cardId);
                if (info != null)
                {
                    CardData baseInfo = Singleton<CardDataBase>.Instance.GetCardForID(info.CardId);
                    if (baseInfo != null)
                    {
                        TiptopCardRuneDetails.ShowUserCard(cardId, TiptopCardRuneDetails.ButtonType.ConfigureSkill,
                                                           TiptopCardRuneDetails.ButtonType.DontShow, (btn) =>
                                                           {
                                                               if (btn == TiptopCardRuneDetails.ButtonType.ConfigureSkill)
                                                               {
                                                                   OnGUIEditSkill(cardId);
                                                               }
                                                           });
                    }
                }
                else
                {
                    DebugLog.LogWarning("not find usercard...");
                }
			}
			else
			{
				UIRuneElement cardObj = m_parentCardLoop.SelectCardObj.GetComponent<UIRuneElement>();
                string cardId = cardObj.runeId;

                UserRuneInfo info = UserData.Instance.ArenaKingRunes.GetUserRuneInfo(cardObj.runeId);
                if (info != null)
                {
                    RuneData baseInfo = Singleton<RuneDataBase>.Instance.GetRuneForID(info.RuneId);
                    if (baseInfo != null)
                    {
                        TiptopCardRuneDetails.ShowUserRune(cardId, TiptopCardRuneDetails.ButtonType.None,
                                                           TiptopCardRuneDetails.ButtonType.None, null);
                    }
                }
                else
                {
                    DebugLog.LogWarning("not find userRune...");
                }
                
			}
		}
	}

    /// <summary>
    ///  设置技能
    /// </summary>
    private void OnGUIClickSetSkill()
    {
        // Opens the skill editor with the UserCardId from the selected card's cached info; in rune
        // mode it only logs.
        if (m_parentCardLoop.SelectCardObj)
        {
            if (m_bIsEditCards)
            {
                UICardElement cardObj = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                string cardId = cardObj.cardId;

                UserCardInfo info = UserData.Instance.ArenaKingCards.GetUserCardInfo(cardObj.cardId);
                if (info != null)
                {
                    OnGUIEditSkill(info.UserCardId);
                }
                else
                {
                    DebugLog.LogWarning("not find usercard...");
                }
            }
            else
            {
                DebugLog.LogWarning("no Rune...");
            }

        }
    }

	//	卡牌操作
	public bool OnGUIClickCardEquip(string id, bool isEquip)
	{
        bool reVal = false;
		if(isEquip)
		{
            reVal = m_UICardPlaceMain.EquipCard(id);
		}
		else {
            reVal = m_UICardPlaceMain.UnEquipCard(id);
		}

        UserCardInfo userCardInfo = UserData.Instance.ArenaKingCards.GetUserCardInfo(id);
        if (userCardInfo != null)
        {
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
            if (cardData != null)
            {
                if (cardData.MaxInDeck == 1 || cardData.MaxInDeck == 2)
                {
                    int cardnum = m_UICardPlaceMain.getSameCardNum(cardData.CardId);
                    m_lavelEquipNum.text = cardnum.ToString() + "/" + cardData.MaxInDeck.ToString();
                }
            }
        }
        return reVal;
	}
	
	/// <summary>
	/// Unequips from the panel. Then, only if that worked and card mode is active, it tells the
	/// card loop to clear the element's equip mark. SendMessage expects a receiver, while the
	/// broadcast does not.
	/// </summary>
	private void OnGUIUnEquipCard( string id)
	{
		if(OnGUIClickCardEquip(id, false))
		{
			if(m_bIsEditCards)
			{
				CardLoop.EquipStruct es = new CardLoop.EquipStruct();
				es.id = id;
				es.equip = false;
				m_parentCardLoop.SendMessage("OnEquipElement", es);
				m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	
	/// <summary>
	/// Rune counterpart of OnGUIUnEquipCard, acting on the list only in rune mode.
	/// </summary>
	private void OnGUIUnEquipRune( string id)
	{
		if(OnGUIClickRuneEquip(id, false))
		{
			if(!m_bIsEditCards)
			{
				CardLoop.EquipStruct es = new CardLoop.EquipStruct();
				es.id = id;
				es.equip = false;
				m_parentCardLoop.SendMessage("OnEquipElement", es);
				m_parentCardLoop.BroadcastMessage("OnGUIDownRuneEquip", id, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

    /// <summary>
    ///  立即编辑卡牌技能
    /// </summary>
    /// <param name="id"></param>
    private void OnGUIEditSkill(string id)
    {
        DebugLog.Log("------");
        UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingSetSkill", (layer) =>
        {
            ArenakingSetSkill skillLayer = layer.GetComponent<ArenakingSetSkill>();
            skillLayer.Init(id);
        });
    }

	/// <summary>
	/// Returns the rune panel's result directly; no copy counter is kept for runes.
	/// </summary>
	public bool OnGUIClickRuneEquip(string id, bool isEquip)
	{
		if(isEquip)
		{
			return m_UIRunePlaceMain.EquipRune(id);
		}
		else {
			return m_UIRunePlaceMain.UnEquipRune(id);
		}
	}

	/// <summary>
	/// Unequips every filled card and rune slot through the same handlers a single click uses, so
	/// list marks update only for the active mode.
	/// </summary>
	private void OnClickUnequipAll()
	{
		string[] cardIDs = m_UICardPlaceMain.GetEquipCards();
		foreach(string id in cardIDs)
		{
			if(string.IsNullOrEmpty(id))
			{
				continue;	
			}

			OnGUIUnEquipCard(id);
		}

		string[] runeIDs = m_UIRunePlaceMain.GetEquipRunes();
		foreach(string id in runeIDs)
		{
			if(string.IsNullOrEmpty(id))
			{
				continue;	
			}
			
			OnGUIUnEquipRune(id);
		}
	}

    /// <summary>
    /// Write-only. Init overwrites the flag, so it must be set after Init to take effect.
    /// </summary>
    public bool IsCreateNewGroud
	{
		set{m_bIsCreateNewGroud = value;}
	}

    /// <summary>
    /// Re-runs the skill-effect part of OnGUISeeDetails without showing or hiding any panel.
    /// </summary>
    public void UpdateEffect()
    {
        if (m_objEffect != null)
        {
            UnityEngine.GameObject.Destroy(m_objEffect.gameObject);
        }
        if (m_bIsEditCards && (m_parentCardLoop.SelectCardObj))
        {
            UICardElement cardObj = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
            string cardId = cardObj.cardId;

            UserCardInfo userCardInfo = UserData.Instance.ArenaKingCards.GetUserCardInfo(cardObj.cardId);
            if (userCardInfo != null)
            {
                if (string.IsNullOrEmpty(userCardInfo.SkillNew) || userCardInfo.SkillNew == "0")
                {
                    Effect.Create("fx_rectBtn_active", (effect) =>
                    {
                        m_objEffect = effect;
                        m_objEffect.transform.parent = m_objCardSetSkill.transform;
                        GameClient.Instance.NextTick(() =>
                        {
                            m_objEffect.transform.localScale = Vector3.one;
                        });
                        m_objEffect.transform.localPosition = new Vector3(0, 0, 0);
                    });

                }
            }
        }
    }
}
