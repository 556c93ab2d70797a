using UnityEngine;
using System;

public class ActionCardRemoveOut : BattleAction
{
	public ActionCardRemoveOut() : base()
	{
	}
	protected override void Work()
	{
		// No null check here: a missing card would fail on Owner.
		FighterBase.Card card = this.FindCard(UUID);
		m_n32FinishCount = 1;
		card.Owner.MoveCard(card, FighterBase.Card.Status.Instock, true, new Action(OnFinish));
	}
}
