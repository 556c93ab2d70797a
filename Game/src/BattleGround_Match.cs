/*
 * Runs a real-time match battle screen for both players and spectators. Init stores the mode and
 * login credentials and must run before JoinMatchBattle, which connects to the battle server and
 * then asks to join the room. The notification handlers for join, init, refresh and result pass
 * the server's JSON to OnBattleResult, which fixes the sides on the first result and replays each
 * round's record. After playback, OnPlayerFinish reports to the server and polls until the
 * opponent has also finished before control comes back. User status notifications move fighters
 * between normal, offline, managed and surrendered, and ShowResult opens BattleGround_MatchResult
 * when the battle ends.
 */
using System;
using System.Linq;
using UnityEngine;
using LitJson;

[AddComponentMenu("UILayer/BattleGround_Match")]
public class BattleGround_Match : BattleGroundBase
{
    #region member field

    public GameObject PVPControlPanel;
    public UIButton m_pobjManagedButton;
    public UIButton m_pobjUnManagedButton;
    public UIButton m_pobjFinishButton;
    public UIButton m_pobjSurrenderButton;
    public UIButton m_pobjOpenFloatingTextButton1;
    public UIButton m_pobjCloseFloatingTextButton1;

    public Effect m_pobjManualHint;
    public UIButton m_pobjButtonChat;
    public TweenPosition m_pobjChatInput;
    public UIButton m_pobjButtonSummit;
    public UICountDown m_pobjChatCD;

    /// <summary>
    /// Hidden and shown chat positions, captured once in OnLoad from the tween's original to/from.
    /// OnClickChat compares the tween's current target against ChatHide to decide which way to
    /// slide.
    /// </summary>
    private Vector3 ChatHide;
    private Vector3 ChatShow;

    public UIPanel FloatingTextPanel;
    public GameObject FloatingText;

    public GameObject SpectatorControlPanel;
    public UIButton m_pobjOpenFloatingTextButton2;
    public UIButton m_pobjCloseFloatingTextButton2;

    /// <summary>
    /// Set by JoinMatchBattle; when true, a successful join ack rebuilds this window as a rejoin
    /// instead of staying on it.
    /// </summary>
    private bool reconn;

    #endregion

    #region member property

    public MatchType matchType { get; protected set; }
    public bool IsSpectator { get { return matchType == MatchType.Spectator; } }
    public string host { get; protected set; }
    public int timestamp { get; protected set; }
    public string sign { get; protected set; }
    /// <summary>
    /// Plain concatenation of host and user id, e.g. host "h1" and UID 42 give "h142".
    /// OnBattleResult compares it with the defender's UUID to decide which side is local.
    /// </summary>
    public string MyUUID { get { return host+UserData.Instance.Info.UID; } }
    public MatchBattleProtocol.MatchSucess_Notify roomInfo { get; protected set; }

    #endregion
    
    #region implement BattleGroundBase

    public SpringPosition cardsSpring { get; protected set; }

    /// <summary>
    /// Per-round countdown length, overwritten by each PlayFinish notify and copied into countdown
    /// when manual control starts.
    /// </summary>
    public override float TOTAL { get; protected set; }

    #region command

    protected override void OnLoad(UISystem.Navigation op)
    {
        base.OnLoad(op);

        // Transform.Find returns null for a missing path, so the prefab must keep this exact
        // hierarchy for the focus spring to work.
        cardsSpring = transform.Find("BattleRegion/BattleArea/CardsPanel").GetComponent<SpringPosition>();

        // The tween's authored "to" is taken as the hidden position and "from" as the shown one;
        // this must run before OnClickChat starts overwriting "from".
        ChatHide = m_pobjChatInput.to;
        ChatShow = m_pobjChatInput.from;

        m_pobjManualHint.gameObject.SetActive(false);
        m_pobjUnManagedButton.gameObject.SetActive(false);

        // Pausing is disabled on this screen.
        CanPause = false;
    }

    /// <summary>
    /// Runs every frame once the battle has started. It mirrors Managed into the two
    /// managed/unmanaged buttons, picks the finish-button sprite by whether the local fighter holds
    /// a manual battle card, and enables that button only on the local round. It also shows the
    /// manual hint during manual control when no card is waiting.
    /// </summary>
    protected void Update()
    {
        base.Update();
        if (!IsBattleStart) { return; }
        //托管按钮
        m_pobjManagedButton.gameObject.SetActive(!Managed);
        m_pobjUnManagedButton.gameObject.SetActive(Managed);
        //结束回合按钮
        UISprite buttonFinish = m_pobjFinishButton.transform.Find("Background1").GetComponent<UISprite>();
        if (Myself.hasManualBattleCard)
        {
            buttonFinish.spriteName = "round_kaishigongji";
        }
        else
        {
            buttonFinish.spriteName = "round_huihejieshu";
        }

        buttonFinish.gameObject.SetActive(IsMyRound);
        m_pobjFinishButton.transform.Find("Background2").gameObject.SetActive(!IsMyRound);
        m_pobjFinishButton.isEnabled = IsMyRound;

        //提示框
        m_pobjManualHint.gameObject.SetActive(InManualControlling && !Myself.hasActiveWaitingCard);
    }

    #endregion

    #region battle


    /// <summary>
    /// Must run before JoinMatchBattle or RejoinMatchBattle, which read matchType, host, timestamp
    /// and sign. Spectators get the spectator panel with no chat button and see neither deck.
    /// Players get the PVP panel and see only their own deck. The floating-text panel always starts
    /// open.
    /// </summary>
    public void Init(MatchType type, string host, int timestamp, string sign)
    {
        this.matchType = type;
        this.host = host;
        this.timestamp = timestamp;
        this.sign = sign;
        this.battleType = BattleType.Realtime;

        InitBattle(null);

        //控制UI显示
        if (type == MatchType.Spectator)
        {
            PVPControlPanel.gameObject.SetActive(false);
            SpectatorControlPanel.gameObject.SetActive(true);
            m_pobjButtonChat.gameObject.SetActive(false);
        }
        else
        {
            PVPControlPanel.gameObject.SetActive(true);
            SpectatorControlPanel.gameObject.SetActive(false);
            m_pobjButtonChat.gameObject.SetActive(true);
        }

        //牌堆控制
        Opponent.DeckVisible = false;
        if (IsSpectator)
        {
            Myself.DeckVisible = false;
        }

        OnClickOpenFloatingText();
    }

    //战斗区域镜头切换
    public override void BattleAreaFocusOn(int target, Action onFinish)
    {
        // Counts how many cells fit in the screen width minus a 340 margin, less one. With width
        // 1280 and cell width 100 this gives 940/100 = 9, minus 1 = 8. Target 10 then shifts the
        // cards left by (10 - 8) * 100 = 200, and any target of 8 or less returns the cards to x =
        // 0.
        int numMax = (int)((UISystem.Instance.Width - 340f) / (Myself as Fighter).BattleCellWidth) - 1;
        this.BattleAreaFocusIndex = target;

        Vector3 vTarget = Vector3.zero;
        if (target > numMax)
        {
            vTarget.x = -(target - numMax) * (Myself as Fighter).BattleCellWidth;
        }

        // A callback left over from an earlier focus is fired and cleared before restarting the
        // spring, so that earlier caller is still notified.
        if (cardsSpring.onFinished != null)
        {
            cardsSpring.onFinished(cardsSpring);
            cardsSpring.onFinished = null;
        }

        SpringPosition.Begin(cardsSpring.gameObject, vTarget, cardsSpring.strength);
        if (onFinish != null)
        {
            // The handler clears itself first so it runs once, then defers onFinish to the next
            // tick.
            cardsSpring.onFinished = delegate(SpringPosition spring)
            {
                cardsSpring.onFinished = null;
                GameClient.Instance.NextTick(onFinish);
            };
        }
    }

    /// <summary>
    /// Does nothing unless manual control is active. The flags are cleared before sending, so a
    /// second click cannot submit the same cards again.
    /// </summary>
    public override void ManualBattle()
    {
        if (!InManualControlling)
        {
            return;
        }

        CountingDown = false;
        InManualControlling = false;   
        MatchGameServer.Instance.ManualBattle(Myself.ManualBattleCards);
    }

    /// <summary>
    /// On a failed connect it ends loading, shows the "http_io" message, leaves the screen and
    /// stops the server. On success it asks to join, with matchType sent as its enum value (1, 2 or
    /// 3).
    /// </summary>
    public void JoinMatchBattle(MatchBattleProtocol.MatchSucess_Notify room, bool reconn)
    {
        roomInfo = room;
        this.reconn = reconn;
        MatchGameServer.Instance.Connect(room.battleServer, room.battlePort, host, sign, timestamp, delegate(bool success)
        {
            if (!success)
            {
                UISystem.Instance.OnLoadOK(gameObject);
                GameClient.Instance.PopGeneralMessageBox("http_io");
                UISystem.Instance.Backward(gameObject);
                MatchGameServer.Instance.StopWork();
            }
            else
            {
                MatchGameServer.Instance.JoinBattle(roomInfo, (int)(matchType), reconn);
            }
        });
    }

    /// <summary>
    /// Only stores the room and ends the loading screen; used on the fresh window that a
    /// reconnecting join creates.
    /// </summary>
    public void RejoinMatchBattle(MatchBattleProtocol.MatchSucess_Notify room, int status)
    {
        roomInfo = room;
        UISystem.Instance.OnLoadOK(gameObject);
    }

    /// <summary>
    /// Error statuses show a message whose key is "MatchBattle_Error_" plus the numeric status,
    /// then leave the screen and stop the server. Success and rejoin statuses act only when reconn
    /// is set. In that case this window closes and a new BattleGround_Match is created, given the
    /// same mode and credentials and rejoined with the same room. BATTLE_OVER leaves the screen and
    /// asks the web server to delete the battle info without waiting for a reply.
    /// </summary>
    private void OnMatchBattleJoinAck(MatchBattleProtocol.BattleJoin_Ack ack)
    {
        switch ((MatchBattleProtocol.BattleJoin_Ack.Status)ack.status)
        {
            case MatchBattleProtocol.BattleJoin_Ack.Status.DENIED:
            case MatchBattleProtocol.BattleJoin_Ack.Status.NOT_YOUR_ROOM:
            case MatchBattleProtocol.BattleJoin_Ack.Status.ROOM_NOT_MATCH:
            case MatchBattleProtocol.BattleJoin_Ack.Status.ROOM_NOT_READY:
            case MatchBattleProtocol.BattleJoin_Ack.Status.SERVER_PREPARING:
            case MatchBattleProtocol.BattleJoin_Ack.Status.SERVER_FULL:
                UISystem.Instance.OnLoadOK(gameObject);
                GameClient.Instance.PopGeneralMessageBox("MatchBattle_Error_" + ack.status);
                UISystem.Instance.Backward(gameObject);
                MatchGameServer.Instance.StopWork();
                break;
            case MatchBattleProtocol.BattleJoin_Ack.Status.OK:
            case MatchBattleProtocol.BattleJoin_Ack.Status.REJOIN_STARGING:
            case MatchBattleProtocol.BattleJoin_Ack.Status.REJOIN_ING:
                if (reconn)
                {
                    UISystem.Instance.OnLoadOK(gameObject);
                    Debug.LogWarning("Match Battle 重新加入房间成功");
                    UISystem.Instance.Backward(gameObject);
                    UISystem.Instance.CreateWindow("GUI/Battle/BattleGround_Match", delegate(UILayer layer)
                    {
                        BattleGround_Match narg = layer as BattleGround_Match;
                        narg.Init(matchType, host, timestamp, sign);
                        narg.RejoinMatchBattle(roomInfo, ack.status);
                    });
                }
                break;
            case MatchBattleProtocol.BattleJoin_Ack.Status.BATTLE_OVER:
                UISystem.Instance.OnLoadOK(gameObject);
                UISystem.Instance.Backward(gameObject);
                GameServer.Instance.Request("peakwar.php?do=DelBattleInfo", null, null);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Ends loading, then handles the initial battle snapshot like any other result.
    /// </summary>
    private void OnMatchBattleInitNotify(MatchBattleProtocol.BattleInit_Notify notify)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        OnBattleResult(notify.battleResult);
    }

    /// <summary>
    /// Non-spectators then request status code 6, the same code OnUserStatusChanged handles as a
    /// normal reconnection.
    /// </summary>
    private void OnMatchBattleRefreshNotify(MatchBattleProtocol.BattleRefresh_Notify notify)
    {
        Debug.LogWarning("Match Battle 收到战场刷新消息");

        OnBattleResult(notify.battleResult);

        //发送重连请求
        if (matchType != MatchType.Spectator)
        {
            MatchGameServer.Instance.RequestUserStatusControl(6);
        }
    }

    /// <summary>
    /// Waiting, manual control and the countdown are cleared before parsing, so no stale manual
    /// turn survives into the replay.
    /// </summary>
    private void OnMatchBattleResultNotify(MatchBattleProtocol.BattleResult_Notify notify)
    {
        Waiting = false;
        this.InManualControlling = false;
        CountingDown = false;
        OnBattleResult(notify.result);
    }

    /// <summary>
    /// Only the opponent's uuid sets IsOppoPlayFinish, but the countdown is taken from every such
    /// notify, including the local player's own.
    /// </summary>
    private void OnPlayFinishNotify(MatchBattleProtocol.PlayFinish_Notify notify)
    {
        if (notify.uuid == Opponent.UUID)
        {
            IsOppoPlayFinish = true;
        }
        this.TOTAL = notify.countdown;

        Debug.LogWarning("Count down: " + TOTAL);
    }

    /// <summary>
    /// The first result fixes BattleID and the two sides; every later result must carry the same
    /// BattleId or the screen shows an error and closes. Each result then updates the win state and
    /// ExtData. If the result has a Battle record it is replayed; otherwise OnPlayerFinish runs at
    /// once because there is nothing to replay.
    /// </summary>
    private void OnBattleResult(string result)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        JsonData json = JsonMapper.ToObject(result);
        JsonData data = json["data"];

        UserData.Instance.InBattle = true;

        if (string.IsNullOrEmpty(BattleID))
        {
            BattleID = data["BattleId"].ToString();
            
            // Sides are swapped only when the local player is the defender; otherwise the existing
            // Attacker/Defender assignment is kept.
            if (data["DefendPlayer"]["UUID"].ToString() == this.MyUUID)
            {
                Attacker = Opponent;
                Defender = Myself;
            }
            
            Attacker.Init(data["AttackPlayer"]);
            Defender.Init(data["DefendPlayer"]);

            if (data.Contains("round"))
            {
                RecordPlayer.currRound = int.Parse(data["round"].ToString());
                string FirstUUID = data["FirstUUID"].ToString();
                bool AttackerFirst = FirstUUID == Attacker.UUID;
                // The attacker acts on odd rounds when it moved first and on even rounds
                // otherwise. Round 3 with attacker first gives 3 % 2 = 1 == 1, so it is the
                // attacker's round. If the defender moved first, the same round gives 1 == 0, so
                // it is the defender's.
                RecordPlayer.IsAttackerRound = (RecordPlayer.currRound % 2) == (AttackerFirst ? 1 : 0);
                roundIndicator.Switch(IsMyRound, RecordPlayer.currRound);
            }

            string first = data["FirstUUID"].ToString();
            Debug.Log("=======战斗初始化： 先手方为 " + first);
            //播放战斗bgm
            ResourceSystem.LoadAsync("Sound/bgm_combat", delegate(UnityEngine.Object asset)
            {
                AudioSystem.PlayBGM(asset as AudioClip);
            });
        }
        else if (BattleID != data["BattleId"].ToString())
        {
            DebugLog.LogError("BattleId mismatched!");
            GameClient.Instance.PopGeneralMessageBox("MatchBattle_Error_6", string.Empty
                , delegate(int btn)
                {
                    OnClose();
                });

            return;
        }

        // Win is read on every result, not only the first, so the finish state follows the latest
        // server data.
        m_n32BattleStatus = int.Parse(data["Win"].ToString());
        if (data.Contains("ExtData"))
        {
            // Kept as Result; ShowResult reads the BonusWin/BonusLose arrays from it.
            Result = data["ExtData"];
        }

        if (data.Contains("Battle"))
        {
            this.m_pobjRecord = data["Battle"];

            // 刷新自己的手牌没有的模拟卡牌信息（因为对方才会有模拟卡牌）
            Myself.ClearSimulateBattleCard();

            RecordPlayer.Play(m_pobjRecord);
        }
        else
        {
            OnPlayerFinish();
        }
    }
    /// <summary>
    /// Once the battle is finished it shows the result instead of reporting. Otherwise it enters
    /// waiting and drops manual control. Players report the replayed round and wait for the
    /// opponent, while spectators just keep waiting for the next server result.
    /// </summary>
    public override void OnPlayerFinish()
    {
        if (this.IsBattleFinished)
        {
            ShowResult();
            return;
        }

        Waiting = true;
        this.InManualControlling = false;
        if (matchType != MatchType.Spectator)
        {
            MatchGameServer.Instance.PlayFinish((short)RecordPlayer.currRound);

            WaitForOppoAndContinue();
        }
    }

    /// <summary>
    /// Polls every 0.1 s via NextTick until the opponent's finish has arrived, then clears the flag
    /// for the next round. On the local player's round it opens manual control with a fresh
    /// countdown of TOTAL. If managed mode is on, it hands the turn to ManagedBattle straight away.
    /// </summary>
    private void WaitForOppoAndContinue()
    {
        if (!IsOppoPlayFinish)
        {

            GameClient.Instance.NextTick(WaitForOppoAndContinue, 0.1f);
        }
        else
        {
            IsOppoPlayFinish = false;

            if (this.IsMyRound && !this.IsSpectator)
            {
                InManualControlling = true;
                countdown = TOTAL;
                Waiting = false;
                this.CountingDown = true;

                if (this.Managed)
                {
                    Debug.LogWarning("双方动画播放完毕，己方回合，并且是托管，所以进入托管战斗");
                    ManagedBattle();
                }
            }
        }

    }
    #endregion



    #endregion

    #region user status


    /// <summary>
    /// Notifications for a uuid that is neither fighter are ignored. Codes: 1 recovered (applies
    /// only from Offline, so it never overrides managed or surrendered), 2 offline, 3 managed, 4
    /// free control, 5 surrendered, 6 normal connection.
    /// </summary>
    public void OnUserStatusChanged(MatchBattleProtocol.UserStatusChange_Notify notify)
    {
        FighterBase player = null;

        if (notify.uuid == Myself.UUID)
        {
            player = Myself;
        }
        else if (notify.uuid == Opponent.UUID)
        {
            player = Opponent;
        }
        else
        {
            return;
        }

        if (notify.status == 1)
        {
            //用户已经恢复了
            if (player.status == FighterBase.Status.Offline)
            {
                player.status = FighterBase.Status.Normal;
            }
        }
        else if (notify.status == 2)
        {
            //用户已经掉线
            player.status = FighterBase.Status.Offline;
        }
        else if (notify.status == 3)
        {
            //进入托管
            player.status = FighterBase.Status.Managed;

            // When the local player becomes managed during an open manual turn, that turn is
            // handed to ManagedBattle at once.
            if (player == Myself && (matchType != MatchType.Spectator))
            {
                this.Managed = true;
                if (this.InManualControlling)
                {
                    ManagedBattle();
                }
            }
        }
        else if (notify.status == 4)
        {
            //自由操作
            player.status = FighterBase.Status.Normal;
            if (player == Myself)
            {
                this.Managed = false;
            }
        }
        else if (notify.status == 5)
        {
            //投降
            player.status = FighterBase.Status.Surrender;
        }
        else if (notify.status == 6)
        {
            //正常连接
            bool wasManaged = Myself.status == FighterBase.Status.Managed;
            player.status = FighterBase.Status.Normal;
            if (wasManaged && (matchType != MatchType.Spectator))
            {
                MatchGameServer.Instance.RequestUserStatusControl(3);
            }

            // If replay had already finished, the finish report is sent again so the server
            // receives it after the reconnect.
            if (this.RecordPlayer.Finished && matchType != MatchType.Spectator)
            {
                MatchGameServer.Instance.PlayFinish((short)RecordPlayer.currRound);
            }
        }
    }

    #endregion

    #region battle result
    /// <summary>
    /// Stops the battle server, then fills the result dialog by mode. Contest bonuses are read as
    /// "name_number" strings; entries whose number is 0 or unparsable are skipped, and the last
    /// remaining one sets the count. A "PeakWarScore" entry makes the star view show instead of the
    /// lord view. For example, ["PeakWarScore_15"] gives count 15 with the star view.
    /// </summary>
    protected override void ShowResult()
    {
        MatchGameServer.Instance.StopWork();

        UISystem.Instance.CreateMessageBox("GUI/PeakOfTheWar/MatchResult", delegate(UIMessageBox layer)
        {
            BattleGround_MatchResult range = layer.GetComponent<BattleGround_MatchResult>();
            if (IsSpectator)
            {
                range.InitSpectator(Winner.Nick, Loser.Nick);
            }
            else if(matchType == MatchType.Excerise)
            {
                range.InitExcercise(IsMeWinner);
            }
            else
            {
                bool isRobot = true;
                int count = 0;
                string reason = "BonusWin";
                if (!IsMeWinner) { reason = "BonusLose"; }
                if (Result.Contains(reason) && Result[reason].IsArray)
                {
                    for (int i = 0; i < Result[reason].Count; i++)
                    {
                        string bonus = Result[reason][i].ToString();
                        string[] type = bonus.Split('_');
                        int c = 0;
                        int.TryParse(type[1], out c);
                        if (c == 0) continue;
                        count = c;
                        if (type[0] == "PeakWarScore") isRobot = false;
                    }
                }
                range.InitContest(IsMeWinner, isRobot, count);
            }

            // Dialog results 0 and 1 close the battle screen; any other value leaves it open.
            range.SetCallback(delegate(int ret)
                {
                    if (ret == 0 || ret == 1)
                    {
                        OnClose();
                    }
                });
        });        
    }
    #endregion

    #region onclick

    /// <summary>
    /// A surrendered player can no longer submit cards.
    /// </summary>
    void OnClickManualBattle()
    {
        if (Myself.status == FighterBase.Status.Surrender)
        {
            return;
        }
        ManualBattle();
    }

    /// <summary>
    /// Only sends a request (3 to enter managed mode, 4 to leave it). Local state changes when the
    /// status notify comes back, and clicks while offline or surrendered do nothing.
    /// </summary>
    void OnClickManaged()
    {
        if (Myself.status == FighterBase.Status.Surrender)
        {
            return;
        }
        if (Myself.status == FighterBase.Status.Normal)
        {
            MatchGameServer.Instance.RequestUserStatusControl(3);
        }
        else if (Myself.status == FighterBase.Status.Managed)
        {
            MatchGameServer.Instance.RequestUserStatusControl(4);
        }
    }

    /// <summary>
    /// After confirmation (result 1), the surrender is sent and also applied locally at once,
    /// ending manual control and the countdown without waiting for the notify.
    /// </summary>
    void OnClickSurrender()
    {

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
        {
            Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox>();
            box.Init("realtimebattle_confirm_surrender");
            box.SetCallback(delegate(int result) 
            {
                if (result == 1)
                {
                    MatchGameServer.Instance.RequestUserStatusControl(5);
                    Myself.status = FighterBase.Status.Surrender;
                    if (InManualControlling)
                    {
                        InManualControlling = false;
                    }
                    this.CountingDown = false;
                }
            });
        });
    }

    /// <summary>
    /// Starts each slide from the panel's current position, so a click during a slide reverses it
    /// smoothly. Showing enables the object first; hiding disables it only after the tween
    /// finishes.
    /// </summary>
    void OnClickChat()
    {
        if (m_pobjChatInput.to == ChatHide)
        {
            m_pobjChatInput.gameObject.SetActive(true);
            m_pobjChatInput.onFinished = null;
            m_pobjChatInput.to = ChatShow;
        }
        else
        {
            m_pobjChatInput.to = ChatHide;
            m_pobjChatInput.onFinished = delegate(UITweener tween)
            {
                m_pobjChatInput.onFinished = null;
                m_pobjChatInput.gameObject.SetActive(false);
            };
        }
        m_pobjChatInput.from = m_pobjChatInput.transform.localPosition;
        m_pobjChatInput.Reset();
        m_pobjChatInput.Play(true);
    }

    /// <summary>
    /// Empty input is ignored. Spectators then get a 10 second cooldown that hides the submit
    /// button until the countdown callback restores it.
    /// </summary>
    void OnChatSubmit()
    {
        UIInput input = m_pobjChatInput.gameObject.GetComponentInChildren<UIInput>();

        if (string.IsNullOrEmpty(input.text))
        {
            return;
        }

        MatchGameServer.Instance.RequestChat(input.text);
        input.text = string.Empty;

        if (matchType == MatchType.Spectator)
        {
            m_pobjButtonSummit.gameObject.SetActive(false);
            m_pobjChatCD.Init(10, delegate()
            {
                m_pobjButtonSummit.gameObject.SetActive(true);
            });
        }
    }

    /// <summary>
    /// Messages from either fighter appear in that fighter's chat bubble; anyone else's go to the
    /// floating text, which drops them while the panel is closed.
    /// </summary>
    public void OnMatchChatNotify(MatchBattleProtocol.Chat_Notify notify)
    {
        // 优先气泡显示

        if (notify.uuid == Attacker.UUID)
            Attacker.ChatBox.Add(notify.text);
        else if (notify.uuid == Defender.UUID)
            Defender.ChatBox.Add(notify.text);
        // 都不是，浮动字幕显示
        else
            AddFloatingText(notify.nick, notify.text);      
    }

    void OnClickQuit()
    {
        MatchGameServer.Instance.StopWork();
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// The open and close buttons of both control panels are toggled together so whichever panel is
    /// visible stays in sync.
    /// </summary>
    void OnClickOpenFloatingText()
    {
        FloatingTextPanel.gameObject.SetActive(true);
        m_pobjOpenFloatingTextButton1.gameObject.SetActive(false);
        m_pobjOpenFloatingTextButton2.gameObject.SetActive(false);
        m_pobjCloseFloatingTextButton1.gameObject.SetActive(true);
        m_pobjCloseFloatingTextButton2.gameObject.SetActive(true);
    }

    void OnClickCloseFloatingText()
    {
        FloatingTextPanel.gameObject.SetActive(false);
        m_pobjOpenFloatingTextButton1.gameObject.SetActive(true);
        m_pobjOpenFloatingTextButton2.gameObject.SetActive(true);
        m_pobjCloseFloatingTextButton1.gameObject.SetActive(false);
        m_pobjCloseFloatingTextButton2.gameObject.SetActive(false);
    }

    /// <summary>
    /// Messages are dropped while the panel is hidden. Each one is a copy of the FloatingText
    /// template placed at a random height, 16 units inside the clip range: a clip height of 200
    /// gives y between -84 and 84. The tween moves it left by the screen width plus the label width
    /// so the text fully leaves, and the copy is destroyed when the tween finishes.
    /// </summary>
    void AddFloatingText(string nick, string text)
    {
        if (!FloatingTextPanel.gameObject.activeSelf)
        {
            return;
        }

        GameObject go = Instantiate(FloatingText) as GameObject;

        go.transform.parent = FloatingTextPanel.transform;
        go.transform.localScale = Vector3.one;
        go.SetActive(true);

        float yMin = -FloatingTextPanel.clipRange.w / 2 + 16;
        float yMax = FloatingTextPanel.clipRange.w / 2 - 16;
        float y = UnityEngine.Random.Range(yMin, yMax);

        go.transform.localPosition = new Vector3(0, y, 0);

        UILabel label = go.GetComponentInChildren<UILabel>();
        label.text = nick + ": " + text;
        label.color = new Color(UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f), UnityEngine.Random.Range(0f, 1f));

        TweenPosition tween = go.GetComponent<TweenPosition>();
        tween.from = go.transform.localPosition;
        tween.to = tween.from - new Vector3(UISystem.Instance.Width + label.lineWidth, 0f, 0f);

        tween.onFinished = delegate(UITweener t) { Destroy(go); };
    }
    #endregion

    #region enums

    public enum MatchType
    {
        Excerise = 1,
        Contest = 2,
        Spectator = 3,
    }
    #endregion
}

/// <summary>
/// Result dialog with three setups, for exercise, contest and spectator. Each one switches the
/// panels for its mode and shows a random hint string.
/// </summary>
public class BattleGround_MatchResult : UIMessageBox
{
    public GameObject Win;
    public GameObject Lose;
    public GameObject Finish;
    public GameObject Star;
    public GameObject Lord;
    public GameObject Award;
    public GameObject Spectator;
    public UILabel Count;
    public UILabel Symbol;
    public UILabel Winner;
    public UILabel Loser;
    public StringIDLabel LabelHint;

    public void InitExcercise(bool win)
    {
        Win.SetActive(win);
        Lose.SetActive(!win);
        Finish.SetActive(false);
        Award.SetActive(false);
        Spectator.SetActive(false);
        Star.SetActive(false);
        Lord.SetActive(false);

        // Integer Random.Range excludes the maximum, so the hint key runs from "hint1" to
        // "hint37".
        string index = UnityEngine.Random.Range(1, 38).ToString();
        LabelHint.text = LanguageSystem.Instance.IDTable.GetUIString("hint") + " " +
                         LanguageSystem.Instance.IDTable.GetUIString("hint" + index);
    }

    /// <summary>
    /// star picks the Star view over the Lord view. The sign shows "+" only for a positive count,
    /// so 0 shows "-0" and -5 shows "-" with "5".
    /// </summary>
    public void InitContest(bool win,bool star,int count)
    {
        Win.SetActive(win);
        Lose.SetActive(!win);
        Finish.SetActive(false);
        Award.SetActive(true);
        Spectator.SetActive(false);
        Star.SetActive(star);
        Lord.SetActive(!star);
        Symbol.text = count > 0 ? "+" : "-";
        Count.text = Mathf.Abs(count).ToString();
        
        string index = UnityEngine.Random.Range(1, 38).ToString();
        LabelHint.text = LanguageSystem.Instance.IDTable.GetUIString("hint") + " " +
                         LanguageSystem.Instance.IDTable.GetUIString("hint" + index);
    }

    public void InitSpectator(string winner, string loser)
    {
        Win.SetActive(false);
        Lose.SetActive(false);
        Finish.SetActive(true);
        Award.SetActive(false);
        Spectator.SetActive(true);
        Star.SetActive(false);
        Lord.SetActive(false);
        Winner.text = winner;
        Loser.text = loser;

        string index = UnityEngine.Random.Range(1, 38).ToString();
        LabelHint.text = LanguageSystem.Instance.IDTable.GetUIString("hint") + " " +
                         LanguageSystem.Instance.IDTable.GetUIString("hint" + index);
    }
}
