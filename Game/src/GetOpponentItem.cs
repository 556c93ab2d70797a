/*
 * Shows one opponent row. Init fills the name, rank, score, win rate, zone sprite, avatar and a
 * win or fail flag from the opponent's JSON, and keeps that JSON for the getters. A click sends
 * the row's Opponent ID up to GetOpponent.OnClickThieve, whose broadcast comes back through
 * OnCancelSelect to switch the highlight.
 */
using System;
using UnityEngine;
using LitJson;

public class GetOpponentItem : MonoBehaviour
{
	public UISprite m_objBackground;
	public GameObject m_objSelect;

	public UILabel m_labelName;
	public UILabel m_labelLevel;
	public UILabel m_labelPoints;
	public UILabel m_labelRank;
	public UISprite m_objWarZone;
	public UILabel m_labelWinRate;

	public UITexture m_objHeaderTex;

	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;

	public GameObject m_objWinFlag;
	public GameObject m_objFailFlag;

	/// <summary>
	/// Opponent JSON kept for GetNickName, GetUid and GetRank.
	/// </summary>
	private JsonData m_JsData;
	private string m_strID = string.Empty;
	private string m_strOUid = string.Empty;


	public string GetNickName()
	{
		return m_JsData["NickName"].ToString ();
	}
	public void Init(JsonData data)
	{
		
		m_JsData = data;
		if (data.Contains("Opponent"))
		{
			m_strID = data["Opponent"].ToString();
		}
		m_labelName.text = data["NickName"].ToString();
		
		if (data.Contains("OUid"))
		{
			m_strOUid = data["OUid"].ToString();
		}
		m_labelRank.text = data["Rank"].ToString();
		if(data.Contains("WarZone"))
		{
			m_objWarZone.spriteName = "jjc" + data["WarZone"].ToString();
		}
		m_labelPoints.text = data["Score"].ToString();
		m_labelWinRate.text = data["WinRate"].ToString() + "%";
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString() , data["Sex"].ToString()),  (UnityEngine.Object texture) =>

		                         {
			m_objHeaderTex.mainTexture = texture as Texture;
			
		});
		
		string flag = string.Empty;
		if (data.Contains("Flag"))
		{
			flag = data["Flag"].ToString();
		}
		
		// Flag "1" shows the win marker and "2" shows the fail marker; any other value, or a
		// missing Flag, shows neither.
		if (flag == "1")
		{
			m_objWinFlag.SetActive(true);
			m_objFailFlag.SetActive(false);
		}
		else if (flag == "2")
		{
			m_objWinFlag.SetActive(false);
			m_objFailFlag.SetActive(true);
		}
		else
		{
			m_objWinFlag.SetActive(false);
			m_objFailFlag.SetActive(false);
		}

		// A row without an Opponent ID is drawn selected and ignores clicks, because OnClickRecord
		// and OnCancelSelect both skip it.
		if (string.IsNullOrEmpty(m_strID) == true)
		{
			Active();
		}
		else
		{
			Cancel();
		}
	}

	void Update()
	{
		// Fits the big collider to the background every frame, adding 20 to the height and
		// centring x at half the width. For example, a 300 x 100 background gives a size of 300 x
		// 120 and a centre of (150, 10).
		m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20f, m_objBigCollider.size.z);
		m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2.0f, 10.0f, m_objBigCollider.center.z);

		m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2.0f, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
	}

	public void Cancel()
	{
		m_objSelect.active = false;
	}
	
	public void Active()
	{
		m_objSelect.active = true;
	}

    public string GetUid()
    {
        // The lowercase "uid" key differs from the "OUid" key read in Init.
        return m_JsData["uid"].ToString();
    }

    public string GetRank()
    {
        return m_JsData["Rank"].ToString();
    }

    public void OnClickRecord()
	{
		if (string.IsNullOrEmpty(m_strID) == true)
		{
			return;
		}
		SendMessageUpwards("OnClickThieve", m_strID, SendMessageOptions.RequireReceiver);
	}

	public void OnCancelSelect(string id)
	{
		if (string.IsNullOrEmpty(m_strID) == false)
		{
			if (m_strID == id)
			{
				Active();
			}
			else
			{
				Cancel();
			}
		}
	}
}
