using System;
using System.Threading.Tasks;
using Xunit;

/// <summary>The two-player social jobs (friend duel, chat and blacklist) driven from the main screen.</summary>
[Collection("Players at once")]
public class JobsSocial2Tests
{
    const string Chat = "UIRoot/Camera/ChatUI(Clone)/";

    [Fact]
    public async Task ChatWorldAndWhisperBetweenTwoPlayersThenBlacklist()
    {
        Task<string> rival = null;
        string output = JobHarness.Run(
            "click UIRoot/Camera/MainInterface/m_pobjChatHints\nwait 20\n" +
            "type " + Chat + "m_pobjInput Hello from tester\nclick " + Chat + "OnSubmit\nuntil whispers to you: psst\nshow\n" +
            // The sender's name in the rival's line opens the rival's profile: block him, then open the blacklist.
            "click " + Chat + "m_pobjGrid/Message(Clone)/link\nwait 2\nclick UIRoot/Camera/PlayerInfo/OnClickAddToBlackList\n" +
            "click UIRoot/Camera/PlayerInfo/OnClickClose\nwait 2\nclick UIRoot/Camera/MainInterface/m_pobjChatHints\nwait 2\n" +
            "click " + Chat + "OnClickscreenShield\nwait 3\nshow",
            JobHarness.Rival("click UIRoot/Camera/MainInterface/m_pobjChatHints\nuntil Hello from tester\nshow\n" +
                "type " + Chat + "m_pobjInput Hi Tester\nclick " + Chat + "OnSubmit\n" +
                "click " + Chat + "m_pobjGrid/Message(Clone)/link\nwait 2\nclick UIRoot/Camera/PlayerInfo/OnClickChat\nwait 1\n" +
                "type " + Chat + "m_pobjInput psst\nclick " + Chat + "OnSubmit\nwait 3\nshow", t => rival = t, true));
        string chat = output.Substring(output.IndexOf("> show", StringComparison.Ordinal));
        // The rival's world line and his whisper, each with his name as a link.
        Assert.Contains("/text = \"【World】Tester：Hello from tester\"", chat);
        Assert.Contains("= \"：Hi Tester\"", chat);
        Assert.Contains("= \" whispers to you: psst\"", chat);
        Assert.Contains("/link = \"Rival\"", chat);
        string black = JobHarness.LastShow(output);
        Assert.Contains("BalckListInterface/m_objLabelBlackCnt = \"1\"", black);
        Assert.Contains("BalckListInterface/m_objGrids/000/m_objName = \"Rival\"", black);
        // The rival got the tester's line, and his whisper went to the tester.
        string seen = await rival;
        Assert.Contains("= \"：Hello from tester\"", seen);
        Assert.Contains(Chat + "m_pobjPrefix = \"To Tester:\"", JobHarness.LastShow(seen));
    }

    [Fact]
    public async Task FriendDuelInviteAcceptedBringsBothToTheBattle()
    {
        const string Invite = "UIRoot/Camera/MainInterface/InviteInterface(Clone)/m_pobjGrid/invite_000/";
        Task<string> rival = null;
        string output = JobHarness.Run(
            "click UIRoot/Camera/MainInterface/OnSociety\nwait 1\nclick UIRoot/Camera/SocietyMainInterface/OnClickFriendButton\nwait 20\n" +
            "click UIRoot/Camera/FriendListInterface/m_objGrids/000/OnClickInviteBattle\nwait 2\nshow\nuntil Lv.30 Rival\nshow\nuntil Good luck\nshow",
            JobHarness.Rival("wait 50\nclick UIRoot/Camera/MainInterface/OnClickInviteList\nwait 1\nshow\nclick " + Invite + "OnClickAgree\nuntil Lv.30 Tester\nshow\n" +
                "click UIRoot/Camera/BattleGround/OnClickChat\nwait 1\ntype UIRoot/Camera/BattleGround/m_pobjChatInput/Input Good luck\nclick UIRoot/Camera/BattleGround/OnChatSubmit\nwait 3",
                t => rival = t, true));
        Assert.Contains("RealtimeBattleLoading(Clone)/m_pobjInfo = \"Waiting for your friend to accept the duel...\"",
            output.Substring(output.IndexOf("> show", StringComparison.Ordinal)));
        // The inviter attacks the friend who accepted: each side sees the other across the battle ground.
        string shown = JobHarness.LastShow(output);
        Assert.Contains("window UIRoot/Camera/BattleGround (BattleGround)", shown);
        Assert.Contains("BattleGround/OpponentFighter/m_pobjLabelNickName = \"Lv.30 Rival\"", shown);
        // The friend's chat line in the bubble over him.
        Assert.Contains("BattleGround/OpponentFighter/ChatBox/m_pobjText = \"Good luck\"", shown);
        string seen = await rival;
        Assert.Contains(Invite + "m_pobjName = \"Tester\"", seen);
        Assert.Contains("BattleGround/OpponentFighter/m_pobjLabelNickName = \"Lv.30 Tester\"", JobHarness.LastShow(seen));
    }
}
