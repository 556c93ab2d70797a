/// <summary>
/// State of the card tournament screens: the event type ("1" coins, "2" cash) and the player's
/// status in it (a TournamentMatchInfo.Status value).
/// </summary>
public class TournamentLogicData
{
    public string type;
    public int status;
}

public class TournamentMatchInfo
{
    /// <summary>1 viewing results, 2 just signed up, 3 competing with a deck.</summary>
    public static class Status
    {
        public const int SIGN_UP = 2;
        public const int COMPETETIVE = 3;
    }
}
