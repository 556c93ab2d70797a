/*
 * Runs the client side of a shared maze session. It enters the maze with an InTower request,
 * builds the map from the reply, then advances elapsed time and stamina every frame while the map
 * counts monsters and members. Moving, attacking and reviving each go to the server first; on
 * success they update local state and are broadcast to teammates as CoopMazeMessageParser sync
 * messages, and incoming sync messages replay teammates' actions on the map. The data, fStanima
 * and finishStatus fields are shared by the frame loop, the action handlers and the result flow.
 * Init or Join must reply before Update does any work, and the session ends through
 * FinishAndShowResult.
 */
using UnityEngine;
using LitJson;
using System.Collections.Generic;

public class CoopMazeMain : UILayer {
	
	public UILabel labelMazeName;
	public UILabel labelBoss;
	public UILabel labelElite;
	public UILabel labelMob;
	public UILabel labelTime;
	public UILabel labelMembers;
	public UILabel labelStamina;

	public UIButton btnRefresh;	

	public UIBottomChatInput objChatInput;
	public GameObject chatObj;
	
	protected override void OnLoad (UISystem.Navigation op)
	{
		// The loading screen stays up until an InTower reply arrives; CreateMaze or the failure
		// branch clears it with OnLoadOK.
		op.startLoading = true;
		map = GetComponentInChildren<CoopMazeMap>();
		map.Create();
		objChatInput.Init(OnClickSendChat);
	}
	
	public short hallId { get; protected set; }
	public int tid { get; protected set; }	
	public int roomId { get; protected set; }

	/// <summary>
	/// A value of 0 means running, 1 won and 2 failed; any other positive value counts as finished
	/// but neither won nor failed.
	/// </summary>
	public int finishStatus { get; protected set; }
	public bool isFinish {
		get { return finishStatus > 0; }
	}
	public bool isWin {
		get { return finishStatus == 1; }
	}
	public bool isFailed {
		get { return finishStatus == 2; }
	}
	
	public int reviveCost { get; protected set; }
	
	public CoopMazeMap map { get; protected set; }
	
	/// <summary>
	/// These maxima read the stored server data, so they hold only after CreateMaze has run; Update
	/// checks data for null before it reaches them.
	/// </summary>
	public int nBossMax {
		get { return (int)data["MonsterNum"]["BossNum"]; }
	}
	public int nEliteMax {
		get { return (int)data["MonsterNum"]["EliteNum"]; }
	}
	public int nMobMax {
		get { return (int)data["MonsterNum"]["EasyNum"]; }
	}
	public int nStaminaMax {
		get { return (int)data["StaMax"]; }
	}
	public int nStanimaRate {
		get { return (int)data["StaSec"]; }
	}
	public int nStaminaConsume {
		get { return (int)data["StaMove"]; }
	}
	/// <summary>
	/// Kept as a float so that fractional regeneration builds up across frames; the label shows it
	/// truncated.
	/// </summary>
	public float fStanima { get; protected set; }
	
	public bool bRegenStanima { get; protected set; }
	
	public float fElapse { get; protected set; }
	public int nTotal {
		get { return (int)data["PeriodTime"]; }
	}
	
	public bool over { get; protected set; }

	private JsonData data;
	private JsonData awardData;
	
	/// <summary>
	/// The uids are joined with "_", so ["a","b"] becomes "a_b_" and then "a_b" once the last
	/// character is removed; at least one uid is expected.
	/// </summary>
	public void Init(JsonData mazeInfo, short hallId, int roomId, int tid, string[] uids)
	{
		this.hallId = hallId;
		this.roomId = roomId;
		this.tid = tid;
		labelMazeName.text = mazeInfo["name"].ToString();
		WWWForm form = new WWWForm();
		form.AddField("did", hallId);
		form.AddField("tid", tid);
		string str = string.Empty;
		foreach (string uid in uids)
			str += uid + "_";
		str = str.Remove(str.Length - 1);
		form.AddField("uids", str);
		// This default stays in effect until GetReviveCost replaces it after a death.
		reviveCost = 20;
		GameServer.Instance.Request("towerdup.php?do=InTower", form,
			(GameServer.Response ret2) => {
			if(!ret2.Success) {
				UISystem.Instance.OnLoadOK(gameObject);
				UISystem.Instance.Backward(gameObject);
				return;
			}
			// Carries phpTeamID, towerId and name, the same keys that Join reads from its teamInfo
			// string.
			JsonData loadData = new JsonData();
			loadData["phpTeamID"] = tid;
			loadData["towerId"] = hallId;
			loadData["name"] = mazeInfo["name"];
			CoopMazeMessageParser.RequestStartFight(loadData.ToJson());
			CreateMaze(ret2.Data);
		});
	}
	
	/// <summary>
	/// Enters a maze that another member started; name is optional in teamInfo, and towerId is read
	/// as int before it is narrowed to short.
	/// </summary>
	public void Join(int roomId, string teamInfo)
	{
		this.roomId = roomId;
		JsonData tmp = JsonMapper.ToObject(teamInfo);
		tid = (int)tmp["phpTeamID"];
		hallId = (short) (int) tmp["towerId"];
		if(tmp.Contains("name"))
		{
			labelMazeName.text = tmp["name"].ToString();
		}
		WWWForm form = new WWWForm();
		form.AddField("tid", tid);
		form.AddField("did", hallId);
		GameServer.Instance.Request("towerdup.php?do=InTower", form,
			(GameServer.Response ret) => {
			if(!ret.Success) {
				UISystem.Instance.OnLoadOK(gameObject);
				UISystem.Instance.Backward(gameObject);	
				return;
			}
			CreateMaze(ret.Data);
		});		
	}
	
	/// <summary>
	/// Also called on refresh, so each call resets stamina and elapsed time to the server's values
	/// and rebuilds the map.
	/// </summary>
	void CreateMaze(JsonData data)
	{
		
		UISystem.Instance.OnLoadOK(gameObject);
		this.data = data;
		
		fStanima = (int)data["Sta"];
		fElapse = (int)data["HasInTime"];
		bRegenStanima = true;

		map.Init(data);
		
		UpdateTime();
		UpdateStatistic();		
		DisableRefreshButton(10);
		
		// A nonzero IsFinish means the maze had already ended on entry, so the result flow starts
		// at once.
		if(!data["IsFinish"].Equals(0))
		{
			OnMazeStatusChanged((int)data["IsFinish"]);			
		}
	}
	
	/// <summary>
	/// Uses unscaled time, so a changed time scale does not slow the clock. The over flag starts
	/// CheckOver only once, because CheckOver reschedules itself.
	/// </summary>
	void Update()
	{
		base.Update();
		
		
		if(data == null) return;
		if(!isFinish) {
			fElapse += Time.unscaledDeltaTime;
			if(fElapse >= nTotal && !over) {
				over = true;
				CheckOver();
			}
		}		
		if(bRegenStanima) {
			// With StaSec 2 and a 0.5 s frame, stamina rises by 1.
			fStanima += nStanimaRate * Time.unscaledDeltaTime;
		}
		// The clamp to the range 0 to max also absorbs gains from OnGainStanima and costs that
		// would drop below zero.
		if(fStanima > nStaminaMax) {
			fStanima = nStaminaMax;
		}
		if(fStanima < 0){
			fStanima = 0;
		}
		UpdateTime();
			
	}
	
	void UpdateTime()
	{
		// For 125.7 seconds this shows "02:05".
		labelTime.text = ((int)(fElapse / 60)).ToString("00") + ":" + ((int)(fElapse % 60)).ToString("00");
		labelStamina.text = (int)fStanima + "/" + nStaminaMax;
		labelMembers.text = map.nMemberCount.ToString();
	}
	
	void UpdateStatistic()
	{
		labelBoss.text = map.nBossCount + "/" + nBossMax;
		labelElite.text = map.nEliteCount + "/" + nEliteMax;
		labelMob.text = map.nMobCount + "/" + nMobMax;
	}
	
	public void DisableRefreshButton(int cd)
	{
		btnRefresh.isEnabled = false;
		// Cancelling first means only the latest cooldown re-enables the button.
		CancelInvoke("EnableRefreshButton");
		Invoke("EnableRefreshButton", cd);
	}
	
	void EnableRefreshButton()
	{
		btnRefresh.isEnabled = true;
	}
	
	/// <summary>
	/// Leaves the fight channel before telling the server. Any reply, success or not, closes this
	/// layer and sends QuitRoomToHall to the window that is then on top.
	/// </summary>
	void QuitMaze()
	{
		CoopMazeMessageParser.RequestQuitFight(roomId);
		WWWForm form = new WWWForm();
		form.AddField("tid", tid);
		form.AddField("did", hallId);
		UISystem.Instance.StartLoading(gameObject);
		GameServer.Instance.Request("towerdup.php?do=Quit", form,
			(GameServer.Response ret) => {
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);	
			UISystem.Instance.TopWindow.SendMessage("QuitRoomToHall", SendMessageOptions.DontRequireReceiver);
		});
	}
	
	/// <summary>
	/// Repeats the request after each failure until one succeeds, and stores the cash cost that the
	/// revive box shows.
	/// </summary>
	void GetReviveCost()
	{
		WWWForm form = new WWWForm();
		form.AddField("did", hallId);
		form.AddField("tid", tid);
		GameServer.Instance.RequestNoFilter("towerdup.php?do=GetReviveCash", form, 
			(GameServer.Response ret) => {
			if(!ret.Success) {
				GetReviveCost();
				return;
			}
			reviveCost = (int)ret.Data["Cash"];
		});
	}
	
	/// <summary>
	/// Polls RecoverSta every 10 seconds once time has run out. Only a failure that is not a
	/// network error and has Status 2 ends the maze as failed.
	/// </summary>
	void CheckOver()
	{
		WWWForm form = new WWWForm();
		form.AddField("tid", tid);
		form.AddField("did", hallId);
		UISystem.Instance.StartLoading(gameObject);
		GameServer.Instance.RequestNoFilter("towerdup.php?do=RecoverSta", form, 
			(GameServer.Response ret) => {
			UISystem.Instance.OnLoadOK(gameObject);
			if(!ret.Success && !ret.NetError && ret.Status == 2)
			{
				FinishAndShowResult(2);
				return;
			}
			Invoke("CheckOver", 10);
		});
	}
	
	/// <summary>
	/// Status 0 is ignored, and once a status is set any later call is ignored, so a win and a
	/// timeout cannot both show a result.
	/// </summary>
	void FinishAndShowResult(int status)
	{
		if(status == 0) return;
		if(isFinish) return;
		finishStatus = status;
		ShowResult();
	}
	
	/// <summary>
	/// Retries on each tick until this layer is the top window. On a win the award is fetched once;
	/// a failed fetch is stored as JsonData(false) so it is not fetched again, then turned back
	/// into null before the box opens.
	/// </summary>
	void ShowResult()
	{
		if(UISystem.Instance.TopWindow != this)
		{
			GameClient.Instance.NextTick(ShowResult);
			return;
		}
		
		if(isWin && awardData == null)
		{
			WWWForm form = new WWWForm();
			form.AddField("did", hallId);
			form.AddField("tid", tid);

			UISystem.Instance.StartLoading(gameObject);
			GameServer.Instance.Request("towerdup.php?do=Award", form, (GameServer.Response ret) => {
				UISystem.Instance.OnLoadOK(gameObject);
				if(ret.Success)
				{
					awardData = ret.Data;
				}
				else
				{
					awardData = new JsonData(false);					
				}
				ShowResult();
			});
		}
		else
		{
			if(awardData != null && awardData.Equals(false))
				awardData = null;
			UISystem.Instance.CreateMessageBox("GUI/CoopMaze/CoopMazeResultBox", (UIMessageBox layer) => {
				layer.SetCallback((int click) => {
					// Any button on the result box leaves the fight channel and closes the maze.
					CoopMazeMessageParser.RequestQuitFight(roomId);
					UISystem.Instance.Backward(gameObject);
					UISystem.Instance.TopWindow.SendMessage("QuitRoomToHall", SendMessageOptions.DontRequireReceiver);
				});
				CoopMazeResultBox me = (CoopMazeResultBox)layer;
				me.Init(isWin, fElapse, awardData);
			});
		}
	}
	
	public override void OnEscape ()
	{
		OnClickBackWard();
	}
	
	
	public void OnSyncStatusNotify(CoopMazeMessageParser.SyncData data)
	{		
		// Chat carries raw text in param2, while every other op carries JSON.
		JsonData mvData = null;
		if(data.op != (short)SYNC_OP.SYNC_OP_CHAT)
			mvData = JsonMapper.ToObject(data.param2);
		switch(data.op)
		{
		case (short)SYNC_OP.SYNC_OP_CHAT:
			map.OnUserSpeak(data.uid, data.param2);
			break;
		case 2:
			// Echoes of this player's own actions are skipped, since they were already applied
			// when the server replied. Ops 2, 3 and 4 match the ops sent for move, battle and
			// revive.
			if(data.uid == UserData.Instance.Info.UID) break;
			map.OnUserMove(mvData["data"]);			 
			break;
		case 3:
			if(data.uid == UserData.Instance.Info.UID) break;
			map.OnUserBattle(mvData["data"]);
			break;
		case 4:
			if(data.uid == UserData.Instance.Info.UID) break;
			map.OnUserRevive(mvData["data"]);
			break;
		}
	}
	
	void OnFightQuitNotify(string uid)
	{
		map.OnUserRemove(uid);
	}
	
	public void OnFightFinishNotify(string info)
	{
		FinishAndShowResult(1);
	}
	
	/// <summary>
	/// Stepping into a grid that holds a monster starts a battle instead of a move.
	/// </summary>
	void OnClickHeroMove(CoopMazeMap.Direction direct)
	{
		if(!map.me.canMove) return;
		 
		CoopMazeMap.Grid next = map.me.grid.Next(direct);
		
		if(next.item != null && next.item.isMonster)
		{
			OnClickMonster(next);
			return;
		}
		
		WWWForm form = new WWWForm();
		form.AddField("did", hallId);
		form.AddField("tid", tid);
		// The server's move type is the direction's value plus one.
		form.AddField("type", ((int)direct) + 1);
		form.AddField("cseat", map.me.grid.index);
		form.AddField("nseat", map.me.grid.Next(direct).index);
		UISystem.Instance.StartLoading(gameObject);
		GameServer.Instance.Request("towerdup.php?do=Move", form, (GameServer.Response ret) => {
			UISystem.Instance.OnLoadOK(gameObject);
			if(!ret.Success) return;
			// Stamina is charged only after the server accepts the move.
			fStanima -= nStaminaConsume;
			map.OnUserMove(ret.Data);
			CoopMazeMessageParser.RequestSyncStatus(new CoopMazeMessageParser.SyncData(){ op = 2, param1 = 1, param2 = ret.ToJson()});
		});
	}
	
	public void OnGainStanima(int num)
	{
		fStanima += num;
	}
	
	void OnClickMonster(CoopMazeMap.Grid next)
	{
		// A monster already in a fight is ignored.
		if(next.item.fighting) return;
		
		WWWForm form = new WWWForm();
		form.AddField("did", hallId);
		form.AddField("tid", tid);
		form.AddField("siteid", next.index);
		UISystem.Instance.StartLoading(gameObject);
		GameServer.Instance.Request("towerdup.php?do=Battle", form, (GameServer.Response ret) => {
			if(!ret.Success) {
				UISystem.Instance.OnLoadOK(gameObject);
				return;
			}
			fStanima -= nStaminaConsume;
			// A death fetches the current revive cost so that OnHeroDie can show it.
			if((bool)ret.Data["ExtData"]["IsDie"])
			{			
				GetReviveCost();				
			}
			map.OnUserBattle(ret.Data);
			JsonData param = JsonMapper.ToObject(ret.ToJson());
			// The broadcast copy drops the battle record and player details, while the full reply
			// is still played in BattleGround.
			param["data"]["Battle"] = null;
			param["data"]["AttackPlayer"] = null;
			param["data"]["DefendPlayer"] = null;
			CoopMazeMessageParser.RequestSyncStatus(new CoopMazeMessageParser.SyncData(){op = 3, param1 = 1, param2 = param.ToJson()});
			UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", (UILayer layer) => {
				BattleGroundBase battle = layer.GetComponent<BattleGroundBase>();
				battle.PlayBattleRecord(ret);
			});
		});
	}
	
	
	/// <summary>
	/// Waits until this layer is on top. Stamina is zeroed and regeneration stops until a revive
	/// succeeds.
	/// </summary>
	public void OnHeroDie()
	{
		if(UISystem.Instance.TopWindow != this)
		{
			GameClient.Instance.NextTick(OnHeroDie);			
		    return;
		}
		fStanima = 0;
		bRegenStanima = false;
		UISystem.Instance.CreateMessageBox("GUI/CoopMaze/CoopMazeReviveMessageBox", (UIMessageBox layer) => {
			CoopMazeThreeButtonMessageBox box = (CoopMazeThreeButtonMessageBox)layer;
			box.labelTitle.Format(reviveCost.ToString());
			box.SetCallback((int click) => {
				// Button 0 asks to confirm quitting; cancelling there opens the revive box again.
				if(click == 0)
				{					
					UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (UIMessageBox layer2) => {
						Agree_Cancel_MsgBox agreeBox = (Agree_Cancel_MsgBox)layer2;
						agreeBox.Init ("ui_coopmaze_noEarningsWhenQuit");
						agreeBox.SetCallback((int ret) => {
							if(ret == 0)
							{
								OnHeroDie();
							}
							else
							{
								QuitMaze();
							}
						});															
					});
				}
				else
				{
					WWWForm form = new WWWForm();
					form.AddField("did", hallId);
					form.AddField("tid", tid);
					// Button 1 sends revive type 2, and every other button sends type 1.
					form.AddField("type", click == 1 ? 2 : 1);
					UISystem.Instance.StartLoading(gameObject);
					GameServer.Instance.Request("towerdup.php?do=Revive", form, (GameServer.Response ret) => {
						UISystem.Instance.OnLoadOK(gameObject);
						if(!ret.Success) {
							// A failed revive opens the box again.
							OnHeroDie();
							return;
						}
						bRegenStanima = true;
						fStanima = (int)ret.Data["Sta"];
						map.OnUserRevive(ret.Data);
						CoopMazeMessageParser.RequestSyncStatus(new CoopMazeMessageParser.SyncData(){op = 4, param1 = 1, param2 = ret.ToJson()});
					});
				}
			});			
		});
	}

	public void OnBattleWin()
	{
		UpdateStatistic();
	}
	
	public void OnMazeStatusChanged(int status)
	{
		FinishAndShowResult(status);
		if(!isFinish) return;
		// Only a win is reported to the fight channel as finished.
		if(isWin)
		{
			JsonData loadData = new JsonData();
			loadData["phpTeamID"] = tid;
			loadData["towerId"] = hallId;
			CoopMazeMessageParser.RequestFinishFight(loadData.ToJson());
		}
	}
	
	void OnClickBackWard()
	{
		// A finished maze quits without asking; otherwise the player confirms, and answer 0
		// cancels.
		if(isFinish) {
			QuitMaze();
		    return;
		}
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (UIMessageBox layer) => {
			Agree_Cancel_MsgBox agreeBox = layer.GetComponent<Agree_Cancel_MsgBox>();
			agreeBox.Init ("ui_coopmaze_noEarningsWhenQuit");
			agreeBox.SetCallback((int ret) => {
				if(ret == 0) return;
				QuitMaze();		
			});
		});
    }

	void OnClickDeck() {		
		UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup");
	}
	
	void OnClickRules() {
		UISystem.Instance.CreateMessageBox("GUI/CoopMaze/CoopMazeRulesBox", (UIMessageBox box) => {
		});
	}

	void OnClickRefresh()
	{
		WWWForm form = new WWWForm();
		form.AddField("tid", tid);
		form.AddField("did", hallId);
		UISystem.Instance.StartLoading(gameObject);
		GameServer.Instance.Request("towerdup.php?do=InTower", form,
			(GameServer.Response ret) => {
			if(!ret.Success) {
				UISystem.Instance.OnLoadOK(gameObject);
				return;
			}
			DisableRefreshButton(10);
			CreateMaze(ret.Data);
		});			
	}
	
    void OnClickButtonChat() {
		objChatInput.Toggle();
    }

	void OnClickSendChat(string text)
	{
		CoopMazeMessageParser.SyncData hd = new CoopMazeMessageParser.SyncData();
		hd.op = (short)SYNC_OP.SYNC_OP_CHAT;
		hd.param1 = 1;
		
		// Sensitive words are filtered and angle brackets escaped before ProcessLink, so any
		// markup that call adds is left unescaped.
		text = LanguageSystem.Instance.Sensitive.Filter(text, true);												
		text = text.Replace("<" , "&lt;");
		text = text.Replace(">" , "&gt;");
		text = ChatUI.ProcessLink(text);
		
		hd.param2 = text;
		CoopMazeMessageParser.RequestSyncStatus(hd);
	}
}
