/*
 * Runs a card-battle screen on top of a Unity UI layer. Each Start* method sets battleType and
 * resets state through InitBattle, then sends a server request whose response is passed to
 * OnBattleResult. OnBattleResult does several things: on the first response it decides which local
 * fighter attacks and which defends, it stores the win status and the battle record, it builds
 * Result once the battle is finished, and it hands the record to RecordPlayer. OnPlayerFinish then
 * shows the result, gives the player a manual turn (ManualBattle sends it and loops back through
 * OnBattleResult), or, in realtime battles, waits for the opponent and runs the countdown in
 * Update. OnClose leaves the screen and reports to the callback given at start.
 */
using System;
using UnityEngine;
using LitJson;

public abstract class BattleGroundBase : UILayer
{
	/// <summary>
	/// Chooses the server endpoints in the Start* and manual-turn methods, and drives isPVPBattle,
	/// IsRealtimeBattle and CanSkip.
	/// </summary>
	public enum BattleType
	{
		Stage = 0,
		StageCounter = 1,
		Maze = 2,
		StageRecord = 3,
		Thief = 4,
		Boss = 5,
		PVP = 6,
		FreeBattle = 7,
		RankBattle = 8,
		Journey = 9,
		Dungeon = 10,
		Faction = 11,
		Arenaking = 12,
		Realtime = 13,
		PeakArena = 14,
		PeakArenaRecord = 15,
		DevilTrials = 16,
        PVE = 17,
	}

	/// <summary>
	/// Pause wrapper handed to guide events. Pauses nest, so playback only resumes when every Pause
	/// has been matched by a Resume.
	/// </summary>
	public class Controller : IUIWrapper
	{
		protected BattleGroundBase parent;

		/// <summary>
		/// Number of Pause calls not yet matched. For example, OnHide brings it to 1 and OnEscape
		/// to 2; one Resume leaves 1, so playback stays paused.
		/// </summary>
		protected int m_n32PauseCount;

		public Controller(BattleGroundBase parent)
		{
			this.parent = parent;
		}

		public void Pause()
		{
			m_n32PauseCount++;
			parent.RecordPlayer.Pause();
		}

		public void Resume()
		{
			m_n32PauseCount--;
			// Clamped at zero, so an extra Resume cannot make later Pause calls cancel out. Every
			// Resume that brings the count to zero or below also resumes the player.
			if (m_n32PauseCount <= 0)
			{
				m_n32PauseCount = 0;
				parent.RecordPlayer.Resume();
			}
		}

		public bool IsPaused()
		{
			// Reads the player's own state, not the counter.
			return parent.RecordPlayer.IsPaused;
		}

		public void Control(string param)
		{
		}
	}

	/// <summary>
	/// OnClose passes IsAttackerWin here, not whether the local player won, together with Result.
	/// </summary>
	public delegate void BattleCallback(bool bWin, JsonData result);

	/// <summary>
	/// Battle state: -1 before the first successful response, 0 while in progress, and greater than
	/// 0 when finished. OnBattleResult parses it from the response's "Win" field.
	/// </summary>
	protected int m_n32BattleStatus = -1;

	protected BattleGroundBase.Controller m_pobjController;

	/// <summary>
	/// The "Battle" section of the latest response; it is what RecordPlayer.Play replays.
	/// </summary>
	protected JsonData m_pobjRecord;

	protected BattleGroundBase.BattleCallback m_pfuncCallback;

	public Transform m_pobjFSEffectLocator;

	public SlicedProgressBar m_pobjProgress;

	public WaitingBar m_pobjWaiting;

	/// <summary>
	/// Its children are the per-win lamps for peak arena. OnLoad hides it and StartPeakArenaBattle
	/// shows it.
	/// </summary>
	public Transform m_opponentWinNum;

	public Transform m_myselfWinNum;

	protected int m_peakArenaMyWinNum;

	protected int m_peakArenaOpponentWinNum;

	/// <summary>
	/// Seconds left in a realtime turn. OnPlayerFinish resets it to TOTAL and Update lowers it.
	/// </summary>
	protected float countdown;

	protected bool isClosing;

	/// <summary>
	/// Holds the real time at which the layer loaded.
	/// </summary>
	protected float autoBattleCounter;

	public BattleGroundBase.BattleType battleType
	{
		get;
		protected set;
	}

	/// <summary>
	/// Includes StageRecord and PVE. Excludes Stage, StageCounter, Maze, Thief, Boss, Journey,
	/// Dungeon, PeakArena, PeakArenaRecord and DevilTrials.
	/// </summary>
	public bool isPVPBattle
	{
		get
		{
			return battleType == BattleGroundBase.BattleType.PVP || battleType == BattleGroundBase.BattleType.FreeBattle || battleType == BattleGroundBase.BattleType.RankBattle || battleType == BattleGroundBase.BattleType.Faction || battleType == BattleGroundBase.BattleType.Arenaking || battleType == BattleGroundBase.BattleType.Realtime || battleType == BattleGroundBase.BattleType.StageRecord || battleType == BattleGroundBase.BattleType.PVE;
		}
	}

	public string BattleID
	{
		get;
		protected set;
	}

	public string CurrentStageID
	{
		get;
		protected set;
	}

	public bool CurrentStageIsNightmare
	{
		get;
		protected set;
	}

	public bool IsBattleStart
	{
		get
		{
			// All three status properties derive from m_n32BattleStatus; see its comment for the
			// ranges.
			return this.m_n32BattleStatus != -1;
		}
	}

	public bool IsBattleInProgress
	{
		get
		{
			return this.m_n32BattleStatus == 0;
		}
	}

	public bool IsBattleFinished
	{
		get
		{
			return this.m_n32BattleStatus > 0;
		}
	}

	public bool IsAttackerWin
	{
		get
		{
			// The attacker wins when the defence lost.
			return this.m_n32BattleStatus == (int)BattleStatus.DefenceLost;
		}
	}

	public bool IsDefenderWin
	{
		get
		{
			return this.m_n32BattleStatus == (int)BattleStatus.AttackLost;
		}
	}

	public bool ManualControl
	{
		get;
		protected set;
	}

	public virtual bool InManualControlling
	{
		get;
		protected set;
	}

	public virtual bool CanSkip
	{
		get
		{
			// In this base class, only realtime battles cannot be skipped or escaped.
			return !this.IsRealtimeBattle;
		}
	}

	public bool IsRealtimeBattle
	{
		get
		{
			return this.battleType == BattleGroundBase.BattleType.Realtime;
		}
	}

	/// <summary>
	/// True on the side that opened the realtime battle (offensive). The other side waits for a
	/// sync message before dismissing the loading screen.
	/// </summary>
	public bool IsSource
	{
		get;
		protected set;
	}

	public bool Managed
	{
		// Set and cleared by OnUserStatusChanged for the local user (status 3 and 4). When set,
		// ManagedBattle plays the local turn automatically.
		get;
		protected set;
	}

	public bool IsOppoPlayFinish
	{
		// OnPlayerFinish polls this while waiting for the opponent's playback and clears it once
		// consumed. RefreshBattle sets it when the reconnect status is 2.
		get;
		set;
	}

	public bool IsClosing
	{
		get;
		private set;
	}

	public IUIWrapper Wrapper
	{
		get
		{
			// Created lazily and then reused, so every caller shares one pause counter.
			if (this.m_pobjController == null)
			{
				this.m_pobjController = new BattleGroundBase.Controller(this);
			}
			return this.m_pobjController;
		}
	}

	public JsonData Result
	{
		get;
		protected set;
	}

	public BattleRecordPlayer RecordPlayer
	{
		get;
		protected set;
	}

	public bool CanPause
	{
		get;
		protected set;
	}

	public FighterBase Attacker
	{
		get;
		protected set;
	}

	public FighterBase Defender
	{
		get;
		protected set;
	}

	public FighterBase Myself
	{
		get;
		protected set;
	}

	public FighterBase Opponent
	{
		get;
		protected set;
	}

	public FighterBase Winner
	{
		get
		{
			// Decided only by IsAttackerWin, so before the battle finishes this returns Defender.
			return (!this.IsAttackerWin) ? this.Defender : this.Attacker;
		}
	}

	public FighterBase Loser
	{
		get
		{
			return (!this.IsAttackerWin) ? this.Attacker : this.Defender;
		}
	}

	public bool IsMeAttacker
	{
		get
		{
			// A reference comparison. OnLoad makes Myself the attacker, and the first response
			// swaps the sides when the local user is DefendPlayer.
			return this.Myself == this.Attacker;
		}
	}

	public bool IsMyRound
	{
		get
		{
			return this.RecordPlayer.IsAttackerRound == this.IsMeAttacker;
		}
	}

	public bool IsMeWinner
	{
		get
		{
			return this.IsAttackerWin == this.IsMeAttacker;
		}
	}

	public int BattleAreaFocusIndex
	{
		get;
		protected set;
	}

	public RoundIndicator roundIndicator
	{
		get;
		protected set;
	}

	/// <summary>
	/// Length of a realtime turn in seconds. The setter ignores its value, so subclasses change the
	/// length by overriding the getter.
	/// </summary>
	public virtual float TOTAL
	{
		get
		{
			return 30f;
		}
		protected set
		{
		}
	}

	public bool CountingDown
	{
		get
		{
			// Whether the progress bar is active is the countdown state itself; Update only counts
			// down while the bar is shown.
			return this.m_pobjProgress.gameObject.activeSelf;
		}
		protected set
		{
			this.m_pobjProgress.gameObject.SetActive(value);
		}
	}

	public bool Waiting
	{
		get
		{
			return this.m_pobjWaiting.gameObject.activeSelf;
		}
		protected set
		{
			this.m_pobjWaiting.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// Looks up RecordPlayer before calling Init on it. Fighters are split by m_bIsControlSide; if
	/// one side has several fighters, the last one found is kept. Attacker and Defender start as
	/// Myself and Opponent until a response swaps them. ManualControl is the inverse of the
	/// AutoBattle user setting.
	/// </summary>
	protected override void OnLoad(UISystem.Navigation op)
	{
		op.startLoading = true;
		this.CountingDown = false;
		this.Waiting = false;
		this.CanPause = true;
		this.IsClosing = false;
		this.ManualControl = !UserSettings.AutoBattle;
		this.RecordPlayer = base.GetComponent<BattleRecordPlayer>();
		this.roundIndicator = base.GetComponentInChildren<RoundIndicator>();
		FighterBase[] fighters = base.GetComponentsInChildren<FighterBase>();
		for (int i = 0; i < fighters.Length; i++)
		{
			FighterBase fighterBase = fighters[i];
			if (fighterBase.m_bIsControlSide)
			{
				this.Myself = fighterBase;
			}
			else
			{
				this.Opponent = fighterBase;
			}
		}
		this.Attacker = this.Myself;
		this.Defender = this.Opponent;
		this.RecordPlayer.Init();
		this.autoBattleCounter = Time.realtimeSinceStartup;
		if (this.m_myselfWinNum != null && this.m_myselfWinNum.gameObject.activeSelf)
		{
			this.m_myselfWinNum.gameObject.SetActive(false);
		}
		if (this.m_opponentWinNum != null && this.m_opponentWinNum.gameObject.activeSelf)
		{
			this.m_opponentWinNum.gameObject.SetActive(false);
		}
	}

	protected override void OnHide(UISystem.Navigation op)
	{
		Debug.Log("战斗界面被隐藏，暂停战斗");
		// Goes through the wrapper so the pause is counted; OnRefresh's Resume is its matching
		// call.
		this.Wrapper.Pause();
	}

	protected override void OnRefresh(UISystem.Navigation op)
	{
		Debug.Log("战斗界面重新显示，继续战斗");
		this.Wrapper.Resume();
	}

	protected override void OnUnload()
	{
		// Restores normal time scale on unload, in case playback changed it; a battle screen taken
		// down without OnClose (a guide going back to the main screen) leaves the battle too.
		Time.timeScale = 1f;
		UserData.Instance.InBattle = false;
	}

	/// <summary>
	/// When the battle is finished, Escape skips to the result. Otherwise it pauses and asks for
	/// confirmation: button 0 resumes, balancing this Pause, and any other button closes the battle
	/// without resuming.
	/// </summary>
	public override void OnEscape()
	{
		if (!this.CanSkip)
		{
			return;
		}
		if (this.IsBattleFinished)
		{
			this.Skip();
		}
		else
		{
			this.Wrapper.Pause();
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
			{
				Agree_Cancel_MsgBox agree_Cancel_MsgBox = layer as Agree_Cancel_MsgBox;
				agree_Cancel_MsgBox.Init("ui_battle_confirmQuit");
				agree_Cancel_MsgBox.SetCallback(delegate(int click)
				{
					if (click == 0)
					{
						this.Wrapper.Resume();
					}
					else
					{
						this.OnClose();
					}
				});
			});
		}
	}

	protected void Update()
	{
		base.Update();
		if (this.CountingDown)
		{
			// Uses unscaled time, so play speed and Time.timeScale do not stretch the turn. With
			// TOTAL 30, after 15 seconds the bar shows 0.5. At zero, ManualBattle submits the
			// cards on the board; RealtimeManualBattle hides the bar, which stops this countdown.
			this.countdown -= Time.unscaledDeltaTime;
			this.m_pobjProgress.value = this.countdown / this.TOTAL;
			if (this.countdown <= 0f)
			{
				this.ManualBattle();
			}
		}
	}

	/// <summary>
	/// Must run before each request. It empties BattleID so the next response is treated as the
	/// first one, and it sets status back to -1. Play speed is restored from the stored speed, but
	/// realtime battles are forced to X2 and cannot pause. InitUIObjects runs last.
	/// </summary>
	protected void InitBattle(BattleGroundBase.BattleCallback callback)
	{
		this.m_pfuncCallback = callback;
		this.BattleID = string.Empty;
		this.m_n32BattleStatus = -1;
		this.InManualControlling = false;
		this.RecordPlayer.PlaySpeed = BattleRecordPlayer.speedRecord;
		if (this.IsRealtimeBattle)
		{
			this.RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X2;
			this.CanPause = false;
		}
		this.InitUIObjects();
	}

	public void StartStageBattle(string stageID, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.Stage;
		this.CurrentStageID = stageID;
		// In a nightmare stage, both this request and every later manual turn use the mapstagehard
		// endpoints.
		this.CurrentStageIsNightmare = UserData.UserMapStageManager.IsStageNightmare(stageID);
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("MapStageDetailId", stageID);
		// Every request that carries a manual flag sends 1 when ManualControl is on and 0
		// otherwise. AutoBattle turns it off for the rest of the battle.
		form.AddField("isManual", (!this.ManualControl) ? 0 : 1);
		GameServer.Instance.Request((!this.CurrentStageIsNightmare) ? "mapstage.php?do=EditUserMapStages" : "mapstagehard.php?do=EditUserMapStages", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartFreeBattle(BattleGroundBase.BattleCallback callback, string uid, bool chip)
	{
		this.battleType = BattleGroundBase.BattleType.FreeBattle;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("isManual", (!this.ManualControl) ? 0 : 1);
		form.AddField("Competitor", uid);
		if (!chip)
		{
			form.AddField("NoChip", "1");
		}
		GameServer.Instance.Request("arena.php?do=FreeFight", form, new Action<GameServer.Response>(this.OnBattleResult));
		// Unlike the stage request, this shows the loading screen; OnBattleResult dismisses it.
		UISystem.Instance.StartLoading(base.gameObject);
	}

	public void StartRankBattle(BattleGroundBase.BattleCallback callback, string rank)
	{
		this.battleType = BattleGroundBase.BattleType.RankBattle;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("CompetitorRank", rank);
		GameServer.Instance.Request("arena.php?do=RankFight", form, new Action<GameServer.Response>(this.OnBattleResult));
		UISystem.Instance.StartLoading(base.gameObject);
	}

	public void StartStageCounterBattle(string stageID, BattleGroundBase.BattleCallback callback)
	{
		// Reuses the stage request and nightmare lookup, then overwrites the type. ManualBattle
		// and AutoBattle treat StageCounter exactly like Stage.
		this.StartStageBattle(stageID, callback);
		this.battleType = BattleGroundBase.BattleType.StageCounter;
	}

	public void StartMazeBattle(string mapId, int floor, int index, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.Maze;
		// Emptied here. MazeManualBattle later sends this empty value as MapStageDetailId.
		this.CurrentStageID = string.Empty;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("MapStageId", mapId);
		form.AddField("manual", (!this.ManualControl) ? 0 : 1);
		form.AddField("Layer", floor);
		form.AddField("ItemIndex", index);
		GameServer.Instance.Request("maze.php?do=Battle", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartBossBattle(BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.Boss;
		this.InitBattle(callback);
		GameServer.Instance.Request("boss.php?do=GetFightData", null, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartThiefBattle(string thiefID, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.Thief;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("UserThievesId", thiefID);
		GameServer.Instance.Request("arena.php?do=ThievesFight", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartJourneyBattle(string id, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.Journey;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("userJourneyId", id);
		GameServer.Instance.Request("Journey.php?do=JourneyFight", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartDungeonBattle(string id, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.Dungeon;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("Layer", id);
		form.AddField("isManual", (!this.ManualControl) ? 0 : 1);
		GameServer.Instance.Request("dungeon.php?do=Fight", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartArenakingBattle(string id, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.Arenaking;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("Opponent", id);
		GameServer.Instance.Request("arenaking.php?do=Fight", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartFightRevengeBattle(string id, BattleGroundBase.BattleCallback callback)
	{
		// Revenge fights share the Arenaking type with normal fights and differ only in endpoint.
		this.battleType = BattleGroundBase.BattleType.Arenaking;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("Opponent", id);
		GameServer.Instance.Request("arenaking.php?do=FightRevenge", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	/// <summary>
	/// Only sets the type and resets state; no request is made here.
	/// </summary>
	public void StartPVPBattle(BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.PVP;
		this.InitBattle(callback);
	}

	public void StartPVEBattle(BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.PVE;
		this.InitBattle(callback);
		GameServer.Instance.Request("/pve.php?do=Fight", new WWWForm(), new Action<GameServer.Response>(this.OnBattleResult));
	}

    /// <summary>
    /// Signs the request with cross-server data. Codes 1 and 2 retry after one second by calling
    /// this method again, which repeats InitBattle and keeps the loading screen up. Code 3 closes
    /// with status 0. Code 4 closes with DefenceLost, so the callback sees an attacker win. Code 0
    /// plays the result. Any other code only dismisses the loading screen.
    /// </summary>
    public void StartCrossServerFactionBattle(BattleGroundBase.BattleCallback callback)
    {
        this.battleType = BattleGroundBase.BattleType.Faction;
        this.InitBattle(callback);
        UISystem.Instance.StartLoading(base.gameObject);
        WWWForm w = new WWWForm();
        w.AddField("Sign", UserData.Instance.CrossServer.GetSign());
        w.AddField("Domain", GameClient.Instance.m_strHost);
        w.AddField("Time", UserData.Instance.CrossServer.Gettime());
        w.AddField("Uid", UserData.Instance.Info.UID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetFightResult", w, delegate(GameServer.Response ret)
        {
            // Request failure leaves with status 0, so IsAttackerWin is false in the callback.
            if (!ret.Success)
            {
                UISystem.Instance.OnLoadOK(base.gameObject);
                UISystem.Instance.Backward(base.gameObject);
                this.m_n32BattleStatus = 0;
                this.OnClose();
            }
            else
            {
                if (ret.Body["code"].Equals(1) || ret.Body["code"].Equals(2))
                {
                    GameClient.Instance.NextTick(delegate
                    {
                        this.StartCrossServerFactionBattle(callback);
                    }, 1f);
                    return;
                }
                UISystem.Instance.OnLoadOK(base.gameObject);
                if (ret.Body["code"].Equals(3))
                {
                    this.m_n32BattleStatus = 0;
                    DebugLog.LogWarning("Warning: Faction battle queue failed!");
                    this.OnClose();
                }
                else if (ret.Body["code"].Equals(4))
                {
                    this.m_n32BattleStatus = (int)BattleStatus.DefenceLost;
                    this.OnClose();
                }
                else if (ret.Body["code"].Equals(0))
                {
                    this.OnBattleResult(ret);
                }
            }
        });
    }

	/// <summary>
	/// Same code handling as the cross-server version, but against the local endpoint and without
	/// signing.
	/// </summary>
	public void StartFactionBattle(BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.Faction;
		this.InitBattle(callback);
		UISystem.Instance.StartLoading(base.gameObject);
		GameServer.Instance.Request("forceBattle.php?do=GetFightResult", null, delegate(GameServer.Response ret)
		{
			if (!ret.Success)
			{
				UISystem.Instance.OnLoadOK(base.gameObject);
				UISystem.Instance.Backward(base.gameObject);
				this.m_n32BattleStatus = 0;
				this.OnClose();
			}
			else
			{
				if (ret.Body["code"].Equals(1) || ret.Body["code"].Equals(2))
				{
					GameClient.Instance.NextTick(delegate
					{
						this.StartFactionBattle(callback);
					}, 1f);
					return;
				}
				UISystem.Instance.OnLoadOK(base.gameObject);
				if (ret.Body["code"].Equals(3))
				{
					this.m_n32BattleStatus = 0;
					DebugLog.LogWarning("Warning: Faction battle queue failed!");
					this.OnClose();
				}
				else if (ret.Body["code"].Equals(4))
				{
					this.m_n32BattleStatus = (int)BattleStatus.DefenceLost;
					this.OnClose();
				}
				else if (ret.Body["code"].Equals(0))
				{
					this.OnBattleResult(ret);
				}
			}
		});
	}

	/// <summary>
	/// The caller supplies the full URL; no form is sent.
	/// </summary>
	public void StartStageRecord(string url, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.StageRecord;
		this.InitBattle(callback);
		GameServer.Instance.Request(url, null, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartPeakRecord(string url, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.PeakArenaRecord;
		this.InitBattle(callback);
		GameServer.Instance.Request(url, null, new Action<GameServer.Response>(this.OnBattleResult));
	}

	public void StartForceRecord(string id, BattleGroundBase.BattleCallback callback)
	{
		// Record replays use the Faction type, so they count as PVP and can be skipped.
		this.battleType = BattleGroundBase.BattleType.Faction;
		this.InitBattle(callback);
		WWWForm form = new WWWForm();
		form.AddField("Id", id);
		GameServer.Instance.Request("forceBattle.php?do=GetFightRecordDes", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

    public void StartCrossServerRecord(string id, BattleGroundBase.BattleCallback callback)
    {
        this.battleType = BattleGroundBase.BattleType.Faction;
        this.InitBattle(callback);
        WWWForm w = new WWWForm();
        w.AddField("Id", id);
        w.AddField("Sign", UserData.Instance.CrossServer.GetSign());
        w.AddField("Domain", GameClient.Instance.m_strHost);
        w.AddField("Time", UserData.Instance.CrossServer.Gettime());
        w.AddField("Uid", UserData.Instance.Info.UID);
        GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetFightRecordDes", w, new Action<GameServer.Response>(this.OnBattleResult));
    }
    
	/// <summary>
	/// Passes no callback, so OnClose reports to nobody. The opener asks for the battle by id; the
	/// joiner treats battleId as the other user's uid and starts the battle with its own uid.
	/// </summary>
	public void StartRealtimeBattle(string battleId, bool offensive)
	{
		this.battleType = BattleGroundBase.BattleType.Realtime;
		this.InitBattle(null);
		WWWForm form = new WWWForm();
		if (offensive)
		{
			this.IsSource = true;
			form.AddField("battleid", battleId);
			GameServer.Instance.Request("br.php?do=Info", form, new Action<GameServer.Response>(this.OnBattleResult));
		}
		else
		{
			this.IsSource = false;
			form.AddField("uid1", battleId);
			form.AddField("uid2", UserData.Instance.Info.UID);
			GameServer.Instance.Request("br.php?do=Start", form, new Action<GameServer.Response>(this.OnBattleResult));
		}
	}

	public void ContinueRealtimeBattle()
	{
		WWWForm form = new WWWForm();
		// Relies on BattleID set by the first response, so OnBattleResult's id check will accept
		// the reply.
		form.AddField("battleid", this.BattleID);
		GameServer.Instance.Request("br.php?do=Info", form, new Action<GameServer.Response>(this.OnBattleResult));
		this.Waiting = false;
	}

	public void StartDevilTrialsBattle(GameServer.Response res, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.DevilTrials;
		this.InitBattle(callback);
		// The caller already holds the response, so it is handled at once.
		this.OnBattleResult(res);
	}

	/// <summary>
	/// Lights only the lamp at index wins-1; for example, myselfWin 2 changes child 1. The round
	/// shown is wins plus one, so 1 and 1 shows round 3. The notice loads asynchronously and is
	/// destroyed after two seconds if it still exists, while the result is handled immediately.
	/// Unlike OnLoad, this does not null-check the win-number transforms.
	/// </summary>
	public void StartPeakArenaBattle(GameServer.Response res, int myselfWin, int opponentWin, BattleGroundBase.BattleCallback callback)
	{
		this.battleType = BattleGroundBase.BattleType.PeakArena;
		this.InitBattle(callback);
		this.m_peakArenaMyWinNum = myselfWin;
		this.m_peakArenaOpponentWinNum = opponentWin;
		if (!this.m_myselfWinNum.gameObject.activeSelf)
		{
			this.m_myselfWinNum.gameObject.SetActive(true);
		}
		if (!this.m_opponentWinNum.gameObject.activeSelf)
		{
			this.m_opponentWinNum.gameObject.SetActive(true);
		}
		if (myselfWin > 0)
		{
			this.m_myselfWinNum.GetChild(myselfWin - 1).GetComponent<UISprite>().spriteName = "deng-lv";
		}
		if (opponentWin > 0)
		{
			this.m_opponentWinNum.GetChild(opponentWin - 1).GetComponent<UISprite>().spriteName = "deng-lv";
		}
		ResourceSystem.LoadAsync("GUI/PeakArena/RoundNotice", delegate(UnityEngine.Object cb)
		{
			if (cb)
			{
				GameObject RoundNotice;
				RoundNotice = (UnityEngine.Object.Instantiate(cb) as GameObject);
				RoundNotice.transform.parent = base.gameObject.transform;
				RoundNotice.transform.localScale = Vector3.one;
				RoundNotice.transform.localPosition = new Vector3(0f, 0f, -50f);
				StringIDLabel roundLabel = RoundNotice.transform.GetChild(1).GetComponent<StringIDLabel>();
				roundLabel.stringID = "ui_peakArena_roundNum";
				roundLabel.Format(new string[]
				{
					(myselfWin + opponentWin + 1).ToString()
				});
				GameClient.Instance.NextTick(delegate
				{
					if (RoundNotice)
					{
						UnityEngine.Object.Destroy(RoundNotice);
					}
				}, 2f);
			}
		});
		this.OnBattleResult(res);
	}

	/// <summary>
	/// Rebuilds a realtime battle after a reconnect without replaying the record. It restores the
	/// id, the round and the sides, works out whose round it is, and then resumes turn handling
	/// through OnPlayerFinish.
	/// </summary>
	public void RefreshBattle(GameServer.Response ret, int status)
	{
		this.battleType = BattleGroundBase.BattleType.Realtime;
		this.InitBattle(null);
		this.CountingDown = false;
		this.Waiting = false;
		UserData.Instance.InBattle = true;
		if (status == 2)
		{
			this.IsOppoPlayFinish = true;
		}
		this.BattleID = ret.Data["BattleId"].ToString();
		this.RecordPlayer.currRound = int.Parse(ret.Data["round"].ToString());
		if (ret.Data["DefendPlayer"]["Uid"].ToString() == UserData.Instance.Info.UID)
		{
			this.Attacker = this.Opponent;
			this.Defender = this.Myself;
		}
		this.Attacker.Init(ret.Data["AttackPlayer"]);
		this.Defender.Init(ret.Data["DefendPlayer"]);
		string firstUid = ret.Data["FirstUid"].ToString();
		bool attackerFirst = firstUid == this.Attacker.UID;
		// Odd rounds belong to whoever moved first. If the attacker moved first, round 3 gives 3 %
		// 2 == 1, the attacker's round, and round 4 gives the defender's.
		this.RecordPlayer.IsAttackerRound = (this.RecordPlayer.currRound % 2 == ((!attackerFirst) ? 0 : 1));
		Debug.Log(string.Concat(new object[]
		{
			"=======战斗断线重新初始化： 先手方为 ",
			(!(firstUid == this.Myself.UID)) ? "对方" : "我",
			"  当前回合 ",
			this.RecordPlayer.currRound,
			"  当前状态 ",
			status
		}));
		this.m_n32BattleStatus = int.Parse(ret.Data["Win"].ToString());
		UISystem.Instance.OnLoadOK(base.gameObject);
		RealtimeBattleMessageParser.RequestUserControl(6);
		this.roundIndicator.Switch(this.IsMyRound, this.RecordPlayer.currRound);
		this.OnPlayerFinish();
	}

	public void PlayBattleRecord(GameServer.Response ret)
	{
		this.battleType = BattleGroundBase.BattleType.StageRecord;
		this.InitBattle(null);
		this.OnBattleResult(ret);
	}

	/// <summary>
	/// Only refuses a finished battle. The reply goes to OnBattleResult, which checks it against
	/// the stored BattleID.
	/// </summary>
	protected void MapManualBattle(string cardIDs)
	{
		if (this.IsBattleFinished)
		{
			DebugLog.LogWarning("Manual Battle when battle is finished!");
			return;
		}
		UISystem.Instance.StartLoading(base.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("MapStageDetailId", this.CurrentStageID);
		form.AddField("isManual", (!this.ManualControl) ? 0 : 1);
		form.AddField("battleid", this.BattleID);
		form.AddField("stage", cardIDs);
		GameServer.Instance.Request((!this.CurrentStageIsNightmare) ? "mapstage.php?do=Battle" : "mapstagehard.php?do=Battle", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	protected void DungeonManualBattle(string cardIDs)
	{
		if (!this.IsBattleStart || this.IsBattleFinished)
		{
			DebugLog.LogWarning("Manual Battle when battle is finished!");
			return;
		}
		UISystem.Instance.StartLoading(base.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("manual", (!this.ManualControl) ? 0 : 1);
		form.AddField("battleid", this.BattleID);
		form.AddField("stage", cardIDs);
		GameServer.Instance.Request("dungeon.php?do=FightManual", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	protected void PVEManualBattle(string cardIDs)
	{
		if (!this.IsBattleStart || this.IsBattleFinished)
		{
			DebugLog.LogWarning("PVE Battle when battle is finished!");
			return;
		}
		UISystem.Instance.StartLoading(base.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("manual", (!this.ManualControl) ? 0 : 1);
		form.AddField("battleid", this.BattleID);
		form.AddField("stage", cardIDs);
		GameServer.Instance.Request("/pve.php?do=ManualFight", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	protected void MazeManualBattle(string cardIDs)
	{
		if (!this.IsBattleStart || this.IsBattleFinished)
		{
			DebugLog.LogWarning("Manual Battle when battle is finished!");
			return;
		}
		UISystem.Instance.StartLoading(base.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("manual", (!this.ManualControl) ? 0 : 1);
		form.AddField("battleid", this.BattleID);
		form.AddField("MapStageDetailId", this.CurrentStageID);
		form.AddField("stage", cardIDs);
		GameServer.Instance.Request("maze.php?do=ManualBattle", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	protected void FreeBattleManualBattle(string cardIDs)
	{
		if (!this.IsBattleStart || this.IsBattleFinished)
		{
			DebugLog.LogWarning("Manual Battle when battle is finished!");
			return;
		}
		UISystem.Instance.StartLoading(base.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("manual", (!this.ManualControl) ? 0 : 1);
		form.AddField("battleid", this.BattleID);
		form.AddField("stage", cardIDs);
		GameServer.Instance.Request("arena.php?do=FreeFightManual", form, new Action<GameServer.Response>(this.OnBattleResult));
	}

	protected void PVPManualBattle(string cardIDs)
	{
		if (!this.IsBattleStart || this.IsBattleFinished)
		{
			DebugLog.LogWarning("Manual Battle when battle is finished!");
			return;
		}
		UISystem.Instance.StartLoading(base.gameObject);
	}

	/// <summary>
	/// Hides the countdown first, so Update stops calling ManualBattle. On success it notifies the
	/// realtime channel before handling the result; a failure is still passed to OnBattleResult.
	/// </summary>
	protected void RealtimeManualBattle(string cardIDs)
	{
		if (!this.IsBattleStart || this.IsBattleFinished)
		{
			DebugLog.LogWarning("Manual Battle when battle is finished!");
			return;
		}
		this.CountingDown = false;
		UISystem.Instance.StartLoading(base.gameObject);
		WWWForm form = new WWWForm();
		form.AddField("manual", (!this.ManualControl) ? 0 : 1);
		form.AddField("battleid", this.BattleID);
		form.AddField("stage", cardIDs);
		GameServer.Instance.Request("br.php?do=Start2", form, delegate(GameServer.Response ret)
		{
			if (ret.Success)
			{
				RealtimeBattleMessageParser.RequestOperateFinish();
			}
			this.OnBattleResult(ret);
		});
	}

	/// <summary>
	/// Handles every battle response. A failure before the battle has started closes the screen. A
	/// network error mid-battle gives the turn back to the player to retry. A failure during a
	/// battle guide shows a message and then logs out. Any other failure closes the screen.
	/// </summary>
	protected virtual void OnBattleResult(GameServer.Response ret)
	{
		if (!ret.Success)
		{
			UISystem.Instance.OnLoadOK(base.gameObject);
			if (!this.IsBattleStart)
			{
				this.OnClose();
			}
			else if (ret.NetError)
			{
				this.InManualControlling = true;
			}
			else if (Singleton<GuideSystem>.Instance.IsBattleGuide())
			{
				GameClient.Instance.PopGeneralMessageBox("HD_Guide_BattleError", string.Empty, delegate(int click)
				{
					GameClient.Instance.Logout();
				});
			}
			else
			{
				this.OnClose();
			}
		}
		else
		{
			// Must be read before the status is overwritten from "Win" further down.
			bool isFirstResponse = false;
			if (!this.IsBattleStart)
			{
				isFirstResponse = true;
			}
			bool dismissLoading = true;
			UserData.Instance.InBattle = true;
			// An empty BattleID marks the first response. This is where sides are assigned,
			// fighters are initialized from the response, and combat music starts.
			if (string.IsNullOrEmpty(this.BattleID))
			{
				this.BattleID = ret.Data["BattleId"].ToString();
				if (ret.Data["DefendPlayer"]["Uid"].ToString() == UserData.Instance.Info.UID)
				{
					this.Attacker = this.Opponent;
					this.Defender = this.Myself;
				}
				this.Attacker.Init(ret.Data["AttackPlayer"]);
				this.Defender.Init(ret.Data["DefendPlayer"]);
				if (this.IsRealtimeBattle)
				{
					string firstUid = ret.Data["FirstUid"].ToString();
					Debug.Log("=======战斗初始化： 进攻方为 " + firstUid);
					// The side that did not start the battle waits for the sync message instead of
					// dismissing the loading screen here (dismissLoading stays false).
					if (!this.IsSource)
					{
						dismissLoading = false;
						RealtimeBattleMessageParser.RequestSyncBattle(this.BattleID, firstUid);
					}
				}
				ResourceSystem.LoadAsync("Sound/bgm_combat", delegate(UnityEngine.Object asset)
				{
					AudioSystem.PlayBGM(asset as AudioClip);
				});
			}
			else if (this.BattleID != ret.Data["BattleId"].ToString())
			{
				DebugLog.LogError("BattleId mismatched!");
				this.OnClose();
				return;
			}
			if (dismissLoading)
			{
				UISystem.Instance.OnLoadOK(base.gameObject);
			}
			this.m_n32BattleStatus = int.Parse(ret.Data["Win"].ToString());
			this.m_pobjRecord = ret.Data["Battle"];
			if (this.IsBattleFinished)
			{
				if (ret.Data.Contains("ExtData"))
				{
					this.Result = ret.Data["ExtData"];
					// An empty ExtData array is replaced by an object so that keys can be added
					// below.
					if (this.Result.IsArray && this.Result.Count == 0)
					{
						this.Result = JsonMapper.ToObject("{}");
					}
				}
				else
				{
					this.Result = JsonMapper.ToObject("{}");
				}
				if (ret.Data.Contains("AwardCards"))
				{
					this.Result["AwardCards"] = ret.Data["AwardCards"];
				}
				// Matches the local uid as a prefix of the fighter uid. The IsObject check guards
				// against an ExtData that is neither an object nor an empty array.
				if (this.Attacker.UID.StartsWith(UserData.Instance.Info.UID) && this.Result.IsObject)
				{
					this.Result["opponent"] = this.Defender.Nick;
				}
				else if (this.Defender.UID.StartsWith(UserData.Instance.Info.UID) && this.Result.IsObject)
				{
					this.Result["opponent"] = this.Attacker.Nick;
				}
			}
			if (!GameClient.Instance.ConsoleMode)
			{
				this.Myself.ClearSimulateBattleCard();
			}
			// The first record waits for EnterBattle. The callback checks that the layer still
			// exists (Unity's bool test) and is not closing, because Skip or OnClose may run in
			// between.
			if (isFirstResponse)
			{
				this.EnterBattle(delegate
				{
					if (this && !this.IsClosing)
					{
						Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterBattleUI, this.Wrapper);
						this.RecordPlayer.Play(this.m_pobjRecord);
					}
				});
			}
			else
			{
				this.RecordPlayer.Play(this.m_pobjRecord);
			}
			// Fires as soon as the response is handled, which can be before the first record
			// starts playing.
			Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.GetBattleResultOK, this.Wrapper);
		}
	}

	/// <summary>
	/// Handles the end of a played record. A finished battle adds a summary to Result and shows it.
	/// An unfinished non-realtime battle hands the next turn to the player. A realtime battle
	/// reports its round and waits for the opponent.
	/// </summary>
	public virtual void OnPlayerFinish()
	{
		if (this.IsBattleFinished)
		{
			// Assumes Result was built by OnBattleResult when the battle finished.
			this.Result["Summary"] = new JsonData();
			this.Result["Summary"]["Rounds"] = this.RecordPlayer.currRound;
			this.Result["Summary"]["HeroHP"] = this.Myself.HP;
			this.Result["Summary"]["HeroHPRatio"] = this.Myself.HP / this.Myself.HPMax;
			this.ShowResult();
		}
		else if (!this.IsRealtimeBattle)
		{
			this.InManualControlling = true;
		}
		else
		{
			RealtimeBattleMessageParser.RequestPlayFinish((short)this.RecordPlayer.currRound);
			// Declared first so the delegate can reschedule itself every 0.1 seconds through route
			// until the opponent reports its playback finished.
			System.Action route = null;
			route = GameClient.Instance.NextTick(delegate
			{
				if (!this.IsOppoPlayFinish)
				{
					GameClient.Instance.NextTick(route, 0.1f);
				}
				else
				{
					this.IsOppoPlayFinish = false;
					if (this.IsMyRound)
					{
						this.InManualControlling = true;
						this.countdown = this.TOTAL;
						this.CountingDown = true;
						if (this.Managed)
						{
							this.ManagedBattle();
						}
					}
					else
					{
						this.Waiting = true;
						this.InManualControlling = false;
					}
				}
			});
		}
	}

	/// <summary>
	/// Status codes are handled by uid. For the local user, 3 means managed and 4 means normal
	/// again. For the opponent, 1 only clears an offline state, 2 means offline, 3 means managed, 4
	/// means normal, 5 means surrender and 6 triggers resending.
	/// </summary>
	public void OnUserStatusChanged(string uid, int status)
	{
		if (uid == this.Myself.UID)
		{
			if (status == 3)
			{
				this.Myself.status = FighterBase.Status.Managed;
				this.Managed = true;
				if (this.InManualControlling)
				{
					// Becoming managed during a turn plays that turn at once.
					this.ManagedBattle();
				}
			}
			else if (status == 4)
			{
				this.Myself.status = FighterBase.Status.Normal;
				this.Managed = false;
			}
		}
		if (uid == this.Opponent.UID)
		{
			if (status == 1)
			{
				if (this.Opponent.status == FighterBase.Status.Offline)
				{
					this.Opponent.status = FighterBase.Status.Normal;
				}
			}
			else if (status == 2)
			{
				this.Opponent.status = FighterBase.Status.Offline;
			}
			else if (status == 3)
			{
				this.Opponent.status = FighterBase.Status.Managed;
			}
			else if (status == 4)
			{
				this.Opponent.status = FighterBase.Status.Normal;
			}
			else if (status == 5)
			{
				this.Opponent.status = FighterBase.Status.Surrender;
				this.m_n32BattleStatus = ((!this.IsMeAttacker) ? (int)BattleStatus.AttackLost : (int)BattleStatus.DefenceLost);
				this.RecordPlayer.Stop();
				this.ShowResult();
			}
			else if (status == 6)
			{
				if (this.Myself.status == FighterBase.Status.Managed)
				{
					RealtimeBattleMessageParser.RequestUserControl(3);
				}
				if (this.RecordPlayer.Finished)
				{
					RealtimeBattleMessageParser.RequestPlayFinish((short)this.RecordPlayer.currRound);
				}
			}
		}
	}

	/// <summary>
	/// Types without a case (Boss, Thief, PVP and others) send nothing, but still end the turn and
	/// fire the guide event.
	/// </summary>
	public virtual void ManualBattle()
	{
		if (!this.InManualControlling)
		{
			return;
		}
		switch (this.battleType)
		{
		case BattleGroundBase.BattleType.Stage:
		case BattleGroundBase.BattleType.StageCounter:
			this.MapManualBattle(this.Myself.ManualBattleCards);
			break;
		case BattleGroundBase.BattleType.Maze:
			this.MazeManualBattle(this.Myself.ManualBattleCards);
			break;
		case BattleGroundBase.BattleType.FreeBattle:
			this.FreeBattleManualBattle(this.Myself.ManualBattleCards);
			break;
		case BattleGroundBase.BattleType.Dungeon:
			this.DungeonManualBattle(this.Myself.ManualBattleCards);
			break;
		case BattleGroundBase.BattleType.Realtime:
			this.RealtimeManualBattle(this.Myself.ManualBattleCards);
			break;
		case BattleGroundBase.BattleType.PVE:
			this.PVEManualBattle(this.Myself.ManualBattleCards);
			break;
		}
		this.InManualControlling = false;
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.ClickButtonManualBattle, this.Wrapper);
	}

	/// <summary>
	/// Ignored in realtime battles. Turning ManualControl off makes this and every later request
	/// send a manual flag of 0. The current cards are submitted at once, even if no turn is open.
	/// </summary>
	public void AutoBattle()
	{
		if (this.IsRealtimeBattle)
		{
			return;
		}
		this.InManualControlling = false;
		this.ManualControl = false;
		if (this.battleType == BattleGroundBase.BattleType.Stage || this.battleType == BattleGroundBase.BattleType.StageCounter)
		{
			this.MapManualBattle(this.Myself.ManualBattleCards);
		}
		else if (this.battleType == BattleGroundBase.BattleType.Maze)
		{
			this.MazeManualBattle(this.Myself.ManualBattleCards);
		}
		else if (this.battleType == BattleGroundBase.BattleType.FreeBattle)
		{
			this.FreeBattleManualBattle(this.Myself.ManualBattleCards);
		}
		else if (this.battleType == BattleGroundBase.BattleType.Dungeon)
		{
			this.DungeonManualBattle(this.Myself.ManualBattleCards);
		}
		else if (this.battleType == BattleGroundBase.BattleType.PVE)
		{
			this.PVEManualBattle(this.Myself.ManualBattleCards);
		}
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.ClickButtonAutoBattle);
	}

	public void ManagedBattle()
	{
		if (!this.InManualControlling)
		{
			return;
		}
		// The fighter places cards itself and then calls ManualBattle to send them.
		this.Myself.ManagedCardEnter(new Action(this.ManualBattle));
	}

	public void Skip()
	{
		if (!this.IsBattleFinished || !this.CanSkip)
		{
			return;
		}
		this.RecordPlayer.Stop();
		this.ShowResult();
		// Set after ShowResult, so a pending EnterBattle callback will not start playback.
		this.IsClosing = true;
	}

	public virtual void OnClose()
	{
		this.IsClosing = true;
		ResourceSystem.LoadAsync("Sound/bgm_main", delegate(UnityEngine.Object asset)
		{
			AudioSystem.PlayBGM(asset as AudioClip);
		});
		UISystem.Instance.Backward(base.gameObject);
		UserData.Instance.InBattle = false;
		if (this.m_pfuncCallback != null)
		{
			// Result is assigned only by OnBattleResult, once the battle is finished.
			this.m_pfuncCallback(this.IsAttackerWin, this.Result);
		}
	}

	protected virtual void InitUIObjects()
	{
	}

	/// <summary>
	/// By default it runs the callback immediately; subclasses can delay it for an intro.
	/// </summary>
	protected virtual void EnterBattle(Action callback)
	{
		if (callback != null)
		{
			callback();
		}
	}

	public virtual void BattleAreaFocusOn(int target, Action onFinish)
	{
	}

	public virtual void SwitchNewRound(bool isBegining, Action onFinish)
	{
		this.roundIndicator.Switch(this.IsMyRound, this.RecordPlayer.currRound);
		// Runes are tidied only between rounds, not at the first round.
		if (!isBegining)
		{
			this.Attacker.TidyRune();
			this.Defender.TidyRune();
		}
		GameClient.Instance.NextTick(onFinish);
	}

	protected virtual void ShowResult()
	{
	}

	/// <summary>
	/// Messages from uids that match neither fighter are dropped.
	/// </summary>
	public void OnChatNotify(string uid, string content)
	{
		if (uid == this.Attacker.UID)
		{
			this.Attacker.ChatBox.Add(content);
		}
		else if (uid == this.Defender.UID)
		{
			this.Defender.ChatBox.Add(content);
		}
	}
}
