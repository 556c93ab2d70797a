/*
 * Shows one revenge-list row. Init copies a battle record's name, score, challenger, time and
 * avatar into labels and shows a win or loss flag. A click forwards the record's "Opponent" value
 * to a parent NetSRevenge handler, and records without that key do nothing.
 */
using UnityEngine;
using LitJson;

public class ArenakingRevengeListItem : MonoBehaviour {

	public UISprite m_objBackground;
	public UILabel m_labelName;
	public UILabel m_labelPoints;
	public UILabel m_labelRank;
	public UILabel m_labelTime;
	public UITexture m_objHeaderTex;
	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;
	public GameObject m_objWinFlag;
	public GameObject m_objFailFlag;

	JsonData m_JsData;
	string m_strUrl = string.Empty;
	string m_strID = string.Empty;
	string m_strOUid = string.Empty;
		
	public string GetNickName()
	{
		return m_JsData["NickName"].ToString();
	}
	
	//IsWin 0 无，1 为胜利，2 为失败
	public void Init (JsonData data)
	{
		m_JsData = data;
		m_strID = data ["BattleId"].ToString ();
		m_labelName.text = data["NickName"].ToString();
		// The rank label shows Score and the points label shows Challenger.
		m_labelRank.text = data["Score"].ToString();	
		m_labelPoints.text = data["Challenger"].ToString();
		m_labelTime.text = data["Time"].ToString();

		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), delegate(UnityEngine.Object texture) {
			m_objHeaderTex.mainTexture = (texture as Texture);
		});
		
		string vicStr = data ["IsWin"].ToString ();
		// "1" shows the win flag, "2" shows the loss flag, and any other value, including "0",
		// hides both.
		if (vicStr == "1") {
			m_objWinFlag.SetActive(true);
			m_objFailFlag.SetActive(false);
		} else if(vicStr == "2"){
			m_objWinFlag.SetActive(false);
			m_objFailFlag.SetActive(true);
		} else {
			m_objWinFlag.SetActive(false);
			m_objFailFlag.SetActive(false);
		}



		m_strUrl = data ["Url"].ToString ();
	}

	public void OnClickRecord() {
		if (m_JsData.Contains ("Opponent")) {
			// With RequireReceiver, Unity logs an error if no ancestor handles NetSRevenge.
			SendMessageUpwards("NetSRevenge", m_JsData["Opponent"].ToString(), SendMessageOptions.RequireReceiver);
		}
	}
}
