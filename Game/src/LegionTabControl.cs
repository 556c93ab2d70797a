/*
 * Top-level controller of the legion screen. It owns five tab buttons and five matching interface
 * objects, and shows and highlights at most one of each. On load it hides every interface and asks
 * UserData for the player's legion. On success, OnGetUserLegion requests the legion list, and
 * OnGetLegionList initialises the list, my-legion and tech interfaces and chooses a starting tab.
 * The four tabs other than the list fall back to it when the player has no legion (LegionId "0").
 * A dirty flag set from outside makes the next tab switch request the legion data again.
 */
using UnityEngine;
using LitJson;
/**
 *  军团tab的总控制
 * @date 2012-1-31
 */
public class LegionTabControl : UILayer
{
	public GameObject m_objLegionListButton;
	public GameObject m_objLegionMemberButton;
	public GameObject m_objMyLegionButton;
	public GameObject m_objTechButton;
	public GameObject m_objApplyButton;
	
	//是否需要重新请求军团信息
	private bool m_bDirty = false;
	
	//工会列表
	public GameObject m_objLegionListInterface;
	//工会成员管理
	public GameObject m_objLegionMemberInterface;
	//我的工会
	public GameObject m_objLegionMyLegionInterface;
	//工会技术
	public GameObject m_objLegionTechInterface;
	//加入信息
	public GameObject m_objLegionApplyInterface;
	
	//记录当前选中的按键
	private GameObject m_objActiveButton;
	
	private string m_strOperator = "new";
	
	public void SetDirty()
	{
		// Each tab handler that sees the flag requests the legion again, shows the loading overlay
		// and clears the flag.
		m_bDirty = true;
	}
	
	public bool GetDirty()
	{
		return m_bDirty;
	}
	protected override void OnLoad (UISystem.Navigation op)
	{
		// The navigation options ask for the loading overlay on entry. The response handlers
		// dismiss it through OnLoadOK.
		op.startLoading = true;
		op.resetSprite = false;
		
		InitAllInterface();
		// This highlights the list button without setting m_objActiveButton, so OnGetLegionList
		// still picks the starting tab.
		updateBtnStatus(m_objLegionListButton, true);
		
		//请求玩家的军团信息
		UserData.Instance.RequestLegion();
	}
	
	void InitAllInterface()
	{
		m_objLegionListInterface.SetActive(false);
		m_objLegionMemberInterface.SetActive(false);
		m_objLegionMyLegionInterface.SetActive(false);
		m_objLegionTechInterface.SetActive(false);
		m_objLegionApplyInterface.SetActive(false);
	}
	
	/**
	 * 打开对应的Interface，并关闭其他Interface
	 * @date 2012-2-29
	 * @pramas
	 */
	void openInterface(GameObject m_interface)
	{
		GameObject [] objInterface = new GameObject []{
			m_objLegionListInterface,
			m_objLegionMemberInterface,
			m_objLegionMyLegionInterface,
			m_objLegionTechInterface,
			m_objLegionApplyInterface};
		
		foreach (GameObject objObject in objInterface)
		{
			// Comparing references turns the requested interface on and the other four off in one
			// pass.
			objObject.SetActive(m_interface == objObject);
		}
	}
	//=========================================================================
	/**
	 * 选中button的操作
	 * @date 2011-9-20
	 * @pramas
	 */
	void updateBtnStatus(GameObject btn, bool bl)
	{
		GameObject []objBtns = new GameObject[]{m_objLegionListButton,
			m_objLegionMemberButton,
			m_objMyLegionButton,
			m_objTechButton,
			m_objApplyButton};
		foreach (GameObject objBtn in objBtns)
		{
			// Each button is set by whether it is btn, so the previous highlight is always
			// cleared.
			selectedBtn(objBtn, objBtn == btn);
		}
	}
	//=========================================================================
	void selectedBtn(GameObject btn, bool bl)
	{
		// Each tab button must have children named bg, bg_selected and text.
		Transform bg 			= btn.transform.Find("bg");
		Transform bg_selected 	= btn.transform.Find("bg_selected");
		Transform text 			= btn.transform.Find("text");
		
		bg.gameObject.SetActive(!bl);
		bg_selected.gameObject.SetActive(bl);
		Vector3 p = bg.localPosition;
		// Selected buttons move their backgrounds and text down by 3 units, and deselected ones
		// return to 0.
		p.y = bl ? -3 : 0;
		bg.localPosition = p;

		p = bg_selected.localPosition;
		p.y = bl ? -3 : 0;
		bg_selected.localPosition = p;
		
		p = text.localPosition;
		p.y = bl ? -3 : 0;
		text.localPosition = p;
	}
	
	void OnGetUserLegion(GameServer.Response res)
	{
		// On failure the screen closes itself. On success the overlay stays up while the list is
		// requested.
		if(res.NetError || res.Success == false)
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}
        else
        {
            UserData.Instance.RequestLegionList();
        }
	}
	
	void OnGetLegionList(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if(res.NetError || res.Success == false)
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}
		
		{
			LegionListInterface scr = 
				m_objLegionListInterface.GetComponent<LegionListInterface>();
			scr.Init(gameObject);
		}
		// A non-empty MyLegion object means the player is in a legion, so the my-legion and tech
		// interfaces are given their data.
		if ( res.Data["MyLegion"].Count != 0 )
		{
			MyLegionInterface scr = 
				m_objLegionMyLegionInterface.GetComponent<MyLegionInterface>();
			scr.Init(gameObject);
			LegionTechnologyInterface scr1 = 
				m_objLegionTechInterface.GetComponent<LegionTechnologyInterface>();
			scr1.InitLegionInfoShow(gameObject);
		}

        // A starting tab is chosen only when no button is active: on first load or after
        // actButton(null). A reload while a tab is active keeps that tab.
        if (m_objActiveButton == null)
        {
            if (res.Data["MyLegion"].Count != 0)
                OnMyLegion();
            else
                OnList();
        }
	}
	//===========================================================================
	void Chat_RejectLegion()
	{
		// Both cached objects are replaced with empty JSON objects, the state OnGetLegionList
		// reads as having no legion.
		UserData.Instance.Legions.m_pobjData["MyLegion"] = JsonMapper.ToObject("{}");
		UserData.Instance.Legions.m_pobjData["MyInfo"] = JsonMapper.ToObject("{}");

		// Clearing the active button first stops OnList from returning early, so the list tab is
		// rebuilt even if it was already showing.
		actButton(null);
		OnList();
	}
	//===========================================================================
	void Chat_EnterLegion()
	{
		UISystem.Instance.StartLoading(gameObject);
		UserData.Instance.RequestLegionList();
		// Clearing the active button lets the next OnGetLegionList pick the tab again.
		actButton(null);
	}
	void actButton(GameObject button)
	{
		m_objActiveButton = button;
		
		if (button == null)
		{
			return;
		}
		
		updateBtnStatus(button, true);		
	}
	void OnList()
	{
		if(m_objActiveButton == m_objLegionListButton)
		{
			return;
		}
		if (m_bDirty)
		{
			UserData.Instance.RequestLegion();
			UISystem.Instance.StartLoading(gameObject);
			m_bDirty = false;
		}

		//tab切换
		openInterface(m_objLegionListInterface);

		LegionListInterface list = 
			m_objLegionListInterface.GetComponent< LegionListInterface >();
        
		// With no legion, or LegionId "0", the four member-only tabs are hidden and the join and
		// create buttons are shown. Otherwise it is the reverse.
		if (UserData.Instance.Legion == null || UserData.Instance.Legion.m_pobjData["LegionId"].ToString() == "0")
		{
			m_objLegionMemberButton.SetActive(false);
			m_objMyLegionButton.SetActive(false);
			m_objTechButton.SetActive(false);
			m_objApplyButton.SetActive(false);
			list.ActiveButton();
		}		
		else
		{
			m_objLegionMemberButton.SetActive(true);
			m_objMyLegionButton.SetActive(true);
			m_objTechButton.SetActive(true);
			m_objApplyButton.SetActive(true);
			list.HideButton();
		}
		
		actButton(m_objLegionListButton);
		list.ResetPosition();
	}
	void OnMyLegion()
	{
		// The four member-only tabs share this guard and send the player to the list tab when
		// there is no legion.
		if(UserData.Instance.Legion == null)
        {
            OnList();
			return;
        }
        
       	if(UserData.Instance.Legion.m_pobjData["LegionId"].ToString() == "0")
        {
            OnList();
			return;
        }
		
		if(m_objActiveButton == m_objMyLegionButton)
		{
			return;
		}
		// When the flag is set a fresh legion request goes out, but the tab still switches at once
		// with the cached data.
		if (m_bDirty)
		{			
			UserData.Instance.RequestLegion();
			UISystem.Instance.StartLoading(gameObject);
			m_bDirty = false;
		}

		actButton(m_objMyLegionButton);
		//tab切换
		openInterface(m_objLegionMyLegionInterface);

	}
	void OnMember()
	{
		if(UserData.Instance.Legion == null)
        {
			OnList();
			return;
        }
        
       	if(UserData.Instance.Legion.m_pobjData["LegionId"].ToString() == "0")
        {
            OnList();
			return;
        }
		
		if(m_objActiveButton == m_objLegionMemberButton)
		{
			return;
		}
		if (m_bDirty)
		{ 
			UserData.Instance.RequestLegion();
			UISystem.Instance.StartLoading(gameObject);
			m_bDirty = false;
		}

		LegionMemberInterface legionmember =
				m_objLegionMemberInterface.GetComponent<LegionMemberInterface>();
		// The member interface is set up again on every switch to it. The my-legion interface is
		// set up only in OnGetLegionList.
		legionmember.Init(gameObject);
		
		actButton(m_objLegionMemberButton);
		openInterface(m_objLegionMemberInterface);
	}
	void OnTech()
	{
		if(UserData.Instance.Legion == null)
        {
            OnList();
			return;
        }
        
       	if(UserData.Instance.Legion.m_pobjData["LegionId"].ToString() == "0")
        {
            OnList();
			return;
        }
		
		if(m_objActiveButton == m_objTechButton)
		{
			return;
		}

		if (m_bDirty)
		{
			UserData.Instance.RequestLegion();
			UISystem.Instance.StartLoading(gameObject);
			m_bDirty = false;
		}
		LegionTechnologyInterface legiontech =
				m_objLegionTechInterface.GetComponent<LegionTechnologyInterface>();
		// InitLegionTech runs on every switch. InitLegionInfoShow was already called from
		// OnGetLegionList.
		legiontech.InitLegionTech();
		
		
		actButton(m_objTechButton);
		openInterface(m_objLegionTechInterface);
	}
	void OnApply()
	{
		if(UserData.Instance.Legion == null)
        {
			OnList();
			return;
        }
        
       	if(UserData.Instance.Legion.m_pobjData["LegionId"].ToString() == "0")
        {
            OnList();
			return;
        }
		
		if(m_objActiveButton == m_objApplyButton)
		{
			return;
		}
		if (m_bDirty)
		{
			UserData.Instance.RequestLegion();
			UISystem.Instance.StartLoading(gameObject);
			m_bDirty = false;
		}
		
		LegionApplyInterface legionapply =
				m_objLegionApplyInterface.GetComponent<LegionApplyInterface>();
		legionapply.Init(gameObject);
		
		actButton(m_objApplyButton);
		openInterface(m_objLegionApplyInterface);
	}
	
	/**
	 * 脱离工会
	 * @date 2012-8-7
	 * @pramas
	 */
	public void ExitLegion()
	{
		if(UserData.Instance.Legion != null)
		{
			// The cached legion is reset to LegionId 0, whose string form "0" is the value the tab
			// guards test.
			UserData.Instance.Legion.m_pobjData["LegionId"] = 0;
			UserData.Instance.Legion.m_pobjData["LegionName"] = string.Empty;
			UserData.Instance.Legion.m_pobjData["StrengExpAdd"] = 0;
			UserData.Instance.Legion.m_pobjData["Duty"] = 0;
		}
		else
		{
			DebugLog.Log("UserData.Instance.Legion == null");
			
			// Without cached legion data the screen closes, and the steps below still run.
			UISystem.Instance.Backward(gameObject);
		}
		UserData.Instance.Legions.m_pobjData["MyLegion"] = JsonMapper.ToObject("{}");
		UserData.Instance.Legions.m_pobjData["MyInfo"] = JsonMapper.ToObject("{}");
		
		// OnList now finds LegionId "0", hides the member-only tabs and shows the join and create
		// buttons.
		OnList();

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
			delegate(UIMessageBox layer) {
				Alpha_MsgBox msgbox = layer.GetComponent< Alpha_MsgBox >();
				msgbox.Init("ExitLegionDone", "dialog_sclose");
			});
	}
	//===========================================================================
	/**
	 * 	在(CreateLegion)子界面，创建工会操作完成后，通知父节点
	 * @date 2012-8-23
	 * @pramas
	 */
	public void CreateLegionSucess()
	{
		UISystem.Instance.StartLoading(gameObject);
		// The legion is requested again so that the new legion shows up. Clearing the active
		// button lets the next OnGetLegionList choose a tab.
		UserData.Instance.RequestLegion();
		
		//清楚掉所有按键的状态
		actButton(null);
	}
	
	public void DeleteLegion(string strLegionId)
	{
		LegionListInterface list = 
			m_objLegionListInterface.GetComponent< LegionListInterface >();
		list.DeleteLegion(strLegionId);
	}
	
	public void ChangeTab()
	{
		// LegionId "0" leads to the list tab, and any other id to the my-legion tab.
		if (UserData.Instance.Legion.m_pobjData["LegionId"].ToString() == "0")
		{
			OnList();
		}
		else
		{
			OnMyLegion();
		}
	}
}
