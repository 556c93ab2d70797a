/*
 * List row that shows a server name, keeps a selected flag and swaps its background sprite to
 * match. A click reports the row's ID upward only while it is not selected.
 */
using UnityEngine;
using System.Timers;

public class LoginServerElement : MonoBehaviour
{
    public UISprite m_sprBackground;
    public UILabel m_labelServerName;
    private bool m_bIsSelect = false;

    /// <summary>
    /// Stays -1, with an empty ID, until setServer is called.
    /// </summary>
    private int m_n32Index = -1;
    private string m_strID = string.Empty;

    public void setServer(int index, string id, string name, bool isSelect)
    {
        m_n32Index = index;
        m_strID = id;
        m_labelServerName.text = name;
        // A false isSelect resets the background and flag, so reused rows drop any old highlight.
        if (isSelect)
        {
            // Passing the row's own ID always takes the selected branch.
            OnSelectServer(m_strID);
        }
        else
        {
            m_bIsSelect = false;
            m_sprBackground.spriteName = "background_stimina";
        }
    }

    void OnClick()
    {
        if (m_bIsSelect == false)
        {
            // With RequireReceiver, Unity logs an error if no ancestor handles
            // OnClickServerElement.
            SendMessageUpwards("OnClickServerElement", m_strID, SendMessageOptions.RequireReceiver);
        }
    }

    /// <summary>
    /// An ID that is not this row's clears the highlight, so the same ID can be sent to every row.
    /// </summary>
    void OnSelectServer(string id)
    {
        if (id.Equals(m_strID))
        {
            m_bIsSelect = true;
            m_sprBackground.spriteName = "background_star";
        }
        else
        {
            m_bIsSelect = false;
            m_sprBackground.spriteName = "background_stimina";
        }
    }
}
