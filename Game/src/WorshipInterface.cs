/*
 * Worship screen that fetches the worship users and hands each one to the Worship entry whose
 * m_strType matches its Type.
 */
using UnityEngine;
using System;

public class WorshipInterface : UILayer
{
	public Worship[] m_szobjWorships;
	
	protected override void OnLoad (UISystem.Navigation op)
	{
		op.startLoading = true;
		RequestData();
	}
	
	/// <summary>
	/// Returns the first entry with a matching type, or null.
	/// </summary>
	Worship GetWorship( string type )
	{
		foreach( Worship w in m_szobjWorships )
		{
			if( w.m_strType == type )
				return w;
		}
		return null;
	}
	
	void RequestData()
	{
		UISystem.Instance.StartLoading( gameObject );
		GameServer.Instance.Request( "worship.php?do=Get" , null , (GameServer.Response ret) => {
			UISystem.Instance.OnLoadOK( gameObject );
			if( ret.Success == false )
			{
				UISystem.Instance.Backward( gameObject );
				return;
			}

			// Users whose type has no entry are skipped. If two users share a type, the later
			// one's Init overwrites the earlier one.
			for ( int i = 0; i < ret.Data["WorshipUsers"].Count; i ++ ) 
			{
				LitJson.JsonData data = ret.Data["WorshipUsers"][i];
				Worship worship = GetWorship( data["Type"].ToString() );
				if( worship == null )
					continue;
				worship.Init( data );
			}
		} );
	}
	
	public void OnClickClose()
	{
		UISystem.Instance.Backward( gameObject );
	}
}
