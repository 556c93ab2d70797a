/*
 * Panel that sets a username and password on the current passport account. OnRegister applies the
 * same field checks as the registration panel, and RegistUserName sends only the username and
 * password to ChangeUserNameAndPwd. On success it shows a bind message and closes the parent
 * AccountRegister box. The server-list, selection and login handlers follow the same rules as
 * AccountLogin_Register.
 */
using UnityEngine;

public class AccountRegisterPanel : MonoBehaviour
{
    public UIInput m_objAccount;
    public UIInput m_objPassword1;
    public UIInput m_objPassword2;

    public UILabel m_labelNowServer;
    private LitJson.JsonData m_ServerList;
    private GameServerItem m_DefaultServer;
    const string m_strName = "LoginName";
    const string m_strPassword = "LoginPassword";
    public GameObject m_objServer;


    //googleCAPTCHA：

    const string m_strCaptchaKey = "<RECAPTCHA_SITE_KEY>";
    const string m_strChallengeURL = "http://www.google.com/recaptcha/api/challenge?k=";
    const string m_strImageURL = "http://www.google.com/recaptcha/api/image?c=";
    private string m_strCaptchaChallange;
    protected bool m_bNeedCaptcha;
    public float m_fKeyboardHeight = 320f;
    private string m_strCaptcha = string.Empty;

    // Use this for initialization
    public void init()
    {
        // init only hides the server selector and makes no network request.
        m_objServer.gameObject.SetActive(false);
    }

    void GetLoginGameServers()
    {
        PP.PassportAccount.GetServerList(delegate(PP.CallbackData callback)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (false == callback.Success)
            {
                UISystem.Instance.Backward(gameObject);
                return;
            }

            Debug.Log(callback.data.ToJson());
            if (callback.data.Contains("returnObjs")
                && callback.data["returnObjs"] != null)
            {
                if (callback.data["returnObjs"].Contains("NEED_CAPTCHA"))
                {
                    m_strCaptcha = callback.data["returnObjs"]["NEED_CAPTCHA"].ToString();
                }
                // Here the flag only sets m_bNeedCaptcha, and no captcha is fetched.
                if (m_strCaptcha == "Y")
                {
                    m_bNeedCaptcha = true;
                }
                if (callback.data["returnObjs"].Contains("GAME_SERVER"))
                {
                    string list = callback.data["returnObjs"]["GAME_SERVER"].ToString();
                    m_ServerList = LitJson.JsonMapper.ToObject(list);
                    if (m_ServerList.Count == 0)
                    {
                        m_objServer.gameObject.SetActive(false);
                    }
                }
                else
                {
                    m_objServer.gameObject.SetActive(true);
                }

                // The recommended server is chosen when met, and a non-empty cached last-used ID
                // overrides it and ends the loop. With [A,B,C], recommended B and cached A, A is
                // selected at i=0.
                if (callback.data["returnObjs"].Contains("RECOMMENT_SERVER_ID"))
                {
                    string lastSelectServerID = UserSettings.CachedAccounts.GSID();
                    for (int i = 0; i < m_ServerList.Count; i++)
                    {
                        if (m_ServerList[i]["gsId"].ToString().Equals(callback.data["returnObjs"]["RECOMMENT_SERVER_ID"].ToString()))
                        {
                            GameServerItem item = new GameServerItem(m_ServerList[i]);
                            SetSelect(item);
                        }
                        if (lastSelectServerID != string.Empty && m_ServerList[i]["gsId"].ToString().Equals(lastSelectServerID))
                        {
                            GameServerItem item = new GameServerItem(m_ServerList[i]);
                            SetSelect(item);
                            break;
                        }
                    }
                }
            }
            else
            {
                DebugLog.Log("Error: PassPort Account Error!");

                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
                {
                    Alpha_MsgBox alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();
                    alpha_MsgBox.Init("http_io", "dialog_sclose");
                });
                UISystem.Instance.Backward(gameObject);

            }
        });
    }

    void CheckCaptcha(System.Action cb)
    {
        if (false == m_bNeedCaptcha)
        {
            GameClient.Instance.NextTick(cb);
            return;
        }
    }

    public void SetSelect(GameServerItem server)
    {
        if (server != null)
        {
            m_DefaultServer = (GameServerItem)server;
            m_labelNowServer.text = m_DefaultServer.gsName;
        }
    }

    /// <summary>
    /// Checks run in order with a minimum of 4 characters for the name and the password. No server
    /// is needed, and an empty server ID is passed on.
    /// </summary>
    void OnRegister()
    {
        string name = this.m_objAccount.text;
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

        string password1 = this.m_objPassword1.text;
        if (string.IsNullOrEmpty(password1))
        {
            PP.PassportServer.ShowPassportError("passport_passwordEmpty");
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


        //把设账号密码发给服务器
        RegistUserName(name, password1, string.Empty, m_strCaptchaChallange, string.Empty);

    }

    /// <summary>
    /// serverID, challenge and captcha are accepted, but only username and password reach
    /// ChangeUserNameAndPwd.
    /// </summary>
    void RegistUserName(string username, string password, string serverID, string challenge, string captcha)
    {
        UISystem.Instance.StartLoading(gameObject);
        PP.PassportAccount.ChangeUserNameAndPwd(username, password, delegate(PP.CallbackData callback)
        {
            // Both paths end the loading state. On success the bindIDSuccess text is shown, then
            // OnReturn closes the box.
            if (false == callback.Success)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                return;
            }
            UISystem.Instance.OnLoadOK(gameObject);
            PP.PassportServer.ShowPassportError("bindIDSuccess");
            OnReturn();
        });
    }


    /// <summary>
    /// Serializes the passport object to JSON text and stores it.
    /// </summary>
    void savePassPort(LitJson.JsonData pp)
    {
        UserPassportData.writePassPort(pp.ToJson());
    }

    /// <summary>
    /// isSetNick goes through int.Parse. 0 requests GetUserinfo, and other values open SetNickUI.
    /// </summary>
    void OnLogin(GameServer.Response ret)
    {

        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success == false)
        {
            DebugLog.Log("Login Game Server Failed!");
            return;
        }
        if (int.Parse(ret.Data["isSetNick"].ToString()) == 0)
        {
            DebugLog.Log("isSetNick 0, prepare to change scene");
            GameServer.Instance.Request("user.php?do=GetUserinfo", null, OnCheckVersion);
            return;
        }
        else
        {

            UISystem.Instance.CreateWindow("GUI/LoginRegister/SetNickUI", new Color());
        }
    }
    void OnCheckVersion(GameServer.Response ret)
    {
    }
    /// <summary>
    /// The direct parent must carry AccountRegister. Cancel closes that whole box, not just this
    /// panel.
    /// </summary>
    void OnReturn()
    {
        transform.parent.GetComponent<AccountRegister>().Cancel();

    }
    /// <summary>
    /// Opens the server list 35.4 units higher with the current gsId preselected and SetSelect as
    /// the callback.
    /// </summary>
    void OnSelectServer()
    {
        UISystem.Instance.CreateMessageBox("GUI/LoginRegister/AccountLogin_ServerList", UILayer.ZOrder.Layer_MessageBox_Medium, (UIMessageBox layer) =>
        {
            layer.gameObject.transform.localPosition = new Vector3(layer.gameObject.transform.localPosition.x, layer.gameObject.transform.localPosition.y+35.4f, layer.gameObject.transform.localPosition.z);
            AccountLogin_ServerList serverList = layer.GetComponent<AccountLogin_ServerList>();

            if (m_DefaultServer != null)
            {
                serverList.SetSelect(m_DefaultServer.gsId);
            }
            
            serverList.Init(m_ServerList, new AccountLogin_ServerList.OnSelectServer(SetSelect));

        });
    }
}
