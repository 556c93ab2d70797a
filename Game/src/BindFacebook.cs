/*
 * A UI layer for binding the account to a social login: on load it picks the bind type ("vk" when
 * the language is "ru", otherwise "facebook"), fills the name field from the user info and reads
 * whether that type is already bound. chgPassportPlayerPrefs adds or removes the type from the
 * stored login types.
 */
using UnityEngine;

public class BindFacebook : UILayer
{
    private bool m_bIsBind = false;
  	public UIInput m_objName;
	public UIInput m_objPwd;

	private string m_strBindType = "facebook";

    protected override void OnLoad(UISystem.Navigation op)
    {
        if (GameClient.Instance.m_strLanguage == "ru")
		{
			m_strBindType = "vk";
		}
		
        if (null != UserData.Instance.Info)
        {
            m_objName.text = UserData.Instance.Info.UserName;
        }

        m_bIsBind = UserPassportData.isBindType(m_strBindType);
    }

    void OnClickCancel()
    {
        UISystem.Instance.Backward(gameObject);
    }

	void OnClickOK()
	{
		// Only "en" and "ru" are handled here; any other language makes the OK button do nothing.
		if (GameClient.Instance.m_strLanguage == "en")
		{
			OnClickOK_facebook();
		}
		else if (GameClient.Instance.m_strLanguage == "ru")
		{
			OnClickOK_vk();
		}
	}

    void OnClickOK_facebook()
    {
        string strPwd = m_objPwd.text;
    }

	void OnClickOK_vk()
	{
		string strPwd = m_objPwd.text;
    }

    void chgPassportPlayerPrefs(bool isBind)
    {
        if (isBind)
        {
            UserPassportData.addLoginType(m_strBindType);
        }
        else
        {
            UserPassportData.delLoginType(m_strBindType);
        }
    }
}
