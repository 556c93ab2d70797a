/*
 * Lists the server's strategy records for one stage as a grid of ButtonStageRecord rows. Init
 * posts the stage ID and star count to the normal or nightmare endpoint. The reply builds one row
 * per entry once the prefab has loaded.
 */
using UnityEngine;

public class StageRecordUI : UILayer {
	public UIGrid m_pobjGrid;

	private GameObject m_pobjButtonPrefab;
	private int m_n32StarCount;

	protected override void OnLoad (UISystem.Navigation op)
	{
		// The loading state set here ends in OnGetStageRecord, where a failed reply also leaves
		// the screen.
		op.startLoading = true;
	}
	
	public void Init(bool CurrentIsNightmare ,string stageID,int starCount )
	{
		m_n32StarCount = starCount;
		WWWForm form = new WWWForm();
		form.AddField("MapStageDetailId",stageID);
		form.AddField("Star",starCount);
		if (CurrentIsNightmare) {
			GameServer.Instance.Request("mapstagehard.php?do=GetStrategy",form, OnGetStageRecord);
		} else {
			GameServer.Instance.Request("mapstage.php?do=GetStrategy",form, OnGetStageRecord);
		}
	}
	
	private void OnGetStageRecord ( GameServer.Response ret )
	{
		UISystem.Instance.OnLoadOK( gameObject );
		if( false == ret.Success )
		{
			UISystem.Instance.Backward( gameObject );
			return;
		}
		
		ResourceSystem.LoadAsync( "GUI/MapStage/Prefabs/ButtonStageRecord", delegate( Object prefab )
		{
			for( int i = 0; i < ret.Data.Count; ++ i )
			{
				GameObject clone = Instantiate(prefab) as GameObject;
				clone.transform.parent = m_pobjGrid.transform;
				clone.transform.localPosition = Vector3.zero;
				clone.transform.localScale = Vector3.one;
				ButtonStageRecord br = clone.GetComponent<ButtonStageRecord>();
				// Each row gets the next star level, e.g. 2 stars passes 3.
				br.Init( ret.Data[i] ,m_n32StarCount+1);
			}

			m_pobjGrid.Reposition();
		});
	}

	private void OnReturn ()
	{
		UISystem.Instance.Backward( gameObject );
	}
}
