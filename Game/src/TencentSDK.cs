/*
 * Wraps an Android Java plugin for login and payment, plus a separate wechatObj module for
 * sharing, behind one persistent singleton component. Init must run first. It loads cached
 * credentials from PlayerPrefs and creates the Plugin class that Login, AutoLogin and Pay call.
 * Those three share one pending callback, which onLogin or onPay fires once with the parsed JSON
 * and then clears. Successful logins are persisted through Save, and on the Windows editor each
 * request is answered locally with fixed test values instead of reaching Java.
 */
using UnityEngine;
using LitJson;
using System;

public class TencentSDK : MonoBehaviour
{
    /// <summary>
    /// responseWXMessage gets these codes by parsing its message as an integer: zero is success and
    /// failures are negative.
    /// </summary>
    public enum ErrCode  
    {  
        ERR_OK = 0, //分享成功 
        ERR_COMM = -1,//普通错误类型  
        ERR_USER_CANCEL = -2, //用户点击取消并返回  
        ERR_SENT_FAILED = -3,//发送失败  
        ERR_AUTH_DENIED = -4, //授权失败  
        ERR_UNSUPPORT = -5,//微信不支持  
        ERR_BAN = -6,//微信被ban
    }
	
	private static TencentSDK _instance = null; 

    private bool m_bInit = false;

    // 微信图片分享之后的回调
    private System.Action<ErrCode> mShareFinishCallBack;
    /// <summary>
    /// There is only one slot, so a second Login, AutoLogin or Pay made before the first is
    /// answered replaces the earlier callback.
    /// </summary>
    private System.Action<JsonData> m_pfunCallback;

    /// <summary>
    /// Reuses a TencentSDK already in the scene, or else creates a GameObject named TencentSDK, and
    /// either way keeps it across scene loads. A found object keeps its own name, and Init later
    /// passes that name to the plugin.
    /// </summary>
    public static TencentSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(TencentSDK)) as TencentSDK;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<TencentSDK>();
                    _instance.gameObject.name = "TencentSDK";
                }
                DontDestroyOnLoad(_instance.gameObject);
            }

            return _instance;
        }
    }

    /// <summary>
    /// This is assigned only in Init and stays null if creating the Java class throws, so Init must
    /// succeed before Login, AutoLogin or Pay run outside the Windows editor.
    /// </summary>
    public AndroidJavaClass Plugin
    {
        get;
        protected set;
    }



    public string openid
    {
        get;
        protected set;
    }

    public string pf
    {
        get;
        protected set;
    }

    public string pf_key
    {
        get;
        protected set;
    }

    public string qqToken
    {
        get;
        protected set;
    }

    public string payToken
    {
        get;
        protected set;
    }
    public string wxToken
    {
        get;
        protected set;
    }
    public string wxRefreshToken
    {
        get;
        protected set;
    }
    public string platform
    {
        get;
        protected set;
    }

    public bool hasLocalCache
    {
        get;
        protected set;
    }

    /// <summary>
    /// m_bInit makes repeat calls do nothing, even when the first attempt threw. Load runs before
    /// the plugin setup, so cached credentials are available even if the Java class cannot be
    /// created.
    /// </summary>
    public void Init()
    {
        if (m_bInit)
            return;
        m_bInit = true;
        hasLocalCache = false;
        Load();
        try{
            Plugin = new AndroidJavaClass("com.belnonex.tencentysdkplugin.YsdkPlugin");
            Plugin.CallStatic("Bind", gameObject.name);
            Plugin.CallStatic("SetEnvTest", false);
        }
        catch (Exception e)
        {
            Debug.LogException(e);
        }
    }

    /// <summary>
    /// The callback is stored before dispatch so that the answer can reach it. On the Windows
    /// editor, onLogin runs at once with test credentials.
    /// </summary>
    public void Login(string platform, System.Action<JsonData> callback)
    {
        m_pfunCallback = callback;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            onLogin(string.Empty);
            return;
        }
        Plugin.CallStatic("Login", platform);
    }

    public void AutoLogin(System.Action<JsonData> callback)
    {
        m_pfunCallback = callback;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            onLogin(string.Empty);
            return;
        }
        Plugin.CallStatic("AutoLogin");
    }



    /// <summary>
    /// count is sent as a decimal string and icon is passed through unchanged. onPay delivers the
    /// result to callback.
    /// </summary>
    public void Pay(string zoneId, int count, byte[] icon, System.Action<JsonData> callback)
    {
        m_pfunCallback = callback;
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            onPay(string.Empty);
            return;
        }
        string token = payToken;
        if (platform == "wx")
            token = wxToken;
        Plugin.CallStatic("Pay", zoneId, count.ToString(), false, "ysdkExt", icon);
    }

    /// <summary>
    /// A flag of 0 means success: all eight credential properties are replaced, keys missing from
    /// the JSON become empty strings, and Save persists them. Any other flag, or no flag, leaves
    /// the stored credentials untouched and only hands the JSON to the callback.
    /// </summary>
    private void onLogin(string json)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            platform = "qq";
            openid = "YOUR_TEST_OPENID";
            qqToken = "YOUR_TEST_QQ_TOKEN";
            payToken = "YOUR_TEST_PAY_TOKEN";
            wxToken = "YOUR_TEST_WX_TOKEN";
            wxRefreshToken = "YOUR_TEST_WX_REFRESH_TOKEN";
            pf = "desktop_m_qq_m-2002-android-00000000-ysdk";
            pf_key = "YOUR_TEST_PF_KEY";

            JsonData jd = new JsonData();
            jd["flag"] = 0;

            Save();

            if (m_pfunCallback != null)
                m_pfunCallback(jd);
            m_pfunCallback = null;
        }
        else
        {
            JsonData jd = JsonMapper.ToObject(json);
            if (jd.Contains("flag") && (int)jd["flag"] == 0)
            {
                platform = jd.Contains("platform") ? (string)jd["platform"] : string.Empty;
                openid = jd.Contains("openId") ? (string)jd["openId"] : string.Empty;
                qqToken = jd.Contains("qqToken") ? (string)jd["qqToken"] : string.Empty;
                payToken = jd.Contains("payToken") ? (string)jd["payToken"] : string.Empty;
                pf = jd.Contains("pf") ? (string)jd["pf"] : string.Empty;
                pf_key = jd.Contains("pfkey") ? (string)jd["pfkey"] : string.Empty;
                wxToken = jd.Contains("wxToken") ? jd["wxToken"].ToString(): string.Empty;
                wxRefreshToken = jd.Contains("wxRefreshToken") ? jd["wxRefreshToken"].ToString() : string.Empty;

                Save();

                if (m_pfunCallback != null)
                    m_pfunCallback(jd);
                m_pfunCallback = null;
            }
            else
            {
                if (m_pfunCallback != null)
                    m_pfunCallback(jd);
                m_pfunCallback = null;
            }
        }
    }

    /// <summary>
    /// There are three outcomes. The Windows editor reports resultCode 0. The literal message
    /// needlogin reports resultCode 2, clears the callback and starts a new Login on the current
    /// platform with no callback. Any other message is parsed as JSON and passed on as is.
    /// </summary>
    private void onPay(string msg)
    {
        if (Application.platform == RuntimePlatform.WindowsEditor)
        {
            JsonData jd = new JsonData();
            jd["resultCode"] = 0;
            if (m_pfunCallback != null)
                m_pfunCallback(jd);
            m_pfunCallback = null;
            return;
        }
        if (msg == "needlogin")
        {
            JsonData jd = new JsonData();
            jd["resultCode"] = 2;
            if (m_pfunCallback != null)
                m_pfunCallback(jd);
            m_pfunCallback = null;
            Login(platform, null);
        }
        else
        {
            JsonData jd = JsonMapper.ToObject(msg);
            if (m_pfunCallback != null)
                m_pfunCallback(jd);
            m_pfunCallback = null;
        }
    }

    /// <summary>
    /// Restores the properties from the JSON that Save writes under TencentMsdkCache. An absent or
    /// empty entry returns with hasLocalCache false. If reading throws, the exception is logged and
    /// hasLocalCache stays false, but properties assigned before the failure keep their new values.
    /// </summary>
    void Load()
    {
        hasLocalCache = false;
        string cache = PlayerPrefs.GetString("TencentMsdkCache");
        if (string.IsNullOrEmpty(cache))
            return;

        try
        {
            JsonData jd = JsonMapper.ToObject(cache);
            platform = jd["platform"] == null ? string.Empty : jd["platform"].ToString();
            openid = jd["openid"] == null ? string.Empty : jd["openid"].ToString();
            qqToken = jd["qqToken"] == null ? string.Empty : jd["qqToken"].ToString();
            payToken = jd["payToken"] == null ? string.Empty : jd["payToken"].ToString();
            wxToken = jd["wxToken"] == null ? string.Empty : jd["wxToken"].ToString();
            wxRefreshToken = jd["wxRefreshToken"]==null ? string.Empty:jd["wxRefreshToken"].ToString();
            pf = jd["pf"] == null ? string.Empty : jd["pf"].ToString();
            pf_key = jd["pf_key"] == null ? string.Empty : jd["pf_key"].ToString();
        }
        catch(Exception e)
        {
            Debug.Log(e);
            return;
        }
        hasLocalCache = true;

    }

    /// <summary>
    /// Writes all eight properties, empty ones included, as one JSON string and flushes PlayerPrefs
    /// immediately, so hasLocalCache is true from here on.
    /// </summary>
    void Save()
    {
        hasLocalCache = true;

        JsonData jd = new JsonData();
        jd["platform"] = platform;
        jd["openid"] = openid;
        jd["qqToken"] = qqToken;
        jd["payToken"] = payToken;
        jd["wxToken"] = wxToken;
        jd["wxRefreshToken"] = wxRefreshToken;
        jd["pf"] = pf;
        jd["pf_key"] = pf_key;
        PlayerPrefs.SetString("TencentMsdkCache", jd.ToJson());
        PlayerPrefs.Save();
    }

    /// <summary>
    /// Only the stored copy and the flag are reset. The credential properties keep their in-memory
    /// values until the next login or Load.
    /// </summary>
    public void Clear()
    {
        hasLocalCache = false;
        PlayerPrefs.DeleteKey("TencentMsdkCache");
        PlayerPrefs.Save();
    }


    private AndroidJavaObject wechatObj;
    //初始化微信接口
    public void initWXSdk(string appId)
    {
        AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");


        // A failure to create the Java module is swallowed and leaves wechatObj null, which turns
        // both send methods into log-only calls. The completion message is logged either way.
        try
        {
            wechatObj = new AndroidJavaObject("com.britenia.shanks.wxsdk.WeChatModule");
        }
        catch (Exception)
        {

        }

        if (wechatObj != null)
            wechatObj.Call("initSDK", currentActivity, appId);
        Debug.Log("微信初始化完成。。。。。。。");
    }

    //微信朋友圈分享文字
    public void sendTextToWXTimeLine(string title, string txt)
    {
        if (wechatObj != null)
            wechatObj.Call("sendTextToWXTimeLine", title, txt);
        Debug.Log("测试微信分享。。。。。。。。");
    }
    //微信朋友圈添加图片
    public void sendImageToWxTimeLine(byte[] imgsData)
    {
        if (wechatObj != null)
            wechatObj.Call("sendImageToWxTimeLine", imgsData);
        Debug.Log("微信图片分享。。。。。。。。");
    }


    // 设置分享完成后的回调函数
    public void setShareFinishCallback(System.Action<ErrCode> OnShareFinished)
    {
        mShareFinishCallBack = OnShareFinished;
    }

    /// <summary>
    /// Null, empty or non-numeric text becomes ERR_SENT_FAILED. For example, "-2" yields
    /// ERR_USER_CANCEL, while "7" is cast to an ErrCode with no named member. The share callback is
    /// not cleared after it fires, so it serves every later message until replaced.
    /// </summary>
    public void responseWXMessage(string msg)
    {
        ErrCode ec = ErrCode.ERR_SENT_FAILED;

        if (!string.IsNullOrEmpty(msg))
        {
            try
            {
                ec = (ErrCode)int.Parse(msg);
            }
            catch (Exception)
            {
                ec = ErrCode.ERR_SENT_FAILED;
            }
        }
        
        if (mShareFinishCallBack != null)
        {
            mShareFinishCallBack(ec);
        }

        switch (ec)
        {
            case ErrCode.ERR_OK:
                break;
            case ErrCode.ERR_USER_CANCEL:
                break;
            case ErrCode.ERR_AUTH_DENIED:
                break;
            case ErrCode.ERR_UNSUPPORT:
                break;
            default:
                break;
        }
    }

}
