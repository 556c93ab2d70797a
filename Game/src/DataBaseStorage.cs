using UnityEngine;

/// <summary>
/// Device cache of the static data bases (maps, runes, skills, keywords, cards), kept in
/// PlayerPrefs under a "DB:" prefix so the tables survive a restart.
/// </summary>
public static class DataBaseStorage
{
    private const string m_cstrPrefix = "DB:";

    public static bool HasKey(string key)
    {
        return PlayerPrefs.HasKey(m_cstrPrefix + key);
    }

    public static string GetString(string key)
    {
        return PlayerPrefs.GetString(m_cstrPrefix + key);
    }

    public static void SetString(string key, string value)
    {
        PlayerPrefs.SetString(m_cstrPrefix + key, value);
        PlayerPrefs.Save();
    }
}
