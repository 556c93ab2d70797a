/*
 * Builds the screen where the player picks which cards and runes join the expedition team. One
 * server request returns both the card rows and the rune rows, and the screen rebuilds the
 * scrolling loop for whichever tab is showing. Both placement panels are refilled from those rows
 * each time, so either tab's panel stays current. tempCards and tempRunes hold the player's
 * unsaved picks: after the first build they override the server's fight flags, so switching tabs,
 * re-sorting or re-filtering keeps those picks. NetSSetCardGroup sends the panels' current IDs to
 * the server, and a separate request revives dead cards and reloads the revive cost.
 */
using UnityEngine;
using System.Text;
using System.Collections.Generic;
using static Common ;
using System.Linq;

/// <summary>
/// Lives on a UI layer; OnLoad must run before Init because it wires the loop's drag callback and
/// sets up both placement panels.
/// </summary>
public class StarExpeditionCardsRunesSet : UILayer
{
	public UICardPlaceMain m_UICardPlaceMain;//卡牌上阵界面
	public UIRunePlaceMain m_UIRunePlaceMain;//符印上阵界面
	public GameObject m_objCardElement;//
	public GameObject m_objRuneElement;//
	public GameObject m_objCardSeeDetails;//
	public CardLoop m_parentCardLoop;//
	public UILabel m_lavelEquipNum;//上阵数量
	public GameObject deathOnStarExpedition;
	public GameObject reliveConst;
	public GameObject reliveFree;

	/// <summary>
	/// Revive cost parsed from the last reviviExpand value; RefFUHUO subtracts it from Cash after a
	/// revive, before it is replaced by the next cost.
	/// </summary>
	private int					in_reliveConst;
	/// <summary>
	/// Chooses which list is built and which sort and filter fields the pickers read and write.
	/// </summary>
	private bool				m_bIsShowCards = true;//当前显示是卡牌还是符印
	/// <summary>
	/// Only read in RequestUserCards and never assigned in this class, so slot limits are reapplied
	/// on every request.
	/// </summary>
	private bool				m_bIsFirstIn = true;//是否第一次进入页面
	private bool				m_bIsCreateNewGroud;//是否新建一个组
	private GameObject			m_LastUI;//最后一个需要返回的界面
	private string				m_strNowGroupId;//记录最后一次战斗界面组队
	/// <summary>
	/// Each card shown in the loop, with its alive flag from the server row; OnGUIClickCardEquip
	/// uses it to block equipping dead cards.
	/// </summary>
	private List<card>			cards = new List<card>();
	private bool				m_bLoaded;//记录是否初始化
	/// <summary>
	/// Starts at 0, so the first Update always runs a layout unless the screen width is 0.
	/// </summary>
	private int					m_nWidthRecord;//记录之前的手机宽度
	private SelectGroup.OnClickElement m_OnClickSoftElement;//排序选择
	private int					m_GroupType;
	private UICardSortType		m_eUICardSortType = UICardSortType.OrderByGetTime;//排序方式
	private UIRuneSortType		m_eUIRuneSortType = UIRuneSortType.OrderByGetTime;//排序方式
	private UIStar				m_eCardUIStar = UIStar.All;//卡牌星级
	private UIStar				m_eRuneUIStar = UIStar.All;//符印星级
	private UICardRace			m_eUICardRace = UICardRace.All;//卡牌种族
	private UIRuneProperty		m_eUIRuneProperty = UIRuneProperty.All;//符印属性
	private List<UserCardInfo> sortlist;
	/// <summary>
	/// Snapshot of the equipped card IDs. Null means the server's fight flags decide what is
	/// equipped; non-null means only IDs in this array count as equipped.
	/// </summary>
	private string[] tempCards;
	private string[] tempRunes;

	/// <summary>
	/// Pairs a user card ID with whether the server reported it alive ("alive" == "1").
	/// </summary>
	class card{
		public string id;
		public bool isalive;
	}

    /// <summary>
    /// Resets both snapshots so the first list build after loading takes equipped state from the
    /// server rows.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        m_parentCardLoop.onFinished = OnDragFinished;
        m_UICardPlaceMain.Init(UserData.Instance.Info.LeaderShip);
        m_UIRunePlaceMain.Init();
        tempCards = null;
        tempRunes = null;
    }
	//如果是打开个人空间界面，则传2
	public void Init(bool bShowCards, string nowGroupId, int type)
	{
		m_bIsShowCards = bShowCards;
		m_GroupType = type;
		OnGUISeeDetails (false);
		RequestUserCards ();
		m_strNowGroupId = nowGroupId;
	}
	private void RequestUserCards()//请求卡片
	{
		// Pairs with OnLoadOK in NetRSelectCards, which ends the loading state whether or not the
		// request worked.
		UISystem.Instance.StartLoading(gameObject);
		ClearCardsRunes ();
		if (m_bIsFirstIn) {
			setEquipCardsRunes();//设置上阵卡片符印
		}
		WWWForm form = new WWWForm ();
		// The same request serves both tabs; its body carries "data" for cards and "runeData" for
		// runes.
		GameServer.Instance.Request ("pve.php?do=GetUserCardGroup", form, NetRSelectCards);
	}
	private void NetRSelectCards(GameServer.Response ret)//查询卡牌
	{
		UISystem.Instance.OnLoadOK(gameObject);
		
		// A network or server failure closes this layer instead of showing an empty list.
		if (ret.NetError || !ret.Success) {
			UISystem.Instance.Backward(gameObject);
			return;
		}
		// Both arrays are passed so the tab not on display still gets its placement panel filled.
		if (m_bIsShowCards)
				{
			setUserCardsLoop (ret.Body["data"],ret.Body["runeData"]);
		} else {
			setUserRunesLoop (ret.Body["runeData"],ret.Body["data"]);
				}
		// The label shows the raw value, and int.Parse throws if the value isn't an integer. When
		// the key is missing, the label shows 0 and in_reliveConst keeps its old value.
		if(ret.Body.Contains("reviviExpand") && ret.Body["reviviExpand"].ToJson() !=null){
			reliveConst.GetComponent<UILabel>().text = ret.Body["reviviExpand"].ToString();
			in_reliveConst = int.Parse(ret.Body["reviviExpand"].ToString());
			
		}
		else
		{
			reliveConst.GetComponent<UILabel>().text = "0";
			
		}
		
		}
		
		[System.Obsolete("This property is duplicated with Morgan", true)]
    private void InvokeOnGetUserCards()
    {
    }

		[System.Obsolete("This property is duplicated with Morgan", true)]
    private void OnGetUserRunes(GameServer.Response ret)
    {
		
		if (ret.NetError || !ret.Success) {
            UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}
			
        UISystem.Instance.OnLoadOK(gameObject);
	
    }

		[System.Obsolete("This property is duplicated with Morgan", true)]
    private void InvokeOnGetUserRunes()
    {
        UISystem.Instance.OnLoadOK(gameObject);
	}
       
	private void setEquipCardsRunes()//设置上阵卡片数量
	{
		// Card and rune slot limits both depend on the player level; the card panel is also told
		// the next slot step.
		int maxEquipNum = UserInfo.CardSlotThatLevel(UserData.Instance.Info.Level);//设置配置卡牌上阵数量
		int nextEquipNum = UserInfo.CardNextSlotLevel (UserData.Instance.Info.Level);
		m_UICardPlaceMain.setMaxEquipNum(maxEquipNum, nextEquipNum);

		maxEquipNum = UserInfo.RuneSlotThatLevel (UserData.Instance.Info.Level);//设置配置符印上阵数量
		m_UIRunePlaceMain.setMaxEquipNum (maxEquipNum);
	}
	/// <summary>
	/// Lists the user's cards in the loop and fills both placement panels. Card order comes from
	/// setCardSoft plus the walking direction, filters from isSelectStar and isSelectRace, and
	/// equipped state from each row's fight flag or from the snapshot.
	/// </summary>
	private void setUserCardsLoop(LitJson.JsonData data , LitJson.JsonData runedata)//查询卡片后，显示
	{
		m_parentCardLoop.Init (OnGUIClickCardEquip, OnGUISeeDetails);
        // 总是初次建立界面
        m_parentCardLoop.OnSelectCardChange += M_parentCardLoop_OnSelectCardChange;
		sortlist = new List<UserCardInfo> ();
		// Looks up each card in the same order as the server rows, before sorting.
		for (int k = 0; k < data.Count; k++)
				{
			UserCardInfo uci = UserData.Instance.Cards.GetUserCardInfo (data[k]["UserCardId"].ToString ());
			sortlist.Add (uci);
				}
		
		sortlist = setCardSoft (sortlist);//排序
		
		cards.Clear ();

		// Descending types walk the sorted list from index 0; every other type walks from the end.
		// With 3 cards and an ascending type, i starts at 2, end is -1, and the visits are 2, 1,
		// 0.
		bool positive = m_eUICardSortType == UICardSortType.OrderByAttackDown
			|| m_eUICardSortType == UICardSortType.OrderByCostDown
			|| m_eUICardSortType == UICardSortType.OrderByHpDown
			|| m_eUICardSortType == UICardSortType.OrderByLevelDown;
		
		// Returns before the loop gets any elements if the card data isn't an array; snapshots and
		// panels are left as they are.
		if (!data.IsArray) {
			return;
		}
		int i = positive ? 0 : data.Count - 1;
		int end = positive ? data.Count : -1;
		// Puts the snapshot back in the panel first, so picks hidden by the current filter stay
		// equipped.
		if (tempCards != null) {
			for (int j = 0; j < tempCards.Length; j++) {
				if (tempCards [j] != null && !m_UICardPlaceMain.FindCard (tempCards [j])) {
					m_UICardPlaceMain.EquipCard (tempCards [j]);
				}
			}
		}
		i = positive ? 0 : data.Count - 1;
		while (i != end)
				{
			UserCardInfo uci = UserData.Instance.Cards.GetUserCardInfo (sortlist[i].UserCardId);
			// Only cards that pass both filters are shown; the inner loop finds the server row for
			// the card to read its fight and alive fields.
			if (isSelectStar (uci.CardId, true) && isSelectRace (uci.CardId))
					{
				for (int j = 0; j < data.Count; j++)
						{
					if (data[j]["UserCardId"].ToString() == sortlist[i].UserCardId)
							{
						// A missing "fight" key counts as not equipped. With a snapshot present,
						// membership in the snapshot replaces the server flag.
						bool isFight = data[j].Contains ("fight") ? data[j]["fight"].ToString () == "1" : false;
						if (tempCards != null) {
							if (tempCards.Contains (sortlist [i].UserCardId)) {
								isFight = true;
							} else {
								isFight = false;
							}
						}
						m_parentCardLoop.addCardElement (sortlist[i].UserCardId, sortlist[i].Level,isFight, data[j]["alive"].ToString () == "1" ? true : false);
						cards.Add(new card(){id = sortlist[i].UserCardId , isalive = data[j]["alive"].ToString () == "1" ? true : false});
						// FindCard stops a card already placed from the snapshot from being
						// equipped a second time.
						if (isFight && !m_UICardPlaceMain.FindCard (sortlist[i].UserCardId))
								{
							m_UICardPlaceMain.EquipCard (sortlist[i].UserCardId);
								}
						break;
							
					}
						}

					}
			

			if (positive) {
				i++;
					}
					else
					{
				i--;
					}
				}
		// The first build records what the panel now holds, so later builds use these picks
		// instead of server flags.
		if (tempCards == null) {
			tempCards = m_UICardPlaceMain.GetEquipCards ();
		}
		if (tempRunes != null)
		{
			for (int j = 0; j < tempRunes.Length; j++)
					{
				if (tempRunes [j] != null && !m_UIRunePlaceMain.FindRune (tempRunes [j])) {
					m_UIRunePlaceMain.EquipRune (tempRunes [j]);
				}
			}
				}
		// Runes aren't shown on this tab, but their rows still fill the rune panel by the same
		// fight-or-snapshot rule.
		for (int n = 0; n < runedata.Count; n++)
				{
			string userRuneid = runedata[n]["UserRuneId"].ToString();
			bool isFight = runedata[n].Contains ("fight") ? runedata[n]["fight"].ToString () == "1" : false;
			if (tempRunes != null) {
				if (tempRunes.Contains (userRuneid)) {
					isFight = true;
				} else {
					isFight = false;
				}
			}

			if(isFight && !m_UIRunePlaceMain.FindRune(userRuneid))
						{
				m_UIRunePlaceMain.EquipRune(userRuneid);
			}
				}

		if (tempRunes == null) {
			tempRunes = m_UIRunePlaceMain.GetEquipRunes ();
		}
		m_parentCardLoop.Recenter (true);
		// Sends the current star and race choices to child pickers so their check marks match.
		// DontRequireReceiver avoids an error when nothing listens.
		gameObject.BroadcastMessage ("OnGUIStar", m_eCardUIStar,SendMessageOptions.DontRequireReceiver);//设置组队中符印星级打勾
		gameObject.BroadcastMessage ("OnGUICardRace", m_eUICardRace,SendMessageOptions.DontRequireReceiver);//设置组队中符印属性打勾
		}

    private void M_parentCardLoop_OnSelectCardChange(GameObject obj)
    {
        if (obj && m_bIsShowCards)
        {
            var cardelem = obj.GetComponent<UICardElement>();
            if (cardelem.isalive)
            {
            }
        }
    }
    /// <summary>
    /// Rune version of setUserCardsLoop. Runes come from the user's whole rune store rather than
    /// the server rows, which only supply fight flags. Cards are placed into the card panel from
    /// the card rows.
    /// </summary>
    private void setUserRunesLoop(LitJson.JsonData data , LitJson.JsonData cardsdata)
		{
		m_parentCardLoop.Init (OnGUIClickRuneEquip, OnGUISeeDetails);
		// Runs before GetUserRuneIDs is read, so any ordering it sets on the rune store applies to
		// that list.
		setRuneSoft ();
		string[] runeIDs = UserData.Instance.Runes.GetUserRuneIDs ();
		
		// Only the level and star descending types walk from index 0.
		bool positive = m_eUIRuneSortType == UIRuneSortType.OrderByLevelDown 
			|| m_eUIRuneSortType == UIRuneSortType.OrderByStarDown;
		if (tempRunes != null) {
			for (int i = 0; i < tempRunes.Length; i++) {
                Debug.Log("tempRunes===idx==" + i + " runeid===" + tempRunes[i]);
				if (tempRunes [i] != null && !m_UIRunePlaceMain.FindRune (tempRunes [i])) {
					m_UIRunePlaceMain.EquipRune (tempRunes [i]);
				}
			}
		}
		int idx = positive ? 0 : runeIDs.Length - 1;
		int end = positive ? runeIDs.Length : -1;
		while (idx != end)
				{
			UserRuneInfo uri = UserData.Instance.Runes.GetUserRuneInfo(runeIDs[idx]);
					if (isSelectStar (uri.RuneId, false) && isSelectProperty (uri.RuneId))
						{
				string tRuneID = runeIDs [idx];

				// The fight flag is read from the data row whose UserRuneId matches this rune.
				bool isFight = false;
				// A rune with no matching server row counts as not equipped unless the snapshot
				// lists it.
				for (int r = 0; r < data.Count; r++) {
					if (data[r]["UserRuneId"].ToString () == tRuneID) {
						isFight = data[r].Contains ("fight") ? data[r]["fight"].ToString () == "1" : false;
						break;
					}
				}

							if (tempRunes != null) {
					if (tempRunes.Contains (tRuneID)) {
						isFight = true;
					} else {
						isFight = false;
					}
							}

						// Runes are always added as alive; death only applies to cards.
						m_parentCardLoop.addCardElement( tRuneID , uri.Level,isFight,true);
						
				if (isFight && !m_UIRunePlaceMain.FindRune (tRuneID)) {
							m_UIRunePlaceMain.EquipRune(tRuneID);
						}
					}
			if (positive) {
					idx++;
					}
					else
					{
					idx--;
					}
				}
		if (tempRunes == null) {
			tempRunes = m_UIRunePlaceMain.GetEquipRunes ();
		}
		if (tempCards != null) {
			for (int i = 0; i < tempCards.Length; i++)
					{
				if (tempCards [i] != null && !m_UICardPlaceMain.FindCard (tempCards [i])) {
					m_UICardPlaceMain.EquipCard (tempCards [i]);
				}
			}
				}
		for (int i = 0; i < cardsdata.Count; i++)
			{
			string userCardId = cardsdata[i]["UserCardId"].ToString();
			bool isFight = cardsdata[i].Contains ("fight") ? cardsdata[i]["fight"].ToString () == "1" : false;
			if (tempCards != null) {
				if (tempCards.Contains (userCardId)) {
					isFight = true;
				} else {
					isFight = false;
				}
			}

			if(isFight && !m_UICardPlaceMain.FindCard(userCardId))
						{
				m_UICardPlaceMain.EquipCard(userCardId);
			}
			}

		if (tempCards == null) {
			tempCards = m_UICardPlaceMain.GetEquipCards ();
		}
		// Card builds call Recenter(true), while this rune build passes false.
		m_parentCardLoop.Recenter (false);
		gameObject.BroadcastMessage ("OnGUIStar", m_eRuneUIStar, SendMessageOptions.DontRequireReceiver);//设置符印中的星级打勾
		gameObject.BroadcastMessage ("OnGUIRuneProperty", m_eUIRuneProperty, SendMessageOptions.DontRequireReceiver);//设置符印中的种类打勾

	}
	/// <summary>
	/// Cost is checked first: going over AllCost fires the guide's lack-of-cost event, and only
	/// stops the save while that guide is active. Otherwise the group is sent anyway. IDs are
	/// joined with underscores and the trailing one is trimmed, so ["12", "", "34"] becomes
	/// "12_34_" and then "12_34"; an empty panel sends "".
	/// </summary>
	private void NetSSetCardGroup()//确定，选择卡片
	{
        if (m_UICardPlaceMain.NowCost > m_UICardPlaceMain.AllCost)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.LackOfCost, m_parentCardLoop.m_CardLoopIWrapper);
            if (m_parentCardLoop.m_bActivateGuide)
            {
                return;
            }
        }

		WWWForm form = new WWWForm ();
		StringBuilder cardIDs = new StringBuilder ();
		string[] tempCardIds = m_UICardPlaceMain.GetEquipCards ();
		if (tempCardIds != null) {
			for (int i = 0; i < tempCardIds.Length; i++) {
				if (!string.IsNullOrEmpty (tempCardIds [i])) {
					cardIDs.Append (tempCardIds [i] + "_");
				}
			}
		}
		StringBuilder runeIDs = new StringBuilder ();
		string[] tempRuneIds = m_UIRunePlaceMain.GetEquipRunes ();
		if (tempRuneIds != null) {
			for (int i = 0; i < tempRuneIds.Length; i++) {
				if (!string.IsNullOrEmpty (tempRuneIds [i])) {
					runeIDs.Append (tempRuneIds [i] + "_");
				}
			}
		}
		form.AddField("CardIds", cardIDs.ToString().TrimEnd('_'));
		form.AddField("RuneIds", runeIDs.ToString().TrimEnd('_'));
		GameServer.Instance.Request("/pve.php?do=SetUserCardGroup", form, NetRSetCardGroup);
	}

	/// <summary>
	/// Only success closes the layer and asks the parent's children to reload expedition data. On
	/// failure only the loading state ends.
	/// </summary>
	private void NetRSetCardGroup(GameServer.Response ret)//服务器返回设置状态
	{
		UISystem.Instance.OnLoadOK(gameObject);
		
		if (ret.Success) {

			// Cleared after a save that worked; nothing else here reads it.
			m_bIsCreateNewGroud=false;
			UISystem.Instance.Backward(gameObject);

			// 刷新战斗界面
			transform.parent.BroadcastMessage ("RequestStarExpeditionData", SendMessageOptions.DontRequireReceiver);

        }
	}

	/// <summary>
	/// Empties the loop and hides the detail and equip-count panels; runs before every rebuild.
	/// </summary>
	private void ClearCardsRunes()
	{
		m_parentCardLoop.Clear ();
		OnGUISeeDetails(false);
	}
	/// <summary>
	/// The second argument of AddElement is the value the picker returns, and the handler casts it
	/// straight to the sort enum. Keep these values in step with the enum order.
	/// </summary>
	private void OnGUIClickSoft()//点击排序
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
		   {
				SelectGroup selectGroup = layer.GetComponent<SelectGroup>();
				if (m_bIsShowCards)//如果显示卡牌
				{
					selectGroup.AddElement("cardArrange_1", 0);
					selectGroup.AddElement("cardArrange_6", 1);
					selectGroup.AddElement("cardArrange_7", 2);
					selectGroup.AddElement("cardArrange_8", 3);
					selectGroup.AddElement("cardArrange_8_5", 4);
					selectGroup.AddElement("cardArrange_9", 5);
					selectGroup.AddElement("cardArrange_10", 6);
					selectGroup.AddElement("cardArrange_2", 7);
					selectGroup.AddElement("cardArrange_3", 8);
					selectGroup.setSelectElement((int)m_eUICardSortType);
					selectGroup.ShowGroup(OnClickCardSoftElement);
            }
			else//显示符印
			{
					selectGroup.AddElement("cardArrange_1", 0);
					selectGroup.AddElement("cardArrange_11", 1);
					selectGroup.AddElement("cardArrange_12", 2);
					selectGroup.AddElement("cardArrange_4", 3);
					selectGroup.AddElement("cardArrange_5", 4);
					selectGroup.setSelectElement((int)m_eUIRuneSortType);
					selectGroup.ShowGroup(OnClickRuneSoftElement);
				}
		});
	}
	/// <summary>
	/// Checks the tab again in case it changed while the picker was open; the list is then rebuilt
	/// from a new server request.
	/// </summary>
	private void OnClickCardSoftElement(int id)//点击卡片排序
	{
		if (m_bIsShowCards) {
			m_eUICardSortType = (UICardSortType)id;
			ReShowCardsRunes();
		}
	}

	/// <summary>
	/// 设置卡片排序方式
	/// </summary>
	/// <param name="sortlist">Sortlist.</param>
	private List<UserCardInfo> setCardSoft(List<UserCardInfo> sortlist)
	{
		switch (m_eUICardSortType) {
		case UICardSortType.OrderByAttackUp://攻击升序排序
		case UICardSortType.OrderByAttackDown://攻击降序排序
			SortList<UserCardInfo> sortList = new SortList<UserCardInfo>(new UserCardInfo.ComparerByAttack());
			for(int idx = 0; idx < sortlist.Count; ++idx)
			{
				sortList.Add(sortlist[idx]);
			}
			sortlist.Clear();
			for(int idx = 0; idx < sortList.Count; ++idx)
			{
				sortlist.Add (sortList[idx]);
			}
			return sortlist;
		case UICardSortType.OrderByHpUp://血量升序排序
		case UICardSortType.OrderByHpDown://血量降序排序
			sortList = new SortList<UserCardInfo>(new UserCardInfo.ComparerByHp());
			for(int idx = 0; idx < sortlist.Count; ++idx)
			{
				sortList.Add(sortlist[idx]);
			}
			sortlist.Clear();
			for(int idx = 0; idx < sortList.Count; ++idx)
			{
				sortlist.Add (sortList[idx]);
			}
			
			return sortlist;
		case UICardSortType.OrderByCostUp://成本升序排序
		case UICardSortType.OrderByCostDown://成本降序排序
			sortList = new SortList<UserCardInfo>(new UserCardInfo.ComparerByCost());
			for(int idx = 0; idx < sortlist.Count; ++idx)
			{
				sortList.Add(sortlist[idx]);
			}
			sortlist.Clear();
			for(int idx = 0; idx < sortList.Count; ++idx)
			{
				sortlist.Add (sortList[idx]);
			}
			return sortlist;

		case UICardSortType.OrderByLevelUp://等级升序排序
		case UICardSortType.OrderByLevelDown://等级降序排序
			sortList = new SortList<UserCardInfo>(new UserCardInfo.ComparerByLevel());
			for(int idx = 0; idx < sortlist.Count; ++idx)
			{
				sortList.Add(sortlist[idx]);
			}
			sortlist.Clear();
			for(int idx = 0; idx < sortList.Count; ++idx)
			{
				sortlist.Add (sortList[idx]);
			}
			return sortlist;
		// Any other type, OrderByGetTime included, gets attack-comparer ordering and the field is
		// reset to OrderByGetTime. That makes positive false, so the list is walked from the end.
		default:
			sortList = new SortList<UserCardInfo>(new UserCardInfo.ComparerByAttack());
			for(int idx = 0; idx < sortlist.Count; ++idx)
			{
				sortList.Add(sortlist[idx]);
			}
			sortlist.Clear();
			for(int idx = 0; idx < sortList.Count; ++idx)
			{
				sortlist.Add (sortList[idx]);
			}
			m_eUICardSortType = UICardSortType.OrderByGetTime;
			return sortlist;
		}
	}

	private void OnClickRuneSoftElement(int id)//点击符印排序
	{

		if (!m_bIsShowCards) {
			m_eUIRuneSortType = (UIRuneSortType)id;
			ReShowCardsRunes();
		}
	}
	/// <summary>
	/// Rune sorting is handed to the rune store; Up and Down map to one store setting, and the
	/// walking direction in setUserRunesLoop applies the direction.
	/// </summary>
	private void setRuneSoft()//设置符印排序
	{
		switch (m_eUIRuneSortType) {
		case UIRuneSortType.OrderByStarUp://星级排序
		case UIRuneSortType.OrderByStarDown:
			UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByStar);
			break;
		case UIRuneSortType.OrderByLevelUp://等级排序
		case UIRuneSortType.OrderByLevelDown:
			UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByLevel);
			break;
		default:
			m_eUIRuneSortType = UIRuneSortType.OrderByGetTime;
			UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByGetTime);
			break;
		}

		}
	/// <summary>
	/// The same six star choices serve both tabs, but the check mark and the field written come
	/// from the tab shown.
	/// </summary>
	private void OnGUIClickStar()//点击星级筛选
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
		   {
			SelectGroup selectGroup = layer.GetComponent<SelectGroup>();
			selectGroup.AddElement("allStartLv", 0);
			selectGroup.AddElement("startLv_1", 1);
			selectGroup.AddElement("startLv_2", 2);
			selectGroup.AddElement("startLv_3", 3);
			selectGroup.AddElement("startLv_4", 4);
				selectGroup.AddElement("startLv_5", 5);
			if (m_bIsShowCards)//如果显示卡牌
			{
				selectGroup.setSelectElement((int)m_eCardUIStar);
			}
			else//显示符印
			{
				selectGroup.setSelectElement((int)m_eRuneUIStar);
			}
			selectGroup.ShowGroup(OnClickStarElement);
		});
	}
	/// <summary>
	/// The chosen value is cast to UIStar and compared as an int with the data's Star in
	/// isSelectStar. For example, a choice of 3 keeps only items whose Star is 3.
	/// </summary>
	private void OnClickStarElement(int id)//点击星级筛选
	{
		if (m_bIsShowCards) {
			m_eCardUIStar = (UIStar)id;
		}else{
			m_eRuneUIStar = (UIStar)id;
		}
		ReShowCardsRunes ();
	}
    /// <summary>
    /// Values are given explicitly, so "hell" appearing before "manghuan" in the list doesn't
    /// change the values 4 and 3 that are cast to the race enum.
    /// </summary>
    private void OnGUIClickRaceProperty()//点击属性种族
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
		   {
			SelectGroup selectGroup = layer.GetComponent<SelectGroup>();
			if (m_bIsShowCards)//如果显示卡牌
			{
				selectGroup.AddElement("all_races", 0);
				selectGroup.AddElement("kindom", 1);
					selectGroup.AddElement("senlin", 2);
					selectGroup.AddElement("hell", 4);
					selectGroup.AddElement("manghuan", 3);
					selectGroup.AddElement("mozu", 5);
				selectGroup.setSelectElement((int)m_eUICardRace);
				selectGroup.ShowGroup(OnClickCardRaceElement);
			}
			else//显示符印
			{
				selectGroup.AddElement("all_qua", 0);
				selectGroup.AddElement("g_qua", 1);
				selectGroup.AddElement("w_qua", 2);
				selectGroup.AddElement("wi_qua", 3);
				selectGroup.AddElement("f_qua", 4);
				selectGroup.setSelectElement((int)m_eUIRuneProperty);
				selectGroup.ShowGroup(OnClickRunePropertyElement);
			}
		});
	}
	private void OnClickCardRaceElement(int id)//点击种族筛选
	{
		if (m_bIsShowCards) {
			m_eUICardRace = (UICardRace)id;
			ReShowCardsRunes ();
		}
	}
	private void OnClickRunePropertyElement(int id)//点击属性筛选
	{
		if (!m_bIsShowCards) {
			m_eUIRuneProperty = (UIRuneProperty)id;
			ReShowCardsRunes ();
		}
	}
	/// <summary>
	/// Each filter or sort change goes back to the server rather than re-sorting the rows already
	/// received.
	/// </summary>
	private void ReShowCardsRunes()//重新显示卡牌或符印
	{
		ClearCardsRunes ();
		RequestUserCards ();
		}
	/// <summary>
	/// The ID passed is the card or rune definition ID, not a user ID. A definition that isn't
	/// found is filtered out unless that tab's star filter is All.
	/// </summary>
	private bool isSelectStar(string userID,bool isCard)//筛选星级
	{
		//是卡片
		if (isCard) {
			if(m_eCardUIStar == UIStar.All) return true;
			CardData temp = Singleton<CardDataBase>.Instance.GetCardForID(userID);
			if (temp == null)
				return false;
			if((int)m_eCardUIStar == temp.Star) return true;
			return false;
		}
		//是符印
		if (m_eRuneUIStar == UIStar.All) return true;
		RuneData tRune = Singleton<RuneDataBase>.Instance.GetRuneForID (userID);
		if (tRune == null)
			return false;
		if((int)m_eRuneUIStar == tRune.Star)return true;
		return false;
		
	}
	/// <summary>
	/// Even with All selected, a card whose definition isn't found is hidden. int.Parse throws if
	/// Race isn't numeric.
	/// </summary>
	private bool isSelectRace(string userID)//筛选种族
	{
		CardData tCard = Singleton<CardDataBase>.Instance.GetCardForID (userID);
		if (m_eUICardRace == UICardRace.All) {
			return tCard != null;
		}
		if (tCard !=null && int.Parse (tCard.Race) == (int)m_eUICardRace) 
		{
			return true;
		}
		return false;
	}
	/// <summary>
	/// Unlike isSelectRace, All returns true without looking the rune up.
	/// </summary>
	private bool isSelectProperty(string userID)//筛选属性
	{
		if (m_eUIRuneProperty == UIRuneProperty.All) 
		{
			return true;
		}
		RuneData tRune = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
		if (tRune != null && int.Parse (tRune.Property) == (int)m_eUIRuneProperty) 
		{
			return true;
		}
		
		return false;
	}
	/// <summary>
	/// Fires when the loop stops dragging; with an item under selection, it shows the detail panels
	/// and recomputes the copy count and death state.
	/// </summary>
	private void OnDragFinished()//拖动结束，显示详细信息，显示上阵key
	{
		if (m_parentCardLoop.SelectCardObj != null)			
		{
			OnGUISeeDetails(true);	
			showEquipNum ();
		}
	}
	
			/// <summary>
			/// Hiding also hides the equip-count group; showing leaves it to showEquipNum, which
			/// only turns it on for cards whose MaxInDeck is 1 or 2.
			/// </summary>
			public void OnGUISeeDetails(bool bShow)//点击状态
	{
		m_objCardSeeDetails.SetActive (bShow);
		deathOnStarExpedition.SetActive (bShow);
				if (!bShow) {
			m_lavelEquipNum.transform.parent.gameObject.SetActive (false);
				}
			}
   /// <summary>
   /// A rune element hides the death panel and returns. For a card capped at 1 or 2 copies, it
   /// shows the equipped count over the cap; one copy equipped with a cap of 2 reads "1/2". A dead
   /// card shows the death panel and the revive cost.
   /// </summary>
   private void showEquipNum()
		{
		UICardElement elem = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement> ();
		if (elem == null) {
			UIRuneElement runelem = m_parentCardLoop.SelectCardObj.GetComponent<UIRuneElement> ();
			if(runelem){
				deathOnStarExpedition.SetActive (false);
			}
			return;
		}
		UserCardInfo card = UserData.Instance.Cards.GetUserCardInfo (elem.cardId);
		if (card != null) {
			CardData data = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId); 
			if (data != null) {
				if (data.MaxInDeck == 1 || data.MaxInDeck == 2) {
					m_lavelEquipNum.transform.parent.gameObject.SetActive (true);
					int num = m_UICardPlaceMain.getSameCardNum (data.CardId);
					m_lavelEquipNum.text = num.ToString()+"/" + data.MaxInDeck.ToString ();
				}
			}
		}
		if (elem.isalive) {
			deathOnStarExpedition.SetActive (false);
				}
			else
			{
			deathOnStarExpedition.SetActive (true);
			reliveConst.gameObject.SetActive(true);
		}
				}
	/// <summary>
	/// Returns false without touching the panel if the last matching entry in cards is dead. IDs
	/// not in cards, such as those from a rune build, go straight to the panel. The count label is
	/// updated without changing its visibility, and both snapshots are refreshed so later rebuilds
	/// keep the change.
	/// </summary>
	public bool OnGUIClickCardEquip(string id, bool isEquip )//点击装备，显示上阵key
	{

		var found = cards.FindLast ((card a) => {if(a.id == id)return true;return false;});
		if (found != null && !found.isalive) {
			return false;
				}
		bool isTrue = false;
		if (isEquip) {
			isTrue = m_UICardPlaceMain.EquipCard (id);
		}
		else{
			isTrue = m_UICardPlaceMain.UnEquipCard(id);
		}
		UserCardInfo card = UserData.Instance.Cards.GetUserCardInfo (id);
		if (card != null) {
			CardData data = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId); 
			if (data != null) {
				if (data.MaxInDeck == 1 || data.MaxInDeck == 2) {
					int num = m_UICardPlaceMain.getSameCardNum (data.CardId);
					m_lavelEquipNum.text = num.ToString()+"/" + data.MaxInDeck.ToString ();
				}
			}
		}
		tempCards = m_UICardPlaceMain.GetEquipCards ();
		tempRunes = m_UIRunePlaceMain.GetEquipRunes ();
		return isTrue;
	}
	/// <summary>
	/// The loop is only told to drop the card when the card tab is shown, since only then does it
	/// hold card elements. RequireReceiver makes Unity log an error if no child handles the
	/// broadcast.
	/// </summary>
	private void OnGUIUnEquipCard(string id)//直接卸下卡片
	{
		if(OnGUIClickCardEquip(id,false) && m_bIsShowCards)
		{
			CardLoop.EquipStruct tempObj = new CardLoop.EquipStruct();
			tempObj.id = id;
			tempObj.equip = false;
			m_parentCardLoop.SendMessage("OnEquipElement",tempObj,SendMessageOptions.DontRequireReceiver);
			m_parentCardLoop.BroadcastMessage ("OnGUIDownCardEquip", id, SendMessageOptions.RequireReceiver);
		}
		tempCards = m_UICardPlaceMain.GetEquipCards ();
		tempRunes = m_UIRunePlaceMain.GetEquipRunes ();
	}
	private void OnGUIUnEquipRune(string id)//直接卸下符印
	{
		if(OnGUIClickRuneEquip(id,false) && !m_bIsShowCards)
		{
			CardLoop.EquipStruct tempObj = new CardLoop.EquipStruct();
			tempObj.id = id;
			tempObj.equip = false;
			m_parentCardLoop.SendMessage("OnEquipElement",tempObj,SendMessageOptions.DontRequireReceiver);
			m_parentCardLoop.BroadcastMessage ("OnGUIDownRuneEquip", id, SendMessageOptions.RequireReceiver);
		}
		tempCards = m_UICardPlaceMain.GetEquipCards ();
		tempRunes = m_UIRunePlaceMain.GetEquipRunes ();

		}
	/// <summary>
	/// Same snapshot refresh as the card path; runes have no death check or copy count.
	/// </summary>
	public bool OnGUIClickRuneEquip(string id, bool isEquip )//点击装备，显示上阵key
	{
		bool isTrue;
				if (isEquip) {
			isTrue = m_UIRunePlaceMain.EquipRune (id);
			tempCards = m_UICardPlaceMain.GetEquipCards ();
			tempRunes = m_UIRunePlaceMain.GetEquipRunes ();
			return isTrue;
				}
		isTrue = m_UIRunePlaceMain.UnEquipRune (id);
		tempCards = m_UICardPlaceMain.GetEquipCards ();
		tempRunes = m_UIRunePlaceMain.GetEquipRunes ();
		return isTrue;
			}
		public GameObject LastUI{
			get {return m_LastUI;}
			set {m_LastUI = value;}
		}
		public bool IsCreateNewGroud
		{
			set{m_bIsCreateNewGroud = value;}
		}
	/// <summary>
	/// Card and rune definitions are looked up only to check they exist before the tip is shown.
	/// The card tip's callback refreshes the element's lock display.
	/// </summary>
	private void OnGUIClickDefDetails()//点击符印显示tips
	{
		if (m_parentCardLoop.SelectCardObj)
		{
			if(m_bIsShowCards)
			{
				UICardElement element = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
				string userCardId = element.cardId;//找到userCardId对应的信息
				UserCardInfo card = UserData.Instance.Cards.GetUserCardInfo(element.cardId);
				if(card != null)
				{
					CardData tCardData = Singleton<CardDataBase>.Instance.GetCardForID(card.CardId);
					if(tCardData != null)
					{
						TiptopCardRuneDetails.ShowUserCard(userCardId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, (btn)=>{
							element.updateLock();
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
				UIRuneElement elem = m_parentCardLoop.SelectCardObj.GetComponent<UIRuneElement>();
				string userRuneId = elem.runeId;//找到usererID对应的信息
				UserRuneInfo rune = UserData.Instance.Runes.GetUserRuneInfo(elem.runeId);
				if(rune != null)
				{
					RuneData tRuneData = Singleton<RuneDataBase>.Instance.GetRuneForID(rune.RuneId);
					if(tRuneData != null)
					{
						TiptopCardRuneDetails.ShowUserRune(userRuneId,TiptopCardRuneDetails.ButtonType.None,TiptopCardRuneDetails.ButtonType.None, null);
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
	/// Only sends a request on the card tab with a card selected; the server decides whether the
	/// revive goes ahead.
	/// </summary>
	private void OnButtonRelive ()//按钮复活
	{
		if (m_parentCardLoop.SelectCardObj && m_bIsShowCards) {
			UICardElement elem = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
			string userCardId = elem.cardId;
			WWWForm form = new WWWForm ();
			form.AddField ("UserCardId", userCardId);
			GameServer.Instance.Request ("pve.php?do=ReliveCard", form, ReLive);
		}
	}
	private void ReLive(GameServer.Response ret)//复活返回
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if (ret.NetError || !ret.Success) {
			UISystem.Instance.Backward(gameObject);
			return ;
		}
		// Any status other than "1" leaves everything unchanged. On success, the element and its
		// cards entry are marked alive, the panels are refreshed, and the group is fetched again
		// to read the next revive cost.
		if (ret.Body ["status"].ToString () == "1") {
			UICardElement elem = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
			elem.isalive = true;
			cards.FindLast ((card a) => {if(a.id == elem.cardId)return true;return false;}).isalive = true;
			OnDragFinished ();
		transform.parent.BroadcastMessage ("RequestStarExpeditionData", SendMessageOptions.DontRequireReceiver);
		GameServer.Instance.Request ("pve.php?do=GetUserCardGroup", null, RefFUHUO);
				}
			}
	/// <summary>
	/// Cash is reduced by the cost just paid before reviviExpand replaces it. With a cost of 20 and
	/// Cash of 100, Cash becomes 80, then the new cost is loaded.
	/// </summary>
	private void RefFUHUO(GameServer.Response ret)//复活返回
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if (ret.NetError || !ret.Success) {
			UISystem.Instance.Backward(gameObject);
			return ;
		}
			UserData.Instance.Info.Cash -= in_reliveConst;
		if(ret.Body.Contains("reviviExpand") && ret.Body["reviviExpand"].ToString() !=null){
			reliveConst.GetComponent<UILabel>().text = ret.Body["reviviExpand"].ToString();
			in_reliveConst = int.Parse(ret.Body["reviviExpand"].ToString());
			
		}
		else
		{
			reliveConst.GetComponent<UILabel>().text = "0";
			
		}
	}
	/// <summary>
	/// Walks arrays fetched once at the start, so snapshot refreshes during each unequip don't
	/// change what is visited; empty slots are skipped.
	/// </summary>
	private void OnClickUnequipAll()//全部卸下
	{
		string[] temp = m_UICardPlaceMain.GetEquipCards ();
		for(int i = 0; i < temp.Length; ++i)
		{
			if(string.IsNullOrEmpty(temp[i]))continue;
			OnGUIUnEquipCard(temp[i]);
		}
		temp = m_UIRunePlaceMain.GetEquipRunes();
		for(int i = 0; i < temp.Length; ++i)
		{
			if(string.IsNullOrEmpty(temp[i]))continue;
			OnGUIUnEquipRune(temp[i]);
		}
	}
	/// <summary>
	/// Takes the snapshot before switching tabs, so unsaved picks on either panel survive the
	/// rebuild.
	/// </summary>
	private void OnRequestUserRunes()//点击符印按钮
	{
		m_bIsShowCards = false;
		tempCards = m_UICardPlaceMain.GetEquipCards ();
		tempRunes = m_UIRunePlaceMain.GetEquipRunes ();
		RequestUserCards ();
	}

	private void OnRequestUserCards()//点击卡片按钮
	{
		m_bIsShowCards = true;
		tempCards = m_UICardPlaceMain.GetEquipCards ();
		tempRunes = m_UIRunePlaceMain.GetEquipRunes ();
		RequestUserCards();
	}
	private void OnGUICancel()//点击取消
	{
		UISystem.Instance.Backward(gameObject);
		}

    /// <summary>
    /// Re-lays out only when the width changes. A 1920×1080 screen gives 1080/1920 = 0.5625, which
    /// maps to 1; a 1024×768 screen gives 0.75, which is above 0.59375 and maps to 0.9.
    /// </summary>
    private void Update()
    {
        base.Update();
        //判断页面手机分辨率是否更改，以便排版
        if (Screen.width == m_nWidthRecord)
            return;
        m_nWidthRecord = Screen.width;
        
        float nowaspect = (float)Screen.height / (float)Screen.width;
        nowaspect = (nowaspect > 0.59375f) ? 0.9f : 1f;
        m_UICardPlaceMain.ChangeLayout(nowaspect);
        m_UIRunePlaceMain.ChangeLayout(nowaspect);
    }
}
