/*
 * Confirmation box with a text field that reports through its own two-argument callback rather
 * than the inherited one: cancel gives 0 and an empty string, confirm gives 1 with the typed text,
 * or 2 and an empty string when nothing was typed.
 */
using UnityEngine;

public class Agree_Cancel_Input_MsgBox : UIMessageBox
{
    public delegate void MessageBoxCallback2(int ret ,string txt);
    /// <summary>
    /// Set only through SetCallback2; while it is null the buttons just close the box.
    /// </summary>
    protected Agree_Cancel_Input_MsgBox.MessageBoxCallback2 m_pfunCallback2;

    public UIInput m_input;
    public GameObject info;
    public StringIDLabel m_pobjLabel;

    public void Init(string strInfo_id)
    {
        m_pobjLabel = info.GetComponent<StringIDLabel>();
        m_pobjLabel.stringID = strInfo_id;
    }

    public void Format(string[] paramList)
    {
        m_pobjLabel.Format(paramList);
    }

    public void SetCallback2(MessageBoxCallback2 cb)
    {
        m_pfunCallback2 = cb;
    }

    void OnCancelButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);
        if (null != m_pfunCallback2)
            m_pfunCallback2(0,string.Empty);
    }

    void OnSureButton()
    {
        UISystem.Instance.DestroyMessageBox(this.gameObject);

        if (string.IsNullOrEmpty(m_input.text)) //输入为空的情况
        {
            if (null != m_pfunCallback2)
                m_pfunCallback2(2, string.Empty);
        }
        else if (null != m_pfunCallback2)
        {
            m_pfunCallback2(1, m_input.text);
        }
          
    }
}
