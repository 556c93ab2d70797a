using Xunit;

/// <summary>The Economy jobs driven from the main screen as a player would.</summary>
public class JobsEconomyTests
{
    const string Main = "UIRoot/Camera/MainInterface/";
    const string Store = "UIRoot/Camera/UIStore/";

    [Fact]
    public void StoreBuysAPackAndRevealsTheDrawnCard()
    {
        string shown = JobHarness.LastShow(JobHarness.Run("click " + Main + "OnShop\nwait 2\n" +
            "click " + Store + "m_UIGrid/m_GoodsElement(Clone)/OnClickGood\nwait 1\n" +
            "click UIRoot/Camera/Store_MsgBox/OnSureButton\nwait 3\nshow"));
        // The pack's coin price taken from 5000, the day's count raised, the server's card shown.
        Assert.Contains(Store + "m_labelCoins = \"4000\"", shown);
        Assert.Contains("m_lableTxt = \"One random 1-3 star card. Bought 1 today.\"", shown);
        Assert.Contains("UIStoreContinueBuy/m_UIGrid/m_StoreCard(Clone)/m_labelName = \"Forest Archer\"", shown);
    }

    [Fact]
    public void GiftCodeRefusesAnUnknownCodeAndRedeemsTheServersOne()
    {
        const string Box = "UIRoot/Camera/Agree_Cancel_Input_MsgBox/";
        string output = JobHarness.Run("click " + Main + "OnShop\nwait 2\n" +
            "click " + Store + "m_ObjInter\nwait 1\ntype " + Box + "m_input WRONG1\nclick " + Box + "OnSureButton\nwait 3\nshow\n" +
            "click UIRoot/Camera/Alpha_MsgBox/OnClick\nclick " + Store + "m_ObjInter\nwait 1\n" +
            "type " + Box + "m_input GIFT2024\nclick " + Box + "OnSureButton\nwait 3\nshow\nerrors");
        // The unknown code gets the game's error box and no reward; the server's code its card.
        string refused = output.Substring(0, output.LastIndexOf("> show", System.StringComparison.Ordinal));
        Assert.Contains("window UIRoot/Camera/Alpha_MsgBox (Alpha_MsgBox)", refused);
        Assert.DoesNotContain("Icon_Brief", refused);
        Assert.Contains("Icon_Brief(Clone)/m_pobjLabelDiscp = \"Forest Archer\"", JobHarness.LastShow(output));
        Assert.Contains("errors: none", output);
    }

    [Fact]
    public void RechargeListsThePassportsProductsAndEndsUnpaid()
    {
        const string Goods = "UIRoot/Camera/Recharge/m_ExUIMenuGroups/m_GridGoods/";
        string shown = JobHarness.Run("click " + Main + "OnClickBuyGem\nwait 3\nshow\n" +
            "click " + Goods + "1_Goods/OnClickItem\nwait 1\n" +
            "click UIRoot/Camera/Recharge_MsgBox/OnSureButton\nwait 3\nshow");
        // The pay channel's products from the passport, the game server's text for one of them.
        Assert.Contains(Goods + "0_Goods/m_labelDescribe_PP = \"CNY 6 buys 60 gems\"", shown);
        Assert.Contains(Goods + "1_Goods/m_labelDescribeEx_GS = \"+30 bonus gems\"", shown);
        // No payment service here: the purchase fails and nothing is bought.
        string end = JobHarness.LastShow(shown);
        Assert.Contains("Alpha_MsgBox/info = \"The purchase failed.\"", end);
        Assert.Contains("UIRoot/Camera/Recharge/m_CashNum = \"100\"", end);
    }

    [Fact]
    public void FirstRechargeAwardShownAndSalaryClaimedIntoTheAccount()
    {
        string shown = JobHarness.Run("click " + Main + "m_firstPayPanel/OnClickBtnFirstPay\nwait 2\nshow\n" +
            "click " + Main + "m_firstPayPanel/OnClickCloseFirstPay\nclick " + Main + "AwardHint\nwait 2\nshow\n" +
            "click UIRoot/Camera/AwardInterface/OnClickReceive\nwait 2\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nwait 2\nshow");
        Assert.Contains("m_bigAward/m_labName = \"Forest Archer\"", shown);
        Assert.Contains("AwardInterface/m_labelCount = \"2/100\"", shown);
        // The salaries' coins and gems added to the account's 5000 and 100.
        string end = JobHarness.LastShow(shown);
        Assert.Contains(Main + "m_pobjCoinLabel = \"5500\"", end);
        Assert.Contains(Main + "m_pobjGemLabel = \"120\"", end);
    }

    [Fact]
    public void WelfareSignInAndConsecutiveLoginShowTheirRewardsAndClaimOne()
    {
        const string Tabs = "UIRoot/Camera/NoticeTabInterface/", Level = Tabs + "m_welfare/m_scriptLevelWelfare/";
        string output = JobHarness.Run("click " + Main + "OnClickActivity\nwait 2\nclick " + Tabs + "OnClickWelfare\nwait 2\n" +
            "click " + Level + "m_objBtn\nwait 2\nshow\nclick UIRoot/Camera/Slider_MsgBox\nwait 1\nclick UIRoot/Camera/Slider_MsgBox\nwait 1\nclick " + Tabs + "OnClickSignAward\nwait 2\nshow\n" +
            "click UIRoot/Camera/UserSignAwardInterface/OnClick\nclick " + Tabs + "OnClickClose\nwait 1\nclick " + Main + "m_objLastingLogin\nwait 2\n" +
            "click UIRoot/Camera/LastingLogin/m_DynamisObj/m_objGrid/m_objPrefab(Clone)#1/m_objlinqu\nwait 2\nshow\nerrors");
        // The level-10 gift claimed (its coins in the box), the level-20 one next; the pay row waits for a recharge.
        Assert.Contains("Coin_Brief(Clone)/m_pobjLabelDiscp = \"2000\"", output);
        Assert.Contains(Level + "m_LabelTitle = \"Level 20 gift\"", output);
        Assert.Contains(Tabs + "m_welfare/m_Grid/000/m_LabelTitle = \"First recharge\"", output);
        // The calendar's fifth day is the server's card.
        Assert.Contains(Tabs + "m_signAward/m_objGrid/005/m_tranCardRuneParent/CardHead(Clone)/label_name = \"Forest Archer\"", output);
        // The second login's 20 gems claimed: the account's 100 plus the level gift's 20 and these 20.
        string shown = JobHarness.LastShow(output);
        Assert.Contains("LastingLogin/m_DynamisObj/m_objGrid/m_objPrefab(Clone)#1/m_labelRes = \"20 x [FFD26E]Gems[-]\"", shown);
        Assert.Contains(Main + "m_pobjGemLabel = \"140\"", shown);
        Assert.Contains("errors: none", output);
    }

    [Fact]
    public void MuseVisitGivesTheServersRuneAndSellingShowsTheResult()
    {
        string shown = JobHarness.Run("click " + Main + "m_buttonMuse\nwait 2\n" +
            "click UIRoot/Camera/muse_main/OnClickMuse\nwait 2\nshow\n" +
            "click UIRoot/Camera/muse_main/OnClickHandle\nwait 2\nshow\n" +
            "click UIRoot/Camera/ShowHandleResult/OnClick\nclick UIRoot/Camera/muse_main/OnClickExchange\nwait 2\nshow",
            s => s.FindByName("tester").UserInfo["OnCard"] = "0000-00-00 00:00:00");
        // The visit's coins and rune from the server; the deal's result box lists what was kept.
        Assert.Contains("muse_main/m_labelCoins = \"4800\"", shown);
        Assert.Contains("muse_main/m_objPieces/0/m_strLabelName = \"Thunder Rune\"", shown);
        Assert.Contains("ShowHandleResult/m_objGrid/0_1/Label = \"[ffffff]Thunder Rune[-]\t[ffffff]* 1[-]\"", shown);
        // The exchange counter shows the fragments the server holds for the account.
        string exchange = JobHarness.LastShow(shown);
        Assert.Contains("ExChange/m_objGrids/000/m_LabelRuneName = \"Gold fragment\"", exchange);
        Assert.Contains("ExChange/m_labChip1 = \"12\"", exchange);
    }

    [Fact]
    public void WorshipHonoursATopPlayerTwiceClosingEachPrizeBox()
    {
        const string W = "UIRoot/Camera/WorshipInterface/m_szobjWorships/";
        const string Worship = "click " + W + "1/m_pobjWorshipButton\nwait 2\nshow\nclick UIRoot/Camera/WorshipPrize\nwait 2\nshow\n";
        string output = JobHarness.Run("click " + Main + "OnClickWorship\nwait 2\n" + Worship + Worship + "errors");
        Assert.Contains(W + "0/m_pobjScore = \"85%\"", output);
        Assert.Contains("WorshipPrize/m_pobjContent/m_pobjLabelDiscp = \"X 2\"", output);
        // Each prize box slides out and the reloaded list counts the honour.
        Assert.Contains(W + "1/m_pobjCount = \"Honoured 6 times today\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains(W + "1/m_pobjCount = \"Honoured 7 times today\"", shown);
        Assert.DoesNotContain("WorshipPrize", shown);
        Assert.Contains("errors: none", output);
    }

    [Fact]
    public void ActivityBoardListsTheServersEventsAtServerTime()
    {
        string shown = JobHarness.LastShow(JobHarness.Run("click " + Main + "OnClickActivity\nwait 2\nshow"));
        const string Board = "UIRoot/Camera/NoticeTabInterface/m_activity/";
        // One entry per event the server lists, and the clock the server's replies carry.
        Assert.Contains(Board + "m_objUIGrid/0001/OnClickDetail", shown);
        Assert.DoesNotContain(Board + "m_objUIGrid/0002/", shown);
        Assert.Contains(Board + "m_labelServerTime = \"" + System.DateTime.Now.ToString("yyyy/MM/dd"), shown);
    }

    [Fact]
    public void CollectCardExchangeShowsMaterialsAndComposesTheTarget()
    {
        const string C = "UIRoot/Camera/CollectCardsInterface/";
        string shown = JobHarness.Run("click " + Main + "OnClickCollectCards\nwait 2\nshow\n" +
            "click " + C + "ExchangeButton\nshow\nwait 2\nshow");
        // The event's target card, its materials with held/needed counts, and the exchange ordinal.
        Assert.Contains(C + "m_Cycle/m_objGrids/000/m_labelName = \"Herald of Friends\"", shown);
        Assert.Contains(C + "m_objGridsMetrial/000001/m_labelCount = \"1/1\"", shown);
        Assert.Contains(C + "ExchangeButton/m_btnInfo = \"Exchange card no. 1\"", shown);
        Assert.Contains("CardRuneBornInterface/effectCamera/locator_card/CardBig(Clone)/label_name = \"Herald of Friends\"", shown);
        // The materials spent, the button is disabled (its collider off) for the next one.
        Assert.Contains(C + "m_objGridsMetrial/000001/m_labelCount = \"0/1\"", JobHarness.LastShow(shown));
        Assert.DoesNotContain("button   " + C + "ExchangeButton\n", JobHarness.LastShow(shown));
    }

    [Fact]
    public void PlaygroundBuysTokensPlaysARouletteRoundAndSpendsTheWinOnAPrize()
    {
        const string P = "UIRoot/Camera/PlayGroundInterface/", R = "UIRoot/Camera/Roulette/", E = "UIRoot/Camera/ExchangeAwardInterface/";
        const string Buy = "click UIRoot/Camera/Alpha_MsgBox/OnClick\nclick " + E + "m_Grid/000/OnClickItem\nclick " + E + "OnClickBuy\nwait 2\n";
        string shown = JobHarness.Run("click " + Main + "OnClickGame\nwait 2\nclick " + P + "OnAddToken\nwait 1\nclick " + P + "AddTokenInterface(Clone)/OnClickRight\nshow\n" +
            "click " + P + "AddTokenInterface(Clone)/OnSureButton\nwait 2\nshow\n" +
            "click " + P + "m_Grid/000/OnClickItem\nwait 2\nclick " + R + "BetPanel/m_pobjBetButtonRoot/Bet103/OnClick\n" +
            "click " + R + "BetPanel/m_pobjConfirmButton\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 1\nshow\n" +
            "wait 32\nshow\nclick UIRoot/Camera/RoulettePrize/OnClick\nclick " + R + "OnMyRecords\nwait 2\nshow\n" +
            "click UIRoot/Camera/RouletteMyRecords/OnClickQuit\nwait 1\nclick " + R + "OnClickRecords\nwait 2\nshow\n" +
            "click UIRoot/Camera/RouletteRecords/OnClickBack\nwait 1\nclick " + R + "OnClickQuit\nwait 2\n" +
            "click " + P + "OnClickRank\nwait 2\nshow\nclick UIRoot/Camera/TokenRankInterface/OnClickBack\nwait 1\n" +
            "click " + P + "OnClickExchange\nwait 2\nclick " + E + "m_Grid/001/OnClickItem\nclick " + E + "OnClickBuy\nwait 2\nshow\n" + Buy + "show\n" + Buy + "show");
        Assert.Contains(P + "m_Grid/000/m_strlabelTitle = \"Roulette\"", shown);
        Assert.Contains(P + "m_Grid/000/m_strlabelPersons = \"12 playing now\"", shown);
        // 30 gems at the hall's rate of 10 give 300 tokens.
        Assert.Contains(P + "AddTokenInterface(Clone)/m_labelToken = \"300\"", shown);
        Assert.Contains(P + "m_labelToken = \"420\"", shown);
        Assert.Contains(P + "m_labelCash = \"70\"", shown);
        // 10 tokens bet on slot 103; the wheel stops on the server's 103, which pays 90.
        Assert.Contains(R + "BetPanel/m_pobjBetButtonRoot/Bet103/m_pobjBetCount = \"10\"", shown);
        Assert.Contains(R + "m_pobjTokens = \"410\"", shown);
        Assert.Contains("RoulettePrize/m_pobjContent/m_pobjLabelTitle = \"You won tokens!\"", shown);
        Assert.Contains("RoulettePrize/m_pobjContent/m_pobjNumber = \"90\"", shown);
        Assert.Contains(R + "m_pobjTokens = \"500\"", shown);
        // The player's round as the server kept it (bet, win), and the round's result in the recent results, named from the wheel.
        Assert.Contains("RouletteMyRecords/BetPanel/m_pobjBetButtonRoot/Bet103/m_pobjBetCount = \"10\"", shown);
        Assert.Contains("RouletteMyRecords/m_strLabelRight = \"Won 90 tokens\"", shown);
        Assert.Contains("RouletteRecords/m_Grid/000/m_strlabelName = \"Moon Huntress\"", shown);
        Assert.Contains("TokenRankInterface/m_Grid/000/m_strlabelName = \"Brenna\"", shown);
        Assert.Contains("TokenRankInterface/m_labelTokens = \"500\"", shown);
        // The prize list names the card prize from the card table; the 100-token coin prize, then the 250-token card (one of
        // today's two left) are bought; the card again is more than the 150 tokens left.
        Assert.Contains(E + "m_Grid/000/m_strlabelTitle = \"Moon Huntress\"", shown);
        Assert.Contains(E + "m_labelTokens = \"400\"", shown);
        Assert.Contains("Alpha_MsgBox/info = \"Prize exchanged.\"", shown);
        string end = JobHarness.LastShow(shown);
        Assert.Contains(E + "m_Grid/000/m_strlabelHint = \"Today: [ff0000]1 left[-]\"", end);
        Assert.Contains(E + "m_labelTokens = \"150\"", end);
        Assert.Contains("Alpha_MsgBox/info = \"Not enough tokens.\"", end);
    }

    [Fact]
    public void LegionListAppliesThenCreatesALegionSetsItsSloganAndAcceptsAnApplicant()
    {
        const string Tab = "UIRoot/Camera/LegionTab/";
        const string L = Tab + "m_objLegionListInterface/";
        const string Row = L + "m_objListAnchor/m_objLegionListPrefab(Clone)/List/Grid/LegionPanel1/";
        const string My = Tab + "m_objLegionMyLegionInterface/";
        const string Members = Tab + "m_objLegionMemberInterface/list/m_objGrids/";
        const string T = Tab + "m_objLegionTechInterface/";
        const string Coin = T + "m_objDonateCoinWindowPrefab(Clone)/";
        const string Funds = T + "m_objDonateResourceWindowPrefab(Clone)/";
        const string S = T + "m_objLegionShopPrefab(Clone)/";
        const string Up = Tab + "m_objUpgradeBadgeInterfacePrefab(Clone)/";
        string shown = JobHarness.Run("click " + Main + "OnSociety\nwait 1\n" +
            "click UIRoot/Camera/SocietyMainInterface/OnClickLegionButton\nwait 2\nshow\n" +
            "click " + L + "OnClickShowSearchUI\ntype " + L + "m_objSearchUI/m_objInputLabel Owl\nclick " + L + "OnClickShowSearchUI\nwait 2\nshow\n" +
            "click " + L + "OnClickBack\nwait 2\nclick " + Row + "OnClick\nclick " + L + "OnClickApply\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click " + L + "OnClickCreateLegion\nwait 1\n" +
            "type " + L + "m_objCreatelegionPrefab(Clone)/m_InputLegionName Night Ravens\n" +
            "click " + L + "m_objCreatelegionPrefab(Clone)/OnClickCreate\nwait 3\n" +
            "click " + My + "OnClickChangeSlogan\nwait 1\n" +
            "type " + Tab + "m_objChangeSloganInterfacePrefab(Clone)/input Fly by night.\n" +
            "click " + Tab + "m_objChangeSloganInterfacePrefab(Clone)/OnClickSure\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            "click " + Tab + "OnApply\nwait 2\n" +
            "click " + Tab + "m_objLegionApplyInterface/m_objGrids/LegionApply0/OnClick\n" +
            "click " + Tab + "m_objLegionApplyInterface/OnClickAgree\nwait 2\n" +
            "click " + Tab + "OnMember\nwait 2\nshow\n" +
            // Tech: 5000 coins to the forging tech, then 2000 to the legion funds.
            "click " + Tab + "OnTech\nwait 2\nclick " + T + "m_objGrids/000001/OnClick\nclick " + T + "OnClickDonate\nwait 1\n" +
            "click " + T + "m_objDateTypeWindowPrefabe(Clone)/OnClickType3\nwait 1\n" + string.Concat(System.Linq.Enumerable.Repeat("click " + Coin + "OnClickAdd\n", 5)) +
            "click " + Coin + "OnSureButton\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nclick " + Coin + "OnCancelButton\n" +
            "click " + T + "m_objDateTypeWindowPrefabe(Clone)/OnClickClose\nwait 2\n" +
            "click " + T + "m_objGrids/000000/OnClick\nclick " + T + "OnClickDonate\nwait 1\nclick " + Funds + "OnClickAdd\nclick " + Funds + "OnClickAdd\n" +
            "click " + Funds + "OnSureButton\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nclick " + Funds + "OnCancelButton\n" +
            // Shop: the Frost Drake for honor, then the wait cleared with gems.
            "click " + T + "OnClickLegionShop\nwait 2\nclick " + S + "m_objGrids/000002/OnClickExChange\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 2\nclick " + S + "OnClickCountDown\nwait 1\nshow\n" +
            "click UIRoot/Camera/Agree_Cancel_Buy_MsgBox/OnSureButton\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\n" +
            // Emblem: pick badge 7, then upgrade the frame.
            "click " + Tab + "OnMyLegion\nwait 2\nclick " + My + "OnClickChangeBadge\nwait 1\n" +
            "click " + Tab + "m_objChangeBadgeInterfacePrefab(Clone)/m_objGrids/badge0007\nclick " + Tab + "m_objChangeBadgeInterfacePrefab(Clone)/OnClickSave\nwait 2\n" +
            "show\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nclick " + Tab + "m_objChangeBadgeInterfacePrefab(Clone)/OnClickBack\n" +
            "click " + My + "OnClickUpgradeBadge\nwait 1\nshow\nclick " + Up + "OnClickUpgrade\nwait 2\nshow\n" +
            "click UIRoot/Camera/Alpha_MsgBox/OnClick\nclick " + Up + "OnClickBack\nwait 1\nclick " + My + "OnClickExitLegion\nwait 1\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow\n" +
            "click " + L + "OnClickCreateLegion\nwait 1\nshow",
            s => { var info = s.FindByName("tester").UserInfo; info["Coins"] = 10000; info["Cash"] = 1000; });
        Assert.Contains(Row + "m_objLegionName = \"Silver Owls\"", shown);
        Assert.Contains(Row + "m_objCapitalName = \"Brenna\"", shown);
        // Searched by a part of its name: the one legion found.
        Assert.Contains(Row.Replace("Panel1", "Panel0") + "m_objLegionName = \"Silver Owls\"", shown);
        Assert.Contains(L + "m_objPageLabel = \"1/1\"", shown);
        Assert.Contains("Alpha_MsgBox/info = \"Request sent.\"", shown);
        // The legion created with the typed name, headed by the player, with the slogan typed.
        Assert.Contains(My + "m_objLegionName = \"Night Ravens\"", shown);
        Assert.Contains(My + "m_objLegionCapitalName = \"Tester\"", shown);
        Assert.Contains(My + "m_objDuty = \"Leader\"", shown);
        Assert.Contains(My + "m_objSlogan = \"Fly by night.\"", shown);
        // The accepted applicant joins the members after the player.
        string[] shows = shown.Split("> show");
        Assert.Contains(Members + "00000/m_objName = \"Tester\"", shows[5]);
        Assert.Contains(Members + "00001/m_objName = \"Corin\"", shows[5]);
        Assert.Contains(Members + "00001/m_objDuty = \"Member\"", shows[5]);
        // The coins donated count toward the tech, the legion's contribution and funds, and the player's honor.
        Assert.Contains(T + "m_objSelectTechPro = \"5/100\"", shows[6]);
        Assert.Contains(T + "m_objLevelContribute = \"5\"", shows[7]);
        Assert.Contains(T + "m_objLegionResource = \"2000\"", shows[7]);
        // The card's 4 honor paid from the 5 earned; its wait costs the settings' gems to clear.
        Assert.Contains(S + "m_objHonour = \"1\"", shows[8]);
        Assert.Contains(S + "m_objCountDown = \"59:", shows[8]);
        Assert.Contains("Agree_Cancel_Buy_MsgBox/m_pobjLabel = \"End the wait for 10 gems?\"", shows[8]);
        Assert.Contains(S + "m_objCountDown = \"00:00:00\"", shows[9]);
        Assert.Contains("Alpha_MsgBox/info = \"Emblem changed.\"", shows[10]);
        Assert.Contains(Up + "m_objLine2 = \"Next level: 100 gems, 2 members, 5 contribution, 0 honor\"", shows[11]);
        Assert.Contains(Up + "m_objLine1 = \"Emblem level 2\"", shows[12]);
        Assert.Contains("Alpha_MsgBox/info = \"You have left the legion.\"", shows[13]);
        // The create window names the settings' level and gem cost.
        Assert.Contains(L + "m_objCreatelegionPrefab(Clone)/m_objLimit = \"Creating a legion needs level 20 and costs 200 gems.\"", shows[14]);
    }
}
