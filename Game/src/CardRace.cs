/// <summary>Race codes of CardData.Race: 1 kingdom (human) to 5 demon.</summary>
public enum CardRace
{
    Human = 1,
    Mozu = 5,
}
