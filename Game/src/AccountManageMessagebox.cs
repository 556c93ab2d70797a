/*
 * Account management box with three tabs (register, find password, alter password), each made of a
 * panel and a background sprite. A tab handler shows its own panel and gives its background the
 * select sprite at depth 3, while the other tabs get the unselect sprite at depth 1. Init opens
 * find-password by default, or register when asked, and initializes the register panel. For
 * language "en" it hides the find-password button and forces the register tab. The two OK handlers
 * check their fields, then call the passport service behind a loading indicator.
 */
using UnityEngine;

public class AccountManageMessagebox : UIMessageBox
{
    public UIButton m_pobjRegister;
    public UISprite m_pobjRegisterBG;
    public UIButton m_pobjFindPassword;
    public UISprite m_pobjFindPasswordBG;
    public UIButton m_pobjAlterPassword;
    public UISprite m_pobjAlterPasswordBG;
    public GameObject m_pobjRegisterPanel;
    public GameObject m_pobjFindPanel;
    public GameObject m_pobjAlterPanel;
    public UIInput m_objAccount;
    public UIInput m_objAccount0;
    public UIInput m_objPassword1;
    public UIInput m_objPassword2;
    public UIInput m_objPasswordOld;
    //is background is bright
    private string select = "rect_lanseyeqian1";
    private string unselect = "rect_shenlanseyeqian1";

    public void Init(bool isRegister)
    {
        m_pobjRegisterPanel.gameObject.SetActive(false);
        m_pobjFindPanel.gameObject.SetActive(true);
        m_pobjAlterPanel.gameObject.SetActive(false);
        //bg
        m_pobjRegisterBG.spriteName = unselect;
        // Depth 3 against 1 draws the active tab's background above the other two.
        m_pobjRegisterBG.depth = 1;
        m_pobjFindPasswordBG.spriteName = select;
        m_pobjFindPasswordBG.depth = 3;
        m_pobjAlterPasswordBG.spriteName = unselect;
        m_pobjAlterPasswordBG.depth = 1;
        if (isRegister)
        {
            m_pobjRegisterPanel.gameObject.SetActive(true);
            m_pobjFindPanel.gameObject.SetActive(false);
            m_pobjAlterPanel.gameObject.SetActive(false);
            //bg
            m_pobjRegisterBG.spriteName = select;
            m_pobjRegisterBG.depth = 3;
            m_pobjFindPasswordBG.spriteName = unselect;
            m_pobjFindPasswordBG.depth = 1;
            m_pobjAlterPasswordBG.spriteName = unselect;
            m_pobjAlterPasswordBG.depth = 1;
        }

        // This runs on every Init whatever the tab, so the server-list request always starts.
        m_pobjRegisterPanel.GetComponent<AccountLogin_Register>().init();
        // For "en", the OnRegister call below overrides an isRegister of false.
        if (GameClient.Instance.m_strLanguage == "en")
        {
            m_pobjFindPassword.gameObject.SetActive(false);
            m_pobjRegister.gameObject.SetActive(true);
            m_pobjRegister.gameObject.transform.localPosition = new Vector3(-159, m_pobjRegister.gameObject.transform.localPosition.y, m_pobjRegister.gameObject.transform.localPosition.z);
            OnRegister();
        }
        else
        {
            // In other languages the register button is hidden, but the register panel still shows
            // when isRegister is true.
            m_pobjRegister.gameObject.SetActive(false);
        }
         
    }

    #region function

    /// <summary>
    /// Uses m_objAccount0, not m_objAccount. The account needs at least 4 characters and the old
    /// password only needs to be non-empty. The new password needs at least 4 characters and must
    /// equal the confirmation field.
    /// </summary>
    void OnClickAlterPwdOk()
    {
        string name = this.m_objAccount0.text;
        if (string.IsNullOrEmpty(name))
        {
            PP.PassportServer.ShowPassportError("passport_accountEmpty");
            return;
        }

        if (name.Length < 4)
        {
            PP.PassportServer.ShowPassportError("passport_nameLength");
            return;
        }

        string password = this.m_objPasswordOld.text;
        if (string.IsNullOrEmpty(password))
        {
            PP.PassportServer.ShowPassportError("passport_passwordEmpty");
            return;
        }

        string password1 = this.m_objPassword1.text;
        if (string.IsNullOrEmpty(password1))
        {
            PP.PassportServer.ShowPassportError("passport_newpassword");
            return;
        }
        if (password1.Length < 4)
        {
            PP.PassportServer.ShowPassportError("passport_passwordLength");
            return;
        }

        string password2 = this.m_objPassword2.text;
        if (string.IsNullOrEmpty(password2))
        {
            PP.PassportServer.ShowPassportError("passport_passwordagain");
            return;
        }

        if (!password1.Equals(password2))
        {
            PP.PassportServer.ShowPassportError("passport_pwdNotSame");
            return;
        }
        UISystem.Instance.StartLoading(gameObject);
        // Loading ends on both paths and a failure returns here without a message.
        // ShowPassportError is also used to show the success text.
        PP.PassportAccount.ChangePwd(name, password, password1, delegate(PP.CallbackData callback)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (false == callback.Success)
            {
                return;
            }
            PP.PassportServer.ShowPassportError("passport_ChgPasswordOK");
        });
    }

    /// <summary>
    /// Only checks that the account is non-empty, with no length rule.
    /// </summary>
    void OnClickOk()
    {
        string name = this.m_objAccount.text;
        if (string.IsNullOrEmpty(name))
        {
            PP.PassportServer.ShowPassportError("passport_accountEmpty");
            return;
        }

        UISystem.Instance.StartLoading(gameObject);
        PP.PassportAccount.ForgetPwd(name, delegate(PP.CallbackData callback)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (false == callback.Success)
            {
                return;
            }
            PP.PassportServer.ShowPassportError("passport_FindPasswordOK");
        });
    }

    void OnFindPassword()
    {
        m_pobjRegisterPanel.gameObject.SetActive(false);
        m_pobjFindPanel.gameObject.SetActive(true);
        m_pobjAlterPanel.gameObject.SetActive(false);
        //bg
        m_pobjRegisterBG.spriteName = unselect;
        m_pobjRegisterBG.depth = 1;
        m_pobjFindPasswordBG.spriteName = select;
        m_pobjFindPasswordBG.depth = 3;
        m_pobjAlterPasswordBG.spriteName = unselect;
        m_pobjAlterPasswordBG.depth = 1;
    }

    void OnAlterPassword()
    {
        m_pobjRegisterPanel.gameObject.SetActive(false);
        m_pobjFindPanel.gameObject.SetActive(false);
        m_pobjAlterPanel.gameObject.SetActive(true);
        //bg
        m_pobjRegisterBG.spriteName = unselect;
        m_pobjRegisterBG.depth = 1;
        m_pobjFindPasswordBG.spriteName = unselect;
        m_pobjFindPasswordBG.depth = 1;
        m_pobjAlterPasswordBG.spriteName = select;
        m_pobjAlterPasswordBG.depth = 3;
    }

    void OnRegister()
    {
        m_pobjRegisterPanel.gameObject.SetActive(true);
        m_pobjFindPanel.gameObject.SetActive(false);
        m_pobjAlterPanel.gameObject.SetActive(false);
        //bg
        m_pobjRegisterBG.spriteName = select;
        m_pobjRegisterBG.depth = 3;
        m_pobjFindPasswordBG.spriteName = unselect;
        m_pobjFindPasswordBG.depth = 1;
        m_pobjAlterPasswordBG.spriteName = unselect;
        m_pobjAlterPasswordBG.depth = 1;
    }

    /// <summary>
    /// This box closes before LoginMainMessagebox opens. The created layer must be a
    /// LoginMainMessagebox for the cast and the init call to work.
    /// </summary>
    void OnReturn()
    {
        Cancel();
        UISystem.Instance.CreateMessageBox("GUI/LoginRegister/LoginMainMessagebox", (UIMessageBox layer) =>
        {
            LoginMainMessagebox msg = layer as LoginMainMessagebox;
            msg.init();
        });
    }
    #endregion
}
