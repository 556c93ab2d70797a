using UnityEngine;

/// <summary>
/// A progress bar drawn with a sliced sprite: value 0..1 sets the foreground's width as that part
/// of its full width.
/// </summary>
public class SlicedProgressBar : MonoBehaviour
{
    public Transform m_pobjForeground;
    private float m_fFullWidth = -1f;
    private float m_fValue = 1f;

    public float value
    {
        get { return m_fValue; }
        set
        {
            m_fValue = Mathf.Clamp01(value);
            if (m_pobjForeground == null)
                return;
            if (m_fFullWidth < 0f)
                m_fFullWidth = m_pobjForeground.localScale.x;
            Vector3 scale = m_pobjForeground.localScale;
            scale.x = m_fFullWidth * m_fValue;
            m_pobjForeground.localScale = scale;
        }
    }
}
