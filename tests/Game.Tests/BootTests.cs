using System;
using System.Diagnostics;
using System.IO;
using System.Runtime.CompilerServices;
using Xunit;

/// <summary>
/// The boot through the game's own code: the server stand-ins run in this process on free loopback
/// ports, the player (stubs/Player) runs the first scene in its own process with fresh settings and is
/// driven with typed commands as a player would; the assertions read what its "show" prints.
/// </summary>
public class BootTests
{
    static string Repo([CallerFilePath] string file = "")
    {
        return Path.GetFullPath(Path.Combine(Path.GetDirectoryName(file), "..", ".."));
    }

    internal static Servers.StandIns StartServers()
    {
        return Servers.StandIns.Start(Path.Combine(Repo(), "stubs", "Servers", "data"), 0, 0, 0);
    }

    internal static string Play(Servers.StandIns servers, string commands)
    {
        string dir = Path.Combine(Path.GetTempPath(), "boot-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(dir);
        var psi = new ProcessStartInfo("dotnet")
        {
            RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true,
            UseShellExecute = false, WorkingDirectory = Repo(),
        };
        psi.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Player.dll"));
        psi.ArgumentList.Add("--passport");
        psi.ArgumentList.Add(servers.PassportUrl);
        psi.Environment["UNITY_PLAYERPREFS"] = Path.Combine(dir, "playerprefs.json");
        psi.Environment["UNITY_RESOURCES"] = Path.Combine(Repo(), "Game", "Resources");
        using (Process p = Process.Start(psi))
        {
            p.ErrorDataReceived += (s, e) => { };
            p.BeginErrorReadLine();
            p.StandardInput.Write(commands);
            p.StandardInput.Close();
            string output = p.StandardOutput.ReadToEnd();
            Assert.True(p.WaitForExit(120000), "the player did not end");
            // Every clicked or typed-in object was there (the server row, the inputs, the buttons).
            Assert.DoesNotContain("not found:", output);
            Assert.DoesNotContain("no input at", output);
            return output;
        }
    }

    const string Tap = "wait 3\nclick UIRoot/Camera/LoginRegister\n";
    const string Box = "UIRoot/Camera/LoginMainMessagebox/";

    [Fact]
    public void NewPlayerRegistersPicksServerCreatesCharacterAndReachesMainScreen()
    {
        var servers = StartServers();
        try
        {
            string output = Play(servers, Tap +
                "click " + Box + "OnClickRegisterTab\n" +
                "click " + Box + "m_pobjRegisterPanel/OnSelectServer\n" +
                "click UIRoot/Camera/AccountLogin_ServerList/m_objGrids/ServerElement_1\n" +
                "click UIRoot/Camera/AccountLogin_ServerList/OnClickOk\n" +
                "type " + Box + "m_pobjRegisterPanel/m_objAccount tester\n" +
                "type " + Box + "m_pobjRegisterPanel/m_objPassword1 secret1\n" +
                "type " + Box + "m_pobjRegisterPanel/m_objPassword2 secret1\n" +
                "click " + Box + "m_pobjRegisterPanel/OnRegister\n" +
                "wait 2\n" +
                "type UIRoot/Camera/SetNickUI/m_objName Tester\n" +
                "click UIRoot/Camera/SetNickUI/OnClickStart\n" +
                "wait 5\nshow\nclick UIRoot/Camera/MainInterface/OnClickAvatar\nwait 2\nshow\nquit\n");

            Assert.NotNull(servers.FindByName("tester"));
            // The second of the passport's two servers was picked: the profile shows it.
            Assert.Contains("PlayerInfo/m_labServerName = \"S2\"", output);
            string main = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
            Assert.Contains("window UIRoot/Camera/MainInterface (MainInterface)", main);
            // The nickname the player chose; level, gems and coins from the server's user info.
            Assert.Contains("m_pobjNameLabel = \"Tester\"", main);
            Assert.Contains("m_pobjLvLabel = \"LV.30\"", main);
            Assert.Contains("m_pobjGemLabel = \"100\"", main);
            Assert.Contains("m_pobjCoinLabel = \"5000\"", main);
        }
        finally { servers.Stop(); }
    }

    [Fact]
    public void WrongPasswordEndsInTheGamesErrorBox()
    {
        var servers = StartServers();
        try
        {
            servers.Create("tester", "secret1", string.Empty);
            string output = Play(servers, Tap +
                "type " + Box + "m_pobjLoginPanel/m_objAccount tester\n" +
                "type " + Box + "m_pobjLoginPanel/m_objPassword wrong1\n" +
                "click " + Box + "m_pobjLoginPanel/OnClickLogin\n" +
                "wait 1\nshow\nquit\n");

            string shown = output.Substring(output.LastIndexOf("> show", StringComparison.Ordinal));
            Assert.Contains("(Alpha_MsgBox)", shown);
            Assert.Contains("Wrong account name or password.", shown);
            Assert.DoesNotContain("MainInterface", shown);
        }
        finally { servers.Stop(); }
    }
}
