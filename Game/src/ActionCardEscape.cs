using UnityEngine;
using System;

public class ActionCardEscape : BattleAction
{
	public ActionCardEscape() : base()
	{
	}
	/// <summary>
	/// Moves the card back to Waiting; finishes at once if the card is not found.
	/// </summary>
	protected override void Work()
	{
		FighterBase.Card card = this.FindCard(UUID);
		m_n32FinishCount = 1;
		if (card == null)
		{
			OnFinish();
			return;
		}
		card.Owner.MoveCard(card, FighterBase.Card.Status.Waiting, true, new Action(OnFinish));
	}
}
