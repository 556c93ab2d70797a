/*
 * Two-button box with a localized message; Init fetches the label from info, so Format should
 * follow Init, and the buttons pass 0 (cancel) or 1 (confirm) to the inherited callback.
 */
using UnityEngine;

public class Agree_Cancel_MsgBox : UIMessageBox
{
    public GameObject info;
    public StringIDLabel m_pobjLabel;

    public void Init(string strInfo_id)
    {
        m_pobjLabel = info.GetComponent<StringIDLabel>();
        m_pobjLabel.stringID = strInfo_id;
    }

    public void Format(params string[] paramList)
    {
        m_pobjLabel.Format(paramList);
    }

    void OnCancelButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
        if (null != m_pfunCallback)
            m_pfunCallback(0);
    }

    void OnSureButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
        if (null != m_pfunCallback)
            m_pfunCallback(1);
    }
}
