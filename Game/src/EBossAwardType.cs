/// <summary>AwardType codes of boss awards; "Award_" + code is the award's string id.</summary>
public enum EBossAwardType
{
    EBAT_Coin = 1,
    EBAT_Gem = 2,
    EBAT_Energy = 3,
    EBAT_Card = 4,
    EBAT_Rune = 5,
    EBAT_Fragment = 7,
}
