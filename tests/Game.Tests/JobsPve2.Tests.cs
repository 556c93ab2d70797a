using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

/// <summary>The event PvE jobs (J27 journey, J28 co-op maze, J29 star expedition, J30 devil trials) driven from the main screen.</summary>
public class JobsPve2Tests
{
    const string Main = "click UIRoot/Camera/MainInterface/";

    [Fact]
    public void JourneyListsTheRoamingBossesAndTheKillPointsOfOne()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Main + "OnClickJourney\nwait 2\n" +
            "click UIRoot/Camera/JourneyInterface/m_Thieveparent/Thieve_1/OnClickGet\nwait 2\nshow",
            s => s.FindByName("tester").UserInfo["JourneyActStatus"] = new JsonObject { ["isOpen"] = true, ["countDown"] = 3600 }));
        // HP coloured by the share left (8000 of 20000 is yellow), the player's points and the next award.
        Assert.Contains("Thieve_0/m_labelAttack = \"[ffff00]8000[-]/20000\"", shown);
        Assert.Contains("m_labelCurPoint = \"1250\"", shown);
        Assert.Contains("JourneykillPoint(Clone)/m_labelTotal = \"450\"", shown);
    }

    [Fact]
    public async Task CoopMazeRoomWithARivalMovesAndFightsAMonster()
    {
        const string Hall = "UIRoot/Camera/CoopMazeHall/", Left = "click UIRoot/Camera/CoopMazeMain/Map/MoveIndicator/Left\nwait ";
        const string Portal = Main + "OnButtonMap\nwait 3\nclick UIRoot/Camera/MapSelectorUI/world_map_1(Clone)/map1\nwait 3\n" +
            "click UIRoot/Camera/MapUI/Map_1/m_pobjContent/4\nwait 3\nclick UIRoot/Camera/CoopMazePortalInterface/Content/Grid/Portal 1\nwait 3\n";
        Task<string> rival = null;
        string output = JobHarness.Run(Portal + "click " + Hall + "OnClickCreateParty\nwait 1\nclick UIRoot/Camera/CoopMazeCreateRoomMessageBox/OnClickMiddle\n" +
            "until Member 1/Name = \"Rival\"\nwait 4\nclick " + Hall + "Room/RightButton/ButtonFight\nwait 1\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\n" +
            "wait 3\n" + Left + "3\n" + Left + "8\nshow\nerrors",
            JobHarness.Rival(Portal + "until Party 0\nclick " + Hall + "Hall/Panel/Grid/Party 0\nclick " + Hall + "Hall/RightButton/ButtonJoin\nwait 2\n" +
                "click " + Hall + "Room/Panel/Grid/Member 1/RightAnchor/ButtonPrepare\nuntil labelMob = \"1/2\"\nshow\nerrors", t => rival = t));
        // Both enter the tower; the master steps left and then fights the imp on the next cell, which both see slain.
        string shown = JobHarness.LastShow(output);
        Assert.Contains("CoopMazeMain/labelMembers = \"2\"", shown);
        Assert.Contains("Battle_Result_MsgBox/m_pobjWinMark = \"Victory\"", shown);
        Assert.Contains("CoopMazeMain/labelMob = \"1/2\"", shown);
        string seen = JobHarness.LastShow(await rival);
        Assert.Contains("Map/MapRoot/Item(Clone)/Title/Name = \"Tester\"", seen);
        Assert.Contains("errors: none", shown);
        Assert.Contains("errors: none", seen);
    }

    [Fact]
    public void StarExpeditionShowsTheCampaignAndBuysATicketWithGems()
    {
        string output = JobHarness.Run(Main + "OnClickStarExpedition\nwait 2\n" +
            "click UIRoot/Camera/StarExpeditionInterface/OnClickAddCnt\nwait 1\nshow\n" +
            "click UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 2\nshow\n" +
            "click UIRoot/Camera/StarExpeditionInterface/OnFighting\nwait 10\nshow",
            s => s.FindByName("tester").UserInfo["actStatus"]["PveOpen"] = "1");
        Assert.Contains("Spend 20 gems to buy an expedition ticket? (3 purchases left today)", output);
        Assert.Contains("m_labelHP = \"45000/100000\"", output);
        Assert.Contains("m_5s_RemainingCard = \"(1/2)\"", output);
        // 100 gems less the ticket price of 20.
        Assert.Contains("m_pobjGemLabel = \"80\"", output);
        // The fight at the current point: the raider falls and the result box shows the star's points won.
        string shown = JobHarness.LastShow(output);
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.30 Star raider\"", shown);
        Assert.Contains("Battle_Result_MsgBox/m_pobjWinMark = \"Victory\"", shown);
        Assert.Contains("Battle_Result_MsgBox/m_labelBP = \"150\"", shown);
    }

    [Fact]
    public void DevilTrialsShowsTheBossAndPaysToClearTheBuffCooldown()
    {
        string shown = JobHarness.LastShow(JobHarness.Run(Main + "OnClickDevilTrials\nwait 2\n" +
            "click UIRoot/Camera/DevilTrialsInterface/OnBuffButton\nwait 2\n" +
            "click UIRoot/Camera/BuffStatusInterface/OnClearCDButton\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 1\nshow",
            s => s.FindByName("tester").UserInfo["actStatus"]["BossTowerOpen"] = "1"));
        Assert.Contains("txt_devilName = \"Savage Brute\"", shown);
        Assert.Contains("txt_powerValue = \"12500/50000\"", shown);
        Assert.Contains("buffs/1/des = \"Guard: HP +30%\"", shown);
        // 100 gems less the 20 the server charged; the cooldown is cleared.
        Assert.Contains("BuffStatusInterface/cash = \"80\"", shown);
        Assert.Contains("count/m_labelTimeTxt = \"00:00:00\"", shown);
    }

    [Fact]
    public void NewPlayerIsGreetedByTheGuideWhichLeadsToTheWorldMap()
    {
        const string Box = "UIRoot/Camera/LoginMainMessagebox/";
        var servers = BootTests.StartServers();
        try
        {
            // A character made through registration starts with no tutorial progress: guide 1 begins on the main screen.
            string output = BootTests.Play(servers, "wait 3\nclick UIRoot/Camera/LoginRegister\nclick " + Box + "OnClickRegisterTab\n" +
                "click " + Box + "m_pobjRegisterPanel/OnSelectServer\nclick UIRoot/Camera/AccountLogin_ServerList/m_objGrids/ServerElement_0\n" +
                "click UIRoot/Camera/AccountLogin_ServerList/OnClickOk\n" +
                "type " + Box + "m_pobjRegisterPanel/m_objAccount rookie\ntype " + Box + "m_pobjRegisterPanel/m_objPassword1 secret1\n" +
                "type " + Box + "m_pobjRegisterPanel/m_objPassword2 secret1\nclick " + Box + "m_pobjRegisterPanel/OnRegister\nwait 2\n" +
                "type UIRoot/Camera/SetNickUI/m_objName Rookie\nclick UIRoot/Camera/SetNickUI/OnClickStart\nwait 5\nshow\n" +
                "click UIRoot/Camera/White_Dialog/OnClick\nwait 1\nshow\nclick UIRoot/Camera/White_Dialog/OnClick\nwait 1\n" +
                "click UIRoot/Camera/MainInterface/OnButtonMap\nwait 3\nshow\nquit\n");
            Assert.Contains("White_Dialog/m_objContent = \"So this is the frontier town. Monsters roam the roads beyond the gate.\"", output);
            Assert.Contains("White_Dialog/m_objLeftName = \"Rookie\"", output);
            Assert.Contains("White_Dialog/m_objContent = \"I should head out and clear the way. Let me open the map.\"", output);
            // The map step ends when the world map opens; the next step points at its first map.
            string shown = JobHarness.LastShow(output);
            Assert.Contains("window UIRoot/Camera/MapSelectorUI (MapSelectorUI)", shown);
            Assert.Contains("window UIRoot/Camera/Map_SelectorUI_Dialog (StepDialog)", shown);
            Assert.DoesNotContain("White_Dialog", shown);
        }
        finally { servers.Stop(); }
    }
}
