/*
 * Plays a battle record one action at a time: a JSON array of rounds, each with Round, isAttack
 * and an Opps array of actions. Play starts playback, or appends rounds when a record is already
 * playing. PlayNext advances the indices and asks battleGround to switch rounds, then PreparePlay
 * builds a BattleAction from the action's Opp and PlayAction runs it. The action must call
 * OnActionFinish to continue the chain. Init must run before Play so battleGround is set.
 */
using UnityEngine;
using System;
using LitJson;

public class BattleRecordPlayer : MonoBehaviour 
{
  public StringIDLabel labSpeedUp;
  protected JsonData jsonRounds;
  protected int CurrentRound;
  protected int CurrentAction;
  protected bool m_bPaused;

  protected BattleAction Action;

  public enum Speed {
    X1 = 1,
    X2 = 2,
    X4 = 4
  }

  protected Speed m_eCurrSpeed = Speed.X1;

  /// <summary>
  /// Valid only while jsonRounds is set and CurrentRound is in range.
  /// </summary>
  protected JsonData jsonActions {
    get {
      return jsonRounds[CurrentRound]["Opps"];
    }
  }

  public bool Finished {
    get; protected set;
  }

  public bool IsPaused {
    get {
      return m_bPaused;
    }
  }

  public int currRound {
    get; set;
  }

  public bool IsAttackerRound {
    get; set;
  }

  public BattleGroundBase battleGround {
    get; protected set;
  }

  public static Speed speedRecord = Speed.X1;

  public Speed PlaySpeed {
    get {     
      return m_eCurrSpeed;
    }

    // Time.timeScale becomes the multiplier (X4 gives 4), which speeds up all scaled time in the
    // game, not just this player.
    set {
      m_eCurrSpeed = value;
      Time.timeScale = (int)m_eCurrSpeed;
      if( labSpeedUp)
      {
        labSpeedUp.gameObject.SetActive( value != Speed.X1);
        labSpeedUp.Format( ((int)m_eCurrSpeed).ToString());
      }

      var g = battleGround as BattleGround;
      if (g != null) {
        g.setSpeedIcon(m_eCurrSpeed);
      }
    }
  }

  public void Init()
  {
    battleGround = this.GetComponent<BattleGroundBase>();
  }

  /// <summary>
  /// `this == null` catches a destroyed Unity object. While a record is playing, elements of an
  /// array are appended to it and a non-array is ignored, without restarting. A null or non-array
  /// first record finishes at once.
  /// </summary>
  public void Play(JsonData record)
  {
    if ( (this == null) || battleGround.IsClosing)
      return;

    if ( jsonRounds != null) {
      if( record == null || !record.IsArray)
      {
        return;
      }
      for ( int i = 0; i < record.Count; i++ ) {
        jsonRounds.Add( record[i]);
      }
      return;
    }

    jsonRounds = record;

    if ( jsonRounds == null || !jsonRounds.IsArray) {
      OnFinish();
      return;
    }

    CurrentRound = 0;
    CurrentAction = 0;
    Action = null;

    Finished = false;

    PlayNext();
  }

  public void Stop()
  {
    Finished = true;
  }

  public void Pause()
  {
    if ( !battleGround.CanPause)
      return;

    m_bPaused = true;
  }

  public void Resume()
  {
    m_bPaused = false;
  }


  private void PlayNext() 
  {
    if ( this == null)
      return;

    // A null Action marks the first step. If the first round has no actions, playback finishes
    // here. Round 1 goes through SwitchNewRound before preparing its action.
    if(Action == null) {
      if( CurrentRound >= jsonRounds.Count || jsonActions == null || CurrentAction >= jsonActions.Count) {
        OnFinish();
        return;
      }

      currRound = int.Parse(jsonRounds[CurrentRound]["Round"].ToString());
      // isAttack may arrive as a boolean; otherwise the value is compared with 1.
      if( jsonRounds[CurrentRound]["isAttack"].IsBoolean)
        IsAttackerRound = (bool)jsonRounds[CurrentRound]["isAttack"];
      else
        IsAttackerRound = jsonRounds[CurrentRound]["isAttack"].Equals(1);

      if (currRound == 1) {
        battleGround.SwitchNewRound(true, PreparePlay);
      } else {
        PreparePlay();
      }

    }
    else {
      // An empty round is skipped on the next tick: Action is still set, so the next PlayNext
      // moves CurrentAction from 0 to 1, which is past the empty list, and advances the round
      // again.
      CurrentAction ++;
      if( jsonActions == null || CurrentAction >= jsonActions.Count) {
        CurrentRound ++;
        if(CurrentRound >= jsonRounds.Count) {
          OnFinish();
          return;
        }
        CurrentAction = 0;
        if ((jsonActions == null || jsonActions.Count == 0)) {
          GameClient.Instance.NextTick(PlayNext);
          return;
        }

        currRound = int.Parse(jsonRounds[CurrentRound]["Round"].ToString());
        if( jsonRounds[CurrentRound]["isAttack"].IsBoolean)
          IsAttackerRound = (bool)(jsonRounds[CurrentRound]["isAttack"]);
        else
          IsAttackerRound = jsonRounds[CurrentRound]["isAttack"].Equals(1);

        battleGround.SwitchNewRound(CurrentRound == 0, PreparePlay);
      }
      else {
        GameClient.Instance.NextTick(PreparePlay);
      }
    }
  }

  private void PreparePlay() 
  {
    // GenActionType maps the Opp string to a BattleAction subtype. An attack whose UUID starts
    // with "atk_" also raises a guide event.
    Action = Activator.CreateInstance(BattleAction.GenActionType(jsonActions[CurrentAction]["Opp"].ToString())) as BattleAction;
    Action.Init(jsonActions[CurrentAction], this);
    if( Action.OP == BattleAction.OpCode.Op_Attack && Action.UUID.StartsWith("atk_"))
    {
      Singleton<GuideSystem>.Instance.OnEvent( GuideEvent.AttackerCardPrepareFight, battleGround.Wrapper);
    }

	 PlayAction();
  }

  private void PlayAction()
  {
    // After Stop, state is cleared and the chain ends without calling OnFinish, so battleGround is
    // not notified from here.
    if ( Finished) {
      jsonRounds = null;
      Finished = true;
      Action = null;
      return;
    }

    // While paused, the same check is retried after a 0.1 delay until Resume clears the flag.
    if ( m_bPaused) {
      GameClient.Instance.NextTick( PlayAction, 0.1f);
      return;
    }

    Action.Play();
  }

  /// <summary>
  /// Each action calls this when done, and the next step runs a tick later rather than inside the
  /// action's own call.
  /// </summary>
  public void OnActionFinish()
  {
    if( Action.OP == BattleAction.OpCode.Op_CardWaiting && IsAttackerRound)
      Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.AttackerCardEnterWait, battleGround.Wrapper);
    GameClient.Instance.NextTick(PlayNext);
  }

  /// <summary>
  /// Clears the simulated battle card and tells battleGround on the next tick that playback ended.
  /// </summary>
  private void OnFinish() {
    jsonRounds = null;
    Finished = true;
    Action = null;

    battleGround.Myself.ClearSimulateBattleCard();
    GameClient.Instance.NextTick(battleGround.OnPlayerFinish);
  }
}
