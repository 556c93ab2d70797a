using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;
using System.Text;

public class XBoxSDK
{
    #region System API.
    /// <summary>
    /// Holds the callback from the latest Login call; nothing in this class invokes it later.
    /// </summary>
    protected System.Action onLogin;

    // Singleton class:
    static XBoxSDK _instance = null;
    XBoxSDK() { }


    /// <summary>
    /// Created on first read; the private constructor stops other code from making a second
    /// instance.
    /// </summary>
    public static XBoxSDK Instance
    {
        get
        {
            if (_instance == null)
            {
                if (_instance == null)
                    _instance = new XBoxSDK();
            }
            return _instance;
        }
    }

    public void Init()
    {
        // Runs first so storage callbacks queued earlier fire before input setup starts; the user
        // id passed here is not used by CreateStorage.
        XBoxSDK.DataStorage.CreateStorage(0);
        XBoxInputManager.Instance.Init();
    }
    #endregion

    #region User API.
    /// <summary>
    /// 登录
    /// </summary>
    /// <param name="onLogin">登录成功回调</param>
    public void Login(System.Action onLogin)
    {
        this.onLogin = onLogin;
        var hash = GameClient.Instance.m_strTestUDID;
        // Example: a test UDID "xbox1a2b" becomes hash "1A2B" and display name "Test_1A2B".
        // Without the prefix, the UDID is used unchanged, case included.
        if (hash.StartsWith("xbox"))
        {
            hash = hash.Remove(0, 4).ToUpper();
        }
        CurrentUser = new XBUser("Test_" + hash, hash);
        // Invoked synchronously, so CurrentUser is already set when the callback runs.
        onLogin.Invoke();
    }

    public class XBUser
    {
        /// <summary>
        /// Only the display name and PWID are filled in; Id stays 0 and OnlineHash and UID stay
        /// null.
        /// </summary>
        public XBUser(string gameDisplayName, string pwid)
        {
            GameDisplayName = gameDisplayName;
            PWID = pwid;
        }
        int id;
        public int Id
        {
            get { return id; }
            protected set { id = value; }
        }
        string gameDisplayName;
        public string GameDisplayName
        {
            get { return gameDisplayName; }
            protected set { gameDisplayName = value; }
        }
        string onlineHash;
        public string OnlineHash
        {
            get { return onlineHash; }
            protected set { onlineHash = value; }
        }

        string uid;
        public string UID
        {
            get { return uid; }
            protected set { uid = value; }
        }
        string pwid;
        public string PWID
        {
            get { return pwid; }
            protected set { pwid = value; }
        }
    };

    /// <summary>
    /// 登出
    /// </summary>
    public void Logout()
    {
        // DataStorage.Dispose does nothing and Status stays Finished, so storage calls keep
        // succeeding after logout.
        CurrentUser = null;
        XBoxSDK.DataStorage.Dispose();
    }


    /// <summary>
    /// 用户信息
    /// </summary>
    public XBUser CurrentUser
    {
        // Null until Login runs and again after Logout.
        get;
        protected set;
    }

    #endregion


    #region Default API
    public void OnSignInCompleteUsersChanged(int resulttype, int userid)
    {

    }

    /// <summary>
    /// 显示帮助
    /// </summary>
    public void ShowHelp()
    {

    }

    /// <summary>
    /// 显示成就
    /// </summary>
    public void ShowAchievements()
    {

    }

    public void ChangeUser()
    {

    }

    /// <summary>
    /// 打开XBox应用市场
    /// </summary>
    public void OpenMarket()
    {

    }

    public void ShowInventory()
    {

    }

    /// <summary>
    /// Sends {"callPara":{"xuid":...}} to the profile endpoint and hands the callback null on a
    /// transport error or any parse exception; otherwise it passes a profile.
    /// </summary>
    public void GetUserProfile(string xuid, System.Action<UserProfile> callback)
    {
        JsonData jd = new JsonData();

        jd["callPara"] = new JsonData();
        jd["callPara"]["xuid"] = xuid;

        byte[] body = Encoding.UTF8.GetBytes(jd.ToJson());
        WebRequest.PostUrl(GameClient.Instance.XboxDelegateAuthURL + "UserService.svc/Profile", body, "application/json", (www) => {
            if (!string.IsNullOrEmpty(www.error))
            {
                callback.Invoke(null);
                return;
            }

            string gamertag = string.Empty;
            try
            {
                JsonData dataTable = JsonMapper.ToObject(www.text);
                // Only the first entry of profileUsers is read; a missing or empty array throws
                // and is caught below.
                var profile = dataTable["profileUsers"][0];

                for (int i = 0; i < profile["settings"].Count; i++)
                {
                    var setting = profile["settings"][i];
                    // Scans every setting, so a later Gamertag entry overwrites an earlier one;
                    // with none, the profile still arrives, holding an empty gamertag.
                    if (setting["id"].Equals("Gamertag"))
                    {
                        gamertag = setting["value"].ToString();
                    }
                }
            }
            catch (Exception)
            {
                callback.Invoke(null);
                return;
            }

            callback.Invoke(new UserProfile(xuid, gamertag));
        });
    }



    public void ShowProfileCard(string targetID)
    {

    }

    public void LaunchUrl(string url)
    {

    }

    public class UserProfile
    {
        /// <summary>
        /// The gamertag fills both name fields; the picture, score and application fields stay
        /// null.
        /// </summary>
        public UserProfile(string xuid, string gamertag)
        {
            GameDisplayName = gamertag;
            Gamertag = gamertag;
            XboxUserId = xuid;
        }
        public string ApplicationDisplayName { get; protected set; }
        public Uri ApplicationDisplayPictureResizeUri { get; protected set; }
        public string GameDisplayName { get; protected set; }
        public Uri GameDisplayPictureResizeUri { get; protected set; }
        public string Gamerscore { get; protected set; }
        public string Gamertag { get; protected set; }
        public string XboxUserId { get; protected set; }
    };

    #endregion


    #region Storage API

    /// <summary>
    /// All members are static, so every caller shares one status and one callback queue.
    /// </summary>
    public class DataStorage
    {
        public enum StorageStatus
        {
            NotStarted,
            Loading,
            Finished,
            Failed
        }

        protected static System.Action callbackWhenInitialized;

        static DataStorage.StorageStatus _status = StorageStatus.NotStarted;
        public static StorageStatus Status
        {
            get { return _status; }
            private set { _status = value; }
        }

        /// <summary>
        /// Detaches the queue before invoking it, so a callback that registers another runs it
        /// immediately instead of adding to the list being run.
        /// </summary>
        public static void CreateStorage(int userid)
        {
            Status = StorageStatus.Finished;
            System.Action queued = callbackWhenInitialized;
            callbackWhenInitialized = null;
            if (null != queued)
                queued.Invoke();
        }

        public static void CallbackWhenInitialized(System.Action callback)
        {
            if (null == callback)
                return;

            // Queued only while NotStarted or Loading; in Finished or Failed the callback runs at
            // once. Within this class only CreateStorage changes the status, and only to Finished.
            if (StorageStatus.NotStarted == Status || StorageStatus.Loading == Status)
            {
                if (null == callbackWhenInitialized)
                {
                    callbackWhenInitialized = callback;
                }
                else
                {
                    callbackWhenInitialized += callback;
                }
            }
            else
            {
                callback.Invoke();
            }
        }
        /// <summary>
        /// Does not start creation again; it only waits for, or runs after, the current status.
        /// </summary>
        public static void RetryCreate(System.Action callback)
        {
            CallbackWhenInitialized(callback);
        }
        public static void QueryRemainingQuota(System.Action<bool> callback)
        {
            if (StorageStatus.Finished != Status)
            {
                if (null != callback)
                    callback.Invoke(false);
                return;
            }

            if (null != callback)
                callback.Invoke(true);
        }

        public static void TryGetValue(string key, System.Action<string> callback)
        {
            if (null == callback)
                return;

            // Every path hands back null, so a caller cannot tell a missing key from storage that
            // is not ready.
            if (StorageStatus.Finished != Status || null == key)
            {
                callback.Invoke(null);
                return;
            }

            callback.Invoke(null);
        }

        public static void TryGetValues(string[] keys, System.Action<Dictionary<string, string>> callback)
        {
            if (null == callback)
                return;

            // As with TryGetValue, the result is null whether or not the keys are valid.
            if (StorageStatus.Finished != Status || null == keys || keys.Length < 1)
            {
                callback.Invoke(null);
                return;
            }

            callback.Invoke(null);
        }



        public static void SetValue(string key, string value, System.Action<bool> callback)
        {
            // Reports true once ready and both arguments are non-null; the value itself is not
            // kept anywhere.
            if (StorageStatus.Finished != Status || null == key || null == value)
            {
                if (null != callback)
                    callback.Invoke(false);
                return;
            }

            if (null != callback)
                callback.Invoke(true);
        }

        public static void SetValues(Dictionary<string, string> values, System.Action<bool> callback)
        {
            // True needs Finished status and at least one entry; an empty dictionary reports
            // false.
            if (StorageStatus.Finished != Status || null == values || values.Count < 1)
            {
                if (null != callback)
                    callback.Invoke(false);
                return;
            }

            if (null != callback)
                callback.Invoke(true);
        }

        public static void DeleteKeys(string[] keys, System.Action<bool> callback)
        {
            // Both the rejected path and the accepted path report false.
            if (StorageStatus.Finished != Status || null == keys || keys.Length < 1)
            {
                if (null != callback)
                    callback.Invoke(false);
                return;
            }

            if (null != callback)
                callback.Invoke(false);
        }

        public static void Dispose()
        {

        }
    };
    #endregion
};
