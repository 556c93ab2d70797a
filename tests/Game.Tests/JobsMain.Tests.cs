using Xunit;

/// <summary>The main screen after the boot and the game settings, driven as a player would.</summary>
public class JobsMainTests
{
    const string Main = "UIRoot/Camera/MainInterface/";

    [Fact]
    public void MainScreenShowsThePlayerAndTheOpenEventsWithoutErrors()
    {
        string output = JobHarness.Run("click " + Main + "btn_entrance\nwait 1\nshow\nerrors", s =>
        {
            var info = s.FindByName("tester").UserInfo;
            info["Boss"] = 1;                       // the boss war is on
            info["actStatus"]["PVP"] = "1";         // the compete king is on, ending in an hour
            info["PVPRemainTime"] = 3600;
        });
        string shown = JobHarness.LastShow(output);
        Assert.Contains(Main + "m_pobjNameLabel = \"Tester\"", shown);
        Assert.Contains(Main + "m_pobjLvLabel = \"LV.30\"", shown);
        Assert.Contains(Main + "m_pobjGemLabel = \"100\"", shown);
        // The events panel holds the open events' buttons only, the timed one counting down.
        Assert.Contains(Main + "activityPanel/activityBtns/1/OnClick", shown);
        Assert.Contains(Main + "activityPanel/activityBtns/6/OnClick", shown);
        Assert.DoesNotContain(Main + "activityPanel/activityBtns/0/OnClick", shown);
        Assert.Contains("activityBtns/6/Panel/time = \"Time left: 00:59:", shown);
        Assert.Contains("errors: none", shown);
    }

    [Fact]
    public void SettingsStoreTheTogglesAndChangeTheNickname()
    {
        const string Set = "UIRoot/Camera/Menu_Set/";
        const string Nick = Set + "ChangeNickName(Clone)/";
        const string Girl = "UIRoot/Camera/SelectGroup/m_Draggablepanel/m_ParentGrid/m_objElement(Clone)#1";   // the second poster girl
        string output = JobHarness.Run("click " + Main + "OnSysMenu\nwait 1\nclick UIRoot/Camera/GameMenu/OnClickSetting\nwait 1\n" +
            "click " + Set + "m_pobjBGMOn\nclick " + Set + "m_pobjAutoBattleOn\nclick " + Set + "OnRetrun\nwait 1\n" +
            "click UIRoot/Camera/GameMenu/OnClickSetting\nwait 1\nshow\n" +
            "click " + Set + "OnClickChangeNickName\nwait 1\ntype " + Nick + "m_input Hero\nclick " + Nick + "OnClickSure\nwait 1\n" +
            "click UIRoot/Camera/Agree_Cancel_MsgBox/OnSureButton\nwait 2\n" +
            "click " + Set + "OnClickChangePostGirl\nwait 1\ndrag " + Girl + " 0 200\nwait 1\nclick " + Girl + "/OnClickItem\nwait 1\n" +
            "click " + Set + "OnRetrun\nwait 1\nclick UIRoot/Camera/GameMenu/OnRetrun\nwait 2\nclick " + Main + "OnClickBlank\nwait 1\nshow");
        // Reopened, the window shows the stored choices: music off, sound on, auto-battle on.
        string reopened = output.Substring(output.IndexOf("> show"));
        Assert.Contains(Set + "m_pobjBGMOn = [ ]", reopened);
        Assert.Contains(Set + "m_pobjSFXOn = [x]", reopened);
        Assert.Contains(Set + "m_pobjAutoBattleOn = [x]", reopened);
        // The new nickname, paid with the gems the server asked for; a blank-area tap after the poster girl changed returns.
        string shown = JobHarness.LastShow(output);
        Assert.Contains(Main + "m_pobjNameLabel = \"Hero\"", shown);
        Assert.Contains(Main + "m_pobjGemLabel = \"0\"", shown);
    }
}
