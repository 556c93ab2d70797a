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
            "click UIRoot/Camera/Store_MsgBox/OnSureButton\nwait 2\n" +
            "click UIRoot/Camera/CardRuneBornInterface/OnClickSkipButton\nwait 2\nshow"));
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
    public void RechargeOpensWithTheAccountsGemsAndNoPayment()
    {
        string shown = JobHarness.LastShow(JobHarness.Run("click " + Main + "OnClickBuyGem\nwait 3\nshow"));
        Assert.Contains("UIRoot/Camera/Recharge/m_CashNum = \"100\"", shown);
        // No payment service here: the passport refuses, nothing is bought.
        Assert.Contains("The account server does not offer this service.", shown);
    }

    [Fact]
    public void FirstRechargePanelShowsTheServersAward()
    {
        string shown = JobHarness.LastShow(JobHarness.Run("click " + Main + "m_firstPayPanel/OnClickBtnFirstPay\nwait 2\nshow"));
        Assert.Contains("m_firstPayPanel/m_bigAward/m_labName = \"Forest Archer\"", shown);
    }

    [Fact]
    public void MuseVisitGivesTheServersRuneAndSellingShowsTheResult()
    {
        string shown = JobHarness.Run("click " + Main + "OnClickTemple\nwait 2\n" +
            "click UIRoot/Camera/muse_main/OnClickMuse\nwait 2\nshow\n" +
            "click UIRoot/Camera/muse_main/OnClickHandle\nwait 2\nshow",
            s => { var a = s.FindByName("tester"); a.UserInfo["Level"] = 21; a.UserInfo["OnCard"] = "0000-00-00 00:00:00"; });
        // The visit's coins and rune from the server; the deal's result box lists what was kept.
        Assert.Contains("muse_main/m_labelCoins = \"4800\"", shown);
        Assert.Contains("muse_main/m_objPieces/0/m_strLabelName = \"Thunder Rune\"", shown);
        Assert.Contains("ShowHandleResult/m_objGrid/0_1/Label = \"[ffffff]Thunder Rune[-]\t[ffffff]* 1[-]\"", JobHarness.LastShow(shown));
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
}
