/*
 * Two account-binding dialogs. TiptopBindingEmail checks the email and password locally, asking
 * for a password confirmation only when the passport user name equals the device UDID, then calls
 * BindEmail and closes itself on success. TiptopBindingPhone requires exactly 11 numeric
 * characters and requests an SMS. After a successful request it starts a 60-second countdown,
 * during which Update keeps the send button hidden. OnSureButton passes the number and the second
 * input to BindingPhone; on success it stores the number in UserPassportData.Telephone, closes the
 * box and broadcasts HideBindPhone.
 */
using UnityEngine;

public class TiptopBindingEmail : MonoBehaviour
{
    public UIInput m_objEmail;
    public UIInput m_objPassword;
    public UIInput m_objPasswordConfirm;

    void Start()
    {
        if (UserPassportData.UserName != GameClient.Instance.UDID)
        {
            // Deactivating the parent hides the whole confirmation row, not just the input.
            m_objPasswordConfirm.transform.parent.gameObject.SetActive(false);
        }
    }

    void OnCancelButton()
    {
        Destroy(gameObject);
    }

    void OnSureButton()
    {
        string email = m_objEmail.text;
        string password = m_objPassword.text;
        if (string.IsNullOrEmpty(email))
        {
            PP.PassportServer.ShowPassportError("passport_emailEmpty");
            return;
        }
        if (string.IsNullOrEmpty(password))
        {
            PP.PassportServer.ShowPassportError("passport_passwordEmpty");
            return;
        }
        // Passwords shorter than 4 characters are rejected, for example "abc".
        if (password.Length < 4)
        {
            PP.PassportServer.ShowPassportError("passport_passwordLength");
            return;
        }
        // Uses the same UDID test as Start, so the confirmation is checked only when its field is
        // shown.
        if (UserPassportData.UserName == GameClient.Instance.UDID && password != m_objPasswordConfirm.text)
        {
            PP.PassportServer.ShowPassportError("passport_pwdNotSame");
            return;
        }
        NetSBindingEmail(UserPassportData.UserName, password, email);
    }

    void NetSBindingEmail(string userName, string pwd, string email)
    {
        UISystem.Instance.StartLoading(gameObject);
        PP.PassportAccount.BindEmail(userName, pwd, email, new PP.PassportCallback((callback) =>
        {
            // Loading ends on both outcomes; on failure the dialog stays open and nothing more is
            // shown here.
            UISystem.Instance.OnLoadOK(gameObject);
            if (!callback.Success)
            {
                return;
            }
            Destroy(gameObject);
            PP.PassportServer.ShowPassportError("passport_BindEmailOK");
        }));
    }
}

/************
 * 绑定手机
 ************/
public class TiptopBindingPhone : UIMessageBox {

    public UIInput m_objEmail;
    public UIInput m_objPassword;
    public UIInput m_objPasswordConfirm;
    public UIButton m_pobjLogin;
    public GameObject m_pobjCountDown;
    public UIButton m_pobjGetPhoneMes;
    public StringIDLabel m_pobjCountDownLabel;
    /// <summary>
    /// The absolute Time.time at which the SMS countdown ends. It stays 0 until the first
    /// successful request, so Update shows the send button from the start.
    /// </summary>
    float messageTime;
    public static string phone;
    int countTime = 60;

    void OnCancelButton()
    {
        Cancel();
    }
    /// <summary>
    ///显示时间值
    /// </summary>
    public void Update()
    {
        if (messageTime > Time.time)
        {
            // Both times are truncated before subtracting; for example, 70.9 and 12.3 give 70 - 12
            // = 58.
            int time = (int)messageTime - (int)Time.time;
            m_pobjCountDownLabel.Format(new string[] { time.ToString() });
        }
        else
        {
            // This branch runs every frame once the countdown has expired.
            m_pobjCountDown.gameObject.SetActive(false);
            m_pobjGetPhoneMes.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 发送短信按钮回调
    /// </summary>
    void OnSendMessage()
    {
        if (checkPhone())
        {
            // The number is cached before the request, whatever its outcome.
            UserSettings.cachedAccounts.SavePhone(m_objEmail.text);
            UISystem.Instance.StartLoading(gameObject);
            string newPhone = "1111111";
            PP.PassportAccount.GetPhoneMessageBinding(m_objEmail.text, newPhone, new PP.PassportCallback((callback) =>
            {
                UISystem.Instance.OnLoadOK(gameObject);
                bool requestOk = callback.Success;
                callback.res = 0;
                if (!requestOk)
                {
                    PP.PassportServer.ShowPassportError("GetPhoneFail");
                    return;
                }
                else
                {
                    // The success message appears whenever returnCode is present and non-null,
                    // whatever its value.
                    if (callback.data.Contains("returnCode") && callback.data["returnCode"] != null)
                    {
                        string returnCode = callback.data["returnCode"].ToString();
                        if (returnCode == "0")
                        {
                            //获取短信验证码成功
                        }
                        PP.PassportServer.ShowPassportError("GetPhoneSuccess");
                    }
                }
                /*******************
                 * 获取短信接口时候显示信息，点击后1分钟不可点击。
                 *******************/
                m_pobjCountDown.gameObject.SetActive(true);
                // The countdown is reached only after a successful request, since failure returns
                // above; it also starts when no returnCode came back.
                m_pobjGetPhoneMes.gameObject.SetActive(false);
                messageTime = Time.time + countTime;
            }));
        }


    }
    //验证手机格式是否正确
    bool checkPhone()
    {
        bool bPass = true;
        string s = m_objEmail.text;
        if (string.IsNullOrEmpty(s))
        {
            PP.PassportServer.ShowPassportError("ui_login_PhoneNull");
            bPass = false;
            return bPass;
        }
        //只能是数字
        foreach (char c in s)
        {
            // char.IsNumber also accepts non-ASCII numeric characters, not just 0-9.
            if (!char.IsNumber(c))
            {
                PP.PassportServer.ShowPassportError("ui_login_PhoneIsNumber");
                bPass = false;
                return bPass;
            }
        }
        // Only a length of exactly 11 passes; a wrong length shows the same error as a non-numeric
        // character.
        if (s.Length == 11)
        {

        }
        else
        {
            PP.PassportServer.ShowPassportError("ui_login_PhoneIsNumber");
            bPass = false;
        }
        return bPass;
    }

    void OnSureButton()
    {
        if (checkPhone())
        {
            string email = m_objEmail.text;
            if (string.IsNullOrEmpty(email))
            {
                PP.PassportServer.ShowPassportError("ui_login_PhoneNull");
                return;
            }
            string password = m_objPassword.text;
            if (string.IsNullOrEmpty(password))
            {
                PP.PassportServer.ShowPassportError("ui_login_MessageNull");
                return;
            }
            UISystem.Instance.StartLoading(gameObject);
            string newPhone = "1111111";
            // Kept in a static so the callback can store the number that was submitted.
            phone = m_objEmail.text;
            PP.PassportAccount.BindingPhone(m_objEmail.text, password, newPhone, new PP.PassportCallback((callback) =>
            {
                ////短信接口验证用户
                if (callback.Success)
                {
                    // Loading ends on every path, but the dialog closes only when the call
                    // succeeds and returnCode is non-null, whatever its value.
                    if (callback.data.Contains("returnCode") && callback.data["returnCode"] != null)
                    {
                        string returnCode = callback.data["returnCode"].ToString();
                        if (returnCode == "0")
                        {
                            //绑定手机成功
                        }
                        DebugLog.Log("绑定手机成功");
                        UISystem.Instance.OnLoadOK(gameObject);
                        PP.PassportServer.ShowPassportError("bindIDSuccess");
                        UserPassportData.Telephone = (phone);

                        Cancel();
                        UISystem.Instance.BroadcastMessage("HideBindPhone");
                    }
                    else
                    {
                        UISystem.Instance.OnLoadOK(gameObject);
                    }
                }
                else
                {
                    UISystem.Instance.OnLoadOK(gameObject);
                }


            }));
        }
    }
}
