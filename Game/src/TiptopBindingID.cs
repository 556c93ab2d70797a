/*
 * A real-name ID binding dialog; the phone row is hidden at Start. OnSureButton sends the name and
 * ID number to BindIDCard. On success it requests the real-name award, refreshes MainInterface's
 * bind check if the root window has that component, shows a success message and closes.
 */
using UnityEngine;

public class TiptopBindingID : UIMessageBox
{
    public UIInput m_objName;
    public UIInput m_objID;
    public UIInput m_objPhone;
    public GameObject m_gameobjPhone;

    void Start()
    {
        m_gameobjPhone.gameObject.SetActive(false);
    }

    void OnCancelButton()
    {
        Cancel();
    }

    void OnSureButton()
    {
        string realName = m_objName.text;
        string idCard = m_objID.text;
        PP.PassportAccount.BindIDCard(UserPassportData.UserName, idCard, realName, new PP.PassportCallback((callback) =>
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (!callback.Success)
            {
                return;
            }
            // OnGetAward only ends loading. Cancel below runs before that reply arrives.
            GameServer.Instance.Request("realnameaward.php?do=Default", null, OnGetAward);
            MainInterface mainInterface = UISystem.Instance.RootWindow.GetComponent<MainInterface>();
            if (mainInterface)
            {
                mainInterface.CheckBindIDCard();
            }
            PP.PassportServer.ShowPassportError("bindIDSuccess");
            Cancel();
        }));
    }

    void OnGetAward(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
    }
}
