/*
 * Drives the battle screen's controls for both replayed (PVE) and realtime (PVP) battles.
 * InitUIObjects picks the panel from IsRealtimeBattle, and ProcessButtons then re-syncs button
 * states every frame from the base class's battle state. Button handlers either forward to base
 * methods (AutoBattle, ManualBattle, Skip) or send control requests through
 * RealtimeBattleMessageParser. The battle result response fills the mishu panel, and ShowResult
 * builds the result box from the Result data. Playback speed lives on RecordPlayer and is mirrored
 * into the speed icon and the static BattleRecordPlayer.speedRecord.
 */
using System;
using UnityEngine;
using System.Linq;
using LitJson;

/// <summary>
/// 星盟战场
/// </summary>
public class BattleGround_Star : BattleGroundBase 
{
  #region 按钮定义
  // PVE按钮
  public GameObject PVEControlPanel;
  public UIButton m_pobjManualButton;                                  ///< 手动战斗
  public UIButton m_pobjAutoButton;                                   ///< 自动战斗
  public UIButton m_pobjSkipButton;                                    ///< 跳过战斗
  public UIButton m_pobjSpeedButton;                                   ///< 加速

  // PVP按钮
  public GameObject PVPControlPanel; 
  public UIButton m_pobjManagedButton;                                 ///< 选择手动托管
  public UIButton m_pobjUnManagedButton;                               ///< 设置自动作战
  public UIButton m_pobjFinishButton;                                  ///< 完成操作--可以是手牌操作也可以是--攻击
  public UIButton m_pobjSurrenderButton;                               ///< 投降

  public Effect m_pobjManualHint;
  #endregion

  #region 秘术解说
  public GameObject mishu;
  public GameObject mishu_btn;
  private bool showmishuintro = false;
  #endregion

  #region 聊天模块
  public UIButton m_pobjButtonChat;
  public TweenPosition m_pobjChatInput;
  Vector3 ChatHide;
  Vector3 ChatShow;
  #endregion 聊天模块

  #region 通用方法
  /// <summary>
  /// Set in OnLoad, so BattleAreaFocusOn relies on OnLoad having run first; this spring moves the
  /// cards panel sideways.
  /// </summary>
  public SpringPosition cardsSpring
  {
    get; protected set;
  }

  protected override void OnLoad( UISystem.Navigation op)
  {
    base.OnLoad(op);
    cardsSpring = this.transform.Find("BattleRegion/BattleArea/CardsPanel").GetComponent<SpringPosition>();
  }

  /// <summary>
  /// Calls ProcessButtons after the base per-frame work, so button visibility and enabled states
  /// follow the battle state every frame instead of only on events.
  /// </summary>
  protected void Update( ) 
  {
    base.Update();
    ProcessButtons();
  }

  /// <summary>
  /// The speed icon is refreshed first, so it matches a speed that is already set on RecordPlayer
  /// before any button is pressed.
  /// </summary>
  protected override void InitUIObjects( )
  {
    //刷新speedicon
    setSpeedIcon(RecordPlayer.PlaySpeed);

    if (IsRealtimeBattle) {
      Opponent.DeckVisible = false;
    }
    // The tween's configured endpoints are captured once as the hidden and shown positions.
    // OnClickChat compares the current `to` against ChatHide to decide its direction, so this
    // capture must happen before any chat toggle rewrites `to`.
    ChatHide = m_pobjChatInput.to;
    ChatShow = m_pobjChatInput.from;
    // PVE shows auto and manual but starts with skip hidden and chat disabled. PVP shows managed,
    // finish and chat, with the unmanaged button hidden until Managed flips.
    if (!IsRealtimeBattle) {
      PVEControlPanel.SetActive(true);
      PVPControlPanel.SetActive(false);
      m_pobjAutoButton.gameObject.SetActive(true);
      m_pobjManualButton.gameObject.SetActive(true);
      m_pobjSkipButton.gameObject.SetActive(false);
      m_pobjChatInput.gameObject.SetActive(false);
      m_pobjButtonChat.gameObject.SetActive(false);
    }
    else {
      PVEControlPanel.SetActive(false);
      PVPControlPanel.SetActive(true);
      m_pobjManagedButton.gameObject.SetActive(true);
      m_pobjUnManagedButton.gameObject.SetActive(false);
      m_pobjFinishButton.gameObject.SetActive(true);
      m_pobjButtonChat.gameObject.SetActive(true);
    }
    ProcessButtons();
  }

  protected void ProcessButtons() 
  {
    if (!IsRealtimeBattle)
    {
      GameObject functionOwnerGO = null;
      string functionName = null;
      // Skip stays locked, routed to ShowSkipLockTip, until stage "5" has at least one star. Auto
      // is checked only inside that branch, so a star on stage "5" leaves auto unlocked whatever
      // stage "2" holds. For example, stage "5" at 0 stars and stage "2" at 1 star locks skip
      // only.
      var stage = UserData.Instance.Stages == null ? null : UserData.Instance.Stages.GetStage("5");
      if( stage == null || stage.Star < 1)
      {
        Common.disabledBtn( m_pobjSkipButton.gameObject);
        Common.setLevelfunctionName( m_pobjSkipButton.gameObject, "ShowSkipLockTip", gameObject, ref functionOwnerGO, ref functionName);
        stage = UserData.Instance.Stages == null ? null : UserData.Instance.Stages.GetStage("2");
        if( stage == null || stage.Star < 1)
        {
          Common.disabledBtn( m_pobjAutoButton.gameObject);
          Common.setLevelfunctionName( m_pobjAutoButton.gameObject, "ShowAutoFightLockTip", gameObject, ref functionOwnerGO, ref functionName);
        }
      }

      // The lock checks above run even before the battle starts, but nothing below them does.
      if ( !IsBattleStart )
        return;

      if ( InManualControlling ) 
      {
        m_pobjManualButton.isEnabled = true;
      } 
      else 
      {
        m_pobjManualButton.isEnabled = false;
      }

      // Exactly one of the two graphics shows, chosen by whether the player still holds a manual
      // battle card.
      m_pobjManualButton.transform.Find( "bg_kaishigongji").gameObject.SetActive( Myself.hasManualBattleCard);
      m_pobjManualButton.transform.Find( "bg_huihejieshu").gameObject.SetActive( !Myself.hasManualBattleCard);

      // Once the battle is finished, auto is replaced by skip, and CanSkip decides whether skip
      // can be clicked.
      if ( IsBattleFinished ) 
      {
        m_pobjAutoButton.gameObject.SetActive(false);
        m_pobjSkipButton.gameObject.SetActive(true);
        m_pobjSkipButton.isEnabled = CanSkip;
      }
    }
    else
    {
      if( !IsBattleStart)
      {
        return;
      }
      // Managed selects which of the two toggle buttons is visible, so only one is ever shown.
      m_pobjManagedButton.gameObject.SetActive( !Managed);
      m_pobjUnManagedButton.gameObject.SetActive( Managed);

      // FinishButton
      m_pobjFinishButton.transform.Find( "bg_kaishigongji").gameObject.SetActive( Myself.hasManualBattleCard && IsMyRound);
      m_pobjFinishButton.transform.Find( "bg_huihejieshu").gameObject.SetActive( !Myself.hasManualBattleCard && IsMyRound);
      m_pobjFinishButton.transform.Find( "bg_duishouhuihe").gameObject.SetActive( !IsMyRound);
      m_pobjFinishButton.isEnabled = IsMyRound;

      // The manual hint appears only while manual control is active and no card is actively
      // waiting.
      m_pobjManualHint.gameObject.SetActive( InManualControlling && ! Myself.hasActiveWaitingCard);
    }
  }

  /// <summary>
  /// The base handler always runs first, and a failed response stops here. A BuffSkill entry with
  /// no members hides the mishu button. Otherwise the button is shown, its icon is loaded
  /// asynchronously by the entry's type and assigned in the load callback, and the title and info
  /// fill the intro panel right away.
  /// </summary>
  protected override void OnBattleResult( GameServer.Response ret)
  {
    base.OnBattleResult( ret);

    if ( !ret.Success)
      return;

    if ( ret.Data.Contains("BuffSkill")) 
    {
      JsonData json = ret.Data["BuffSkill"];

      if ( json.Count == 0)
      {
        mishu_btn.SetActive( false);
      }
      else
      {
        mishu_btn.SetActive( true);
        ResourceSystem.LoadAsync( "UIAtlas/StarExpedition/shopIcon/icon_"+json["type"].ToString(), (UnityEngine.Object a)=>{
          mishu_btn.transform.Find("icon").GetComponent<UITexture>().mainTexture = a as Texture;  
        });
        mishu.transform.Find("title").GetComponent<UILabel>().text = json["title"].ToString();
        mishu.transform.Find("introduce").GetComponent<UILabel>().text = json["info"].ToString();
      }
    }
  }
  #endregion 通用方法

  #region 按钮事件
  /// <summary>
  /// Flips a flag that starts false, so the first click shows the intro panel and the next hides
  /// it.
  /// </summary>
  private void OnClickMishu()
  {
    showmishuintro = !showmishuintro;
    mishu.SetActive(showmishuintro);

  }
  private void OnClickAutoBattle()
  {
    AutoBattle();
  }
  private void OnClickManualBattle()
  {
    ManualBattle();
  }
  private void OnClickSkip()
  {
    Skip();
  }
  /// <summary>
  /// Cycles X1 → X2 → X4 → X1 for card users, and X1 → X2 → X1 for everyone else. The chosen speed
  /// is stored in the static speedRecord, so it is remembered beyond this screen.
  /// </summary>
  private void OnClickSpeed() 
  {
    switch (RecordPlayer.PlaySpeed)
    {
      case BattleRecordPlayer.Speed.X1:
        RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X2;
        break;
      case BattleRecordPlayer.Speed.X2:
        if ( UserData.Instance.Info.isCardUser){
        RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X4;
        }else{
          RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X1;}
        break;
      case BattleRecordPlayer.Speed.X4:
        RecordPlayer.PlaySpeed = BattleRecordPlayer.Speed.X1;
        break;
    }
    setSpeedIcon(RecordPlayer.PlaySpeed);
    BattleRecordPlayer.speedRecord = RecordPlayer.PlaySpeed;
  }
  /// <summary>
  /// Activates exactly one of the three child icons for each of the three defined speeds.
  /// </summary>
  public void setSpeedIcon(BattleRecordPlayer.Speed speed)
  {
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
  /// <summary>
  /// `left` is the last cell index that fits in the screen width minus 340 before scrolling is
  /// needed. Example: Width 1280 and cell width 100 give (940/100) = 9, minus 1 = 8. Target 10 then
  /// shifts the panel to x = -(10-8)*100 = -200, while any target up to 8 returns it to x = 0.
  /// </summary>
  public override void BattleAreaFocusOn(int target, System.Action onFinish)
  {
    int left = (int)(( UISystem.Instance.Width - 340f)/ ((this.Myself as Fighter).BattleCellWidth)) - 1;
    BattleAreaFocusIndex = target;
    Vector3 to = Vector3.zero;
    if (target > left)
    {
      to.x = -(target-left)*(this.Myself as Fighter).BattleCellWidth;
    }

    // A callback still pending from an earlier focus is fired and cleared before the new spring
    // starts, so the earlier caller is not left waiting.
    if ( cardsSpring.onFinished != null)
    {
      cardsSpring.onFinished( cardsSpring);
      cardsSpring.onFinished = null;
    }
    SpringPosition.Begin( cardsSpring.gameObject, to, cardsSpring.strength);
    if ( onFinish != null)
    {
      // The new callback clears itself before scheduling onFinish on the next tick, so it runs
      // once per focus.
      cardsSpring.onFinished = delegate(SpringPosition spring) {
        cardsSpring.onFinished = null;
        GameClient.Instance.NextTick( onFinish);
      };
    }
  }

  /// <summary>
  /// For PVE and StageRecord with StarUp "0": a win shows the condition through SetHintPve, with
  /// perfect pass allowed only in PVE, and a loss shows the condition through SetHint. A non-"0"
  /// StarUp shows the bonus point instead. Every other battle type gets hint "0". A callback result
  /// of 0 or 1 closes the screen.
  /// </summary>
  protected override void ShowResult()
  {
    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Battle_Result_MsgBox", delegate(UIMessageBox layer) {
      var msgBoxScript = layer.GetComponent<Battle_Result_MsgBox>();
      msgBoxScript.Init5( this.IsMeWinner);
      if( this.battleType == BattleType.PVE || this.battleType == BattleType.StageRecord)
      {
        if( Result["StarUp"].ToString() == "0")
        {
          if( IsMeWinner)
          {
            bool PerfectPassable = false;
            if( battleType == BattleType.PVE)
            {
              PerfectPassable = true;
            }
            msgBoxScript.SetHintPve( Result["Condition"].ToString(), PerfectPassable);
          }
          else
          {
            msgBoxScript.SetHint( Result["Condition"].ToString());
          }
        }
        else
        {
          msgBoxScript.SetPveBP( Result["Bonus"]["point"].ToString());
          msgBoxScript.SetHint( "0");
        }

      }
      else
      {
        msgBoxScript.SetHint( "0");
      }
      msgBoxScript.SetCallback((int ret) => {
        if(ret == 0 || ret == 1)
        {
          OnClose();
        }
      });
    });
  }

  /// <summary>
  /// A Normal status sends request 3, a Managed status sends 4, and any other status sends nothing.
  /// </summary>
  private void OnClickManaged()
  {
    if (Myself.status == FighterBase.Status.Normal)
    {
      RealtimeBattleMessageParser.RequestUserControl(3);
    }
    else if (Myself.status == FighterBase.Status.Managed)
    {
      RealtimeBattleMessageParser.RequestUserControl(4);
    }
  }

  private void OnClickSurrender() {
    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (UIMessageBox layer) => {
      Agree_Cancel_MsgBox msgbox = layer.GetComponent<Agree_Cancel_MsgBox>();
      msgbox.Init( "realtimebattle_confirm_surrender");
      msgbox.SetCallback( (int result) => {
        if ( result == 1) {
          RealtimeBattleMessageParser.RequestUserControl(5);
          Myself.status = FighterBase.Status.Surrender;
          m_n32BattleStatus = IsMeAttacker ? 2 : 1;
          RecordPlayer.Stop();
          ShowResult();
        }
      });
    });
  }
  /// <summary>
  /// Opening clears any pending hide callback, so a close still in flight cannot deactivate the
  /// input after it reopens. Closing deactivates the input once the tween ends.
  /// </summary>
  private void OnClickChat() 
  {
    if (m_pobjChatInput.to == ChatHide) {
      m_pobjChatInput.gameObject.SetActive(true);
      m_pobjChatInput.onFinished = null;
      m_pobjChatInput.to = ChatShow;
    } else {
      m_pobjChatInput.to = ChatHide;
      m_pobjChatInput.onFinished = (_) => {
        m_pobjChatInput.onFinished = null;
        m_pobjChatInput.gameObject.SetActive(false);
      };
    }
    // Starting from the current position lets a toggle reverse smoothly mid-tween instead of
    // jumping to an endpoint.
    m_pobjChatInput.from = m_pobjChatInput.transform.localPosition;
    m_pobjChatInput.Reset();
    m_pobjChatInput.Play(true);
  }
  /// <summary>
  /// Empty input sends nothing.
  /// </summary>
  private void OnChatSubmit() {
    var input = m_pobjChatInput.gameObject.GetComponentInChildren<UIInput>();
    if (string.IsNullOrEmpty(input.text)) return;

    // The text is filtered first, then angle brackets are escaped, then links are processed. Any
    // markup ChatUI.ProcessLink adds therefore survives, while brackets typed by the user do not.
    var sensitive = LanguageSystem.Instance.Sensitive.Filter(input.text, true);
    var content = sensitive.Replace("<", "&lt;");
    content = content.Replace(">", "&gt;");
    content = ChatUI.ProcessLink(content);

    RealtimeBattleMessageParser.RequestChat(content);

    input.text = string.Empty;
  }
  /// <summary>
  /// Wired as the auto button's locked action through setLevelfunctionName in ProcessButtons.
  /// </summary>
  private void ShowAutoFightLockTip()
  {
    GameClient.Instance.PopGeneralMessageBox( "ui_battle_lockFunctionTip", new string[]{"1-2"});
  }
  /// <summary>
  /// Wired as the skip button's locked action through setLevelfunctionName in ProcessButtons.
  /// </summary>
  private void ShowSkipLockTip()
  {
    GameClient.Instance.PopGeneralMessageBox( "ui_battle_lockFunctionTip", new string[]{"1-5"});
  }
  #endregion 按钮事件
}
