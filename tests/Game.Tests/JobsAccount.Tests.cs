/*
 * Tests the account jobs through JobHarness, with each test starting logged in as the tester. Each
 * test then logs out through the system menu and the exit confirmation, and types a further login
 * script. The first test logs in as the rival on server S2, opens the change-account list and
 * switches back to the tester. The second changes the password from the account manage box and
 * logs in with the new one. Every check reads the printed "show" output, often split at its last
 * show.
 */
using System;
using Xunit;

/// <summary>The account jobs, driven from the main screen as a player would.</summary>
public class JobsAccountTests
{
    const string Box = "UIRoot/Camera/LoginMainMessagebox/";
    const string Manage = "UIRoot/Camera/AccountManageMessagebox/";
    /// <summary>
    /// Ends on the login screen; the wait 3 lets it appear before the next clicks.
    /// </summary>
    const string Logout = "click UIRoot/Camera/MainInterface/OnSysMenu\nwait 1\nclick UIRoot/Camera/GameMenu/OnExitGame\nwait 1\n" +
        "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 3\n";

    [Fact]
    public void LogsOutLogsInAsAnotherAccountAndSwitchesBack()
    {
        // The rival logs in on S2, where he last played.
        const string S2 = "click " + Box + "OnSelectServer\nwait 2\nclick UIRoot/Camera/AccountLogin_ServerList/m_objGrids/ServerElement_1/OnClick\n" +
            "click UIRoot/Camera/AccountLogin_ServerList/OnClickOk\nwait 1\n";
        // The rival's login picks S2 right after the LoginRegister click, before the panel is
        // filled. Rival(null) creates the account and returns without starting a second player.
        string output = JobHarness.Run(Logout + JobHarness.ToMainScreen.Replace("tester", "rival").Replace("LoginRegister\n", "LoginRegister\n" + S2) + "show\n" +
            "click UIRoot/Camera/MainInterface/OnSysMenu\nwait 1\nclick UIRoot/Camera/GameMenu/OnChangeAccount\nwait 1\nshow\n" +
            "click UIRoot/Camera/ChangeAccount/OnClickOk\nwait 3\nclick UIRoot/Camera/LoginRegister\nwait 5\nshow",
            s => { JobHarness.Rival(null)(s); s.FindByName("rival").GsId = "2"; });

        // Everything before the last show belongs to the rival's session, so the final login's
        // output is kept out of these checks.
        string last = JobHarness.LastShow(output), rival = output.Substring(0, output.Length - last.Length);
        // The other account's nickname, then the saved account picked from the switch list (the logins made, no other).
        Assert.Contains("m_pobjNameLabel = \"Rival\"", rival);
        string switchList = rival.Substring(rival.LastIndexOf("> show", StringComparison.Ordinal));
        Assert.Contains("ChangeAccount/m_labCurAccount = \"S2-rival\"", switchList);
        Assert.Contains("ChangeAccount/m_labTarAccount = \"S1-tester\"", switchList);
        // The list holds only tester on S1 and rival on S2.
        Assert.DoesNotContain("S1-rival", switchList);
        Assert.Contains("m_pobjNameLabel = \"Tester\"", last);
    }

    [Fact]
    public void ChangesThePasswordAndLogsInWithTheNewOne()
    {
        string output = JobHarness.Run(Logout + "click UIRoot/Camera/LoginRegister\nclick " + Box + "OnClickAccountManage\nwait 1\n" +
            "click " + Manage + "OnAlterPassword\n" +
            "type " + Manage + "m_pobjAlterPanel/m_objAccount0 tester\n" +
            "type " + Manage + "m_pobjAlterPanel/m_objPasswordOld secret1\n" +
            "type " + Manage + "m_pobjAlterPanel/m_objPassword1 newpass9\n" +
            "type " + Manage + "m_pobjAlterPanel/m_objPassword2 newpass9\n" +
            "click " + Manage + "OnClickAlterPwdOk\nwait 1\nshow\n" +
            "click UIRoot/Camera/Alpha_MsgBox/OnClick\nclick " + Manage + "OnReturn\nwait 1\n" +
            "type " + Box + "m_pobjLoginPanel/m_objAccount tester\n" +
            "type " + Box + "m_pobjLoginPanel/m_objPassword newpass9\n" +
            "click " + Box + "m_pobjLoginPanel/OnClickLogin\nwait 5\nshow");

        Assert.Contains("info = \"Your password was changed.\"", output);
        // The tester's nickname after the newpass9 login shows the new password was accepted.
        Assert.Contains("m_pobjNameLabel = \"Tester\"", JobHarness.LastShow(output));
    }
}
