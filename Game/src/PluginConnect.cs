using System;
using UnityEngine;

/// <summary>
/// The game's side of the platform SDK: the game server the player picked, and the calls that
/// tell the SDK about init, sign-in, entering the game, level-ups, logout and quitting. No native
/// SDK is present in this build, so sign-in never answers (not signed in) and PluginInfo stays
/// empty; the calls that only report to the SDK have nothing to report to.
/// </summary>
public class PluginConnect
{
    private static PluginConnect s_instance;
    public static PluginConnect Instance
    {
        get
        {
            if (s_instance == null)
                s_instance = new PluginConnect();
            return s_instance;
        }
    }

    /// <summary>True when running as a native test build, without a platform SDK.</summary>
    public bool isNativeTest = false;

    /// <summary>Set once a role is created, so the SDK can be told on entering the game.</summary>
    public bool isCreateRole = false;

    /// <summary>The sign-in result of the SDK; empty until the SDK has signed the player in.</summary>
    public string PluginInfo = string.Empty;

    public GameServerItem _m_currentServer;
    public GameServerItem m_currentServer
    {
        get { return _m_currentServer; }
        set { _m_currentServer = value; }
    }

    private Action<string> m_pfunLoginCallback;

    public void initSDK()
    {
    }

    /// <summary>Starts the SDK sign-in; the callback gets the sign-in info when the SDK answers.</summary>
    public void Login(Action<string> callback)
    {
        m_pfunLoginCallback = callback;
    }

    public void EnterGame()
    {
        isCreateRole = false;
    }

    public void LevelUp()
    {
    }

    /// <summary>Logout: the sign-in is dropped.</summary>
    public void exitGameMes()
    {
        PluginInfo = string.Empty;
        m_pfunLoginCallback = null;
    }

    public void switchAccount(string account)
    {
        exitGameMes();
        GameClient.Instance.Logout();
    }

    public void QuitGame()
    {
        Application.Quit();
    }
}
