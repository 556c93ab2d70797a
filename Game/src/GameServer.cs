/*
 * Sends game requests to the game server over HTTP, or hands them to ProtoGameServer when the
 * client is in TCP mode, and wraps each JSON reply in a Response. Request builds the URL and query
 * string, refreshes the cookie and headers, then starts the Post coroutine. Post may pack the form
 * fields into a compressed, checksummed payload, waits on the WWW, stores any new cookie and
 * parses the body. It then runs MessageFilter for UI side effects when filtering is on, and calls
 * the caller's callback. One Response object is reused for every request; after a parsed reply it
 * is reset once the callback returns, so callers must read what they need inside the callback.
 * Login picks a passport or master login, and each points m_strHost at the game server before
 * requesting.
 */
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text;

using UnityEngine;
using ComponentAce.Compression.Libs.zlib;

using LitJson;

public class GameServer : HttpUtility
{
	/// <summary>
	/// Holds either one parsed JSON reply or a transport error. A null m_pobjData means a network
	/// or parse failure, and m_strwwwError then holds the text that ErrorMessage returns.
	/// </summary>
	public class Response
	{
		private JsonData m_pobjData;
		private string m_strwwwError;

		public string m_strRequestURL;

		public Response()
		{
		}

		/// <summary>
		/// A null reply still leaves m_pobjData null, so NetError becomes true, and a fixed message
		/// is recorded for ErrorMessage.
		/// </summary>
		public void Init(JsonData ret)
		{
			if (ret == null)
			{
				DebugLog.LogError("HTTP 200 OK but no data");
				m_strwwwError = "HTTP 200 OK but no data";
			}

			m_pobjData = ret;
		}

		public void Init(string wwwError)
		{
			m_pobjData = null;
			m_strwwwError = wwwError;
		}
		
		/// <summary>
		/// Gives 0 when there is no data or no "status" field; otherwise the field's text goes
		/// through int.Parse, which throws if it is not numeric.
		/// </summary>
		public int Status { get { return (NetError || !m_pobjData.Contains("status")) ? 0 : int.Parse(m_pobjData["status"].ToString()); } }
		/// <summary>
		/// Defaults to -1, so a missing "ret" does not count as success through this property.
		/// </summary>
		public int Ret { get { return (NetError || !m_pobjData.Contains("ret")) ? (-1) : int.Parse(m_pobjData["ret"].ToString()); } }
		public int Type { get { return (m_pobjData == null || !m_pobjData.Contains("type")) ? 0 : int.Parse(m_pobjData["type"].ToString()); } }

		public bool NetError { get { return (null == m_pobjData); } }
		/// <summary>
		/// Either server convention counts as success. For example, {"status":1} succeeds with Ret
		/// -1, and {"ret":0} succeeds with Status 0; with no data, Status is 0 and Ret is -1, so it
		/// fails.
		/// </summary>
		public bool Success { get { return (1 == Status || 0 == Ret); } }
		public JsonData Body { get { return m_pobjData; } }
		public JsonData Data { get { return Success ? m_pobjData["data"] : null; } }

		public bool bCheckVersion { get; set; }

		/// <summary>
		/// Checks in order: empty on success, the transport error on a network failure, then the
		/// server's "message", then "msg", then a fixed fallback.
		/// </summary>
		public string ErrorMessage {
			get {
				if (Success)
					return string.Empty;
				if (NetError)
					return m_strwwwError;
				if (m_pobjData.Contains("message"))
					return m_pobjData["message"].ToString();
				if (m_pobjData.Contains("msg"))
					return m_pobjData["msg"].ToString();
				return "Unkown error.";
			}
		}

		/// <summary>
		/// Only a server-side failure that carries a "type" yields text; success and network errors
		/// give an empty string.
		/// </summary>
		public string ErrorType {
			get {
				if (Success || NetError)
					return string.Empty;
				if (!m_pobjData.Contains("type"))
					return string.Empty;			
				return m_pobjData["type"].ToString();
			}
		}

		/// <summary>
		/// Post sets bCheckVersion only for relative URLs joined to m_strHost, so replies from
		/// absolute URLs never trigger a version check.
		/// </summary>
		public JsonData Version { get { return (bCheckVersion && m_pobjData.Contains("version")) ? m_pobjData["version"] : null; } }

		public JsonData Achievements { get { return m_pobjData.Contains("AchievementInfos")? m_pobjData["AchievementInfos"] : null; } }

		/// <summary>
		/// MessageFilter uses this to decide whether to copy ServerTime into UserData.Instance.Now.
		/// </summary>
		public bool verifyTime { get { return m_pobjData.Contains("servertime"); } }
		/// <summary>
		/// Expects "servertime" as six dash-separated integers in the order year, month, day, hour,
		/// minute, second; every part goes through int.Parse. Without the field it falls back to
		/// the device clock.
		/// </summary>
		public DateTime ServerTime { 
			get { 
				if(m_pobjData.Contains("servertime"))
				{
					string[] time = m_pobjData["servertime"].ToString().Split('-');
					return new DateTime(int.Parse(time[0]),
					                    int.Parse(time[1]),
					                    int.Parse(time[2]),
					                    int.Parse(time[3]),
					                    int.Parse(time[4]),
					                    int.Parse(time[5])
					                    );
				}
				else
					return System.DateTime.Now; 
			} 
		}

		public string ToJson() { return m_pobjData.ToJson(); }
	}
	
	/// <summary>
	/// Created lazily on a GameObject kept across scene loads, so coroutines started by
	/// StartCoroutine keep running after a scene change.
	/// </summary>
	static GameServer instance = null;
	public static GameServer Instance
	{
		get
		{
			if (null == instance)
			{
				instance = new GameObject().AddComponent<GameServer>();
				instance.gameObject.name = "GameServer";
				GameObject.DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public string host { get; set; }

	/// <summary>
	/// Loaded from PlayerPrefs by Init and replaced whenever a reply carries SET-COOKIE.
	/// </summary>
	private string m_strCookie = string.Empty;
	/// <summary>
	/// Passed to every WWW post; AttachCookie rewrites the entries before each HTTP request.
	/// </summary>
	private Dictionary<string, string> m_hashHeaders = new Dictionary<string, string>();
	private GameServer.Response m_pobjResponse = new GameServer.Response();

	/// <summary>
	/// Counter sent as v= in each query. It is seeded once from Random.Range(1000, 9999), which
	/// gives 1000 to 9998, then incremented by Request.
	/// </summary>
	private int m_n32Opid;
	
	/// <summary>
	/// Must run before the first Request for the saved cookie to be sent.
	/// </summary>
	public void Init()
	{
		if (PlayerPrefs.HasKey("Cookie:GS"))
		{
			m_strCookie = PlayerPrefs.GetString("Cookie:GS");
		}
	}

	public void AttachCookie()
	{
		if (!string.IsNullOrEmpty(m_strCookie))
		{
			m_hashHeaders["Cookie"] = m_strCookie;
		}

		m_hashHeaders["Content-Type"] = "application/x-www-form-urlencoded";

		if (m_n32Opid == 0)
		{
			m_n32Opid = UnityEngine.Random.Range(1000, 9999);
		}
	}

	/// <summary>
	/// Stops network-error boxes from stacking; the box's close callback clears it.
	/// </summary>
	private bool existErrorBox = false;

	public void Request (string operation, WWWForm data, Action<GameServer.Response> callback)
	{
		Request(operation, data, callback, true);
	}

	public void RequestNoFilter (string operation, WWWForm data, Action<GameServer.Response> callback)
	{
		Request(operation, data, callback, false);
	}
	
	/// <summary>
	/// With bFilter false (RequestNoFilter), MessageFilter is skipped and the caller handles errors
	/// alone.
	/// </summary>
	protected bool Request (string operation, WWWForm data, Action<GameServer.Response> callback, bool bFilter)
	{
		// In TCP mode, none of the HTTP steps below run.
		if(GameClient.Instance.isTcp)
		{
			ProtoGameServer.Instance.Request (operation, data, callback);
			return true;
		}
		
		AttachCookie();
		
		bool bEncrypt = true;
		if (data == null)
		{
			data = new WWWForm();
		}
		
		if(!GameClient.Instance.ConsoleMode)
		{
			data.AddField ("pvpNewVersion",1);
			data.AddField ("OpenCardChip",1);
		}
		// operation is split into a path and a query, and the code reads temp[1], so a '?' is
		// required. For example, "login.php?do=PassportLogin" gives url "login.php" and query
		// "do=PassportLogin".
		string[] temp = operation.Split('?');
		string url = temp[0];
		bool bCheckVersion = false;
		// Relative paths are joined to the game server host and marked for the reply's version
		// check.
		if (!url.StartsWith("Http://", StringComparison.OrdinalIgnoreCase) && !url.StartsWith("Https://", StringComparison.OrdinalIgnoreCase))
		{
			url = GameClient.Instance.m_strHost + url;
			bCheckVersion = true;
		}
		
		// HTTPS URLs and an empty key both send the form unpacked, with the query left on the URL.
		if (url.StartsWith("Https://", StringComparison.OrdinalIgnoreCase))
		{
			bEncrypt = false;
		}
		
		if (string.IsNullOrEmpty(GameClient.Instance.m_strEncryptedKey))
		{
			bEncrypt = false;
		}
		
		// Trace: with m_n32Opid 1234 and Param "a=b", urlParam becomes
		// "do=PassportLogin&v=1234&a=b", and the next request uses 1235.
		string urlParam = temp[1] + "&v=" + (m_n32Opid++) + "&" + GameClient.Instance.Param;
		
		StartCoroutine(Post(url, urlParam, data, callback, bFilter, bEncrypt, bCheckVersion));
		
		return true;
	}
	
	protected IEnumerator Post (string url, string urlParam, WWWForm data, Action<GameServer.Response> callback, bool bFilter, bool bEncrypt, bool bCheckVersion)
	{
		// When packing, urlParam moves inside the body under "mzsg", so the URL stays bare.
		if (bEncrypt && data != null && data.data.Length > 0)
		{
			JsonData jsonMzsg = new JsonData();
			jsonMzsg["mzsg"] = urlParam;
			// Turns the url-encoded form body back into key/value pairs, each becoming a JSON
			// member next to "mzsg".
			string plaintext = System.Text.Encoding.UTF8.GetString(data.data, 0, data.data.Length);
			string[] pieces = plaintext.Split('&');
			foreach (string p in pieces)
			{
				string[] kv = p.Split('=');
				jsonMzsg[WWW.UnEscapeURL(kv[0])] = WWW.UnEscapeURL(kv[1]);
			}
			byte[] response = System.Text.Encoding.UTF8.GetBytes(jsonMzsg.ToJson());
			
			System.IO.MemoryStream ms = new System.IO.MemoryStream();
			// Compresses the JSON at zlib level 9; closing os before ms.ToArray flushes the
			// compressed tail into the stream.
			ZOutputStream os = new ZOutputStream(ms, 9);
			os.Write(response, 0, response.Length);
			os.Close();
			string encrypted = System.Convert.ToBase64String(ms.ToArray());
			ms.Close();
			
			// Prefix layout: five random characters, one digit giving the filler length, then the
			// filler. For example, s0 "abcde" and s1 "xyz" give "abcde3xyz" before the base64.
			// Range(1, 9) keeps the length to one digit, from 1 to 8.
			string s0 = Common.RandomString(5);
			string s1 = Common.RandomString(UnityEngine.Random.Range(1, 9));
			encrypted = s0 + s1.Length.ToString() + s1 + encrypted;
			// The checksum is the MD5 of the prefixed payload followed by the shared key, sent as
			// "b" beside the payload "z".
			string checksum = MD5.GetMd5String (encrypted + GameClient.Instance.m_strEncryptedKey);
			
			data = new WWWForm();
			data.AddField("z", encrypted);
			data.AddField("b", checksum);
		}
		else
		{
			url = url + "?" + urlParam;
		}
		
		// An empty form passes a null body, which makes WWW send a GET instead of a POST.
		WWW www = new WWW(url, (data == null || data.data.Length == 0) ? null : data.data, m_hashHeaders);
		yield return www;
		
		// Without a callback, the reply is not recorded, filtered, or reset, and no cookie is
		// stored.
		if (null == callback)
		{
			yield break;
		}
		
		// Record Request URL
		m_pobjResponse.m_strRequestURL = url;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			DebugLog.Log ("Operation \"" + url + "\" failed because " + www.error);
			m_pobjResponse.Init(www.error);
			
			if (bFilter)
			{
				MessageFilter (m_pobjResponse);
			}
			
			if(null!=callback)
			{
				callback(m_pobjResponse);
			}
			yield break;
		}
		
		// The cookie is saved at once so Init can restore it on the next launch.
		if (www.responseHeaders.ContainsKey("SET-COOKIE"))
		{
			m_strCookie = www.responseHeaders["SET-COOKIE"];
			PlayerPrefs.SetString("Cookie:GS", m_strCookie);
			PlayerPrefs.Save();
		}
		
		// An unparsable body is treated like a network failure, with a null error text, so the
		// filter shows the generic network box.
		JsonData obj	= HttpUtility.Process(www);
		if (null != obj)
		{
			m_pobjResponse.Init(obj);
			m_pobjResponse.bCheckVersion = bCheckVersion;
			
			if (!m_pobjResponse.Success)
			{
				DebugLog.Log ("Operation \"" + url + "\" failed because " + m_pobjResponse.ErrorMessage);
			}
		}
		else
		{
			DebugLog.LogError("Error: HTTP Server return " + www.text + "\n");
			m_pobjResponse.Init((string)null);
		}
		
		if(bFilter)
		{
			MessageFilter (m_pobjResponse);
		}
		
		if(null!=callback)
		{
			callback(m_pobjResponse);
		}
		// Clears the shared Response so any reference kept after the callback reads as NetError.
		m_pobjResponse.Init((string)null);
	}
	
	/// <summary>
	/// On failure, shows error UI; on success, syncs the clock, announces achievements, and checks
	/// the version.
	/// </summary>
	private void MessageFilter (Response ret)
	{
		if (!ret.Success)
		{
			if (ret.NetError)
			{
				if (!existErrorBox)
				{
					existErrorBox = true;
					GameClient.Instance.PopGeneralMessageBox("http_io", string.Empty, (int ok)=>{existErrorBox = false;});
					Debug.Log(ret.ErrorMessage);
				}
			}
			else if(!ret.NetError)
			{
				bool isPopBoxError = true;
				
				// Type 1 on the main interface gets a box whose close starts the loading screen
				// and logs in again.
				if(ret.Type == 1)
				{
					if(UISystem.Instance.RootWindow is MainInterface)
					{
						GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage, delegate(int click){
							UISystem.Instance.StartLoading(null);
							Instance.Login(delegate (Response ret2){
								UISystem.Instance.OnLoadOK(null);
							});
						});
						
						isPopBoxError = false;
					}
				}
				else if( ret.Type == 3 )		//冲级礼包，不过领取失败，去应用商店再评价
				{
					GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage, GeneralMessageBox.Style.AgreeCancel, 
						(int click)=>{
						if(click == (int)CLICK_TYPE.CLICK_OK)
						{
							XBoxSDK.Instance.OpenMarket();	
						}
					});
					isPopBoxError = false;
				}
				else if( ret.Type == 4 )		//体力不足
				{
					GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage, 
					(int click) => {
						popWindow_Buy.PopBuyEnergy ();
					});
					isPopBoxError = false;
				}
				
				// Any other type, or type 1 away from the main interface, gets a plain message
				// box.
				if(isPopBoxError)
				{
					GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage, null);
				}
			}
		}
		else
		{
			if (ret.verifyTime)
			{
				UserData.Instance.Now = ret.ServerTime;
			}

			// 全平台成就支持
			if (ret.Achievements != null && ret.Achievements.Count > 0 && !GameClient.Instance.hasPlatform(GameClient.AuthPlatform.XBox))
			{
				DebugLog.Log(ret.Achievements.ToJson());
				for (int i = 0; i < ret.Achievements.Count; i++)
				{
					NoticeUI.Create("恭喜您，获得成就:$0", new string[] { ret.Achievements[i]["Name"].ToString()}, 0f, null);
				}
			}
			if (ret.Version != null)
			{
				// Version["http"] must be numeric, since it goes through int.Parse.
				GameClient.Instance.CheckVersion (int.Parse(ret.Version["http"].ToString()));
			}
		}
	}
	
	/// <summary>
	/// If neither the passport nor the master flag is set, no request is made and callback is never
	/// called.
	/// </summary>
	public void Login (Action<GameServer.Response> callback)
	{
		if (GameClient.Instance.isPassport)
		{
			if ( GameClient.Instance.isHttp )
			{
				LoginForPassport(callback);
			}
			else
			{
				LoginProtoForPassport(callback);
			}
		}
		else if (GameClient.Instance.isMaster)
		{
			LoginForMaster(callback);
		}
	}

	/// <summary>
	/// Sets m_strHost before Request, so the relative "login.php" resolves to the passport's game
	/// server. Devicetoken is always sent empty.
	/// </summary>
	public void LoginForPassport (Action<GameServer.Response> callback)
	{
		string Udid, Timestamp ;
		
		string checkSum = GameClient.Instance.m_strOrigin;
		
		string key, pwd;
		string Devicetoken = string.Empty;

		Udid = GameClient.Instance.UDID;
		string userName = UserPassportData.UserName;
		Timestamp = UserPassportData.Timestamp;
		key = UserPassportData.Key;
		pwd = UserPassportData.Uid;

		GameClient.Instance.m_strHost = UserPassportData.GameServerIP;

		WWWForm data = new WWWForm();
			
		data.AddField("Udid", Udid);
		data.AddField("time", Timestamp);
		data.AddField("UserName",userName);
		data.AddField("Origin", checkSum);
		data.AddField("key",key);
		data.AddField("Password", pwd);
		data.AddField("Devicetoken", Devicetoken);
	
		Request("login.php?do=PassportLogin", data,
			(Response ret) =>
			{
				DebugLog.Log("Login GameServer using Passport: " + (ret.Success ? "Success" : "Failed"));
				if (null != callback)
				{
					callback(ret);
				}
			}
		);
		
		// Logged right after Request has only queued the coroutine, so it runs before the reply
		// arrives.
		DebugLog.Log("Start login to " + GameClient.Instance.m_strHost);
	}

	/// <summary>
	/// This path skips Post, so it runs MessageFilter itself before the caller's callback; callback
	/// is invoked without a null check.
	/// </summary>
	public void LoginProtoForPassport (Action<GameServer.Response> callback)
	{
		Action<GameServer.Response> inCallback = delegate (Response ret){
			MessageFilter (ret);
			callback(ret);
		};

		ProtoGameServer.Instance.ConnectAndLogin( GameClient.Instance.GameServerIP, GameClient.Instance.GameServerPort, inCallback );
	}

	/// <summary>
	/// Like LoginForPassport, but sends the master-login fields and the signature from
	/// UserPassportData to MpLogin.
	/// </summary>
	public void LoginForMaster (Action<GameServer.Response> callback)
	{
		DebugLog.Log ("---  01 " );
		string Udid; 
		Udid = GameClient.Instance.UDID;
		
		GameClient.Instance.m_strHost = UserPassportData.GameServerIP;
		DebugLog.Log ("---  02 " );

		WWWForm data = new WWWForm();
		
		data.AddField("plat", MasterServer.Instance.Plat);
		data.AddField("Udid", Udid);
		data.AddField("uin", UserPassportData.Uin);
		data.AddField("nick", UserPassportData.UserName);
		data.AddField("time", UserPassportData.Timestamp);
		
		data.AddField("ppsign",UserPassportData.Ppsign);
		data.AddField("Origin", GameClient.Instance.m_strOrigin);
		
		data.AddField("Devicetoken",string.Empty);
		
		data.AddField("GCM_DEVICE_ID",string.Empty);
		data.AddField("IDFA",string.Empty);
		
		DebugLog.Log ("---  03 " );
		Request("login.php?do=MpLogin", data,
		        (Response ret) =>
		        {
			DebugLog.Log("Login GameServer using Master  " + (ret.Success ? "Success" : "Failed"));
			if (null != callback)
			{
				callback(ret);
			}
		}
		);
		
		DebugLog.Log("Start Master MpLogin to " + GameClient.Instance.m_strHost);
	}
	
	/// <summary>
	/// Shows the loading UI on this object, then requests pay info with MonthCard set to 1 through
	/// the filtered path.
	/// </summary>
	public void requestPayList (Action<GameServer.Response> callback)
	{
		UISystem.Instance.StartLoading(this.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("MonthCard",1);
		Instance.Request ("deposit.php?do=GetPayInfo", form, callback);
	}
}
