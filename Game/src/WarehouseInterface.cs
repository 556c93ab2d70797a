/*
 * Warehouse window. It loads every prop definition, then the player's own props, and builds one
 * tab for each prop type above 4. Picking a tab fades the item panel out, reuses or adds pooled
 * item rows for that type, pairs each definition with the player's entry, and fades the panel back
 * in. Both dictionaries are static, so their contents outlive this window.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
public class WarehouseInterface : UILayer
{
	public GameObject m_prefabTab;
	
	public UIGrid m_gridTabs;
	
	public GameObject m_prefabItem;

	public UIGrid m_gridItem;

	public UIDraggablePanel m_drgpanelItems;

	/// <summary>
	/// Prop definitions keyed by PropId, rebuilt from GetAllProp.
	/// </summary>
	public static Dictionary<string,LitJson.JsonData>m_dictProp = new Dictionary<string, LitJson.JsonData>();

	/// <summary>
	/// The player's props keyed by PropId; a definition with no entry here is shown as owning zero.
	/// </summary>
	public static Dictionary<string,LitJson.JsonData>m_user_dictProp = new Dictionary<string, LitJson.JsonData>();

	private WarehouseTab m_curTab;

	/// <summary>
	/// Distinct type strings in order of first appearance; it fills the tab row.
	/// </summary>
	public List<string>ListPropType;
	protected override void OnLoad (UISystem.Navigation op)
	{
		op.startLoading = true;
		GameServer.Instance.Request("prop.php?do=GetAllProp", null ,OnNetGetWarehouseData);
	}
	
	
	void OnNetGetWarehouseData(GameServer.Response res)
	{
		if( false == res.Success )
		{
			UISystem.Instance.OnWindowLoadFailedAndBackward(this);
			return;
		}
		m_dictProp.Clear();
		LitJson.JsonData date = res.Body["data"]["Props"];
		
		ListPropType = new List<string>();
		m_dictProp = new Dictionary<string, LitJson.JsonData>();
		for (int i = 0; i < date.Count; i++) {
			LitJson.JsonData  _date = date[i];
			m_dictProp.Add(_date["PropId"].ToString(),_date);
			// Only numeric types above 4 get a tab. For example, types 2, 5, 7, 5 give ["5", "7"].
			// A non-numeric Type makes int.Parse throw, and a repeated PropId makes Dictionary.Add
			// throw.
			if(!ListPropType.Contains(_date["Type"].ToString())&& int.Parse(_date["Type"].ToString())>4)
			{
				ListPropType.Add(_date["Type"].ToString());
			}
		}
		// The first load is closed before the user props request, and a new loading overlay then
		// covers it; OnNetGetUserProps closes that overlay first.
		UISystem.Instance.OnLoadOK( gameObject );
		GameServer.Instance.Request("prop.php?do=GetUserProps", null ,OnNetGetUserProps);
		UISystem.Instance.StartLoading(gameObject);

	}
	
	/// <summary>
	/// A failed reply closes the window before the Body lookup; the window is already shown, so it
	/// goes back as the close button does. Tabs are added to the grid on each call without removing
	/// old ones.
	/// </summary>
	void OnNetGetUserProps(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK( gameObject );
		if( false == res.Success )
		{
			UISystem.Instance.Backward( gameObject );
			return;
		}
		LitJson.JsonData date = res.Body["data"]["Props"];
		
		m_user_dictProp = new Dictionary<string, LitJson.JsonData>();
		for (int i = 0; i < date.Count; i++) {
			LitJson.JsonData  _date = date[i];
			
			m_user_dictProp.Add(_date["PropId"].ToString(),_date);
		}
		// A tab's ID is its index in ListPropType, which is also its object name; WarehouseTab
		// compares these IDs to detect a repeat click.
		for (int i = 0; i < ListPropType.Count; i++) {
			GameObject obj = (GameObject) GameObject.Instantiate( m_prefabTab );
			obj.transform.parent = m_gridTabs.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0,0,0);
			obj.name = i.ToString();
			obj.GetComponent<WarehouseTab>().Init(i,this.gameObject,ListPropType[i]);
		}
		m_gridTabs.Reposition();
		// Selects the first tab so that items show without a click.
		if( ListPropType.Count > 0 )
		{	
			m_gridTabs.transform.GetChild(0).GetComponent<WarehouseTab>().OnClickTab();
		}
	}
	
	/// <summary>
	/// Clicking the already selected tab does nothing. Otherwise the old tab is unhighlighted and
	/// the new one highlighted before the item list is rebuilt.
	/// </summary>
	public void OnSelectTab(WarehouseTab tab)
	{
		
		Debug.Log("进入了OnSelectTab");
		if( m_curTab )
		{	
			if(m_curTab.ID == tab.ID)
				return ;
			m_curTab.OnSelect(false);
			Debug.Log("OnSelectTab按钮" + m_curTab.Type + "收到OnSelect====未选中");
			

		}
		m_curTab = tab;
		m_curTab.OnSelect(true);
		Debug.Log("OnSelectTab按钮" + m_curTab.Type + "收到OnSelect====选中");
		



		TweenAlpha tween = TweenAlpha.Begin( m_drgpanelItems.gameObject , 0.1f , 0.0f );
		
		// The rebuild runs after the 0.1 s fade-out, so rows change while the panel is invisible.
		tween.onFinished = delegate(UITweener t){
			
			Transform curChild = m_gridItem.transform;
			List<LitJson.JsonData> _Tab_data = new List<LitJson.JsonData>();
			// Collects the definitions whose Type equals the tab's string, in dictionary
			// enumeration order.
			foreach(string key in m_dictProp.Keys)
			{
				System.Console.WriteLine(key+m_dictProp[key]);
				if(m_dictProp[key]["Type"].ToString()== tab.Type)
				{
					_Tab_data.Add(m_dictProp[key]);
				}
			}
			
			int cnt = _Tab_data.Count; //Item总数量
			
			// Rows are pooled. Missing rows are instantiated, and surplus rows are hidden from the
			// end. For example, with 5 rows and cnt 3, children 4 and 3 are deactivated.
			if(cnt>curChild.childCount)
			{
				
				int num = cnt-curChild.childCount;
				for(int  i = 0; i<num;i++)
				{
					NewItem();
				}
			}
			if(cnt<curChild.childCount)
			{
				int num = curChild.childCount - cnt;
				for(int i = 0; i<num; i++)
				{
					curChild.GetChild(curChild.childCount-i-1).gameObject.SetActive(false);
				}
			}
			for(int i =0; i< cnt;i++)
			{
				curChild.GetChild(i).gameObject.SetActive(true);
				
				// With no user entry, null is passed and the row shows zero owned.
				if(m_user_dictProp.ContainsKey(_Tab_data[i]["PropId"].ToString()))
				{
					curChild.GetChild(i).GetComponent<WarehouseItem>().Init(_Tab_data[i],m_user_dictProp[_Tab_data[i]["PropId"].ToString()]);
				}else
				{
					curChild.GetChild(i).GetComponent<WarehouseItem>().Init(_Tab_data[i],null);
				}
				
			}
			
			
			// The grid is repositioned and the scroll reset before fading back in, so the list
			// opens at its start.
			m_gridItem.Reposition();
			m_drgpanelItems.ResetPosition();
			
			TweenAlpha.Begin( m_drgpanelItems.gameObject , 0.1f , 1.0f );
		};
	}
	
	WarehouseItem NewItem()
	{
		Transform item = ((GameObject)GameObject.Instantiate( m_prefabItem, m_gridItem.transform )).transform;
		// Named from the child count after adding, padded to three digits; for example, the third
		// row becomes "003".
		item.name = m_gridItem.transform.childCount.ToString("000");
		item.localScale = Vector3.one;
		item.localPosition = Vector3.zero;
		item.localRotation = Quaternion.identity;
		return item.GetComponent<WarehouseItem>();
	}
	
	void OnClickClose()
	{
		UISystem.Instance.Backward (gameObject);
	}
}
