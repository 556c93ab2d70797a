/*
 * Plays one attack or skill step from a card or a rune. Work finds the source by UUID and focuses
 * the battle area on the attacker if it is fighting. AttackOnTargets then starts one effect per
 * target. Each started effect adds to m_n32FinishCount and calls OnAttackFinish when it ends, so
 * the step closes only after the last effect returns. A rune source skips the focus and the attack
 * pose.
 */
using UnityEngine;
using System;

public class ActionCardAttack : BattleAction
{
	/// <summary>
	/// Set only when the attacking card is on the field; OnAttackFinish uses it to end the attack
	/// pose.
	/// </summary>
	protected FightCard m_pobjAttackCard;
	public ActionCardAttack() : base()
	{
	}
	protected override void Work()
	{
		// A UUID containing "rune" is looked up as a rune, and the rune's activation runs before
		// the targets are hit.
		if (UUID.Contains("rune"))
		{
			FighterBase.Rune rune = this.FindRune(this.UUID);
			if (rune == null)
			{
				DebugLog.LogError("Error: Rune " + this.UUID + " not found");
				// With the count at 1, the single OnAttackFinish call drops it to zero and ends
				// the step.
				this.m_n32FinishCount = 1;
				this.OnAttackFinish();
			}
			else
			{
				rune.FightRune.Active( new Action(AttackOnTargets));
			}
			return;
		}
	
		FighterBase.Card card = this.FindCard(this.UUID);
		if (card != null)
		{
			// A card that is not in Fighting keeps the current focus index and sets no attack
			// card.
			int focus = this.battleGround.BattleAreaFocusIndex;
			if (card.m_eStatus == FighterBase.Card.Status.Fighting)
			{
				focus = card.currFighter.GetBattleCardIndex(card);
				this.m_pobjAttackCard = card.FightCard;
			}
			battleGround.BattleAreaFocusOn(focus, delegate() {
				if (m_pobjAttackCard != null)
					this.m_pobjAttackCard.BeginAttack();
				AttackOnTargets();
			});
		}
		else
		{
			DebugLog.LogError("Error: Card " + UUID + " not found");
			OnAttackFinish();
		}
		return;
	}
	private void AttackOnTargets()
	{
		if (Target == null || Target.Count == 0) {
			this.m_n32FinishCount = 1;
			this.OnAttackFinish();
			return;
		}
		// Plain attacks use the weapon effect, or the claw effect for race "3" or "4"; any other
		// op uses a skill effect named from OPID.
		string fxName = "fx_attack_weapon";
		FighterBase.Card atker = FindCard(UUID);
		if (OP == BattleAction.OpCode.Op_Attack) {
			fxName = "fx_attack_weapon";
			if (atker.Race == "3" || atker.Race == "4") {
				fxName = "fx_attack_claw";
			}
		}
		else{
			fxName = "fx_skill_"+OPID;
		}
			
		// Counts the effects still running. For example, targets "atk", a fighting card and a
		// missing card give 2, and the step ends after both callbacks fire.
		this.m_n32FinishCount = 0;
		foreach (string targetUUID in Target) {
			// "atk" and "def" address the heroes rather than cards.
			if (targetUUID == "atk" || targetUUID == "def") {
				FighterBase fighter = targetUUID == "atk" ? this.battleGround.Attacker : this.battleGround.Defender;
				this.m_n32FinishCount++;
				fighter.CreateHeroEffect(fxName, delegate(Effect effect) {
					effect.SetCallback( new Action(OnAttackFinish) );
				});
				continue;
			}
			FighterBase.Card targetCard = this.FindCard(targetUUID);
			// A missing target is logged and skipped without adding to the count.
			if (targetCard == null) {
				DebugLog.LogError("Error: Card " + targetUUID + " be attacked not found");
				continue;
			}
			if (targetCard.m_eStatus == FighterBase.Card.Status.Fighting) {
				int index = targetCard.currFighter.GetBattleCardIndex(targetCard);
				this.m_n32FinishCount++;
				this.battleGround.BattleAreaFocusOn(index, delegate() {
					targetCard.FightCard.CreateEffect(fxName, delegate(Effect effect) {
						if (effect == null)
							OnAttackFinish();
						else{	
							effect.SetCallback( new Action(OnAttackFinish) );
							// The trigger plays the card's hit reaction at the effect's trigger
							// point.
							effect.SetTrigger( delegate(){targetCard.FightCard.UnderAttack();});
						}
					});
				});
				continue;
			}
			if (targetCard.m_eStatus == FighterBase.Card.Status.Cemetery) {
				this.m_n32FinishCount++;
				targetCard.currFighter.CreateTombEffect(fxName, delegate(Effect effect) {
					if (effect == null)
						OnAttackFinish();
					else
						effect.SetCallback( new Action(OnAttackFinish) );
				});
				continue;
			}
			if (targetCard.m_eStatus == FighterBase.Card.Status.Waiting) {
				this.m_n32FinishCount++;
				targetCard.FightCard.CreateEffect(fxName, delegate(Effect effect) {
					if (effect == null)
						OnAttackFinish();
					else
						effect.SetCallback( new Action(OnAttackFinish) );
				});
				continue;
			}
		}
		// No target matched a handled status, so the step finishes at once.
		if (this.m_n32FinishCount == 0) {
			this.m_n32FinishCount = 1;
			OnAttackFinish();
		}
	}
	/// <summary>
	/// Called once per finished effect; only the call that brings the count to zero ends the attack
	/// pose and reports the step done.
	/// </summary>
	private void OnAttackFinish()
	{
		this.m_n32FinishCount--;
		if (this.m_n32FinishCount > 0)
			return;
		if (this.m_pobjAttackCard != null)
			this.m_pobjAttackCard.EndAttack();
		// Reset to 1 before OnFinish, the same count the single-shot actions set before their one
		// OnFinish call.
		this.m_n32FinishCount = 1;
		OnFinish();
	}
}
