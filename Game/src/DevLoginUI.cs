/*
 * Developer login screen that posts a user name and password form to login.php. OnLoad fills fixed
 * console test credentials in console mode. OnClickLogin replaces the fields with fixed dev
 * credentials, sets the GameClient host from gsUrl and sends the form. The reply opens
 * UpdateMessagebox when isSetNick is 0, and SetNickUI otherwise.
 */
using UnityEngine;

public class DevLoginUI : UILayer
{    
    public string gsUrl;
    public UIInput userName;
    public UIInput password;
    protected override void OnLoad(UISystem.Navigation op)
    {
        if (GameClient.Instance.ConsoleMode)
        {
            userName.text = "console_test_user";
            password.text = "<CONSOLE_TEST_PASSWORD>";
        }
    }

    #region function

    void OnClickLogin()
    {
        // The fields are overwritten before the form is built, so anything typed in them is
        // replaced.
        userName.text = "dev_test_user";
        password.text = "<DEV_TEST_PASSWORD>";
        // Trim strips whitespace around the inspector value before it becomes the host.
        string url = gsUrl.Trim();
        GameClient.Instance.m_strHost = url;
        WWWForm form = new WWWForm();
        form.AddField("UserName", userName.text);
        form.AddField("Password", password.text);
        UISystem.Instance.StartLoading(gameObject);
        GameServer.Instance.Request("login.php?do=Login", form, (GameServer.Response ret) =>
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if(ret.Success == false)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                return;
            }
            // int.Parse throws when isSetNick is not numeric.
            if (int.Parse(ret.Data["isSetNick"].ToString()) == 0)
            {
                UISystem.Instance.CreateMessageBox("GUI/LoginRegister/UpdateMessagebox", (UIMessageBox success) =>
                {
                    return;
                });
            }
            else
            {
                UISystem.Instance.OnLoadOK(gameObject);
                UISystem.Instance.CreateWindow("GUI/LoginRegister/SetNickUI", new Color());
            }
        });
    }
    #endregion

}
