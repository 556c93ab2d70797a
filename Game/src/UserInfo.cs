/*
 * Wraps LitJson data for a player, the player's friends, legion and login server in typed
 * accessors that parse JSON fields on each read and write changes back into the same JSON object.
 * UserInfo keeps a dirty flag that most setters raise and Broadcast turns into a single
 * "OnUpdateUserInfo" UI message. Its static level tables map a player level to unlocked card
 * slots, rune slots and card groups. Its constructor also raises tutorial progress, updates a
 * consecutive-login counter in PlayerPrefs and caches the hard map ids. MasterInfo holds user and
 * server JSON side by side and can persist both to PlayerPrefs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Indexes the "Friends" array two ways: as Friend objects built once in the constructor, and
/// through per-index accessors that read the raw JSON on every call.
/// </summary>
public class UserFriends
{
    public LitJson.JsonData m_pobjData;
    private Friend[] m_szFriends;
    /// <summary>
    /// Keyed by each Friend's UID and filled in the same loop as m_szFriends, so both collections
    /// hold the same Friend objects.
    /// </summary>
    private Dictionary<string, Friend> m_dictFriends;

    /// <summary>
    /// The data must contain a "Friends" array, because FriendCnt reads it. Dictionary.Add throws
    /// ArgumentException when two friends share a UID, so a duplicate aborts construction.
    /// </summary>
    public UserFriends(LitJson.JsonData data)
    {
        m_pobjData = data;
        m_szFriends = new Friend[FriendCnt];

        m_dictFriends = new Dictionary<string, Friend>();
        for (int i = 0; i < FriendCnt; ++i)
        {
            m_szFriends[i] = new Friend(m_pobjData["Friends"][i]);
            m_dictFriends.Add(m_szFriends[i].UID, m_szFriends[i]);
        }
    }

    /// <summary>
    /// Returns null for an unknown uid instead of throwing.
    /// </summary>
    public Friend GetFriend(string uid)
    {
        Friend friend = null;
        if (m_dictFriends.TryGetValue(uid, out friend))
        {
            return friend;
        }
        return null;
    }

    public Friend[] Friends { get { return m_szFriends; } }
    /// <summary>
    /// Counts the JSON array on every call, so it follows later edits to the data, while the length
    /// of Friends stays fixed at construction.
    /// </summary>
    public int FriendCnt { get { return m_pobjData["Friends"].Count; } }

    /// <summary>
    /// The index accessors take a zero-based position into the JSON array and do no range check of
    /// their own.
    /// </summary>
    public string Uid(int i) { return m_pobjData["Friends"][i]["Uid"].ToString(); }
    public string Level(int i) { return m_pobjData["Friends"][i]["Level"].ToString(); }
    public string Name(int i) { return m_pobjData["Friends"][i]["NickName"].ToString(); }
    /// <summary>
    /// int.Parse throws FormatException when the field's text is not a whole number; the same holds
    /// for Win, Lose and the energy flags.
    /// </summary>
    public int Rank(int i) { return int.Parse(m_pobjData["Friends"][i]["Rank"].ToString()); }
    public int Win(int i) { return int.Parse(m_pobjData["Friends"][i]["Win"].ToString()); }
    public int Lose(int i) { return int.Parse(m_pobjData["Friends"][i]["Lose"].ToString()); }
    /// <summary>
    /// Integer percentage, truncated: Win 2 and Lose 1 give 200 / 3 = 66. With no games at all it
    /// returns 0, which avoids a division by zero.
    /// </summary>
    public int WinRate(int i) { return ((Win(i) == 0 && Lose(i) == 0) ? 0 : (Win(i) * 100 / (Win(i) + Lose(i)))); }
    /// <summary>
    /// Any nonzero stored number reads as true; the matching setters write back 1 or 0.
    /// </summary>
    public bool EnergySurplus(int i) { return int.Parse(m_pobjData["Friends"][i]["FEnergySurplus"].ToString()) == 0 ? false : true; }
    public bool EnergySend(int i) { return int.Parse(m_pobjData["Friends"][i]["FEnergySend"].ToString()) == 0 ? false : true; }
    /// <summary>
    /// Stores 1 for true and 0 for false, the form that EnergySurplus parses.
    /// </summary>
    public void setEnergySurplus(bool flag, int i) 
    { 
        if(flag)   
            m_pobjData["Friends"][i]["FEnergySurplus"] = 1; 
        else
            m_pobjData["Friends"][i]["FEnergySurplus"] = 0; 
    }
    public void setEnergySend(bool flag, int i) 
    { 
        if(flag)   
            m_pobjData["Friends"][i]["FEnergySend"] = 1; 
        else
            m_pobjData["Friends"][i]["FEnergySend"] = 0; 
    }
    public string Sex(int i) { return m_pobjData["Friends"][i]["Sex"].ToString(); }
    public string Avatar(int i) { return m_pobjData["Friends"][i]["Avatar"].ToString(); }
    public string LastLogin(int i) { return m_pobjData["Friends"][i]["LastLogin"].ToString(); }
    public string LegionName(int i) { return m_pobjData["Friends"][i]["LegionName"].ToString(); }
    public string Coins(int i) { return m_pobjData["Friends"][i]["Coins"].ToString(); }
    /// <summary>
    /// Joins two fields with a slash; for example, FriendNum 12 and FriendNumMax 50 give "12/50".
    /// </summary>
    public string FriendCondition(int i) { return m_pobjData["Friends"][i]["FriendNum"].ToString() + "/" + m_pobjData["Friends"][i]["FriendNumMax"].ToString(); }
}

/// <summary>
/// Typed view over the player's JSON record. Most setters first compare with the current value,
/// write only on a change and set m_bDirty so Broadcast can notify the UI.
/// </summary>
public class UserInfo
{
    /// <summary>
    /// A fresh random id is made for each UserInfo instance.
    /// </summary>
    public Guid PlayerSessionId;
    public LitJson.JsonData m_pobjData;
    /// <summary>
    /// Set by the change-checking setters such as NickName, Avatar, Level, the experience and
    /// currency fields and Energy; only Broadcast clears it.
    /// </summary>
    private bool m_bDirty;

    /// <summary>
    /// Order matters: tutorial steps are adjusted before anything else reads FreshStep, then the
    /// login streak is updated, then HardMaps is built.
    /// </summary>
    public UserInfo(LitJson.JsonData data)
    {
        //新手指引关卡数据兼容
        m_pobjData = data;
        // Only when NewFreshStep is an array with at least seven entries are guide ids "1" to "10"
        // raised to the listed steps. SetFreshStep never lowers a value: guide "4" stored as 20
        // stays 20, while one stored as 3 becomes 13.
        if (m_pobjData.Contains("NewFreshStep") && m_pobjData["NewFreshStep"].IsArray && m_pobjData["NewFreshStep"].Count >= 7)
        {
            SetFreshStep("1", 21);
            SetFreshStep("2", 17);
            SetFreshStep("3", 17);
            SetFreshStep("4", 13);
            SetFreshStep("5", 17);
            SetFreshStep("6", 5);
            SetFreshStep("7", 7);
            SetFreshStep("8", 8);
            SetFreshStep("9", 9);
             SetFreshStep("10", 9);
        }

        PlayerSessionId = Guid.NewGuid();

        // Updates the consecutive-login counter kept in PlayerPrefs; the resulting count is only
        // saved and logged.
        ConsectiveDay(UserData.Instance.Now);

        // Always created, so IsHardMap works even when mapStageHardIds is absent.
        HardMaps = new List<string>();
        if (data.Contains("mapStageHardIds"))
        {
            int count = data["mapStageHardIds"].Count;
            for (int i = 0; i < count; ++i)
            {
                // Each id is stored as its ToString text, so IsHardMap must be passed the same
                // text form.
                HardMaps.Add(data["mapStageHardIds"][i].ToString());
            }
        }
    }

    public string UID { get { return m_pobjData["Uid"].ToString(); } }
    public string UserName { get { return m_pobjData["UserName"].ToString(); } }
    /// <summary>
    /// On Xbox with a signed-in user, this returns the gamer display name instead of the JSON
    /// value. A longer name is cut to 16 characters plus "...", so the result is at most 19
    /// characters.
    /// </summary>
    public string NickName
    {
        get
        {
            //直接用Xbox名称比较方便
            if (GameClient.Instance.hasPlatform(GameClient.AuthPlatform.XBox) && XBoxSDK.Instance.CurrentUser != null)
            {
                var value = XBoxSDK.Instance.CurrentUser.GameDisplayName;
                if (value.Length > 16)
                    value = value.Substring(0, 16) + "...";

                return value;
            }
            return m_pobjData["NickName"].ToString();
        }
        set
        {
            // Compares against the getter, so on Xbox the check uses the display name rather than
            // the stored NickName.
            if (NickName == value) return;
            m_pobjData["NickName"] = value;
            m_bDirty = true;
        }
    }
    public string Avatar
    {
        get
        {
            return m_pobjData["Avatar"].ToString();
        }
        set
        {
            if (Avatar == value) return;
            m_pobjData["Avatar"] = value;
            m_bDirty = true;
        }
    }
    /// <summary>
    /// Returns an empty string when the field is missing, instead of throwing.
    /// </summary>
    public string Password
    {
        get
        {
            return
            m_pobjData.Contains("Password") ?
             m_pobjData["Password"].ToString() : string.Empty;
        }
    }
    public int Win { get { return int.Parse(m_pobjData["Win"].ToString()); } }
    public int Lose { get { return int.Parse(m_pobjData["Lose"].ToString()); } }
    public int Level
    {
        get
        {
            return int.Parse(m_pobjData["Level"].ToString());
        }
        set
        {
            // The setter reads the current value first, so the field must already hold a parsable
            // number or the setter throws just as the getter does.
            if (Level == value) return;
            m_pobjData["Level"] = value;
            m_bDirty = true;
        }
    }
    public long Exp
    {
        get
        {
            return long.Parse(m_pobjData["Exp"].ToString());
        }
        set
        {
            if (Exp == value) return;
            m_pobjData["Exp"] = value;
            m_bDirty = true;
        }
    }
    public long PrevExp
    {
        get
        {
            return long.Parse(m_pobjData["PrevExp"].ToString());
        }
        set
        {
            if (PrevExp == value) return;
            m_pobjData["PrevExp"] = value;
            m_bDirty = true;
        }
    }
    public long NextExp
    {
        get
        {
            long value;
            // Unlike the other numeric getters, this falls back to 0 when the text does not parse.
            return long.TryParse(m_pobjData["NextExp"].ToString(), out value) ? value : 0;
        }
        set
        {
            if (NextExp == value) return;
            m_pobjData["NextExp"] = value;
            m_bDirty = true;
        }
    }
    public long Coins
    {
        get
        {
            return long.Parse(m_pobjData["Coins"].ToString());
        }
        set
        {
            if (Coins == value) return;
            m_pobjData["Coins"] = value;
            m_bDirty = true;
        }
    }
    public long Cash
    {
        get
        {
            return long.Parse(m_pobjData["Cash"].ToString());
        }
        set
        {
            if (Cash == value) return;
            m_pobjData["Cash"] = value;
            m_bDirty = true;
        }
    }
    public int Ticket
    {
        get
        {
            return int.Parse(m_pobjData["Ticket"].ToString());
        }
        set
        {
            if (Ticket == value) return;
            m_pobjData["Ticket"] = value;
            m_bDirty = true;
        }
    }
    public string EnergyBuyTime
    {
        get
        {
            return m_pobjData["EnergyBuyTime"].ToString();
        }
        // This setter does not set m_bDirty, so Broadcast does not report the change; RankTimes
        // behaves the same way.
        set
        {
            if (EnergyBuyTime == value) return;
            m_pobjData["EnergyBuyTime"] = value;
        }
    }

    //新手指引章节
    public LitJson.JsonData FreshStep { get { return this.m_pobjData["FreshStep"]; } }
    public LitJson.JsonData DevoteActStatus { get { return m_pobjData["DevoteActStatus"]; } }
    /// <summary>
    /// Returns 0 when FreshStep is empty or lacks the id. The stored values are strings, which are
    /// parsed here.
    /// </summary>
    public int GetFreshStep(string guideID)
    {
        if (m_pobjData["FreshStep"].Count == 0)
            return 0;

        if (!m_pobjData["FreshStep"].Contains(guideID))
            return 0;

        return System.Int32.Parse(m_pobjData["FreshStep"][guideID].ToString());
    }
    public void SetFreshStep(string guideID, int step)
    {
        // An empty FreshStep is replaced by a new empty JSON object, so the string-keyed write
        // below creates an object member.
        if (m_pobjData["FreshStep"].Count == 0)
            m_pobjData["FreshStep"] = LitJson.JsonMapper.ToObject("{}");

        // Only raises progress: a stored 5 with step 3 stays 5, while step 8 stores "8". This
        // method never sets m_bDirty.
        if (GetFreshStep(guideID) >= step)
            return;

        this.m_pobjData["FreshStep"][guideID] = step.ToString();
    }
    public int Energy
    {
        get
        {
            return int.Parse(m_pobjData["Energy"].ToString());
        }
        set
        {
            // The equality check runs before clamping, so a negative value is compared as given
            // and then stored as 0. With Energy at 0, setting -5 writes 0 again and still sets
            // m_bDirty.
            if (Energy == value) return;
            if (value < 0)
                value = 0;
            m_pobjData["Energy"] = value;
            m_bDirty = true;
        }
    }
    public int EnergyMax
    {
        get
        {
            return int.Parse(m_pobjData["EnergyMax"].ToString());
        }
    }
    public int EnergyLastTime
    {
        get
        {
            return int.Parse(m_pobjData["EnergyLastTime"].ToString());
        }
    }
    public int EnergyBuyCount
    {
        get
        {
            return int.Parse(m_pobjData["EnergyBuyCount"].ToString());
        }
        set
        {
            if (EnergyBuyCount == value) return;
            m_pobjData["EnergyBuyCount"] = value;
            m_bDirty = true;
        }
    }
    public int LeaderShip
    {
        get
        {
            return int.Parse(m_pobjData["LeaderShip"].ToString());
        }
    }
    public int FriendApplyNum
    {
        get
        {
            return int.Parse(m_pobjData["FriendApplyNum"].ToString());
        }
        set
        {
            if (FriendApplyNum == value) return;
            m_pobjData["FriendApplyNum"] = value;
            m_bDirty = true;
        }
    }
    public int FriendCountMax
    {
        get
        {
            return int.Parse(m_pobjData["FriendNumMax"].ToString());
        }
    }
    public int RankTimes
    {
        get
        {
            return int.Parse(m_pobjData["RankTimes"].ToString());
        }
        set
        {
            if (RankTimes == value) return;
            m_pobjData["RankTimes"] = value;
        }
    }
    public int HP
    {
        get
        {
            return int.Parse(m_pobjData["HP"].ToString());
        }
        set
        {
            if (HP == value) return;
            m_pobjData["HP"] = value;
            m_bDirty = true;
        }
    }
    public int Sex
    {
        get
        {
            return int.Parse(m_pobjData["Sex"].ToString());
        }
    }
    /// <summary>
    /// Sex 0 reads as male and 1 as female; any other value makes both properties false.
    /// </summary>
    public bool isMale { get { return Sex == 0; } }
    public bool isFemale { get { return Sex == 1; } }

    public int LoginTimes
    {
        get
        {
            // Reads the server field LoginContinueTimesXX, not the PlayerPrefs counter that
            // ConsectiveDay keeps.
            return int.Parse(m_pobjData["LoginContinueTimesXX"].ToString());
        }
    }

    public int SalaryCount
    {
        get { return int.Parse(m_pobjData["SalaryCount"].ToString()); }
        set { if (SalaryCount == value) return; m_pobjData["SalaryCount"] = value; m_bDirty = true; }
    }
    public string InviteCode
    {
        get
        {
            // Console mode or a non-passport login returns the stored code unchanged. Otherwise
            // the code is prefixed with the GenerateGSKey result for the current game server,
            // except when the language is "ru" or "thai".
            if (!GameClient.Instance.isPassport || GameClient.Instance.ConsoleMode)
            {
                return m_pobjData["InviteCode"].ToString();
            }

            if (GameClient.Instance.m_strLanguage != "ru" && GameClient.Instance.m_strLanguage != "thai")
            {
                return LaserUtil.Common.GenerateGSKey(UserPassportData.GameServerID) + m_pobjData["InviteCode"].ToString();
            }
            else
            {
                return m_pobjData["InviteCode"].ToString();
            }
        }
    }
    public string invite
    {
        get { return m_pobjData["invite"].ToString(); }
    }
    public int NewEmail
    {
        get { return int.Parse(m_pobjData["NewEmail"].ToString()); }
        set { if (NewEmail == value) return; m_pobjData["NewEmail"] = value; m_bDirty = true; }
    }
    /// <summary>
    /// Each row is {minimum level, value}, in ascending level order. CardSlotThatLevel,
    /// CardNextSlotLevel and LevelOfCardUnlock all rely on that order.
    /// </summary>
    readonly static int[,] m_zn32LevelCardSlotNum = new int[,]
    {
        { 1, 1 },
        { 1, 2 },
        { 1, 3 },
        { 3, 4 },
        { 5, 5 },
        { 10, 6 },
        { 20, 7 },
        { 30, 8 },
        { 35, 9 },
        { 40, 10 },
    };

    /// <summary>
    /// Same row layout as the card slot table, with four rows, for rune slots.
    /// </summary>
    readonly static int[,] m_zn32LevelruneSlotNum = new int[,]
    {
        { 6, 1 },
        { 20, 2 },
        { 30, 3 },
        { 40, 4 },
    };

    public int InviteNum { get { return int.Parse(m_pobjData["InviteNum"].ToString()); } }
    /// <summary>
    /// Reads true only when the stored number is 1. The setter stores 1 or 0 and sets m_bDirty
    /// without checking for a change.
    /// </summary>
    public bool Boss { get { return (int.Parse(m_pobjData["Boss"].ToString()) == 1); } set { bool v = value; if(v) m_pobjData["Boss"] = 1; else m_pobjData["Boss"] = 0;m_bDirty = true; } }
    /// <summary>
    /// When the current card group is in IsArenaking mode, reads and writes go to that group;
    /// otherwise they go to DefaultGroupId. The setter never sets m_bDirty.
    /// </summary>
    public string DefaultGroup
    {
        get 
        {
            if (UserData.Instance.CardGroup != null && UserData.Instance.CardGroup.IsArenaking)
            {
                return UserData.Instance.CardGroup.DefaultGroup;
            }
            else
            {
                return m_pobjData["DefaultGroupId"].ToString();
            }
        }

        set
        {
            if (UserData.Instance.CardGroup != null && UserData.Instance.CardGroup.IsArenaking)
            {
                UserData.Instance.CardGroup.DefaultGroup = value;
            }
            else
            {
                m_pobjData["DefaultGroupId"] = value;
            }
        }
    }
    /// <summary>
    /// The actStatus flags share one pattern: they return false when actStatus is missing, null,
    /// not an object, or lacks the key. HallOpen, Faction and PeakArena cast the value to bool, so
    /// it must hold a JSON boolean, while CollectCard and PeakWar compare its text with "1".
    /// </summary>
    public bool HallOpen
    {
        get 
        {
            if (!m_pobjData.Contains("actStatus") || m_pobjData["actStatus"] == null)
            {
                return false;
            }
            if (!m_pobjData["actStatus"].IsObject || !m_pobjData["actStatus"].Contains("hall"))
            {
                return false;
            }
            return (bool)m_pobjData["actStatus"]["hall"];
        }
    }

    public bool Faction
    {
        get
        {
            if (!m_pobjData.Contains("actStatus") || m_pobjData["actStatus"] == null)
            {
                return false;
            }
            if (!m_pobjData["actStatus"].IsObject || !m_pobjData["actStatus"].Contains("forceBattle"))
            {
                return false;
            }
            return (bool)m_pobjData["actStatus"]["forceBattle"];
        }
    }

    public bool CollectCard
    {
        get
        {
            if (!m_pobjData.Contains("actStatus") || m_pobjData["actStatus"] == null)
            {
                return false;
            }
            if (!m_pobjData["actStatus"].IsObject || !m_pobjData["actStatus"].Contains("collectAction"))
            {
                return false;
            }
            return m_pobjData["actStatus"]["collectAction"].ToString() == "1" ? true : false;
        }
    }

    public bool PeakWar
    {
        get
        {
            if (!m_pobjData.Contains("actStatus") || m_pobjData["actStatus"] == null)
            {
                return false;
            }
            if (!m_pobjData["actStatus"].IsObject || !m_pobjData["actStatus"].Contains("peakwar"))
            {
                return false;
            }
            return m_pobjData["actStatus"]["peakwar"].ToString() == "1" ? true : false;
        }
    }

    public bool PeakArena
    {
        get
        {
            if (!m_pobjData.Contains("actStatus") || m_pobjData["actStatus"] == null)
            {
                return false;
            }
            if (!m_pobjData["actStatus"].IsObject || !m_pobjData["actStatus"].Contains("PeakArenaOpen"))
            {
                return false;
            }
            return (bool)m_pobjData["actStatus"]["PeakArenaOpen"];
        }
    }

    public bool Compete
    {
        get
        {
            if (!m_pobjData.Contains("actStatus") || m_pobjData["actStatus"] == null)
            {
                return false;
            }
            if (!m_pobjData["actStatus"].IsObject || !m_pobjData["actStatus"].Contains("PVP"))
            {
                return false;
            }
            // Parsed as an integer and true only for exactly 1.
            return int.Parse(m_pobjData["actStatus"]["PVP"].ToString()) == 1;
        }
    }

    public bool LastingLogin
    {
        get
        {
            if (!m_pobjData.Contains("actStatus") || m_pobjData["actStatus"] == null)
            {
                return false;
            }
            if (!m_pobjData["actStatus"].IsObject || !m_pobjData["actStatus"].Contains("lastingLogin"))
            {
                return false;
            }
            // Any nonzero integer reads as true.
            return int.Parse(m_pobjData["actStatus"]["lastingLogin"].ToString()) == 0 ? false : true;
        }
    }

    public int CompeteCoutdown
    {
        get
        {
            // Returns 0 when PVPRemainTime is missing.
            if (!m_pobjData.Contains("PVPRemainTime"))
            {
                return 0;
            }
            return int.Parse(m_pobjData["PVPRemainTime"].ToString());
        }
    }

    public bool isCardUser
    {
        get
        {
            // FakeVIP forces true. Otherwise the result is true only while CardExpire lies after
            // UserData.Instance.Now, so a missing card (DateTime.MinValue) gives false.
            if (GameClient.Instance.FakeVIP)
                return true;

            return CardExpire > UserData.Instance.Now;
        }
    }

    public bool WeChatShareIsOpen
    {
        get { return false; }
    }

    #region 微信分享
    public int WeChatTodayShareCount
    {
        get
        {
            if (!m_pobjData.Contains("WeChatShareTimes") || m_pobjData["WeChatShareTimes"] == null)
            {
                // Returns the fixed 10086 when the field is missing or null. The setter writes
                // without setting m_bDirty.
                return 10086;
            }
            return int.Parse(m_pobjData["WeChatShareTimes"].ToString());
        }
        set { m_pobjData["WeChatShareTimes"] = value; }
    }

    public LitJson.JsonData WeChatShareAwards
    {
        get { return m_pobjData["WeChatShareAward"]; }
    }
    #endregion
    public List<string> HardMaps { get; protected set; }
    public bool IsHardMap(string mapID)
    {
        return HardMaps.Contains(mapID);
    }
    /// <summary>
    /// A missing OnCard or a value starting with "0000" gives DateTime.MinValue. Other text goes
    /// through DateTime.Parse, which follows the current culture and throws FormatException on text
    /// it cannot read.
    /// </summary>
    public DateTime CardExpire
    {
        get
        {
            if (!m_pobjData.Contains("OnCard"))
            {
                return DateTime.MinValue;
            }
            var value = m_pobjData["OnCard"].ToString();
            if (value.StartsWith("0000"))
            {
                return DateTime.MinValue;
            }
            return DateTime.Parse(value);
        }
    }

    /// <summary>
    /// Sends at most one "OnUpdateUserInfo" message per batch of changes and then clears the flag,
    /// so call it after a group of setter calls.
    /// </summary>
    public void Broadcast()
    {
        if (Dirty)
        {
            UISystem.Instance.BroadcastMessage("OnUpdateUserInfo");
            m_bDirty = false;
        }
    }

    //sso增加登录奖励判定逻辑
    public void ConsectiveDay(DateTime nowTime)
    {
        // The streak uses the local DateTime.Now and is stored per passport Uid as
        // "year_month_day_count".
        var now = DateTime.Now;
        int[] ti = new int[3];
        int ConsectiveDayCount = 0;
        string key = "LastLoginTime" + UserPassportData.Uid;

        if (PlayerPrefs.HasKey(key))
        {
            string value = PlayerPrefs.GetString(key);
            var v = value.Split('_');
            // A value that does not split into exactly four parts is ignored. That leaves ti at
            // 0,0,0, which no date matches, so the count resets to 0. A part that is not a number
            // makes int.Parse throw.
            if (v.Length == 4)
            {
                ti[0] = int.Parse(v[0]);
                ti[1] = int.Parse(v[1]);
                ti[2] = int.Parse(v[2]);
                ConsectiveDayCount = int.Parse(v[3]);
            }
        }

        // For example, a stored yesterday with count 2 is saved as today with 3. A stored today
        // keeps 2, and any older date resets the count to 0.
        var yesterday = now.AddDays(-1);

        //today
        if (now.Year == ti[0]
            && now.Month == ti[1]
            && now.Day == ti[2])
        {
        }
        //lastday
        else if (yesterday.Year == ti[0]
            && yesterday.Month == ti[1]
            && yesterday.Day == ti[2])
        {
            ConsectiveDayCount++;
        }
        else
        {
            ConsectiveDayCount = 0;
        }

        string savestring = now.Year + "_" + now.Month + "_" + now.Day + "_" + ConsectiveDayCount;
        PlayerPrefs.SetString(key, savestring);
        // PlayerPrefs.Save writes to disk immediately rather than waiting for the application to
        // quit.
        PlayerPrefs.Save();
        Debug.Log("SendConsectiveLogin: " + ConsectiveDayCount.ToString());
    }

    public bool Dirty
    {
        get
        {
            return m_bDirty;
        }
    }

    public static int CardSlotThatLevel(int level)
    {
        // Length counts all elements and Rank is the number of dimensions (2), so this gives the
        // row count only because each row has exactly two columns: 20 / 2 = 10.
        var numOfLevel = m_zn32LevelCardSlotNum.Length / m_zn32LevelCardSlotNum.Rank;
        int result = 0;
        // Walks the rows upward and keeps the value of the last row whose minimum level is
        // reached. Level 12 passes the rows starting 1, 1, 1, 3, 5 and 10, stops at 20 and returns
        // 6; level 0 returns 0.
        for (int i = 0; i < numOfLevel; ++i)
        {
            if (level < m_zn32LevelCardSlotNum[i,0])
            {
                break;
            }
            result = m_zn32LevelCardSlotNum[i, 1];
        }
        return result;
    }

    /// <summary>
    /// Returns the minimum level of the row after the player's row. For level 10 the search skips
    /// the rows at 35, 30 and 20, stops at the row at 10 and returns 20. At level 40 or above it
    /// returns int.MaxValue.
    /// </summary>
    public static int CardNextSlotLevel(int level)
    {
        var numOfLevel = m_zn32LevelCardSlotNum.Length / m_zn32LevelCardSlotNum.Rank;
        int result = int.MaxValue;
        if (level >= m_zn32LevelCardSlotNum[numOfLevel - 1, 0])
        {
            return result;
        }
        for (int i = numOfLevel - 2; i >= 0; --i)
        {
            if (level < m_zn32LevelCardSlotNum[i, 0])
            {
                continue;
            }
            result = m_zn32LevelCardSlotNum[i + 1, 0];
            break;
        }
        return result;
    }

    /// <summary>
    /// The index is 1-based: 1 gives 1 and 10 gives 40, while 0 or anything above 10 throws
    /// IndexOutOfRangeException.
    /// </summary>
    public static int LevelOfCardUnlock(int index)
    {
        return m_zn32LevelCardSlotNum[index - 1, 0];
    }

    /// <summary>
    /// Same upward walk over the rune table: level 25 gives 2, and any level below 6 gives 0.
    /// </summary>
    public static int RuneSlotThatLevel(int level)
    {
        var numOfLevel = m_zn32LevelruneSlotNum.Length / m_zn32LevelruneSlotNum.Rank;
        int result = 0;
        for (int i = 0; i < numOfLevel; ++i)
        {
            if (level < m_zn32LevelruneSlotNum[i, 0])
            {
                break;
            }
            result = m_zn32LevelruneSlotNum[i, 1];
        }
        return result;
    }

    /// <summary>
    /// For level 25 the downward search stops at the row at 20 and returns 30. For a level below 6
    /// no row matches, and the first row's 6 is returned.
    /// </summary>
    public static int RuneNextSlotLevel(int level)
    {
        var numOfLevel = m_zn32LevelruneSlotNum.Length / m_zn32LevelruneSlotNum.Rank;
        int result = m_zn32LevelruneSlotNum[0, 0];
        if (level >= m_zn32LevelruneSlotNum[numOfLevel - 1, 0])
        {
            return result;
        }

        for (int i = numOfLevel - 2; i >= 0; --i)
        {
            if (level < m_zn32LevelruneSlotNum[i, 0])
            {
                continue;
            }
            result = m_zn32LevelruneSlotNum[i + 1, 0];
            break;
        }
        return result;
    }

    public static int LevelOfRuneUnlock(int index)
    {
        // The index is 1-based into the four rune rows.
        return m_zn32LevelruneSlotNum[index - 1, 0];
    }

    /// <summary>
    /// Has 20 rows; the last two both need level 120, so level 120 or above reaches 20 before the
    /// caps in CardGroupNumThatLevel.
    /// </summary>
    readonly static int[,] m_zn32LevelCardGroupNum = new int[,]
    {
        { 1, 1 },
        { 15, 2 },
        { 25, 3 },
        { 35, 4 },
        { 45, 5 },
        { 55, 6 },
        { 65, 7 },
        { 75, 8 },
        { 85, 9 },
        { 95, 10 },
        { 100, 11 },
        { 102, 12 },
        { 105, 13 },
        { 108, 14 },
        { 110, 15 },
        { 112, 16 },
        { 115, 17 },
        { 118, 18 },
        { 120, 19 },
        { 120, 20 },
    };

    /// <summary>
    /// Level 50 passes the rows up to 45 and gives 5. The two caps then apply in order: language
    /// "en" limits the result to 12 and console mode limits it to 10, so a console build in "en"
    /// ends at 10.
    /// </summary>
    public static int CardGroupNumThatLevel(int level)
    {
        var numOfLevel = m_zn32LevelCardGroupNum.Length / m_zn32LevelCardGroupNum.Rank;
        int result = 0;
        for (int i = 0; i < numOfLevel; ++i)
        {
            if (level < m_zn32LevelCardGroupNum[i, 0])
            {
                break;
            }
            result = m_zn32LevelCardGroupNum[i, 1];
        }

        //马来版本上限是10个，防止意外加了2个阵容了
        if (GameClient.Instance.m_strLanguage == "en" && result > 12)
        {
            result = 12;
        }

        if (GameClient.Instance.ConsoleMode && result > 10)
        {
            result = 10;
        }

        return result;
    }

    public static int LevelOfDeckUnlock(int index)
    {
        // The index is 1-based into the card group table; index 2 gives 15.
        return m_zn32LevelCardGroupNum[index - 1, 0];
    }

    public static int LevelOfDefenseUnlock
    {
        get
        {
            // The defense unlock level equals the unlock level of the second deck, which is 15 in
            // the table.
            return LevelOfDeckUnlock(2);
        }
    }
}

/// <summary>
/// Thin wrapper with no setters and no caching; each property reads and parses the JSON on every
/// access.
/// </summary>
public class UserLegion
{
    public LitJson.JsonData m_pobjData;

    public UserLegion(LitJson.JsonData data)
    {
        m_pobjData = data;
    }

    public int LegionID { get { return int.Parse(m_pobjData["LegionId"].ToString()); } }
    public string LegionName { get { return m_pobjData["LegionName"].ToString(); } }
    public int StrengExpAdd { get { return int.Parse(m_pobjData["StrengExpAdd"].ToString()); } }
    public int Duty { get { return int.Parse(m_pobjData["Duty"].ToString()); } }
}

/// <summary>
/// Keeps the login user's JSON and the chosen game server's JSON side by side; the getters read
/// both live.
/// </summary>
public class MasterInfo
{
    LitJson.JsonData m_pobjUserData;
    LitJson.JsonData m_pobjServerData;

    public MasterInfo(LitJson.JsonData user, LitJson.JsonData server)
    {
        m_pobjUserData = user;
        m_pobjServerData = server;
    }

    //User Info
    public string access_token { get { return m_pobjUserData["access_token"].ToString(); } }
    public string uin { get { return m_pobjUserData["uin"].ToString(); } }
    public string nick { get { return m_pobjUserData["nick"].ToString(); } }
    public string MUid { get { return m_pobjUserData["MUid"].ToString(); } }
    public string time { get { return m_pobjUserData["time"].ToString(); } }
    public string sign { get { return m_pobjUserData["sign"].ToString(); } }
    public string ppsign { get { return m_pobjUserData["ppsign"].ToString(); } }

    //Server Info
    public string GS_ID { get { return m_pobjServerData["GS_ID"].ToString(); } }
    public string GS_STATUS { get { return m_pobjServerData["GS_STATUS"].ToString(); } }
    public string GS_CHAT_IP { get { return m_pobjServerData["GS_CHAT_IP"].ToString(); } }
    public string GS_CHAT_PORT { get { return m_pobjServerData["GS_CHAT_PORT"].ToString(); } }
    public string GS_NAME { get { return m_pobjServerData["GS_NAME"].ToString(); } }
    public string GS_IP { get { return m_pobjServerData["GS_IP"].ToString(); } }

    public bool saveMaster()
    {
        // Persists both objects as JSON text under "Master_User" and "Master_Server" only when the
        // user has "uin" and the server has "GS_IP", and returns whether it saved.
        if (m_pobjUserData.Contains("uin") && m_pobjServerData.Contains("GS_IP"))
        {
            PlayerPrefs.SetString("Master_User", m_pobjUserData.ToJson());
            PlayerPrefs.SetString("Master_Server", m_pobjServerData.ToJson());
            PlayerPrefs.Save();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Overwrites the six server fields in memory only; PlayerPrefs changes only with a later
    /// saveMaster call. Note that name is the second argument, although GS_NAME is written fifth.
    /// </summary>
    public void updateServer(string gsid, string name, string gsip, string chatip, string chatport, string status)
    {
        m_pobjServerData["GS_ID"] = gsid;
        m_pobjServerData["GS_STATUS"] = status;
        m_pobjServerData["GS_CHAT_IP"] = chatip;
        m_pobjServerData["GS_CHAT_PORT"] = chatport;
        m_pobjServerData["GS_NAME"] = name;
        m_pobjServerData["GS_IP"] = gsip;
    }
}
