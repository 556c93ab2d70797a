/*
 * Changes card wait values. With no target list, both sides change all their cards by Value;
 * otherwise each found target changes, and the flag is true only for Op_TargetChangeWait.
 */
using UnityEngine;

public class ActionCardChangeWait : BattleAction
{
	public ActionCardChangeWait() : base()
	{
	}
	protected override void Work()
	{
		if (Target == null)
		{
			battleGround.Attacker.ChangeWaitForAll(Value);
			battleGround.Defender.ChangeWaitForAll(Value);
		}
		else
		{
			for (int i = 0; i < Target.Count; i++) {
				var card = FindCard(Target[i]);
				if (card == null)
				{
					Debug.LogWarning("ActionCardChangeWait: card not found: " + Target[i]);
					continue;
				}
				card.ChangeWait(Value, OP == BattleAction.OpCode.Op_TargetChangeWait);
			}
		}
		m_n32FinishCount = 1;
		OnFinish();
	}
}
