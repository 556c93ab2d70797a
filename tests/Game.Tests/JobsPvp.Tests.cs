using System;
using Xunit;

/// <summary>The PvP jobs driven from the main screen as a player would.</summary>
public class JobsPvpTests
{
    const string Arena = "click UIRoot/Camera/MainInterface/m_buttonArena\nwait 1\n";

    [Fact]
    public void FreeBattleFightsThePickedOpponentAndPaysTheChips()
    {
        string output = JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickFreeBattle\nwait 2\n" +
            "click UIRoot/Camera/FreeBattle/m_objGrids/001/OnClickRecord\n" +
            "click UIRoot/Camera/FreeBattle/OnClickFight\nwait 10\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 3\nshow");
        // The opponent picked from the list, played down to 0 HP by the server's battle record: in round 3
        // the player's card entered the battle area and its attack took 400 off the defender's 400.
        const string B = "UIRoot/Camera/BattleGround/";
        Assert.Contains(B + "OpponentFighter/m_pobjLabelNickName = \"Lv.9 Brena\"", output);
        Assert.Contains(B + "RoundIndicator/m_pobjLabelRound = \"3\"", output);
        Assert.Contains(B + "MyselfFighter/m_pobjBattleList/atk_1/locatorCardObject/CardSmall(Clone)/label_name = \"Squire\"", output);
        Assert.Contains(B + "OpponentFighter/fx_floatnumber_damage/m_pobjLabel = \"-400\"", output);
        Assert.Contains(B + "OpponentFighter/m_pobjLabelHP = \"0\"", output);
        Assert.Contains("UIRoot/Camera/Battle_Result_MsgBox/m_pobjWinMark = \"Victory\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("FreeBattle/m_objGrids/000/m_labelRate = \"66%\"", shown);
        Assert.Contains("Icon_Brief(Clone)/m_pobjLabelDiscp = \"Magic chips x3\"", shown);
    }

    [Fact]
    public void FreeBattleChallengeFromAFriendsProfileFightsThatPlayer()
    {
        string output = JobHarness.Run("click UIRoot/Camera/MainInterface/OnSociety\nwait 1\nclick UIRoot/Camera/SocietyMainInterface/OnClickFriendButton\nwait 2\n" +
            "click UIRoot/Camera/FriendListInterface/m_objGrids/000/OnClickFriend\nwait 2\nclick UIRoot/Camera/PlayerInfo/OnClickFight\nwait 10\nshow",
            JobHarness.Rival(null, friend: true));
        Assert.Contains("BattleGround/OpponentFighter/m_pobjLabelNickName = \"Lv.30 Rival\"", JobHarness.LastShow(output));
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
    public void TournamentSignUpPaysTheFeeDealsANewSealedDeckSavesItAndShowsTheRecords()
    {
        const string Set = "UIRoot/Camera/SetCardInterface/";
        string pick = string.Empty;
        for (int i = 0; i < 7; i++)
            pick += "click " + Set + "m_parentCardLoop/" + i + "/OnClick\n";
        string output = JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickMelleBattle\nwait 2\n" +
            "click UIRoot/Camera/TournamentMainInterface/OnClickCheckInCoin\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\n" +
            "click UIRoot/Camera/ChangeCardsInterface/OnClickChangeCards\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow\n" +
            "click UIRoot/Camera/ChangeCardsInterface/OnGUIRetrun\nwait 2\n" + pick +
            "click " + Set + "OnClickSetPrize\nclick " + Set + "m_objSelectCards/m_objCards/2\n" +
            "click " + Set + "OnClickJoin\nwait 2\nshow\n" +
            "click UIRoot/Camera/Alpha_MsgBox/OnClick\nclick UIRoot/Camera/TournamentCardGroupInterface/OnClickBack\nwait 1\n" +
            "click UIRoot/Camera/TournamentMainInterface/OnClickCheckInCash\nwait 2\n" +
            "click UIRoot/Camera/TournamentInfoInterface/OnClickDay2\nwait 1\n" +
            "click UIRoot/Camera/DetailGamesInterface/m_uiSpriteButtonDetail\nwait 1\nshow");
        Assert.Contains("TournamentMainInterface/m_labelNameCoin = \"Ivo\"", output);
        Assert.Contains("m_StoreCard(Clone)/m_labelName = \"Savage Brute\"", output);
        // 5000 coins less the 500 entry fee and the 100 for dealing a new deck.
        Assert.Contains("ChangeCardsInterface/m_labelCoins = \"4400\"", output);
        // The first 7 cards of the new deck saved with the third (Squire) as prize card: the deck view shows the
        // server's saved deck, prize card first, and its level-10 attack summed.
        const string Group = "TournamentCardGroupInterface/m_objCardGroup/m_objCards/";
        Assert.Contains(Group + "0/CardSmall(Clone)/label_name = \"Squire\"", output);
        Assert.Contains(Group + "6/CardSmall(Clone)/label_name = \"Vine Stalker\"", output);
        Assert.Contains("TournamentCardGroupInterface/m_labelCardsATK = \"3500\"", output);
        Assert.Contains("Alpha_MsgBox/info = \"Signed up for the cup.\"", output);
        // The ended gem cup's record: the player played on day 1 but not on day 2.
        Assert.Contains("DetailGamesInterface/m_strLabelStatus = \"You were knocked out on day 1.\"", JobHarness.LastShow(output));
        // Its day-2 games of friends: Ivo, 4 wins and no loss.
        Assert.Contains("FriendGamesInterface/m_objGrid/m_objPrefab(Clone)/m_labelRate = \"100%\"", JobHarness.LastShow(output));
    }

    [Fact]
    public void LegionBattleShowsTheBidsSignsUpForATerritoryAndListsItsRecords()
    {
        const string Map = "UIRoot/Camera/LegionsBattle/";
        string output = JobHarness.Run(Arena +
            "click UIRoot/Camera/Arena/OnClickLegionsBattle\nwait 2\n" +
            "click " + Map + "m_objMapData/0/OnClickArea\nwait 1\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click " + Map + "m_objMapData/1/OnClickArea\nwait 2\nshow\n" +
            "click " + Map + "SignUpBattleInterface(Clone)/OnClickSure\nwait 2\n" +
            "type " + Map + "SignUp_MoneyInterface(Clone)/m_Input 15000\n" +
            "click " + Map + "SignUp_MoneyInterface(Clone)/OnClickSure\nwait 3\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click " + Map + "m_objMapData/1/OnClickArea\nwait 1\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click " + Map + "m_objMapData/2/OnClickArea\nwait 1\nclick " + Map + "JoinOrWatchInterface(Clone)/m_ButtonJoin\nwait 1\nshow\n" +
            "click UIRoot/Camera/BattleRoomInterface/OnClickBack\nwait 1\n" +
            "click " + Map + "OnClickRecords\nwait 1\nclick " + Map + "m_objMapData/0/OnClickRecord\nwait 2\nshow\n" +
            "click UIRoot/Camera/LegionBattleRecords/m_Cycle/m_objGrids/000/OnClickPlay\nwait 10\nshow");
        Assert.Contains("LegionsBattle/legionBattleTimeInfo = \"Plains  20:00\"", output);
        Assert.Contains("Alpha_MsgBox/info = \"Battle at 20:00. Attacker Iron Wolves bid 12000 coins; defender Dawn Guard bid 9000 coins.\"", output);
        // The open territory's sign-up list, then the sign-up and the map info that now shows it.
        Assert.Contains("SignUpBattleInterface(Clone)/m_objGrid/m_objLabelLegionNamePrefab(Clone)#1 = \"Dawn Guard\"", output);
        Assert.Contains("Alpha_MsgBox/info = \"Signed up. The battle starts at 21:30.\"", output);
        Assert.Contains("Alpha_MsgBox/info = \"Your legion has signed up for Hills.\"", output);
        // The territory at war, joined by a member of the defending legion.
        Assert.Contains("BattleRoomInterface/m_labelMapName = \"Forest\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("LegionBattleRecords/m_Cycle/m_objGrids/000/m_labelLLegionName = \"Iron Wolves\"", shown);
        Assert.Contains("LegionBattleRecords/m_Cycle/m_objGrids/000/m_labelRName = \"Lira\"", shown);
        // The record's replay: Kael's attack takes Lira down to 0.
        Assert.Contains("MyselfFighter/m_pobjLabelNickName = \"Lv.35 Kael\"", shown);
        Assert.Contains("OpponentFighter/m_pobjLabelHP = \"0\"", shown);
    }

    [Fact]
    public void CompeteKingFightsThePickedOpponentOfTheWarZoneShowsTheZoneRewardsAndSwitchesDeck()
    {
        const string Row = "UIRoot/Camera/SelectGroup/m_Draggablepanel/m_ParentGrid/m_objElement(Clone)#1";   // Deck 2
        const string Zones = "UIRoot/Camera/ArenakingAllWarZone/zones/m_centerObj/";
        string output = JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnClickCompete\nwait 2\n" +
            "click UIRoot/Camera/ArenakingArenaHall/OnGetOpponent\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\n" +
            "click UIRoot/Camera/GetOpponent/m_gridParent/_2/OnClickRecord\n" +
            "click UIRoot/Camera/GetOpponent/OnClickFight\nwait 10\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 3\nclick UIRoot/Camera/GetOpponent/OnClickRank\nwait 2\n" +
            "click UIRoot/Camera/ArenakingRank/OnRankAwards\nwait 2\nshow\nclick UIRoot/Camera/ArenakingRankAwards/OnReturn\nwait 1\n" +
            // The war zones (zone 3 still locked, zone 2 open: its ranking), then the battle log's first replay.
            "click UIRoot/Camera/ArenakingRank/OnAllWarZone\nwait 2\nclick " + Zones + "zone3\nclick " + Zones + "zone2\nwait 2\n" +
            "click UIRoot/Camera/ArenakingRank/OnWarLog\nwait 2\nclick UIRoot/Camera/ArenakingFightRecord/m_DynamisObj/m_objGrid/m_objPrefab(Clone)/OnClickRecord\nwait 10\nshow\n" +
            "click UIRoot/Camera/Battle_Result_MsgBox/OnSureButton\nwait 2\nclick UIRoot/Camera/ArenakingFightRecord/OnClickBack\nwait 1\n" +
            "click UIRoot/Camera/ArenakingRank/OnReturn\nwait 1\nclick UIRoot/Camera/GetOpponent/OnReturn\nwait 2\n" +
            "click UIRoot/Camera/ArenakingArenaHall/OnGUIShowCardGroupChg\nwait 1\n" +
            "drag " + Row + " 0 200\nwait 1\nclick " + Row + "/OnClickItem\nwait 2\nshow\n" +
            // Deck 2's editor: re-roll the centred card's skills, pick the first, add Squire, save; then reset the draft.
            "click UIRoot/Camera/ArenakingArenaHall/OnGUIShowGroupSet\nwait 2\nclick UIRoot/Camera/ArenakingConfigureCard/OnGUIClickSetSkill\nwait 2\n" +
            "click UIRoot/Camera/ArenakingSetSkill/OnUpdateSkill\nwait 1\nshow\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\n" +
            "click UIRoot/Camera/ArenakingSetSkill/m_skillEle/0/OnClickSelect\nshow\nclick UIRoot/Camera/ArenakingSetSkill/OnSaveSkill\nwait 2\n" +
            "click UIRoot/Camera/ArenakingConfigureCard/m_parentCardLoop/1/OnClick\nwait 1\nclick UIRoot/Camera/ArenakingConfigureCard/SaveButton\nwait 2\nshow\n" +
            "click UIRoot/Camera/ArenakingArenaHall/OnResetGroup\nwait 1\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 3\nshow\n" +
            "click UIRoot/Camera/ArenakingArenaHall/OnGetCard\nwait 2\nclick UIRoot/Camera/ArenakingGetCard/OnGetNewCard\nwait 2\nshow");
        string[] shows = output.Split("> show");
        string shown = shows[1] + shows[2];
        // The drafted deck of the server's arena-king group, the war zone, the picked opponent and the points won.
        Assert.Contains("m_UICardGroupElements/2/m_transCardParent/CardSmall(Clone)/label_name = \"Savage Brute\"", shown);
        Assert.Contains("GetOpponent/m_warzonename1 = \"War zone 1\"", shown);
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.30 Norrin\"", shown);
        Assert.Contains("Battle_Result_MsgBox/m_labelPoints = \"25\"", shown);
        // The rank rewards by rank range, then the war zones' rewards from the highest zone down.
        Assert.Contains("ArenakingRankAwards/m_Rankparent/001/m_labelRankNum = \"2~10\"", shown);
        Assert.Contains("ArenakingRankAwards/m_Rankparent/002/m_lblAwardCount = \"x 12000\"", shown);
        // Zone 2's ranking; the log's replay: the player against Mirel.
        Assert.Contains("ArenakingRank/m_warZone = \"War zone 2\"", shows[3]);
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.28 Mirel\"", shows[3]);
        // Deck 2 switched to on the server: the hall shows its cards.
        Assert.Contains("m_UICardGroupElements/0/m_transCardParent/CardSmall(Clone)/label_name = \"Frost Drake\"", shows[4]);
        // The re-roll's price from the server's skill offer and the player's gems; the re-rolled offer; the saved deck with Squire added.
        Assert.Contains("Agree_Cancel_MsgBox/info = \"Re-roll the offered skills for 10 gems? You have 100 gems.\"", shows[5]);
        Assert.Contains("ArenakingSetSkill/m_skillEle/0/m_strName = \"Heal\"", shows[6]);
        Assert.Contains("m_UICardGroupElements/2/m_transCardParent/CardSmall(Clone)/label_name = \"Squire\"", shows[7]);
        Assert.Contains("ArenakingArenaHall/m_LabelCash = \"90\"", shows[7]);
        // After the reset the hall shows the server's first deck again: the switch and the saved deck are gone.
        Assert.Contains("m_UICardGroupElements/2/m_transCardParent/CardSmall(Clone)/label_name = \"Savage Brute\"", shows[8]);
        Assert.DoesNotContain("Frost Drake", shows[8]);
        // The extra draw offers the server's three cards.
        Assert.Contains("ArenakingGetCard/m_animationCards/0/CardMiddle(Clone)/label_name = \"War Chieftain\"", shows[9]);
    }

    [Fact]
    public void PeakArenaCollectsTheHourlyRewardBuysInTheShopAndReplaysARecord()
    {
        const string Shop = "UIRoot/Camera/PeakArenaExchangeInterface/";
        const string Conf = "UIRoot/Camera/PeakArenaConfigure/";
        string output = JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnClickPeakArena\nwait 2\n" +
            "click UIRoot/Camera/PeakArenaInterface/OnBtnGetAwards\nwait 2\nshow\n" +
            "click UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click UIRoot/Camera/PeakArenaInterface/OnBtnAward\nwait 2\n" +
            "click " + Shop + "m_Items/0/OnClick\nwait 1\nshow\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow\n" +
            "click " + Shop + "OnBtnBack\nwait 1\n" +
            // Defence group 2 edited (two cards added) and saved; the arena info asked again holds it.
            "click UIRoot/Camera/PeakArenaInterface/OnBtnChange\nwait 2\nclick " + Conf + "OnBtnTeam2\nclick " + Conf + "OnBtnEditCard\nwait 2\n" +
            "click UIRoot/Camera/SetCardRune/m_parentCardLoop/4/OnClick\nclick UIRoot/Camera/SetCardRune/m_parentCardLoop/7/OnClick\n" +
            "click UIRoot/Camera/SetCardRune/SaveButton\nwait 2\nclick " + Conf + "OnBtnBack\nwait 2\n" +
            "click UIRoot/Camera/PeakArenaInterface/OnBtnChange\nwait 2\nclick " + Conf + "OnBtnTeam2\nshow\nclick " + Conf + "OnBtnBack\nwait 1\n" +
            "click UIRoot/Camera/PeakArenaInterface/OnBtnChallenge\nwait 1\n" +
            "click UIRoot/Camera/PeakArenaChallengeInterface/OnClickRecords\nwait 2\n" +
            "click UIRoot/Camera/PeakArenaRecords/m_objGrids/000/OnClickPlay\nwait 10\nshow");
        Assert.Contains("PeakArenaInterface/currentRank = \"128\"", output);
        Assert.Contains("PeakArenaInterface/currentAward = \"15 per hour\"", output);
        Assert.Contains("Alpha_MsgBox/info = \"Reward received.\"", output);
        // The shop's goods named from the card table; buying the first takes its price from the 300 arena coins.
        Assert.Contains(Shop + "m_Items/1/m_labelName = \"Forest Archer\"", output);
        Assert.Contains("Agree_Cancel_MsgBox/info = \"Exchange arena coins for [FF0000]Savage Brute?\"", output);
        Assert.Contains(Shop + "m_objCoin = \"100\"", output);
        Assert.Contains(Conf + "cards/2/m_transCardParent/CardSmall(Clone)/label_name = \"Frost Drake\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains("PeakArenaInterface/totalAward = \"0\"", shown);
        Assert.Contains("OpponentFighter/m_pobjLabelNickName = \"Lv.41 Jory\"", shown);
        Assert.Contains("window UIRoot/Camera/Battle_Result_MsgBox (Battle_Result_MsgBox)", shown);
    }
}
