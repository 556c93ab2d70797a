/*
 * Drives the title screen and its login flow. OnLoad hides the controls, starts the background
 * music and schedules the logo tween through NextTick with 0.7f. When the tween ends, the screen
 * becomes prepared and, depending on the auth platform and language, starts an SDK login, hooks a
 * callback, logs into the game server with a stored key, or shows the tap hint. OnClick repeats
 * that choice on tap. SDK logins end in PluginLoginCallBack, and game-server results end in
 * OnLoginGameServer, which leads through nickname setup or CheckForUpdate to EnterGame.
 */
using UnityEngine;
using System;
using System.IO;
using LitJson;
using allSdk;
public class LoginRegisterUI : UILayer
{
	public GameObject serverSelectUI;
	public Effect effect_entergame;
	public UISprite sprite_whitecover;
	public GameObject label_hint;
	public TweenAlpha tween_logo;
	public UILabel label_version;
	/// <summary>
	/// Only read on the ANDROID_YIJIE path. The first tween finish skips startLoginByYijie and
	/// clears this flag, so a later OnLoad on the same object starts that login automatically.
	/// </summary>
	public bool isFirstLauch = true;
    /// <summary>
    /// True while a game-server login or the enter effect is under way, and OnClick ignores taps
    /// meanwhile. Every failure path sets it back to false and shows the hint.
    /// </summary>
    public bool enteringGame { get; protected set; }
	/// <summary>
	/// Stays false until the logo tween finishes, and OnClick does nothing before then.
	/// </summary>
	public bool prepared { get; protected set; }
	
	protected override void OnLoad(UISystem.Navigation op) {
        serverSelectUI.SetActive(false);
        op.startLoading = false;
        op.resetSprite = true;

        enteringGame = false;
        effect_entergame.gameObject.SetActive(false);
        sprite_whitecover.gameObject.SetActive(false);
        label_hint.SetActive(false);

        prepared = false;

        tween_logo.gameObject.SetActive(false);
        // The version text is filled in now but stays hidden until the delayed tween starts.
        label_version.text = "ver: " + GameClient.Instance.m_strGameVersion + " Build: " + GameClient.Instance.m_strBuildTime;
        label_version.gameObject.SetActive(false);
        ResourceSystem.LoadAsync("Sound/bgm_main", delegate (UnityEngine.Object asset) {
            AudioSystem.PlayBGM(asset as AudioClip);
        });

        GameClient.Instance.NextTick(delegate () {
            tween_logo.gameObject.SetActive(true);
            if (GameClient.Instance.m_strLanguage == "en")
            {
                // For English the logo is moved to a fixed local position before the tween is
                // reset and played.
                tween_logo.gameObject.transform.localPosition = new Vector3(0, 156.6f, 0);
            }
            tween_logo.Reset();
            tween_logo.Play(true);
            label_version.gameObject.SetActive(true);
            tween_logo.onFinished = delegate (UITweener tweener) {
                // The handler is cleared first, so the login choice below runs once per OnLoad
                // even if the tween plays again.
                tween_logo.onFinished = null;
                prepared = true;

                if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.ANDROID_YIJIE)
                {
                    if (!isFirstLauch)
                    {
                        startLoginByYijie();
                    }
                    isFirstLauch = false;
                }
                else if (GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None && GameClient.Instance.m_strLanguage == "chs")
                {
                    // Both logins share one callback, so PluginLoginCallBack may be reached from
                    // either of them.
                    PluginConnect.Instance.Login(PluginLoginCallBack);
                    PlatformController.Instance().Login(PluginLoginCallBack, LoginType.Passport);
                }
                else if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.ANDROID_HUAWEI_EN)
                {
                    // This branch only stores the callback; no login call is made here.
                    HuaWeiENSDK.Instance.logincb = PluginLoginCallBack;
                }
                else if (UserPassportData.hasLoginGameKey())
                {
                    // With a stored game key, the game-server login starts after the welcome
                    // notice, and enteringGame blocks taps in the meantime.
                    enteringGame = true;
                    NoticeUI.Create("ui_login_welcome", new string[] { UserPassportData.UserDisplayName }, 1f, delegate () {
                        GameServer.Instance.Login(OnLoginGameServer);
                    });
                }
                else
                {
                    // With no automatic path, the hint invites a tap, which OnClick handles.
                    label_hint.SetActive(true);
                }
            };
        }, 0.7f);
    }

    /// <summary>
    /// Asks the current Android activity, through Unity's JNI bridge, for getInitStatus. It starts
    /// the plugin login only when the result is 1; any other value is just logged.
    /// </summary>
    public void startLoginByYijie()
    {
        Debug.Log("ANDROID_YIJIE Login~~~~~~~~~~~~~~~~~~~~ start");
        AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");
        int is_init = jo.Call<int>("getInitStatus");
        Debug.Log("init_status:" + is_init);
        if (is_init == 1)
        {
            PluginConnect.Instance.Login(PluginLoginCallBack);
        }
        Debug.Log("ANDROID_YIJIE Login~~~~~~~~~~~~~~~~~~~~ end");
    }
   
    
    
    /// <summary>
    /// Handles game-server login results from the stored-key path and from PwdLogin_Login. Loading
    /// ends first in every case, and a failure returns the screen to tap-to-login. On success,
    /// isSetNick of 0 goes to the update check, and any other value opens SetNickUI.
    /// </summary>
    public void OnLoginGameServer(GameServer.Response ret) {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!ret.Success) {
            enteringGame = false;
            label_hint.SetActive(true);
            return;
        }
        if (int.Parse(ret.Data["isSetNick"].ToString()) == 0) {
            CheckForUpdate();
        } else {
            UISystem.Instance.CreateWindow("GUI/LoginRegister/SetNickUI");
        }
    }

    /// <summary>
    /// Opens the update box with Init(true) and waits for its result code. A result of 0 restores
    /// tap-to-login and shows the http_io message; any other value enters the game.
    /// </summary>
    void CheckForUpdate() {
        UISystem.Instance.CreateMessageBox("GUI/LoginRegister/UpdateMessagebox",delegate(UIMessageBox layer)
		{
			UpdateMessagebox obj = layer as UpdateMessagebox;
			obj.Init(true);
			obj.SetCallback(delegate(int success){
				if( success == 0 )
				{
                    enteringGame = false;
					label_hint.SetActive(true);
					GameClient.Instance.PopGeneralMessageBox("http_io");
				}
				else
				{
					EnterGame();
				}
			});
		});
    }

    /// <summary>
    /// Hides the logo and version, and sets enteringGame so taps stay ignored. The enter effect's
    /// trigger shows the white cover, and its callback creates the main interface as the root
    /// window.
    /// </summary>
    void EnterGame() {
        tween_logo.gameObject.SetActive(false);
        label_version.gameObject.SetActive(false);
        enteringGame = true;
        effect_entergame.Play();
        effect_entergame.SetTrigger(delegate () {
            sprite_whitecover.gameObject.SetActive(true);
        });
        effect_entergame.SetCallback(delegate () {
            UISystem.Instance.CreateRootWindow("GUI/MainInterface/MainInterface", Color.white);
        });
    }
	
	public void OnClick()
	{
		//if I am not the top layer
		if(UISystem.Instance.TopLayer != this)
			return;
		// Taps before the logo finishes, or while entering the game, are dropped.
		if(!prepared)
			return;
		if( enteringGame )
			return;
		label_hint.SetActive(false);

        if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.ANDROID_YIJIE)
        {
            Debug.Log("ANDROID_YIJIE Login~~~~~~~~~~~~~~~~~~~~ start");
            // When APaymentHelperSDK.loginStatus is "1", the callback runs at once with the text
            // "Login" instead of starting a new SDK login.
            if (APaymentHelperSDK.loginStatus == "1")
            {
                PluginLoginCallBack("Login");
                return;
            }
                
            AndroidJavaClass jclass = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
            AndroidJavaObject jo = jclass.GetStatic<AndroidJavaObject>("currentActivity");
            int is_init = jo.Call<int>("getInitStatus");
            Debug.Log("init_status:" + is_init);
            if (is_init == 1)
            {
                PluginConnect.Instance.Login(PluginLoginCallBack);
            }
            Debug.Log("ANDROID_YIJIE Login~~~~~~~~~~~~~~~~~~~~ end");
        }else  if (GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None && GameClient.Instance.m_strLanguage == "chs")
        {
            // A non-empty PluginInfo from an earlier plugin login is reused directly; an empty one
            // starts both logins, as in OnLoad.
            if (PluginConnect.Instance.PluginInfo != string.Empty)
            {
                PluginLoginCallBack(PluginConnect.Instance.PluginInfo);
            }
            else
            {
                PluginConnect.Instance.Login(PluginLoginCallBack);
                PlatformController.Instance().Login(PluginLoginCallBack, LoginType.Passport);
            }
        }
        else if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.ANDROID_HUAWEI_EN)
        {
            if (PluginConnect.Instance.PluginInfo != string.Empty)
            {
                PluginLoginCallBack(PluginConnect.Instance.PluginInfo);
            }
            else
            {
                HuaWeiENSDK.Instance.logincb = PluginLoginCallBack;
            }
        }
        else
        {
			// Every other platform opens the main login box through init() for the account flows.
			UISystem.Instance.CreateMessageBox("GUI/LoginRegister/LoginMainMessagebox",delegate(UIMessageBox layer)
			{
				LoginMainMessagebox obj = layer as LoginMainMessagebox;
				obj.init();
			});
		}
	}



    /// <summary>
    /// Shared end point of every SDK login. It closes any shown LoginMsg_YYB box, then opens
    /// LoginMainMessagebox with initPlugin, passing info and PluginLoginError. On ANDROID_YIJIE
    /// this waits for the openRealNameVerify callback, and it skips opening when a
    /// LoginMainMessagebox is already found.
    /// </summary>
    void PluginLoginCallBack(string info)
    {
        Debug.Log("LoginRegister  PluginLoginCallBack  info:" + info);
        LoginMsg_YYB.DestroyMsg();

        if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.ANDROID_YIJIE)
        {
            APaymentHelperSDK.Instance.openRealNameVerify(() => {
                if (FindObjectOfType<LoginMainMessagebox>() != null)
                {
                    return;
                }
                UISystem.Instance.CreateMessageBox("GUI/LoginRegister/LoginMainMessagebox", delegate (UIMessageBox layer)
                {
                    LoginMainMessagebox obj = layer as LoginMainMessagebox;
                    obj.initPlugin(info, PluginLoginError);
                });
            });
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/LoginRegister/LoginMainMessagebox", delegate (UIMessageBox layer)
            {
                LoginMainMessagebox obj = layer as LoginMainMessagebox;
                obj.initPlugin(info, PluginLoginError);
            });
        }
    }

    /// <summary>
    /// Passed to LoginMainMessagebox as its error callback, and it restores the tap-to-login state.
    /// </summary>
    public void PluginLoginError()
    {
        enteringGame = false;
        label_hint.SetActive(true);
    }

    /// <summary>
    /// Reached by message once nickname setup is done, and continues with the same update check
    /// used when no setup is needed.
    /// </summary>
    void OnSetNicknameFinished() {
        CheckForUpdate();
    }
}
