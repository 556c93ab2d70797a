/*
 * Shows the friend contribution list and lets the player claim points from friends, one at a time
 * or all at once. OnLoad and Refresh both request the list, and OnAckGetFriendsContribute rebuilds
 * a fixed pool of ten row objects from the reply. Update then recycles those rows as the panel
 * scrolls: rows leaving one end move to the other and are refilled from the stored list.
 * OnClickGetAll claims every listed friend in turn through BatchAquire, adds up the rewards, shows
 * them, and then calls Refresh.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
public class FriendContribution : UILayer
{
	public GameObject m_objFriendPanel;
	private UIGrid m_ObjUIGrid;
	public UIGrid m_objGrids;
	public GameObject m_objLabelFriendCnt;
	private float m_fOrignalY;
	private float m_fLastY;
	/// <summary>
	/// Pooled rows in on-screen order, topmost first. Their indexes stay consecutive because Update
	/// only moves a row from one end to the other, numbering it next to its new neighbour.
	/// </summary>
	List<Item> m_objRecords = new List<Item>();

	private JsonData m_JsData;
	private UIPanel m_objPanel;
	private UIDraggablePanel m_objDraggablePanel;
	public UIButton m_pobjButtonGetAll;
	/// <summary>
	/// Points summed over one Get All batch; OnClickGetAll resets it.
	/// </summary>
	int nCachedPoint;
	/// <summary>
	/// Reached targets from one Get All batch, each followed by '_'.
	/// </summary>
	string nCachedClasses = string.Empty;
	private class Item
	{
		public int m_n32Index;
		public GameObject m_pobjGameObject;
	}
	protected override void OnLoad(UISystem.Navigation op)
	{
		op.startLoading = true;
		m_ObjUIGrid = m_objGrids.GetComponent<UIGrid>();
		GameServer.Instance.Request("Journey.php?do=GetFriendContributeList", 
		                             null, 
		                             OnAckGetFriendsContribute);

		// The grid's parent carries the draggable panel, and that object also holds the clipping
		// panel whose y position drives row recycling.
		m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
	}

	private void OnAckGetFriendsContribute(GameServer.Response res)
    {
		
		UISystem.Instance.OnLoadOK(gameObject);
		// The loading indicator is closed before the error check, so it also goes away on failure;
		// on failure the screen navigates back.
		if (res.NetError || !res.Success) 
        {
			UISystem.Instance.Backward(gameObject);
			return;
		}
		
		
		if (m_objRecords.Count > 0)
		{
			for (int _Index = 0; _Index < m_objRecords.Count; _Index++)
			{
				GameObject.Destroy(m_objRecords[_Index].m_pobjGameObject);
			}

			m_objRecords.Clear();
			// Destroy only takes effect at the end of the frame, so the old rows are also detached
			// now to keep Reposition below from laying them out.
			m_objGrids.gameObject.transform.DetachChildren();
		}
        //下级用户人数
		UILabel _objLabel =  m_objLabelFriendCnt.GetComponent<UILabel>();
		_objLabel.text = res.Data["friendNum"].ToString();
      
        //列表
		int friendCount = res.Data["friendPointsList"].Count;
		m_JsData = res.Data["friendPointsList"];

  
		// Exactly ten rows are built whatever the list length; rows past the end are hidden, and
		// Update reuses them as the view scrolls.
		for (int i = 0; i < 10; i++)
		{
			GameObject _objFriendPanel = GameObject.Instantiate(m_objFriendPanel) as GameObject;
			_objFriendPanel.transform.parent = m_objGrids.transform;
			_objFriendPanel.transform.localScale = Vector3.one;
			_objFriendPanel.transform.localPosition = new Vector3(0.0f, 0.0f, -1.0f);
			_objFriendPanel.name = i.ToString("00000");
			if (i < friendCount)
			{
				FriendItem item = _objFriendPanel.GetComponent<FriendItem>();
				item.Init(res.Data["friendPointsList"][i], gameObject);
			}

			else
			{
			    _objFriendPanel.SetActive(false);
			}
			
			Item _Item = new Item();
			_Item.m_n32Index = i;
			_Item.m_pobjGameObject = _objFriendPanel;
			m_objRecords.Add(_Item);
		}
		
		m_ObjUIGrid.Reposition();
		
		// Scroll position and clip offset are reset to the top, and the resulting panel y becomes
		// the baseline that Update measures scrolling against.
		m_objDraggablePanel.transform.localPosition = Vector3.zero;
		m_objPanel.clipRange = new Vector4(0.0f, 0.0f, m_objPanel.clipRange.z, m_objPanel.clipRange.w);
		
		m_fOrignalY = m_objPanel.transform.localPosition.y;
		
		m_fLastY = m_objPanel.transform.localPosition.y;
	}

	void Update()
    {
		// Nothing to recycle before the list has been built.
		if (m_objRecords.Count < 2) return;
		
		// A growing panel y means the content moved up, so rows leaving the top are moved to the
		// bottom.
		if (m_fLastY < m_objPanel.transform.localPosition.y) 
        {
            //位置从下往上
			float _fOffsetY = m_objPanel.transform.localPosition.y - m_fOrignalY;
			int _nFirstIndex = (int)(_fOffsetY / m_objGrids.cellHeight);
			m_fLastY = m_objPanel.transform.localPosition.y;
			// Example: with cellHeight 100 and the panel 450 above its baseline, 450 / 100 = 4,
			// minus 2 gives 2, so rows 0 and 1 of the pool 0..9 move to indexes 10 and 11.
			_nFirstIndex -= 2; //最上面不再滚动index，须满足最上排不动
			
			while (m_objRecords[0].m_n32Index < _nFirstIndex){
				Item _objItem = m_objRecords[0];
				m_objRecords.RemoveAt(0);
				_objItem.m_n32Index = m_objRecords[m_objRecords.Count -1].m_n32Index + 1;
				m_objRecords.Add(_objItem);
				// Rows are placed by index, one cellHeight apart going down, so the pool always
				// covers a consecutive window of the list.
				_objItem.m_pobjGameObject.transform.localPosition = new Vector3(0.0f, - _objItem.m_n32Index * m_objGrids.cellHeight, 0.0f);

				// Indexes outside the list, past its end or below zero, leave the row hidden.
				if ( _objItem.m_n32Index < m_JsData.Count && _objItem.m_n32Index >= 0)
				{
					_objItem.m_pobjGameObject.SetActive(true);
					_objItem.m_pobjGameObject.GetComponent<FriendItem>().Init(m_JsData[_objItem.m_n32Index],this.gameObject);
				}
				else
				{
					_objItem.m_pobjGameObject.SetActive(false);
				}
			}
		}
		else if(m_fLastY > m_objPanel.transform.localPosition.y)
		{
            //位置从上往下滚动
			float _fOffsetY = m_objPanel.transform.localPosition.y - m_fOrignalY;
			int _nFirstIndex = (int)(_fOffsetY / m_objGrids.cellHeight);
			m_fLastY = m_objPanel.transform.localPosition.y;
			_nFirstIndex -= 2; //最上面不再滚动index，须满足最上排不动
			// The upper bound of the window is ten rows after the same first index. Example:
			// cellHeight 100 and offset 150 give 1 - 2 + 10 = 9, so every row above index 9 moves
			// to just before the first row.
			_nFirstIndex += 10;
			
			while (m_objRecords[m_objRecords.Count -1].m_n32Index > _nFirstIndex){
				Item _objItem = m_objRecords[m_objRecords.Count -1];
				m_objRecords.RemoveAt(m_objRecords.Count -1 );
				// Near the top of the list this index can go negative; the range check below keeps
				// such rows hidden.
				_objItem.m_n32Index = m_objRecords[0].m_n32Index - 1;
				m_objRecords.Insert(0, _objItem);
				_objItem.m_pobjGameObject.transform.localPosition = new Vector3(0.0f, - _objItem.m_n32Index * m_objGrids.cellHeight, 0.0f);

				if ( _objItem.m_n32Index < m_JsData.Count && _objItem.m_n32Index >= 0)
				{
					_objItem.m_pobjGameObject.SetActive(true);
					_objItem.m_pobjGameObject.GetComponent<FriendItem>().Init(m_JsData[_objItem.m_n32Index],this.gameObject);
				}
				else
				{
					_objItem.m_pobjGameObject.SetActive(false);
				}
			}
		}
		// Baseline for the next frame's direction test.
		m_fLastY = m_objPanel.transform.localPosition.y;
	}

	/// <summary>
	/// Shows the loading indicator and requests the list again; the reply rebuilds all rows through
	/// OnAckGetFriendsContribute.
	/// </summary>
	public void Refresh()
	{
		UISystem.Instance.StartLoading(gameObject);
		GameServer.Instance.Request("Journey.php?do=GetFriendContributeList", 
		                            null, 
		                            OnAckGetFriendsContribute);
	}

	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}


	private void OnClickGetAll()
	{
		// The totals are cleared here because BatchAquire only adds to them.
		nCachedPoint = 0;
		nCachedClasses = string.Empty;
		var pendings = new List<string>();
		for (int i = 0; i < m_JsData.Count; ++i)
			pendings.Add(m_JsData[i]["friendId"].ToString());

		// With no friends listed, no request is made and no progress window opens.
		if (pendings.Count == 0)
			return;
		
		// Claiming starts only after the progress window has loaded, with its total set to the
		// number of friends.
		UISystem.Instance.StartLoading("GUI/CommonWindows/Loading_progress_1", loading => {
			var lp = loading.GetComponent<LoadingProgress>();
			lp.Init(string.Empty, pendings.Count);
			BatchAquire(pendings, lp);
		});
	}
	
	/// <summary>
	/// Claims the first pending friend, then calls itself from the reply until the list is empty or
	/// a request fails, so the requests run strictly one after another. The pendings list is
	/// consumed in place.
	/// </summary>
	private void BatchAquire(List<string> pendings, LoadingProgress loadingBox) {
		if (pendings == null || pendings.Count == 0)
			return;
		
		WWWForm form = new WWWForm();
		form.AddField("friendUid", pendings[0]);
		
		pendings.RemoveAt(0);
		
		GameServer.Instance.Request("Journey.php?do=GetContributePoints", form, ret => {
			// Progress counts finished requests: with 3 friends, after the first reply 2 remain,
			// so the bar shows 3 - 2 = 1.
			loadingBox.Value = loadingBox.Total - pendings.Count;
			if (ret.Success)
            {
				nCachedPoint += int.Parse(ret.Data["point"].ToString());
				if(ret.Data.Contains("achievedPointsTarget"))
				{
					for (int i = 0; i < ret.Data["achievedPointsTarget"].Count; i++)
						nCachedClasses += ret.Data["achievedPointsTarget"][i].ToString() + "_";
				}
			}
			
			// A failed claim ends the batch early, but the rewards gathered so far are still
			// shown.
			if (!ret.Success || pendings.Count == 0)
            {
				UISystem.Instance.OnLoadOK(this.gameObject);
				BonusShow.AddBonus("JourneyPoint_"+nCachedPoint.ToString());

				if(!string.IsNullOrEmpty(nCachedClasses))
				{
					// Each target was appended with a trailing '_', so RemoveEmptyEntries drops
					// the empty piece after the last one: "3_5_" yields 3 and 5.
					string[] classes = nCachedClasses.Split(new char[]{'_'},StringSplitOptions.RemoveEmptyEntries);
					
					for (int i = 0; i < classes.Length; ++i)
						BonusShow.AddBonus("JourneyPointLevel_"+classes[i]);
				}

				// The list is requested again once the bonus display calls back.
				BonusShow.Show((int callback) => { Refresh();});
			}
			
            else
            {
				BatchAquire(pendings, loadingBox);
            }
		});
	}
}
