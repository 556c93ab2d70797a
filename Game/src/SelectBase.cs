/*
 * Drives a filterable, sortable picker over the user's cards or runes. Init fixes the mode (cards
 * for both card types, runes otherwise), configures the checkboxes, requests the collection and
 * hands SelectList the OnCanShow and OnCanSelect filters; the response handlers then apply the
 * stored sort and fill the list. Sort, star and race or property popups write their choice into
 * m_SelectElementData and refill the list, and the filters combine those choices with optional
 * callbacks carried in that data.
 */
using UnityEngine;

public class SelectBase : UILayer
{
	public SelectList m_SelectList;
	public UICheckbox m_objCheckBox;
	public UICheckbox m_AllSelect;
	public StringIDLabel m_StrIDCheckBox;
	public StringIDLabel m_stringIDLab2;
	public StringIDLabel m_stringIDLab3;
	public StringIDLabel m_stringIDLab4;
	public StringIDLabel m_stringIDLab5;

	/// <summary>
	/// Holds the sort and filter choices that popups overwrite and setUserCards or setUserRunes
	/// read, plus optional show and select callbacks.
	/// </summary>
	private SelectElementData m_SelectElementData;
	private bool m_bShowEquipCard = false;
	private bool m_bShowEquipRune = false;
	/// <summary>
	/// Tracks the select-all checkbox; star, race, property and equip-only changes reset it to
	/// false.
	/// </summary>
	private bool m_bEquipAll = false;
	/// <summary>
	/// True for card modes, false for rune modes; decides which collection, sort and filters apply.
	/// </summary>
	private bool m_bIsEditCards = true;

	/// <summary>
	/// Card and card material cases share the card path, rune cases the rune path; both material
	/// cases allow unlimited selection.
	/// </summary>
	public enum InterfaceType
	{
		eCard = 0,
		eCardMaterial,
		eRune,
		eRuneMaterial
	}
	private InterfaceType m_InterfaceType;

	protected override void OnLoad (UISystem.Navigation op)
	{
		m_stringIDLab2.stringID = "已选择$0张";
		m_stringIDLab3.stringID = "仅显示在编卡牌";
		m_stringIDLab4.stringID = "单击选择/取消";
		// Flags the layer as loading; the response handlers call UISystem.OnLoadOK first thing.
		op.startLoading = true;
	}


    public delegate void OnSelectInterfaceEnd(SelectElementData data);
	private OnSelectInterfaceEnd m_OnSelectInterfaceEnd;

	/// <summary>
	/// activeAllSelect 全选checkbox是否显式
	/// </summary>
	public void Init(SelectElementData sData, bool activeAllSelect, bool activeCheckBox, InterfaceType type, OnSelectInterfaceEnd callback = null)
	{
		m_bEquipAll = false;
		m_SelectElementData = sData;
		m_InterfaceType = type;
		m_OnSelectInterfaceEnd = callback;

        // eCard and eCardMaterial map to 0, rune types to 1; DontRequireReceiver avoids an error
        // when no child handles the broadcast.
        int msgType = (m_InterfaceType == InterfaceType.eCard || m_InterfaceType == InterfaceType.eCardMaterial) ? 0 : 1;
        gameObject.BroadcastMessage("OnMsgType", msgType, SendMessageOptions.DontRequireReceiver);

		SelectList.EquipMaxNum equipMaxNum = SelectList.EquipMaxNum.eEquipOne;

		if(activeAllSelect)
		{
			m_AllSelect.gameObject.SetActive(true);
		}
		else
		{
			m_AllSelect.gameObject.SetActive(false);
		}

		if(activeCheckBox)
		{
			m_objCheckBox.gameObject.SetActive(true);
		}
		else 
		{
			m_objCheckBox.gameObject.SetActive(false);
		}

		// Only material modes relabel the checkbox and allow unlimited picks; the other modes keep
		// one pick and the existing label.
		if(m_InterfaceType == InterfaceType.eCardMaterial)
		{
			m_StrIDCheckBox.stringID = "select_showNotStrengCardOnly";
			equipMaxNum = SelectList.EquipMaxNum.eEquipUnlimited;
		}
		else if(m_InterfaceType == InterfaceType.eRuneMaterial)
		{
			m_StrIDCheckBox.stringID = "select_showNotStrengRuneOnly";
			equipMaxNum = SelectList.EquipMaxNum.eEquipUnlimited;
		}

		// The list is filled later by setUserCards or setUserRunes, called from the response
		// handlers.
		if(msgType == 0)
		{
			m_bIsEditCards = true;
			UserData.Instance.RequestUserCards();
			m_stringIDLab5.stringID = "卡牌";
		}
		else
		{
			m_bIsEditCards = false;
			UserData.Instance.RequestUserRunes();
			m_stringIDLab5.stringID = "符文";
		}
        // OnCanShow and OnCanSelect go to SelectList as its display and selection filters.
        m_SelectList.Init(m_bIsEditCards, equipMaxNum, m_SelectElementData, OnCanShow, OnCanSelect);
	}


	void OnCheckBox_OnlyEquip(bool ck)
	{
		// Refreshes only on a real change, but always clears select-all, since the visible set may
		// have changed.
		if(m_bShowEquipCard != ck)
		{
			m_bShowEquipCard = ck;

			m_SelectList.RefreshList();
		}
		m_bEquipAll = false;
		m_AllSelect.isChecked = false;
	}

	void OnCheckBox_All(bool ck)
	{
		// Selects or deselects everything, then redraws; a repeated event with the same value does
		// nothing.
		if(m_bEquipAll != ck)
		{
			m_bEquipAll = ck;

			m_SelectList.SelectAll(m_bEquipAll);
			m_SelectList.RefreshList();
		}
	}

	private void OnGetUserCards(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		// A failed or errored response still clears loading first, then navigates back from this
		// layer.
		if((ret.NetError || !ret.Success)){
			UISystem.Instance.Backward(gameObject);
			return;
		}
		if(ret.Success)
		{
            // Card setup is deferred to the next tick, while runes are set up at once; in both,
            // the sort type reaches UserData before the list refreshes, and the guide event gets
            // the list's loop wrapper afterwards.
            GameClient.Instance.NextTick(()=>{
				setCardSoft();
				setUserCards();
                Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterSelectInterface,  m_SelectList.m_parentGrid.m_CardLoopIWrapper);
			});
		}
	}

	private void OnGetUserRunes(GameServer.Response ret)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if((ret.NetError || !ret.Success)){
			UISystem.Instance.Backward(gameObject);
			return;
		}
		if(ret.Success)
		{
			setRuneSoft();
			setUserRunes();
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterSelectInterface,  m_SelectList.m_parentGrid.m_CardLoopIWrapper);
		}
	}

	private void setUserCards()
	{
		// Group form only when the equip-only checkbox is on in plain card mode; material mode
		// always lists all cards.
		bool isEquip = (m_bShowEquipCard && m_InterfaceType == InterfaceType.eCard) ? true : false;
		SelectList.CardRuneForm cardRuneForm = isEquip ? SelectList.CardRuneForm.eFormGroup : SelectList.CardRuneForm.eFormAll;
		// Only the four Down sorts request descending order; OrderByHpDown sorts by HP through
		// setCardSoft and refreshes with isOrderByDown true.
		bool isOrderByDown = (m_SelectElementData.m_eCardSortType == Common.UICardSortType.OrderByAttackDown ||
			m_SelectElementData.m_eCardSortType == Common.UICardSortType.OrderByCostDown ||
			m_SelectElementData.m_eCardSortType == Common.UICardSortType.OrderByHpDown ||
			m_SelectElementData.m_eCardSortType == Common.UICardSortType.OrderByLevelDown);
		m_SelectList.RefreshList(cardRuneForm, isOrderByDown);
		// Tells the star and race widgets the current filter; RequireReceiver makes Unity log an
		// error if none handles it.
		gameObject.BroadcastMessage("OnGUIStar", m_SelectElementData.m_eCardStar, SendMessageOptions.RequireReceiver);
		gameObject.BroadcastMessage("OnGUICardRace", m_SelectElementData.m_eCardRace, SendMessageOptions.RequireReceiver);
	}

	private void setUserRunes()
	{
		// Mirrors setUserCards with rune state: group form needs plain rune mode, and only the
		// level and star Down sorts are descending.
		bool isEquip = (m_bShowEquipRune && m_InterfaceType == InterfaceType.eRune) ? true : false;
		SelectList.CardRuneForm cardRuneForm = isEquip ? SelectList.CardRuneForm.eFormGroup : SelectList.CardRuneForm.eFormAll;
		bool isOrderByDown = (m_SelectElementData.m_eRuneSortType == Common.UIRuneSortType.OrderByLevelDown ||
			m_SelectElementData.m_eRuneSortType == Common.UIRuneSortType.OrderByStarDown);
		m_SelectList.RefreshList(cardRuneForm, isOrderByDown);
		gameObject.BroadcastMessage("OnGUIStar", m_SelectElementData.m_eRuneStar, SendMessageOptions.RequireReceiver);
		gameObject.BroadcastMessage("OnGUIRuneProperty", m_SelectElementData.m_eRuneProperty, SendMessageOptions.RequireReceiver);
	}

	void OnGUIClickOk()
	{
		UISystem.Instance.Backward(gameObject);
	}

	void OnGUIClickSoft()
	{
		// The click handlers cast the element ids straight to UICardSortType or UIRuneSortType, so
		// each id must equal the matching enum value.
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
		{
			SelectGroup select = layer.GetComponent<SelectGroup>();

			if(m_bIsEditCards)
			{
				select.AddElement("cardArrange_1", 0);
				select.AddElement("cardArrange_6", 1);
				select.AddElement("cardArrange_7", 2);
				select.AddElement("cardArrange_8", 3);
				select.AddElement("cardArrange_8_5", 4);
				select.AddElement("cardArrange_9", 5);
				select.AddElement("cardArrange_10", 6);
				select.AddElement("cardArrange_2", 7);
				select.AddElement("cardArrange_3", 8);
				// Highlights the current sort, which setCardSoft may have reset to OrderByGetTime.
				select.setSelectElement((int)m_SelectElementData.m_eCardSortType);
				select.ShowGroup(OnClickCardSoftElement);
			}
			else
			{
				select.AddElement("cardArrange_1", 0);
				select.AddElement("cardArrange_11", 1);
				select.AddElement("cardArrange_12", 2);
				select.AddElement("cardArrange_4", 3);
				select.AddElement("cardArrange_5", 4);
				select.setSelectElement((int)m_SelectElementData.m_eRuneSortType);
				select.ShowGroup(OnClickRuneSoftElement);
			}
		});
	}
	void OnClickCardSoftElement(int id)
	{
		// Ignored in rune mode; otherwise the new sort is stored, pushed to UserData and the list
		// refilled.
		if(m_bIsEditCards){
			m_SelectElementData.m_eCardSortType = (Common.UICardSortType)id;
			setCardSoft();
			ReShowCardsRunes();
		}
	}

	void setCardSoft()
	{
		switch(m_SelectElementData.m_eCardSortType)
		{
		// Each Up and Down pair sets the same base sort on both Cards and CardGroup; direction
		// comes later through isOrderByDown.
		case Common.UICardSortType.OrderByAttackUp:
		case Common.UICardSortType.OrderByAttackDown:
			UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByAttack);
            UserData.Instance.CardGroup.SetCardsSortType(CardSortType.OrderByAttack);
			break;
		case Common.UICardSortType.OrderByHpUp:
		case Common.UICardSortType.OrderByHpDown:
			UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByHp);
            UserData.Instance.CardGroup.SetCardsSortType(CardSortType.OrderByHp);
			break;
		case Common.UICardSortType.OrderByCostUp:
		case Common.UICardSortType.OrderByCostDown:
			UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByCost);
            UserData.Instance.CardGroup.SetCardsSortType(CardSortType.OrderByCost);
			break;
		case Common.UICardSortType.OrderByLevelUp:
		case Common.UICardSortType.OrderByLevelDown:
			UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByLevel);
            UserData.Instance.CardGroup.SetCardsSortType(CardSortType.OrderByLevel);
			break;
		// Any other value falls back to OrderByGetTime and is written back, so the popup
		// highlights it next time.
		default:
			UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByGetTime);
            UserData.Instance.CardGroup.SetCardsSortType(CardSortType.OrderByGetTime);
			m_SelectElementData.m_eCardSortType = Common.UICardSortType.OrderByGetTime;
			break;
		}
	}

	void OnClickRuneSoftElement(int id)
	{
		if(!m_bIsEditCards){
			m_SelectElementData.m_eRuneSortType = (Common.UIRuneSortType)id;
			setRuneSoft();
			ReShowCardsRunes();
		}
	}

	void setRuneSoft()
	{
		// Rune sorts mirror setCardSoft, also updating CardGroup and writing the fallback back.
		switch(m_SelectElementData.m_eRuneSortType)
		{
		case Common.UIRuneSortType.OrderByStarUp:
		case Common.UIRuneSortType.OrderByStarDown:
			UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByStar);
            UserData.Instance.CardGroup.SetRunesSortType(RuneSortType.OrderByStar);
			break;
		case Common.UIRuneSortType.OrderByLevelUp:
		case Common.UIRuneSortType.OrderByLevelDown:
			UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByLevel);
            UserData.Instance.CardGroup.SetRunesSortType(RuneSortType.OrderByLevel);
			break;
		default:
			UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByGetTime);
            UserData.Instance.CardGroup.SetRunesSortType(RuneSortType.OrderByGetTime);
			m_SelectElementData.m_eRuneSortType = Common.UIRuneSortType.OrderByGetTime;
			break;
		}
	}

	void OnGUIClickStar()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
		{
			SelectGroup select = layer.GetComponent<SelectGroup>();

			// Ids 0 to 5 are cast to Common.UIStar; isSelectStar compares every value except All
			// with the definition's Star.
			select.AddElement("allStartLv", 0);
			select.AddElement("startLv_1", 1);
			select.AddElement("startLv_2", 2);
			select.AddElement("startLv_3", 3);
			select.AddElement("startLv_4", 4);
			select.AddElement("startLv_5", 5);
			if(m_bIsEditCards){
				select.setSelectElement((int)m_SelectElementData.m_eCardStar);
			}else{
				select.setSelectElement((int)m_SelectElementData.m_eRuneStar);
			}

			select.ShowGroup(OnClickStarElement);
		});
	}

	void OnClickStarElement(int id)
	{
		// Writes the star filter of the active mode, refills, and clears select-all since the
		// visible set changed.
		if(m_bIsEditCards){
			m_SelectElementData.m_eCardStar = (Common.UIStar)id;
		}else{
			m_SelectElementData.m_eRuneStar = (Common.UIStar)id;
		}
		ReShowCardsRunes();
		m_bEquipAll = false;
		m_AllSelect.isChecked = false;
	}

	void OnGUIClickRaceProperty()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
		{
			SelectGroup select = layer.GetComponent<SelectGroup>();
			if(m_bIsEditCards){
				// Race ids are listed out of numeric order ("hell" is 4, "manghuan" 3);
				// isSelectRace compares the id, not the position.
				select.AddElement("all_races", 0);
				select.AddElement("kindom", 1);
				select.AddElement("senlin", 2);
				select.AddElement("hell", 4);
				select.AddElement("manghuan", 3);
				select.AddElement("mozu", 5);
				select.setSelectElement((int)m_SelectElementData.m_eCardRace);
				select.ShowGroup(OnClickCardRaceElement);
			}else{
				select.AddElement("all_qua", 0);
				select.AddElement("g_qua", 1);
				select.AddElement("w_qua", 2);
				select.AddElement("wi_qua", 3);
				select.AddElement("f_qua", 4);
				select.setSelectElement((int)m_SelectElementData.m_eRuneProperty);
				select.ShowGroup(OnClickRunePropertyElement);
			}
		});
	}

	void OnClickCardRaceElement(int id)
	{
		if(m_bIsEditCards){
			m_SelectElementData.m_eCardRace = (Common.UICardRace)id;
			ReShowCardsRunes();
			m_bEquipAll = false;
			m_AllSelect.isChecked = false;
		}
	}

	void OnClickRunePropertyElement(int id)
	{
		if(!m_bIsEditCards){
			m_SelectElementData.m_eRuneProperty = (Common.UIRuneProperty)id;
			ReShowCardsRunes();
			m_bEquipAll = false;
			m_AllSelect.isChecked = false;
		}
	}

	void ReShowCardsRunes()
	{
		if(m_bIsEditCards)
		{
			setUserCards();
		}else
		{
			setUserRunes();
		}
	}

	bool OnCanShow(string userID, bool bCheckbox)
	{
		// Card mode checks star and race, rune mode star and property, each against the definition
		// ID of the user entry. The optional callback runs only when these pass and receives the
		// live equip-only checkbox state.
		bool bCan = true;
		if(m_bIsEditCards)
		{
			UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(userID);
			bCan &= isSelectStar(userCard.CardId);
			bCan &= isSelectRace(userCard.CardId);
		}
		else
		{
			UserRuneInfo userRune = UserData.Instance.Runes.GetUserRuneInfo(userID);
			bCan &= isSelectStar(userRune.RuneId);
			bCan &= isSelectProperty(userRune.RuneId);
		}

		if (m_SelectElementData.m_IsCanShowCallback != null && bCan)
		{
			return (bCan & m_SelectElementData.m_IsCanShowCallback(userID, m_objCheckBox.isChecked));
		}

		return bCan;
	}

	bool OnCanSelect(string userID, bool bCheckbox)
	{
		// Same checks as OnCanShow, but the final say goes to the select callback instead of the
		// show callback.
		bool bCan = true;
		if(m_bIsEditCards)
		{
			UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(userID);
			bCan &= isSelectStar(userCard.CardId);
			bCan &= isSelectRace(userCard.CardId);
		}
		else
		{
			UserRuneInfo userRune = UserData.Instance.Runes.GetUserRuneInfo(userID);
			bCan &= isSelectStar(userRune.RuneId);
			bCan &= isSelectProperty(userRune.RuneId);
		}

		if (m_SelectElementData.m_IsCanSelectCallback != null && bCan)
		{
			return (bCan & m_SelectElementData.m_IsCanSelectCallback(userID, m_objCheckBox.isChecked));
		}

		return bCan;
	}

	bool isSelectStar(string userID)
	{
		// Takes a card or rune definition ID: All matches everything, an unknown definition
		// matches nothing, and otherwise the filter's integer value must equal Star, so filter 3
		// matches a 3-star card.
		if(m_bIsEditCards)
		{
			if(m_SelectElementData.m_eCardStar == Common.UIStar.All)
				return true;
			CardData card = Singleton<CardDataBase>.Instance.GetCardForID(userID);
			if(card == null)
				return false;
			if((int)m_SelectElementData.m_eCardStar == card.Star)
				return true;
		}else{
			if(m_SelectElementData.m_eRuneStar == Common.UIStar.All)
				return true;
			RuneData rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
			if(rune == null)
				return false;
			if((int)m_SelectElementData.m_eRuneStar == rune.Star)
				return true;
		}
		return false;
	}

	bool isSelectRace(string userID)
	{
		if(m_SelectElementData.m_eCardRace == Common.UICardRace.All)
			return true;
		CardData card = Singleton<CardDataBase>.Instance.GetCardForID(userID);
		if(card == null)
			return false;
		// Race is a string parsed as an integer, so Race "4" matches filter id 4; a non-numeric
		// Race makes int.Parse throw.
		if(int.Parse(card.Race) == (int)m_SelectElementData.m_eCardRace)
			return true;
		return false;
	}

	bool isSelectProperty(string userID)
	{
		if(m_SelectElementData.m_eRuneProperty == Common.UIRuneProperty.All)
			return true;
		// Like the other checks, an unknown rune never matches.
		RuneData rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
		if(rune == null)
			return false;
		// Property is parsed the same way, so "2" matches property filter id 2.
		if(int.Parse(rune.Property) == (int)m_SelectElementData.m_eRuneProperty)
			return true;
		return false;
	}
}
