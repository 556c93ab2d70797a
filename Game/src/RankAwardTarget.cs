/*
 * One award row. It shows the rank, an amount and the card name found through ChipId, loads that
 * card's head image, and resizes its colliders to the background each frame.
 */
using UnityEngine;

public class RankAwardTarget : MonoBehaviour
{
    public UILabel m_labelRank;
    public UILabel m_labelRes;
    public UITexture m_texHead;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    public UISprite m_objBackground;

    public void Init(LitJson.JsonData data)
    {
        m_labelRank.text = data["Rank"].ToString();
        string name = string.Empty;
        // If no card matches ChipId, the name stays empty and the row still shows the amount.
        CardData card = Singleton<CardDataBase>.Instance.GetCardForID(data["ChipId"].ToString());
        if (card != null)
        {
            name = card.CardName;
        }

        // Example: Amount 5 and a card named N give "5 X N".
        m_labelRes.text = data["Amount"].ToString() + " X " + name;
        ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["ChipId"].ToString()), (texture) =>
        {
            m_texHead.mainTexture = texture as Texture;
        });

        // The English layout moves the rank label to x 400, y 21 and keeps its z.
        if (GameClient.Instance.m_strLanguage == "en")
        {
            m_labelRank.transform.localPosition = new Vector3(400, 21, m_labelRank.transform.localPosition.z);
        }
    }
    void Update()
    {
        // Same collider fitting as HistoryRankTarget: full background width, 20 extra height,
        // centered at half width.
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z);
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z);
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }
}
