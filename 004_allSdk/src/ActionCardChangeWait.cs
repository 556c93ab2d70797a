using UnityEngine;

public class ActionCardChangeWait : BattleAction
{
	public ActionCardChangeWait() : base()
	{
	}
	/// <summary>
	/// A null Target changes the wait of every card on both sides instead of listed cards.
	/// </summary>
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
				FindCard(Target[i]).ChangeWait(Value, OP == BattleAction.OpCode.Op_TargetChangeWait);
			}
		}
		m_n32FinishCount = 1;
		OnFinish();
	}
}
