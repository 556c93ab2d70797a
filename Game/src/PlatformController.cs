/*
 * Wraps a per-platform IPassport implementation behind a lazily created singleton and routes
 * login, logout, user-center, payment and quit requests through AllSdkPlatform. Instance() builds
 * the object once, and init() picks the implementation type from the configured auth platform.
 * Every later call checks mIsPlatReady first and does nothing, or returns a fallback value, when
 * that setup failed. InitSdk registers logoutCallBack and QuiteGame with the SDK. Logout, quit and
 * SDK-logout paths each clear the cached GSID, and LoginSuccess status events also go to an
 * Android_IOS_Kochava statistic when the Facebook platform is enabled.
 */
using allSdk;
using System;
using UnityEngine;
public class PlatformController
{
    /// <summary>
    /// The single shared instance, null until the first Instance() call.
    /// </summary>
    private static PlatformController mController = null;
    private IPassport mInstance = null;
    /// <summary>
    /// True only when init() created the IPassport, and it guards every call into mInstance below.
    /// </summary>
    private bool mIsPlatReady = false;
    private const string ClassSpace = "";
    private Android_IOS_Kochava kochava;
    /// <summary>
    /// Makes SetKochava_LoginSuccess report the login event at most once per controller.
    /// </summary>
    private bool haveSendLoginSuccess = false;

    public PlatformController()
    {
    }

    public string UDID_FOR_PP {get;set;}
    public string TOKEN {get;set;}
    public string SIGN {get;set;}
 
    public LitJson.JsonData userData {get;set;}

    /// <summary>
    /// Creates and initialises the controller on the first call and returns the same object
    /// afterwards.
    /// </summary>
    public static PlatformController Instance()
    {
        if (mController == null)
        {
            mController = new PlatformController();
            mController.init();
        }
        return mController;
    }

    private void init()
    {
        // The enum name is split on underscores, and its second part, lowercased, names the
        // platform; for example, a name like X_Abc gives "abc" and the type name
        // "Plat_Android_abc". A name with no underscore logs a message and leaves mIsPlatReady
        // false.
        string[] values = GameClient.Instance.m_eAuthPlatforms.ToString().Split('_');
        if(values.Length <= 1)
        {
            Debug.Log("没有此平台！！！！！");
            return;
        }
        string platform = values[1].ToLower();
        try
        {
            try
            {
                // For an unknown name Type.GetType returns null and CreateInstance then throws,
                // which the catch turns into mIsPlatReady = false; a type that does not implement
                // IPassport fails the cast the same way.
                mInstance = (IPassport)Activator.CreateInstance(Type.GetType("Plat_Android" + "_" + platform));
                mIsPlatReady = true;
            }
            catch(Exception)
            {
                Debug.Log("PlatfromController init Failed");
                mIsPlatReady = false;
            }
        }
        catch (Exception)
        {
            mIsPlatReady = false;
        }
    }

    public IPassport getPlatform()
    {
        return mInstance;
    }

    public void InitSdk()
    {
        if (mIsPlatReady)
        {
            IPlatform initVo = mInstance.GetInitSdkvo();
            AllSdkPlatform.instance().init(initVo, logoutCallBack, null, QuiteGame);
            Debug.Log("PlatformController InitSdk finished ~~~~~~~~~~~");
        }
        
        // The statistic setup does not depend on mIsPlatReady and runs only when the Facebook auth
        // platform is enabled.
        if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Facebook))
        {
            kochava = new Android_IOS_Kochava();
            Debug.Log("PlatformController guid:KOCHAVA_APP_GUID");
            kochava.setInitParameter("KOCHAVA_APP_GUID");
            AllSdkStatistic.instance().initStatistic(kochava);
        }
    }

    public void Login(AllSdkPlatform.LoginSuccessCallback callback, LoginType loginType = LoginType.Passport)
    {
        if (mIsPlatReady)
        {
            Debug.Log("PlatfromController Login");
            AllSdkPlatform.instance().login(mInstance.GetLoginVO(), callback);
        }
        else
        {
        }
    }

    public void ShowPlatUserCenter()
    {
        if (mIsPlatReady)
        {
            AllSdkPlatform.instance().userCenter(mInstance.GetUserCenterVO());
        }
    }

    public void Share(string contentTitle = "", string contentDescription = "", Uri photoURL = null, Uri contentURL = null)
    {
    }

    public void Logout()
    {
        
        Debug.Log("PlatfromController Logout");
        // The GSID is cleared before the SDK logout, so it is cleared even when no platform is
        // ready.
        UserSettings.cachedAccounts.SaveGSID(string.Empty);
        if (mIsPlatReady)
        {
			AllSdkPlatform.instance().logout(mInstance.GetLogoutVO());
        }
    }

    /// <summary>
    /// Returns an empty string when no platform is ready.
    /// </summary>
    public string GetPayListPath
    {
        get 
        {
            if (mIsPlatReady)
            {
                return mInstance.GetPayListPath;
            }
            else
            {
                return string.Empty;
            }
        }
    }

    public bool NeedGetServerOrder
    {
        get
        {
            if (mIsPlatReady)
            {
                return mInstance.NeedGetServerOrder;
            }
            else
            {
                return false;
            }
        }
    }

    public string GetOrderPath
    {
        get 
        {
            string path = null;
            if (mIsPlatReady)
            {
                path = mInstance.GetOrderPath;
            }
            // Falls back to "GetOrderNo" when there is no platform or the platform returns null or
            // empty.
            if (string.IsNullOrEmpty(path))
            {
                path = "GetOrderNo";
            }
            return path;
        }
    }

    public void Recharge(GoodsData goods, string orderData = null, AllSdkPlatform.PaySuccessCallback payCallback = null)
    {
        if (mIsPlatReady)
        {
            var t = mInstance.GetRechargeVO(goods, orderData);
            // A null recharge object means no payment is started and payCallback is not passed to
            // the SDK.
            if (t != null)
            {
                AllSdkPlatform.instance().pay(mInstance.GetRechargeVO(goods, orderData), payCallback);
            }
        }
        else
        {
        }
    }

    public void SetKochava_LoginSuccess()
    {
        if (!haveSendLoginSuccess)
        {
            // Reads nickname and UID from UserData.Instance.Info, which must already hold the
            // logged-in user.
            SetGameStatus(GameStatusEnum.LoginSuccess, UserData.Instance.Info.NickName, UserData.Instance.Info.UID);
            haveSendLoginSuccess = true;
        }

    }

    public void SetGameStatus(GameStatusEnum gameStatus, string nickname = null, string uid = null)
    {
        // Every status goes to the platform; only LoginSuccess is also sent as a statistic below,
        // keyed by the enum name with uid as its value.
        if (mIsPlatReady && mInstance != null)
        {
            mInstance.SetGameStatus(gameStatus, nickname, uid);
        }
        if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Facebook))
        {
            kochava = new Android_IOS_Kochava();
            if (kochava != null && gameStatus == GameStatusEnum.LoginSuccess)
            {
                Debug.Log("SetGameStatus: " + GameStatusEnum.LoginSuccess.ToString()+"uid:"+uid);
                kochava.setCustomeParameter(GameStatusEnum.LoginSuccess.ToString(),uid);
                AllSdkStatistic.instance().sendStatisticInfo(kochava);
            }
        }
    }

    public bool UseDefaultQuit
    {
        get 
        {
            if(mIsPlatReady)
            {
                return mInstance.UseDefaultQuit;
            }
            // Without a ready platform, the game's default quit handling is used.
            return true;
        }
    }

    /// <summary>
    /// Clears the GSID and hands quitting to the platform, whereas QuiteGame exits the application
    /// directly.
    /// </summary>
    public void QuiteAction()
    {
        
        Debug.Log("PlatfromController QuiteAction");
        UserSettings.cachedAccounts.SaveGSID(string.Empty);
        if (mIsPlatReady) 
        {
            mInstance.QuiteAction();
        }
    }

    public void InputHome()
    {
        if (mIsPlatReady)
        {
            mInstance.HomeInputAction();
        }       
    }

    /// <summary>
    /// Registered as the SDK quit callback in InitSdk.
    /// </summary>
    public void QuiteGame(string desc = "")
    {
        
        Debug.Log("PlatfromController QuiteGame");
        UserSettings.cachedAccounts.SaveGSID(string.Empty);
        Application.Quit();
    }

    /// <summary>
    /// Invoked by the SDK on logout after InitSdk registers it; clears the GSID, then lets
    /// GameClient run its own logout.
    /// </summary>
    private void logoutCallBack(string desc)
    {
        Debug.Log("PlatfromController logoutCallBack");

        UserSettings.cachedAccounts.SaveGSID(string.Empty);
        GameClient.Instance.Logout();

    }
}
