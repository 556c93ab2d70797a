/*
 * StepTo records where to start, the target and the start time. Each Update then moves the shown
 * number linearly toward the target and calls back once when it arrives. SetCurrent and SetUnknown
 * stop any step that is running.
 */
using System;
using UnityEngine;

/// <summary>
/// A number on a label that counts to a new value over time (StepTo) or jumps (SetCurrent); the
/// label shows "?" while the number is hidden (SetUnknown).
/// </summary>
public class TweenNumber : MonoBehaviour
{
    private int m_n32Current;
    private int m_n32Max;
    private int m_n32From;
    private int m_n32To;
    private float m_fStart;
    private float m_fDuration;
    private bool m_bStepping;
    private Action m_pfunOnFinish;

    private UILabel Label { get { return GetComponent<UILabel>(); } }

    public void SetMax(int max)
    {
        m_n32Max = max;
    }

    public void SetCurrent(int value)
    {
        m_bStepping = false;
        m_n32Current = value;
        Show();
    }

    public void SetUnknown()
    {
        m_bStepping = false;
        if (Label != null)
            Label.text = "?";
    }

    public void StepTo(int to, float duration, Action onFinish)
    {
        // The step starts from the current number, so a StepTo during a step continues from what
        // is shown. After SetUnknown it starts from the last number, not from "?".
        m_n32From = m_n32Current;
        m_n32To = to;
        m_fStart = Time.time;
        m_fDuration = duration;
        m_pfunOnFinish = onFinish;
        m_bStepping = true;
    }

    void Update()
    {
        if (!m_bStepping)
            return;
        // For example, a step from 10 to 20 over 2 seconds gives, at 0.5 s, t = 0.25; the cast
        // turns 2.5 into 2, so 12 is shown. A duration of zero or less jumps straight to the
        // target on the first Update.
        float t = m_fDuration <= 0f ? 1f : Mathf.Clamp01((Time.time - m_fStart) / m_fDuration);
        m_n32Current = m_n32From + (int)((m_n32To - m_n32From) * t);
        Show();
        if (t >= 1f)
        {
            m_bStepping = false;
            // Cleared before the call, so a StepTo made inside the callback keeps its own
            // callback.
            Action cb = m_pfunOnFinish;
            m_pfunOnFinish = null;
            if (cb != null)
                cb();
        }
    }

    private void Show()
    {
        if (Label != null)
            Label.text = m_n32Current.ToString();
    }
}
