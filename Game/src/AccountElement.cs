/*
 * Shows one account entry in a list. setAccount fills the label, keeps the id and passport data,
 * can light the background, and tints the entry for UserPassportData.PP_GS_USER_NAME yellow. A
 * click reports the id to a parent object.
 */
using UnityEngine;
using LitJson;

public class AccountElement : MonoBehaviour
{
    public UISprite m_sprBackground;
    public UILabel m_labelServerName;

    private int m_n32Index = -1;
    private string m_strID = string.Empty;
    private bool m_bIsSelect = false;

    private JsonData m_Passprot;
	
    public void setAccount(int index, string id, JsonData passPort, bool isSelect)
    {
        m_n32Index = index;
        m_strID = id;

        m_labelServerName.text = id;

        m_Passprot = passPort;
        if (isSelect)
        {
            // id equals m_strID here, so selecting only turns the background on; when isSelect is
            // false, setAccount leaves the background as it was.
            OnSelectServer(m_strID);
              
        }
        m_labelServerName.color = (id == UserPassportData.PP_GS_USER_NAME) ? Color.yellow : Color.white;
    }

    private void OnClick()
    {
        if(m_strID == UserPassportData.PP_GS_USER_NAME)
        {
            return;
        }
        if (!m_bIsSelect)
        {
            // Any ancestor component with an OnClickAccountElement method receives the id; the
            // PP_GS_USER_NAME entry returns above and never reports.
            SendMessageUpwards("OnClickAccountElement", m_strID);
        }
    }

    private void OnSelectServer(string id)
    {
        m_sprBackground.gameObject.SetActive(id.Equals(m_strID));
    }
}    
