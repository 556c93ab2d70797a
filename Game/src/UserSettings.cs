/*
 * Keeps the login-box accounts, the last server id and phone, and two switches in PlayerPrefs.
 * CachedAccounts holds the remembered accounts in memory as a list, newest first. Init fills that
 * list through Reload, which parses a JSON array stored under one key. Every Add or Remove
 * rewrites the whole array and flushes PlayerPrefs. The server id, phone and switches are not
 * cached here: each call reads or writes PlayerPrefs directly.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Player settings kept in PlayerPrefs: the accounts remembered on the login box (newest first),
/// the last game server, the auto-battle and scenery-animation switches.
/// </summary>
public static class UserSettings
{
    public class Account
    {
        public string uname;
        public string pwd;
    }

    public class CachedAccounts
    {
        private const string m_cstrAccounts = "CachedAccounts";
        private const string m_cstrGSID = "LastGSID";
        private const string m_cstrPhone = "LastPhone";

        public List<Account> accounts = new List<Account>();

        /// <summary>
        /// Reads only the in-memory list, so it stays false until Reload (through Init) or Add has
        /// filled it.
        /// </summary>
        public bool hasCached { get { return accounts.Count > 0; } }

        /// <summary>The game server the player last entered, or "" when none is stored.</summary>
        public static string GSID()
        {
            return PlayerPrefs.GetString(m_cstrGSID, string.Empty);
        }

        public void SaveGSID(string gsid)
        {
            PlayerPrefs.SetString(m_cstrGSID, gsid);
            // Save flushes PlayerPrefs to storage at once rather than waiting for the application
            // to quit.
            PlayerPrefs.Save();
        }

        public void SavePhone(string phone)
        {
            PlayerPrefs.SetString(m_cstrPhone, phone);
            PlayerPrefs.Save();
        }

        public void Reload()
        {
            // Clearing first keeps a second Reload from doubling the list; an empty or missing key
            // leaves it empty.
            accounts.Clear();
            string stored = PlayerPrefs.GetString(m_cstrAccounts, string.Empty);
            if (string.IsNullOrEmpty(stored))
                return;
            LitJson.JsonData list = LitJson.JsonMapper.ToObject(stored);
            for (int i = 0; i < list.Count; i++)
            {
                // Each element must be an object with uname and pwd, and the stored order, newest
                // first, is kept.
                accounts.Add(new Account { uname = list[i]["uname"].ToString(), pwd = list[i]["pwd"].ToString() });
            }
        }

        /// <summary>Puts the account first; an account already remembered moves to the front with the new password.</summary>
        public void Add(string uname, string pwd)
        {
            // Removing by name first keeps one entry per user name; e.g. [b, a] after Add(a, p2)
            // becomes [a with p2, b].
            accounts.RemoveAll(a => a.uname == uname);
            accounts.Insert(0, new Account { uname = uname, pwd = pwd });
            Save();
        }

        public Account Get(string uname)
        {
            return accounts.Find(a => a.uname == uname);
        }

        public void Remove(string uname, string pwd)
        {
            // Name and password must both match, so an entry with a different password stays; Save
            // runs either way.
            accounts.RemoveAll(a => a.uname == uname && a.pwd == pwd);
            Save();
        }

        private void Save()
        {
            LitJson.JsonData list = new LitJson.JsonData();
            list.SetJsonType(LitJson.JsonType.Array);
            foreach (Account a in accounts)
            {
                LitJson.JsonData item = new LitJson.JsonData();
                item["uname"] = a.uname;
                item["pwd"] = a.pwd;
                list.Add(item);
            }
            PlayerPrefs.SetString(m_cstrAccounts, list.ToJson());
            PlayerPrefs.Save();
        }
    }

    public static CachedAccounts cachedAccounts = new CachedAccounts();

    public static bool AutoBattle
    {
        // Off by default: a missing key or a stored 0 reads as false.
        get { return PlayerPrefs.GetInt("AutoBattle", 0) != 0; }
        set { PlayerPrefs.SetInt("AutoBattle", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static bool EnvAnimation
    {
        // On by default, so a key that was never written reads as true.
        get { return PlayerPrefs.GetInt("EnvAnimation", 1) != 0; }
        set { PlayerPrefs.SetInt("EnvAnimation", value ? 1 : 0); PlayerPrefs.Save(); }
    }

    public static void Init()
    {
        cachedAccounts.Reload();
    }
}
