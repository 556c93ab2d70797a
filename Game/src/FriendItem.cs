/*
 * Fills one friend row from its JSON entry and claims that friend's points when tapped. Init
 * stores the entry and the owning list object. OnClickPoint sends a claim for the entry's
 * friendId, and OnAckGetPoint queues the reward and the reached targets for display, then asks the
 * owning FriendContribution to refresh. Update resizes two colliders to the background every
 * frame.
 */
using System;
using LitJson;
using UnityEngine;
public class FriendItem : MonoBehaviour
{
	private GameObject m_objParent;
	private JsonData m_Jsdata;
	public UILabel m_labelName;
	public UILabel m_labelLevel;
	public UILabel m_labelCurPoint;
	public UILabel m_labelContributePoitn;
	public UITexture m_tex;
	public GameObject m_objUIBackground;

	public BoxCollider m_objBigCollider;
	public BoxCollider m_objSmallCollider;
	
	public void Init(JsonData data,GameObject obj)
    {
		m_Jsdata = data;
		m_objParent = obj;
		m_labelName.text = data["nickName"].ToString();
		m_labelContributePoitn.text = data["contributePoint"].ToString();
		m_labelCurPoint.text = data["totalPoint"].ToString();
		m_labelLevel.text = data["level"].ToString();
		// The avatar arrives asynchronously, so the previous texture stays until the new one
		// loads.
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["avatar"].ToString()), (asset) => {
			m_tex.mainTexture = asset as Texture;
		});
	}

	void Update()
	{
		// The larger collider is 20 units taller than the background, with its center raised by
		// 10. Both colliders are centered at half the background width, so they span its full
		// width.
		m_objBigCollider.size = new Vector3(m_objUIBackground.transform.localScale.x, m_objUIBackground.transform.localScale.y + 20, m_objBigCollider.size.z);
		m_objBigCollider.center = new Vector3(m_objUIBackground.transform.localScale.x/2, 10, m_objBigCollider.center.z);

		m_objSmallCollider.size = new Vector3(m_objUIBackground.transform.localScale.x, m_objUIBackground.transform.localScale.y, m_objSmallCollider.size.z);
		m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x/2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
	}

	private void OnClickPoint()
	{
		WWWForm form = new WWWForm();
		form.AddField("friendUid", m_Jsdata["friendId"].ToString());
		GameServer.Instance.Request("Journey.php?do=GetContributePoints", form, OnAckGetPoint);
		UISystem.Instance.StartLoading(null);
	}

	void OnAckGetPoint(GameServer.Response res)
    {
		// Loading closes before the error check, so it also goes away on failure.
		UISystem.Instance.OnLoadOK(null);

		if ( res.NetError || !res.Success) return;
		
		BonusShow.AddBonus("JourneyPoint_"+res.Data["point"].ToString());
		
		if(res.Data.Contains("achievedPointsTarget"))
		{
			string classes=string.Empty;
			// Targets are joined with '_' between them and none after the last: [3, 5] becomes
			// "3_5", which splits back into 3 and 5.
			for (int i = 0; i < res.Data["achievedPointsTarget"].Count-1; i++)
				classes += res.Data["achievedPointsTarget"][i].ToString() + "_";
			
			if(res.Data["achievedPointsTarget"].Count != 0)
				classes += res.Data["achievedPointsTarget"][res.Data["achievedPointsTarget"].Count-1].ToString();
			
			if(!string.IsNullOrEmpty(classes))
			{
				string[] fenpin = classes.Split(new char[]{'_'});

				for (int i = 0; i < fenpin.Length; ++i)
					BonusShow.AddBonus("JourneyPointLevel_"+fenpin[i]);
			}
		}

		// m_objParent must carry a FriendContribution; its list reloads after the bonus display
		// calls back.
		BonusShow.Show((int callback) => {
			m_objParent.GetComponent<FriendContribution>().Refresh();
        });
	}

}
