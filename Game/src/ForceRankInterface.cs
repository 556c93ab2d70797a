/*
 * A ranking window that asks the server for up to 150 rank entries. It shows them through a fixed
 * pool of 10 row objects that are recycled as the panel scrolls. Each pool slot holds a logical
 * row index. Update moves slots from one end of the pool to the other, places them at -index *
 * cellHeight, and fills them from the stored rankList. The window tracks the selected entry by uid
 * rather than by object, because recycled rows change which entry they show.
 */
using UnityEngine;
using System.Collections.Generic;

public class ForceRankInterface : UILayer {

	/// <summary>
	/// Pairs a reused row object with the rankList index it currently shows. The list is kept
	/// sorted by that index.
	/// </summary>
	class Item
	{
		public int m_n32Index;
		public GameObject m_pobjGameObject;
	}
	
	public UIGrid m_objGrids;
	public GameObject m_objForceRankItem;
	
	private ForceRankItem m_objSelectRecord;
	private UIDraggablePanel m_objDraggablePanel;
	private UIPanel m_objPanel;
	private List<Item> m_objRecords = new List<Item>();
	private LitJson.JsonData m_JsData;
	private float m_fOrignalY;
	private float m_fLastY;
	private string m_strSelectUdid;
	
	protected override void OnLoad( UISystem.Navigation op ) {
		m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		m_objPanel = m_objDraggablePanel.gameObject.GetComponent<UIPanel>();
		
		op.startLoading = true;
		WWWForm wf = new WWWForm();
		wf.AddField("Amount", "150");
		wf.AddField("StartRank", "1");
		GameServer.Instance.Request( "forceBattle.php?do=GetRankList", wf, OnAckGetRank );	
	}
	
	/// <summary>
	/// Both the first load and the My Rank / Top buttons land here, so the old pool is destroyed
	/// before a new one is built.
	/// </summary>
	void OnAckGetRank( GameServer.Response res ) {
		if( res.NetError || !res.Success ) {
			UISystem.Instance.OnLoadOK( gameObject );
			UISystem.Instance.Backward( gameObject );
			return;
		}
		
		if( m_objRecords.Count != 0 ) {
			for( int i=0; i<m_objRecords.Count; i++ ) {
				Destroy(m_objRecords[i].m_pobjGameObject);
			}
			m_objRecords.Clear();
		
			// Destroy takes effect at the end of the frame. Detaching keeps the old rows out of
			// the Reposition call below.
			m_objGrids.gameObject.transform.DetachChildren();
		}
		
		m_strSelectUdid = null;
		m_JsData = res.Data[ "rankList"];
		// Always builds 10 slots. Slots past the end of rankList are hidden, and the first entry
		// is passed to its OnClickRecord.
		for( int i=0; i<10; i ++ ) {
			
			var obj			= (Instantiate(m_objForceRankItem) as GameObject);
			obj.transform.parent 		= m_objGrids.transform;
			obj.transform.localPosition 	= new Vector3(0, 0, 0);
			obj.transform.localScale 	= Vector3.one;
			obj.name 		= ( i ).ToString("000"); // 给名字加上索引方便调试
			if( i < res.Data["rankList"].Count )
			{
				obj.GetComponent<ForceRankItem>().Init( res.Data[ "rankList"][i], gameObject );
				if( i == 0 )
					obj.GetComponent<ForceRankItem>().OnClickRecord();
			}
			else
			{
				obj.SetActive(false);
			}
			
			Item en 	= new Item();
			en.m_n32Index = i;
			en.m_pobjGameObject = obj;
			
			m_objRecords.Add( en );
		}

		m_objGrids.Reposition();
		// Resets the scroll offset and clip center so that m_fOrignalY is the zero point for the
		// recycling math in Update.
		m_objDraggablePanel.transform.localPosition = Vector3.zero;
		m_objPanel.clipRange	= new Vector4( 0, 0, m_objPanel.clipRange.z, m_objPanel.clipRange.w );
		m_fOrignalY				= m_objPanel.transform.localPosition.y;
		m_fLastY				= m_objPanel.transform.localPosition.y;
		UISystem.Instance.OnLoadOK( gameObject );
	}
	
	/// <summary>
	/// Linear search over the pool. It returns null when the uid is empty or the entry has scrolled
	/// out of every slot.
	/// </summary>
	GameObject findSelectGameObject( string uid ) {
		if( string.IsNullOrEmpty( uid ) )
			return null;
		for( int i=0; i<m_objRecords.Count; i ++ ) {
			if( m_objRecords[i] == null )
				continue;
			if( uid == m_objRecords[i].m_pobjGameObject.GetComponent<ForceRankItem>().GetUid() )
				return m_objRecords[i].m_pobjGameObject;
		}
		return null;
	}

	/// <summary>
	/// Only the old row that is still in the pool gets Cancel. An entry that has scrolled out has
	/// nothing to reset.
	/// </summary>
	public void SelectRecord( ForceRankItem obj ) {
		if( obj == null )
			return;
		ForceRankItem newform = obj.GetComponent<ForceRankItem>();
		if( newform.GetUid() == m_strSelectUdid )
			return;
			
		if( m_strSelectUdid != newform.GetUid() && m_strSelectUdid != null ) {
			GameObject oldObj = findSelectGameObject(m_strSelectUdid);
			if( oldObj ) {
				ForceRankItem oldform = oldObj.GetComponent<ForceRankItem>();
				oldform.Cancel();
			}
		}
		m_strSelectUdid = newform.GetUid();
	}
	
	/// <summary>
	/// When scrolling up, slots whose index is under (offset / cellHeight) - 2 move to the end.
	/// With cellHeight 100 and an offset of 750, the limit is 7 - 2 = 5, so slots 0..9 become
	/// 5..14. When scrolling down, the limit is that value + 10, and slots above it move to the
	/// front. An offset of 300 gives 11, so 12, 13 and 14 become 4, 3 and 2.
	/// </summary>
	void Update() {
		if( m_objRecords.Count < 2 )
			return;
		if( m_fLastY < m_objPanel.transform.localPosition.y ) {
			float dt				= m_objPanel.transform.localPosition.y - m_fOrignalY;
			int index				= (int)(dt / m_objGrids.cellHeight);
			m_fLastY				= m_objPanel.transform.localPosition.y;

			index					-= 2;
			
			while( m_objRecords[0].m_n32Index < index ) {
				var	record			=  m_objRecords[0];
				m_objRecords.RemoveAt( 0 );
				
				record.m_n32Index	= m_objRecords[m_objRecords.Count - 1].m_n32Index + 1;
				m_objRecords.Add( record );
				record.m_pobjGameObject.transform.localPosition = new Vector3( 0, -record.m_n32Index * m_objGrids.cellHeight, 0 );
				// Indices below 0 or past the data stay in place but are hidden. They count as
				// pool slots so the 10-slot window stays contiguous.
				if(record.m_n32Index >= m_JsData.Count ||record.m_n32Index < 0)
				{
					record.m_pobjGameObject.SetActive(false);
					continue;
				}
				else
				{
					record.m_pobjGameObject.SetActive(true);
					record.m_pobjGameObject.GetComponent<ForceRankItem>().Init( m_JsData[record.m_n32Index], gameObject );
				}
			}
		}
		else if( m_fLastY > m_objPanel.transform.localPosition.y ) {
			float dt				= m_objPanel.transform.localPosition.y - m_fOrignalY;
			int index				= (int)(dt / m_objGrids.cellHeight);
			m_fLastY				= m_objPanel.transform.localPosition.y;
			index					-= 2;
			index					+= 10;
			
			while( m_objRecords[m_objRecords.Count - 1].m_n32Index > index ) {
				var	record			=  m_objRecords[m_objRecords.Count - 1];
				m_objRecords.RemoveAt( m_objRecords.Count - 1 );
				
				record.m_n32Index 	= m_objRecords[0].m_n32Index - 1;
				m_objRecords.Insert( 0, record );
				record.m_pobjGameObject.transform.localPosition = new Vector3( 0, -record.m_n32Index * m_objGrids.cellHeight, 0 );
				if(record.m_n32Index >= m_JsData.Count ||record.m_n32Index < 0)
				{
					record.m_pobjGameObject.SetActive(false);
					continue;
				}
				else
				{
					record.m_pobjGameObject.SetActive(true);
					record.m_pobjGameObject.GetComponent<ForceRankItem>().Init( m_JsData[record.m_n32Index], gameObject );
				}
			}
		}
		m_fLastY = m_objPanel.transform.localPosition.y;
		
	}
	
	void OnClickBack() {
		UISystem.Instance.Backward( gameObject );
	}

	/// <summary>
	/// Sends only Amount and reuses OnAckGetRank. If the request fails, that handler closes the
	/// window.
	/// </summary>
	void OnClickMyRank() {
		WWWForm wf = new WWWForm();
		wf.AddField("Amount","150");

		GameServer.Instance.Request( "forceBattle.php?do=GetMyRankList",wf, OnAckGetRank );	
		UISystem.Instance.StartLoading( gameObject );

	}

	void OnClickTop() {
		WWWForm wf = new WWWForm();
		wf.AddField("Amount", "150");
		wf.AddField("StartRank", "1");
		GameServer.Instance.Request( "forceBattle.php?do=GetRankList",wf, OnAckGetRank );
		UISystem.Instance.StartLoading( gameObject );
	}

	void OnClickRecords() { 
		UISystem.Instance.CreateWindow( "GUI/PowerBattle/ForceBattleRecordsInterface" );
	}
}
