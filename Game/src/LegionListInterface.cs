/*
 * Drives the legion-browsing page. It builds one LegionPanel per entry of the cached legion list,
 * or of a search result, inside a freshly instantiated scrolling list, and keeps track of one
 * selected panel. Paging changes LegionsOp's current page and asks UserData to request the list
 * again. It also opens the create-legion popup, sends join requests for the selected legion, and
 * toggles a search bar that moves the list down and shortens its clip area. The owning tab object
 * comes in through Init and is used for loading overlays and navigation, so Init must run before
 * any handler.
 */
using UnityEngine;

/**
 *  工会列表工会界面
 */
public class LegionListInterface : MonoBehaviour
{
	public GameObject m_objLegionPanelPrefab;							//工会列表单个Panel
	public GameObject m_objPageLabel;									//工会列表页数
	
	public GameObject m_objCreatelegionPrefab;							//创建工会界面
	public GameObject m_objLegionListPrefab;							//拖动页面
	
	public GameObject m_objListAnchor;									//匹配脱动列表
	
	/// <summary>
	/// Clear rebuilds this on every refresh. Its child 0 holds the UIPanel and UIDraggablePanel,
	/// and that child's child 0 holds the UIGrid that the panels are placed under.
	/// </summary>
	private GameObject m_objLegionList;			//脱动列表
	
	public GameObject m_objButtonApply;									//右下方"加入军团"按键
	public GameObject m_objButtonCreate;								//右下方"创建军团"按键
	
	public GameObject m_objInputLabel;									//查找对象的输入框	
	public GameObject m_objSearchUI;										//查找界面
	
	//管理列表的TAB
	private GameObject m_objControlTab;
	private UIGrid	   m_objUIGrid;
	//工会数量
	int m_n32LegionCnt;
	//最大页数
	int m_n32MaxPage;
	
	//界面中的工会列表，用来控制
	private GameObject [] m_objLegions;
	//当前选中的工会
	private GameObject m_objSelectLegion;

	/**
	 * 选择一个panel
	 * @date 2012-8-2
	 * @pramas
	 *
	 */
	public void SetLegion(GameObject obj)
	{
		// Picking the panel that is already selected does nothing. Otherwise the previous panel
		// gets Cancel, so at most one stays highlighted.
		if (m_objSelectLegion == obj)
		{
			return;
		}
		if (m_objSelectLegion != null)
		{
			LegionPanel scrptLegionPanel = 
				m_objSelectLegion.GetComponent<LegionPanel>();
			
			scrptLegionPanel.Cancel();
		}
		m_objSelectLegion = obj;
	}
	
	public void Init(GameObject objTab)
	{
		//保存管理工会的TABGameObject
		m_objControlTab = objTab;
		//创建工会列表
		CreateLegionPanel();
	}
	
	void CreateLegionPanel()
	{
		Clear();
		
		//工会数量
		m_n32LegionCnt = int.Parse(UserData.Instance.Legions.m_pobjData["Count"].ToString());
		//得到最大页数
		if (m_n32LegionCnt > 0)
		{
            // Ceiling division with ten legions per page: 25 legions give 2 + 1 = 3 pages, and 20
            // give exactly 2. Zero legions still count as one page, so the label reads 1/1.
            m_n32MaxPage = m_n32LegionCnt/10 + ((m_n32LegionCnt%10) != 0 ? 1 : 0);
		}
		else
		{
			m_n32MaxPage = 1;
		}
		// The array is sized by the entries returned for this page, not by the total count.
		m_objLegions = new GameObject[UserData.Instance.Legions.m_pobjData["LegionInfos"].Count];

		for(int i = 0; i <  m_objLegions.Length; ++i)
		{
			//生成prefab
			m_objLegions[i] = Instantiate(m_objLegionPanelPrefab) as GameObject;

			m_objLegions[i].name = "LegionPanel" + i;
			//规定prefab的父子继承关系，根据类型控制管理
			m_objLegions[i].transform.parent =
				m_objLegionList.transform.GetChild(0).transform.GetChild(0).transform;
			
			//在拆窗布局中，需规定大小和位置
			m_objLegions[i].transform.localScale = Vector3.one;
			//有物件遮挡（插入到同一个位置，后面的物件会盖住）
			m_objLegions[i].transform.localPosition = new Vector3(0, 0, -1);
			
			LegionPanel legionPanel = m_objLegions[i].GetComponent< LegionPanel >();
			//初始化prefab，通过传入的Json数据，进行控制
			legionPanel.Init(i, gameObject, UserData.Instance.Legions.m_pobjData["LegionInfos"][i]);
		}
		
		//重新布局
		m_objUIGrid = m_objLegionList.transform.GetChild(0).transform.GetChild(0).GetComponent< UIGrid >();
		// Reposition lays out the new children in the grid, replacing the shared local position
		// each one was given above.
		m_objUIGrid.Reposition();
		
		//工会页数
		UILabel label = m_objPageLabel.GetComponent<UILabel>();
		label.text = Singleton< LegionsOp >.Instance.m_n32CurListPage.ToString() + 
			"/" + m_n32MaxPage.ToString();
		
		//重置位置
		GameClient.Instance.NextTick(RefreshLegionList);
	}
	
	public void ResetPosition()
	{
		GameClient.Instance.NextTick(RefreshLegionList);
	}
	
	void RefreshLegionList()
	{
		UIDraggablePanel draggable = 
						m_objLegionList.transform.GetChild(0).GetComponent<UIDraggablePanel>();
		draggable.ResetPosition();
	}
	
	void Clear()
	{
		LegionTabControl tabControl = m_objControlTab.GetComponent< LegionTabControl >();
		
		// The selected panel belongs to the list that is about to be destroyed, so Cancel is
		// called on it first.
		if (m_objSelectLegion != null)
		{
			LegionPanel legionPanel = m_objSelectLegion.GetComponent<LegionPanel>();
			legionPanel.Cancel();	
		}
		
		//销毁list
		if (m_objLegionList != null)
		{
			// Destroying the list destroys every old panel with it. Panels are never reused
			// between pages or searches.
			Destroy(m_objLegionList);
		}
		
		//重新实例化list
		m_objLegionList = Instantiate(m_objLegionListPrefab) as GameObject;
		m_objLegionList.transform.parent =	m_objListAnchor.transform;
		m_objLegionList.transform.localScale = Vector3.one;
		
		//创建一个滑动列表
		if (m_objSearchUI.activeSelf)			
		{
			// With the search bar visible, the list moves down 30 units and its clip height is cut
			// to 395. OnClickShowSearchUI applies the same layout.
			m_objLegionList.transform.localPosition = new Vector3(0, -30, -1);
			
			UIPanel panel = m_objLegionList.transform.GetChild(0).GetComponent< UIPanel >();
			// Only the fourth component, the clip height, changes. The clip centre and width are
			// kept.
			panel.clipRange = new Vector4(panel.clipRange.x, panel.clipRange.y, panel.clipRange.z,
				395);
		}
		else
		{
			// Without the search bar, the list sits on the anchor with the full clip height of
			// 460, the layout that OnClickBack also restores.
			m_objLegionList.transform.localPosition = new Vector3(0, 0, -1);
			
			UIPanel panel = m_objLegionList.transform.GetChild(0).GetComponent< UIPanel >();
			panel.clipRange = new Vector4(panel.clipRange.x, panel.clipRange.y, panel.clipRange.z,
				460);
		}
	}
	
	
	void OnClickLeft()
	{
		LegionTabControl legionTabControl = m_objControlTab.GetComponent< LegionTabControl >();
		
		// Pages start at 1. On the first page only a tip is shown and nothing is requested.
		if (Singleton< LegionsOp >.Instance.m_n32CurListPage == 1)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
				delegate(UIMessageBox layer) {
					Alpha_MsgBox msgbox = layer.GetComponent< Alpha_MsgBox >();
					msgbox.Init("FirstPageTip", "dialog_sclose");
				});
		}
		else
		{
			// The shared page counter is changed before the list is requested. The loading overlay
			// is placed on the tab object.
			Singleton< LegionsOp >.Instance.m_n32CurListPage--;

			UISystem.Instance.StartLoading(m_objControlTab);
			UserData.Instance.RequestLegionList();
		}
	}
	void OnClickRight()
	{
		// With no legions there is nothing to page to, and no tip is shown.
		if (m_n32LegionCnt < 1)
		{
			return;
		}
		
		LegionTabControl legionTabControl = m_objControlTab.GetComponent< LegionTabControl >();
		
		// The check is for equality: with m_n32MaxPage 3 and current page 3 the last-page tip
		// appears, and on page 2 the counter moves to 3.
		if (m_n32MaxPage == Singleton< LegionsOp >.Instance.m_n32CurListPage)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
				delegate(UIMessageBox layer) {
					Alpha_MsgBox msgbox = layer.GetComponent< Alpha_MsgBox >();
					msgbox.Init("LastPageTip", "dialog_sclose");
				});
		}
		else
		{
			Singleton< LegionsOp >.Instance.m_n32CurListPage++;
			
			UISystem.Instance.StartLoading(m_objControlTab);
			UserData.Instance.RequestLegionList();
		}
	}
	
	void OnClickCreateLegion()
	{
        // The level check runs before the popup is built. The tip receives the level limit and the
        // gem cost as its format arguments.
        if (UserData.Instance.Info.Level < Singleton<LegionSetting>.Instance.create_level_limit())
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
				delegate(UIMessageBox layer) {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    string[] args = new string[2] { Singleton<LegionSetting>.Instance.create_level_limit().ToString(), Singleton<LegionSetting>.Instance.Gem_Limit().ToString() };
                    msgbox.Init("CreateLegionLvLimit", "dialog_sclose");
                    msgbox.setFormatInfo(args);
				});
            return;
        }
        
		
		GameObject prefab = Instantiate(m_objCreatelegionPrefab) as GameObject;
		
		//规定prefab的父子继承关系，根据类型控制管理
		prefab.transform.parent = gameObject.transform;

		//在拆窗布局中，需规定大小和位置。弹出的界面，感应范围规定在它之下的panel
		prefab.transform.localScale = Vector3.one;
		prefab.transform.localPosition = new Vector3(0, 0, -50);
			
		CreateLegion createLegion = prefab.GetComponent< CreateLegion >();
		
		//将按他传入父类，方便获得新创建的军团
		createLegion.Init(m_objControlTab);
	}
	
	void OnClickApply()
	{
		// With nothing selected the click does nothing, and no tip is shown.
		if(m_objSelectLegion)
		{
            if (UserData.Instance.Info.Level < Singleton<LegionSetting>.Instance.join_legion_level())
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
					delegate(UIMessageBox layer) {
                        Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                        string[] args = new string[1] { Singleton<LegionSetting>.Instance.join_legion_level().ToString() };
                        msgbox.Init("JoinLegionLvLimit", "dialog_sclose");
                        msgbox.setFormatInfo(args);
					});
                return;
            }

            LegionPanel legionPanel = m_objSelectLegion.GetComponent< LegionPanel >();
			
			string strPath = "legion.php?do=Apply";
			
			WWWForm form = new WWWForm();
			// The legion id comes from the selected LegionPanel. OnAckApply only reports success
			// and shows nothing on failure.
			form.AddField("LegionId", legionPanel.GetLegionId());
			
			GameServer.Instance.Request(strPath, form, OnAckApply);
			
            UISystem.Instance.StartLoading(m_objControlTab);
		}
	}
	void OnAckApply(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(m_objControlTab);
		if(res.NetError || res.Success == false)
		{
			return;
		}
		
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
			delegate(UIMessageBox layer) {
				Alpha_MsgBox msgbox = layer.GetComponent< Alpha_MsgBox >();
				msgbox.Init("applySuccess", "dialog_sclose");
			});
	}
	
	void OnClickBack()
	{
		// Back first closes the search bar and reloads page 1 of the full list. Only a Back with
		// the bar already hidden leaves the legion screen.
		if (m_objSearchUI.activeSelf)
		{	
			m_objSearchUI.SetActive(false);
			m_objLegionList.transform.localPosition = new Vector3(0, 0, -1);
			
			UIPanel panel = m_objLegionList.transform.GetChild(0).GetComponent< UIPanel >();
			panel.clipRange = new Vector4(panel.clipRange.x, panel.clipRange.y, panel.clipRange.z,
				460);
			
			UIDraggablePanel draggable = 
							m_objLegionList.transform.GetChild(0).GetComponent<UIDraggablePanel>();
			draggable.ResetPosition();
			
			Singleton< LegionsOp >.Instance.m_n32CurListPage = 1;
			UISystem.Instance.StartLoading(m_objControlTab);
			UserData.Instance.RequestLegionList();
		}
		else
		{
			UISystem.Instance.Backward(m_objControlTab);
		}
	}
	void OnClickShowSearchUI()
	{
		// The same button opens the search bar and, once the bar is open, submits the search.
		if (m_objSearchUI.activeSelf)
		{
			OnClickSearch();
		}
		else
		{
			m_objSearchUI.SetActive(true);
			//显示查找界面，需要修改显示的范围(减小下方脱动范围)
			m_objLegionList.transform.localPosition = new Vector3(0, -30, -1);
			
			UIPanel panel = m_objLegionList.transform.GetChild(0).GetComponent< UIPanel >();
			panel.clipRange = new Vector4(panel.clipRange.x, panel.clipRange.y, panel.clipRange.z,
				395);
			
			UIDraggablePanel draggable = 
							m_objLegionList.transform.GetChild(0).GetComponent<UIDraggablePanel>();
			draggable.ResetPosition();
		}
	}
	void OnClickSearch()
	{
		UILabel label = m_objInputLabel.GetComponent<UILabel>();
		
		// Only an exactly empty label is rejected. Whitespace is sent as a keyword.
		if (label.text == string.Empty)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
				delegate(UIMessageBox layer) {
					Alpha_MsgBox msgbox = layer.GetComponent< Alpha_MsgBox >();
					msgbox.Init("SearchLegionTip", "dialog_sclose");
				});
			return;
		}
		
		
		string strPath = "legion.php?do=Search";
		
		WWWForm form = new WWWForm();
		form.AddField("KeyWord", label.text);
		
		GameServer.Instance.Request(strPath, form, OnAckSearch);
		
		UISystem.Instance.StartLoading(m_objControlTab);
	}
	
	void OnAckSearch(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(m_objControlTab);
		if(res.NetError || res.Success == false)
		{
			return;
		}
		// An empty result leaves the current list on screen, because Clear runs only when there is
		// something to show.
		if (res.Data["LegionInfos"].Count == 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
				delegate(UIMessageBox layer) {
					Alpha_MsgBox msgbox = layer.GetComponent< Alpha_MsgBox >();
					msgbox.Init("NoLegionFound", "dialog_sclose");
				});
			return;
		}
		
		Clear();
		
		// Search results replace the panels but leave the page label, the legion count and the
		// current page unchanged.
		m_objLegions = new GameObject[res.Data["LegionInfos"].Count];
		
		for(int i = 0; i <  m_objLegions.Length; ++i)
		{
			//生成prefab
			m_objLegions[i] = Instantiate(m_objLegionPanelPrefab) as GameObject;

			m_objLegions[i].name = "LegionPanel" + i;
			//规定prefab的父子继承关系，根据类型控制管理
			m_objLegions[i].transform.parent =
				m_objLegionList.transform.GetChild(0).transform.GetChild(0).transform;
			
			//在拆窗布局中，需规定大小和位置
			m_objLegions[i].transform.localScale = Vector3.one;
			//有物件遮挡（插入到同一个位置，后面的物件会盖住）
			m_objLegions[i].transform.localPosition = new Vector3(0, 0, -1);
			
			LegionPanel legionPanel = m_objLegions[i].GetComponent< LegionPanel >();
			//初始化prefab，通过传入的Json数据，进行控制
			legionPanel.Init(i, gameObject, res.Data["LegionInfos"][i]);
		}
		
		//重新布局
		m_objUIGrid = m_objLegionList.transform.GetChild(0).transform.GetChild(0).GetComponent< UIGrid >();
		m_objUIGrid.Reposition();
		
		//重置位置
		GameClient.Instance.NextTick(RefreshLegionList);
	}
	/**
	 * 当已经拥有工会的时候，隐藏加入和创建工会按键
	 * @date 2012-8-7
	 * @pramas
	 */
	public void HideButton()
	{
		m_objButtonApply.SetActive(false);
		m_objButtonCreate.SetActive(false);
	}
	/**
	 * 显示加入和创建工会按键
	 * @date 2012-8-7
	 * @pramas
	 *
	 */
	public void ActiveButton()
	{
		m_objButtonApply.SetActive(true);
		m_objButtonCreate.SetActive(true);
	}
	
	
	/**
	 * 解散工会，删除工会节点
	 * @date 2012-8-8
	 * @pramas
	 */
	public void DeleteLegion(string strlegionId)
	{
		// Before any list has been built there are no panels to look through.
		if (m_objLegions == null)
		{
			return;
		}
		// Only the first panel with a matching id is destroyed. If no panel matches, nothing
		// happens.
		int n32index = -1;
		for (int i = 0; i < m_objLegions.Length; i++)
		{
			LegionPanel scrPanel = m_objLegions[i].GetComponent< LegionPanel >();
			
			if (scrPanel.GetLegionId() == strlegionId)
			{
				n32index = i;
				break;
			}
		}
		if (n32index != -1)
		{
			Destroy(m_objLegions[n32index]);
		}
	}
}
