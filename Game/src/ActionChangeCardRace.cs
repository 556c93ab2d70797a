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
		// With null Target there is nothing to change, so the step reports done at once.
		if (Target == null) {
			m_n32FinishCount = 1;
			OnFinish();
			return;
		}
		for (int i = 0; i < Target.Count; i++) {
			FighterBase.Card card = FindCard(Target[i]);
			if (card == null) {
				Debug.LogWarning("ActionChangeCardRace: card not found: " + Target[i]);
				continue;
			}
			card.ChangeRace(Value.ToString());
			
		}
		m_n32FinishCount = 1;
		OnFinish();
	}
}
