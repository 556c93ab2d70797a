/*
 * One row of a ranking list. Init fills the labels and the avatar from a JSON entry and picks a
 * badge by rank. Update keeps the two colliders sized to the background every frame, and the
 * avatar click opens that player's info.
 */
using UnityEngine;

public class HistoryRankTarget : MonoBehaviour
{
    public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelFloors;
    public UILabel m_labelRank;
    public UITexture m_texHead;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    public UISprite m_objBackground;
    public UISprite m_objLevelBG;

    public string UID { get; protected set; }

    public void Init(LitJson.JsonData data)
    {
        // UID is set only when the entry has Uid; otherwise it stays at its previous value, which
        // is null on a fresh row.
        if (data.Contains("Uid"))
        {
            UID = data["Uid"].ToString();
        }

        m_labelName.text = data["NickName"].ToString();
        m_labelLevel.text = data["Level"].ToString();
        m_labelFloors.text = data["Layer"].ToString();
        m_labelRank.text = data["Rank"].ToString();
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()), (texture) =>
        {
            m_texHead.mainTexture = texture as Texture;
        });
        // Ranks 1 to 3 get their own badge sprites; every other value, including non-numeric text,
        // gets icon_rank_4.
        if (data["Rank"].ToString() == "1")
        {
            m_objLevelBG.spriteName = "icon_rank_1";
        }
        else if (data["Rank"].ToString() == "2")
        {
            m_objLevelBG.spriteName = "icon_rank_2";
        }
        else if (data["Rank"].ToString() == "3")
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
        // Example: a background scaled to 600 by 80 gives a big collider of 600 by 100 centered at
        // (300, 10), so it extends from the left edge.
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z);
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z);
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }
    void OnClickAvatar()
    {
        PlayerInfo.ShowOther(UID, true);
    }
}
