using Xunit;

/// <summary>The Profile jobs driven from the main screen as a player would.</summary>
public class JobsProfileTests
{
    const string Main = "UIRoot/Camera/MainInterface/";
    const string Menu = "click " + Main + "OnSysMenu\nwait 1\nclick UIRoot/Camera/GameMenu/";

    [Fact]
    public void BindPhoneChecksTheTextedCode()
    {
        const string Box = "UIRoot/Camera/TiptopBindingPhone/";
        string output = JobHarness.Run("click " + Main + "m_pobjBindPhoneRing\nclick " + Main + "OnClickBindPhoneRing\nwait 1\n" +
            "type " + Box + "m_objEmail 13800138000\nclick " + Box + "OnSendMessage\nwait 2\n" +
            "type " + Box + "m_objPassword 246810\nclick " + Box + "OnSureButton\nwait 2\nshow",
            s => s.FindByName("tester").PhoneCode = "246810");   // the code the server texts to the phone
        // Binding is not checked on this platform: the phone ring is hidden with the ID ring.
        Assert.Contains("not active: " + Main + "m_pobjBindPhoneRing", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("info = \"Binding complete.\"", shown);
        Assert.DoesNotContain("TiptopBindingPhone", shown);
    }

    [Fact]
    public void ProfileShowsTheServersStats()
    {
        const string Set = "UIRoot/Camera/DisplayCardsSet/";
        // Two cards put into the showcase are saved, and the reopened profile shows them.
        string shown = JobHarness.LastShow(JobHarness.Run("click " + Main + "OnClickAvatar\nwait 2\nclick UIRoot/Camera/PlayerInfo/OnClickEditCards\nwait 3\n" +
            "click " + Set + "m_parentCardLoop/7/OnClick\nclick " + Set + "m_parentCardLoop/3/OnClick\nclick " + Set + "OnGUISelectCards\nwait 2\n" +
            "click UIRoot/Camera/PlayerInfo/OnClickClose\nwait 1\nclick " + Main + "OnClickAvatar\nwait 2\nshow"));
        Assert.Contains("PlayerInfo/m_labPlayerName = \"Lv.30 Tester\"", shown);
        // Normal and hard map stars added up (30 + 12).
        Assert.Contains("PlayerInfo/m_labMapStars = \"42\"", shown);
        Assert.Contains("PlayerInfo/m_labLastLoginDate = \"Online just now\"", shown);   // the account's own login, with its friends count
        Assert.Contains("PlayerInfo/m_strlabFriendsNum = \"Friends: 0\"", shown);
        Assert.Contains("m_cards/0/m_tsfCardParent/CardShowMiddle(Clone)/m_labCardName = \"Frost Drake\"", shown);
        Assert.Contains("m_cards/1/m_tsfCardParent/CardShowMiddle(Clone)/m_labCardName = \"Savage Brute\"", shown);
    }

    [Fact]
    public void PatchNotesShowTheChosenRecord()
    {
        const string W = "UIRoot/Camera/Menu_UpdateRecord/";
        string shown = JobHarness.LastShow(JobHarness.Run(Menu + "OnClickUpdateRecord\nwait 2\n" +
            "click " + W + "m_objListGrids/001/OnClickRecord\nwait 1\nshow"));
        Assert.Contains(W + "m_objTitle = \"Version 1.1 notes\"", shown);
        Assert.Contains(W + "m_objDetailContent = \"Warehouse added to the menu.\"", shown);
    }

    [Fact]
    public void AchievementsCountProgressAndClaimTheReward()
    {
        const string W = "UIRoot/Camera/Menu_Achievement/";
        string output = JobHarness.Run(Menu + "OnClickAchievement\nwait 2\nshow\n" +
            "click " + W + "m_objListGrids/00001/m_objColider\nwait 2\nshow\n" +
            "click " + W + "OnClickBack\nwait 1\nclick UIRoot/Camera/GameMenu/OnClickAchievement\nwait 2\nclick " + W + "OnClickReceive\nwait 2\nshow");
        // Two of three reached; progress against the target.
        Assert.Contains(W + "m_labelCnt = \"2/3\"", output);
        Assert.Contains("m_objListGrids/3/m_objAmount = \"7/50\"", output);
        Assert.Contains("Coin_Brief(Clone)/m_pobjLabelDiscp = \"500\"", output.Split("> show")[2]);   // the row's own claim
        // Received once: claiming all again adds nothing to the 100 gems and the 10 received.
        Assert.Contains("MainInterface/m_pobjGemLabel = \"110\"", JobHarness.LastShow(output));
    }

    [Fact]
    public void FightRecordsShowTheWinRate()
    {
        const string W = "UIRoot/Camera/Menu_FightRecords/";
        string output = JobHarness.Run(Menu + "OnClickFightRecords\nwait 2\nshow\n" +
            "click " + W + "m_objGrids/000001/OnClickPlay\nwait 15\nshow");
        Assert.Contains(W + "m_objName = \"Tester\"", output);
        Assert.Contains(W + "m_objRate = \"77%\"", output);   // 7 wins of 9
        Assert.Contains(W + "m_objGrids/000001/m_labelRate = \"66%\"", output);
        // The replay plays the record's three rounds to its end: the hero hit for 400 of his 400 HP.
        string shown = JobHarness.LastShow(output);
        Assert.Contains("BattleGround/RoundIndicator/m_pobjLabelRound = \"3\"", shown);
        Assert.Contains("BattleGround/OpponentFighter/m_pobjLabelHP = \"0\"", shown);
        Assert.Contains("BattleGround/OpponentFighter/m_pobjLabelNickName = \"Lv.9 Brena\"", shown);   // the player of the record's row
        Assert.Contains("Battle_Result_MsgBox/m_pobjWinMark = \"Victory\"", shown);
    }

    [Fact]
    public void AlbumCountsTheOwnedCards()
    {
        const string Row = "UIRoot/Camera/SelectGroup/m_Draggablepanel/m_ParentGrid/m_objElement(Clone)#3";   // Savage
        string output = JobHarness.Run(Menu + "OnClickAlbum\nwait 2\nshow\n" +
            "click UIRoot/Camera/AlbumInterface/m_cardsInterface/OnClickRaceClass\nwait 1\n" +
            "drag " + Row + " 0 600\nwait 1\nclick " + Row + "/OnClickItem\nwait 1\nshow");
        Assert.Contains("AlbumInterface/m_cardsInterface/m_labelCount = \"2/", output);
        // Of the seven Savage cards the server lists one (card 3) as owned.
        string shown = JobHarness.LastShow(output);
        Assert.Contains("AlbumInterface/m_cardsInterface/m_racelabel = \"Savage\"", shown);
        Assert.Contains("AlbumInterface/m_cardsInterface/m_labelCount = \"1/7\"", shown);
    }

    [Fact]
    public void WarehouseListsOwnedItemsOfTheTab()
    {
        const string W = "UIRoot/Camera/WarehouseInterface/";
        string shown = JobHarness.LastShow(JobHarness.Run(Menu + "OnClickWarehouse\nwait 2\n" +
            "click " + W + "m_gridItem/001/OnClickItem\nwait 1\nshow"));
        Assert.Contains(W + "m_gridTabs/0/m_labName = \"Keys & tickets\"", shown);
        Assert.Contains(W + "m_gridItem/002/m_labCount = \"2\"", shown);
        Assert.Contains("ItemDetail/m_labelTitle = \"Maze Key\"", shown);
    }

    [Fact]
    public void MailIsReadDeletedAndStaysDeleted()
    {
        const string W = "UIRoot/Camera/Menu_Mail/";
        string output = JobHarness.Run(Menu + "OnClickEmail\nwait 2\n" +
            "click " + W + "m_objGrids/000/OnClickRecord\nwait 1\nshow\n" +
            "click " + W + "m_objButtonDelete\nwait 1\nclick " + W + "OnClickBack\nwait 1\n" +
            "click UIRoot/Camera/GameMenu/OnClickEmail\nwait 2\nclick " + W + "m_objButtonComplaint\nwait 1\nshow");
        Assert.Contains(W + "m_awardGrids/0/m_LabelValue = \" X 2000\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("m_objRecordName = \"2026-12-12 Maintenance notice\"", shown);
        Assert.DoesNotContain("Ranked season reward", shown);
        // With no mail open, the button opens the complaint form.
        Assert.Contains(W + "m_objComplaintPrefab(Clone)/OnClickSend", shown);
    }

    [Fact]
    public void InviteShowsThePlayersCode()
    {
        string shown = JobHarness.LastShow(JobHarness.Run("click " + Main + "OnSociety\nwait 2\n" +
            "click UIRoot/Camera/SocietyMainInterface/OnClickFriendButton\nwait 2\n" +
            "click UIRoot/Camera/FriendListInterface/OnClickInviteButton\nwait 2\nshow"));
        // The server's key of the game server, then the account's own code.
        Assert.Contains("InviteFriendInterface/m_objInviteCodeLabel = \"1INV10001\"", shown);
    }
}
