using UnityEngine;
using System;

public class ActionCardRemoveOut : BattleAction
{
	public ActionCardRemoveOut() : base()
	{
	}
	protected override void Work()
	{
		// A missing card finishes the step at once.
		FighterBase.Card card = this.FindCard(UUID);
		m_n32FinishCount = 1;
		if (card == null)
		{
			OnFinish();
			return;
		}
		card.Owner.MoveCard(card, FighterBase.Card.Status.Instock, true, new Action(OnFinish));
	}
}
