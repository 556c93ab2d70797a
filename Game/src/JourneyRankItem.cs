/*
 * Displays one ranking row from a JSON entry, either as a player (type 0: name, level, points,
 * avatar) or as a guild (type 1: guild name, leader, points, emblem). It also keeps its colliders
 * sized to the row background every frame. The same row object can be initialized again with
 * another entry, so Init rewrites the labels, the texture and the rank badge each time.
 */
using UnityEngine;

using LitJson;

public class JourneyRankItem : MonoBehaviour
{
    public UISprite m_objBackground;
    public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelPoints;
    public UILabel m_labelRank;
	public UITexture			m_objHeaderTex;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    public UITexture m_objLevel;
    public UISprite m_objLevelBG;

    /// <summary>
    /// The entry last passed to Init; the getters read it, so they must not be called before Init.
    /// </summary>
    private JsonData m_JsData;
    private GameObject m_objInterface;

    private int m_Type;

    public string GetNickName()
    {
        return m_JsData["nickName"].ToString();
    }

    public void Init(JsonData data, GameObject Interface, int type)
    {
        m_JsData = data;
        m_objInterface = Interface;
        m_Type = type;
        if (m_Type == 0)
        {
            m_objLevel.gameObject.SetActive(true);
            m_labelName.text = data["nickName"].ToString();
            m_labelLevel.text = data["level"].ToString();
            m_labelPoints.text = data["point"].ToString();
            m_labelRank.text = data["rank"].ToString();

            // The avatar loads asynchronously and is assigned when it arrives, after Init has
            // returned.
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["avatar"].ToString(), data["sex"].ToString()), (Object texture) => { m_objHeaderTex.mainTexture = texture as Texture; });

        }
        else
        {
            // Guild rows hide the level texture; the player branch turns it back on if the
            // row is later set up as a player row.
            m_objLevel.gameObject.SetActive(false);
            m_labelName.text = data["legionName"].ToString();
            m_labelLevel.text = LanguageSystem.Instance.IDTable.GetUIString("legionHead")+": "+data["headName"].ToString();
            m_labelPoints.text = data["point"].ToString();
            m_labelRank.text = data["rank"].ToString();


            ResourceSystem.LoadAsync(Common.GetLegionHeadPath(data["emblem"].ToString()), (Object texture) => { m_objHeaderTex.mainTexture = texture as Texture; });
        }
        // Ranks are compared as strings: "1" to "3" each get their own badge, and any other value
        // gets icon_rank_4.
        if (data["rank"].ToString() == "1")
        {
            m_objLevelBG.spriteName = "icon_rank_1";
        }
        else if (data["rank"].ToString() == "2")
        {
            m_objLevelBG.spriteName = "icon_rank_2";
        }
        else if (data["rank"].ToString() == "3")
        {
            m_objLevelBG.spriteName = "icon_rank_3";
        }
        else
        {
            m_objLevelBG.spriteName = "icon_rank_4";
        }
    }

    void Update()
    {
        // The big collider spans the background's scale plus 20 in height, centered at half width
        // and at y 10, so it starts at the row's left edge and extends 20 units higher than the
        // background.
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z);
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2.0f, 10, m_objBigCollider.center.z);

        // Keeps the small collider's left edge at local x 0 whatever its width.
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2.0f, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }

	/// <summary>
	/// Sets the unselected background; Active sets the selected one.
	/// </summary>
	public void Cancel()
	{
		m_objBackground.spriteName	= "background4";
	}

	public void Active()
	{
		m_objBackground.spriteName	= "background3";
    }

    public string GetUid()
    {
        return m_JsData["uid"].ToString();
    }

    public string GetRank()
    {
        return m_JsData["rank"].ToString();
    }

    public void OnClickRecord()
    {
    }

    /// <summary>
    /// Only player rows open a profile, looked up by the entry's uid.
    /// </summary>
    private void OnClickAvatar()
    {
        if (m_Type == 0)
        {
            PlayerInfo.ShowOther(GetUid(), true);
        }
    }

};
