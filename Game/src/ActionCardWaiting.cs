/*
 * Moves a card to its fighter's Waiting zone without focusing the battle area. The step finishes
 * in the move callback, or at once if the card is unknown.
 */
using UnityEngine;
using System;

public class ActionCardWaiting : BattleAction
{
	public ActionCardWaiting() : base()
	{
	}
	protected override void Work()
	{
		FighterBase.Card card = this.FindCard(UUID);
		if (card == null)
		{
			UnityEngine.Debug.LogErrorFormat("Unexist card:{0} wanna enter waiting era.", new object[]{this.UUID});
			this.m_n32FinishCount = 1;
			this.OnFinish();
		}
		else
		{
			this.m_n32FinishCount = 1;
			card.currFighter.MoveCard(card, FighterBase.Card.Status.Waiting, false, new Action(OnFinish));
		}
	}
}
