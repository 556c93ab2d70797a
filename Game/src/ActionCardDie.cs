/*
 * Moves a dead card to its owner's Cemetery after focusing the battle area on its slot. The step
 * finishes in the move callback, or at once if the card is missing.
 */
using UnityEngine;
using System;

public class ActionCardDie : BattleAction
{
	public ActionCardDie() : base()
	{
	}
	protected override void Work()
	{
		FighterBase.Card card = this.FindCard(UUID);
		if (card == null)
		{
			UnityEngine.Debug.LogErrorFormat("Unexist card:{0} wanna die.", new object[]{this.UUID});
			m_n32FinishCount = 1;
			OnFinish();
		}
		else
		{
			m_n32FinishCount = 1;
			battleGround.BattleAreaFocusOn(card.currFighter.GetBattleCardIndex(card), delegate() {
				card.Owner.MoveCard(card, FighterBase.Card.Status.Cemetery, false, new Action(OnFinish));
			});
		}
	}
}
