/*
 * Message box around AccountRegisterPanel: Init ignores its flag and only initializes the panel,
 * and OnReturn closes the box.
 */
using UnityEngine;

public class AccountRegister : UIMessageBox
{
    public GameObject m_pobjRegisterPanel;

    public void Init(bool isRegister)
    {
        m_pobjRegisterPanel.GetComponent<AccountRegisterPanel>().init();
    }
    #region function

    void OnReturn()
    {
        Cancel();
    }
    #endregion
}
