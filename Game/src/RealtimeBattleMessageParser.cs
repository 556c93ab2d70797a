/*
 * Runs the realtime battle flow over the chat server connection: it sends invite, confirm, sync,
 * play-finish, operate-finish, battle-over, user-control and chat requests, and handles the
 * matching server notifications. Init must run first so the handlers are registered with the chat
 * client, and Update must run every frame to count down received invites. An inviter's request is
 * answered by an ack that shows a waiting loader, while the target gets a notify that adds an
 * Invite to inviteList. The target's confirm then produces a ConfirmNotify on both sides, which
 * starts a sync loader and opens the battle window. Later notifications reach the shared
 * battleGround window only while it is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class RealtimeBattleMessageParser
{
	/// <summary>
	/// Invite the local player agreed to, held until ConfirmNotify answers. On success it is
	/// expired and cleared; on failure it is only cleared.
	/// </summary>
	static Invite pendingConfirmInvite = null;

	/// <summary>
	/// A received invitation; expire is a countdown in seconds taken from the server's expiretime
	/// and reduced by Update.
	/// </summary>
	public class Invite
	{
		public string uid;
		public int avatar;
		public string nick;
		public int sex;
		public float expire;

		/// <summary>
		/// Setting expire to 0, as ConfirmRealtimeBattle and the success path of ConfirmNotify do,
		/// makes this false after the next Update removes the entry.
		/// </summary>
		public bool exist { get { return inviteList.Contains(this); } }
	};
	public static List<Invite> inviteList = new List<Invite>();

	/// <summary>
	/// The BattleGround window of the current realtime battle, or null. Handlers forward to it only
	/// when it is set, and every Backward of its gameObject is followed by setting it to null.
	/// </summary>
	static BattleGroundBase battleGround
	{
		get;
		set;
	}

	public static bool isInBattle
	{
		get;
		protected set;
	}

	public static bool inviting
	{
		get;
		protected set;
	}

	static bool hint = false;
	/// <summary>
	/// The setter returns early when the value is unchanged, so Update can assign it every frame
	/// and the UI is messaged only when the list turns empty or non-empty.
	/// </summary>
	public static bool showhint { get { return hint; } set { if (hint == value) return; hint = value; UISystem.Instance.BroadcastMessage("SetRealtimeBattleHint", showhint); } }
	

	public static void Update ()
	{
		// After RemoveAt the next item shifts into slot i, so i is decremented to revisit it.
		// Example: with three invites, if index 1 expires, i goes back to 0, then the loop moves
		// to 1, which now holds the former third invite.
		for (int i = 0; i < inviteList.Count; ++i)
		{
			var invite = inviteList[i];
			// Unscaled time keeps the countdown independent of Time.timeScale.
			invite.expire -= Time.unscaledDeltaTime;
			if (invite.expire <= 0f)
			{
				inviteList.RemoveAt(i);
				--i;
			}
		}

		showhint = inviteList.Count > 0;
	}

	/// <summary>
	/// Each protocol message id is bound to its static handler on the chat client; notifications
	/// are handled only after this has run.
	/// </summary>
	public static void Init()
	{
		isInBattle = false;
		inviting = false;

		ChatServer.Instance.Client.RegisterMsg((ushort)RealtimeBattleProtocol.ST.Request_ack,	OnRealtimeBattleInviteAck);
		ChatServer.Instance.Client.RegisterMsg((ushort)RealtimeBattleProtocol.ST.Notify,			OnRealtimeBattleInviteNotify);
		ChatServer.Instance.Client.RegisterMsg((ushort)RealtimeBattleProtocol.ST.Confirm_notify, OnRealtimeBattle_ConfirmNotify);
		ChatServer.Instance.Client.RegisterMsg((ushort)RealtimeBattleProtocol.ST.SyncBattle_Notify, OnRealtimeBattle_SyncBattleNotify);
		ChatServer.Instance.Client.RegisterMsg((ushort)RealtimeBattleProtocol.ST.PlayFinish_Notify, OnRealtimeBattle_PlayFinishNotify);
		ChatServer.Instance.Client.RegisterMsg((ushort)RealtimeBattleProtocol.ST.OperateFinish_Notify, OnRealtimeBattle_OperateFinishNotify);
		ChatServer.Instance.Client.RegisterMsg((ushort)RealtimeBattleProtocol.ST.UserControl_Notify, OnRealtimeBattle_UserControlNotify);
		ChatServer.Instance.Client.RegisterMsg((ushort)RealtimeBattleProtocol.ST.Chat_Notify, OnChatNotify);
	}


	/// <summary>
	/// Sends the local player's uid, nick, sex and avatar with the target's uid and nick. int.Parse
	/// throws a FormatException if the stored avatar string is not numeric.
	/// </summary>
	public static void RequestRealtimeBattleInvite (string uid, string nick)
	{
		var request = new RealtimeBattleProtocol.RealtimeBattle_Request(0);
		request.uid = UserData.Instance.Info.UID;
		request.nick = UserData.Instance.Info.NickName;
		request.sex = (short)UserData.Instance.Info.Sex;
		request.avatar = int.Parse(UserData.Instance.Info.Avatar);
		request.targetUid = uid;
		request.targetNick = nick;
		ChatServer.Instance.Client.Send(request.Data(), request.Length());

		// Blocking loader that stays until OnRealtimeBattleInviteAck calls OnLoadOK.
		UISystem.Instance.StartLoading((GameObject)null);
	}

	static bool OnRealtimeBattleInviteAck (byte[] buffer)
	{
		UISystem.Instance.OnLoadOK();
		var cr = RealtimeBattleProtocol.RealtimeBattle_Ack.Parse(buffer);
		// On failure only OFFLINE and INVITED have a text key; any other status passes a null
		// content to mb.Init.
		if (cr.status != (short)RealtimeBattleProtocol.STATUS.SUCCESSED)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",
				(UIMessageBox layer) =>
				{
					var mb = layer.GetComponent<Alpha_MsgBox>();
					string content = null;
					if (cr.status == (short)RealtimeBattleProtocol.STATUS.OFFLINE)
					{
						content = "realtimebattle_invite_offline";
					}
					else if (cr.status == (short)RealtimeBattleProtocol.STATUS.INVITED)
					{
						content = "realtimebattle_invite_alreday_invited";
					}
					mb.Init(content, "dialog_sclose");
				}
			);
			return true;
		}

		// inviting stays true while the loader counts down the ack's expiretime. The timeout
		// callback or a ConfirmNotify for the inviter resets it.
		inviting = true;
		UISystem.Instance.StartLoading("GUI/RealtimeBattle/RealtimeBattleLoading", 
			(GameObject layer) =>
			{
				var loading = layer.GetComponent<RealtimeBattleLoading>();
				loading.Init("realtimebattle_inviting", cr.expiretime,
					() =>
					{
						inviting = false;
						UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", 
							(UIMessageBox obj) =>
							{
								var mb = obj.GetComponent<Alpha_MsgBox>();
								mb.Init("realtimebattle_invite_expires", "dialog_sclose");
							}
						);
					}
				);
			}
		);
		return true;
	}

	/// <summary>
	/// The invite is appended without a duplicate check, so a second invite from the same uid adds
	/// another entry.
	/// </summary>
	static bool OnRealtimeBattleInviteNotify (byte[] buff)
	{
		var notify = RealtimeBattleProtocol.RealtimeBattle_Notify.Parse(buff);
		var invite = new Invite ();
		invite.uid = notify.sourceUid;
		invite.avatar = notify.sourceAvatar;
		invite.sex = notify.sourceSex;
		invite.nick = notify.sourceNick;
		invite.expire = notify.expiretime;
		inviteList.Add (invite);
		return true;
	}


	/// <summary>
	/// A rejection expires the invite at once, so Update drops it on the next frame. An acceptance
	/// keeps it listed, shows a loader and stores it in pendingConfirmInvite until ConfirmNotify
	/// arrives.
	/// </summary>
	public static void ConfirmRealtimeBattle(Invite invite, bool confirm)
	{
		var request = new RealtimeBattleProtocol.RealtimeBattle_Confirm(0);
		request.sourceUid = invite.uid;
		if (confirm)
		{
			request.opp = (byte)RealtimeBattleProtocol.OPP.AGREE;
		}
		else
		{
			request.opp = (byte)RealtimeBattleProtocol.OPP.REJECT;
		}

		ChatServer.Instance.Client.Send(request.Data(), request.Length());

		if (!confirm)
		{
			invite.expire = 0;
		}
		else
		{
			UISystem.Instance.StartLoading((GameObject)null);
			pendingConfirmInvite = invite;
		}
	}

	static bool OnRealtimeBattle_ConfirmNotify (byte[] buff)
	{
		var notify = RealtimeBattleProtocol.RealtimeBattle_ConfirmNotify.Parse(buff);
		// Both players receive this notify. The targetUid branch is the invitee and the sourceUid
		// branch is the inviter; if neither matches, the notify is ignored.
		if (notify.targetUid == UserData.Instance.Info.UID)
		{
			// RECONFIRM returns before OnLoadOK, so the loader started by ConfirmRealtimeBattle
			// stays open.
			if (notify.status == (short)RealtimeBattleProtocol.STATUS.RECONFIRM)
			{
				return true;
			}

			UISystem.Instance.OnLoadOK();

			if (notify.status == (short)RealtimeBattleProtocol.STATUS.SUCCESSED)
			{
				if (pendingConfirmInvite != null)
				{
					pendingConfirmInvite.expire = 0f;
					pendingConfirmInvite = null;
				}

				// A 30-second sync loader. If it times out, it closes any open battle window,
				// sends a battle-over request and shows the expiry message.
				UISystem.Instance.StartLoading("GUI/RealtimeBattle/RealtimeBattleLoading", 
					(GameObject layer) =>
					{
						var loading = layer.GetComponent<RealtimeBattleLoading>();
						loading.Init("realtimebattle_syncbattle", 30, 
							() =>
							{
								UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", 
									(UIMessageBox obj) =>
									{
										if (battleGround != null)
										{
											UISystem.Instance.Backward(battleGround.gameObject);
											battleGround = null;
										}

										RequestBattleOver();
										var mb = obj.GetComponent<Alpha_MsgBox>();
										mb.Init("realtimebattle_invite_expires", "dialog_sclose");
									}
								);
							}
						);
					}
				);

				// Only the invitee opens the battle window here, passing the inviter's uid and
				// false. The inviter's window comes from OnRealtimeBattle_SyncBattleNotify.
				UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", (UILayer layer) => 
				{
					battleGround = layer.GetComponent<BattleGroundBase>();
					battleGround.StartRealtimeBattle(notify.sourceUid, false);
				});

				return true;
			}

			// Cleared without touching expire, so the invite stays in inviteList until its own
			// countdown ends.
			pendingConfirmInvite = null;
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", 
				(UIMessageBox layer) =>
				{
					var mb = layer.GetComponent<Alpha_MsgBox>();
					string content = null;
					if (notify.status == (short)RealtimeBattleProtocol.STATUS.OFFLINE)
					{
						content = "realtimebattle_invite_offline";
					}
					else if (notify.status == (short)RealtimeBattleProtocol.STATUS.TOKEN_EXPIRED)
					{
						content = "passport_61103";
					}
					else if (notify.status == (short)RealtimeBattleProtocol.STATUS.OPPO_OCUPPIED)
					{
						content = "realtimebattle_invite_oppo_occupied";
					}
					else if (notify.status == (short)RealtimeBattleProtocol.STATUS.YOU_OCUPPIED)
					{
						content = "realtimebattle_invite_you_occupied";
					}
					mb.Init(content, "dialog_sclose");
				}
			);

			// Besides the message, YOU_OCUPPIED also sends a battle-over request.
			if (notify.status == (short)RealtimeBattleProtocol.STATUS.YOU_OCUPPIED)
			{
				RequestBattleOver();
			}
			
			return true;
		}
		else if (notify.sourceUid == UserData.Instance.Info.UID)
		{
			// The inviter stops waiting and closes the loader that was started when the ack
			// arrived.
			inviting = false;
			UISystem.Instance.OnLoadOK();

			// On success the inviter only gets the sync loader; it has no battle window until a
			// sync notify opens one.
			if (notify.status == (short)RealtimeBattleProtocol.STATUS.SUCCESSED)
			{
				UISystem.Instance.StartLoading("GUI/RealtimeBattle/RealtimeBattleLoading", 
					(GameObject layer) =>
					{
						var loading = layer.GetComponent<RealtimeBattleLoading>();
						loading.Init("realtimebattle_syncbattle", 30, 
							() =>
							{
								UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", 
									(UIMessageBox obj) =>
									{
										if (battleGround != null)
										{
											UISystem.Instance.Backward(battleGround.gameObject);
											battleGround = null;
										}

										RequestBattleOver();
										var mb = obj.GetComponent<Alpha_MsgBox>();
										mb.Init("realtimebattle_invite_expires", "dialog_sclose");
									}
								);
							}
						);
					}
				);
				return true;
			}

			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", 
				(UIMessageBox layer) =>
				{
					var mb = layer.GetComponent<Alpha_MsgBox>();
					string content = null;
					if (notify.status == (short)RealtimeBattleProtocol.STATUS.REFUSED)
					{
						content = "realtimebattle_invite_refused";
					}
					else if (notify.status == (short)RealtimeBattleProtocol.STATUS.OFFLINE)
					{
						content = "realtimebattle_invite_offline";
					}
					else if (notify.status == (short)RealtimeBattleProtocol.STATUS.TOKEN_EXPIRED)
					{
						content = "passport_61103";
					}
					else if (notify.status == (short)RealtimeBattleProtocol.STATUS.OPPO_OCUPPIED)
					{
						content = "realtimebattle_invite_you_occupied";
					}
					else if (notify.status == (short)RealtimeBattleProtocol.STATUS.YOU_OCUPPIED)
					{
						content = "realtimebattle_invite_oppo_occupied";
					}
					mb.Init(content, "dialog_sclose");
				}
			);

			// On the inviter side, OPPO_OCUPPIED is the status that also sends a battle-over
			// request.
			if (notify.status == (short)RealtimeBattleProtocol.STATUS.OPPO_OCUPPIED)
			{
				RequestBattleOver();
			}
		}

		return true;
	}


	/// <summary>
	/// The server answers this request through SyncBattle_Notify, which
	/// OnRealtimeBattle_SyncBattleNotify handles.
	/// </summary>
	public static void RequestSyncBattle(string battleId, string offensiveUid)
	{
		var request = new RealtimeBattleProtocol.RealtimeBattle_SyncBattleID(0);
		request.battleId = battleId;
		request.offensiveUid = offensiveUid;
		ChatServer.Instance.Client.Send(request.Data(), request.Length());
	}
	
	static bool OnRealtimeBattle_SyncBattleNotify (byte[] buff)
	{
		var notify = RealtimeBattleProtocol.RealtimeBattle_SyncBattleNotify.Parse(buff);
		DebugLog.Log("获得通知: 同步战斗Id 状态 " + notify.status);
		// SUCCESSED_SYNC opens a new BattleGround window with the battle id and true, without
		// checking for an open one first.
		if (notify.status == (short)RealtimeBattleProtocol.STATUS.SUCCESSED_SYNC)
		{
			UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", 
				(UILayer layer) =>
				{
					battleGround = layer.GetComponent<BattleGroundBase>();
					battleGround.StartRealtimeBattle(notify.battleId, true);
				}
			);
			return true;
		}

		// WAITING and RECONFIRM_SYNC fetch the battle state from the game server over HTTP. On
		// success any open battle window is replaced by a fresh one, refreshed from the response
		// and the notify status; on failure only the loader is closed.
		if (notify.status == (short)RealtimeBattleProtocol.STATUS.WAITING || notify.status == (short)RealtimeBattleProtocol.STATUS.RECONFIRM_SYNC)
		{
			UISystem.Instance.StartLoading((GameObject)null);

			var form = new WWWForm();
			form.AddField("battleid", notify.battleId);
			GameServer.Instance.Request("br.php?do=FightInfo", form, 
				(GameServer.Response ret) =>
				{
					UISystem.Instance.OnLoadOK();
					if (!ret.Success)
					{
						return;
					}

					if (battleGround != null)
					{
						UISystem.Instance.Backward(battleGround.gameObject);
						battleGround = null;
					}

					UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", 
						(UILayer layer) =>
						{
							battleGround = layer.GetComponent<BattleGroundBase>();
							battleGround.RefreshBattle(ret, notify.status);
						}
					);
				}
			);
			return true;
		}

		// For the remaining statuses the loader tied to the battle window is closed first. ERROR
		// then stops; FAILED also closes the window, shows the offline message and sends
		// battle-over; any other status does nothing more.
		if (battleGround != null)
		{
			UISystem.Instance.OnLoadOK(battleGround.gameObject);
		}

		if (notify.status == (short)RealtimeBattleProtocol.STATUS.ERROR)
		{
			return true;
		}

		if (notify.status == (short)RealtimeBattleProtocol.STATUS.FAILED)
		{
			if (battleGround != null)
			{
				UISystem.Instance.Backward(battleGround.gameObject);
				battleGround = null;
			}

			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", 
				(UIMessageBox obj) =>
				{
					var mb = obj.GetComponent<Alpha_MsgBox>();
					mb.Init("realtimebattle_invite_offline", "dialog_sclose");
				}
			);
			RequestBattleOver();
		}
		return true;
	}

	/// <summary>
	/// Reports which round's playback has finished; the server answers with PlayFinish_Notify.
	/// </summary>
	public static void RequestPlayFinish(short round)
	{
		var request = new RealtimeBattleProtocol.RealtimeBattle_PlayFinishRequest(0);
		request.uid = UserData.Instance.Info.UID;
		request.round = round;
		ChatServer.Instance.Client.Send(request.Data(), request.Length());
	}

	static bool OnRealtimeBattle_PlayFinishNotify (byte[] buff)
	{
		var notify = RealtimeBattleProtocol.RealtimeBattle_PlayFinishNotify.Parse(buff);
		// Only the opponent's notice sets IsOppoPlayFinish; the echo of the local player's own
		// notice is only logged.
		if (notify.uid != UserData.Instance.Info.UID)
		{
			if (battleGround != null)
			{
				battleGround.IsOppoPlayFinish = true;
			}
			DebugLog.Log("获得通知：用户 " + notify.uid + " 战斗动画播放完毕");
			return true;
		}

		DebugLog.Log("获得通知：我的战斗动画播放完毕");

		return true;
	}

	public static void RequestOperateFinish ()
	{
		var request = new RealtimeBattleProtocol.RealtimeBattle_OperateFinishRequest(0);
		request.uid = UserData.Instance.Info.UID;
		ChatServer.Instance.Client.Send(request.Data(), request.Length());
	}

	/// <summary>
	/// The uid is only logged, so a notice for either player calls ContinueRealtimeBattle.
	/// </summary>
	static bool OnRealtimeBattle_OperateFinishNotify (byte[] buff)
	{
		var notify = RealtimeBattleProtocol.RealtimeBattle_OperateFinishNotify.Parse(buff);
		DebugLog.Log("获得通知：用户 " + notify.uid + " 操作完毕");
		if (battleGround != null)
		{
			battleGround.ContinueRealtimeBattle();
		}
		return true;
	}

	/// <summary>
	/// Only sends the request; battleGround and the other static state are left as they are.
	/// </summary>
	public static void RequestBattleOver ()
	{
		var request = new RealtimeBattleProtocol.RealtimeBattle_BattleOverRequest(0);
		request.uid = UserData.Instance.Info.UID;
		ChatServer.Instance.Client.Send(request.Data(), request.Length());
	}

	/// <summary>
	/// The int status is narrowed to short by the cast, so values outside the short range wrap in
	/// the default unchecked context.
	/// </summary>
	public static void RequestUserControl (int status)
	{
		var request = new RealtimeBattleProtocol.RealtimeBattle_UserControlRequest(0);
		request.uid = UserData.Instance.Info.UID;
		request.status = (short)status;
		ChatServer.Instance.Client.Send(request.Data(), request.Length());
	}

	static bool OnRealtimeBattle_UserControlNotify (byte[] buff)
	{
		var notify = RealtimeBattleProtocol.RealtimeBattle_UserControlNotify.Parse(buff);
		if (battleGround != null)
		{
			battleGround.OnUserStatusChanged (notify.uid, notify.status);
		}
		return true;
	}

	public static void RequestChat (string content)
	{
		var request = new RealtimeBattleProtocol.RealtimeBattle_ChatRequest(0);
		request.uid = UserData.Instance.Info.UID;
		request.content = content;
		ChatServer.Instance.Client.Send(request.Data(), request.Length());
	}

	/// <summary>
	/// Incoming chat text is run through the language system's sensitive-word filter before
	/// display, and is dropped when no battle window is open.
	/// </summary>
	static bool OnChatNotify (byte[] buff)
	{
		var notify = RealtimeBattleProtocol.RealtimeBattle_ChatNotify.Parse(buff);
		if (battleGround != null)
		{
			string content = LanguageSystem.Instance.Sensitive.Filter(notify.content, true);
			
			battleGround.OnChatNotify (notify.uid, content);
		}
		return true;
	}
}
