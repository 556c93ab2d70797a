/*
 * A window that fetches the player's force battle records from the server and builds one row per
 * record under a grid. It tracks which row is selected, so only one row is highlighted at a time.
 */
using UnityEngine;

public class ForceBattleRecordsInterface : UILayer {
	
	// 滚动列表
	private UIDraggablePanel m_objDraagablePanel;
	public GameObject m_objRecordPrefab;

	// 记录们
	public UIGrid m_objGrids;
	private ForceBattleRecord m_objSelectRecord;
	private ForceBattleRecord[] m_objRecords;	
	
	protected override void OnLoad( UISystem.Navigation op ) {
		m_objDraagablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();

		// Keeps the loading indicator up until OnAckGetRecords calls OnLoadOK.
		op.startLoading = true;
		GameServer.Instance.Request( "forceBattle.php?do=GetFightRecords", null, OnAckGetRecords );
	}

	/// <summary>
	/// On a network or server failure, it closes the window instead of showing an empty list.
	/// </summary>
	void OnAckGetRecords( GameServer.Response res ) {
		UISystem.Instance.OnLoadOK( gameObject );
		if( res.NetError || !res.Success ) {
			UISystem.Instance.Backward( gameObject );
			return;
		}

		// The array size matches the record count, so an empty response makes no rows.
		m_objRecords = new ForceBattleRecord[ res.Data[ "userFightRecords" ].Count ];
		for( int i=0; i<res.Data[ "userFightRecords"].Count; i ++ ) {
			
			m_objRecords[i] 						= (Instantiate(m_objRecordPrefab) as GameObject).GetComponent<ForceBattleRecord>();
			m_objRecords[i].gameObject.transform.parent 		= m_objGrids.transform;
			m_objRecords[i].gameObject.transform.localPosition 	= new Vector3(0, 0, 0);
			m_objRecords[i].gameObject.transform.localScale 	= Vector3.one;
			m_objRecords[i].gameObject.name 		= ( i ).ToString("000"); // 给名字加上索引方便调试
			
			m_objRecords[i].Init( res.Data[ "userFightRecords"][i], this );
		}

		m_objGrids.Reposition();
		RefreshList();
	}

	/// <summary>
	/// Clicking the selected row again does nothing. Otherwise the old row is reset to the normal
	/// background.
	/// </summary>
	public void SelectRecord( ForceBattleRecord obj ) {
		if( obj == m_objSelectRecord )
			return;
			
		 if( m_objSelectRecord != null )
			m_objSelectRecord.Cancel();
		m_objSelectRecord			= obj;
	}
	
	void RefreshList() {
		m_objDraagablePanel.ResetPosition();
		m_objDraagablePanel.ResetPosition();
	}

	void OnClickBack() {
		UISystem.Instance.Backward( gameObject );
	}
}
