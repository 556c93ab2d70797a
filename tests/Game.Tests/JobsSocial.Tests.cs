using System;
using System.Threading.Tasks;
using Xunit;

/// <summary>The social jobs (J37-J42) driven from the main screen as a player would.</summary>
public class JobsSocialTests
{
    /// <summary>A second player, "Rival", who logs in next to the tester and runs the given commands.</summary>
    static Action<Servers.StandIns> Rival(string commands, Action<Task<string>> started = null)
    {
        return servers =>
        {
            Servers.Account a = servers.Create("rival", "secret1", string.Empty);
            a.NickSet = true;
            a.UserInfo["NickName"] = "Rival";
            if (commands == null) return;
            var play = Task.Run(() => BootTests.Play(servers, JobHarness.ToMainScreen.Replace("tester", "rival") + commands + "\nquit\n"));
            if (started != null) started(play);
        };
    }

    [Fact]
    public async Task PeakOfTheWarMatchesTwoPlayersIntoOneBattle()
    {
        const string Match = "wait 20\nclick UIRoot/Camera/MainInterface/OnClickPeakWar\nwait 2\n" +
            "click UIRoot/Camera/EntranceInterface/OnClickExercise\nwait 2\n" +
            "click UIRoot/Camera/ExerciseModeInterface/OnClickMatch\nwait 60\nshow";
        Task<string> rival = null;
        string shown = JobHarness.LastShow(JobHarness.Run(Match, Rival(Match, t => rival = t)));
        // The season's time left from the server's countdown (93784 s), the deck from the card groups.
        Assert.Contains("m_labelGameT = \"Season ends in: 1d 2h", shown);
        Assert.Contains("m_labelCurCardGroup = \"Current deck: Deck 1\"", shown);
        // The match server paired the two queued players: both are sent to the battle.
        Assert.Contains("window UIRoot/Camera/BattleGround_Match (BattleGround_Match)", shown);
        Assert.Contains("window UIRoot/Camera/BattleGround_Match (BattleGround_Match)", JobHarness.LastShow(await rival));
    }

    [Fact]
    public void FriendsSearchFindsThePlayerByNicknameAndApplies()
    {
        const string S = "UIRoot/Camera/SearchFriendInterface/";
        string output = JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnSociety\nwait 1\n" +
            "click UIRoot/Camera/SocietyMainInterface/OnClickFriendButton\nwait 2\n" +
            "click UIRoot/Camera/FriendListInterface/OnClickSearchButton\nwait 2\n" +
            "type " + S + "m_bojSearchLabel Riv\nclick " + S + "OnSearchButton\nwait 2\nshow\n" +
            "click " + S + "m_objGrids/friendPanel_black_0\nclick " + S + "OnClickApplyButton\nwait 2\nshow",
            Rival(null));
        string found = output.Substring(output.IndexOf("> show", StringComparison.Ordinal));
        // The account whose nickname holds the typed text, with its level; none are friends yet.
        Assert.Contains(S + "m_objGrids/friendPanel_black_0/m_objName = \"Rival\"", found);
        Assert.Contains(S + "m_objGrids/friendPanel_black_0/m_objLevel = \"1\"", found);
        Assert.Contains(S + "m_objLabelFriendCnt = \"0/20\"", found);
        Assert.Contains("(Alpha_MsgBox)", JobHarness.LastShow(output));
    }

    [Fact]
    public void ForceBattleSignUpCountsDownToTheBattle()
    {
        string shown = JobHarness.LastShow(JobHarness.Run("click UIRoot/Camera/MainInterface/OnClickForce\nwait 2\nshow"));
        // Sign-up phase (openStatus 1) and the server's 3725 s shown as hours:minutes:seconds.
        Assert.Contains("SignUpInterface/m_strlabelStatus = \"Faction battle starts in\"", shown);
        Assert.Contains("SignUpInterface/m_time/m_labelTimeTxt = \"01:02:0", shown);
    }

    [Fact]
    public void CrossServerBattleSignUpShowsTheTwoTeams()
    {
        string shown = JobHarness.LastShow(JobHarness.Run("click UIRoot/Camera/MainInterface/OnClickCrossServer\nwait 2\nshow"));
        Assert.Contains("SignUpCrossServerBattle/m_teamServerName1 = \"Dawn\"", shown);
        Assert.Contains("SignUpCrossServerBattle/m_teamServerName2 = \"Dusk\"", shown);
        // Battle phase (openStatus 4): the countdown to the battle from the server's 5400 s.
        Assert.Contains("SignUpCrossServerBattle/m_TimeCountHint = \"Battle starts in\"", shown);
        Assert.Contains("SignUpCrossServerBattle/m_time/m_labelTimeTxt = \"01:29:", shown);
    }
}
