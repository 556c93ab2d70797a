using System;

/// <summary>
/// Runs a job as a player would: the server stand-ins in this process, an account that has its
/// character, the player logged in to the main screen, then the job's typed commands.
/// </summary>
static class JobHarness
{
    const string Box = "UIRoot/Camera/LoginMainMessagebox/";

    public const string ToMainScreen =
        "wait 3\nclick UIRoot/Camera/LoginRegister\n" +
        "type " + Box + "m_pobjLoginPanel/m_objAccount tester\n" +
        "type " + Box + "m_pobjLoginPanel/m_objPassword secret1\n" +
        "click " + Box + "m_pobjLoginPanel/OnClickLogin\n" +
        "wait 5\n";

    /// <summary>Logs in and runs the commands; returns what the player printed.</summary>
    public static string Run(string commands, Action<Servers.StandIns> setUp = null)
    {
        var servers = BootTests.StartServers();
        try
        {
            Servers.Account a = servers.Create("tester", "secret1", string.Empty);
            a.NickSet = true;
            a.UserInfo["NickName"] = "Tester";
            s_others = new System.Collections.Generic.List<System.Threading.Tasks.Task>();
            if (setUp != null) setUp(servers);
            return BootTests.Play(servers, ToMainScreen + commands + "\nquit\n");
        }
        finally
        {
            // The other players end their own commands before the servers stop.
            System.Threading.Tasks.Task.WhenAll(s_others).ContinueWith(t => { }).Wait(120000);
            servers.Stop();
        }
    }

    [ThreadStatic] static System.Collections.Generic.List<System.Threading.Tasks.Task> s_others;

    /// <summary>A second player, "Rival" (or another name; a friend of the tester if asked), who logs in next to the tester and runs the given commands.</summary>
    public static Action<Servers.StandIns> Rival(string commands, Action<System.Threading.Tasks.Task<string>> started = null, bool friend = false, string name = "Rival")
    {
        return servers =>
        {
            Servers.Account a = servers.Create(name.ToLowerInvariant(), "secret1", string.Empty);
            a.NickSet = true;
            a.UserInfo["NickName"] = name;
            if (friend) servers.MakeFriends(servers.Accounts["tester"], a);
            if (commands == null) return;
            var play = System.Threading.Tasks.Task.Run(() => BootTests.Play(servers, ToMainScreen.Replace("tester", name.ToLowerInvariant()) + commands + "\nquit\n"));
            s_others?.Add(play);
            if (started != null) started(play);
        };
    }

    /// <summary>What the last "show" printed.</summary>
    public static string LastShow(string output)
    {
        int i = output.LastIndexOf("> show", StringComparison.Ordinal);
        return i < 0 ? string.Empty : output.Substring(i);
    }
}

/// <summary>Tests of several players at once run with no other test beside them, so the players keep in step.</summary>
[Xunit.CollectionDefinition("Players at once", DisableParallelization = true)]
public class PlayersAtOnce { }
