/*
 * Keeps one persistent network client for a match battle session. It logs in once connected, sends
 * join, round-finish, manual-card, status and chat requests, and forwards each parsed server
 * message to the UI's top window through Unity SendMessage. Callers get the singleton through
 * Instance, which runs Init to register message handlers and set heartbeat timing before first
 * use. Connect stores host, sign and timestamp and starts the connection, OnConnect then sends the
 * login request, and OnLoginAck reports the result through the one-shot login callback. When the
 * connection is lost, the session rejoins through the top window if that window is a
 * BattleGround_Match, and otherwise stops.
 */
using UnityEngine;
using System.Net.Sockets;
using System;


class MatchGameServer : ActiveClient
{
	/// <summary>
	/// Login credentials kept from Connect until OnConnect builds the login request, because that
	/// request is only sent after the connection is made.
	/// </summary>
	private string host;
	private string sign;
	private int timestamp;
	/// <summary>
	/// Login result callback; every call site checks for null and then clears it, so a later ack or
	/// failed connect cannot report a second time.
	/// </summary>
	private Action<bool> onLogin;

	protected static MatchGameServer instance{get;set;}
	public static MatchGameServer Instance
	{
		get
		{
			// Lazy creation puts the component on its own GameObject, and Init registers handlers
			// before the first caller gets it. DontDestroyOnLoad keeps it across scene loads.
			if (instance == null)
			{
				var go = new GameObject();
				instance = go.AddComponent<MatchGameServer>();
				instance.Init();
				instance.gameObject.name = typeof(MatchGameServer).ToString();
				DontDestroyOnLoad(instance.gameObject);
			}
			return instance;
		}
	}

	public override void Init()
	{
		Client.RegisterMsg((int)MsgType.BattleLogin_Ack, OnLoginAck);
		Client.RegisterMsg((int)MsgType.BattleHeart, OnHeartbeat);
		Client.RegisterMsg((int)MsgType.BattleJoin_Ack, OnJoinAck);
		Client.RegisterMsg((int)MsgType.BattleInit_Notify, OnBattleInitNotify);
		Client.RegisterMsg((int)MsgType.BattleRefresh_Notify, OnBattleRefreshNotify);
		Client.RegisterMsg((int)MsgType.BattleResult_Notify, OnBattleResultNotify);
		Client.RegisterMsg((int)MsgType.PlayFinish_Notify, OnPlayFinishNotify);
		Client.RegisterMsg ((int)MsgType.UserStatusChange_Notify, OnUserStatusChangeNotify);
		Client.RegisterMsg ((int)MsgType.Chat_Notify, OnChatNotify);

		// Values for ActiveClient's heartbeat interval and timeout fields, set by each subclass in
		// Init.
		heartbeatInterval = 2.0f;
		timeout = 15.0f;
	}

	public void Connect(string ip, int port, string host, string sign, int timestamp, Action<bool> callback)
	{
		// Ends any current session before the new credentials and callback replace the old ones.
		StopWork();
		onLogin = callback;
		this.host = host;
		this.sign = sign;
		this.timestamp = timestamp;
		StartWork(ip, port);
	}

	protected override void OnConnect(bool sucess)
	{
		// On failure the callback gets false and is cleared, and no login request is sent.
		if (!sucess)
		{
			if( onLogin != null ) onLogin(false);
			onLogin = null;
			return;
		}

		MatchBattleProtocol.BattleLogin_Req req = new MatchBattleProtocol.BattleLogin_Req();
		req.host = host;
		req.sign = sign;
		req.timestamp = timestamp;
		// Nick and uid are read from the global UserData at send time, not taken from Connect's
		// arguments.
		req.nick = UserData.Instance.Info.NickName;
		req.uid = UserData.Instance.Info.UID;
		Client.Send(req.Data(), req.Length());
	}

	protected override void OnConnectionLost()
	{
		// Only a BattleGround_Match top window can resume the battle: it is asked to rejoin its
		// roomInfo with true as the second argument. Any other window stops the session.
		BattleGround_Match topWindow = UISystem.Instance.TopWindow as BattleGround_Match;
		if (topWindow == null) 
		{
			StopWork ();
			return;
		}

		topWindow.JoinMatchBattle (topWindow.roomInfo, true);
	}

	protected override void SendHeartbeat()
	{
		// The heartbeat request has no fields set here. The server's BattleHeart reply reaches
		// OnHeartbeat, which calls OnHeartbeatAck.
		MatchBattleProtocol.BattleHeart req = new MatchBattleProtocol.BattleHeart();
		Client.Send(req.Data(), req.Length());
	}

	public void JoinBattle(MatchBattleProtocol.MatchSucess_Notify roomInfo, int type, bool reconn)
	{
		MatchBattleProtocol.BattleJoin_Req req = new MatchBattleProtocol.BattleJoin_Req();
		// Copies the battle identifiers and signature from the MatchSucess_Notify that
		// MatchMakingServer forwards as OnMatchSucceed. A reconn of true is sent as reconnect = 1,
		// and false as 0.
		req.battleId = roomInfo.battleId;
		req.timestamp = roomInfo.timestamp;
		req.bsign = roomInfo.bsign;
		req.uida = roomInfo.uida;
		req.uidb = roomInfo.uidb;
		req.battleType = type;
		req.reconnect = reconn ? 1 : 0;
		Client.Send(req.Data(), req.Length());
	}

	public void PlayFinish(short round)
	{
		MatchBattleProtocol.PlayFinish_Req req = new MatchBattleProtocol.PlayFinish_Req();
		req.round = round;
		Client.Send(req.Data(), req.Length());
	}

	public void ManualBattle(string cards)
	{
		MatchBattleProtocol.ManualBattle_Req req = new MatchBattleProtocol.ManualBattle_Req ();
		req.cardids = cards;
		// manual is always 1 here, and cards passes through unchanged as the cardids string.
		req.manual = 1;
		Client.Send (req.Data(), req.Length());
	}

	public void RequestUserStatusControl(short status)
	{
		MatchBattleProtocol.UserStatusChange_Req req = new MatchBattleProtocol.UserStatusChange_Req();
		req.status = status;
		Client.Send(req.Data(), req.Length());
	}

	public void RequestChat(string chat)
	{
		MatchBattleProtocol.Chat_Req req = new MatchBattleProtocol.Chat_Req();
		req.text = chat;
		Client.Send(req.Data(), req.Length());
	}

	private bool OnLoginAck(byte[] buff)
	{
		MatchBattleProtocol.BattleLogin_Ack ack = MatchBattleProtocol.BattleLogin_Ack.Parse(buff);
		// Status 2 or 4 reports false and any other status reports true. Either way the callback
		// is then cleared, so only the first ack is reported.
		if (ack.status == 2 || ack.status == 4)
		{
			// ERROR !
			if( onLogin != null ) onLogin(false);
			onLogin = null;
			return true;
		}
		if( onLogin != null ) onLogin(true);
		onLogin = null;
		return true;
	}

	private bool OnHeartbeat(byte[] buff)
	{
		// A BattleHeart from the server counts as the heartbeat reply for ActiveClient.
		OnHeartbeatAck();
		return true;
	}

	private bool OnJoinAck(byte[] buff)
	{
		MatchBattleProtocol.BattleJoin_Ack ack = MatchBattleProtocol.BattleJoin_Ack.Parse(buff);
		
		// Each notify handler parses its message and calls the named method on the top window's
		// GameObject. DontRequireReceiver lets windows without that method ignore it.
		UISystem.Instance.TopWindow.SendMessage("OnMatchBattleJoinAck", ack, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	private bool OnBattleInitNotify(byte[] buff)
	{
		MatchBattleProtocol.BattleInit_Notify notify = MatchBattleProtocol.BattleInit_Notify.Parse(buff);
		UISystem.Instance.TopWindow.SendMessage("OnMatchBattleInitNotify", notify, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	private bool OnBattleRefreshNotify(byte[] buff)
	{
		MatchBattleProtocol.BattleRefresh_Notify notify = MatchBattleProtocol.BattleRefresh_Notify.Parse(buff);
		UISystem.Instance.TopWindow.SendMessage("OnMatchBattleRefreshNotify", notify, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	private bool OnBattleResultNotify(byte[] buff)
	{
		MatchBattleProtocol.BattleResult_Notify notify = MatchBattleProtocol.BattleResult_Notify.Parse(buff);
		UISystem.Instance.TopWindow.SendMessage("OnMatchBattleResultNotify", notify, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	private bool OnPlayFinishNotify(byte[] buff)
	{
		MatchBattleProtocol.PlayFinish_Notify notify = MatchBattleProtocol.PlayFinish_Notify.Parse(buff);
		UISystem.Instance.TopWindow.SendMessage("OnPlayFinishNotify", notify, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	private bool OnUserStatusChangeNotify(byte[] buff)
	{
		MatchBattleProtocol.UserStatusChange_Notify notify = MatchBattleProtocol.UserStatusChange_Notify.Parse(buff);
		UISystem.Instance.TopWindow.SendMessage("OnUserStatusChanged", notify, SendMessageOptions.DontRequireReceiver);
		return true;
	}

	private bool OnChatNotify(byte[] buff)
	{
		MatchBattleProtocol.Chat_Notify notify = MatchBattleProtocol.Chat_Notify.Parse(buff);
		UISystem.Instance.TopWindow.SendMessage("OnMatchChatNotify", notify, SendMessageOptions.DontRequireReceiver);
		return true;
	}
}
