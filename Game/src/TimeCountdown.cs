/*
 * Counts down whole seconds from the value given to setTime, measured against real time since
 * startup, so Time.timeScale does not affect it. While counting, Update recomputes the remaining
 * time every frame and writes it through the format string. Once the time drops below zero it
 * clamps to 0, stops, and calls the optional callback once.
 */
using UnityEngine;

public class TimeCountdown : MonoBehaviour {

    public StringIDLabel m_labelTimeTxt;
    private float m_fSTime;
    private int m_n32Total;
    private int m_n32Time;
    /// <summary>
    /// Format passed to Common.SecondToStrTime. The two-argument setTime replaces it for later
    /// calls as well.
    /// </summary>
    private string m_strFormat = "HH:mm:ss";
    public delegate void TimeCallback();
    protected TimeCallback m_pfunCallback;

    public int NowTime { get { return m_n32Time; } }
  

    private bool m_bCounting = false;
    /// <param name="time">秒</param>
    public void setTime(int time)
    {
        m_bCounting = true;
        // Cancels any pending Invoke of UpdateTime, because counting is driven from Update.
        if (IsInvoking("UpdateTime"))
        {
            CancelInvoke("UpdateTime");
        }
        m_fSTime = Time.realtimeSinceStartup;
        m_n32Total = time;
        m_n32Time = time;
        
        // A negative start shows 0, but m_n32Total keeps the negative value, so the first update
        // ends the count and fires the callback.
        if (m_n32Time < 0)
        {
            m_n32Time = 0;
        }
        if (m_labelTimeTxt != null)
            m_labelTimeTxt.text = Common.SecondToStrTime(m_n32Time, m_strFormat);
        
    }

    public void SetCallback(TimeCallback callback)
    {
        m_pfunCallback = callback;
    }

    public void setTime(int time,string format)
    {
        m_strFormat = format;
        setTime(time);
    }

    void Update()
    {
        if (m_bCounting)
        {
            UpdateTime();
        }
    }

    void UpdateTime()
    {
        // Elapsed time is truncated to whole seconds. For example, a total of 90 with 12.7 s
        // elapsed gives 78.
        m_n32Time = m_n32Total - (int)(Time.realtimeSinceStartup - m_fSTime);
        // Stops only below zero, so 0 stays on screen for about a second before the callback runs.
        if (m_n32Time < 0)
        {
            m_bCounting = false;
            m_n32Time = 0;
            if (m_labelTimeTxt != null)
                m_labelTimeTxt.text = Common.SecondToStrTime(0, m_strFormat);

            if (m_pfunCallback != null)
            {
                m_pfunCallback();
            }
            // fire off your done action
        }
        else
        {
            if(m_labelTimeTxt!=null)
            m_labelTimeTxt.text = Common.SecondToStrTime(m_n32Time, m_strFormat);
        }
    }
}
