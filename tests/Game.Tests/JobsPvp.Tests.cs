using Xunit;

/// <summary>The PvP jobs (J31-J36) driven from the main screen as a player would.</summary>
public class JobsPvpTests
{
    const string Arena = "click UIRoot/Camera/MainInterface/OnClickArenan\nwait 1\n";

    [Fact]
    public void FreeBattleFightsThePickedOpponentAndPaysTheChips()
    {
        string output = JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickFreeBattle\nwait 2\n" +
            "click UIRoot/Camera/FreeBattle/m_objGrids/001/OnClickRecord\n" +
            "click UIRoot/Camera/FreeBattle/OnClickFight\nwait 10\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 3\nshow");
        // The opponent picked from the list, played down to 0 HP by the server's battle record.
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.9 Brena\"", output);
        Assert.Contains("OpponentFighter/m_pobjLabelHP = \"0\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("FreeBattle/m_objGrids/000/m_labelRate = \"66%\"", shown);
        Assert.Contains("Icon_Brief(Clone)/m_pobjLabelDiscp = \"Magic chips x3\"", shown);
    }

    [Fact]
    public void RankBattleFightsTheLadderAndCountsTheAttempt()
    {
        string output = JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickRankBattle\nwait 2\n" +
            "click UIRoot/Camera/RankBattle/m_objGrids/002/OnClickRecord\n" +
            "click UIRoot/Camera/RankBattle/OnClickFight\nwait 10\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 3\nshow");
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.11 Eamon\"", output);
        Assert.Contains("Battle_Result_MsgBox/m_pobjLabelCoins = \"120\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("RankBattle/m_objMyRank = \"57\"", shown);
        // 10 attempts from the user info, one used.
        Assert.Contains("RankBattle/m_objBattleCnt = \"9\"", shown);
    }

    [Fact]
    public void TournamentSignUpPaysTheFeeAndDealsANewSealedDeck()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickMelleBattle\nwait 2\n" +
            "click UIRoot/Camera/TournamentMainInterface/OnClickCheckInCoin\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\n" +
            "click UIRoot/Camera/ChangeCardsInterface/OnClickChangeCards\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow",
            s => s.FindByName("tester").UserInfo["Level"] = 20));
        Assert.Contains("TournamentMainInterface/m_labelNameCoin = \"Ivo\"", shown);
        Assert.Contains("m_StoreCard(Clone)/m_labelName = \"Savage Brute\"", shown);
        // 5000 coins less the 500 entry fee and the 100 for dealing a new deck.
        Assert.Contains("ChangeCardsInterface/m_labelCoins = \"4400\"", shown);
    }

    [Fact]
    public void LegionBattleMapShowsTheTerritoryAndItsBids()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickLegionsBattle\nwait 2\n" +
            "click UIRoot/Camera/LegionsBattle/m_objMapData/0/OnClickArea\nwait 1\nshow"));
        Assert.Contains("LegionsBattle/legionBattleTimeInfo = \"Plains  20:00\"", shown);
        Assert.Contains("Alpha_MsgBox/info = \"Battle at 20:00. Attacker Iron Wolves bid 12000 coins; defender Dawn Guard bid 9000 coins.\"", shown);
    }

    [Fact]
    public void CompeteKingFightsThePickedOpponentOfTheWarZone()
    {
        string output = JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnClickCompete\nwait 2\n" +
            "click UIRoot/Camera/ArenakingArenaHall/OnGetOpponent\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\n" +
            "click UIRoot/Camera/GetOpponent/m_gridParent/_2/OnClickRecord\n" +
            "click UIRoot/Camera/GetOpponent/OnClickFight\nwait 10\nshow");
        string shown = JobHarness.LastShow(output);
        // The drafted deck of the server's arena-king group, the war zone, the picked opponent and the points won.
        Assert.Contains("m_UICardGroupElements/2/m_transCardParent/CardSmall(Clone)/label_name = \"Savage Brute\"", shown);
        Assert.Contains("GetOpponent/m_warzonename1 = \"War zone 1\"", shown);
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.30 Norrin\"", shown);
        Assert.Contains("Battle_Result_MsgBox/m_labelPoints = \"25\"", shown);
    }

    [Fact]
    public void PeakArenaCollectsTheHourlyRewardAndReplaysARecord()
    {
        string output = JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnClickPeakArena\nwait 2\n" +
            "click UIRoot/Camera/PeakArenaInterface/OnBtnGetAwards\nwait 2\nshow\n" +
            "click UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click UIRoot/Camera/PeakArenaInterface/OnBtnChallenge\nwait 1\n" +
            "click UIRoot/Camera/PeakArenaChallengeInterface/OnClickRecords\nwait 2\n" +
            "click UIRoot/Camera/PeakArenaRecords/m_objGrids/000/OnClickPlay\nwait 10\nshow");
        Assert.Contains("PeakArenaInterface/currentRank = \"128\"", output);
        Assert.Contains("PeakArenaInterface/currentAward = \"15 per hour\"", output);
        Assert.Contains("Alpha_MsgBox/info = \"Reward received.\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("PeakArenaInterface/totalAward = \"0\"", shown);
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.41 Jory\"", shown);
        Assert.Contains("window UIRoot/Camera/Battle_Result_MsgBox (Battle_Result_MsgBox)", shown);
    }
}
