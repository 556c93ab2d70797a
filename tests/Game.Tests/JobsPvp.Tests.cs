using Xunit;

/// <summary>The PvP jobs (J31-J36) driven from the main screen as a player would.</summary>
public class JobsPvpTests
{
    const string Arena = "click UIRoot/Camera/MainInterface/OnClickArenan\nwait 1\n";

    static void Level20(Servers.StandIns s) { s.FindByName("tester").UserInfo["Level"] = 20; }

    [Fact]
    public void FreeBattleListsTheServersOpponents()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickFreeBattle\nwait 2\nshow"));
        Assert.Contains("window UIRoot/Camera/FreeBattle (FreeBattle)", shown);
        // Win rate worked out from the opponent's wins and losses (2 of 3).
        Assert.Contains("FreeBattle/m_objGrids/000/m_labelName = \"Aldric\"", shown);
        Assert.Contains("FreeBattle/m_objGrids/000/m_labelRate = \"66%\"", shown);
    }

    [Fact]
    public void RankBattleShowsMyRankAndTheRecords()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickRankBattle\nwait 2\n" +
            "click UIRoot/Camera/RankBattle/OnClickRecord\nwait 2\nshow"));
        Assert.Contains("RankBattle/m_objMyRank = \"57\"", shown);
        Assert.Contains("RankBattle/m_objGrids/000/m_labelRate = \"80%\"", shown);
        // A lost place shows in red, a won place in green.
        Assert.Contains("BattleRecordsInterface/m_objGrids/001/m_labelChange = \"[BE1E00]-2\"", shown);
    }

    [Fact]
    public void TournamentSignUpPaysTheFeeAndDealsTheSealedDeck()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickMelleBattle\nwait 2\n" +
            "click UIRoot/Camera/TournamentMainInterface/OnClickCheckInCoin\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow", Level20));
        Assert.Contains("TournamentMainInterface/m_labelNameCoin = \"Ivo\"", shown);
        Assert.Contains("window UIRoot/Camera/ChangeCardsInterface (ChangeCardsInterface)", shown);
        Assert.Contains("m_StoreCard(Clone)/m_labelName = \"Savage Brute\"", shown);
        // 5000 coins less the 500 entry fee.
        Assert.Contains("ChangeCardsInterface/m_labelCoins = \"4500\"", shown);
    }

    [Fact]
    public void CompeteKingShowsTheRulesAndTheDraftedCards()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnClickCompete\nwait 2\n" +
            "click UIRoot/Camera/ArenakingRule/OnCreateGroup\nwait 4\nshow"));
        // The usable rune ids turned into rune names.
        Assert.Contains("ArenakingRule/m_labelRune = \"Runes: Thunder Rune\"", shown);
        Assert.Contains("window UIRoot/Camera/ArenakingGetCard (UIArenakingGetCard)", shown);
        Assert.Contains("_2/CardHead(Clone)/label_name = \"Forest Archer\"", shown);
    }

    [Fact]
    public void PeakArenaShowsRankAndCollectsTheHourlyReward()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnClickPeakArena\nwait 2\n" +
            "click UIRoot/Camera/PeakArenaInterface/OnBtnGetAwards\nwait 2\nshow"));
        Assert.Contains("PeakArenaInterface/currentRank = \"128\"", shown);
        Assert.Contains("PeakArenaInterface/currentAward = \"15 per hour\"", shown);
        Assert.Contains("PeakArenaInterface/totalAward = \"0\"", shown);
        Assert.Contains("Alpha_MsgBox/info = \"Reward received.\"", shown);
    }
}
