/*
 * Talks to the master login server over plain HTTP: it logs in with platform tokens, then selects
 * or checks a game server. Request appends the client Param and starts Post, which waits and
 * parses the reply into a reused GameServer.Response. Post runs MessageFilter and then the
 * callback, and resets the response after a parsed reply. Login stores user info and the chosen
 * game server through UserPassportData.writeMaster; Pselect and Pcheck send those stored fields
 * back. Unlike GameServer, no cookie, custom headers, or packing are used.
 */
using System;
using System.Collections;

using UnityEngine;

using LitJson;

/// <summary>
/// Read-only view of one server entry; each property returns a field of the wrapped JSON as text.
/// </summary>
public class MasterServerItem
{
	private JsonData m_pobjData;

	public MasterServerItem (JsonData data)
	{
		m_pobjData = data;
	}

	public string GS_ID { get { return m_pobjData["GS_ID"].ToString(); } }
	public string GS_STATUS { get { return m_pobjData["GS_STATUS"].ToString(); } }
	public string GS_CHAT_IP { get { return m_pobjData["GS_CHAT_IP"].ToString(); } }
	public string GS_CHAT_PORT { get { return m_pobjData["GS_CHAT_PORT"].ToString(); } }
	public string GS_NAME { get { return m_pobjData["GS_NAME"].ToString(); } }
	public string GS_IP { get { return m_pobjData["GS_IP"].ToString(); } }
}

public class MasterServer : HttpUtility
{
	static MasterServer instance = null;	
	public static MasterServer Instance
	{
		get
		{
			if (null == instance)
			{
				instance = new GameObject().AddComponent<MasterServer>();
				instance.gameObject.name = "MasterServer";
				GameObject.DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
	
	/// <summary>
	/// Shared by every request; Post overwrites it per reply and clears it after a parsed reply's
	/// callback.
	/// </summary>
	private GameServer.Response m_pobjResponse = new GameServer.Response();
	
	public string Plat { get; set; }

	public void Request (string url, WWWForm data, Action<GameServer.Response> callback)
	{
		StartCoroutine(Post(url, GameClient.Instance.Param, data, callback));
	}
	
	/// <summary>
	/// Joins the parameters with '?' or '&amp;' depending on the URL. For example, "a.php?do=X"
	/// plus "p=1" gives "a.php?do=X&amp;p=1", and "a.php" gives "a.php?p=1".
	/// </summary>
	protected IEnumerator Post (string url, string urlParam, WWWForm data, Action<GameServer.Response> callback)
	{
		url = url + (url.Contains("?") ? "&" : "?") + urlParam;
		
		WWW www = new WWW(url, data);
		yield return www;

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
			
			MessageFilter(m_pobjResponse);

			if(null!=callback)
			{
				callback(m_pobjResponse);
			}
			yield break;
		}
		
		JsonData obj = HttpUtility.Process(www);
		if (null != obj)
		{		
			m_pobjResponse.Init(obj);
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
		
		// There is no filter switch here, so every parsed or failed reply shows an error box when
		// unsuccessful.
		MessageFilter (m_pobjResponse);
		
		if(null!=callback)
		{
			callback(m_pobjResponse);
		}
		m_pobjResponse.Init((string)null);
	}
	
	private void MessageFilter (GameServer.Response ret)
	{
		if (!ret.Success)
		{
			if (ret.NetError)
			{
				GameClient.Instance.PopGeneralMessageBox("http_io", string.Empty, null);
			}
			else
			{
				GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage, null);
			}
		}
	}

	public void Login (Action<GameServer.Response> callback)
	{
		Login(string.Empty, callback);
	}

	// platform: qq or wx
	public void Login (string platform, Action<GameServer.Response> callback)
	{
		WWWForm data = new WWWForm();

		if ( GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Tencent_MSDK) )
		{
			if(platform == "qq")
			{
				Plat = "ANDROID_JINZHAN";
				data.AddField ("qqToken", TencentSDK.Instance.qqToken);
				data.AddField ("openkey", TencentSDK.Instance.qqToken);
			}
			else if( platform == "wx" )
			{
				Plat = "ANDROID_JZ_WX";
				data.AddField ("accessToken", TencentSDK.Instance.wxToken);
				data.AddField ("refreshToken", TencentSDK.Instance.wxRefreshToken);
			}

			data.AddField ("plat", Plat);
			data.AddField ("openid", TencentSDK.Instance.openid);
			data.AddField ("payToken", TencentSDK.Instance.payToken);
		}

		Request(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=Plogin&" + GameClient.Instance.Param, data,
			(GameServer.Response ret) =>
			{
				if( ret.Success )
				{
					Debug.Log ("MasterLogin GameServer Success!");
					
					JsonData gsInfo = null;
					// Prefers the "current" server, then the first entry of a non-empty "list". If
					// neither exists, nothing is stored, but the callback still gets the
					// successful reply.
					if (ret.Data.Contains("current"))
					{
						gsInfo = ret.Data["current"];
					}
					else if (ret.Data.Contains("list") && ret.Data["list"].IsArray && ret.Data["list"].Count > 0)
					{
						gsInfo = ret.Data["list"][0];
					}
					else
					{
						DebugLog.LogError("no GameServer list!");
					}
					
					if (null != gsInfo)
					{
						DebugLog.Log("uinfo: " + ret.Data["uinfo"].ToJson());
						// Needs "uinfo" in the reply data; the stored values feed the later
						// Pselect, Pcheck, and game-server logins.
						UserPassportData.writeMaster(ret.Data["uinfo"], gsInfo);
					}
				}
				if(callback!=null)
				{
					callback(ret);
				}
			}
		);
		
		DebugLog.Log("Start MasterLogin to " + GameClient.Instance.m_strMasterLoginURL);
	}

	/// <summary>
	/// Sends back the Plat chosen by Login and the values stored by writeMaster, so it must follow
	/// a successful Login.
	/// </summary>
	public void Pselect(Action<GameServer.Response> callback)
	{
		WWWForm data = new WWWForm();

		data.AddField("plat", Plat);
		data.AddField("uin", UserPassportData.Uin);
		data.AddField("nick", UserPassportData.UserName);
		data.AddField("time", UserPassportData.Timestamp);
		data.AddField("sign",UserPassportData.Sign);
		data.AddField("GS_ID",UserPassportData.GameServerID);
		data.AddField("MUid",UserPassportData.Uid);

		Request(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=Pselect&" + GameClient.Instance.Param, data,
		        (GameServer.Response ret) =>
		        {
			DebugLog.Log("mpassport.php?do=Pselect bak");
			if (null != callback)
				callback(ret);
		});

		DebugLog.Log("Start Master Pselect to " + GameClient.Instance.m_strHost);
	}

	public void Pcheck(Action<GameServer.Response> callback)
	{
		WWWForm data = new WWWForm();
		
		data.AddField("plat", Plat);
		data.AddField("uin", UserPassportData.Uin);
		data.AddField("nick", UserPassportData.UserName);
		data.AddField("time", UserPassportData.Timestamp);
		data.AddField("sign",UserPassportData.Sign);
		data.AddField("GS_ID",UserPassportData.GameServerID);
		data.AddField("MUid",UserPassportData.Uid);
		
		Request(GameClient.Instance.m_strMasterLoginURL + "mpassport.php?do=Pcheck&" + GameClient.Instance.Param, data,
		        (GameServer.Response ret) =>
		        {
			DebugLog.Log("mpassport.php?do=Pcheck bak");
			if (null != callback)
				callback(ret);
		});
		
		DebugLog.Log("Start Master Pcheck to " + GameClient.Instance.m_strHost);
	}
}
