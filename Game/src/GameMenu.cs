/*
 * Menu layer that sets up its buttons and links from the client language, auth platform and user
 * flags when it loads. It keeps the new-mail marker in step with the NewEmail count on load and on
 * refresh. On refresh it also updates the VK bind art for Russian. Each remaining handler opens a
 * window, shows a message box, opens a browser link, or calls a platform or Xbox SDK. OnLoad fills
 * the URL fields that OnClickForum and OnClickSoftBlog later read.
 */
using UnityEngine;
using LitJson;

public class GameMenu : UILayer {

    public GameObject m_labelNewEmailParent;
    public GameObject m_labelNewEmailPrefab;

    public UIGrid m_btnsGrid;
    // 论坛按钮
    public GameObject m_objLuntan;
    // 微博按钮
    public GameObject m_objWeibo;
    public GameObject m_objVK;
    public UISprite m_pobjBGVK;
    // 转换账号
    public GameObject m_objswitchAccount;
    // 分享
    public GameObject m_objShare;
    //账号ID
    public GameObject m_LoginID;
    public GameObject m_objBtnWarehouse;

    /// <summary>
    /// Stays empty unless the language is "chs", and OnClickForum opens whatever this holds.
    /// </summary>
    private string m_ForumUrl = string.Empty;
    /// <summary>
    /// OnLoad replaces this default when the language is "chs".
    /// </summary>
    private string m_WeiBoUrl = "http://microblog-mobile.example/cardgame";
    public string m_FacebookUrl = "https://social.example/CardGameFansPage";
    public string m_vkUrl = "https://social.example/CardGameFansPage";
    protected override void OnLoad(UISystem.Navigation op)
    {
        // The language code picks the forum and microblog URLs. The WP8 player then overrides both
        // chs values with its own pair.
        if (GameClient.Instance.m_strLanguage == "chs")
        {
            m_LoginID.SetActive(false);
            m_WeiBoUrl = "http://microblog.example/cardgame";
            m_ForumUrl = "http://cardgame.example";
            if (Application.platform == RuntimePlatform.WP8Player)
            {
                m_WeiBoUrl = "http://microblog.example/u/0000000000";
                m_ForumUrl = "http://bbs.wp.cardgame.example";
            }
        }
        else
        {
            // Every language other than "chs" gets an empty forum URL.
            m_ForumUrl = "";
        }

        // 邮件提示
        if (UserData.Instance.Info.NewEmail > 0)
        {
            CreateNewMailLabel();
        }
        else
        {
            DestroyNewMailLabel();
        }

        // For "en" and "thai", the forum button and the login ID button are both hidden.
        if (GameClient.Instance.m_strLanguage == "en" || GameClient.Instance.m_strLanguage == "thai")
        {
            m_objLuntan.SetActive(false);
            if (UserPassportData.PP_Login_Type == "device")
            {
                m_LoginID.SetActive(false);
            }
            else
            {
                m_LoginID.SetActive(false);
            }
        }

        // 转换账号
        if (GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None 
 && PluginConnect.Instance.isNativeTest == false
)
        {
            // The switch-account button is hidden whenever an auth platform is set and the plugin
            // is not in native-test mode.
            m_objswitchAccount.gameObject.SetActive(false);
        }

        // 分享
        m_objShare.SetActive(UserData.Instance.Info.WeChatShareIsOpen);
        // Lays the grid out again once the visibility changes above are settled.
        m_btnsGrid.Reposition();
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        // The marker is checked again on each refresh, so it matches the current NewEmail count.
        if (UserData.Instance.Info.NewEmail > 0)
        {
            CreateNewMailLabel();
        }
        else
        {
            DestroyNewMailLabel();
        }

        // Only the "ru" language updates the VK bind art, and only on refresh, not on load.
        if(GameClient.Instance.m_strLanguage == "ru")
        {
            UpdateVKTex();
        }
    }

    // 邮件提示
    void CreateNewMailLabel()
    {
        // Both helpers only toggle the label parent's active state, and nothing is instantiated.
        m_labelNewEmailParent.SetActive(true);
    }
    void DestroyNewMailLabel()
    {
        m_labelNewEmailParent.SetActive(false);
    }
    void OnExitGame()
    {
        // For an external auth platform other than the WebGL one, native-test mode clears the
        // cached GSID and logs out locally, and otherwise the plugin quits the game. The platform
        // controller logs out in either case. Other platforms get a confirmation box instead.
        if (GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None 
            && GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.WEBGL_RENBEMEX
            )
        {
            if (PluginConnect.Instance.isNativeTest)
            {
                UserSettings.cachedAccounts.SaveGSID("");
                GameClient.Instance.Logout();
            }
            else
            {
                PluginConnect.Instance.QuitGame();
            }
            
            PlatformController.Instance().Logout();
           
        }
        else
        {
            // 回到登陆页面
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
                (UIMessageBox layer) =>
                {
                    Agree_Cancel_MsgBox exitMsgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
                    exitMsgBox.Init("exitLogin");
                    exitMsgBox.SetCallback((int ret) =>
                    {
                        // A result of 1 confirms the logout, and any other value leaves the
                        // session as it is.
                        if (ret == 1)
                        {
                            GameClient.Instance.Logout();
                        }
                    });
                });

        }
    }
    
    void OnChangeAccount()
    {
        // On Qihoo360, an account switch happens only in native-test mode, with a fixed test id.
        // Every other platform opens the ChangeAccount box with the passport list.
        if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Qihoo360))
        {
            
            if (PluginConnect.Instance.isNativeTest)
            {
                PluginConnect.Instance.switchAccount("360test");
            }
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/GameMenu/ChangeAccount",
            (UIMessageBox layer) =>
            {
                ChageAccount changeAccount = layer.GetComponent<ChageAccount>();
                // SetSelect is passed as the callback for the chosen passport.
                changeAccount.Init(UserPassportData.getPassportArray(), SetSelect);
            });
        }
    }
    void OnLoginID()
    {
        UISystem.Instance.CreateMessageBox("GUI/LoginRegister/AccountRegister",
       (UIMessageBox layer) =>
       {
           var script = layer as AccountRegister;
           script.Init(false);
       });
    }

    void OnShare()
    {
        // Repeats the visibility rule from OnLoad, so the share window stays closed while sharing
        // is off.
        if (UserData.Instance.Info.WeChatShareIsOpen == false)
        {
            return;
        }
        UISystem.Instance.CreateWindow("GUI/Share/ShareInterface");
    }

   public void SetSelect(JsonData pp) {

   }
    void OnRetrun() {
        UISystem.Instance.Backward(gameObject);
    } // 跳转到相册
    void OnClickAlbum()
    {
        UISystem.Instance.CreateWindow("GUI/Album/AlbumInterface");
    }

    // 跳转到仓库
    void OnClickWarehouse()
    {
        UISystem.Instance.CreateWindow("GUI/Warehouse/WarehouseInterface");
    }

    // 更新记录
    void OnClickUpdateRecord()
    {
        UISystem.Instance.CreateWindow("GUI/Menu_UpdateRecord/Menu_UpdateRecord");
    }
    // 游戏帮助
    void OnClickHelp()
    {
        UISystem.Instance.CreateWindow("GUI/Menu_Help/Menu_Help");
    }

    // 我的成就
    void OnClickAchievement()
    {
        UISystem.Instance.CreateWindow("GUI/Menu_Achievement/Menu_Achievement");
    }
    // 游戏设置
    void OnClickSetting()
    {
        UISystem.Instance.CreateWindow("GUI/Menu_Set/Menu_Set");
    }
    // 跳转到邮件
    void OnClickEmail()
    {
        UISystem.Instance.CreateWindow("GUI/Menu_Mail/Menu_Mail");
    }
    // 跳转到打怪
    void OnClickThieveList()
    {
        UISystem.Instance.CreateWindow("GUI/ThieveWar/ThieveList");
    }
 

    #region 战斗记录
    void OnClickFightRecords()
    {
        UISystem.Instance.CreateWindow("GUI/Menu_FightRecords/Menu_FightRecords");
    }
    #endregion

    #region 跳转论坛
    void OnClickForum()
    {
        WebPlugin.OpenWebBrowser(m_ForumUrl);
    }
    #endregion

    #region 跳转软件博客
    void OnClickSoftBlog()
    {
        // The language picks the link, and "fr" uses the client's SNS redirect URL. Any other
        // language opens nothing.
        if (GameClient.Instance.m_strLanguage == "en")
            WebPlugin.OpenWebBrowser(m_FacebookUrl);
        else if (GameClient.Instance.m_strLanguage == "ru")
            WebPlugin.OpenWebBrowser(m_vkUrl);
        else if (GameClient.Instance.m_strLanguage == "chs")
            WebPlugin.OpenWebBrowser(m_WeiBoUrl);
        else if (GameClient.Instance.m_strLanguage == "fr")
            WebPlugin.OpenWebBrowser(GameClient.Instance.m_strSNSRedirectUrl);
    }
    #endregion

    #region VK绑定
    void OnAckBindVK()
    {
        UISystem.Instance.CreateWindow("GUI/Menu_Set/BindFacebook");
    }

    void UpdateVKTex()
    {
        // A bound VK account swaps the background sprite and hides m_objVK. An unbound account
        // gets the other sprite, and m_objVK keeps its current state.
        if (UserPassportData.isBindType("vk"))
        {
            m_pobjBGVK.spriteName = "round_jiebang";
            m_objVK.SetActive(false);
        }
        else
        {
            m_pobjBGVK.spriteName = "round_bangding";
        }
    }
    #endregion

    void OnClickInfo()
    {
        // Both Xbox handlers forward straight to XBoxSDK.
        XBoxSDK.Instance.ShowHelp();
    }

    void OnChangeUser()
    {
        XBoxSDK.Instance.ChangeUser();
    }

}
