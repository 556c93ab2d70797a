using UnityEngine;

/// <summary>
/// Panel over the tournament screen showing an event's detail text; closing destroys it.
/// </summary>
public class EventDetailInterface : MonoBehaviour
{
    public UILabel m_labelContent;

    public void Init(string content)
    {
        m_labelContent.text = content;
    }

    void OnClickClose()
    {
        Destroy(gameObject);
    }
}
