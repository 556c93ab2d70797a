/*
 * Shows the cross-server rank list with a fixed pool of ten row objects. The pool is recycled as
 * the panel scrolls, so rows display entries up to the 150 requested. Each response, whether the
 * top list or the player's own ranking, goes through OnAckGetRank, which rebuilds the pool and
 * resets the scroll. Update then moves rows from one end of the pool to the other as the panel's y
 * changes. Selection is tracked by uid, so a row that is recycled to show another entry no longer
 * matches the selection.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class CrossServerRankInterface : UILayer 
{

	public UIGrid m_objGrids;
	public GameObject m_objCrossServerRankItem;
	
	private ForceRankItem m_objSelectRecord;
	
	private UIDraggablePanel m_objDraggablePanel;
	private UIPanel m_objPanel;
	
	/// <summary>
	/// The row pool, kept ordered by m_n32Index. Each index is the data slot a row currently shows,
	/// and it sets that row's y position.
	/// </summary>
	private List<Item> m_objRecords = new List<Item>();
	
	private JsonData m_JsData;
	
	/// <summary>
	/// m_fOrignalY is the panel y after a rebuild, and scroll offsets are measured from it.
	/// m_fLastY is the previous frame's y, used to detect the scroll direction.
	/// </summary>
	private float m_fOrignalY;
	private float m_fLastY;
	
	private string m_strSelectUdid;
	
	protected override void OnLoad (UISystem.Navigation op)
	{
		m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
		
		op.startLoading = true;

		WWWForm form = new WWWForm();
		form.AddField ("Sign", UserData.Instance.CrossServer.GetSign());
		form.AddField ("Domain", GameClient.Instance.m_strHost);
		form.AddField ("Time", UserData.Instance.CrossServer.Gettime());
		form.AddField("Uid",UserData.Instance.Info.UID);
		// Asks for 150 entries starting at rank 1.
		form.AddField("Amount","150");
		form.AddField("StartRank","1");
		GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer()+"crossServerBattle.php?do=GetRankList", form, new Action<GameServer.Response>(OnAckGetRank));
	}
	
	void OnAckGetRank(GameServer.Response res)
	{
		if (res.NetError || !res.Success)
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			GameClient.Instance.PopGeneralMessageBox(string.Empty,res.ErrorMessage,null);
			return;
		}
		// Destroy is deferred by Unity, so the old rows are also detached right away; otherwise
		// Reposition would still lay them out.
		if(m_objRecords.Count != 0)
		{
			for(int i = 0;i < m_objRecords.Count;i++)
			{
				Destroy(m_objRecords[i].m_pobjGameObject);
			}
			m_objRecords.Clear();
			
			m_objGrids.gameObject.transform.DetachChildren();
		}
		
		
		m_strSelectUdid = null;
		
		m_JsData = res.Data["rankList"];
		// Ten rows are always created. Rows past the end of the data are hidden, and the first row
		// is selected when data exists.
		for(int i = 0;i<10;i++)
		{
			GameObject obj = Instantiate(m_objCrossServerRankItem) as GameObject;
			obj.transform.parent = m_objGrids.transform;
			obj.transform.localPosition = new Vector3(0.0f,0.0f,0.0f);
			obj.transform.localScale = Vector3.one;
			obj.name = i.ToString("000");
			if(i < res.Data["rankList"].Count)
			{
				obj.GetComponent<ForceRankItem>().Init(res.Data["rankList"][i],gameObject);
				if(i == 0)
				{
					obj.GetComponent<ForceRankItem>().OnClickRecord();
				}
			}
			else
			{
				obj.SetActive(false);
			}
			Item item = new Item();
			item.m_n32Index = i;
			item.m_pobjGameObject = obj;
			m_objRecords.Add(item);
		}
		
		// Resets the scroll position and the clip offset to the top, and records the baseline y
		// for Update.
		m_objGrids.Reposition();
		m_objDraggablePanel.transform.localPosition = Vector3.zero;
		m_objPanel.clipRange = new Vector4(0,0,m_objPanel.clipRange.z,m_objPanel.clipRange.w);
		m_fOrignalY = m_objPanel.transform.localPosition.y;
		m_fLastY = m_objPanel.transform.localPosition.y;
		UISystem.Instance.OnLoadOK(gameObject);
	}
	
	private GameObject findSelectGameObject(string uid)
	{
		if(string.IsNullOrEmpty(uid))
		{
			return null;
		}
		for(int i = 0;i < m_objRecords.Count;i++)
		{
			if(m_objRecords[i] == null)
			{
				continue;
			}
			if(uid == m_objRecords[i].m_pobjGameObject.GetComponent<ForceRankItem>().GetUid())
			{
				return m_objRecords[i].m_pobjGameObject;
			}
		}
		return null;
	}
		
	public void SelectRecord(ForceRankItem obj)
	{
		if(obj == null)
		{
			return;
		}
		
		ForceRankItem script = obj.GetComponent<ForceRankItem>();
		
		if(script.GetUid() == m_strSelectUdid)
		{
			return;
		}
		
		// Deselects the row that currently shows the previously selected uid, if one is still in
		// the pool.
		if(m_strSelectUdid != script.GetUid() && m_strSelectUdid != null)
		{
			GameObject selectobj = findSelectGameObject(m_strSelectUdid);
			if(selectobj)
			{
				ForceRankItem item = selectobj.GetComponent<ForceRankItem>();
				item.Cancel();
			}
		}
		
		m_strSelectUdid = script.GetUid();
		
	}
	
	void Update()
	{
		// Recycling needs at least two rows, because a moved row takes its index from the opposite
		// end of the pool.
		if(m_objRecords.Count < 2)
		{
			return;
		}
		int RecodeDownCount;

		
		if(m_fLastY < m_objPanel.transform.localPosition.y)
		{
			// The threshold is the number of rows scrolled past, minus 2. With cellHeight 100 and
			// offset 550, it is 5 - 2 = 3, so rows 0, 1 and 2 move to the end as rows 10, 11 and
			// 12.
			float offset = m_objPanel.transform.localPosition.y - m_fOrignalY;
			
			RecodeDownCount = (int)(offset / m_objGrids.cellHeight);
			
			m_fLastY = m_objPanel.transform.localPosition.y;
			
			RecodeDownCount -= 2;
			
			while(m_objRecords[0].m_n32Index< RecodeDownCount)
			{
				Item _itemTemp = m_objRecords[0];
				m_objRecords.RemoveAt(0);
				_itemTemp.m_n32Index = m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
				m_objRecords.Add(_itemTemp);
				// Rows are placed by index directly, with y = -index * cellHeight, rather than
				// through the grid.
				_itemTemp.m_pobjGameObject.transform.localPosition = new Vector3(0.0f,-_itemTemp.m_n32Index * m_objGrids.cellHeight,0.0f);
				
				// Indices outside the data range, including negative ones, are hidden rather than
				// filled.
				if(_itemTemp.m_n32Index >= m_JsData.Count || _itemTemp.m_n32Index < 0)
				{
					_itemTemp.m_pobjGameObject.SetActive(false);
				}
				else
				{
					_itemTemp.m_pobjGameObject.SetActive(true);
					_itemTemp.m_pobjGameObject.GetComponent<ForceRankItem>().Init(m_JsData[_itemTemp.m_n32Index],gameObject);
				}
				
			}
		}
		else if(m_fLastY > m_objPanel.transform.localPosition.y)
		{
			float offset = m_objPanel.transform.localPosition.y - m_fOrignalY;
			
			RecodeDownCount = (int)(offset / m_objGrids.cellHeight);
			
			m_fLastY = m_objPanel.transform.localPosition.y;
			
			RecodeDownCount -= 2;
			// The lower threshold is the top threshold plus the pool size. With offset 150 it is 1
			// - 2 + 10 = 9, so the rows at indices 12, 11 and 10 move to the front as 2, 1 and 0.
			RecodeDownCount += 10;
			
			
			while(m_objRecords[m_objRecords.Count - 1].m_n32Index > RecodeDownCount)
			{
				Item _itemTemp = m_objRecords[m_objRecords.Count - 1];
				m_objRecords.RemoveAt(m_objRecords.Count - 1);
				_itemTemp.m_n32Index = m_objRecords[0].m_n32Index - 1;
				m_objRecords.Insert(0,_itemTemp);
				_itemTemp.m_pobjGameObject.transform.localPosition = new Vector3(0.0f,-_itemTemp.m_n32Index * m_objGrids.cellHeight,0.0f);
				
				if(_itemTemp.m_n32Index >= m_JsData.Count || _itemTemp.m_n32Index < 0)
				{
					_itemTemp.m_pobjGameObject.SetActive(false);
				}
				else
				{
					_itemTemp.m_pobjGameObject.SetActive(true);
					_itemTemp.m_pobjGameObject.GetComponent<ForceRankItem>().Init(m_JsData[_itemTemp.m_n32Index],gameObject);
				}
			}
		}
		
		// Updated even when y did not change, so the next frame compares against this one.
		m_fLastY = m_objPanel.transform.localPosition.y;
	}

	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}

	
	void OnClickMyRank()
	{
		WWWForm form = new WWWForm();
		form.AddField ("Sign", UserData.Instance.CrossServer.GetSign());
		form.AddField ("Domain", GameClient.Instance.m_strHost);
		form.AddField ("Time", UserData.Instance.CrossServer.Gettime());
		form.AddField("Uid",UserData.Instance.Info.UID);
		form.AddField("Amount","150");
		// Fetches the player's own ranking and reuses OnAckGetRank to rebuild the list.
		GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer()+"crossServerBattle.php?do=GetMyRankList", 
			form, new Action<GameServer.Response>(OnAckGetRank));
		UISystem.Instance.StartLoading(gameObject);
		
	}
	
	void OnClickTop()
	{
		WWWForm form = new WWWForm();
		form.AddField ("Sign", UserData.Instance.CrossServer.GetSign());
		form.AddField ("Domain", GameClient.Instance.m_strHost);
		form.AddField ("Time", UserData.Instance.CrossServer.Gettime());
		form.AddField("Uid",UserData.Instance.Info.UID);
		form.AddField("Amount","150");
		form.AddField("StartRank","1");
		GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer()+"crossServerBattle.php?do=GetRankList",
			form, new Action<GameServer.Response>(OnAckGetRank));
		UISystem.Instance.StartLoading(gameObject);
	}
	
	void OnClickAward()
	{
		
		UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossserverAwardInterface",null);
	}
	/// <summary>
	/// Links a pooled row object to the data index it currently shows.
	/// </summary>
	class Item
	{
		public int m_n32Index;
		public GameObject m_pobjGameObject;
	}
}
