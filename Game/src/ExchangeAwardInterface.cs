/*
 * Prize exchange screen: it requests the prize list, shows it in a scrolling grid that reuses ten
 * row objects, and buys the selected prize. Update refreshes the token and cash labels from shared
 * data each frame and recycles rows as the panel scrolls. The selection is kept as a prize ID in
 * m_SelectID, so it survives rows being reused. A successful purchase updates the token balance
 * and reloads the whole list.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using LitJson;
public class ExchangeAwardInterface : UILayer {

	/// <summary>
	/// Pairs a reused row with the prize index it currently shows, which sets both its grid
	/// position and its JSON entry.
	/// </summary>
	class Item
	{
		public int m_n32Index;
		public GameObject m_pobjGameObject;
	}
	public UIGrid m_Grid;
	public UILabel m_labelTokens;
	public UILabel m_labelCash;
	private JsonData m_JsData;
	Vector3 m_v3DraggablePanelPos;
	protected override void OnLoad(UISystem.Navigation op)
	{
		m_objDraggablePanel = m_Grid.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		m_v3DraggablePanelPos = m_objDraggablePanel.gameObject.transform.localPosition;
		m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
		op.startLoading = true;
		PlayGroundServer.Instance.Request2("login.php?do=getPrizeList", new WWWForm(), OnAckGetPrizeList);
	}
	void OnAckGetPrizeList (PlayGroundServer.Response res)
	{
		if(!res.Success) 
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}
		// Old rows are destroyed and also detached at once, because Destroy takes effect later and
		// the grid would otherwise still count them when repositioning.
		if(m_objRecords.Count!=0)
		{
			for(int i=0;i<m_objRecords.Count;i++)
			{
				Destroy(m_objRecords[i].m_pobjGameObject);
			}
			m_objRecords.Clear();
			m_Grid.gameObject.transform.DetachChildren();
		}
		m_JsData = res.Data["prizeList"];
		DebugLog.Log(m_JsData.ToJson());
		// Ten rows are always made, whatever the list length; rows past its end are hidden and
		// wait to be reused by scrolling.
		for(int i=0; i<10; i++)
		{
			// Rows are added in the load callback, so the order of m_objRecords follows load
			// completion. Each callback reads its own copy of i, taken when the load is started.
			int idx = i;
			ResourceSystem.LoadAsync("GUI/PlayGround/TokenAwardPrefab", (prefab)=>{
				var n = Instantiate(prefab) as GameObject;
				n.transform.parent = m_Grid.gameObject.transform;
				n.name = idx.ToString("000");
				n.transform.localScale = Vector3.one;
				n.transform.localPosition = new Vector3(0,0,-2);
				if(idx<res.Data["prizeList"].Count)
				{
					n.GetComponent<TokenAwardPrefab>().Init(this,res.Data["prizeList"][idx]);
				}
				else
				{
					n.SetActive(false);
				}
				Item t = new Item();
				t.m_n32Index = idx;
				t.m_pobjGameObject = n;
				m_objRecords.Add(t);
				// Rows can arrive after the Reposition below, so the grid is laid out again once
				// the tenth row is in.
				if(m_objRecords.Count == 10) m_Grid.Reposition();
			});
		}
		m_Grid.Reposition();
		m_objDraggablePanel.transform.localPosition = m_v3DraggablePanelPos;
		m_objPanel.clipRange = new Vector4(0,0,m_objPanel.clipRange.z,m_objPanel.clipRange.w);
		m_fOrignalY = m_objPanel.transform.localPosition.y;
		m_fLastY = m_objPanel.transform.localPosition.y;
		UISystem.Instance.OnLoadOK(gameObject);
	}
	List<Item> m_objRecords = new List<Item>();
	float m_fOrignalY;
	float m_fLastY;
	UIDraggablePanel m_objDraggablePanel;
	UIPanel m_objPanel;
	string m_SelectID;
	/// <summary>
	/// Rows are recycled only once at least two exist, which keeps the first- and last-record
	/// lookups below valid after a removal.
	/// </summary>
	void Update()
	{
		m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
		m_labelCash.text = UserData.Instance.Info.Cash.ToString();
		if(m_objRecords.Count < 2) return;
		// Panel moved up: the first visible row is offset / cellHeight, and rows more than two
		// above it move to the end. With rows 0 to 9 in order, cellHeight 100 and offset 450, the
		// limit is 4 - 2 = 2, so rows 0 and 1 become 10 and 11 at Y -1000 and -1100.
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
				// Refilled rows get their highlight reset from m_SelectID, since the object may
				// have shown a different prize before.
				if(item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
				{
					item.m_pobjGameObject.SetActive(false);
				}
				else
				{
					item.m_pobjGameObject.SetActive(true);
					item.m_pobjGameObject.GetComponent<TokenAwardPrefab>().Init(this,m_JsData[item.m_n32Index]);
					TokenAwardPrefab script = item.m_pobjGameObject.GetComponent<TokenAwardPrefab>();
					if(script.GetID() != m_SelectID)
					{
						script.Cancel();
					}
					else 
					{
						script.Active();
					}
				}
			}
		}
		else if(m_fLastY > m_objPanel.transform.localPosition.y)
		{
			// Panel moved down: the limit is first visible row - 2 + 10, and rows past it move to
			// the front. With rows 0 to 9, offset -130 and cellHeight 100, (int)-1.3 is -1, so the
			// limit is 7 and rows 9 and 8 become -1 and -2, which are hidden.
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
				if(item.m_n32Index >= m_JsData.Count || item.m_n32Index < 0)
				{
					item.m_pobjGameObject.SetActive(false);
				}
				else
				{
					item.m_pobjGameObject.SetActive(true);
					item.m_pobjGameObject.GetComponent<TokenAwardPrefab>().Init(this,m_JsData[item.m_n32Index]);
					TokenAwardPrefab script = item.m_pobjGameObject.GetComponent<TokenAwardPrefab>();
					if(script.GetID() != m_SelectID)
					{
						script.Cancel();
					}
					else 
					{
						script.Active();
					}
				}
			}
		}
		m_fLastY = m_objPanel.transform.localPosition.y;
	}
	/// <summary>
	/// Only the ten live rows are searched, so this returns null when no row currently shows that
	/// prize ID.
	/// </summary>
	GameObject findSelectGameObject(string id)
	{
		if(string.IsNullOrEmpty(id)) return null;
		for(int i=0;i<m_objRecords.Count;i++)
		{
			if(m_objRecords[i] == null) continue;
			if(id == m_objRecords[i].m_pobjGameObject.GetComponent<TokenAwardPrefab>().GetID())
			{
				return m_objRecords[i].m_pobjGameObject;
			}
		}
		return null;
	}
	/// <summary>
	/// Reselecting the current prize does nothing; otherwise the old selection's row, if still
	/// live, is cancelled before the new one is activated.
	/// </summary>
	public void Select(TokenAwardPrefab item)
	{
		if(item.GetID() == m_SelectID) return;
		
		if(item.GetID() != m_SelectID && !string.IsNullOrEmpty(m_SelectID))
		{
			GameObject obj = findSelectGameObject(m_SelectID);
			if(obj!=null)
			{
				TokenAwardPrefab script = obj.GetComponent<TokenAwardPrefab>();
				script.Cancel();
			}
		}
		m_SelectID = item.GetID();
		item.Active();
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
	void OnClickBuy()
	{		
		if(string.IsNullOrEmpty(m_SelectID))
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
			{
				Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
				mb.Init("请先选择商品","dialog_sclose");
			});
			return;
		}
		WWWForm dicPost = new WWWForm();
		dicPost.AddField("id",m_SelectID);
		dicPost.AddField("suid",Singleton<PlayGroundData>.Instance.m_strSuid);
		PlayGroundServer.Instance.Request2("login.php?do=buyPrize", dicPost, OnAckBuy);
		// The loading indicator started here is closed by OnAckBuy on failure or, on success, by
		// the list reload it starts.
		UISystem.Instance.StartLoading(gameObject);
	}
	void OnAckBuy(PlayGroundServer.Response res)
	{
		if(!res.Success) 
		{
			UISystem.Instance.OnLoadOK(gameObject);
			return;
		}
		GameObject obj = findSelectGameObject(m_SelectID);
		if(obj!=null)
		{
			TokenAwardPrefab script = obj.GetComponent<TokenAwardPrefab>();
			// A bought row whose type string is "3" adds its GoldNum to the local coin balance.
			if(script.Gettype()=="3")
			{
				UserData.Instance.Info.Coins += script.GoldNum();
			}
			script.Cancel();			
		}
		m_SelectID = null;
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
		{
			Alpha_MsgBox mb = layer.GetComponent<Alpha_MsgBox>();
			mb.Init("奖品兑换成功","dialog_sclose");
		});
		Singleton<PlayGroundData>.Instance.m_n32Tokens = int.Parse(res.Data["leftToken"].ToString());
		m_labelTokens.text = Singleton<PlayGroundData>.Instance.m_n32Tokens.ToString();
		PlayGroundServer.Instance.Request2("login.php?do=getPrizeList", new WWWForm(), OnAckGetPrizeList);
	}
}
