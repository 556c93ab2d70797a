/*
 * Playground hall screen. On load and on refresh it verifies the account with the playground
 * server, stores the exchange rate, token balance and suid in PlayGroundData for the add-token and
 * exchange screens, and lists the games in a grid of ten reused rows. Update keeps the labels in
 * step with shared data and recycles rows while scrolling, using the same scheme as the exchange
 * screen. Other handlers open the add-token popup and the rank and exchange windows.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using LitJson;
public class PlayGroundInterface : UILayer {
	class Item
	{
		public int m_n32Index;
		public GameObject m_pobjGameObject;
	}
	public UIGrid m_Grid;
	public UILabel m_labelToken;
	public UILabel m_labelCash;
	private JsonData m_JsData;
	protected override void OnLoad(UISystem.Navigation op)
	{
		m_objDraggablePanel = m_Grid.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
		// Loading is started through the navigation object; OnAckVerifyAccount closes it on both
		// success and failure.
		op.startLoading = true;
		WWWForm dicPost = new WWWForm();
		dicPost.AddField("server", UserPassportData.GameServerIP);
		dicPost.AddField("UserName", UserData.Instance.Info.UserName);
		dicPost.AddField("Password",UserPassportData.Uid);
		dicPost.AddField("Udid", GameClient.Instance.UDID);
		dicPost.AddField("Devicetoken", string.Empty);
		dicPost.AddField("time",UserPassportData.Timestamp);
		dicPost.AddField("key",UserPassportData.Key);
		dicPost.AddField("Origin",GameClient.Instance.m_strOrigin);
		PlayGroundServer.Instance.Request2("login.php?do=verifyAccount", dicPost, OnAckVerifyAccount);
	}
	/// <summary>
	/// Sends the same verify request as OnLoad, so balances and the game list are reloaded; here
	/// loading is started directly.
	/// </summary>
	protected override void OnRefresh(UISystem.Navigation op)
	{
		WWWForm dicPost = new WWWForm();
		dicPost.AddField("server", UserPassportData.GameServerIP);
		dicPost.AddField("UserName", UserData.Instance.Info.UserName);
		dicPost.AddField("Password",UserPassportData.Uid);
		dicPost.AddField("Udid", GameClient.Instance.UDID);
		dicPost.AddField("Devicetoken", string.Empty);
		dicPost.AddField("time",UserPassportData.Timestamp);
		dicPost.AddField("key",UserPassportData.Key);
		dicPost.AddField("Origin",GameClient.Instance.m_strOrigin);
		PlayGroundServer.Instance.Request2("login.php?do=verifyAccount", dicPost, OnAckVerifyAccount);
		UISystem.Instance.StartLoading(gameObject);
	}
	float m_fOrignalY;
	float m_fLastY;
	UIDraggablePanel m_objDraggablePanel;
	UIPanel m_objPanel;
	List<Item> m_objRecords = new List<Item>();
	void OnAckVerifyAccount (PlayGroundServer.Response res)
	{
		if(!res.Success) 
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}
		// Rows from an earlier load are destroyed and detached at once, so the grid laid out again
		// below does not count objects whose Destroy is still pending.
		if(m_objRecords.Count!=0)
		{
			for(int i=0;i<m_objRecords.Count;i++)
			{
				Destroy(m_objRecords[i].m_pobjGameObject);
			}
			m_objRecords.Clear();
			m_Grid.gameObject.transform.DetachChildren();
		}
		m_JsData = res.Data["hall"]["games"];
		// The same token value is also stored in PlayGroundData below, where Update and the other
		// screens read it.
		m_labelToken.text = res.Data["hall"]["tokens"].ToString();
		m_labelCash.text = UserData.Instance.Info.Cash.ToString();
		// int.Parse throws on a value that is not an integer string, and then the rows and
		// OnLoadOK below are not reached.
		Singleton<PlayGroundData>.Instance.m_n32Exchange = int.Parse(res.Data["hall"]["exchange"].ToString()); 
		Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["hall"]["tokens"].ToString());
		Singleton<PlayGroundData>.Instance.m_strSuid = res.Data["hall"]["suid"].ToString();
		int n32Num = res.Data["hall"]["games"].Count;
		// Ten rows are always made, whatever the game count; rows at or past the count are hidden
		// until scrolling reuses them.
		for(int i=0; i<10;i++)
		{
			int n32Row = i;
			ResourceSystem.LoadAsync("GUI/PlayGround/PlayItemPrefab", (prefab)=>{
				
				var n = Instantiate(prefab) as GameObject;
				n.transform.parent = m_Grid.gameObject.transform;
				n.name = n32Row.ToString("000");
				n.transform.localScale = Vector3.one;
				n.transform.localPosition = new Vector3(0,0,-2);
				// Each load callback uses its own copy of the row index taken in the loop.
				if(n32Row<res.Data["hall"]["games"].Count)
				{
					n.GetComponent<PlayItemPrefab>().Init(this,res.Data["hall"]["games"][n32Row]);
				}
				else
				{
					n.SetActive(false);
				}
				Item t = new Item();
				t.m_n32Index = n32Row;
				t.m_pobjGameObject = n;

				m_objRecords.Add(t);
				// Rows can arrive after the Reposition below, so the grid is laid out again when
				// the tenth is added.
				if(m_objRecords.Count == 10) m_Grid.Reposition();
			});
		}
		m_Grid.Reposition();
		// Baselines for Update: scroll offset is measured from m_fOrignalY and direction from
		// m_fLastY.
		m_fOrignalY = m_objPanel.transform.localPosition.y;
		m_fLastY = m_objPanel.transform.localPosition.y;
		UISystem.Instance.OnLoadOK(gameObject);
	}
	void Update()
	{
		m_labelToken.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
		m_labelCash.text = UserData.Instance.Info.Cash.ToString();
		if(m_objRecords.Count < 2) return;
		// Panel moved up: the first visible row is (int)(offset / cellHeight), and the window
		// keeps two rows above it; rows with a lower index move to the end. With rows 0 to 9 in
		// order, cellHeight 120 and offset 370, the limit is 3 - 2 = 1, so row 0 becomes row 10.
		if(m_fLastY<m_objPanel.transform.localPosition.y)
		{
			float offset = m_objPanel.transform.localPosition.y-m_fOrignalY;
			int index = (int)(offset / m_Grid.cellHeight);
			m_fLastY = m_objPanel.transform.localPosition.y;
			index -= 2;
			while(m_objRecords[0].m_n32Index < index)
			{
				Item item = m_objRecords[0];
				m_objRecords.RemoveAt(0);
				item.m_n32Index = m_objRecords[m_objRecords.Count-1].m_n32Index + 1;
				m_objRecords.Add(item);
				item.m_pobjGameObject.transform.localPosition = new Vector3(0,-item.m_n32Index * m_Grid.cellHeight,0);
				if(item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
				{
					item.m_pobjGameObject.SetActive(false);
				}
				else
				{
					item.m_pobjGameObject.SetActive(true);
					item.m_pobjGameObject.GetComponent<PlayItemPrefab>().Init(this,m_JsData[item.m_n32Index]);
				}
			}
		}
		else if(m_fLastY > m_objPanel.transform.localPosition.y)
		{
			// Panel moved down: the limit is first visible row - 2 + 10, and rows past it move to
			// the front with the first index - 1. With offset -130 and cellHeight 100, (int)-1.3
			// is -1, so the limit is 7 and rows 9 and 8 become -1 and -2.
			float offset = m_objPanel.transform.localPosition.y-m_fOrignalY;
			int index = (int)(offset / m_Grid.cellHeight);
			m_fLastY = m_objPanel.transform.localPosition.y;
			index -= 2;
			index += 10;
			while(m_objRecords[m_objRecords.Count - 1].m_n32Index > index)
			{
				Item item = m_objRecords[m_objRecords.Count-1];
				m_objRecords.RemoveAt(m_objRecords.Count - 1);
				item.m_n32Index = m_objRecords[0].m_n32Index - 1;
				m_objRecords.Insert(0,item);
				item.m_pobjGameObject.transform.localPosition = new Vector3(0,-item.m_n32Index * m_Grid.cellHeight,0);
				// Indexes below zero or past the game list are hidden; the others are
				// re-initialised with that game's data.
				if(item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
				{
					item.m_pobjGameObject.SetActive(false);
				}
				else
				{
					item.m_pobjGameObject.SetActive(true);
					item.m_pobjGameObject.GetComponent<PlayItemPrefab>().Init(this,m_JsData[item.m_n32Index]);
				}
			}
		}
		m_fLastY = m_objPanel.transform.localPosition.y;
	}
	public void ChangeTokens()
	{
		m_labelToken.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
		m_labelCash.text = UserData.Instance.Info.Cash.ToString();
	}
	GameObject findSelectGameObject(string id)
	{
		if(string.IsNullOrEmpty(id)) return null;
		
		for(int i=0;i<m_objRecords.Count;i++)
		{
			if(m_objRecords[i] == null) continue;
			if(id == m_objRecords[i].m_pobjGameObject.GetComponent<PlayItemPrefab>().GetID())
			{
				return m_objRecords[i].m_pobjGameObject;
			}
		}
		return null;
	}
	void OnAckGetTokens(PlayGroundServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if(!res.Success) 
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}
		Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["token"].ToString());
		ChangeTokens();
	}
	void OnAddToken()
	{
		ResourceSystem.LoadAsync("GUI/PlayGround/AddTokenInterface",(prefab)=>{
			var n = Instantiate(prefab) as GameObject;
			n.transform.parent = gameObject.transform;
			n.transform.localScale = Vector3.one;
			n.transform.localPosition = new Vector3(0,0,-50);
		});
	}
	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}
	void OnClickRank()
	{
		UISystem.Instance.CreateWindow("GUI/PlayGround/TokenRankInterface");
	}
	void OnClickExchange()
	{
		UISystem.Instance.CreateWindow("GUI/PlayGround/ExchangeAwardInterface");
	}
}
