/*
 * Holds the client's configuration and drives its startup as one persistent Unity component. The
 * configuration covers login entry, payment entry, platform and SNS keys, server endpoints,
 * locale, build strings and patch versioning. Awake removes duplicates and normalises settings.
 * Start initialises subsystems in a fixed order, and when the app-update plugin calls back it
 * brings up the SDKs, GameServer and PassportServer, then sets InitFinished, which gates the
 * per-frame UI update. Patch state compares the server's HttpVersion with a copy cached in
 * PlayerPrefs: CheckVersion prompts for an update, OnUpgradeFinish stores the new version, and
 * Logout resets session state and returns to the login window.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




public class GameClient : MonoBehaviour {
    /// <summary>
    /// 平台类型
    /// </summary>
    public enum AuthPlatform {
        None = 0,
        Facebook = 1,
        AliYun = 2,

        //PC
        XBox = 3,
        Tencent_MSDK = 4,

        //Android                            
        Qihoo360 = 5,
        UCGame = 6,
        ANDROID_FEILIU = 7,
        ANDROID_WANDOUJIA = 8,
        ANDROID_91 = 9,
        ANDROID_XIAOMI = 10,

        //Apple
        IOS_FEILIU = 11,
        IOS_ITOOLS = 12,
        IOS_DOWNJOY = 13,
        IOS_PPHELPER = 14,
        IOS_TONGBUTUI = 15,
        IOS_KUAIYONG = 16,
        ANDROID_DUOKU = 17,
        ANDRID_UC = 18,
        ANDROID_DOWNJOY = 19,
        ANDROID_ANZHI = 20,
        ANDROID_LENOVO = 21,
        ANDROID_360 = 22,
        ANDROID_YK = 23,
        ANDROID_CHONGCHONG = 24,
        ANDROID_Qxz = 25,
        ANDROID_Guopan = 26,
        ANDROID_Guaimao = 27,
        ANDROID_X7 = 28,
        ANDROID_YYB = 29,
        ANDROID_OPPO = 30,
        ANDROID_HUAWEI = 31,
        ANDROID_HUAWEI_EN = 32,
        ANDROID_TENGXUN = 33,
        ANDROID_YIJIE = 34,
        ANDROID_WANME  = 35,

        IOS_HAIMA = 36,
        IOS_AISI = 37,
        IOS_91 = 38,
        IOS_XY = 39,
        IOS_TJ = 40,
        IOS_IIAPPLE= 41,
        IOS_XX = 42,
        IOS_YUNDING = 43,
        // WebGL
        WEBGL_KONGREGATE = 44,
        WEBGL_RENBEMEX=45,

    }

    public enum LoginEntry {
        Passport = 0,
        Master = 1,
        Spp = 2,
    }
    
    public enum IAPEntry {
    	None = 0,
    	Google = 1,
    }

    /// <summary>
    /// Decides which stored credentials Logout deletes, and whether Param may append a
    /// release-channel suffix.
    /// </summary>
    public LoginEntry m_eLoginEntry = LoginEntry.Passport;
    public IAPEntry m_eIapEntry = IAPEntry.None;
	public AuthPlatform m_eAuthPlatforms;
	public string m_strPlatAppKey;        // 平台AppKey
	public string m_strPlatAppSecret;	// 平台Secret
	public string m_strPlatRedirectUrl;	// 平台协议

    public string m_googleBillingKey = string.Empty;
    public string m_serviceNameOfGameServer = string.Empty;
    public string m_productNameOfPaycenter = string.Empty;

    public string m_strPassPortLoginURL = "http://pp.passport.example/pp/";

	public string m_strMasterLoginURL = "http://t0.game.example/";
	public string XboxDelegateAuthURL = "https://t0.login.xbox.game.example/";
	public string m_strSppLoginURL = string.Empty;

	public string m_strGameName = "CARD-WP8-CHS";
	public string m_strClientType = "wp8";
	public string m_strReleaseChannel = "wp8";
	
	public string m_strPleasureGroundURL = "http://lucky.wp.game.example/";
	
	public string m_strOrigin = "WP8";
	public string m_strLocale = "ZH_CN";
	public string m_strLanguage = "chs";
	public string m_strGameVersion = "1.2.0";
	public string m_strBuildTime = "2013-07-31 20:30:00";
	
	public string m_strSupportEmail = "support@game.example";

	public string m_strEncryptedKey = "1234567890";

    public enum Protocol {
        Http,
        Tcp
    }

    /// <summary>
    /// Defaults to Http, the first member with value 0, unless it is set in the inspector.
    /// </summary>
    public Protocol GameServiceProtocol;

    public bool isHttp {
        get {
            return GameServiceProtocol == Protocol.Http;
        }
    }
    public bool isTcp {
        get {
            return GameServiceProtocol == Protocol.Tcp;
        }
    }

    public enum SNSPlat {
        None = 0,
        SinaWeibo = 1,
        Facebook = 2,
        SameAsUserPlat = 3,
    }

	/// <summary>
	/// When this is SameAsUserPlat, Awake overwrites the three SNS settings below with the platform
	/// key, secret and redirect URL.
	/// </summary>
	public SNSPlat m_eSNSPlatform = SNSPlat.SinaWeibo;

	public string m_strSNSAppKey = "YOUR_SNS_APP_KEY";        // SNSAppKey
	public string m_strSNSAppSecret = "YOUR_SNS_APP_SECRET";	// SNSSecret
	public string m_strSNSRedirectUrl = "http://s1.game.example/weibo.php";	// SNS协议

	public int m_n32MapStageNum = 10;
	
	private string host = string.Empty;
	
	/// <summary>
	/// A plain pass-through to the private host field with no validation; nothing in this class
	/// assigns it.
	/// </summary>
	public string m_strHost {
		get {
			return host;
		}
		set {
			host = value;
		}
	}
    public string GameServerIP;
    public int GameServerPort;

    public bool isPassport {
        get {
            return m_eLoginEntry == LoginEntry.Passport;
        }
    }
    public bool isMaster {
        get {
            return m_eLoginEntry == LoginEntry.Master;
        }
    }
    public bool isSpp {
        get {
            return m_eLoginEntry == LoginEntry.Spp;
        }
    }
    public bool isGoogle {
    	get {
        	return m_eIapEntry == IAPEntry.Google;
    	}
    }
    /// <summary>
    /// Equality test against the single configured platform, so it is true for exactly one
    /// AuthPlatform value; Start uses it to decide whether to initialise TencentSDK.
    /// </summary>
    public bool hasPlatform(AuthPlatform platform) {
    	return m_eAuthPlatforms == platform;
    }

	public float m_fGCInterval = 30f;
	
	/// <summary>
	/// Builds a query string from the current fields each time it is read. Only the build time is
	/// URL-escaped; origin, locale and version are concatenated as they are, giving
	/// "phpp=WP8&amp;phpl=ZH_CN&amp;pvc=1.2.0&amp;pvb=" plus the escaped time with the defaults.
	/// The rc suffix is added only for the Passport entry and only when the game name matches one
	/// of the two exact strings, so the default name adds nothing.
	/// </summary>
	public string Param {
		get {
			string param = "phpp=" + m_strOrigin + "&phpl=" + m_strLocale + "&pvc=" + m_strGameVersion + "&pvb=" + WWW.EscapeURL(m_strBuildTime);
			if (isPassport) {
				if (m_strGameName == "SMYS-WP8-CHS") {
					param += "&rc=COOLXAP";
				} else if (m_strGameName == "MHZT-WP8-CHS") {
					param += "&rc=OpenXlive";
				}
			}
			return param;
		}
	}
	
	
	[SerializeField]
	protected bool bConsole = false;
	/// <summary>
	/// True if the serialized flag is set or the app runs on Xbox One; the setter only changes the
	/// flag, so on that platform setting it false has no effect.
	/// </summary>
	public bool ConsoleMode
	{
		get {
			return bConsole || Application.platform == RuntimePlatform.XboxOne;
		}
		set { bConsole = value; }
	}

	public bool m_bUseFakeUDID = false;
	public string m_strTestUDID = "00:00:5E:00:53:01";
	/// <summary>
	/// Reads the device id from DevicePlugin on every access unless the fake-UDID switch is on;
	/// Start passes the value once to PassportServer.Init.
	/// </summary>
	public string UDID {
		get {
            return m_bUseFakeUDID ? m_strTestUDID : DevicePlugin.Instance.getDeviceUniqueId();
		}
	}

	/// <summary>
	/// Set to true by Awake in the editor; Update checks it before letting the back-quote key
	/// toggle the GM tool.
	/// </summary>
	public bool debug { get; protected set; }

	void Awake()
	{
		// A second GameClient in the scene is not the one Instance resolves to, so it destroys its
		// own GameObject here before any settings are touched.
		if (Instance != this)
		{
			DestroyImmediate(gameObject);
			return;
		}
		
		// Trims inspector-entered whitespace before the values are used; the Plat assignment below
		// depends on this and must stay after it.
		m_strMasterLoginURL 	= m_strMasterLoginURL.Trim();
		m_strOrigin 		= m_strOrigin.Trim();
		m_strLocale 		= m_strLocale.Trim();
		m_strLanguage = m_strLanguage.Trim();
		m_strTestUDID = m_strTestUDID.Trim();
		XboxDelegateAuthURL = XboxDelegateAuthURL.Trim();
		
		if (Application.isEditor)
		{
			debug = true;
		}

		Common.Elite_Star_For_Share = 5;
		MasterServer.Instance.Plat = m_strOrigin;

		LitJson.JsonData data = null;
		if (data != null)
		{
			if (data.Contains("Passport"))
				m_strPassPortLoginURL = data["Passport"].ToString();
			if (data.Contains("GameName"))
				m_strGameName = data["GameName"].ToString();
			if (data.Contains("Origin"))
				m_strOrigin = data["Origin"].ToString();
			if (data.Contains("Locale"))
				m_strLocale = data["Locale"].ToString();
			if (data.Contains("Language"))
				m_strLanguage = data["Language"].ToString();
			
			if (data.Contains("PlatKey"))
				m_strPlatAppKey = data["PlatKey"].ToString();
			if (data.Contains("PlatSecret"))
				m_strPlatAppSecret = data["PlatSecret"].ToString();
			if (data.Contains("PlatRedirect"))
				m_strPlatRedirectUrl = data["PlatRedirect"].ToString();
			
			if (data.Contains("SNSKey"))
				m_strSNSAppKey = data["SNSKey"].ToString();
			if (data.Contains("SNSSecret"))
				m_strSNSAppSecret = data["SNSSecret"].ToString();
			if (data.Contains("SNSRedirect"))
				m_strSNSRedirectUrl = data["SNSRedirect"].ToString();
			
			if (data.Contains("MapCount"))
				m_n32MapStageNum = int.Parse(data["MapCount"].ToString());
			
			if (data.Contains("PlayGroundUrl"))
				m_strPleasureGroundURL = data["PlayGroundUrl"].ToString();
			if (data.Contains("__Internal_Debug__") && data["__Internal_Debug__"].IsBoolean)
				debug = (bool)data["__Internal_Debug__"];
			if (data.Contains("EncryptedKey"))
				m_strEncryptedKey = data["EncryptedKey"].ToString();
		}
		// Runs after any overrides are applied, so the SNS copy takes the final platform values.
		if(m_eSNSPlatform == SNSPlat.SameAsUserPlat)
		{
			m_strSNSAppKey		= m_strPlatAppKey;
			m_strSNSAppSecret	= m_strPlatAppSecret;
			m_strSNSRedirectUrl	= m_strPlatRedirectUrl;
		}

		UnityEngine.Debug.Log("======================================================================\n======================== GameClient has awaken =========================\n======================================================================\n");
		
	}
	
    static GameClient _instance = null;
	/// <summary>
	/// Lazily resolves the singleton: it first looks for any existing GameClient and creates a new
	/// GameObject with one only when none is found. It then renames the object and keeps it across
	/// scene loads, doing the latter only in play mode.
	/// </summary>
	public static GameClient Instance {
		get {
			if (_instance == null) {
				_instance = FindObjectOfType(typeof(GameClient)) as GameClient;
				if (_instance == null) {
					GameObject go = new GameObject();
					_instance = go.AddComponent<GameClient>();
				}
				_instance.gameObject.name = "GameClient";
				if (Application.isPlaying) {
					DontDestroyOnLoad(_instance.gameObject);
				}
			}
			
			return _instance;
		}
	}

	/// <summary>
	/// Starts true, so CheckVersion cannot prompt until OnUpgradeFinish clears it; Logout sets it
	/// back to true.
	/// </summary>
	protected bool m_bUpdating = true;

	public enum UpgradeType {
		StaticUpgrading,
		DynamicUpgrading,
		DoNotUpgrading,
	}
	
	public UpgradeType m_eUpgradeType = UpgradeType.DynamicUpgrading;
	public bool StaticUpgrading		{ get { return m_eUpgradeType == UpgradeType.StaticUpgrading; } }
	public bool DynamicUpgrading	{ get { return m_eUpgradeType == UpgradeType.DynamicUpgrading; } }
	public bool DoNotUpgrading		{ get { return m_eUpgradeType == UpgradeType.DoNotUpgrading; } }

	public bool m_bEditorUsePatch = false;
	public bool EditorNotUsePatch	{ get { return Application.isEditor && !m_bEditorUsePatch; } }

	public bool m_bEditorLoadLocalPackages = true;

	public bool m_bForceUpdate = false;
	public bool EditorForceUpdate
	{
		set {
			m_bForceUpdate = value;
		}
		get {
			return Application.isEditor && m_bForceUpdate;
		}
	}

	public int HttpVersion { get; protected set; }
	/// <summary>
	/// -1 means no patch version has been stored under "PatchVersion". The setter saves PlayerPrefs
	/// immediately so the value survives a crash.
	/// </summary>
	public int CachedHttpVersion {
		get {
			return PlayerPrefs.HasKey("PatchVersion") ? PlayerPrefs.GetInt("PatchVersion") : -1;
		}
		set {
			PlayerPrefs.SetInt("PatchVersion", value);
			PlayerPrefs.Save();
		}
	}
	/// <summary>
	/// Any difference counts, not only a higher number. For example, server 7 against cached 7
	/// gives false, while a cache of -1 always gives true.
	/// </summary>
	public bool HasNewVersion	{ get { return HttpVersion != CachedHttpVersion; } }

	protected float m_fLastGCTime = 0f;

	public bool m_bFakeVIP = false;
	public bool FakeVIP {
		get {
			return Application.isEditor && m_bFakeVIP;
		}
	}

	protected Action<GameServer.Response>	m_pfunLoginCallback = null;

	/// <summary>
	/// A delay of exactly 0 waits one frame through yield null; any other delay waits scaled
	/// seconds, and the callback runs afterwards.
	/// </summary>
	protected static IEnumerator DelayCall(Action cb, float delay)
	{
		if (delay == 0)
			yield return null;
		else
			yield return new WaitForSeconds(delay);
		cb();
	}

	protected static IEnumerator DelayCall(Action<int> cb, int ret, float delay)
	{
		if (delay == 0)
			yield return null;
		else
			yield return new WaitForSeconds(delay);
		cb(ret);
	}

	/// <summary>
	/// Runs the callback later through a coroutine on this component. A null func does nothing and
	/// null is returned; otherwise the same delegate is handed back to the caller.
	/// </summary>
	public Action<int> NextTick(Action<int> func, int ret, float delay)
	{
		if (func != null)
			StartCoroutine(DelayCall(func, ret, delay));
		return func;
	}

	public Action NextTick(Action func)
	{
		return NextTick(func, 0f);
	}

	public Action NextTick(Action func, float delay)
	{
		if (func != null)
			StartCoroutine(DelayCall(func, delay));
		return func;
	}

	public bool InitFinished = false;

	void Start()
	{
		if (!Application.isPlaying)
			return;

		UnityEngine.Debug.Log("======================================================================\n======================== GameClient is about to init =========================\n======================================================================\n");

		// Audio, language, settings and UI are initialised in this order before the update check,
		// so they are ready when the update callback opens the navigation window.
		Application.targetFrameRate = 60;
		Loom.Current.Init();
		AudioSystem.Instance.Init();
		LanguageSystem.Instance.Init();
	    UserSettings.Init();
		// Console builds initialise XBoxSDK only. Other builds disable screen sleep with -1,
		// register the HTML engine's logger and NGUI device, and load stored passport data.
		if (ConsoleMode )
		{
            XBoxSDK.Instance.Init();
        }
		else
		{
			Screen.sleepTimeout = -1;

			HTMLEngine.HtEngine.RegisterLogger(new HTMLEngine.Unity3D.Unity3DLogger());
			HTMLEngine.HtEngine.LogLevel = HTMLEngine.HtLogLevel.Error;
			HTMLEngine.HtEngine.RegisterDevice(new HTMLEngine.NGUI.NGUIDevice());

		    UserPassportData.Init();
		}
		UISystem.Instance.Init();
		UpdateAppPlugin.Instance.checkVersionUpdate();
		// The callback is assigned only after checkVersionUpdate is started, so it takes effect
		// only if the plugin invokes it after this call returns.
		UpdateAppPlugin.Instance.mUpdateFinishCallBack = () => 
		{
            UISystem.Instance.topWindowLoadNavigation();
			PluginConnect.Instance.initSDK();
            if(!PluginConnect.Instance.isNativeTest)
            {
                PlatformController.Instance().InitSdk();
            }
            if(hasPlatform( AuthPlatform.Tencent_MSDK))
				TencentSDK.Instance.Init();
		    // Seeds HttpVersion from the cache so HasNewVersion stays false until CheckVersion
		    // supplies the server's number.
		    HttpVersion = CachedHttpVersion;
		    GameServer.Instance.Init();
		    PP.PassportServer.Init(m_strPassPortLoginURL, UDID, m_strClientType, m_strReleaseChannel, m_strGameName, m_strLocale);

			UnityEngine.Debug.Log("======================================================================\n======================== GameClient has inited =========================\n======================================================================\n");
            
			// Until this is set, Update skips UISystem.OnUpdate.
			GameClient.Instance.InitFinished = true;
		};
	}

	/// <summary>
	/// On resume, follows each active label's font replacement chain to the last font and, if that
	/// font is dynamic, marks the label changed so its text is rebuilt.
	/// </summary>
	private void OnApplicationPause(bool bPaused)
	{
		if (!bPaused)
		{
			UILabel[] families = NGUITools.FindActive<UILabel>();
			foreach (UILabel lab in families)
			{
				UIFont f = lab.font;
				if (f == null)
					continue;
				
				while (f.replacement != null)
					f = f.replacement;
				
				if (f.isDynamic)
				{
					lab.MarkAsChanged();
				}
			}
		}
	}

	/// <summary>
	/// Clears the updating flag and persists the current version, so a later CheckVersion with the
	/// same number does not prompt again.
	/// </summary>
	public void OnUpgradeFinish()
	{
		m_bUpdating = false;
		CachedHttpVersion = HttpVersion;
	}

	/// <summary>
	/// Records the time in m_fLastGCTime, forces a managed collection, then unloads unused assets.
	/// Passing true also releases asset bundles through ResourceSystem, as Logout does.
	/// </summary>
	public void GC(bool bReleaseAssetBundles = false)
	{
		m_fLastGCTime = Time.realtimeSinceStartup;
		System.GC.Collect();
		Resources.UnloadUnusedAssets();
		if (bReleaseAssetBundles)
		{
			ResourceSystem.Release();
		}
	}

    void Update() {
		if (debug && Input.GetKeyDown(KeyCode.BackQuote))
		{
			GMTool.Toggle();
		}

        if (InitFinished)
        {
			UISystem.Instance.OnUpdate();
		}
	}

	/// <summary>
	/// Deletes only the credentials that belong to the active login entry, then clears user, chat,
	/// Tencent and guide state, reloads cached accounts and closes ProtoGameServer. It then closes
	/// message boxes for the Layer_MessageBox_Low z-order, opens the login root window and collects
	/// with bundle release. Setting m_bUpdating suppresses version prompts until the next
	/// OnUpgradeFinish.
	/// </summary>
	public void Logout()
	{
        PluginConnect.Instance.exitGameMes();
		m_bUpdating = true;
        if (isPassport) {
            UserPassportData.deletePassPort();
        }
        else if (isMaster)
        {
            UserPassportData.deleteMaster();
        }
        else if (isSpp) {
            SPassportServer.Instance.Clear();
        }
		UserData.Instance.Clear();
		ChatServer.Instance.StopWork();
		ChatServer.Instance.ClearChat();
		TencentSDK.Instance.Clear();
		ChatUI.Clear();
		Singleton<GuideSystem>.Instance.Clear ();
		UserSettings.cachedAccounts.Reload();
		Debug.Log("+++++ Log out and clear all status!!!");

        ProtoGameServer.Instance.Close();

        UISystem.Instance.CloseAllMessagebox(UILayer.ZOrder.Layer_MessageBox_Low);
		UISystem.Instance.CreateRootWindow("GUI/LoginRegister/LoginRegister", new Color());
        GC(true);
	}

	/// <summary>
	/// Stores the server's version first; in the editor with force update on, it resets the cache
	/// to -1 so the comparison below is sure to differ. For example, with m_bUpdating false, cached
	/// 5 and server 6, it sets m_bUpdating, leaves battle and shows the update box, and a repeat
	/// call with 6 shows nothing because m_bUpdating is still true.
	/// </summary>
	public void CheckVersion(int version)
	{
		Instance.HttpVersion = version;

		if (Instance.EditorForceUpdate)
		{
			Instance.EditorForceUpdate = false;
			Instance.CachedHttpVersion = -1;
			Instance.m_bForceUpdate = false;
		}

		if (!Instance.m_bUpdating && Instance.HasNewVersion)
		{
			Instance.m_bUpdating = true;
			UserData.Instance.InBattle = false;
			UISystem.Instance.CreateMessageBox("GUI/LoginRegister/UpdateMessagebox", (layer) => {
				var panel = layer as UpdateMessagebox;
				panel.Init(false);
			});
		}
	}
	
    /// <summary>
    /// Each overload forwards to the five-argument version, supplying null formats, empty text, the
    /// Agree style or no callback where they are omitted.
    /// </summary>
    public void PopGeneralMessageBox(string id)
    {
        PopGeneralMessageBox(id, null, string.Empty, GeneralMessageBox.Style.Agree, null);
    }
    
    public void PopGeneralMessageBox(string id, string text, System.Action<int> callback = null)
    {
        PopGeneralMessageBox(id, null, text, GeneralMessageBox.Style.Agree, callback);
    }

    public void PopGeneralMessageBox(string id, string[] formats, System.Action<int> callback = null)
    {
        PopGeneralMessageBox(id, formats, string.Empty, GeneralMessageBox.Style.Agree, callback);
    }

    public void PopGeneralMessageBox(string id, string text, GeneralMessageBox.Style style, System.Action<int> callback)
    {
        PopGeneralMessageBox(id, null, text, style, callback);
    }

    public void PopGeneralMessageBox(string id, string[] formats, GeneralMessageBox.Style style, System.Action<int> callback)
    {
    	PopGeneralMessageBox(id, formats, string.Empty, style, callback);
    }
    
	/// <summary>
	/// On console it uses GeneralMessageBox: formats select FormatTextID rather than SetTextID, and
	/// a non-empty text then replaces the looked-up text. Elsewhere it uses Alpha_MsgBox
	/// initialised with the id and "dialog_sclose", and style is not passed to that branch.
	/// </summary>
	public void PopGeneralMessageBox(string id, string[] formats, string text, GeneralMessageBox.Style style, System.Action<int> callback)
	{
		if (Instance.ConsoleMode)
		{
			UISystem.Instance.CreateMessageBox("Console/GUI/CommonWindows/GeneralMessageBox", 
			    UILayer.ZOrder.Layer_MessageBox_High, (box) => { 
				var msgbox = box as GeneralMessageBox;
				msgbox.Init(style);
				if (formats != null) {
					msgbox.FormatTextID(id, formats);
				} else {
					msgbox.SetTextID(id);
				}
				if (!string.IsNullOrEmpty(text))
				{
					msgbox.SetText(text);
				}
				msgbox.SetCallback(callback);
			});
		}
		else
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", UILayer.ZOrder.Layer_MessageBox_High, (layer) => { 
				var panel = layer.GetComponent<Alpha_MsgBox>();
                panel.Init(id, "dialog_sclose");
				if (formats != null)
				{
					panel.setFormatInfo(formats);
				}
				if (!string.IsNullOrEmpty(text))
				{
					panel.setInfoText(text);
				}
				panel.SetCallback(callback);
			});
		}
	}
	
	/// <summary>
	/// Shows a message only in console mode; on other platforms nothing is created and the callback
	/// never runs.
	/// </summary>
	public void PopFullScreenMessage(string text, System.Action<int> callback)
	{
		if (Instance.ConsoleMode)
		{
			UISystem.Instance.CreateMessageBox("Console/GUI/CommonWindows/GeneralMessageBox_L", 
			    UILayer.ZOrder.Layer_MessageBox_High, (box) => { 
				var msgbox = box as GeneralMessageBox;
				msgbox.Init(GeneralMessageBox.Style.Agree);
				msgbox.SetText(text);
				msgbox.SetCallback(callback);
			});
		}
	}

	/// <summary>
	/// Passes the raw result string unchanged to APaymentHelperSDK; realNameVerify below does the
	/// same for its result.
	/// </summary>
	private void InitResult(string result)
	{
		APaymentHelperSDK.Instance.InitResult(result);
	}

	private void realNameVerify(string result)
	{
		APaymentHelperSDK.Instance.realNameVerify(result);
	}
}
