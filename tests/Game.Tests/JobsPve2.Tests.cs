using System.Text.Json.Nodes;
using System.Threading.Tasks;
using Xunit;

/// <summary>The event PvE jobs (journey, co-op maze, star expedition, devil trials) driven from the main screen.</summary>
public class JobsPve2Tests
{
    const string Main = "click UIRoot/Camera/MainInterface/";

    [Fact]
    public void JourneyListsTheRoamingBossesAndTheKillPointsOfOne()
    {
        string output = JobHarness.Run(Main + "OnClickJourney\nwait 2\n" +
            "click UIRoot/Camera/JourneyInterface/m_Thieveparent/Thieve_1/OnClickGet\nwait 2\nshow\n" +
            "click UIRoot/Camera/JourneyInterface/OnClickDetail\nwait 2\nclick UIRoot/Camera/JourneyShow/OnFight\nwait 8\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 2\nclick UIRoot/Camera/JourneyInterface/OnClickRank\nwait 2\nshow\n" +
            "click UIRoot/Camera/JourneyRankInterface/OnClickBack\nwait 1\nclick UIRoot/Camera/JourneyInterface/OnClickFriendContribution\nwait 2\nshow",
            s => s.FindByName("tester").UserInfo["JourneyActStatus"] = new JsonObject { ["isOpen"] = true, ["countDown"] = 3600 });
        // HP coloured by the share left (8000 of 20000 is yellow), the player's points and the next award.
        Assert.Contains("Thieve_0/m_labelAttack = \"[ffff00]8000[-]/20000\"", output);
        Assert.Contains("m_labelCurPoint = \"1250\"", output);
        Assert.Contains("JourneykillPoint(Clone)/m_labelTotal = \"450\"", output);
        // A fight on the selected boss earns its attack points; the rank list and the friends' contributions follow.
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.12 Ember Wyrm\"", output);
        Assert.Contains("Battle_Result_MsgBox/m_labelPoints = \"180\"", output);
        Assert.Contains("JourneyInterface/m_labelCurPoint = \"1430\"", output);
        Assert.Contains("JourneyRankInterface/m_objGrids/001/m_labelName = \"Wren\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("FriendContribution/m_objGrids/00000/m_labelContributePoitn = \"82\"", shown);
        Assert.Contains("FriendContribution/m_objLabelFriendCnt = \"2\"", shown);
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
        const string Race = "UIRoot/Camera/SelectGroup/m_Draggablepanel/m_ParentGrid/m_objElement(Clone)#2";   // the second race: the team's Squire is hidden
        string output = JobHarness.Run(Main + "OnClickStarExpedition\nwait 2\n" +
            "click UIRoot/Camera/StarExpeditionInterface/OnClickAddCnt\nwait 1\nshow\n" +
            "click UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 2\nshow\n" +
            "click UIRoot/Camera/StarExpeditionInterface/OnFighting\nwait 10\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 2\nclick UIRoot/Camera/StarExpeditionInterface/OnRanking\nwait 2\nshow\n" +
            "click UIRoot/Camera/StarExpeditionRanking/OnClickBack\nwait 1\nclick UIRoot/Camera/StarExpeditionInterface/OnShop\nwait 2\n" +
            "click UIRoot/Camera/StarExpeditionSecretStore/m_shopList/m_shopitemPrefab(Clone)/m_btnBuy\nwait 2\nshow\n" +
            "click UIRoot/Camera/StarExpeditionSecretStore/btn_close\nwait 1\nclick UIRoot/Camera/StarExpeditionInterface/OnCardGroup\nwait 2\nshow\n" +
            "click UIRoot/Camera/StarExpeditionCardsRunesSet/OnGUIClickRaceProperty\nwait 1\ndrag " + Race + " 0 400\nwait 1\nclick " + Race + "/OnClickItem\nwait 2\n" +
            "click UIRoot/Camera/StarExpeditionCardsRunesSet/OnClickUnequipAll\nwait 1\nerrors",
            s => s.FindByName("tester").UserInfo["actStatus"]["PveOpen"] = "1");
        Assert.Contains("Spend 20 gems to buy an expedition ticket? (3 purchases left today)", output);
        Assert.Contains("m_labelHP = \"45000/100000\"", output);
        Assert.Contains("m_5s_RemainingCard = \"(1/2)\"", output);
        // 100 gems less the ticket price of 20.
        Assert.Contains("m_pobjGemLabel = \"80\"", output);
        // The fight at the current point: the raider falls and the result box shows the star's points won.
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.30 Star raider\"", output);
        Assert.Contains("Battle_Result_MsgBox/m_pobjWinMark = \"Victory\"", output);
        Assert.Contains("Battle_Result_MsgBox/m_labelBP = \"150\"", output);
        // The points ranking; the secret store's star shard bought for 30 of the 80 gems; the team's cards in the card group.
        Assert.Contains("StarExpeditionRanking/m_objGrids/000/m_labelRate = \"2400\"", output);
        Assert.Contains("StarExpeditionSecretStore/m_diamonds = \"50\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("m_UICardPlaceElements/1/m_transCardParent/CardHead(Clone)/label_name = \"Squire\"", shown);
        Assert.Contains("StarExpeditionCardsRunesSet/reliveConst = \"20\"", shown);
        // Unequip all with a race filter that hides an equipped card.
        Assert.Contains("errors: none", output);
    }

    [Fact]
    public void DevilTrialsShowsTheBossAndPaysToClearTheBuffCooldown()
    {
        const string Buy = "click UIRoot/Camera/DevilTrialsShopInterface/cardGrid/0\nwait 1\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nwait 1\n";
        string output = JobHarness.Run(Main + "OnClickDevilTrials\nwait 2\n" +
            "click UIRoot/Camera/DevilTrialsInterface/OnBuffButton\nwait 2\n" +
            "click UIRoot/Camera/BuffStatusInterface/OnClearCDButton\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 1\nshow\n" +
            "click UIRoot/Camera/BuffStatusInterface/buffs/0/OnExchangeItem\nwait 1\nclick UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 2\nshow\nclick UIRoot/Camera/BuffStatusInterface/OnReturnButton\nwait 1\n" +
            "click UIRoot/Camera/DevilTrialsInterface/OnExchangeButton\nwait 2\n" + Buy + Buy + Buy + "click UIRoot/Camera/DevilTrialsShopInterface/OnReturnButton\nwait 1\n" +
            "click UIRoot/Camera/DevilTrialsInterface/OnRankButton\nwait 2\nshow\nclick UIRoot/Camera/DevilTrialsRanks/OnReturn\nwait 1\n" +
            "click UIRoot/Camera/DevilTrialsInterface/OnUpdateGroupButton\nwait 2\nclick UIRoot/Camera/DevilTrialsConfigure/team2\nwait 1\nshow\n" +
            "click UIRoot/Camera/DevilTrialsConfigure/OnBtnBack\nwait 1\nclick UIRoot/Camera/DevilTrialsInterface/OnFightButton\nwait 10\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 3\nshow",
            s => s.FindByName("tester").UserInfo["actStatus"]["BossTowerOpen"] = "1");
        string shown = JobHarness.LastShow(output);
        Assert.Contains("txt_devilName = \"Savage Brute\"", shown);
        Assert.Contains("txt_powerValue = \"12500/50000\"", shown);
        Assert.Contains("buffs/1/des = \"Guard: HP +30%\"", output);
        // 100 gems less the 20 the server charged; the cooldown is cleared; the Fury gain then costs 30 more.
        Assert.Contains("BuffStatusInterface/cash = \"80\"", output);
        Assert.Contains("count/m_labelTimeTxt = \"00:00:00\"", output);
        Assert.Contains("BuffStatusInterface/cash = \"50\"", output);
        // The shop's Forest Archer for 120 of the 340 trial coins, twice; a third is more than the 100 left. The ranks; team 2's card; the tower fight won.
        Assert.Contains("DevilTrialsShopInterface/slzzCoin = \"220\"", output);
        Assert.Contains("Alpha_MsgBox/info = \"Not enough coins.\"", output);
        Assert.Contains("DevilTrialsRanks/m_objGrids/001/m_labelName = \"Wren\"", output);
        Assert.Contains("DevilTrialsConfigure/cards/0/m_transCardParent/CardSmall(Clone)/label_name = \"Savage Brute\"", output);
        Assert.Contains("Battle_Result_MsgBox/m_pobjWinMark = \"Victory\"", output);
        Assert.Contains("Battle_Result_MsgBox/m_pobjSlzz = \"45\"", output);
        // 340 trial coins less the 240 spent, plus the 45 won.
        Assert.Contains("DevilTrialsInterface/txt_slzzNum = \"145\"", shown);
    }

    [Fact]
    public void NewPlayerIsGreetedByTheGuideWhichLeadsThroughTheWorldMapToItsFirstFight()
    {
        const string Box = "UIRoot/Camera/LoginMainMessagebox/", Tap = "click UIRoot/Camera/White_Dialog/OnClick\nwait 1\n";
        const string Fight = "UIRoot/Camera/BattleGround/";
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
                "click UIRoot/Camera/MainInterface/OnButtonMap\nwait 3\nshow\n" +
                // The map step ends when map 1 opens; the story goes on there and points at the first stage, whose fight is steered.
                "click UIRoot/Camera/MapSelectorUI/world_map_1(Clone)/map1\nwait 3\n" + Tap + Tap + Tap + Tap + Tap +
                "click UIRoot/Camera/MapUI/Map_1/m_pobjContent/1\nwait 2\nclick UIRoot/Camera/StageUI/m_szobjButtons/0\nwait 3\n" +
                "click UIRoot/Camera/Battle_Mid_Dialog\nwait 5\nclick UIRoot/Camera/Battle_Card_Dialog\nwait 3\nclick UIRoot/Camera/Battle_Card_Dialog\nwait 2\n" +
                "click " + Fight + "MyselfFighter/m_pobjWaitingList/atk_1\nwait 3\nclick " + Fight + "m_pobjManualButton\nwait 5\n" +
                "click UIRoot/Camera/Battle_Card3_Dialog\nwait 3\nclick UIRoot/Camera/Battle_Card3_Dialog\nwait 3\nclick UIRoot/Camera/Battle_Card3_Dialog\nwait 5\n" +
                "show\nclick UIRoot/Camera/Battle_Card5_Dialog\nwait 2\nshow\nerrors\nquit\n");
            Assert.Contains("White_Dialog/m_objContent = \"So this is the frontier town. Monsters roam the roads beyond the gate.\"", output);
            Assert.Contains("White_Dialog/m_objLeftName = \"Rookie\"", output);
            Assert.Contains("White_Dialog/m_objContent = \"I should head out and clear the way. Let me open the map.\"", output);
            Assert.Contains("window UIRoot/Camera/Map_SelectorUI_Dialog (StepDialog)", output);
            // The guide's last step, once the card sent in has fought and the next card is ready. The guide is saved as done;
            // at the starting level the next guide is already due and takes the player back to the main screen.
            Assert.Contains("Battle_Card5_Dialog/m_objContent = \"Bring the enemy hero's HP to zero to win.\"", output);
            string shown = JobHarness.LastShow(output);
            Assert.DoesNotContain("Battle_Card", shown);
            Assert.Contains("window UIRoot/Camera/White_Dialog (White_Dialog)", shown);
            Assert.Contains("errors: none", shown);
            Assert.Equal("21", (string)servers.Accounts["rookie"].UserInfo["FreshStep"]["1"]);
        }
        finally { servers.Stop(); }
    }
}
