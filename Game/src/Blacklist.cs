/*
 * Keeps a list of blocked players for each game server, mapping uid to nickname, and stores it in
 * PlayerPrefs under a key made from the server ID. Load fills the dictionary from the stored
 * string. Add, Remove and Clear each rewrite the whole record through Save. Without a login cache,
 * both Load and Save return early and do nothing.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;

public class BlackList : Singleton<BlackList>
{
    public readonly Dictionary<string, string> black_list = new Dictionary<string, string>();
    public BlackList() { }

    static string GS_ID
    {
        get
        {
            if (!UserPassportData.haveLoginCache())
                return null;
            return UserPassportData.GameServerID;
        }
    }
    public void Load()
    {
        if (string.IsNullOrEmpty(GS_ID))
            return;
        // Any parse error or duplicate uid is caught and silently ends the load, so the entries
        // read before it stay in the dictionary.
        try
        {
            string raw = PlayerPrefs.GetString("blacklist_" + GS_ID, string.Empty);
            if (string.IsNullOrEmpty(raw))
                return;
            for (int offset = 0; offset < raw.Length; )
            {
                // Each record is two hex digits of length followed by uid_nickname; for example,
                // uid 123 and nickname Bob give "07123_Bob".
                byte length = Convert.ToByte(raw.Substring(offset, 2), 16);
                offset += 2;
                string s = raw.Substring(offset, length);
                offset += length;
                // Splitting into at most two parts lets the nickname contain underscores, while
                // the uid cannot.
                string[] infos = s.Split(new char[] { '_' }, 2);
                if (infos.Length != 2)   
                    continue;
                black_list.Add(infos[0], infos[1]);
            }
        }
        catch (System.Exception) { }
    }
    public void Save()
    {
        if (string.IsNullOrEmpty(GS_ID))
            return;
        StringBuilder builder = new StringBuilder();
        foreach (KeyValuePair<string, string> block in black_list)
        {
            string raw = block.Key + "_" + block.Value;
            builder.Append(raw.Length.ToString("X2"));
            builder.Append(raw);
        }
        PlayerPrefs.SetString("blacklist_" + GS_ID, builder.ToString());
        PlayerPrefs.Save();
    }
    public void Add(string uid, string nickname)
    {
        if (black_list.ContainsKey(uid))
            return;
        black_list.Add(uid, nickname);
        Save();
    }
    public void Remove(string uid)
    {
        if (!black_list.ContainsKey(uid))
            return;
        black_list.Remove(uid);
        Save();
    }
    public bool Contains(string uid)
    {
        if (string.IsNullOrEmpty(uid))
            return false;
        // The current player's own uid is never reported as blocked, even if it is in the list.
        if (UserData.Instance.Info != null &&
            UserData.Instance.Info.UID == uid)
            return false;
        return black_list.ContainsKey(uid);
    }
    public void Clear()
    {
        black_list.Clear();
        Save();
    }
}
