/*
 * Runs the battle screen's controls and its end-of-battle result box on top of BattleGroundBase,
 * with one panel for stage-style battles and another for realtime battles. InitUIObjects chooses
 * the panel and records the chat tween's two endpoints. After that, ProcessButtons runs on every
 * Update to keep button visibility and enabled state in step with the battle flags. Click handlers
 * call base actions or send RealtimeBattleMessageParser requests. ShowResult fills the result box
 * from Result, with different fields for each battle type. BattleAreaFocusOn scrolls the cards
 * panel through cardsSpring, which OnLoad looks up, so OnLoad must run before any focus call.
 */
using System;
using UnityEngine;

public class BattleGround : BattleGroundBase
{
    /// <summary>
    /// Only one of the two panels is active at a time, based on IsRealtimeBattle. InitUIObjects
    /// sets this and nothing in this class changes it afterwards.
    /// </summary>
    public GameObject PVEControlPanel;

    public UIButton m_pobjManualButton; //手动战斗按钮
    public UIButton m_pobjAutoButton;   //自动战斗按钮
    public UIButton m_pobjSkipButton;   //跳过按钮，战斗有输赢结果后出现
    public UIButton m_pobjSpeedButton;  //战斗速度按钮

    public GameObject PVPControlPanel;

    public UIButton m_pobjManagedButton;      //托管按钮
    public UIButton m_pobjUnManagedButton;    //解除托管按钮
    public UIButton m_pobjFinishButton;       //回合结束按钮
    public UIButton m_pobjSurrenderButton;    //投降按钮

    public Effect m_pobjManualHint;    //手动战斗回合提示

    public UIButton m_pobjButtonChat;  //聊天按钮

    public TweenPosition m_pobjChatInput;
    /// <summary>
    /// ChatHide and ChatShow are copied from the tween's authored to and from in InitUIObjects.
    /// OnClickChat then compares the tween's current target against ChatHide to decide which way to
    /// slide.
    /// </summary>
    private Vector3 ChatHide;
    private Vector3 ChatShow;
    /// <summary>
    /// This is null until OnLoad runs, and BattleAreaFocusOn dereferences it without checking.
    /// </summary>
    public SpringPosition cardsSpring
    {
        get;
        protected set;
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        base.OnLoad(op);
        // If the path is missing, Transform.Find returns null and the GetComponent call throws.
        cardsSpring = transform.Find("BattleRegion/BattleArea/CardsPanel").GetComponent<SpringPosition>();
    }

    protected void Update()
    {
        base.Update();

        // Button state is recomputed every frame, after the base update has run.
        ProcessButtons();
    }

    protected override void InitUIObjects()
    {
        if (IsRealtimeBattle)
        {
            // In realtime battles the opponent's deck is hidden.
            Opponent.DeckVisible = false;
        }

        // The authored end position is taken as the hidden spot and the start as the shown spot.
        // This must be read before OnClickChat rewrites to and from.
        ChatHide = m_pobjChatInput.to;
        ChatShow = m_pobjChatInput.from;

        if (!IsRealtimeBattle)
        {
            PVEControlPanel.SetActive(true);
            PVPControlPanel.SetActive(false);

            m_pobjAutoButton.gameObject.SetActive(true);
            m_pobjManualButton.gameObject.SetActive(true);
            m_pobjSkipButton.gameObject.SetActive(false);

            m_pobjChatInput.gameObject.SetActive(false);
            m_pobjButtonChat.gameObject.SetActive(false);
        }
        else
        {
            PVEControlPanel.SetActive(false);
            PVPControlPanel.SetActive(true);

            m_pobjManagedButton.gameObject.SetActive(true);
            m_pobjUnManagedButton.gameObject.SetActive(false);
            m_pobjFinishButton.gameObject.SetActive(true);

            m_pobjButtonChat.gameObject.SetActive(true);
        }

        // This first sync applies only the stage locks in the stage-style mode. In realtime mode
        // it returns at once, because the battle has not started yet.
        ProcessButtons();
    }

    /// <summary>
    /// 处理战斗按钮
    /// </summary>
    protected void ProcessButtons()
    {
        if (!IsRealtimeBattle)
        {
            GameObject parent = null;
            string funcName = null;
            UserStage stage = null;

            // Skip stays locked until stage "5" has at least one star. Auto is checked only inside
            // that branch, so once stage "5" has a star, auto is never locked here. Example: stage
            // "5" has no star and stage "2" has one star, so only Skip is locked. These calls
            // repeat every frame while the condition holds.
            UserStage maxStage = (UserData.Instance.Stages == null) ? null : UserData.Instance.Stages.GetStage("5");
            if (maxStage == null || maxStage.Star < 1)
            {
                Common.disabledBtn(m_pobjSkipButton.gameObject);
                Common.setLevelfunctionName(m_pobjSkipButton.gameObject, "ShowSkipLockTip", gameObject, ref parent, ref funcName);

                stage = (UserData.Instance.Stages == null) ? null : UserData.Instance.Stages.GetStage("2");
                if (stage == null || stage.Star < 1)
                {
                    Common.disabledBtn(m_pobjAutoButton.gameObject);
                    Common.setLevelfunctionName(m_pobjAutoButton.gameObject, "ShowAutoFightLockTip", gameObject, ref parent, ref funcName);
                }
            }

            // Everything below reflects live battle state, so it waits until the battle starts.
            if (!IsBattleStart)
            {
                return;
            }

            if (InManualControlling)
            {
                m_pobjManualButton.isEnabled = true;
            }
            else
            {
                m_pobjManualButton.isEnabled = false;
            }

            // Exactly one of these two backgrounds is shown, chosen by whether Myself holds a
            // manual battle card.
            m_pobjManualButton.transform.Find("bg_kaishigongji").gameObject.SetActive(Myself.hasManualBattleCard);
            m_pobjManualButton.transform.Find("bg_huihejieshu").gameObject.SetActive(!Myself.hasManualBattleCard);

            // Once the battle is finished, Auto is replaced by Skip, which is enabled only when
            // CanSkip is true. Nothing in this method reverses the swap, so it stays in place for
            // the rest of the battle.
            if (IsBattleFinished)
            {
                m_pobjAutoButton.gameObject.SetActive(false);
                m_pobjSkipButton.gameObject.SetActive(true);
                m_pobjSkipButton.isEnabled = CanSkip;
            }
        }
        else
        {
            if (!IsBattleStart)
            {
                return;
            }

            // Exactly one of Managed and UnManaged is visible, following the Managed flag rather
            // than Myself.status.
            m_pobjManagedButton.gameObject.SetActive(!Managed);
            m_pobjUnManagedButton.gameObject.SetActive(Managed);

            m_pobjFinishButton.transform.Find("bg_kaishigongji").gameObject.SetActive(Myself.hasManualBattleCard && IsMyRound);
            m_pobjFinishButton.transform.Find("bg_huihejieshu").gameObject.SetActive(!Myself.hasManualBattleCard && IsMyRound);
            m_pobjFinishButton.transform.Find("bg_duishouhuihe").gameObject.SetActive(!IsMyRound);

            m_pobjFinishButton.isEnabled = IsMyRound;
            // The manual-turn hint appears only while manual control is active and Myself has no
            // active waiting card.
            m_pobjManualHint.gameObject.SetActive(InManualControlling && !Myself.hasActiveWaitingCard);
        }
    }

    #region event

    /// <summary>
    /// 自动战斗按钮事件
    /// </summary>
    void OnClickAutoBattle()
    {
        AutoBattle();
    }

    /// <summary>
    /// 手动战斗按钮事件
    /// </summary>
    void OnClickManualBattle()
    {
        ManualBattle();
    }

    /// <summary>
    /// 跳过按钮事件
    /// </summary>
    void OnClickSkip()
    {
        Skip();
    }

    void OnClickSpeed()
    {
        // Card users cycle X1 → X2 → X4 → X1, and everyone else cycles X1 → X2 → X1. Any other
        // speed value is left unchanged. The static speedRecord keeps the choice, but this handler
        // does not refresh the icon through setSpeedIcon.
        if (RecordPlayer.PlaySpeed == BattleRecordPlayer.Speed.X1)
        {
            RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X2;
        }
        else if (RecordPlayer.PlaySpeed == BattleRecordPlayer.Speed.X2)
        {
            if (UserData.Instance.Info.isCardUser)
            {
                RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X4;
            }
            else
            {
                RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X1;
            }
        }
        else if (RecordPlayer.PlaySpeed == BattleRecordPlayer.Speed.X4)
        {
            RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X1;
        }
        BattleRecordPlayer.speedRecord = RecordPlayer.PlaySpeed;
    }

    public void setSpeedIcon(BattleRecordPlayer.Speed speed)
    {
    // Shows exactly one of the three child icons for X1, X2 or X4. Any other value leaves the
    // icons as they were.
    switch (speed)
        {
            case BattleRecordPlayer.Speed.X1:
                m_pobjSpeedButton.transform.Find("speedx1").gameObject.SetActive(true);
                m_pobjSpeedButton.transform.Find("speedx2").gameObject.SetActive(false);
                m_pobjSpeedButton.transform.Find("speedx4").gameObject.SetActive(false);
                break;
            case BattleRecordPlayer.Speed.X2:
                m_pobjSpeedButton.transform.Find("speedx1").gameObject.SetActive(false);
                m_pobjSpeedButton.transform.Find("speedx2").gameObject.SetActive(true);
                m_pobjSpeedButton.transform.Find("speedx4").gameObject.SetActive(false);
                break;
            case BattleRecordPlayer.Speed.X4:
                m_pobjSpeedButton.transform.Find("speedx1").gameObject.SetActive(false);
                m_pobjSpeedButton.transform.Find("speedx2").gameObject.SetActive(false);
                m_pobjSpeedButton.transform.Find("speedx4").gameObject.SetActive(true);
                break;
        }
    }
    #endregion

    public override void BattleAreaFocusOn(int target, System.Action onFinish)
    {
        // space is the index of the last cell that fits in the screen width after 340 units are
        // reserved, counted from zero. Example: width 1020 and cell width 100 give (int)(680/100)
        // = 6, minus 1, so space = 5. The cast truncates toward zero.
        int space = (int)((UISystem.Instance.Width - 340f) / ((Fighter)Myself).BattleCellWidth) - 1;
        BattleAreaFocusIndex = target;

        Vector3 cardsNextPos = Vector3.zero;
        // A target past the visible range shifts the panel left by the overflow. Example: target 8
        // with space 5 gives x = -(8-5)*100 = -300. A target of 5 or less scrolls back to x = 0.
        if (target > space)
        {
            cardsNextPos.x = -(target - space) * ((Fighter)Myself).BattleCellWidth;
        }
        // A pending finish handler from an earlier focus is fired now and cleared. Its caller's
        // callback is still scheduled, instead of being dropped or fired when this new move ends.
        if (cardsSpring.onFinished != null)
        {
            cardsSpring.onFinished(cardsSpring);
            cardsSpring.onFinished = null;
        }
        SpringPosition.Begin(cardsSpring.gameObject, cardsNextPos, cardsSpring.strength);
        if (onFinish != null)
        {
            // The handler clears itself so it fires once, then defers onFinish to the next tick
            // through GameClient. With no onFinish, no handler is attached.
            cardsSpring.onFinished = delegate (SpringPosition spring)
            {
                cardsSpring.onFinished = null;
                GameClient.Instance.NextTick(onFinish);
            };
        }
    }

    protected override void ShowResult()
    {
        // The box is filled inside the creation callback, so every field is set only after the
        // layer exists.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Battle_Result_MsgBox", delegate(UIMessageBox layer)
        {
            Battle_Result_MsgBox battle_Result_MsgBox = layer.GetComponent<Battle_Result_MsgBox>();
            battle_Result_MsgBox.Init(IsMeWinner);
            // For stage battles, coins and exp are the sums over the Bonus, FirstBonusWin and
            // addBonus lists. Each entry looks like "Coins_N" or "Exp_N", and entries with other
            // prefixes are ignored. Example: Bonus ["Coins_100","Exp_20"] plus FirstBonusWin
            // ["Coins_50"] gives 150 coins and 20 exp. Int32.Parse throws if the part after the
            // prefix is not a number.
            if (battleType == BattleType.Stage || battleType == BattleType.StageCounter)
            {
                int coinsBonus = 0, expBonus = 0;

                // 胜利者的战后奖励
                if (Result["Bonus"] != null && Result["Bonus"].Count > 0)
                {
                    for (int i = 0; i < Result["Bonus"].Count; i++)
                    {
                        string key = Result["Bonus"][i].ToString();
                        if (key.StartsWith("Coins"))
                        {
                            coinsBonus += Int32.Parse(key.Replace("Coins_", string.Empty));
                        }
                        else if (key.StartsWith("Exp"))
                        {
                            expBonus += Int32.Parse(key.Replace("Exp_", string.Empty));
                        }
                    }
                }
                if (Result.Contains("FirstBonusWin") && Result["FirstBonusWin"].Count > 0)
                {
                    for (int i = 0; i < Result["FirstBonusWin"].Count; i++)
                    {
                        string key = Result["FirstBonusWin"][i].ToString();
                        if (key.StartsWith("Coins"))
                        {
                            coinsBonus += Int32.Parse(key.Replace("Coins_", string.Empty));
                        }
                        else if (key.StartsWith("Exp"))
                        {
                            expBonus += Int32.Parse(key.Replace("Exp_", string.Empty));
                        }
                    }
                }
                if (Result.Contains("addBonus") && Result["addBonus"].Count > 0)
                {
                    for (int i = 0; i < Result["addBonus"].Count; i++)
                    {
                        string key = Result["addBonus"][i].ToString();
                        if (key.StartsWith("Coins"))
                        {
                            coinsBonus += Int32.Parse(key.Replace("Coins_", string.Empty));
                        }
                        else if (key.StartsWith("Exp"))
                        {
                            expBonus += Int32.Parse(key.Replace("Exp_", string.Empty));
                        }
                    }
                }

                battle_Result_MsgBox.SetCoins(coinsBonus);
                battle_Result_MsgBox.SetExp(expBonus);

                MapDataBase.StageData stage = Singleton<MapDataBase>.Instance.GetStageData(CurrentStageID);
                UserStage userStage = UserData.UserMapStageManager.GetStage(CurrentStageID);
                // star is the level being attempted. It is 1 with no user record, otherwise the
                // stored Star plus one. Example: Star 2 gives star 3, which reads level index 2.
                int star = 0;
                if (userStage == null)
                {
                    star = 1;
                }
                else
                {
                    star = userStage.Star + 1;
                }

                // No objective is shown when the stage has a counter or every level is already
                // starred. Otherwise a win shows the level's achievement text, flagged by StarUp
                // equal to 1, and a loss shows that level's hint.
                if ((userStage != null && userStage.hasCounter) || star > stage.LevelCount)
                {
                    battle_Result_MsgBox.SetHint("0");
                }
                else if (IsAttackerWin)
                {
                    battle_Result_MsgBox.SetCondition(stage.GetLevel(star - 1).AchievementText, Int32.Parse(Result["StarUp"].ToString()) == 1);
                }
                else
                {
                    battle_Result_MsgBox.SetHint(stage.GetLevel(star - 1).Hint);
                }
            }
            else if (battleType == BattleType.Maze)
            {
                // Maze, rank, peak arena, boss and thief battles read coins and exp straight from
                // Result["Award"].
                battle_Result_MsgBox.SetCoins(Int32.Parse(Result["Award"]["Coins"].ToString()));
                battle_Result_MsgBox.SetExp(Int32.Parse(Result["Award"]["Exp"].ToString()));
                battle_Result_MsgBox.SetHint("0");
            }
            else if (battleType == BattleType.FreeBattle || battleType == BattleType.StageRecord || battleType == BattleType.Faction || battleType == BattleType.PeakArenaRecord)
            {
                battle_Result_MsgBox.SetCoins(0);
                battle_Result_MsgBox.SetExp(0);
                battle_Result_MsgBox.SetHint("0");
            }
            else if (battleType == BattleType.RankBattle)
            {
                battle_Result_MsgBox.SetCoins(Int32.Parse(Result["Award"]["Coins"].ToString()));
                battle_Result_MsgBox.SetExp(Int32.Parse(Result["Award"]["Exp"].ToString()));
                battle_Result_MsgBox.SetHint("0");
            }
            else if (battleType == BattleType.PeakArena)
            {
                battle_Result_MsgBox.SetCoins(Int32.Parse(Result["Award"]["Coins"].ToString()));
                battle_Result_MsgBox.SetExp(Int32.Parse(Result["Award"]["Exp"].ToString()));
                battle_Result_MsgBox.SetHint("0");

                // 增加胜利数
                if (IsMeWinner)
                {
                    // The sprite is set on the child at the current win count. Children are
                    // indexed from zero, so a count of 2 changes the third child.
                    m_myselfWinNum.GetChild(m_peakArenaMyWinNum).GetComponent<UISprite>().spriteName = "deng-lv";
                }
                else
                {
                    m_opponentWinNum.GetChild(m_peakArenaOpponentWinNum).GetComponent<UISprite>().spriteName = "deng-lv";
                }
            }
            else if (battleType == BattleType.Boss || battleType == BattleType.Thief)
            {
                battle_Result_MsgBox.SetCoins(Int32.Parse(Result["Award"]["Coins"].ToString()));
                battle_Result_MsgBox.SetExp(Int32.Parse(Result["Award"]["Exp"].ToString()));
                if (battleType == BattleType.Boss)
                {
                    battle_Result_MsgBox.SetHornor(Int32.Parse(Result["Award"]["Honor"].ToString()));
                }
                else if (battleType == BattleType.Thief)
                {
                    battle_Result_MsgBox.SetHint("0");
                }
            }
            else if (battleType == BattleType.Journey)
            {
                // Journey battles award no exp. The MVP cooldown is passed only when it is
                // non-zero.
                battle_Result_MsgBox.Init2(IsAttackerWin);
                battle_Result_MsgBox.SetCoins(Int32.Parse(Result["Award"]["Coins"].ToString()));
                battle_Result_MsgBox.SetExp(0);
                battle_Result_MsgBox.SetPoints(Result["Award"]["attackPoint"].ToString());
                if (Int32.Parse(Result["Award"]["mvpCDTime"].ToString()) != 0)
                {
                    battle_Result_MsgBox.SetT(Int32.Parse(Result["Award"]["mvpCDTime"].ToString()));
                }
                battle_Result_MsgBox.SetHint("0");
            }
            else if (battleType == BattleType.Dungeon)
            {
                battle_Result_MsgBox.Init3(IsAttackerWin);
                battle_Result_MsgBox.SetCoins(Int32.Parse(Result["Award"]["Coins"].ToString()));
                battle_Result_MsgBox.SetExp(Int32.Parse(Result["Award"]["Exp"].ToString()));
                battle_Result_MsgBox.SetAnger(Result["Award"]["Anger"].ToString());
                battle_Result_MsgBox.SetHint("0");
                // Dungeon trial stones are optional, so their count is set only when the award
                // contains TrialStone.
                bool slzsBool = Result["Award"].Contains("TrialStone");
                battle_Result_MsgBox.SetSlzs(slzsBool);
                if (slzsBool)
                {
                    battle_Result_MsgBox.SetSlzsNum(Result["Award"]["TrialStone"].ToString());
                }
            }
            else if (battleType == BattleType.DevilTrials)
            {
                battle_Result_MsgBox.Init4(IsAttackerWin);
                battle_Result_MsgBox.SetCoins(Int32.Parse(Result["Award"]["Coins"].ToString()));
                battle_Result_MsgBox.SetExp(Int32.Parse(Result["Award"]["Exp"].ToString()));
                // Only the first Prop entry is shown, and the material slot is hidden when there
                // is no Prop.
                if (Result["Award"].Contains("Prop"))
                {
                    battle_Result_MsgBox.SetMaterialIcon(Result["Award"]["Prop"][0]["PropId"].ToString());
                    battle_Result_MsgBox.SetMaterialNum(Result["Award"]["Prop"][0]["Num"].ToString());

                    battle_Result_MsgBox.SetMaterial(true);
                }
                else
                {
                    battle_Result_MsgBox.SetMaterial(false);
                }
                battle_Result_MsgBox.SetSlzz(Result["Award"]["TrialCoins"].ToString());
                battle_Result_MsgBox.SetHint("0");
            }
            else if (battleType == BattleType.Arenaking)
            {
                battle_Result_MsgBox.Init2(IsAttackerWin);
                battle_Result_MsgBox.SetCoins(0);
                battle_Result_MsgBox.SetExp(0);
                battle_Result_MsgBox.SetPoints(Result["Award"]["attackPoint"].ToString());
                battle_Result_MsgBox.SetHint("0");
            }
            else if (battleType == BattleType.Realtime)
            {
                battle_Result_MsgBox.Init(IsMeWinner);
                battle_Result_MsgBox.SetCoins(0);
                battle_Result_MsgBox.SetExp(0);
                battle_Result_MsgBox.SetHint("0");
                // Realtime battles also send RequestBattleOver every time the result is shown, and
                // that includes the surrender path below.
                RealtimeBattleMessageParser.RequestBattleOver();
            }
            else
            {
                // Any other battle type shows only the "0" hint and leaves coins and exp as they
                // were.
                battle_Result_MsgBox.SetHint("0");
            }

            // Only callback values 0 and 1 close the battle screen. Any other value leaves it
            // open.
            battle_Result_MsgBox.SetCallback(delegate(int ret)
            {
                if (ret == 0 || ret == 1)
                {
                    OnClose();
                }
            });
        });
    }

    void OnClickManaged()
    {
        // The request sent depends on Myself.status. In any status other than Normal or Managed,
        // such as Surrender, the click does nothing.
        if (Myself.status == FighterBase.Status.Normal)
        {
            RealtimeBattleMessageParser.RequestUserControl(3);
        }
        else if (Myself.status == FighterBase.Status.Managed)
        {
            RealtimeBattleMessageParser.RequestUserControl(4);
        }
    }

    void OnClickSurrender()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
        {
            Agree_Cancel_MsgBox agree_Cancel = layer.GetComponent<Agree_Cancel_MsgBox>();
            agree_Cancel.Init("realtimebattle_confirm_surrender");
            agree_Cancel.SetCallback(delegate (int result)
            {
                // Only result 1 proceeds. The request is sent, and then the surrender takes effect
                // locally: status, lost result, playback stop and result box. None of this waits
                // for a reply.
                if (result == 1)
                {
                    RealtimeBattleMessageParser.RequestUserControl(5);

                    Myself.status = FighterBase.Status.Surrender;
                    m_n32BattleStatus = (IsMeAttacker) ? (int)BattleStatus.AttackLost : (int)BattleStatus.DefenceLost;
                    RecordPlayer.Stop();
                    ShowResult();
                }
            });
        });
    }

    void OnClickChat()
    {
        // The direction is chosen from the current target, so a second click reverses the slide
        // even while the tween is still running. The object is activated before it slides in and
        // is deactivated only after the slide out finishes.
        if (m_pobjChatInput.to == ChatHide)
        {
            m_pobjChatInput.gameObject.SetActive(true);
            m_pobjChatInput.onFinished = null;
            m_pobjChatInput.to = ChatShow;
        }
        else
        {
            m_pobjChatInput.to = ChatHide;
            m_pobjChatInput.onFinished = delegate (UITweener tween)
            {
                m_pobjChatInput.onFinished = null;
                m_pobjChatInput.gameObject.SetActive(false);
            };
        }

        // Starting from the current position lets a reversal in the middle of a tween begin where
        // the panel is, instead of jumping.
        m_pobjChatInput.from = m_pobjChatInput.transform.localPosition;
        m_pobjChatInput.Reset();
        m_pobjChatInput.Play(true);
    }

    void OnChatSubmit()
    {
        // Empty input is ignored. Otherwise the text is filtered for sensitive words and has < and
        // > replaced with entities before ChatUI.ProcessLink runs, so anything ProcessLink adds is
        // not escaped. The field is cleared only after the request is sent.
        UIInput input = m_pobjChatInput.gameObject.GetComponentInChildren<UIInput>();
        if (String.IsNullOrEmpty(input.text))
        {
            return;
        }
        string str = LanguageSystem.Instance.Sensitive.Filter(input.text, true);
        str = str.Replace("<", "&lt;");
        str = str.Replace(">", "&gt;");
        str = ChatUI.ProcessLink(str);
        RealtimeBattleMessageParser.RequestChat(str);
        input.text = string.Empty;
    }

    private void ShowAutoFightLockTip()
    {
        // This tip is opened through the lock that ProcessButtons sets on the Auto button while
        // stage "2" has no star.
        GameClient.Instance.PopGeneralMessageBox("ui_battle_lockFunctionTip", new string[] { "1-2" }, null);
    }

    private void ShowSkipLockTip()
    {
        // This tip is opened through the lock that ProcessButtons sets on the Skip button while
        // stage "5" has no star.
        GameClient.Instance.PopGeneralMessageBox("ui_battle_lockFunctionTip", new string[] { "1-5" }, null);
    }
}
