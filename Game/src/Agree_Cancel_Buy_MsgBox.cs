/*
 * Three-button box: Init sets the localized message, optionally formatted, and each button
 * destroys the box, then passes 0 (cancel), 1 (confirm) or 2 (recharge) to the inherited callback.
 * The Xbox B press acts as cancel.
 */
using UnityEngine;

public class Agree_Cancel_Buy_MsgBox : UIMessageBox
{
    public StringIDLabel m_pobjLabel;

    public void Init(string stringID, string[] paramList)
    {
        m_pobjLabel.stringID = stringID;
        // A null list leaves the string unformatted, which is what the one-argument Init relies
        // on.
        if (paramList != null)
        {
            m_pobjLabel.Format(paramList);
        }
    }

    public void Init(string stringID)
    {
        Init(stringID, null );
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

    void OnClickReChargeButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
        if (null != m_pfunCallback)
            m_pfunCallback(2);
    }

    protected override void OnXboxKey(UILayer.KeyEvent env)
    {
        if (env.key == UILayer.XboxKeyCode.B && env.pressDown)
        {
            OnCancelButton();
        }
        base.OnXboxKey(env);
    }
}
