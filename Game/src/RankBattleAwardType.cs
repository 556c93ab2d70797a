/// <summary>Award kinds of a rank reward row: 1 coins, 2 gems, 3 energy, 4 card, 7 card chips.</summary>
public enum RankBattleAwardType
{
    Type_1 = 1,
    Type_2 = 2,
    Type_3 = 3,
    Type_4 = 4,
    Type_7 = 7,
}
