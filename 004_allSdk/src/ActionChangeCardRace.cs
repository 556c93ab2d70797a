using UnityEngine;

/// <summary>
/// Sets every target card's race to Value as a string.
/// </summary>
public class ActionChangeCardRace : BattleAction
{
	public ActionChangeCardRace() : base()
	{
	}
	protected override void Work()
	{
		// With null Target this returns without OnFinish, so the step never reports done.
		if (Target == null)
			return;
		for (int i = 0; i < Target.Count; i++) {
			FindCard(Target[i]).ChangeRace(Value.ToString());
			
		}
		m_n32FinishCount = 1;
		OnFinish();
	}
}
