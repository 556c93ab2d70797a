/*
 * Fills one ranking row from a JSON entry and reports clicks back to PeakArenaRankInterface, which
 * tracks the selected row. The row highlights itself on click, and the interface cancels the
 * previous row. Init also highlights a row whose Uid matches the current selection, because rows
 * are reused as the list scrolls.
 */
using UnityEngine;
using LitJson;
public class PeakArenaRankTarget : MonoBehaviour
{

    public UISprite m_objBackground;

    public UILabel m_labelName;
    public UILabel m_labelLevel;
    public UILabel m_labelRate;
    public UILabel m_labelCnt;
    public UILabel m_labelRank;
    public UITexture m_objHeaderTex;
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;

    JsonData m_JsData;
    private PeakArenaRankInterface m_interface;

    public string GetNickName()
    {
        return m_JsData["NickName"].ToString();
    }

    public void Init(JsonData data, string currentUid, PeakArenaRankInterface script)
    {
        m_JsData = data;
        m_interface = script;

        m_labelName.text = data["NickName"].ToString();
        m_labelLevel.text = data["Level"].ToString();

        // The win rate is an integer percentage rounded down. With no games it shows "--" instead
        // of dividing by zero. Example: 2 wins and 1 loss give 200 / 3 = 66%.
        int playCount = int.Parse(data["Win"].ToString()) + int.Parse(data["Lose"].ToString());

        if (int.Parse(data["Win"].ToString())==0 && int.Parse(data["Lose"].ToString())==0)
        {
            m_labelRate.text = "--";
        }
        else
        {
            m_labelRate.text = (int.Parse(data["Win"].ToString()) * 100 / playCount).ToString() + "%";
        }
        m_labelCnt.text = playCount.ToString();
        m_labelRank.text = data["Rank"].ToString();
        string strFile = Common.GetCardHeadPath(data["Avatar"].ToString(), data["Sex"].ToString());
        ResourceSystem.LoadAsync(strFile, delegate(UnityEngine.Object texture)
        {
            m_objHeaderTex.mainTexture = texture as Texture;
        });
        if (data["Uid"].ToString() == currentUid)
        {
            m_objBackground.spriteName = "background3";
        }
        else
        {
            m_objBackground.spriteName = "background4";
        }
    }

    void Update()
    {
        // Each frame the big collider spans x from 0 to the background width and is 20 taller than
        // the background, centred 10 above the origin. The small collider is shifted so its left
        // edge sits at x 0. Example: a width of 400 gives a centre x of 200.
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 20, m_objBigCollider.size.z);
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2, 10, m_objBigCollider.center.z);
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }

    /// <summary>
    /// 取消选择
    /// </summary>
    public void Cancel()
    {
        m_objBackground.spriteName = "background4";
    }

    /// <summary>
    /// 更换选择品
    /// </summary>
    public void Active()
    {
        m_objBackground.spriteName = "background3";
    }

	public string GetUid()
	{
		return m_JsData["Uid"].ToString();
	}

    public string GetRank()
    {
        return m_JsData["Rank"].ToString();
    }
	public void OnClickRecord()
	{
		Active();
		if (m_interface)
		{
			m_interface.SelectRecord(this);
		}
	}
}
