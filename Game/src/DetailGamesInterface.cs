/*
 * Shows tournament details for a user. When that user is the local player, it also shows a status
 * notice and a button that leads to friend games. Init stores the data and the day, and
 * OnClickGames reads that day's friend entry from the same data.
 */
using UnityEngine;

public class DetailGamesInterface: UILayer
{
	public StringIDLabel m_strLabelStatus;
	public UISprite m_uiSpriteButtonDetail;

	private string m_strUid;
	private LitJson.JsonData m_JsData;
	private string m_strDay;

	protected override void OnLoad( UISystem.Navigation op )
	{

	}
	public void Init(string uid, string day, LitJson.JsonData data )
	{
		m_strUid = uid;
		m_JsData = data;
		m_strDay = day;
		
		// Only for the local player: entry 0 without "me" shows the not-joined notice, and on day
		// "2" entry 1 without "me" shows the out notice.
		if (uid == UserData.Instance.Info.UID)
		{
			if (!m_JsData[0].Contains("me"))
			{
				m_strLabelStatus.stringID = "cardfightNotJoin";
				m_strLabelStatus.gameObject.SetActive(true);
			}
			else if (day == "2" && !m_JsData[1].Contains("me"))
			{
				m_strLabelStatus.stringID = "cardfightOutMessage";
				m_strLabelStatus.gameObject.SetActive(true);
			}
			
			m_uiSpriteButtonDetail.spriteName = "round_haoyoudesaishi";
		}
	}
	
	public void Init(LitJson.JsonData data)
	{
	}
	
	private void OnBackButton()
	{
		UISystem.Instance.Backward(this.gameObject);
	}
	
	private void OnClickGames()
	{
		// The sprite name works as a flag: only Init for the local player sets it, so for other
		// users this click opens nothing.
		if (m_uiSpriteButtonDetail.spriteName == "round_haoyoudesaishi")
		{
			//自己进行的比赛有对好友战斗的按钮
			UISystem.Instance.CreateWindow("GUI/Arena/Tournament/FriendGamesInterface", delegate(UILayer obj) {
				if (m_JsData[m_strDay].Contains("friend") )
				{
					obj.GetComponent<DynamisCreate>().Init(m_JsData[m_strDay]["friend"]);
				}
			});
		}
	}
}
