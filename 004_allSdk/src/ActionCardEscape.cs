using UnityEngine;
using System;

public class ActionCardEscape : BattleAction
{
	public ActionCardEscape() : base()
	{
	}
	/// <summary>
	/// Moves the card back to Waiting; no null check, unlike the other single-card actions.
	/// </summary>
	protected override void Work()
	{
		FighterBase.Card card = this.FindCard(UUID);
		m_n32FinishCount = 1;
		card.Owner.MoveCard(card, FighterBase.Card.Status.Waiting, true, new Action(OnFinish));
	}
}
