/*
 * Replays one recorded battle step. GenActionType maps a JSON action record, by its "Opp" number,
 * to a BattleAction subclass. Init binds that instance to the record and player, and Play hands
 * over to the subclass's Work. Work starts its tweens or effects and raises m_n32FinishCount once
 * for each callback it waits on. Each callback calls OnFinish; the last one marks the action
 * Finished, tells the record player on the next tick and raises guide events for lost HP.
 * ActionCardATVary follows this pattern to change attack values on its target cards.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public abstract class BattleAction
{
    /// <summary>
    /// Operation numbers as they appear in an action record's "Opp" field; GenActionType decides
    /// which class handles each one.
    /// </summary>
    public enum OpCode
    {
        Op_CardWaiting = 1001,
        Op_CardEnter = 1002,
        Op_CardDie = 1003,
        Op_CardRevive = 1004,                // 复活卡牌至准备区
        Op_CardReviveToWaiting = 1005,       // 复活卡牌至准备区
        Op_CardReviveToBattle = 1006,        // 使卡牌在战斗区复活，只有Effect 上才会有这个op
        Op_CardBanish = 1007,                // 被放逐至放逐区
        Op_CardRemoveOut = 1008,             // 卡牌被移除场外的
        Op_CardDirectEnter = 1009,           // 直接将卡牌放入战斗区，只有在战斗区有空位置时才有这个op
        Op_CardBanishWaiting = 1010,
        Op_CardEscapeToWaiting = 1011,      // 异常状态的卡牌死亡消失
        Op_CardReviveOppoToBattle = 1012,   // 使卡牌在战斗区复活，只有Effect 上才会有这个op


        Op_CardATVary = 1020,
        Op_CardReduceWait = 1021,
        Op_HeroHPVary = 1022,
        Op_TargetChangeWait = 1023,
        Op_ChangeRace = 1024,

        Op_Attack = 1030,
        Op_CardHPVary = 1040,

        Op_RuneDisable = 1050,

        Op_TidyCard = 1060,

        // buff type   1100~1103预留
        Op_Trap = 1101,            // 陷阱  拥有陷阱卡牌的，攻击防守是回血
        OP_ThunderStorm = 1102,    // 降伏
        Op_FrostNova = 1103,       // 地震

        // 异常状态
        Op_Toxic = 1104,           // Poison, 中毒, 持续扣除卡牌生命
        Op_Fear = 1105,            // 恐惧， 随机攻击
        Op_Rend = 1106,            // 流血， 死亡选择
        OP_Burning = 1107,         // 灼烧，持续扣生命
        Op_Confuse = 1108,         // 混乱，随机选目标
        Op_Weaken = 1109,          // 虚弱，攻防减半
        Op_Doom = 1110,            // 毁灭倒计时
        Op_Silence = 1111,         // 沉默， 无法使用技能
        OP_Stun = 1112,            // 眩晕，
        OP_Blind = 1113,           // 致盲，无法瞄准
        OP_MagicAmp = 1114,        // 魔法增幅， 自己放的技能效果增幅   


    };

    public BattleGroundBase battleGround { get { return recordPlayer.battleGround; } }
    public BattleRecordPlayer recordPlayer { get; protected set; }
    /// <summary>
    /// Parsed from the record on every read; a missing or non-numeric "Opp" makes int.Parse throw.
    /// </summary>
    public OpCode OP { get { return (OpCode)int.Parse(m_pobjActionData["Opp"].ToString()); } }
    public int OPID { get { return int.Parse(m_pobjActionData["Opp"].ToString()); } }
    /// <summary>
    /// Gives the literal text "null" rather than a null reference when the record has no UUID, so
    /// it can be joined into strings directly.
    /// </summary>
    public string UUID { get { return (m_pobjActionData.Contains("UUID") && m_pobjActionData["UUID"] != null) ? m_pobjActionData["UUID"].ToString() : "null"; } }
    /// <summary>
    /// Accepts the value in each form JSON may hold it: absent gives 0, a double is truncated
    /// toward zero (2.9 gives 2, -2.9 gives -2), an int is used as is, and anything else is parsed
    /// from its text.
    /// </summary>
    public int Value
    {
        get
        {
            if (m_pobjActionData["Value"] == null)
                return 0;

            if (m_pobjActionData["Value"].IsDouble)
                return (int)((double)m_pobjActionData["Value"]);   // casting from double to int need an explicit conversion

            if (m_pobjActionData["Value"].IsInt)
                return (int)m_pobjActionData["Value"];

            return int.Parse(m_pobjActionData["Value"].ToString());
        }
    }
    /// <summary>
    /// Card or fighter ids flattened out of the record's Target field; stays null when the record
    /// has none.
    /// </summary>
    public List<string> Target { get; protected set; }
    /// <summary>
    /// Set once OnFinish has seen the last outstanding completion.
    /// </summary>
    public bool Finished { get; protected set; }
    /// <summary>
    /// The side acting this round, chosen by the record player's IsAttackerRound flag.
    /// </summary>
    public FighterBase caster
    {
        get
        {
            if (recordPlayer.IsAttackerRound)
                return battleGround.Attacker;
            else
                return battleGround.Defender;
        }
    }

    protected JsonData m_pobjActionData;
    /// <summary>
    /// Number of completions Work is still waiting on; OnFinish counts it down and completes the
    /// action at zero or below.
    /// </summary>
    protected int m_n32FinishCount = 0;
    protected System.Action callback;     // a std method signature: void foo(void); the system just select those no-args methods

    /// <summary>
    /// Maps the textual opcode to a handler class. Several opcodes share one class, which then
    /// tells them apart by OP, and any number not listed falls back to ActionCardAttack. A
    /// non-numeric string makes int.Parse throw.
    /// </summary>
    public static System.Type GenActionType(string opp)
    {
        switch ((BattleAction.OpCode)int.Parse(opp))
        {
            case BattleAction.OpCode.Op_CardReduceWait:
            case BattleAction.OpCode.Op_TargetChangeWait:
                return typeof(ActionCardChangeWait);

            case BattleAction.OpCode.Op_ChangeRace:
                return typeof(ActionChangeCardRace);

            case BattleAction.OpCode.Op_CardWaiting:
                return typeof(ActionCardWaiting);

            case BattleAction.OpCode.Op_CardEnter:
            case BattleAction.OpCode.Op_CardDirectEnter:
                return typeof(ActionCardEnter);

            case BattleAction.OpCode.Op_TidyCard:
                return typeof(ActionTidy);

            case BattleAction.OpCode.Op_CardDie:
                return typeof(ActionCardDie);

            case BattleAction.OpCode.Op_Attack:
                return typeof(ActionCardAttack);

            case BattleAction.OpCode.Op_RuneDisable:
                return typeof(ActionRuneDisable);

            case BattleAction.OpCode.Op_HeroHPVary:
                return typeof(ActionHeroHPVary);

            case BattleAction.OpCode.Op_CardHPVary:
                return typeof(ActionCardHPVary);

            case BattleAction.OpCode.Op_CardATVary:
                return typeof(ActionCardATVary);


            case BattleAction.OpCode.Op_CardRevive:
            case BattleAction.OpCode.Op_CardReviveToWaiting:
            case BattleAction.OpCode.Op_CardReviveToBattle:
            case BattleAction.OpCode.Op_CardReviveOppoToBattle:
                return typeof(ActionCardRevive);

            case BattleAction.OpCode.Op_CardRemoveOut:
                return typeof(ActionCardRemoveOut);

            case BattleAction.OpCode.Op_CardBanish:
            case BattleAction.OpCode.Op_CardBanishWaiting:
                return typeof(ActionCardBanish);

            case BattleAction.OpCode.Op_CardEscapeToWaiting:
                return typeof(ActionCardEscape);


            case BattleAction.OpCode.Op_Trap:
            case BattleAction.OpCode.OP_ThunderStorm:
            case BattleAction.OpCode.Op_FrostNova:
            case BattleAction.OpCode.Op_Toxic:
            case BattleAction.OpCode.Op_Fear:
            case BattleAction.OpCode.Op_Rend:
            case BattleAction.OpCode.OP_Burning:
            case BattleAction.OpCode.Op_Confuse:
            case BattleAction.OpCode.Op_Weaken:
            case BattleAction.OpCode.Op_Doom:
            case BattleAction.OpCode.Op_Silence:
            case BattleAction.OpCode.OP_Stun:
            case BattleAction.OpCode.OP_Blind:
            case BattleAction.OpCode.OP_MagicAmp:
                return typeof(ActionCardGainBuff);


            default:
                return typeof(ActionCardAttack);
        }
    }

    /// <summary>
    /// Binds the action to its record and player and resets completion state, so it must run before
    /// Play; Target is only filled when the record has a Target key.
    /// </summary>
    public void Init(JsonData actionData, BattleRecordPlayer player)
    {
        m_n32FinishCount = 0;
        m_pobjActionData = actionData;
        recordPlayer = player;
        if (m_pobjActionData.Contains("Target"))
        {
            // in some cases , actions may have no targets, i.e. attacks on defender
            ExtractTarget(m_pobjActionData["Target"]);
        }
        Finished = false;
    }

    /// <summary>
    /// Looks on the attacker's side first and only then on the defender's; returns null when
    /// neither side has the id.
    /// </summary>
    protected FighterBase.Card FindCard(string UUID)
    {
        FighterBase.Card card = battleGround.Attacker.GetCard(UUID);
        if (card == null)
            card = battleGround.Defender.GetCard(UUID);
        return card;
    }


    /// <summary>
    /// Same two-sided lookup as FindCard, for runes.
    /// </summary>
    protected FighterBase.Rune FindRune(string UUID)
    {
        FighterBase.Rune rune = battleGround.Attacker.GetRune(UUID);
        if (rune == null)
            rune = battleGround.Defender.GetRune(UUID);
        return rune;
    }

    /// <summary>
    /// Flattens a string or nested arrays of strings into Target, e.g. ["a", ["b", "c"]] adds a, b,
    /// c in that order; numbers, objects and nulls are skipped.
    /// </summary>
    private void ExtractTarget(JsonData data)
    {
        if (data == null)
            return;

        if (data.IsString)
        {
            if (Target == null)
                Target = new List<string>();

            Target.Add((string)data);
            return;
        }
        if (data.IsArray)
        {
            for (int i = 0; i < data.Count; ++i)
                ExtractTarget(data[i]);
        }

    }

    /// <summary>
    /// Builds a one-line description of round, op, source, targets and value, then runs the
    /// subclass's Work.
    /// </summary>
    public void Play()
    {
        string log = "Round " + recordPlayer.currRound + " Action " + OP.ToString() + "  from " + UUID + "  to Target: ";
        if (Target == null)
            log += "null ";
        else
        {
            foreach (var target in Target)
                log += target + ".";
        }
        log += " value = " + Value.ToString();

        Work();
    }

    /// <summary>
    /// Must end, directly or through callbacks, with as many OnFinish calls as it set
    /// m_n32FinishCount to, or the record player is never told the action is over.
    /// </summary>
    protected abstract void Work();

    protected void OnFinish()
    {
        // Calls after completion are reported and ignored, so Finished and the next-tick notice
        // happen once.
        if (Finished == true)
        {
            Debug.LogErrorFormat("Action:  OP---{0}   OnFinish more than 1 times.", OP);
            return;
        }
        // Example: with two pending tweens the count goes 2, 1, 0, and only the second call
        // completes the action.
        m_n32FinishCount--;
        if (m_n32FinishCount <= 0)
        {
            Finished = true;
            m_n32FinishCount = 0;
            GameClient.Instance.NextTick(recordPlayer.OnActionFinish);  // 这里延迟一个tick执行：是为了让Action里的effect先结束完，在触发guide效果

            // Hero HP changes on "def", and card HP changes on ids prefixed "def_" or "atk_", each
            // raise the matching guide event; only the first target is checked.
            if ((OP == OpCode.Op_HeroHPVary) && Target[0] == "def")
                Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.DenfenderHPLost, battleGround.Wrapper);

            if((OP == OpCode.Op_CardHPVary) && Target[0].StartsWith("def_"))
                Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.DenfenderHPLost, battleGround.Wrapper);

            if ((OP == OpCode.Op_CardHPVary) && Target[0].StartsWith("atk_"))
                Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.AttackerCardHPLost, battleGround.Wrapper);
        }
    }
}

/// <summary>
/// Handles Op_CardATVary by adding Value to each target card's current attack and animating the new
/// number.
/// </summary>
public class ActionCardATVary : BattleAction
{
    protected override void Work()
    {
        // With no targets there is nothing to wait for, so the count is set to 1 and a single
        // OnFinish completes the action at once.
        if (Target == null || Target.Count == 0)
        {
            m_n32FinishCount = 1;
            OnFinish();
            return;
        }
        m_n32FinishCount = 0;
        foreach (var u in Target)
        {
            // Unknown ids are logged and skipped without adding to the count.
            FighterBase.Card targetCard = FindCard(u);
            if (targetCard == null)
            {
                DebugLog.LogError("Error: Card AT vary card not found");
                continue;
            }

            // Cards outside the battle area get the new attack at once and only wait on a tween if
            // they have a FightCard view.
            if (targetCard.m_eStatus != FighterBase.Card.Status.Fighting)
            {
                // 不在战斗区 , modify the value directly
                targetCard.currATK += Value;
                if (targetCard.FightCard != null)
                {
                    ++m_n32FinishCount;
                    targetCard.FightCard.TweenATK(targetCard.currATK, 0.05f, OnFinish);
                }
                continue;
            }

            // For fighting cards the attack changes inside the focus callback, after the battle
            // area has moved to the card's slot; the count is raised first so the action cannot
            // finish while the focus is still pending.
            int index = targetCard.currFighter.GetBattleCardIndex(targetCard);
            ++m_n32FinishCount;
            battleGround.BattleAreaFocusOn(index, () =>
                {
                    targetCard.currATK += Value;
                    targetCard.FightCard.TweenATK(targetCard.currATK, 0.05f, OnFinish);
                    targetCard.FightCard.CreateEffect("fx_floatnumber_ATup",
                        (Effect effect) =>
                        {
                            // Passes the change amount to the floating number effect.
                            effect.SendMessage("SetNumber", Value);
                        });
                });

        }
        // If no tween was started, e.g. every card was missing or had no view, nothing would call
        // OnFinish, so one call is made here.
        if (m_n32FinishCount == 0)
        {
            // 所加buff或卡牌为新加入战斗区
            m_n32FinishCount = 1;
            OnFinish();
        }
    }
}
