using System.Linq;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>The Cards jobs driven from the main screen as a player would.</summary>
public class JobsCardsTests
{
    const string Room = "click UIRoot/Camera/MainInterface/m_buttonStrength\nwait 1\nclick UIRoot/Camera/StrengthenMainInterface/";
    const string Pick = "click UIRoot/Camera/SelectBase/m_SelectList/m_parentGrid/";
    const string Ok = "/OnClick\nclick UIRoot/Camera/SelectBase/OnGUIClickOk\nwait 2\n";

    [Fact]
    public void DeckBuiltWithAnOwnedCardShowsTheNewTotals()
    {
        const string W = "UIRoot/Camera/CardGroup/", Set = "UIRoot/Camera/CardsRunesSet/";
        const string Row = "UIRoot/Camera/SelectGroup/m_Draggablepanel/m_ParentGrid/m_objElement(Clone)#2";
        string output = JobHarness.Run("click UIRoot/Camera/MainInterface/ButtonCardGroup\nwait 2\nshow\n" +
            "click " + W + "OnGUIShowGroupSet\nwait 3\nclick " + Set + "OnGUIClickSoft\nwait 1\n" +
            "drag " + Row + " 0 400\nwait 1\nclick " + Row + "/OnClickItem\nwait 1\n" +
            "click " + Set + "m_parentCardLoop/6/OnClick\nwait 1\nshow\n" +
            "click " + Set + "SaveButton\nwait 3\nshow");
        // The third sort, "Attack, high to low": the game walks its attack-sorted list from the front.
        var atk = Regex.Matches(output, @"m_parentCardLoop/\d+/CardMiddle\(Clone\)/label_atk = ""(\d+)""");
        Assert.Equal("121 176 230 300 320 320 400", string.Join(" ", atk.Cast<Match>().Take(7).Select(m => m.Groups[1].Value)));
        // Attack of the server's four deck cards at their levels: 121 + 176 + 400 + 320.
        Assert.Contains(W + "m_UICardUserInfo/m_uilabAck = \"1017\"", output);
        // The added card's cost on top of the deck's 23.
        Assert.Contains(Set + "m_UICardPlaceMain/m_uilabNowCost = \"29\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains(W + "m_UICardMain/m_UICardGroupElements/4/m_transCardParent/CardSmall(Clone)/label_level = \"10\"", shown);
        Assert.Contains(W + "m_UICardUserInfo/m_uilabAck = \"1337\"", shown);
    }

    [Fact]
    public void EnhancePricesTheMaterialAndShowsTheNewLevel()
    {
        const string W = "UIRoot/Camera/CardRuneMsg/";
        const string Box = "click UIRoot/Camera/SelectBase/";
        // The targets: all cards, then "only cards in decks"; then "select all" of the materials (the one that may go: card 3).
        string output = JobHarness.Run(Room + "OnClickCardStrengthen\nwait 2\n" +
            "click " + W + "OnClickSelectCard\nwait 2\nshow\n" + Box + "m_objCheckBox\nwait 1\nshow\n" + Pick + "1" + Ok +
            "click " + W + "OnClickSelectMaterial\nwait 2\n" + Box + "m_AllSelect\n" + Box + "OnGUIClickOk\nwait 2\nshow\n" +
            "click " + W + "OnButtonStrengthen\nwait 3\nshow");
        string[] picker = output.Split("> show");
        Assert.Contains("m_parentGrid/3/", picker[1]);
        Assert.Contains("SelectBase/m_stringIDLab2 = \"0 selected\"", picker[1]);
        Assert.Contains("m_parentGrid/2/", picker[2]);
        Assert.DoesNotContain("m_parentGrid/3/", picker[2]);
        Assert.Contains(W + "m_uilabPrice = \"70\"", output);
        // Squire from level 1 to the server's level 2: attack 121 -> 132, 10 of 80 exp into level 2.
        string shown = JobHarness.LastShow(output);
        Assert.Contains("m_StrengthenCardObj(Clone)/m_labelAttack2 = \"132\"", shown);
        Assert.Contains("StrengthenResult/m_labeExpNum = \"10/80\"", shown);
    }

    [Fact]
    public void PowerPromoteAddsTheForceToTheCardsAttack()
    {
        const string W = "UIRoot/Camera/EnhanceCard/";
        string output = JobHarness.Run(Room + "OnClickPowerPromote\nwait 2\nclick " + W + "SelectCard\nwait 2\n" +
            Pick + "4" + Ok + "show\nclick " + W + "OnClickUpgrade\nwait 3\nshow");
        // Level-15 attack 400 plus the next force level's 20.
        Assert.Contains(W + "m_labNextValue = \"420\"", output);
        Assert.Contains("m_EnhanceCardObj(Clone)/m_labelAttack2 = \"420\"", JobHarness.LastShow(output));
    }

    [Fact]
    public void EvolutionShowsTheNewSkill()
    {
        const string W = "UIRoot/Camera/CardEvolutionWash/";
        const string Super = "UIRoot/Camera/SuperClear/";
        // Super-wash first (its button does nothing until a card is chosen): the card the server lists (4) gets the server's new skill;
        // a second wash is more than the 2000 coins left.
        string output = JobHarness.Run(Room + "OnClickSuperClear\nwait 2\nclick " + Super + "m_pobjButtonClearon\nclick " + Super + "SelectCard\nwait 2\n" + Pick + "4" + Ok +
            "click " + Super + "m_pobjButtonClearon\nwait 6\nshow\nclick UIRoot/Camera/StrengthenResult/OnClickBackButton\nwait 1\n" +
            "click " + Super + "m_pobjButtonClearon\nwait 1\nclick UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nclick " + Super + "OnClose\nwait 1\n" +
            "click UIRoot/Camera/StrengthenMainInterface/m_buttonEvolution\nwait 2\nclick " + W + "OnClickSelectCard\nwait 2\n" +
            // A pair previewed, then a mode switch there and back: the base card alone asks for the material.
            Pick + "5" + Ok + "click " + W + "OnClickSelectMaterial\nwait 2\n" + Pick + "6" + Ok + "click " + W + "OnWash\nclick " + W + "OnEvolution\nwait 1\n" +
            "click " + W + "OnClickSelectCard\nwait 2\n" + Pick + "5" + Ok + "click " + W + "OnButtonPreview\nwait 2\nshow\nclick UIRoot/Camera/Alpha_MsgBox/OnClick\nwait 1\n" +
            "click " + W + "OnClickSelectMaterial\nwait 2\n" + Pick + "6" + Ok + "show\n" +
            "click " + W + "OnButtonEvolution\nwait 3\nshow\nerrors");
        Assert.Contains("m_WashObj(Clone)/m_labelSkilE2 = \"Heal\"", output);
        Assert.Contains("Alpha_MsgBox/info = \"Not enough coins.\"", output);
        Assert.Contains(W + "m_coins = \"2000\"", output);
        string alone = output.Split("> show")[3];
        Assert.Contains("Alpha_MsgBox/info = \"Choose one material card.\"", alone);
        Assert.DoesNotContain("(StrengthenResult)", alone);
        // The server's new skill id, named from the skill table.
        Assert.Contains("m_EvolutionObj(Clone)/m_labelSkilE2 = \"Heal\"", JobHarness.LastShow(output));
        Assert.Contains("errors: none", JobHarness.LastShow(output));
    }

    [Fact]
    public void ComposePaysTheChipsCoins()
    {
        const string W = "UIRoot/Camera/FragCompose/";
        string output = JobHarness.Run(Room + "m_buttonCompose\nwait 2\nshow\n" +
            "click " + W + "m_objGrid/m_FragMaterialCard(Clone)/OnClickItem\nclick " + W + "OnCompose\nwait 1\nshow\n" +
            // Decomposing a card gives 6 Savage Brute chips: the list shows the account's count again.
            "click " + W + "OnBackButton\nwait 2\nclick UIRoot/Camera/StrengthenMainInterface/m_buttonDecompose\nwait 2\nclick UIRoot/Camera/FragDecompose/OnClickSelectCard\nwait 2\n" +
            Pick + "7" + Ok + "click UIRoot/Camera/FragDecompose/OnDecompose\nwait 3\nclick UIRoot/Camera/FragResult/OnBackButton\nwait 2\n" +
            "click UIRoot/Camera/FragDecompose/OnBackButton\nwait 2\nclick UIRoot/Camera/StrengthenMainInterface/m_buttonCompose\nwait 2\nshow");
        Assert.Contains("m_FragMaterialCard(Clone)/m_ChipNum = \"12/10\"", output);
        // The server's count after the compose spent 10 chips.
        string composed = output.Substring(0, output.LastIndexOf("> show", System.StringComparison.Ordinal));
        Assert.Contains(W + "m_objMyCoin = \"4500\"", JobHarness.LastShow(composed));
        Assert.Contains("m_FragMaterialCard(Clone)/m_ChipNum = \"2/10\"", JobHarness.LastShow(composed));
        Assert.Contains("m_FragMaterialCard(Clone)/m_ChipNum = \"8/10\"", JobHarness.LastShow(output));
    }

    [Fact]
    public void SellCreditsTheCardsPrice()
    {
        const string W = "UIRoot/Camera/SellInterface/";
        string output = JobHarness.Run(Room + "OnClickSell\nwait 2\nclick " + W + "OnSelectCard\nwait 2\n" +
            Pick + "3" + Ok + "show\nclick " + W + "OnSell\nwait 305\nclick " + W + "OnSelectCard\nwait 2\nshow");
        Assert.Contains(W + "m_uilabPrice = \"300\"", output);
        string shown = JobHarness.LastShow(output);
        Assert.Contains(W + "m_uilabCoin = \"5300\"", shown);
        // Still the account's after the game's five-minute user info refresh.
        Assert.Contains("MainInterface/m_pobjCoinLabel = \"5300\"", shown);
        // The sold card has left the account's cards.
        Assert.DoesNotContain("m_parentGrid/3/", shown);
    }
}
