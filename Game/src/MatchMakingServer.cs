/*
 * Keeps one persistent client for matchmaking: after login it sends exercise or contest match
 * requests and tells the top UI window when a match fails or succeeds. Instance lazily creates the
 * component and runs Init to register handlers and heartbeat timing. Connect stores credentials
 * for the login request that OnConnect sends, and the login result goes to the callback given to
 * Connect. A successful match passes its MatchSucess_Notify to the window; that is the same type
 * MatchGameServer.JoinBattle takes as room info.
 */
using UnityEngine;
using System.Net.Sockets;
using System;


public class MatchMakingServer : ActiveClient
{
	private string host;
	private string sign;
	private int timestamp;
	private Action<bool> onLogin;
	
	protected static MatchMakingServer instance{get;set;}
	public static MatchMakingServer Instance
	{
		get
		{
			if (instance == null)
			{
				var go = new GameObject();
				instance = go.AddComponent<MatchMakingServer>();
				instance.Init();
				instance.gameObject.name = typeof(MatchMakingServer).ToString();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}
	
	public override void Init()
	{
		Client.RegisterMsg((int)MsgType.MatchLogin_Ack, OnLoginAck);
		Client.RegisterMsg((int)MsgType.MatchHeart, OnHeartbeat);
		Client.RegisterMsg((int)MsgType.Match_Ack, OnMatchAck);
		Client.RegisterMsg((int)MsgType.MatchFail_Notify, OnMatchFailNotify);
		Client.RegisterMsg((int)MsgType.MatchSucess_Notify, OnMatchSucessNotify);

		heartbeatInterval = 2.0f;
		timeout = 15.0f;
	}
	
	public void Connect(string ip, int port, string host, string sign, int timestamp, Action<bool> callback)
	{
		// Ends any current session before the new credentials and callback are stored.
		StopWork();
		onLogin = callback;
		this.host = host;
		this.sign = sign;
		this.timestamp = timestamp;
		StartWork(ip, port);
	}

	public void MatchExcercise(int level)
	{
		MatchBattleProtocol.MatchExercise_Req req = new MatchBattleProtocol.MatchExercise_Req();
		req.level = level;
		Client.Send(req.Data(), req.Length());
		DebugLog.LogWarning ("Try to match an excercise!");
	}

	public void MatchContest(int level, int winNum, int summitLv, int star, int lordRank)
	{
		MatchBattleProtocol.MatchContest_Req req = new MatchBattleProtocol.MatchContest_Req();
		// Contest requests carry the standing fields given by the caller, while exercise requests
		// carry only level.
		req.level = level;
		req.win = winNum;
		req.summitLv = summitLv;
		req.star = star;
		req.lordRank = lordRank;
		Client.Send(req.Data(), req.Length());
		DebugLog.LogWarning ("Try to match an contest!");
	}
	
	protected override void OnConnect(bool sucess)
	{
		if (!sucess)
		{
			// On failure the callback gets false and no login request is sent.
			onLogin(false);
			return;
		}
		
		MatchBattleProtocol.MatchLogin_Req req = new MatchBattleProtocol.MatchLogin_Req();
		req.host = host;
		req.sign = sign;
		req.timestamp = timestamp;
		req.nick = UserData.Instance.Info.NickName;
		req.uid = UserData.Instance.Info.UID;
		Client.Send(req.Data(), req.Length());
	}
	
	protected override void OnConnectionLost()
	{
		// A lost connection only notifies the top window through OnConnectionLost; the session is
		// not stopped here.
		UISystem.Instance.TopWindow.SendMessage("OnConnectionLost", SendMessageOptions.DontRequireReceiver);
	}
	
	protected override void SendHeartbeat()
	{
		MatchBattleProtocol.MatchHeart req = new MatchBattleProtocol.MatchHeart();
		Client.Send(req.Data(), req.Length());
	}
	
	private bool OnLoginAck(byte[] buff)
	{
		MatchBattleProtocol.MatchLogin_Ack ack = MatchBattleProtocol.MatchLogin_Ack.Parse (buff);
		// Status 2 or 4 reports false and any other status reports true.
		if (ack.status == 2 || ack.status == 4)
		{
			// ERROR !
			onLogin(false);
			return true;
		}
		onLogin(true);
		return true;
	}
	
	private bool OnHeartbeat(byte[] buff)
	{
		OnHeartbeatAck();
		return true;
	}
	
	private bool OnMatchAck(byte[] buff)
	{
		// The acknowledgement is parsed and nothing is forwarded to the UI.
		MatchBattleProtocol.Match_Ack.Parse(buff);
		return true;
	}
	
	private bool OnMatchFailNotify(byte[] buff)
	{
		MatchBattleProtocol.Match_Notify notify = MatchBattleProtocol.Match_Notify.Parse(buff);
		// Failure reaches the window with no payload, while success in OnMatchSucceed carries the
		// parsed notify.
		UISystem.Instance.TopWindow.SendMessage("OnMatchFailed", SendMessageOptions.DontRequireReceiver);
		return true;
	}
	
	private bool OnMatchSucessNotify(byte[] buff)
	{
		MatchBattleProtocol.MatchSucess_Notify notify = MatchBattleProtocol.MatchSucess_Notify.Parse(buff);
		UISystem.Instance.TopWindow.SendMessage("OnMatchSucceed", notify, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
