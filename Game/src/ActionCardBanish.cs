/*
 * Sends a banished card back to Instock through its owner's MoveCard, and finishes when the move
 * completes, or at once if the UUID is unknown.
 */
using UnityEngine;
using System;

public class ActionCardBanish : BattleAction
{
	public ActionCardBanish() : base()
	{
	}
	protected override void Work()
	{
		FighterBase.Card card = this.FindCard(this.UUID);
		if (card == null)
		{
			UnityEngine.Debug.LogErrorFormat("Unexist card:{0} wanna be banished form battle era.", new object[]
			{
				this.UUID
			});
			this.m_n32FinishCount = 1;
			this.OnFinish();
		}
		else
		{
			this.m_n32FinishCount = 1;
			card.Owner.MoveCard(card, FighterBase.Card.Status.Instock, true, new Action(OnFinish));
		}
	}
}
