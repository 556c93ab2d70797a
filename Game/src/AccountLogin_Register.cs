/*
 * Registration panel that loads the game-server list from the passport service, picks a default
 * server, checks the account and password fields, and registers the account on that server before
 * logging in to the game server. init starts the asynchronous server-list request. Its callback
 * fills m_ServerList and sets m_DefaultServer through SetSelect, and OnRegister and OnSelectServer
 * read both later. On success, RegistUserName saves the returned passport data, logs in through
 * GameServer, closes the enclosing message box and passes the login response to the top
 * LoginRegisterUI window.
 */
using UnityEngine;

public class AccountLogin_Register:MonoBehaviour
{
    public UIInput m_objAccount;
    public UIInput m_objPassword1;
    public UIInput m_objPassword2;
 
    public UILabel m_labelNowServer;
    /// <summary>
    /// JSON array of server entries parsed from GAME_SERVER. It stays null until the server-list
    /// callback parses it, and it is passed unchanged to the server list box.
    /// </summary>
    private LitJson.JsonData m_ServerList;
    /// <summary>
    /// Current server choice, assigned only through SetSelect. OnRegister sends nothing while it is
    /// null.
    /// </summary>
    private GameServerItem m_DefaultServer;
    const string m_strName = "LoginName";
    const string m_strPassword = "LoginPassword";
    public GameObject m_objServer;



    //googleCAPTCHA：

    const string m_strCaptchaKey = "<RECAPTCHA_SITE_KEY>";
    const string m_strChallengeURL = "http://www.google.com/recaptcha/api/challenge?k=";
    const string m_strImageURL = "http://www.google.com/recaptcha/api/image?c=";
    private string m_strCaptchaChallange;
    /// <summary>
    /// Set to true when the server list reports NEED_CAPTCHA as "Y". No method in this class sets
    /// it back to false.
    /// </summary>
    protected bool m_bNeedCaptcha;
    public float m_fKeyboardHeight = 320f;
    /// <summary>
    /// Raw NEED_CAPTCHA text. It starts empty, so captcha stays off when the response lacks that
    /// key.
    /// </summary>
    private string m_strCaptcha = string.Empty;

    // Use this for initialization
    public void init()
    {
        // The request is asynchronous, so the server selector is shown at once. The callback may
        // hide it again if the list comes back empty.
        GetLoginGameServers();
        m_objServer.gameObject.SetActive(true);
    }

    void GetLoginGameServers()
    {
        // OnLoadOK runs first so the loading state ends on every path. A failed request removes
        // this panel with Backward.
        PP.PassportAccount.GetServerList(delegate(PP.CallbackData callback)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (false == callback.Success)
            {
                UISystem.Instance.Backward(gameObject);
                return;
            }

            Debug.Log(callback.data.ToJson());
            // Without a returnObjs object the else branch shows an error box and goes back.
            if (callback.data.Contains("returnObjs")
                && callback.data["returnObjs"] != null)
            {
                if (callback.data["returnObjs"].Contains("NEED_CAPTCHA"))
                {
                    m_strCaptcha = callback.data["returnObjs"]["NEED_CAPTCHA"].ToString();
                }
                // Captcha is only turned on by the exact string "Y".
                if (m_strCaptcha == "Y")
                {
                    m_bNeedCaptcha = true;
                    GetCaptcha();
                }

                // The value's text is parsed again as JSON. An empty array hides the selector, and
                // a missing key shows it.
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

                // The recommended server is selected when it is met in the loop, and a non-empty
                // cached last-used ID then overrides it and stops the loop. Example with list
                // [A,B,C]: recommended B and cached A selects A at i=0 and breaks, so B is never
                // chosen. Recommended A and cached C selects A, then C.
                if (m_ServerList != null && callback.data["returnObjs"].Contains("RECOMMENT_SERVER_ID"))
                {
                    string lastSelectServerID = UserSettings.CachedAccounts.GSID();
                    for (int i = 0; i < m_ServerList.Count; i++)
                    {
                        // Every entry must carry a "gsId" key for this comparison.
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

                // The message box is built with localization keys, and this panel is then removed.
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
                {
                    Alpha_MsgBox alpha_MsgBox = layer.GetComponent<Alpha_MsgBox>();
                    alpha_MsgBox.Init("http_io", "dialog_sclose");
                });
                UISystem.Instance.Backward(gameObject);

            }
        });
    }

    void GetCaptcha()
    {
    }

    /// <summary>
    /// When no captcha is needed, cb is deferred to the next tick through GameClient rather than
    /// run inline.
    /// </summary>
    void CheckCaptcha(System.Action cb)
    {
        if (false == m_bNeedCaptcha)
        {
            GameClient.Instance.NextTick(cb);
            return;
        }
    }

    /// <summary>
    /// A null server is ignored, so the previous choice and label stay as they were.
    /// </summary>
    public void SetSelect(GameServerItem server)
    {
        if (server != null)
        {
            m_DefaultServer = (GameServerItem)server;
            m_labelNowServer.text = m_DefaultServer.gsName;
        }
    }

    // Update is called once per frame
    void Update()
    {

    }

    /// <summary>
    /// Checks run in order and the first failure shows a localized passport error and stops. Names
    /// and passwords need at least 4 characters, so "abc" fails with passport_nameLength. The
    /// confirmation field gets no length check because it must equal password1.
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


        // With no server chosen, the method returns without any message.
        if (m_DefaultServer!=null)
        {
            string serverID = m_DefaultServer.gsId;
            RegistUserName(name, password1, serverID, m_strCaptchaChallange, string.Empty);
        }

    }

    /// <summary>
    /// The loading indicator starts here. A failed registration ends the loading state and calls
    /// GetCaptcha again.
    /// </summary>
    void RegistUserName(string username, string password, string serverID, string challenge, string captcha)
    {
        UISystem.Instance.StartLoading(gameObject);

        PP.PassportAccount.ActiveUserWithGameServer(username, password, serverID, challenge, captcha, delegate(PP.CallbackData callback)
        {
            if (false == callback.Success)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                GetCaptcha();
                return;
            }

            if (callback.data.Contains("returnObjs")
                && callback.data["returnObjs"] != null)
            {
                // Marks the passport data with login type "username" before it is written to
                // storage.
                callback.data["returnObjs"]["pp_login_type"] = "username";
                savePassPort(callback.data["returnObjs"]);
                // The login callback cancels the nearest UIMessageBox above this object. It then
                // casts TopWindow to LoginRegisterUI and calls OnLoginGameServer on it, so that
                // window must be on top when the reply arrives.
                GameServer.Instance.Login(delegate(GameServer.Response ret)
                {
                    GetComponentInParent<UIMessageBox>().Cancel();
                    UISystem.Instance.OnLoadOK(gameObject);
                    LoginRegisterUI loginregiaterui = UISystem.Instance.TopWindow as LoginRegisterUI;
                    loginregiaterui.OnLoginGameServer(ret);
                });
            }
        });
    }

    /// <summary>
    /// Serializes the passport object to JSON text and stores it through UserPassportData.
    /// </summary>
    void savePassPort(LitJson.JsonData pp)
    {
        UserPassportData.writePassPort(pp.ToJson());
    }
    void OnChangeCaptcha()
    {
        GetCaptcha();
    }

    /// <summary>
    /// isSetNick is read with int.Parse, which throws on non-numeric text. A value of 0 requests
    /// GetUserinfo with OnCheckVersion as the callback, and any other number opens SetNickUI.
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
    void OnReturn()
    {
        UISystem.Instance.Backward(gameObject);

    }
    /// <summary>
    /// Opens the server list box on the medium message-box layer and moves it 35.4 units up. The
    /// current gsId is preselected before Init, and SetSelect is passed so the choice comes back to
    /// this panel.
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
