/*
 * Fills one ranking row from a rank entry: the nicknames of up to three members, the used time
 * formatted by Common.SecondToStrTime, and the rank.
 */
using UnityEngine;
using LitJson;

public class CoopMazeRankItem : MonoBehaviour
{
    public UILabel m_labelName01;
    public UILabel m_labelName02;
    public UILabel m_labelName03;
    public UILabel m_labelTime;
    public UILabel m_labelRank;
    private JsonData m_JsData;
    
    public void Init(JsonData data)
    {
        m_JsData = data;
        // All three names are cleared first so that a reused row with fewer members does not keep
        // names from its previous entry. Members beyond the third are not shown.
        m_labelName01.text = string.Empty;
        m_labelName02.text = string.Empty;
        m_labelName03.text = string.Empty;
        if (data["Member"].Count >= 1)
        {
            m_labelName01.text = data["Member"][0]["NickName"].ToString();
        }
        if (data["Member"].Count >= 2)
        {
            m_labelName02.text = data["Member"][1]["NickName"].ToString();
        }
        if (data["Member"].Count >= 3)
        {
            m_labelName03.text = data["Member"][2]["NickName"].ToString();
        }

        m_labelTime.text = Common.SecondToStrTime(int.Parse(data["UseTime"].ToString()));
        m_labelRank.text = data["Rank"].ToString();
    }
}
