using UnityEngine;
using LitJson;
using allSdk;

/// <summary>
/// Central login box (GUI/LoginRegister/LoginMainMessagebox). It fetches the passport server list and
/// keeps the chosen game server in m_DefaultServer, which every login here uses: the password login
/// panel (PwdLogin_Login, a direct child that reads m_DefaultServer), the register panel
/// (AccountLogin_Register), the guest login by device id and, after initPlugin, a platform SDK login.
/// </summary>
public class LoginMainMessagebox : UIMessageBox
{
    public PwdLogin_Login m_pobjLoginPanel;
    public AccountLogin_Register m_pobjRegisterPanel;
    public GameObject m_pobjPluginPanel;
    public UILabel m_labelNowServer;

    public GameServerItem m_DefaultServer;

    private JsonData m_ServerList;
    private string m_strPluginInfo;
    private System.Action m_funcPluginError;

    public void init()
    {
        m_pobjLoginPanel.gameObject.SetActive(true);
        m_pobjRegisterPanel.gameObject.SetActive(false);
        m_pobjPluginPanel.SetActive(false);
        m_pobjLoginPanel.init();
        GetLoginGameServers();
    }

    /// <summary>
    /// The platform SDK has signed in and passed info (its user id or login payload); the player picks a
    /// server and enters with OnClickPluginLogin. onError runs when the passport refuses the login.
    /// </summary>
    public void initPlugin(string info, System.Action onError)
    {
        m_strPluginInfo = info;
        m_funcPluginError = onError;
        m_pobjLoginPanel.gameObject.SetActive(false);
        m_pobjRegisterPanel.gameObject.SetActive(false);
        m_pobjPluginPanel.SetActive(true);
        GetLoginGameServers();
    }

    void GetLoginGameServers()
    {
        UISystem.Instance.StartLoading(gameObject);
        PP.PassportAccount.GetServerList(delegate(PP.CallbackData callback)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            if (!callback.Success)
            {
                return;
            }
            if (!callback.data.Contains("returnObjs") || callback.data["returnObjs"] == null
                || !callback.data["returnObjs"].Contains("GAME_SERVER"))
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
                {
                    layer.GetComponent<Alpha_MsgBox>().Init("http_io", "dialog_sclose");
                });
                return;
            }
            JsonData objs = callback.data["returnObjs"];
            m_ServerList = JsonMapper.ToObject(objs["GAME_SERVER"].ToString());
            if (m_ServerList.Count == 0)
            {
                return;
            }

            // The last server used wins, then the recommended one, then the first of the list.
            string lastSelectServerID = UserSettings.CachedAccounts.GSID();
            string recommend = objs.Contains("RECOMMENT_SERVER_ID") ? objs["RECOMMENT_SERVER_ID"].ToString() : string.Empty;
            JsonData select = m_ServerList[0];
            for (int i = 0; i < m_ServerList.Count; i++)
            {
                string id = m_ServerList[i]["gsId"].ToString();
                if (id.Equals(recommend))
                {
                    select = m_ServerList[i];
                }
                if (lastSelectServerID != string.Empty && id.Equals(lastSelectServerID))
                {
                    select = m_ServerList[i];
                    break;
                }
            }
            SetSelect(new GameServerItem(select));
        });
    }

    public void SetSelect(GameServerItem server)
    {
        if (server == null)
        {
            return;
        }
        m_DefaultServer = server;
        // The passport logins by device and platform copy the GS_* fields from this one.
        PP.PassportAccount.m_DefaultServer = server;
        m_labelNowServer.text = server.gsName;
    }

    void OnSelectServer()
    {
        if (m_ServerList == null)
        {
            return;
        }
        UISystem.Instance.CreateMessageBox("GUI/LoginRegister/AccountLogin_ServerList", UILayer.ZOrder.Layer_MessageBox_Medium, (UIMessageBox layer) =>
        {
            AccountLogin_ServerList serverList = layer.GetComponent<AccountLogin_ServerList>();
            if (m_DefaultServer != null)
            {
                serverList.SetSelect(m_DefaultServer.gsId);
            }
            serverList.Init(m_ServerList, new AccountLogin_ServerList.OnSelectServer(SetSelect));
        });
    }

    void OnClickLoginTab()
    {
        m_pobjRegisterPanel.gameObject.SetActive(false);
        m_pobjLoginPanel.gameObject.SetActive(true);
    }

    void OnClickRegisterTab()
    {
        m_pobjLoginPanel.gameObject.SetActive(false);
        m_pobjRegisterPanel.gameObject.SetActive(true);
        m_pobjRegisterPanel.init();
    }

    /// <summary>
    /// Find or change the password; that box comes back here through its OnReturn.
    /// </summary>
    void OnClickAccountManage()
    {
        Cancel();
        UISystem.Instance.CreateMessageBox("GUI/LoginRegister/AccountManageMessagebox", (UIMessageBox layer) =>
        {
            (layer as AccountManageMessagebox).Init(false);
        });
    }

    /// <summary>
    /// Guest login: the passport account of this device (startGameJson by UDID) on the chosen server.
    /// </summary>
    void OnClickGuestLogin()
    {
        if (m_DefaultServer == null)
        {
            return;
        }
        UISystem.Instance.StartLoading(gameObject);
        PP.PassportAccount.LoginByUdid(OnPassportLogin, m_DefaultServer.gsId);
    }

    void OnClickPluginLogin()
    {
        if (m_DefaultServer == null)
        {
            return;
        }
        PluginConnect.Instance.m_currentServer = m_DefaultServer;
        string serverId = m_DefaultServer.gsId;
        UISystem.Instance.StartLoading(gameObject);
        switch (GameClient.Instance.m_eAuthPlatforms)
        {
            case GameClient.AuthPlatform.ANDROID_YIJIE:
                PP.PassportAccount.LoginByYiJie(OnPassportLogin, serverId);
                break;
            case GameClient.AuthPlatform.ANDROID_YYB:
                (PlatformController.Instance().getPlatform().GetLoginVO() as AndroidYYB).responseLoginYYB(m_strPluginInfo, serverId, () =>
                {
                    GameServer.Instance.Login(OnLogin);
                }, OnPassportLoginFailed);
                break;
            case GameClient.AuthPlatform.ANDROID_XIAOMI:
                PP.PassportAccount.LoginByXiaoMi(OnPassportLogin, serverId, m_strPluginInfo);
                break;
            case GameClient.AuthPlatform.ANDROID_Guaimao:
                PP.PassportAccount.LoginByGuaiMao(OnPassportLogin, serverId, m_strPluginInfo);
                break;
            case GameClient.AuthPlatform.ANDROID_X7:
                PP.PassportAccount.LoginByX7(OnPassportLogin, serverId, m_strPluginInfo);
                break;
            case GameClient.AuthPlatform.ANDROID_HUAWEI_EN:
                PP.PassportAccount.LoginByHuaWeiEN(OnPassportLogin, serverId, m_strPluginInfo);
                break;
            case GameClient.AuthPlatform.WEBGL_KONGREGATE:
                PP.PassportAccount.LoginByKongregate(OnPassportLogin, serverId, m_strPluginInfo);
                break;
            case GameClient.AuthPlatform.Facebook:
                PP.PassportAccount.LoginByFaceBook(OnPassportLogin, serverId, m_strPluginInfo);
                break;
            default:
                OnPassportLoginFailed();
                break;
        }
    }

    void OnPassportLogin(PP.CallbackData callback)
    {
        if (!callback.Success || !callback.data.Contains("returnObjs") || callback.data["returnObjs"] == null)
        {
            OnPassportLoginFailed();
            return;
        }
        GameServer.Instance.Login(OnLogin);
    }

    /// <summary>
    /// A refused guest login leaves the box open; a refused platform login closes it and tells the caller.
    /// </summary>
    void OnPassportLoginFailed()
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (m_funcPluginError != null)
        {
            Cancel();
            m_funcPluginError();
        }
    }

    void OnLogin(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        Cancel();
        LoginRegisterUI prev = UISystem.Instance.TopWindow as LoginRegisterUI;
        prev.OnLoginGameServer(ret);
    }

    void OnReturn()
    {
        Cancel();
        if (m_funcPluginError != null)
        {
            m_funcPluginError();
        }
    }
}
