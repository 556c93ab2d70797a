/*
 * One row of the playground game list. Init fills the title, the description with its time range,
 * and the online count from a game's JSON entry, and turns clicks off by stat. Update sizes the
 * colliders and text width to the row each frame, and clicking the row with id "1" opens the
 * roulette window.
 */
using System;
using UnityEngine;
using LitJson;

public class PlayItemPrefab : MonoBehaviour {

	public BoxCollider m_boxColliderBig;
	public GameObject m_objBackground;
	public StringIDLabel m_strlabelContent;
	public StringIDLabel m_strlabelTitle;
	public BoxCollider m_boxCollider;
	public UISprite m_uiSpriteBackground;
	public StringIDLabel m_strlabelPersons;
	public float m_fStart;
	PlayGroundInterface m_script;
	string m_ID;
	JsonData m_JsData;
	public void Init(PlayGroundInterface script,JsonData data)
	{
		m_script = script;
		m_JsData = data;
		m_ID = data["id"].ToString();
		m_strlabelTitle.text = LanguageSystem.Instance.IDTable.GetUIString("arcade_g"+m_ID+"_name");
		// Description and time range are filled only when stat is not "3"; starttime and endtime
		// are converted through Common.GetTime.
		if(data["stat"].ToString()!="3")
		{
			m_strlabelContent.text = LanguageSystem.Instance.IDTable.GetUIString("arcade_g"+m_ID+"_desc")
				+"\n"+"("+Common.GetTime(data["starttime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss") + "-" +Common.GetTime(data["endtime"].ToString()).ToString("yyyy-MM-dd HH:mm:ss")+")";
		}
		// Any stat other than "1" disables both colliders.
		if(data["stat"].ToString()!="1")
		{
			m_boxColliderBig.enabled = false;
			m_boxCollider.enabled = false;
		}
		// The online count is shown only when the entry has an online value other than "0".
		if(!data.Contains("online")) return;
		if(data["online"].ToString() == "0") return;
		m_strlabelPersons.stringID = "arcade_g"+m_ID+"_online";
		m_strlabelPersons.Format(data["online"].ToString());
	}
	void Update()
	{
		m_boxCollider.center = new Vector3(m_boxCollider.size.x/2,0,-1f);
		// Text width is the background's X scale minus |m_fStart| minus 10; e.g. scale 600 and
		// m_fStart -40 give 550.
		m_strlabelContent.lineWidth = (int)(m_objBackground.transform.localScale.x - Mathf.Abs(m_fStart) -10);
		m_boxColliderBig.center = new Vector3(m_boxCollider.gameObject.transform.localScale.x/2,0,0);
		m_boxColliderBig.size = new Vector3(m_boxCollider.gameObject.transform.localScale.x,m_boxCollider.gameObject.transform.localScale.y+40,1);
	}
	public string GetID()
	{
		// Returns an empty string before Init, so ID comparisons never get null.
		if(m_ID == null) return string.Empty;
		return m_ID;
	}
	void OnClickItem()
	{
		if(m_ID == "1")
		{
			UISystem.Instance.CreateWindow("GUI/PlayGround/Roulette/Roulette");
		}
	}
}
