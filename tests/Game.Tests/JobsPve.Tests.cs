using Xunit;

/// <summary>PvE jobs driven from the main screen as a player would.</summary>
public class JobsPveTests
{
    const string Main = "click UIRoot/Camera/MainInterface/";
    const string Result = "UIRoot/Camera/Battle_Result_MsgBox/";

    [Fact]
    public void WorldMapPointOpensItsMapWhoseStageIsFoughtExploredAndTurnedNightmare()
    {
        const string Map = "UIRoot/Camera/MapUI/", Stage = "UIRoot/Camera/StageUI/";
        string output = JobHarness.Run(Main + "OnButtonMap\nwait 3\nshow\nclick UIRoot/Camera/MapSelectorUI/world_map_1(Clone)/map1\nwait 3\n" +
            "click " + Map + "Map_1/m_pobjContent/1\nwait 2\nclick " + Stage + "m_szobjButtons/0\nwait 3\nclick UIRoot/Camera/BattleGround/OnClickAutoBattle\nwait 10\nshow\n" +
            "click " + Result + "OnSureButton\nwait 3\nclick " + Map + "Map_1/m_pobjContent/1\nwait 2\nclick " + Stage + "m_pobjButtonExplore\nwait 3\nshow\n" +
            "click UIRoot/Camera/Slider_MsgBox\nwait 1\nkey Escape\nwait 1\nclick " + Map + "OnUpgradeMap\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 3\n" +
            "click UIRoot/Camera/Alpha_MsgBox\nclick " + Map + "Map_1/m_pobjContent/1\nwait 2\nshow\nerrors\n");
        // Map 1 is active in mapstage.php?do=GetUserMapStages: named from the map table; map 2 is locked (no name).
        Assert.Contains("MapSelectorUI/world_map_1(Clone)/map1/mapName = \"1.Plains\"", output);
        Assert.DoesNotContain("map2/mapName", output);
        // Map point 1, picked through the rendered mask, opens map 1; its first stage is won with the first win's coins.
        Assert.Contains("MapUI/m_pobjLabelName = \"Plains\"", output);
        Assert.Contains("Battle_Result_MsgBox/m_pobjLabelCoins = \"300\"", output);
        Assert.Contains("Map_1/m_pobjContent/2/m_pobjName = \"Old Mill\"", output);
        Assert.Contains("Coin_Exp_Brief(Clone)/m_pobjLabelCoins = \"X10\"", output);
        // In nightmare mode the map starts over (no stars) and its stage costs the nightmare energy.
        string shown = JobHarness.LastShow(output);
        Assert.Contains("MapUI/m_pobjStarCount = \"0 / 6\"", shown);
        Assert.Contains("StageUI/m_pobjPower = \"3\"", shown);
        Assert.Contains("errors: none", shown);
    }

    [Fact]
    public void MazeFloorFightWonCountsTheSlainMonster()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Main + "OnClickMysticMaze\nwait 2\n" +
            "click UIRoot/Camera/MysticMazeUI/m_MyMaze/myMazeItem(Clone)/OnClickMaze\nwait 2\n" +
            "click UIRoot/Camera/MazeShow/m_pobjMaze/OnSelectItem\nwait 8\n" +
            "click " + Result + "OnSureButton\nwait 3\nshow\n", ClearedSubMazes));
        // Floor 3 of TotalLayer 5; 4 monsters, none slain before: the won fight on the first cell makes it 1/4.
        Assert.Contains("MazeShow/m_pobjLabelFloor = \"3/5\"", shown);
        Assert.Contains("MazeShow/m_pobjLabelMob = \"1/4\"", shown);
        // The mystic maze's name comes from the language table, not its raw key.
        Assert.Contains("MazeShow/m_pobjName = \"Mystic Tower\"", shown);
    }

    [Fact]
    public void MapMazeEnteredFromItsStageFightsTwoCellsAndResets()
    {
        const string Cell = "click UIRoot/Camera/MazeShow/m_pobjMaze/", Enter = "click UIRoot/Camera/MazeUI/m_pobjMazeButton\nwait 2\n";
        string output = JobHarness.Run(Main + "OnButtonMap\nwait 3\nclick UIRoot/Camera/MapSelectorUI/world_map_1(Clone)/map1\nwait 3\n" +
            "click UIRoot/Camera/MapUI/Map_1/m_pobjContent/3\nwait 3\n" + Enter + Cell + "1\nwait 8\nclick " + Result + "OnSureButton\nwait 3\n" +
            Cell + "3\nwait 8\nclick " + Result + "OnSureButton\nwait 3\nshow\nclick UIRoot/Camera/MazeShow/ButtonBack\nwait 2\n" +
            "click UIRoot/Camera/MazeUI/OnResetMaze\nwait 2\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nwait 1\n" + Enter + "show\nerrors");
        // Cells 1 and 3 of floor 1 hold monsters: two won fights slay 2 of its 3; the reset brings the floor back whole.
        Assert.Contains("MazeShow/m_pobjLabelMob = \"2/3\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("MazeShow/m_pobjLabelMob = \"0/3\"", shown);
        Assert.Contains("errors: none", shown);
    }

    [Fact]
    public void MysticMazeListsItsSubMazesBuysTimeAndShowsTheRankRewards()
    {
        string output = JobHarness.Run(Main + "OnClickMysticMaze\nwait 2\nshow\n" +
            "click UIRoot/Camera/MysticMazeUI/OnClickAdd\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 2\nshow\n" +
            "click UIRoot/Camera/MysticMazeUI/OnBackButton\nwait 1\n" + Main + "OnClickChopShopBtn\nwait 2\nshow\n", ClearedSubMazes);
        // Sub-maze 2 is the maze stage of map 2; the event's 5400 s left plus the bought 1800 s count down from 02:00:00.
        Assert.Contains("m_Mazes/0/mazeItem(Clone)/m_strlabelName = \"Forest Maze\"", output);
        Assert.Contains("MysticMazeUI/m_labelT = \"01:59:5", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("ChopShop/m_objGrids/001/m_labelRankNum = \"2~3\"", shown);
        Assert.Contains("ChopShop/m_objGrids/001/m_lblAwardCount = \"x 300\"", shown);
    }

    // The mystic maze opens once every sub-maze is cleared: the data leaves sub-maze 8 (Volcano Maze) open.
    static void ClearedSubMazes(Servers.StandIns s) { s.FindByName("tester").SubMazesCleared.Add("8"); }

    [Fact]
    public void MysticMazeOpenSubMazeEntersItsMazeFloor()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Main + "OnClickMysticMaze\nwait 2\n" +
            "click UIRoot/Camera/MysticMazeUI/m_Mazes/6/mazeItem(Clone)/OnClickMaze\nwait 2\n" +
            "click UIRoot/Camera/MazeUI/m_pobjMazeButton\nwait 2\nclick UIRoot/Camera/MazeShow/m_pobjMaze/1\nwait 8\n" +
            "click " + Result + "OnSureButton\nwait 3\nshow\nerrors"));
        // Its floor 1 holds 3 monsters: the won fight on cell 1 slays one.
        Assert.Contains("MazeShow/m_pobjName = \"Volcano Maze\"", shown);
        Assert.Contains("MazeShow/m_pobjLabelFloor = \"1/3\"", shown);
        Assert.Contains("MazeShow/m_pobjLabelMob = \"1/3\"", shown);
        Assert.Contains("errors: none", shown);
    }

    [Fact]
    public void ThiefFoundIsListedAndFoughtForItsCoins()
    {
        string output = JobHarness.Run(Main + "OnClickThieveWar\nwait 2\nshow\n" +
            "click UIRoot/Camera/ThieveList/OnBuyTime\nwait 1\nshow\nclick UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 2\nshow\n" +
            "click UIRoot/Camera/ThieveList/OnFight\nwait 8\nshow\nclick " + Result + "OnSureButton\nwait 3\nshow\n");
        // The 600 s fight cooldown costs 5 gems a started 10 minutes; bought, it is over.
        Assert.Contains("Spend 5 gems to clear the waiting time?", output);
        Assert.Contains("ThieveList/m_labelCDTime/m_labelTimeTxt = \"00:00:00\"", output);
        // HPCurrent 2000 of HPCount 5000 is under half: the list colours it yellow.
        Assert.Contains("Thieve_0/m_labelAttack = \"[ffff00]2000[-]/5000\"", output);
        Assert.Contains("Thieve_0/m_labelDiscoverer = \"Rook\"", output);
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.3 Mystic thief\"", output);
        Assert.Contains(Result + "m_pobjLabelCoins = \"300\"", output);
        // The won fight caught it: the list shows it with no health left.
        Assert.Contains("Thieve_0/m_labelAttack = \"[ff0000]0[-]/5000\"", JobHarness.LastShow(output));
    }

    [Fact]
    public void BossWarShowsTheBossAndAFightEarnsHonor()
    {
        string output = JobHarness.Run(Main + "OnClickBossWar\nwait 2\nshow\n" +
            "click UIRoot/Camera/BossWar/OnFight\nwait 16\nshow\nclick " + Result + "OnSureButton\nwait 2\n" +
            "click UIRoot/Camera/BossWar/OnBuyTime\nwait 1\nshow\nclick UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 1\n" +
            "click UIRoot/Camera/BossWar/OnBreach\nwait 1\nclick UIRoot/Camera/BossWar/breach/m_pobjBreath/OnUograde\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow\n");
        // The boss card id 2 is named from the card table; its health from boss.php?do=GetBoss.
        Assert.Contains("BossWar/m_labelBossName = \"Forest Archer\"", output);
        Assert.Contains("BossWar/m_labelHP = \"64000/100000\"", output);
        // After the fight the server's status poll opens the battle; its award is shown.
        Assert.Contains(Result + "m_pobjLabelHint = \"Honor: +15\"", output);
        Assert.Contains(Result + "m_pobjLabelCoins = \"150\"", output);
        // The fight's 60 s cooldown is bought off with gems; the breach upgrade takes the boss from level 2 to 3.
        Assert.Contains("Spend 10 gems to clear the waiting time?", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("BossWar/m_TimeCount/m_labelTimeTxt = \"00:00:00\"", shown);
        Assert.Contains("BossWar/m_labelbreachLevel = \"3\"", shown);
        Assert.Contains("m_pobjBreath/m_labelLevelto = \"4\"", shown);
    }

    [Fact]
    public void DungeonSweepsThenShowsTheNextFloorAndAFloorFight()
    {
        string output = JobHarness.Run(Main + "m_buttonArena\nwait 1\nclick UIRoot/Camera/Arena/OnClickDungeon\nwait 2\n" +
            "click UIRoot/Camera/DungeonMain/m_objBtnSweep\nwait 8\nshow\n" +
            "click UIRoot/Camera/DungeonMain/m_objBtnBattle\nwait 2\nshow\n" +
            "click UIRoot/Camera/BattleMain/OnClickBattle\nwait 8\nshow\nclick " + Result + "OnSureButton\nwait 3\nshow\n");
        // The sweep's floors rise for ~6 s, then its result shows the server's award (card 2 by name).
        const string Sweep = "DungeonMain/ShowSweepResult(Clone)/m_objGrid/";
        Assert.Contains(Sweep + "1_0/Label = \"[ff0000]Coins * 1200[-]\"", output);
        Assert.Contains(Sweep + "4_0/Label = \"[0000ff]Forest Archer Card X 1\"", output);
        // The sweep took CurrentLayer 0 up to RaidsLayer 24: the next floor is 25, with the server's condition and the revives left.
        Assert.Contains("BattleMain/m_labelCurFloor = \"25\"", output);
        Assert.Contains("m_labelCondition = \"Win within 10 rounds\"", output);
        Assert.Contains("BattleMain/m_strlabelCount = \"Revives left: 2\"", output);
        Assert.Contains(Result + "m_pobjAnger = \"5\"", output);
        Assert.Contains(Result + "m_pobjLabelCoins = \"250\"", output);
        // The floor won, the next one is up.
        Assert.Contains("BattleMain/m_labelCurFloor = \"26\"", JobHarness.LastShow(output));
    }
}
