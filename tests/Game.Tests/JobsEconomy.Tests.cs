using Xunit;

/// <summary>The Economy jobs (J43-J52) driven from the main screen as a player would.</summary>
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
    public void GiftCodeRedeemsTheServersReward()
    {
        string shown = JobHarness.LastShow(JobHarness.Run("click " + Main + "OnShop\nwait 2\n" +
            "click " + Store + "m_ObjInter\nwait 1\n" +
            "type UIRoot/Camera/Agree_Cancel_Input_MsgBox/m_input GIFT2024\n" +
            "click UIRoot/Camera/Agree_Cancel_Input_MsgBox/OnSureButton\nwait 3\nshow",
            s => s.FindByName("tester").UserInfo["gscode"] = "true"));
        Assert.Contains("Icon_Brief(Clone)/m_pobjLabelDiscp = \"Forest Archer\"", shown);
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
    public void MuseVisitGivesTheServersRuneAndSellingShowsTheResult()
    {
        string shown = JobHarness.Run("click " + Main + "OnClickTemple\nwait 2\n" +
            "click UIRoot/Camera/muse_main/OnClickMuse\nwait 2\nshow\n" +
            "click UIRoot/Camera/muse_main/OnClickHandle\nwait 2\nshow\n" +
            "click UIRoot/Camera/ShowHandleResult/OnClick\nclick UIRoot/Camera/muse_main/OnClickExchange\nwait 2\nshow",
            s => { var a = s.FindByName("tester"); a.UserInfo["Level"] = 21; a.UserInfo["OnCard"] = "0000-00-00 00:00:00"; });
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
    public void WorshipHonoursATopPlayerForTheServersPrize()
    {
        const string W = "UIRoot/Camera/WorshipInterface/m_szobjWorships/";
        string shown = JobHarness.LastShow(JobHarness.Run("click " + Main + "OnClickWorship\nwait 2\n" +
            "click " + W + "1/OnClickWorship\nwait 2\nshow"));
        Assert.Contains(W + "0/m_pobjScore = \"85%\"", shown);
        Assert.Contains(W + "1/m_pobjCount = \"Honoured 5 times today\"", shown);
        Assert.Contains("WorshipPrize/m_pobjContent/m_pobjLabelDiscp = \"X 2\"", shown);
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
            "click " + C + "OnClickExchange\nshow");
        // The event's target card, its materials with held/needed counts, and the exchange ordinal.
        Assert.Contains(C + "m_Cycle/m_objGrids/000/m_labelName = \"Herald of Friends\"", shown);
        Assert.Contains(C + "m_objGridsMetrial/000001/m_labelCount = \"1/1\"", shown);
        Assert.Contains(C + "m_btnInfo = \"Exchange card no. 1\"", shown);
        Assert.Contains("CardRuneBornInterface/effectCamera/locator_card/CardBig(Clone)/label_name = \"Herald of Friends\"", JobHarness.LastShow(shown));
    }

    [Fact]
    public void PlaygroundBuysTokensPlaysARouletteRoundAndSpendsTheWinOnAPrize()
    {
        const string P = "UIRoot/Camera/PlayGroundInterface/", R = "UIRoot/Camera/Roulette/", E = "UIRoot/Camera/ExchangeAwardInterface/";
        string shown = JobHarness.Run("click " + Main + "OnClickGame\nwait 2\nclick " + P + "OnAddToken\nwait 1\nshow\n" +
            "click " + P + "AddTokenInterface(Clone)/OnSureButton\nwait 2\nshow\n" +
            "click " + P + "m_Grid/000/OnClickItem\nwait 2\nclick " + R + "BetPanel/m_pobjBetButtonRoot/Bet103/OnClick\n" +
            "click " + R + "BetPanel/m_pobjConfirmButton\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 1\nshow\n" +
            "wait 32\nshow\nclick UIRoot/Camera/RoulettePrize/OnClick\nclick " + R + "OnClickQuit\nwait 2\n" +
            "click " + P + "OnClickRank\nwait 2\nshow\nclick UIRoot/Camera/TokenRankInterface/OnClickBack\nwait 1\n" +
            "click " + P + "OnClickExchange\nwait 2\nclick " + E + "m_Grid/001/OnClickItem\nclick " + E + "OnClickBuy\nwait 2\nshow");
        Assert.Contains(P + "m_Grid/000/m_strlabelTitle = \"Roulette\"", shown);
        Assert.Contains(P + "m_Grid/000/m_strlabelPersons = \"12 playing now\"", shown);
        // 10 gems at the hall's rate of 10 give 100 tokens.
        Assert.Contains(P + "AddTokenInterface(Clone)/m_labelToken = \"100\"", shown);
        Assert.Contains(P + "m_labelToken = \"220\"", shown);
        Assert.Contains(P + "m_labelCash = \"90\"", shown);
        // 10 tokens bet on slot 103; the wheel stops on the server's 103, which pays 90.
        Assert.Contains(R + "BetPanel/m_pobjBetButtonRoot/Bet103/m_pobjBetCount = \"10\"", shown);
        Assert.Contains(R + "m_pobjTokens = \"210\"", shown);
        Assert.Contains("RoulettePrize/m_pobjContent/m_pobjLabelTitle = \"You won tokens!\"", shown);
        Assert.Contains("RoulettePrize/m_pobjContent/m_pobjNumber = \"90\"", shown);
        Assert.Contains(R + "m_pobjTokens = \"300\"", shown);
        Assert.Contains("TokenRankInterface/m_Grid/000/m_strlabelName = \"Brenna\"", shown);
        Assert.Contains("TokenRankInterface/m_labelTokens = \"300\"", shown);
        // The prize list names the card prize from the card table; the 100-token coin prize is bought.
        string end = JobHarness.LastShow(shown);
        Assert.Contains(E + "m_Grid/000/m_strlabelTitle = \"Moon Huntress\"", end);
        Assert.Contains(E + "m_labelTokens = \"200\"", end);
        Assert.Contains("Alpha_MsgBox/info = \"Prize exchanged.\"", end);
    }

    [Fact]
    public void LegionListShowsTheServersLegionsAndAppliesToTheChosenOne()
    {
        const string L = "UIRoot/Camera/LegionTab/m_objLegionListInterface/";
        const string Row = L + "m_objListAnchor/m_objLegionListPrefab(Clone)/List/Grid/LegionPanel1/";
        string shown = JobHarness.Run("click " + Main + "OnSociety\nwait 1\n" +
            "click UIRoot/Camera/SocietyMainInterface/OnClickLegionButton\nwait 2\nshow\n" +
            "click " + Row + "OnClick\nclick " + L + "OnClickApply\nwait 2\nshow",
            s => s.FindByName("tester").UserInfo["Level"] = 21);
        Assert.Contains(Row + "m_objLegionName = \"Silver Owls\"", shown);
        Assert.Contains(Row + "m_objCapitalName = \"Brenna\"", shown);
        Assert.Contains(L + "m_objPageLabel = \"1/1\"", shown);
        Assert.Contains("Alpha_MsgBox/info = \"Request sent.\"", JobHarness.LastShow(shown));
    }
}
