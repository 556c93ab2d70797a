using Xunit;

/// <summary>The battle screen a job ends in, played from the server's record to its result.</summary>
public class JobsBattleTests
{
    [Fact]
    public void FreeBattlePlaysTheRecordToTheResult()
    {
        const string B = "UIRoot/Camera/BattleGround/";
        string output = JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnClickArenan\nwait 1\nclick UIRoot/Camera/Arena/OnClickFreeBattle\nwait 2\n" +
            "click UIRoot/Camera/FreeBattle/m_objGrids/000/OnClickRecord\nclick UIRoot/Camera/FreeBattle/OnClickFight\nwait 10\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 3\nshow");
        string shown = output.Substring(output.IndexOf("> show", System.StringComparison.Ordinal));
        // Round 3: the player's card entered the battle area and its attack took 400 off the defender's 400.
        Assert.Contains(B + "RoundIndicator/m_pobjLabelRound = \"3\"", shown);
        Assert.Contains(B + "MyselfFighter/m_pobjBattleList/atk_1/locatorCardObject/CardSmall(Clone)/label_name = \"Squire\"", shown);
        Assert.Contains(B + "OpponentFighter/fx_floatnumber_damage/m_pobjLabel = \"-400\"", shown);
        Assert.Contains(B + "OpponentFighter/m_pobjLabelHP = \"0\"", shown);
        Assert.Contains("UIRoot/Camera/Battle_Result_MsgBox/m_pobjWinMark = \"Victory\"", shown);
        // Closing the result hands it back to the job: the won fight's chips.
        Assert.Contains("m_pobjLabelDiscp = \"Magic chips x3\"", JobHarness.LastShow(output));
    }
}
