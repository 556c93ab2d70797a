/*
 * Tidies both sides' cards; the count of 2 matches the two TidyCard callbacks that each call
 * OnFinish.
 */
using UnityEngine;
using System;

public class ActionTidy : BattleAction
{
	public ActionTidy() : base()
	{
	}
	protected override void Work()
	{
		m_n32FinishCount = 2;
		battleGround.Attacker.TidyCard(new Action(OnFinish));
		battleGround.Defender.TidyCard(new Action(OnFinish));
	}
}
