using UnityEngine;

/// <summary>
/// "Working" dots on a label: while rolling, the label shows one, two, three dots in turn.
/// </summary>
public class RollingDots : MonoBehaviour
{
    public float m_fInterval = 0.4f;
    private bool m_bRolling;
    private float m_fNext;
    private int m_n32Dots;

    public void StartRoll()
    {
        m_bRolling = true;
        m_n32Dots = 0;
        m_fNext = 0f;
    }

    public void StopRoll()
    {
        m_bRolling = false;
        UILabel label = GetComponent<UILabel>();
        if (label != null)
            label.text = string.Empty;
    }

    void Update()
    {
        if (!m_bRolling || Time.time < m_fNext)
            return;
        m_fNext = Time.time + m_fInterval;
        m_n32Dots = m_n32Dots % 3 + 1;
        UILabel label = GetComponent<UILabel>();
        if (label != null)
            label.text = new string('.', m_n32Dots);
    }
}
