/*
 * Rotates activity names on a panel every three seconds, sliding the old label up and a new one in
 * from below with two labels that trade roles. Each tick asks the activities entrance for the next
 * ID through a shared index passed by reference, and fades the whole panel out when none is
 * returned.
 */
using UnityEngine;

public class ActivityDisplay : MonoBehaviour
{
    public StringIDLabel m_labText1;
    public StringIDLabel m_labText2;

    private StringIDLabel CurLabel
    {
        get
        {
            return m_bUseLab1 ? m_labText1 : m_labText2;
        }
    }

    ActivitiesEntrance m_activityManager;
    int m_nIndex = 0;
    bool m_bShowPanel = false;
    bool m_bInited = false;
    bool m_bUseLab1 = true;

    Vector3 m_vecUp = new Vector3(0, 35, 0);
    Vector3 m_vecDown = new Vector3(0, -35, 0);
    public void Init(ActivitiesEntrance activity)
    {
        if (m_bInited)
            return;

        m_bInited = true;
        m_activityManager = activity;

        InvokeRepeating("ShowNextActivity", 0, 3);        
    }

    bool ShowPanel
    {
        get { return m_bShowPanel; }
        set
        {
            if (m_bShowPanel == value)
                return;

            m_bShowPanel = value;

            TweenAlpha.Begin(gameObject, 0.7f, value ? 1 : 0);
            TweenAlpha.Begin(m_labText1.transform.parent.gameObject, 0.7f, value ? 1 : 0);
        }
    }

    void ShowNextActivity()
    {       
        string strName = m_activityManager.GetNextActivityID(ref m_nIndex);

        ShowPanel = !(strName == null);
        if (!ShowPanel)
            return;

        // The outgoing label tweens up to y=35 before the flag flips; afterwards CurLabel names
        // the other label, which takes the new text, jumps to y=-35 and slides to zero.
        TweenPosition.Begin(CurLabel.gameObject, 0.6f, m_vecUp);

        m_bUseLab1 = !m_bUseLab1;


        CurLabel.stringID = strName;



        CurLabel.transform.localPosition = m_vecDown;
        TweenPosition.Begin(CurLabel.gameObject, 0.6f, Vector3.zero);
    }
}
