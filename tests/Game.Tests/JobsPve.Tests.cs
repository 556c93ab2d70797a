using Xunit;

/// <summary>PvE jobs (J21-J26) driven from the main screen as a player would.</summary>
public class JobsPveTests
{
    const string Main = "click UIRoot/Camera/MainInterface/";

    [Fact]
    public void ThievesListShowsTheInvadersHealthRoundsAndFinder()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Main + "OnClickThieveWar\nwait 2\nshow\n"));
        // HPCurrent 2000 of HPCount 5000 is under half: the list colours it yellow.
        Assert.Contains("Thieve_0/m_labelAttack = \"[ffff00]2000[-]/5000\"", shown);
        Assert.Contains("Thieve_0/m_labelAttackNum = \"4\"", shown);
        Assert.Contains("Thieve_0/m_labelDiscoverer = \"Rook\"", shown);
    }

    [Fact]
    public void BossWarShowsTheBossNameHealthAndHonor()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Main + "OnClickBossWar\nwait 2\nshow\n"));
        // The boss card id 2 is named from the card table; health and honor from boss.php?do=GetBoss.
        Assert.Contains("BossWar/m_labelBossName = \"Forest Archer\"", shown);
        Assert.Contains("BossWar/m_labelHP = \"64000/100000\"", shown);
        Assert.Contains("BossWar/m_labelMyHonor = \"120\"", shown);
    }

    [Fact]
    public void MysticMazeShowsTheTimeLeftOfTheEvent()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Main + "OnClickMysticMaze\nwait 2\nshow\n"));
        // expire 5400 seconds counts down from 01:30:00.
        Assert.Contains("MysticMazeUI/m_labelT = \"01:29:5", shown);
    }
}
