/*
 * Shows one row of the day's ranking. Init fills the labels, picks the rank badge and loads the
 * avatar from one JSON entry. Update resizes the colliders every frame so they follow the
 * background's scale. Clicking the avatar opens player info for the stored UID.
 */
using UnityEngine;
using LitJson;

public class TodayRankTarget : MonoBehaviour
{
  	public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelFloors;
    public UILabel m_labelTime;
	public UILabel m_labelRank;
    public UITexture m_texHead;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    public UISprite m_objBackground;
    public UISprite m_objLevelBG;
	public string UID { get; protected set; }
    
    public void Init(JsonData data)
    {
		// UID is set only when "Uid" is present; otherwise it keeps its earlier value, which is
		// null if it was never set.
		if(data.Contains("Uid")){
			UID = data["Uid"].ToString();
		}
		
        m_labelName.text = data["NickName"].ToString();
		m_labelLevel.text = data["Level"].ToString();
        m_labelFloors.text = data["Layer"].ToString();
        m_labelTime.text = data["FinishedTime"].ToString();
		m_labelRank.text = data["Rank"].ToString();
		ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(),data["Sex"].ToString()),(UnityEngine.Object texture)=>{
			m_texHead.mainTexture = texture as Texture;
        });
		
		// Ranks "1" to "3" get their own badge; every other rank uses icon_rank_4.
		if (data["Rank"].ToString()=="1")
		{
			m_objLevelBG.spriteName="icon_rank_1";
		}
		else if (data["Rank"].ToString()=="2")
		{
			m_objLevelBG.spriteName="icon_rank_2";
		}
		else if (data["Rank"].ToString()=="3")
		{
			m_objLevelBG.spriteName="icon_rank_3";
		}
		else
		{
			m_objLevelBG.spriteName="icon_rank_4";
		}
    }
    
    void Update()
    {
        // The big collider matches the background's scale plus 20 in height and is offset by half
        // the width. For a 400x80 background the size is 400x100 with center (200,10), covering x
        // 0..400 and y -40..60.
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z);
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z);

        // The small collider is recentered at half its own width, so it spans from x 0 to its
        // width.
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }
    
    void OnClickAvatar()
    {
		PlayerInfo.ShowOther(UID,true);
    }
}
