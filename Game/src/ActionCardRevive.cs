/*
 * Moves each listed card to a zone chosen by OP. Op_CardRevive and Op_CardRemoveOut send it to
 * Instock, and Op_CardReviveToWaiting sends it to Waiting. The two battle ops send it to Fighting
 * on its own side or the opponent's side. Each found card counts one pending MoveCard callback
 * that calls OnFinish.
 */
using UnityEngine;
using System;

public class ActionCardRevive : BattleAction
{
	public ActionCardRevive() : base()
	{
	}
	protected override void Work()
	{
		this.m_n32FinishCount = 0;
		foreach (string targetUUID in Target) {
			FighterBase.Card targetCard = this.FindCard(targetUUID);
			// Unknown UUIDs are logged and skipped without being counted.
			if (targetCard == null) {
				UnityEngine.Debug.LogErrorFormat("Unexist card:{0} wanna revive.", new object[]{targetUUID});
				continue;
			}
			this.m_n32FinishCount++;
			switch (OP) {
				case BattleAction.OpCode.Op_CardRevive:
					targetCard.currFighter.MoveCard(this.FindCard(targetUUID), FighterBase.Card.Status.Instock, true, new Action(OnFinish));
					break;
				case BattleAction.OpCode.Op_CardReviveToWaiting:
					targetCard.currFighter.MoveCard(this.FindCard(targetUUID), FighterBase.Card.Status.Waiting, true, new Action(OnFinish));
					break;
				case BattleAction.OpCode.Op_CardRemoveOut:
					targetCard.currFighter.MoveCard(this.FindCard(targetUUID), FighterBase.Card.Status.Instock, true, new Action(OnFinish));
					break;
				case BattleAction.OpCode.Op_CardReviveToBattle:
					targetCard.currFighter.MoveCard(this.FindCard(targetUUID), FighterBase.Card.Status.Fighting, true, new Action(OnFinish));
					break;
				case BattleAction.OpCode.Op_CardReviveOppoToBattle:
					// Uses currOpponent, so the card enters the opposing fighter's battle area.
					targetCard.currOpponent.MoveCard(this.FindCard(targetUUID), FighterBase.Card.Status.Fighting, true, new Action(OnFinish));
					break;
				}
		}
		// No card was found, so the step finishes at once.
		if (this.m_n32FinishCount == 0) {
			OnFinish();
		}
	}
}
