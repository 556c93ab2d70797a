/*
 * Adds or removes the buff named by OPID on fighting target cards, where Value 1 means add and any
 * other value means remove. Each valid target adds one to m_n32FinishCount. It reports back
 * through OnFinish after the buff effect ends, or after a short NextTick delay on removal.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ActionCardGainBuff : BattleAction
{
	public ActionCardGainBuff() : base()
	{
	}
	protected override void Work()
	{
		// With no target list, the acting card itself becomes the single target.
		if (this.Target == null || this.Target.Count == 0)
		{
			this.Target = new List<string>();
			this.Target.Add( this.UUID );
		}

		this.m_n32FinishCount = 0;
		foreach (string targetUUID in Target) {
			FighterBase.Card targetCard = this.FindCard(targetUUID);
			// Cards outside Fighting are logged and skipped, so they add nothing to the count.
			if (targetCard == null || targetCard.m_eStatus != FighterBase.Card.Status.Fighting) {
				if (targetCard == null)
					DebugLog.LogError("Error: Add debuff to card not found");
				else
					DebugLog.LogWarning("Error: Add debuff to card not in fighting but in" + targetCard.m_eStatus);
				continue;
			}
			int focus = targetCard.currFighter.GetBattleCardIndex(targetCard);
			this.m_n32FinishCount++;
			this.battleGround.BattleAreaFocusOn(focus, delegate() {
				if (this.Value == 1) {
					targetCard.FightCard.CreateBuff(this.OPID, delegate(Effect effect){
						effect.SetCallback( new Action(OnFinish) );
					});
				} else {
					targetCard.FightCard.RemoveBuff( this.OPID );
					// Removal has no effect to wait for, so completion is scheduled through
					// NextTick with 0.05f.
					GameClient.Instance.NextTick(new Action( OnFinish ), 0.05f);
				}
			});
		}
		if (this.m_n32FinishCount == 0) {
			this.m_n32FinishCount = 1;
			OnFinish();
		}
	}
}
