/*
 * Disables the rune named by UUID, logs an error when it is missing, and finishes the step at once
 * either way.
 */
using UnityEngine;

public class ActionRuneDisable : BattleAction
{
	public ActionRuneDisable() : base()
	{
	}
	protected override void Work()
	{
		FighterBase.Rune rune = this.FindRune(this.UUID);
		if (rune != null) {
			rune.FightRune.Disable();
		} else {
			DebugLog.LogError("Rune didn't found!ID:" + UUID);
		}
		this.m_n32FinishCount = 1;
		this.OnFinish();
	}
}
