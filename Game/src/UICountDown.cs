using System;
using UnityEngine;

/// <summary>
/// A seconds countdown on a label; when it reaches zero it hides itself and calls back.
/// </summary>
public class UICountDown : MonoBehaviour
{
    private float m_fEnd;
    private Action m_pfunOnFinish;

    public void Init(int seconds, Action onFinish)
    {
        m_fEnd = Time.time + seconds;
        m_pfunOnFinish = onFinish;
        gameObject.SetActive(true);
        Show(seconds);
    }

    void Update()
    {
        int left = Mathf.CeilToInt(m_fEnd - Time.time);
        if (left > 0)
        {
            Show(left);
            return;
        }
        gameObject.SetActive(false);
        Action cb = m_pfunOnFinish;
        m_pfunOnFinish = null;
        if (cb != null)
            cb();
    }

    private void Show(int seconds)
    {
        UILabel label = GetComponent<UILabel>();
        if (label != null)
            label.text = seconds.ToString();
    }
}
