/*
 * Row for AccountLogin_ServerSelect that shows a server name and an arrow for the selected state.
 * It sends its ID upward on every click, even when already selected, and the picker sets selection
 * through selected and unSelected.
 */
using UnityEngine;
using System.Timers;

public class ServerSelectElement : MonoBehaviour
{
    public UITexture arrow;
    public UILabel serverName;
    public bool m_bIsSelect = false;

    public int m_n32Index = -1;
    /// <summary>
    /// Public so the picker can compare it against the clicked ID.
    /// </summary>
    public string m_strID = string.Empty;

    public void setServer(int index, string id, string name, bool isSelect)
    {
        m_n32Index = index;
        m_strID = id;
        serverName.text = name;
        if (isSelect)
        {
            selected();
        }
        else
        {
            unSelected();
        }
    }

    void OnClick()
    {
        SendMessageUpwards("OnClickServerElement", m_strID, SendMessageOptions.RequireReceiver);
    }

    public void selected()
    {
        arrow.gameObject.SetActive(true);
        m_bIsSelect = true;
    }

    public void unSelected()
    {
        arrow.gameObject.SetActive(false);
        m_bIsSelect = false;
    }
}
