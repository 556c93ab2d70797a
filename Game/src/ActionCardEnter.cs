/*
 * Brings a card into its fighter's battle area. Focus goes first to NextBattleCardIndex, the slot
 * the card will take, and then MoveCard to Fighting calls OnFinish when done.
 */
using UnityEngine;
using System;

public class ActionCardEnter : BattleAction
{
	public ActionCardEnter() : base()
	{
	}
	protected override void Work()
	{
		FighterBase.Card card = this.FindCard(UUID);
		if (card == null)
		{
			UnityEngine.Debug.LogErrorFormat("Unexist card:{0} wanna enter battle era.", new object[]{this.UUID});
			m_n32FinishCount = 1;
			OnFinish();
		}
		else
		{
			m_n32FinishCount = 1;
			battleGround.BattleAreaFocusOn(card.currFighter.NextBattleCardIndex, delegate() {
				card.currFighter.MoveCard(card, FighterBase.Card.Status.Fighting, false, new Action(OnFinish));
			});
		}
	}
}
