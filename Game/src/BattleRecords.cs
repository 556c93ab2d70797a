/*
 * Fetches the player's ranked battle records, builds one BattleRecordTarget row per record under a
 * grid and keeps at most one row selected. OnLoad starts the loading screen and the request. The
 * reply handler ends the loading and navigates back on any failure.
 */
using UnityEngine;
using LitJson;

public class BattleRecords : UILayer 
{	
	UIDraggablePanel m_objDraagablePanel;
	
	public GameObject m_objRecordPrefab;
	public UIGrid m_objGrids;
	BattleRecordTarget m_objSelectRecord;
	BattleRecordTarget[] m_objRecords;
	
	protected override void OnLoad(UISystem.Navigation op)
	{
		// The draggable panel is taken from the grid's parent, so the prefab must nest the grid
		// directly under it.
		m_objDraagablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		
		op.startLoading = true;
		GameServer.Instance.Request("record.php?do=GetRankRecord", null, OnAckGetRecords);
	}
	
	void OnAckGetRecords(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if(res.NetError || !res.Success)
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}
		
		//number of records
		m_objRecords = new BattleRecordTarget[res.Data["RankRecord"].Count];
		for(int i = 0; i < res.Data["RankRecord"].Count; ++i)
		{
			m_objRecords[i] = (GameObject.Instantiate(m_objRecordPrefab) as GameObject).GetComponent<BattleRecordTarget>();
			m_objRecords[i].gameObject.transform.parent = m_objGrids.transform;
			m_objRecords[i].gameObject.transform.localPosition = new Vector3(0, 0, 0);
			m_objRecords[i].gameObject.transform.localScale = Vector3.one;
			// Zero-padded names make the names compare in the same order as the indexes, e.g.
			// "009" before "010".
			m_objRecords[i].gameObject.name = i.ToString("000");
			m_objRecords[i].Init(res.Data["RankRecord"][i], this);
		}
		
		m_objGrids.Reposition();
		
		RefreshList();
	}
	
	public void SelectRecord(BattleRecordTarget obj)
	{
		// Re-selecting the current row does nothing. Otherwise the previous row's highlight is
		// cleared and the new row is remembered.
		if(obj == m_objSelectRecord)
		{
			return;
		}
		if(m_objSelectRecord != null)
		{
			m_objSelectRecord.Cancel();	
		}
		
		m_objSelectRecord = obj;
	}
	
	void RefreshList()
	{
		m_objDraagablePanel.ResetPosition();
        m_objDraagablePanel.ResetPosition();
	}
	
	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}
}
