/*
 * Shows the arena rules and a countdown from a JSON record, switches the two hint labels when time
 * runs out, and opens the draft window in non-hall mode. UpdateSchedule raises a static flag on
 * UIArenakingEnterGame before closing this window.
 */
using UnityEngine;
using LitJson;

public class UIArenakingRule : UILayer {

    public StringIDLabel m_labelOrder;
    public StringIDLabel m_labelLevel;
    public StringIDLabel m_labelCard;
    public StringIDLabel m_labelCost;
    public StringIDLabel m_labelRune;

    public TimeCountdown m_time;
    public StringIDLabel m_labelHine1;
    public StringIDLabel m_labelHine2;

    JsonData m_Data;
    protected override void OnLoad(UISystem.Navigation op)
    {
    }


    public void Init(JsonData data)
    {
        SetData(data);
    }


    public void OnCreateGroup()
    {
        UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingGetCard", delegate(UILayer layer)
            {
                UIArenakingGetCard uigc = layer.GetComponent<UIArenakingGetCard>();
                uigc.Init(m_Data,false);
            });
    }


    /// <summary>
    /// The countdown callback sets the same hints as the time &lt;= 0 branch, so the labels read
    /// the same whether time was already up or ran out on screen.
    /// </summary>
    void SetData(JsonData data)
    {
        m_Data = data;
        m_labelOrder.text = data["Rule"]["Order"].ToString();
        m_labelLevel.text = data["Rule"]["Level"].ToString();
        m_labelCard.text = data["Rule"]["Card"].ToString();
        m_labelCost.text = data["Rule"]["Cost"].ToString();
        setRules(data["Rule"]["Rune"].ToString(), data["usableRuneIds"].ToString());


        int time = int.Parse(data["RestTime"].ToString());
        m_time.setTime(time);
        m_time.SetCallback(() =>
        {
            m_labelHine1.stringID = "pvpGameNoTimeTitle";
            m_labelHine2.stringID = "pvpGameStartTips";
        });

        if (time > 0)
        {
            m_labelHine1.stringID = "pvpTimeTips";
            m_labelHine2.stringID = "pvpGameNotStartTips";
        }
        else
        {
            m_labelHine1.stringID = "pvpGameNoTimeTitle";
            m_labelHine2.stringID = "pvpGameStartTips";
        }
    }

    /// <summary>
    /// Joins the rune names of the underscore-separated ids with commas after the prefix text. An
    /// id with no rune data still leaves its comma, e.g. three ids with an unknown middle one give
    /// "A,,C".
    /// </summary>
    void setRules(string tex ,string ids)
    {
        string strRules = string.Empty;
        string[] idss = ids.Split('_');

        for (int i =0 ;i < idss.Length; i++ )
        {
            if(i!=0)
            {
                strRules += ",";
            }
            RuneData rData = Singleton<RuneDataBase>.Instance.GetRuneForID(idss[i]);
            if(rData != null)
            {
                strRules += rData.RuneName;
            }
        }

        m_labelRune.text = tex + strRules;
    }
    void OnGUICancel()
    {
        UISystem.Instance.Backward(this.gameObject);

    }

    /// <summary>
    /// Sets the flag before closing, so it is already raised when this window goes back.
    /// </summary>
    public void UpdateSchedule()
    {
        UIArenakingEnterGame.m_bUpdateSchedule = true;
        UISystem.Instance.Backward(this.gameObject);
    }
}
