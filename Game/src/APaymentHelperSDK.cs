using UnityEngine;
using System;

/// <summary>
/// The YiJie channel helper. The native side reports through GameClient (InitResult, realNameVerify) and
/// by messaging this object ("APaymentHelperSDK") with LoginResult. loginStatus is "1" once a channel
/// user is signed in; user holds that user for the passport login.
/// </summary>
public class APaymentHelperSDK : MonoBehaviour
{
    const string SDK_JAVA_CLASS = "com.belnonex.yijie.YiJieInterface";

    /// <summary>
    /// The signed-in channel user, as the native login result gives it.
    /// </summary>
    public class User
    {
        string channelId = string.Empty;
        string productCode = string.Empty;
        string channelUserId = string.Empty;
        string token = string.Empty;

        public User(string channelId, string productCode, string channelUserId, string token)
        {
            this.channelId = channelId;
            this.productCode = productCode;
            this.channelUserId = channelUserId;
            this.token = token;
        }

        public string getChannelId() { return channelId; }
        public string getProductCode() { return productCode; }
        public string getChannelUserId() { return channelUserId; }
        public string getToken() { return token; }
    }

    static APaymentHelperSDK _instance = null;

    public static string loginStatus = "0";

    public User user = new User(string.Empty, string.Empty, string.Empty, string.Empty);

    bool m_bInited = false;
    Action m_funcRealNameVerified = null;

    public static APaymentHelperSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                _instance = FindObjectOfType(typeof(APaymentHelperSDK)) as APaymentHelperSDK;
                if (_instance == null)
                {
                    GameObject go = new GameObject();
                    _instance = go.AddComponent<APaymentHelperSDK>();
                    _instance.gameObject.name = "APaymentHelperSDK";
                }
                DontDestroyOnLoad(_instance.gameObject);
            }
            return _instance;
        }
    }

    void callSdkApi(string apiName, params object[] args)
    {
        using (AndroidJavaClass jc = new AndroidJavaClass(SDK_JAVA_CLASS))
        {
            jc.CallStatic(apiName, args);
        }
    }

    public void InitResult(string result)
    {
        m_bInited = result == "1";
    }

    /// <summary>
    /// Asks the channel for the player's real-name verification; onVerified runs once it reports the
    /// player verified (realNameVerify "1").
    /// </summary>
    public void openRealNameVerify(Action onVerified)
    {
        m_funcRealNameVerified = onVerified;
        callSdkApi("openRealNameVerify", gameObject.name);
    }

    public void realNameVerify(string result)
    {
        if (result == "1" && m_funcRealNameVerified != null)
        {
            Action cb = m_funcRealNameVerified;
            m_funcRealNameVerified = null;
            cb();
        }
    }

    /// <summary>
    /// money is in fen. The channel settles the payment with the game server.
    /// </summary>
    public void PayByYIjie(int money, string itemName, int count, string productId)
    {
        if (!m_bInited || loginStatus != "1")
        {
            return;
        }
        callSdkApi("pay", gameObject.name, money, itemName, count, productId, user.getChannelUserId());
    }

    /// <summary>
    /// "channelId|productCode|channelUserId|token" for a signed-in user; anything else signs the user out.
    /// </summary>
    void LoginResult(string result)
    {
        string[] parts = result.Split('|');
        if (parts.Length < 4)
        {
            loginStatus = "0";
            user = new User(string.Empty, string.Empty, string.Empty, string.Empty);
            return;
        }
        user = new User(parts[0], parts[1], parts[2], parts[3]);
        loginStatus = "1";
    }
}
