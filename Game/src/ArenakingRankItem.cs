/*
 * Fills one arena ranking row from a JSON record (name, rank, score, win rate, avatar and a
 * war-zone badge) and keeps its colliders sized to its background every frame. Init must run
 * before GetNickName, GetUid or GetRank, because those read the record Init stores. Only rows
 * whose record has an "Opponent" id forward clicks upward as "OnClickThieve" and respond to
 * OnCancelSelect broadcasts; rows without one ignore both.
 */
using UnityEngine;
using System;
using LitJson;

public class ArenakingRankItem : MonoBehaviour {

	const int OFFSET_Width = 10;
	public UISprite m_objBackground;
	public UISprite m_sprLeftBG;
	public UILabel m_labelName;
	public UILabel m_labelLevel;
	public UILabel m_labelPoints;
	public UILabel m_labelRank;
    public UILabel m_labelWinRate;
	public UITexture m_objHeaderTex;
	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;

	public UISprite m_objWarZoneUp;
	public StringIDLabel m_labelWarZone;

	JsonData m_JsData;
	string m_strID = string.Empty;
	string m_strOUid = string.Empty;

	public string GetNickName()
	{
		return m_JsData["NickName"].ToString();
	}
	/// <summary>
	/// warzone is the current zone; when the record has "NextWarZone", that value is compared
	/// against it to pick the arrow.
	/// </summary>
	public void Init (int warzone, JsonData data)
	{
		m_JsData = data;
		if (data.Contains ("Opponent")) {
			m_strID = data["Opponent"].ToString();
		}
		m_labelName.text = data["NickName"].ToString();
		if (data.Contains ("OUid")) {
			m_strOUid = data["OUid"].ToString();
		}
		m_labelRank.text = data["Rank"].ToString();
		string rank = data["Rank"].ToString();
		m_labelRank.text = rank;
		// Ranks "1" to "3" get their own sprite, e.g. "icon_rank_2"; every other string, including
		// "10", uses icon_rank_4.
		switch (rank) {
		case "1": 
		case "2":
		case "3": 
			m_sprLeftBG.spriteName = "icon_rank_" + m_labelRank.text;
			break;  
		default:  
			m_sprLeftBG.spriteName ="icon_rank_4";
			break;  
		}
		int warzone_old = warzone;
		if (data.Contains ("NextWarZone")) {
			// int.Parse throws if NextWarZone is not an integer string.
			warzone_old = int.Parse(data["NextWarZone"].ToString());
		}
		// For example, with warzone 3, NextWarZone "4" gives "top", "2" gives "down", and an equal
		// or absent value hides the badge.
		if (warzone_old > warzone) {
			m_objWarZoneUp.spriteName = "top";
		} else if(warzone_old < warzone) {
			m_objWarZoneUp.spriteName = "down";
		} else {
			m_objWarZoneUp.gameObject.SetActive(false);
		}
		// The clamp to 1..6 happens after the arrow is chosen, so NextWarZone 9 still shows "top"
		// but labels it warzone_6.
		if (warzone_old < 1) {
			warzone_old = 1;
		}
		if (warzone_old > 6) {
			warzone_old = 6;
		}
		m_labelWarZone.stringID = "warzone_" + warzone_old.ToString();
		m_labelPoints.text = data["Score"].ToString();
        m_labelWinRate.text = data ["WinRate"].ToString () + "%";

		// The avatar loads asynchronously, so the texture is set some time after Init returns.
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), delegate(UnityEngine.Object texture) {
			m_objHeaderTex.mainTexture = (texture as Texture);
		});

	    if(string.IsNullOrEmpty (m_strID))
		{
			Active();
		}
		else {
			Cancel();
		}

	
	}

    void Update()
    {
        // The big collider is the background's size plus 10 units of padding above and below, with
        // its center shifted right by half the width; e.g. scale 400x80 gives size 400x100 and
        // center (200, 10). The small collider is re-centered at half its width in the same way.
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 2 * OFFSET_Width, m_objBigCollider.size.z);
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2, OFFSET_Width, m_objBigCollider.center.z);
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }	

	public void Cancel() {
	}

	public void Active() {
	}

	public string GetUid()
	{
		 return m_JsData["uid"].ToString();
	}

	public string GetRank()
	{
		return m_JsData["Rank"].ToString();
	}




	public void OnClickRecord() {
		if(string.IsNullOrEmpty (m_strID))
		{
			return;
		}
		SendMessageUpwards("OnClickThieve", m_strID, SendMessageOptions.RequireReceiver);
	}

	//对手被选之后
	public 	void OnCancelSelect(string id)
	{
		// Rows without an opponent id are left alone; the row whose id matches calls Active, and
		// every other opponent row calls Cancel.
		if(!string.IsNullOrEmpty (m_strID))
		{
			if(m_strID == id)
			{
				Active();
			}
			else{
				Cancel();
			}
		}
	}
}
