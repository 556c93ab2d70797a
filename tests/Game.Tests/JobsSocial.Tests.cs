using System;
using System.Threading.Tasks;
using Xunit;

/// <summary>The social jobs driven from the main screen as a player would.</summary>
[Collection("Players at once")]
public class JobsSocialTests
{
    [Fact]
    public async Task PeakOfTheWarMatchesTwoPlayersAndPlaysTheBattleToItsResult()
    {
        // Each turn: the player whose round it is ends it (the other's click is ignored, a round not ended in time ends by
        // itself); three turns, then the result once both players' screens have played them.
        const string Turns = "click UIRoot/Camera/BattleGround_Match/OnClickManualBattle\nwait 15\n" +
            "click UIRoot/Camera/BattleGround_Match/OnClickManualBattle\nwait 15\n" +
            "click UIRoot/Camera/BattleGround_Match/OnClickManualBattle\nuntil (BattleGround_MatchResult)\nshow\nclick UIRoot/Camera/MatchResult/ButtonOK\nwait 3\n";
        // An exercise match, then a contest match.
        const string Match = "wait 20\nclick UIRoot/Camera/MainInterface/OnClickPeakWar\nwait 2\n" +
            "click UIRoot/Camera/EntranceInterface/OnClickExercise\nwait 2\n" +
            "click UIRoot/Camera/ExerciseModeInterface/OnClickMatch\nuntil (BattleGround_Match)\nwait 50\n" + Turns +
            "click UIRoot/Camera/ExerciseModeInterface/OnBackButton\nwait 1\nclick UIRoot/Camera/EntranceInterface/OnClickMatch\nwait 2\n" +
            "click UIRoot/Camera/ContestModeInterface/OnClickMatch\nuntil (BattleGround_Match)\nwait 50\n" + Turns;
        // A third player opens the watch list while the exercise match is played, then watches it to its end.
        const string Watch = "wait 20\nclick UIRoot/Camera/MainInterface/OnClickPeakWar\nwait 2\nclick UIRoot/Camera/EntranceInterface/OnClickWatch\n" +
            "wait 40\nclick UIRoot/Camera/PeakWatchInterface/OnClickL\nwait 2\nshow\n" +
            "click UIRoot/Camera/PeakWatchInterface/m_objDraggablePanel/m_objGrids/000/OnClickWatch\nuntil (BattleGround_MatchResult)\nshow\nerrors";
        Task<string> rival = null, watcher = null;
        string output = JobHarness.Run(Match + "click UIRoot/Camera/ContestModeInterface/OnClickRank\nwait 2\nshow\nerrors", s =>
        {
            JobHarness.Rival(Match + "errors", t => rival = t)(s);
            JobHarness.Rival(Watch, t => watcher = t, name: "Watcher")(s);
        });
        string shown = output.Substring(output.IndexOf("> show", StringComparison.Ordinal));
        // The season's time left from the server's countdown (93784 s), the deck from the card groups.
        Assert.Contains("m_labelGameT = \"Season ends in: 1d 2h", shown);
        Assert.Contains("m_labelCurCardGroup = \"Current deck: Deck 1\"", shown);
        // The match server paired the two queued players: both are sent to the battle.
        Assert.Contains("window UIRoot/Camera/BattleGround_Match (BattleGround_Match)", shown);
        string rivalShown = await rival;
        Assert.Contains("window UIRoot/Camera/BattleGround_Match (BattleGround_Match)", rivalShown);
        // The battle server's record, turn by turn, played on both screens to its end: the defender's hero
        // falls (1000 - 400 - 600), the attacker keeps 1000 - 300, after round 3; both see the result.
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.30 Rival\"", shown);
        foreach (string screen in new[] { output, rivalShown })
        {
            Assert.Contains("Fighter/m_pobjLabelHP = \"700\"", screen);
            Assert.Contains("Fighter/m_pobjLabelHP = \"0\"", screen);
            Assert.Contains("RoundIndicator/m_pobjLabelRound = \"3\"", screen);
            Assert.Contains("(BattleGround_MatchResult)", screen);
            Assert.Contains("errors: none", screen);
        }
        // The contest: the pair server's star level, the battle's bonus in the result box (the winner's +1, the loser's -1).
        Assert.Contains("ContestModeInterface/m_labelPeakGrade = \"1\"", output);
        Assert.Contains("MatchResult/Count = \"1\"", output);
        Assert.Contains("MatchResult/Symbol = \"+\"", output + rivalShown);
        Assert.Contains("MatchResult/Symbol = \"-\"", output + rivalShown);
        // The king ranks from the master server.
        Assert.Contains("KingRankInterface/m_Cycle/m_objGrids/001/m_labelRate = \"66%\"", JobHarness.LastShow(output));
        // The watch list: the match being played, with its two players.
        string watched = await watcher;
        Assert.Contains("m_objGrids/000/m_labelNameL = \"", watched);
        Assert.Contains("m_objGrids/000/m_labelNameR = \"", watched);
        // The watcher joined the battle being played: its start and turns, seen from the attacker's side.
        Assert.Contains("BattleGround_Match/MyselfFighter/m_pobjLabelHP = \"700\"", watched);
        Assert.Contains("BattleGround_Match/OpponentFighter/m_pobjLabelHP = \"0\"", watched);
        Assert.Contains("RoundIndicator/m_pobjLabelRound = \"3\"", watched);
        Assert.Contains("errors: none", watched);
    }

    [Fact]
    public async Task FriendsSearchFindsThePlayerByNicknameAndAppliesThenEnergyAndDelete()
    {
        const string S = "UIRoot/Camera/SearchFriendInterface/";
        const string F = "UIRoot/Camera/FriendListInterface/";
        const string Chat = "UIRoot/Camera/ChatUI(Clone)/";
        const string Friends = "click UIRoot/Camera/MainInterface/OnSociety\nwait 1\nclick UIRoot/Camera/SocietyMainInterface/OnClickFriendButton\nwait 2\n";
        const string Say = "click UIRoot/Camera/MainInterface/m_pobjChatHints\nwait 2\ntype " + Chat + "m_pobjInput ";
        Task<string> rival = null;
        string output = JobHarness.Run("click UIRoot/Camera/MainInterface/m_pobjChatHints\nwait 20\n" + Friends +
            "click " + F + "OnClickSearchButton\nwait 2\n" +
            "click " + S + "OnClickApplyButton\nwait 1\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "type " + S + "m_bojSearchLabel Riv\nclick " + S + "OnSearchButton\nwait 2\nshow\n" +
            "click " + S + "m_objGrids/friendPanel_black_0\nclick " + S + "OnClickApplyButton\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            Say + "Applied\nclick " + Chat + "OnSubmit\nuntil Energy sent\n" +
            // The rival agreed and sent energy: the reopened list has him, his energy is collected, then he is deleted.
            "click " + S + "OnClickBackButton\nclick " + F + "OnClickBack\nwait 1\nclick UIRoot/Camera/SocietyMainInterface/OnClickFriendButton\nwait 2\n" +
            "click " + F + "m_btnEnergy\nclick " + F + "m_objGrids/000/m_objEnergy/m_btnEnergySurplus\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click " + F + "m_objGrids/000/OnClickFriend\nwait 2\nclick UIRoot/Camera/PlayerInfo/OnClickDelFriend\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nclick UIRoot/Camera/PlayerInfo/OnClickClose\n" +
            "click " + F + "OnClickBack\nclick " + F + "OnClickBack\nwait 1\nclick UIRoot/Camera/SocietyMainInterface/OnClickFriendButton\nwait 2\nshow\nerrors",
            JobHarness.Rival("click UIRoot/Camera/MainInterface/m_pobjChatHints\nuntil Applied\n" + Friends +
                "click " + F + "OnClickNoticeButton\nwait 2\nclick UIRoot/Camera/FriendApplyInterface/m_objGrids/friendPanel_black_0\n" +
                "click UIRoot/Camera/FriendApplyInterface/OnAgree\nwait 2\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nwait 2\nshow\n" +
                "click " + F + "OnClickBatch\nwait 1\nclick UIRoot/Camera/Batch_Operate_MsgBox/OnClickLeft\nwait 3\n" +
                Say + "Energy sent\nclick " + Chat + "OnSubmit\nwait 3\nerrors", t => rival = t));
        // Applying with no player picked asks to pick one.
        Assert.Contains("Alpha_MsgBox/info = \"Choose a player first.\"", output);
        string found = output.Substring(output.IndexOf("OnSearchButton", StringComparison.Ordinal));
        // The account whose nickname holds the typed text, with its level; none are friends yet.
        Assert.Contains(S + "m_objGrids/friendPanel_black_0/m_objName = \"Rival\"", found);
        Assert.Contains(S + "m_objGrids/friendPanel_black_0/m_objLevel = \"30\"", found);
        Assert.Contains(S + "m_objLabelFriendCnt = \"0/20\"", found);
        Assert.Contains("(Alpha_MsgBox)", output.Substring(output.LastIndexOf("OnClickApplyButton", StringComparison.Ordinal)));
        // The rival agreed (the tester is on his list) and sent energy to all his friends; the tester collected it.
        string rivalShown = await rival;
        Assert.Contains(F + "m_objGrids/000/m_objName = \"Tester\"", rivalShown);
        Assert.Contains("errors: none", rivalShown);
        Assert.Contains("Alpha_MsgBox/info = \"Energy received.\"", output);
        // Deleted: the reopened list is empty.
        Assert.Contains(F + "m_objLabelFriendCnt = \"0/20\"", JobHarness.LastShow(output));
        Assert.DoesNotContain(F + "m_objGrids/000", JobHarness.LastShow(output));
        Assert.Contains("errors: none", output);
    }

    [Fact]
    public void ForceBattleSignUpMapMoveCollectShopRanksThenResultsAndMysteriousStore()
    {
        const string M = "UIRoot/Camera/MapInterface/";
        // A battle of 25 s (the wait outlasts it: an engine second takes at least 0.09 s), then its results and store.
        string output = JobHarness.Run("click UIRoot/Camera/MainInterface/OnClickForce\nwait 2\nshow\n" +
            "click UIRoot/Camera/SignUpInterface/OnClickSignUp\nwait 3\n" +
            "click " + M + "m_objmapParent/02/map\nclick " + M + "m_objmapParent/02/map\nwait 2\n" +
            "click " + M + "OnClickCollect\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click " + M + "OnClickProp\nwait 2\nshow\nclick UIRoot/Camera/PowerBattleShop/m_UIGrid/m_GoodsElement(Clone)\n" +
            "click UIRoot/Camera/PowerBattleShop/OnGUIBuy\nwait 1\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow\n" +
            "click UIRoot/Camera/PowerBattleShop/OnGUIRetrun\nclick " + M + "OnClickRank\nwait 2\nclick UIRoot/Camera/ForceRankInterface/OnClickRecords\nwait 2\nshow\n" +
            "click UIRoot/Camera/ForceBattleRecordsInterface/OnClickBack\nclick UIRoot/Camera/ForceRankInterface/OnClickBack\nclick " + M + "OnClickBack\nwait 270\n" +
            "click UIRoot/Camera/MainInterface/OnClickForce\nwait 2\nclick UIRoot/Camera/ResultInterface/OnClickMysteriousStore\nwait 2\n" +
            "click UIRoot/Camera/MysteriousStore/m_Grid/000\nwait 1\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow\nerrors",
            s => s.ForceBattleSeconds = 25);
        string signUp = output.Substring(output.IndexOf("> show", StringComparison.Ordinal));
        // Battle phase (openStatus 2) and what is left of the server's 25 s.
        Assert.Contains("SignUpInterface/m_strlabelStatus = \"Faction battle ends in\"", signUp);
        Assert.Contains("SignUpInterface/m_time/m_labelTimeTxt = \"00:00:", signUp);
        string map = output.Substring(output.IndexOf("> click " + M + "OnClickCollect", StringComparison.Ordinal));
        // The 21 stations named from the server's points by their parents' numbers; the stones of each side.
        Assert.Contains(M + "m_objmapParent/21/name = \"Blue Keep\"", map);
        Assert.Contains(M + "m_labelStribe = \"30\"", map);
        // Station 2 selected (its players/capacity, its stones) and entered: the hero moved and waits the server's 30 s.
        Assert.Contains(M + "m_pobjPointer/m_pobjUserCount = \"1/20\"", map);
        Assert.Contains(M + "m_pobjHero/cd/m_pobjCDLabel = \"00:2", map);
        // Collecting: the stones the server gave, the honour it counts, its collect countdown.
        Assert.Contains("Alpha_MsgBox/info = \"You collected 12 stones for your faction.\"", map);
        Assert.Contains(M + "m_labelHonor = \"135\"", map);
        Assert.Contains("/m_labelName = \"Scout Report\"", output);
        // The first buff bought at its 20 gems (100 less 20), then the ranks and the player's fight records.
        Assert.Contains("PowerBattleShop/m_labelCash = \"80\"", output);
        Assert.Contains("ForceRankInterface/m_objGrids/001/m_labelName = \"Ysolde\"", output);
        Assert.Contains("ForceBattleRecordsInterface/m_objGrids/001/m_labelName = \"Garrick\"", output);
        // The battle over: its results (the red side's 30 and the 12 collected) and the store, where the 12 stones buy a 10-stone card.
        string store = JobHarness.LastShow(output);
        Assert.Contains("ResultInterface/m_labelPointStribe = \"42\"", store);
        Assert.Contains("MysteriousStore/m_labelStoneCnt = \"2\"", store);
        Assert.Contains("Alpha_MsgBox/info = \"Card exchanged.\"", store);
        Assert.Contains("errors: none", output);
    }

    [Fact]
    public void CrossServerBattleSignUpShowsTheTwoTeamsThenTheMapMoveCollectRanksRewardsAndShop()
    {
        const string M = "UIRoot/Camera/CrossServerBattleMap/";
        const string B = "UIRoot/Camera/BetInterface/";
        const string A = "UIRoot/Camera/CrossserverAwardInterface/";
        const string S = "UIRoot/Camera/CrossServerShop/";
        string output = JobHarness.Run("click UIRoot/Camera/MainInterface/OnClickCrossServer\nwait 2\nshow\n" +
            "click UIRoot/Camera/SignUpCrossServerBattle/OnClickBet\nwait 2\nclick " + B + "OnClickBlueBet\n" +
            "type " + B + "m_objBetWindowsPrefab(Clone)/m_input 5\nclick " + B + "m_objBetWindowsPrefab(Clone)/OnSureButton\nwait 2\nshow\n" +
            "click " + B + "OnClickBack\nwait 1\n" +
            "click UIRoot/Camera/SignUpCrossServerBattle/OnClickSignUp\nwait 3\n" +
            "click " + M + "m_objmapParent/02/map\nclick " + M + "m_objmapParent/02/map\nwait 2\n" +
            "click " + M + "OnClickCollect\nwait 2\nshow\nclick UIRoot/Camera/Slider_MsgBox/OnClick\nwait 2\n" +
            "click " + M + "OnClickRank\nwait 2\nclick UIRoot/Camera/CrossServerRankInterface/OnClickAward\nwait 2\nshow\n" +
            "click " + A + "OnClickR\nwait 2\nshow\nclick " + A + "OnClickBack\nwait 1\nclick UIRoot/Camera/CrossServerRankInterface/OnClickBack\nwait 1\n" +
            "click " + M + "OnClickProp\nwait 2\nclick " + S + "m_UIGrid/m_GoodsElement(Clone)\nclick " + S + "OnGUIBuy\nwait 1\nshow\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow");
        string shown = output.Substring(output.IndexOf("> show", StringComparison.Ordinal));
        Assert.Contains("SignUpCrossServerBattle/m_teamServerName1 = \"Dawn\"", shown);
        Assert.Contains("SignUpCrossServerBattle/m_teamServerName2 = \"Dusk\"", shown);
        // Battle phase (openStatus 4): the countdown to the battle from the server's 5400 s.
        Assert.Contains("SignUpCrossServerBattle/m_TimeCountHint = \"Battle starts in\"", shown);
        Assert.Contains("SignUpCrossServerBattle/m_time/m_labelTimeTxt = \"01:29:", shown);
        // The bet (betStatus 1): the odds, 5 gems on the blue team added to its pool, the gems left, both sides closed.
        Assert.Contains(B + "bluepeilv = \"1:3\"", output);
        Assert.Contains(B + "m_labelNumL = \"125\"", output);
        Assert.Contains(B + "m_labelGem = \"95\"", output);
        Assert.Contains(B + "m_strlabelBlue = \"Bet placed\"", output);
        // The teams' servers from the join, the 21 stations named by their parents' numbers, station 2 entered
        // (the server's 30 s move wait), and the 12 stones collected added to the server's 48.
        Assert.Contains(M + "m_RedTeamServer = \"S2\"", output);
        Assert.Contains(M + "m_objmapParent/21/name = \"Blue Keep\"", output);
        Assert.Contains(M + "m_pobjHero/cd/m_pobjCDLabel = \"00:2", output);
        Assert.Contains(M + "m_labelHonor = \"60\"", output);
        // The battle server's ranking, the winning/losing side rewards, then the rank rewards tab with its rank ranges.
        Assert.Contains("CrossServerRankInterface/m_objGrids/001/m_labelName = \"Merewen\"", output);
        Assert.Contains("/m_strName = \"Losing side reward\"", output);
        Assert.Contains(A + "m_objGrids/001/m_labelRankNum = \"2~10\"", output);
        // The first buff bought at its 20 gems: the 95 gems left after the bet less 20.
        Assert.Contains("Agree_Cancel_MsgBox/info = \"Spend 20 gems on War Drums?\"", output);
        Assert.Contains(S + "m_labelCash = \"75\"", JobHarness.LastShow(output));
    }
}
