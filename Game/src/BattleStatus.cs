/// <summary>
/// Finished states of BattleGroundBase.m_n32BattleStatus: 1 the defender lost (attacker won),
/// 2 the attacker lost (defender won).
/// </summary>
public enum BattleStatus
{
    DefenceLost = 1,
    AttackLost = 2,
}
