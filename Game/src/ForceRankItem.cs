/*
 * One row in the ranking list, filled from a rankList JSON entry: name, level, camp, rank, points
 * and avatar. It keeps the entry so the ranking window can read its uid and track the selection
 * across recycled rows.
 */
using UnityEngine;

public class ForceRankItem : MonoBehaviour {
	// 脚本
	public UISprite	m_objBackground;
	public UILabel	m_labelName;
	public UILabel	m_labelLevel;
	public UILabel 	m_labelType;
	public UILabel  m_labelRank;
	public UILabel  m_labelChievement;
	public UITexture m_objHeaderTex;		// 头像

	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;
	private LitJson.JsonData m_JsData;		
	private GameObject m_objInterface;

	/// <summary>
	/// Reads the stored entry's NickName key, which Init does not read.
	/// </summary>
	public string GetNickName() {
		return m_JsData["NickName"].ToString();
	}
	
	/// <summary>
	/// Can be called again on the same object when the ranking window recycles it. Each call
	/// replaces the stored entry, every label and the avatar.
	/// </summary>
	public void Init( LitJson.JsonData data , GameObject Interface ) {
		m_JsData 				= data;
		m_objInterface			= Interface;
		m_labelName.text		= data["nickName"].ToString();
		m_labelLevel.text		= data["level"].ToString();		
		m_labelType.text		= data["camp"].ToString();
		m_labelRank.text		= data["rank"].ToString();
		m_labelChievement.text	= data["point"].ToString();
		
		ResourceSystem.LoadAsync( Common.GetCardHeadPath( data["avatar"].ToString(), data["sex"].ToString() ), delegate( Object texture ) {
			m_objHeaderTex.mainTexture = texture as Texture; 
		});
	}
	
	/// <summary>
	/// Resizes colliders every frame from the background scale. The big collider is 20 units taller
	/// than the background, with its left edge at x = 0.
	/// </summary>
	void Update() {
		m_objBigCollider.size		= new Vector3( m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z );
		m_objBigCollider.center		= new Vector3( m_objBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z );
		m_objSmallCollider.center	= new Vector3( m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z );
	}

	/// <summary>
	/// Cancel and Active switch between the normal and highlighted background sprites.
	/// </summary>
	public void Cancel() {
		m_objBackground.spriteName	= "background4";
	}
	
	public void Active() {
		m_objBackground.spriteName	= "background3";
	}

	/// <summary>
	/// The uid is the selection key in ForceRankInterface, and it is compared with what
	/// findSelectGameObject reads.
	/// </summary>
	public string GetUid() {
		return m_JsData["uid"].ToString();
	}
	
	public string GetRank() {
		return m_JsData["rank"].ToString();		
	}
	
	public void OnClickRecord() { 
	}

}
