/*
 * Runs the card-and-rune deck screen. It tracks which deck is shown, asks the server to make a
 * deck the default, and fills the card and rune slot panels from the user's stored deck data.
 * Loading and refreshing request the deck list, and OnGetUserCardGroup sets the deck type and
 * refills the slots. A pick from the deck selection box either switches to an existing deck or
 * empties the slots and opens the editor to create a deck. Screen-width changes rescale all three
 * child panels.
 */
using UnityEngine;


public class UICardGroup : UILayer {

	/// <summary>
	/// Set by setEquipCardsRunes: true when it gets no deck id, so the editor opened next by
	/// showCardsRunesSet treats the deck as new.
	/// </summary>
	private bool m_bIsCreateNewGroud = false;
	public UIRuneMain m_UIRuneMain;
	public UICardMain m_UICardMain;
	public UICardUserInfo m_UICardUserInfo;


	/// <summary>
	/// Deck type passed to the editor: 1 for the defense deck (id -1 or the stored defense id), 0
	/// for any other deck.
	/// </summary>
	private int m_GroupType = 0;

	//记录界面当前卡组
	private string m_strNowGroupId;

	protected override void OnLoad (UISystem.Navigation op) {
		op.startLoading = true;
		op.resetSprite = true;

		m_strNowGroupId = UserData.Instance.Info.DefaultGroup;
		OnGUIGetCardGroup();
		m_UICardUserInfo.updateUserInfo();
	}
	
	/// <summary>
	/// If the default deck was changed elsewhere since this screen last showed, the server is asked
	/// to make it default. On failure the local default is rolled back to the deck still on screen.
	/// Either way the deck list is reloaded.
	/// </summary>
	protected override void OnRefresh (UISystem.Navigation op) {
		op.startLoading = true;
		if(!string.IsNullOrEmpty(UserData.Instance.Info.DefaultGroup) 
		   && !UserData.Instance.Info.DefaultGroup.Equals(m_strNowGroupId)) {
			WWWForm args = new WWWForm();
			args.AddField("GroupId", UserData.Instance.Info.DefaultGroup);
			
			GameServer.Instance.Request( "card.php?do=SetDefalutGroup", args, (GameServer.Response ret) => {
				if(ret.Success) {
					m_strNowGroupId = UserData.Instance.Info.DefaultGroup;
					OnGUIGetCardGroup();
				}else{
					UserData.Instance.Info.DefaultGroup = m_strNowGroupId;
					OnGUIGetCardGroup();
				}
				
			});
		}else{
			OnGUIGetCardGroup();
		}
	}

	//退出卡牌组界面
	void OnGUIExitGardGroup() {
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.ClickButtonBack);
		UISystem.Instance.Backward(gameObject);
	}

	//显示卡牌组设置界面
	void OnGUIShowGroupSet() {
		
		showCardsRunesSet(true);
	}
	
	//显示符文设置界面
	void OnGUIShowRunesSet() {
		
		showCardsRunesSet(false);
	}

	void OnGUIShowCardGroupChg() {
				
		// The picker lists a defense deck entry from level 11 (id -1 when none exists yet), one
		// entry per existing deck, and a create entry with id 0 while the deck count is below the
		// level's limit.
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (UIMessageBox layer) =>{
			var ui = layer.GetComponent<SelectGroup>();
			ui.ShowChangeName(true);
			if(UserData.Instance.Info.Level >= 11)
			{
				int grup_id = string.IsNullOrEmpty(UserData.Instance.CardGroup.defenseGroupId) ? -1 : int.Parse(UserData.Instance.CardGroup.defenseGroupId);
				ui.AddElement(UserCardGroups.defenseGroupNameId,grup_id,true,new Color(1.00f,0.67f,0.18f,1));
			}
			string[] groupids = UserData.Instance.CardGroup.GetUserCardGroupIDs();
			for(int i=0; i<groupids.Length; i++)
			{
				UserCardGroup groud = UserData.Instance.CardGroup.GetUserCardGroup(groupids[i]);
				ui.AddElement(groud.Name,int.Parse(groupids[i]), false);
			}		
			int grupNum = UserInfo.CardGroupNumThatLevel(UserData.Instance.Info.Level);
			if(groupids.Length < grupNum) //创建新组
			{
				ui.AddElement("createNewCardGroup",0,true,new Color(1.00f,0.67f,0.18f,1));
			}
			//设置一开始选中的
			ui.setSelectElement(int.Parse(UserData.Instance.Info.DefaultGroup));
			ui.ShowGroup(this.OnClickCardGroupChg);
		});
	}

	//选择好了
	void OnClickCardGroupChg(int id) {
		
		if(id == -1 ||
		   (!string.IsNullOrEmpty(UserData.Instance.CardGroup.defenseGroupId) && id == int.Parse(UserData.Instance.CardGroup.defenseGroupId)))//防守卡组
		{
			m_GroupType = 1;
		}
		else
		{
			m_GroupType = 0;
		}
		
		// An existing deck is made default on the server. The local id, default and slots change
		// only after success, so a failed request leaves the screen unchanged.
		if(UserData.Instance.CardGroup.GetUserCardGroup(id.ToString()) != null){
			UISystem.Instance.StartLoading(gameObject);
			WWWForm args = new WWWForm();
			args.AddField("GroupId", id);
			GameServer.Instance.Request( "card.php?do=SetDefalutGroup", args, (GameServer.Response ret) => {
				UISystem.Instance.OnLoadOK(gameObject);
				if(ret.Success) {
					m_strNowGroupId = id.ToString();
					UserData.Instance.Info.DefaultGroup = id.ToString();
					setEquipCardsRunes(id.ToString());
					m_UICardUserInfo.updateAck();
				} 				
			});			
		}else{
			// There is no stored deck for this id (a new deck or a not-yet-created defense deck).
			// Emptying the slots sets the create flag, which must happen before the editor reads
			// it.
			setEquipCardsRunes(null);
			if(m_GroupType == 1)
			{
				// The defense deck shows its intro box first, and the editor opens from the box's
				// callback whatever value it returns.
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>{
					var ui = layer.GetComponent<Alpha_MsgBox>();
					ui.Init(string.Empty,"dialog_sclose");
					ui.setInfoText(LanguageSystem.Instance.IDTable.GetUIString("对战卡组介绍") );
					ui.SetCallback((int ret) => {						
						showCardsRunesSet(true);											
					});
				});
			}
			else
			{
				showCardsRunesSet(true);
			}
		}
	}

	//从服务器获取用户正在使用的卡牌组
	void OnGUIGetCardGroup() {
		UserData.Instance.RequestUserCardGroup();
	}

	/// <summary>
	/// On failure the screen closes and the default id reverts to the deck it showed. On success
	/// the deck type comes from the deck in m_strNowGroupId and the slots are filled from the
	/// default deck.
	/// </summary>
	void OnGetUserCardGroup(GameServer.Response ret) {
		if(!ret.Success) {
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			UserData.Instance.Info.DefaultGroup = m_strNowGroupId;
			return;	
		}
		
		m_GroupType = UserData.Instance.CardGroup.GetUserCardGroup(m_strNowGroupId).Type;
		setEquipCardsRunes(UserData.Instance.Info.DefaultGroup);
		m_UICardUserInfo.updateAck();
		UISystem.Instance.OnLoadOK(gameObject);
		//引导
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterCardRuneGroup);
	}
	
	/// <summary>
	/// Opens the card editor (true) or rune editor (false) for NowGroupId with the current create
	/// flag and deck type, so both must be set before this call.
	/// </summary>
	void showCardsRunesSet(bool bShowCards) {
		UISystem.Instance.CreateWindow("GUI/CardGroup/CardsRunesSet", (layer) =>{
			var ui = layer.GetComponent<UICardsRunesSet>();
			ui.IsCreateNewGroud = m_bIsCreateNewGroud;
			ui.Init(bShowCards, NowGroupId, m_GroupType);
		});
	}

	public void OnGUIUpdateCardGroup() {
		
	}

	public string NowGroupId {
		set {
			m_strNowGroupId = value;
		}
		get {
			return m_strNowGroupId;
		}
	}
	
	/// <summary>
	/// Resets both panels to empty slots limited by player level, then fills them; an empty id only
	/// sets the create flag. Cards come from groupID and runes from the deck named by DefaultGroup,
	/// which every caller here has already made equal to groupID.
	/// </summary>
	void setEquipCardsRunes(string groupID) {
		
		DebugLog.Log("      --: " + groupID);
		
		m_UICardMain.cleanEquipCards();
		m_UIRuneMain.cleanEquipRunes();
		
		int slotNum = UserInfo.CardSlotThatLevel(UserData.Instance.Info.Level);	
		int nextSlotLevel = UserInfo.CardNextSlotLevel(UserData.Instance.Info.Level);
		
		m_UICardMain.setMaxEquipNum(slotNum, nextSlotLevel);
		
		slotNum = UserInfo.RuneSlotThatLevel(UserData.Instance.Info.Level);
		nextSlotLevel = UserInfo.RuneNextSlotLevel(UserData.Instance.Info.Level);
		
		m_UIRuneMain.setMaxEquipNum(slotNum, nextSlotLevel);
		
		if(string.IsNullOrEmpty(groupID)) {
			m_bIsCreateNewGroud = true;
			return;
		}
		
		m_bIsCreateNewGroud = false;
		
		string[] cardIds = UserData.Instance.CardGroup.GetUserCardGroup(groupID).GetUserCardIDs();
		for(int i = 0; i < cardIds.Length; ++ i) {
			m_UICardMain.EquipCard(cardIds[i]);
		}
		
		//装备符文
		string[] runeIds = UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).GetUserRuneIDs();
		for(int i = 0; i < runeIds.Length; ++ i) {
			m_UIRuneMain.EquipRune(runeIds[i]);
		}
	}

	private int m_nWidthRecord;
	//重力感应，设备旋转屏幕会动态改变分辨率
	void Update() {
		base.Update();
		// Layout is redone only when the width changes. The record starts at 0, so the first frame
		// with a real width always applies it.
		if(Screen.width == m_nWidthRecord) {
			return;
		}
		m_nWidthRecord = Screen.width;
		float ratio = (float)Screen.height / (float)Screen.width;
		// A height/width ratio above 0.59375 gives 0.9: 1024x768 is 0.75, so 0.9, while 1920x1080
		// is 0.5625, so 1.0.
		ratio = ratio > 0.59375f ? 0.9f : 1.0f;
		m_UICardUserInfo.ChangeLayout(ratio);
		m_UICardMain.ChangeLayout(ratio);
		m_UIRuneMain.ChangeLayout(ratio);
	}
}
