/*
 * One row of the ranking list: Init fills the labels, rank badge and avatar from a JSON entry and
 * keeps that entry so the getters can read NickName, Uid and Rank later. The source string picks
 * which score frame is shown. Clicking a row highlights it and, for sources containing "UserInfo",
 * hands it to the StarExpeditionRanking on the interface object, which clears the previous row's
 * highlight.
 */
using UnityEngine;

using LitJson;

public class StarExpeditionRankBattleTarget : MonoBehaviour
{
    public UISprite m_objBackground;
    public UISprite m_sprLeftBG;

    public GameObject m_objHighlight;
    public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelRate;
    public UILabel m_labelRank;
    public UITexture m_objHeaderTex;
    public UITexture rate1;
    public UITexture rate2;

    private JsonData m_JsData = null;

    private GameObject m_objInterface = null;

    private string m_strSource;

    /// <summary>
    /// Returns null until Init has stored an entry.
    /// </summary>
    public string GetNickName()
    {
        return m_JsData == null ? null : m_JsData["NickName"].ToString();
    }

    /// <summary>
    /// Rows are recycled while scrolling, so Init can run many times on one row; each call replaces
    /// the stored entry, which changes what the getters return.
    /// </summary>
    public void Init(JsonData data, GameObject Interface, string source)
    {
        m_JsData = data;
        m_strSource = source;
        m_objInterface = Interface;

        m_labelName.text = data["NickName"].ToString();
        m_labelLevel.text = data["Level"].ToString();

        // Entries without Scores leave the rate label and both frames as they were; with Scores,
        // source "UserInfo1" shows rate1 and anchors the label to it, and any other source uses
        // rate2.
        if (data.Contains("Scores"))
        {
            m_labelRate.text = data["Scores"].ToString();

            if (source == "UserInfo1")
            {
                rate1.gameObject.SetActive(true);
                rate2.gameObject.SetActive(false);
                m_labelRate.GetComponent<UIAnchor>().widgetContainer = rate1;
            }
            else
            {
                rate1.gameObject.SetActive(false);
                rate2.gameObject.SetActive(true);
                m_labelRate.GetComponent<UIAnchor>().widgetContainer = rate2;
            }
        }
                    
        m_labelRank.text = data["Rank"].ToString();

        string rank = data["Rank"].ToString();
        m_labelRank.text = rank;

        // Ranks "1" to "3" get their own badge, e.g. rank "2" gives icon_rank_2; every other
        // value, including ranks above 3, uses icon_rank_4.
        switch (rank)
        {
            case "1":
            case "2":
            case "3":
                m_sprLeftBG.spriteName = "icon_rank_" + m_labelRank.text;
                break;

            default:
                m_sprLeftBG.spriteName = "icon_rank_4";
                break;
        }

        ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString()),
                (texture) => m_objHeaderTex.mainTexture = texture as Texture);
    }

    public void Cancel()
    {
        m_objHighlight.SetActive(false);
    }

    public void Active()
    {
        m_objHighlight.SetActive(true);
    }

    public string GetUid()
    {
        return m_JsData == null ? null : m_JsData["Uid"].ToString(); ;
    }

    public string GetRank()
    {
        return m_JsData == null ? null : m_JsData["Rank"].ToString();
    }

    /// <summary>
    /// Highlights this row first, then lets the ranking screen unhighlight whichever row was
    /// selected before.
    /// </summary>
    public void OnClickRecord()
    {
        Active();
        if (m_strSource.Contains("UserInfo"))
            m_objInterface.GetComponent<StarExpeditionRanking>().SelectRecord(this);   
    }

    private void OnClickAvatar()
    {
        PlayerInfo.ShowOther(GetUid(), true);
    }
}
