/*
 * Posts requests to the URL held in GameClient.Instance.m_strPleasureGroundURL and wraps each
 * reply in a Response type of its own, which only uses "ret". Request2 joins the operation to that
 * URL and starts Post2. Post2 waits on the WWW, records the reply or error in one reused Response,
 * runs ErrorHandler2, calls the callback, and then clears the Response.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using LitJson;
using UnityEngine;
using ComponentAce.Compression.Libs.zlib;

public class PlayGroundServer : HttpUtility
{
	public class Response
	{
		private JsonData m_pobjData;
		private string m_strwwwError;
		
		public string m_strRequestURL;
		
		public Response()
		{
		}
		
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
		/// Reads "ret" as an integer; Success checks for null data before using it.
		/// </summary>
		public int Ret { get { return (int)m_pobjData["ret"]; } }
		/// <summary>
		/// Only ret 0 on a parsed reply counts as success; there is no "status" convention here.
		/// </summary>
		public bool Success { get { return (null != m_pobjData && 0 == Ret); } }
		public bool NetError { get { return (null == m_pobjData); } }
		public JsonData Data { get { return m_pobjData; } }
			
		public string ToJson() { return m_pobjData.ToJson(); }
	}
	
	static PlayGroundServer instance = null;
	public static PlayGroundServer Instance
	{
		get
		{
			if (null == instance)
			{
				instance = new GameObject().AddComponent<PlayGroundServer>();
				instance.gameObject.name = "PlayGroundServer";
				GameObject.DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
	
	public string host { get; set; }
	
	private PlayGroundServer.Response m_pobjResponse2 = new PlayGroundServer.Response();
	
	public bool Request2 (string operation, WWWForm data, Action<PlayGroundServer.Response> callback)
	{
		string url = GameClient.Instance.m_strPleasureGroundURL + operation;
		
		StartCoroutine(Post2(url, data, callback));
		
		return true;
	}
	
	protected IEnumerator Post2 (string url, WWWForm data, Action<PlayGroundServer.Response> callback)
	{
		WWW www = new WWW(url, data);
		yield return www;

		if (null == callback)
		{
			yield break;
		}
		
		// Record Request URL
		m_pobjResponse2.m_strRequestURL = url;
		
		if (!string.IsNullOrEmpty(www.error))
		{
			DebugLog.Log ("Operation \"" + url + "\" failed because " + www.error);
			m_pobjResponse2.Init(www.error);
			
			ErrorHandler2 (m_pobjResponse2);
			
			if(null!=callback)
			{
				callback(m_pobjResponse2);
			}
			yield break;
		}

		// A parse failure is treated as a network error, like a transport error.
		JsonData obj = HttpUtility.Process(www);
		if (null != obj)
		{		
			m_pobjResponse2.Init(obj);
			if (!obj["ret"].Equals(0))
			{
				DebugLog.Log ("Operation \"" + url + "\" failed because " + obj["ret"].ToString());
			}
			
			ErrorHandler2 (m_pobjResponse2);
			
			if(null!=callback)
			{
				callback(m_pobjResponse2);
			}
		}
		else
		{
			DebugLog.LogError("Error: HTTP Server return non-json string (or empty)");
			m_pobjResponse2.Init((string)null);
			
			ErrorHandler2 (m_pobjResponse2);
			
			if(null!=callback)
			{
				callback(m_pobjResponse2);
			}
		}
		// Clears the shared Response, so references kept after the callback read as NetError.
		m_pobjResponse2.Init((string)null);
	}
	
	private void ErrorHandler2 (Response ret)
	{
		if (!ret.Success)
		{
			if (ret.NetError)
			{
				GameClient.Instance.PopGeneralMessageBox("http_io", string.Empty, null);
			}
			else
			{
				// Code 10006 is handled silently. Other codes become message keys, so ret 10002
				// shows "arcade_10002".
				if (10006 == ret.Ret)
				{
					return;
				}
				GameClient.Instance.PopGeneralMessageBox("arcade_" + ret.Ret, string.Empty, null);
			}
		}
	}
}
