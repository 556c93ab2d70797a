/*
 * Localized box with cancel and recharge buttons; each destroys the box, then passes 0 (cancel) or
 * 1 (recharge) to the inherited callback, and a null parameter list skips formatting.
 */
using UnityEngine;

public class Cancel_Buy_MsgBox : UIMessageBox
{
    public StringIDLabel m_pobjLabel;

    public void Init(string stringID, string[] paramList)
    {
        m_pobjLabel.stringID = stringID;
        if (paramList != null)
        {
            m_pobjLabel.Format(paramList);
        }
    }

    public void Init(string stringID)
    {
        Init(stringID, null);
    }

    void OnCancelButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
        if (null != m_pfunCallback)
            m_pfunCallback(0);
    }

    void OnClickReChargeButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
        if (null != m_pfunCallback)
            m_pfunCallback(1);
    }
}
