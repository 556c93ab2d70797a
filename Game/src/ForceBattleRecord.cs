/*
 * One row in the force battle record list, filled from a JSON record. It holds a time, name,
 * level, avatar and win marker. Clicking it highlights the row and tells the owning list, which
 * clears the previous row's highlight. Play also opens the battle window to replay the record by
 * its Id.
 */
using UnityEngine;

public class ForceBattleRecord : MonoBehaviour {

	// 脚本
	public UISprite	m_objBackground;
	public UILabel	m_labelTime;
	public UILabel	m_labelName;
	public UILabel	m_labelLevel;	
	public UITexture m_objHeaderTex;		// 头像
	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;	
	public UISprite	m_objBattleResult;		
	private LitJson.JsonData m_JsData;
	private ForceBattleRecordsInterface m_objInterfaceScript;

	/// <summary>
	/// The avatar texture loads asynchronously, so it appears after Init returns. The script
	/// reference is kept for the selection callback.
	/// </summary>
	public void Init( LitJson.JsonData data, ForceBattleRecordsInterface script ) {
		m_JsData 			= data; 
		m_objInterfaceScript= script;
		m_labelTime.text	= Common.GetTime( data["Time"].ToString()).ToString();
		m_labelName.text	= data["NickName"].ToString();
		m_labelLevel.text	= "LV." + data["Level"].ToString();

		ResourceSystem.LoadAsync( Common.GetCardHeadPath( data["Avatar"].ToString(), data["Sex"].ToString() ), delegate( Object texture ) {
			m_objHeaderTex.mainTexture = texture as Texture; 
		});

		// IsWin may come as a JSON boolean or as a value whose text is "1". Otherwise the result
		// sprite keeps its prefab default.
		if( data["IsWin"].IsBoolean ) {
			if( (bool)data["IsWin"] )
				m_objBattleResult.spriteName	= "win";
		}
		else {
			if( data["IsWin"].ToString() == "1" )
				m_objBattleResult.spriteName	= "win";
		}
	}

	/// <summary>
	/// Resizes colliders every frame to follow the background's scale. The big collider is 20 units
	/// taller than the background, with its left edge at x = 0.
	/// </summary>
	void Update() {
		m_objBigCollider.size		= new Vector3( m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z );
		m_objBigCollider.center		= new Vector3( m_objBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z );
		m_objSmallCollider.center	= new Vector3( m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z );
	}

	public void Cancel() {
		m_objBackground.spriteName	= "background4";
	}
	
	/// <summary>
	/// The row is selected before the replay window opens, so it stays highlighted on return.
	/// </summary>
	void OnClickPlay() {
		OnClickRecord();

		UISystem.Instance.CreateWindow( "GUI/Battle/BattleGround", delegate( UILayer layer ) {
			layer.GetComponent<BattleGroundBase>().StartForceRecord( m_JsData["Id"].ToString(), OnBattleResult );
		});
	}
	
	void OnBattleResult( bool bWin, LitJson.JsonData result ) { 
	}

	void OnClickRecord() { 
		m_objBackground.spriteName	= "background3";
		m_objInterfaceScript.SelectRecord( this );
	}
}
