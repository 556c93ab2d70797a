/*
 * Changes hero HP by Value for each target, using the attacker for UUIDs that start with "atk" and
 * the defender for any other. Each nonzero change counts one ChangeHP callback to OnFinish.
 */
using UnityEngine;
using System;

public class ActionHeroHPVary : BattleAction
{
	public ActionHeroHPVary() : base()
	{
	}
	protected override void Work()
	{
		if (this.Target == null || this.Target.Count == 0)
		{
			this.m_n32FinishCount = 1;
			this.OnFinish();
		}
		else
		{
			FighterBase fighter = null;
			this.m_n32FinishCount = 0;
			foreach (string targetUUID in Target)
			{
				if (targetUUID.StartsWith("atk"))
				{
					fighter = this.battleGround.Attacker;
				}
				else
				{
					fighter = this.battleGround.Defender;
				}
				if (this.Value != 0)
				{
					this.m_n32FinishCount++;
					fighter.ChangeHP(this.Value, new Action(this.OnFinish));
				}
			}

			// A zero Value counts nothing, so the step finishes here.
			if (this.m_n32FinishCount == 0)
			{
				this.m_n32FinishCount = 1;
				this.OnFinish();
			}
		}
	}
}
