/*
 * Applies Value as an HP change to each target card in Fighting or Waiting, tweens its HP display,
 * and floats a heal or damage number. Each counted target calls OnFinish when its tween ends.
 */
using UnityEngine;
using System;

public class ActionCardHPVary : BattleAction
{
	public ActionCardHPVary() : base()
	{
	}
	protected override void Work()
	{
		if (this.Target == null || this.Target.Count == 0) {
			this.m_n32FinishCount = 1;
			OnFinish();
			return;
		}
		this.m_n32FinishCount = 0;
		foreach (string targetUUID in Target) {
			FighterBase.Card card = this.FindCard(targetUUID);
			if (card == null) {
				if (card == null)
					DebugLog.LogError("Error: Card HP vary not found");
				continue;
			}
			if (card.m_eStatus != FighterBase.Card.Status.Fighting && card.m_eStatus != FighterBase.Card.Status.Waiting) {
				continue;
			}
			// A zero change shows nothing and is not counted; if every target is skipped, the
			// check below finishes the step.
			if (Value == 0) {
				continue;
			}
			int focus = card.currFighter.GetBattleCardIndex(card);
			this.m_n32FinishCount++;
			battleGround.BattleAreaFocusOn(focus, delegate() {
				// HP changes only once the focus completes. For example, currHP 10 with Value -3
				// tweens to 7 and shows a damage number.
				card.currHP += Value;
				FightCard fightCard = card.FightCard;
				if (card.m_eStatus == FighterBase.Card.Status.Waiting) {
					fightCard = card.FightCard;
				}
				fightCard.TweenHP( card.currHP, 0.05f, new Action(this.OnFinish) );
				// Positive values use the heal number effect; negative values use the damage
				// number effect.
				if (Value > 0) {
					fightCard.CreateEffect("fx_floatnumber_heal", delegate(Effect effect) {
						effect.SendMessage("SetNumber", Value);
					});
				}
				else {
					fightCard.CreateEffect("fx_floatnumber_damage", delegate(Effect effect) {
						effect.SendMessage("SetNumber", Value);
					});
				}
			});
		}
		// No target qualified, so the step finishes at once with a count of 1.
		if (this.m_n32FinishCount == 0) {
			this.m_n32FinishCount = 1;
			OnFinish();
		}
	}
}
