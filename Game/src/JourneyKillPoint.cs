/*
 * Popup that requests a journey's point awards from the game server and shows five award rows, a
 * total, the boss name coloured by grade, and the point targets reached. Init sends the request
 * and starts the loading indicator; OnAckGetJourneyPoint ends it and either destroys the popup on
 * failure or fills the labels. Reached targets are kept as one underscore-joined string, which
 * OnClickClose splits again to queue one BonusShow entry per target before refreshing the parent
 * JourneyInterface and destroying the popup.
 */
using System;
using UnityEngine;
using LitJson;

public class JourneykillPoint : MonoBehaviour
{
    public UILabel m_labelTitle;

	public StringIDLabel m_strlabel0;
	public StringIDLabel m_strlabel1;
	public StringIDLabel m_strlabel2;
	public StringIDLabel m_strlabel3;
	public StringIDLabel m_strlabel4;

	public UILabel m_label0;
	public UILabel m_label1;
	public UILabel m_label2;
	public UILabel m_label3;
    public UILabel m_label4;
	public UILabel m_labelTotal;

    /// <summary>
    /// Reached point targets joined with '_', e.g. "3_5_7"; empty when none were reported, which
    /// makes OnClickClose skip the bonus display.
    /// </summary>
    private string m_strAchievePointsTarget = string.Empty;

    public void Init(string userJourneyId)
    {
        WWWForm form = new WWWForm();
        form.AddField("userJourneyId", userJourneyId);
        GameServer.Instance.Request("Journey.php?do=GetJourneyPointReward", form, OnAckGetJourneyPoint);
        UISystem.Instance.StartLoading(null);
    }

    private void OnAckGetJourneyPoint(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(null);
        if (res.NetError || !res.Success)
        {
            Destroy(gameObject);
            return;
        }

        JsonData jd = res.Data;

        // Each award row follows the same rule: a value other than the string "0" colours the
        // caption and shows the number, while "0" greys the caption and blanks the value.
        if (jd["pointAward"]["kill"].ToString() != "0")
        {
            m_strlabel0.color = new Color(0.1f, 0.9f, 0.83f, 1);
            m_label0.text = jd["pointAward"]["kill"].ToString();
        }
        else
        {
            m_strlabel0.color = new Color(0.5f, 0.5f, 0.5f);
            m_label0.text = string.Empty;
        }

        if (jd["pointAward"]["finder"].ToString() != "0")
        {
            m_strlabel1.color = new Color(0.1f, 0.9f, 0.83f, 1);
            m_label1.text = jd["pointAward"]["finder"].ToString();
        }
        else
        {
            m_strlabel1.color = new Color(0.5f, 0.5f, 0.5f);
            m_label1.text = string.Empty;
        }

        if (jd["pointAward"]["mvp"].ToString() != "0")
        {
            m_strlabel2.color = new Color(0.1f, 0.9f, 0.83f, 1);
            m_label2.text = jd["pointAward"]["mvp"].ToString();
        }
        else
        {
            m_strlabel2.color = new Color(0.5f, 0.5f, 0.5f);
            m_label2.text = string.Empty;
        }

        if (jd["pointAward"]["lastAttack"].ToString() != "0")
        {
            m_strlabel3.color = new Color(0.1f, 0.9f, 0.83f, 1);
            m_label3.text = jd["pointAward"]["lastAttack"].ToString();
        }
        else
        {
            m_strlabel3.color = new Color(0.5f, 0.5f, 0.5f);
            m_label3.text = string.Empty;
        }

        if (jd["pointAward"]["card"].ToString() != "0")
        {
            m_strlabel4.color = new Color(0.1f, 0.9f, 0.83f, 1);
            m_label4.text = jd["pointAward"]["card"].ToString();
        }
        else
        {
            m_strlabel4.color = new Color(0.5f, 0.5f, 0.5f);
            m_label4.text = string.Empty;
        }

        // The total is shown as sent, even when every row is zero.
        m_labelTotal.text = jd["pointAward"]["totalPoint"].ToString();

        // Grade picks an NGUI colour tag prefixed to the boss nickname; a grade outside 1 to 5
        // leaves the title unchanged, and a non-numeric grade makes int.Parse throw.
        switch (int.Parse(jd["bossInfo"]["Grade"].ToString()))
        {
            case 1:
                m_labelTitle.text = "[ffffd0]" + jd["bossInfo"]["NickName"].ToString();
                break;
            case 2:
                m_labelTitle.text = "[00ff00]" + jd["bossInfo"]["NickName"].ToString();
                break;
            case 3:
                m_labelTitle.text = "[0000ff]" + jd["bossInfo"]["NickName"].ToString();
                break;
            case 4:
                m_labelTitle.text = "[ff00ff]" + jd["bossInfo"]["NickName"].ToString();
                break;
            case 5:
                m_labelTitle.text = "[fff000]" + jd["bossInfo"]["NickName"].ToString();
                break;
        }
        if ( jd.Contains("achievedPointsTarget") )
        {
            // Appends every entry but the last followed by '_', then the last without one, so [3,
            // 5, 7] becomes "3_5_7" and an empty array adds nothing.
            for (int i = 0; i < jd["achievedPointsTarget"].Count - 1; ++i)
            {
                m_strAchievePointsTarget = m_strAchievePointsTarget + jd["achievedPointsTarget"][i].ToString() + "_";
            }
            if (jd["achievedPointsTarget"].Count != 0)
            {
                m_strAchievePointsTarget += jd["achievedPointsTarget"][jd["achievedPointsTarget"].Count - 1].ToString();
            }
        }
    }

    private void OnClickClose()
    {
        if (!string.IsNullOrEmpty(m_strAchievePointsTarget))
        {
            // Splitting "3_5_7" yields three entries, queued as JourneyPointLevel_3,
            // JourneyPointLevel_5 and JourneyPointLevel_7.
            string[] strTagetLevel = m_strAchievePointsTarget.Split('_');
            for (int i = 0; i < strTagetLevel.Length; ++i)
            {
                BonusShow.AddBonus("JourneyPointLevel_" + strTagetLevel[i]);
            }
            // Refreshing and destroying wait for the bonus display's callback, so the parent
            // updates only after the rewards were shown; the parent must carry a JourneyInterface
            // component.
            BonusShow.Show(ret =>
            {
                gameObject.transform.parent.GetComponent<JourneyInterface>().Refresh();
                Destroy(gameObject);
            });
        }
        else
        {
            gameObject.transform.parent.GetComponent<JourneyInterface>().Refresh();
            Destroy(gameObject);
        }
    }
}
