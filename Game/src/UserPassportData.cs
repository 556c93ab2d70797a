/*
 * Keeps the player's cached login data and a few per-player game records, each built on LitJson
 * objects. UserPassportData is a static store: Init loads either a passport JSON or a pair of
 * master user/server JSON blobs from PlayerPrefs, depending on the client mode. Its properties
 * then read fields from whichever cache is loaded, with the passport checked first. writePassPort
 * and writeMaster replace and persist the caches, and every save also refreshes a recent-accounts
 * array. The other classes wrap server JSON for arena modes, a rank list, runes with sortable
 * views, and a rune album.
 */
using static Common;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public static class UserPassportData
{
    /// <summary>
    /// Parsed passport JSON, or null when no valid passport is loaded. Most getters below check it
    /// before m_info, so passport values win when both exist.
    /// </summary>
    static JsonData m_Passprot;
    /// <summary>
    /// Raised at the end of every successful writePassPort, after the passport has been stored and
    /// the account list updated.
    /// </summary>
    public static event Action m_EvSavePassPort = null;

    public static string PP_Login_Type
    {
        get
        {
            // Returns an empty string when nothing is loaded or the field is absent. The value is
            // compared with m_touristLogin, m_phoneLogin and m_pWdLogin elsewhere.
            if (m_Passprot != null && m_Passprot.Contains("pp_login_type"))
                return (string)m_Passprot["pp_login_type"];
            return string.Empty;
        }
    }

    public const string m_strPassPort = "PassPort";
    public const string m_strMaster_User = "Master_User";
    public const string m_strMaster_Server = "Master_Server";

    /// <summary>
    /// The three values PP_Login_Type is matched against. m_phoneLogin is also used as a fallback
    /// JSON key for the phone number.
    /// </summary>
    public const string m_touristLogin = "device";
    public const string m_phoneLogin = "phone";
    public const string m_pWdLogin = "username";

    public static string Telephone
    {
        get
        {
            // An explicit "telephone" field takes priority; otherwise the field keyed by
            // m_phoneLogin is used.
            if (m_Passprot != null)
            {
                if (m_Passprot.Contains("telephone"))
                    return (string)m_Passprot["telephone"];
                else if (m_Passprot.Contains(m_phoneLogin))
                    return (string)m_Passprot[m_phoneLogin];
                return string.Empty;
            }
            return string.Empty;          
        }
        set
        {
            // Precondition: a passport must be loaded, since the value is written into m_Passprot.
            // The whole object is then re-saved through writePassPort, which re-parses it and
            // replaces m_Passprot.
            m_Passprot["telephone"] = value;
            writePassPort(m_Passprot.ToJson());
        }
    }

    public static bool isPhoneBound
    {
        get
        {
            // Returns true for any third-party auth platform, or for any language other than
            // "chs"; only the remaining case checks the stored phone.
            if((GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None) || GameClient.Instance.m_strLanguage != "chs")
            {
                return true;
            }
            if (m_Passprot == null)
                return false;
            // A literal "null" string counts as unbound, just like a missing or empty value.
            if (m_Passprot.Contains("telephone") && m_Passprot["telephone"] != null &&
                !string.IsNullOrEmpty(m_Passprot["telephone"].ToString()) && m_Passprot["telephone"].ToString() != "null")
                return true;
            else if (m_Passprot.Contains(m_phoneLogin) && !string.IsNullOrEmpty(m_Passprot[m_phoneLogin].ToString()))
                return true;
            return false;
        }
    }

    public const string m_strPassPortArr = "PassPortArray";

    /// <summary>
    /// Backing flag for isIDCardBound. It is kept only in memory and is not part of the stored
    /// passport.
    /// </summary>
    private static bool _isIDCardBound;
    public static bool isIDCardBound
    {
        get
        {
            if((GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None) || GameClient.Instance.m_strLanguage != "chs")
            {
                return true;
            }
            return _isIDCardBound;
        }
        set
        {
            // Under the same condition the getter uses, the stored flag is forced to true whatever
            // value is assigned. So deletePassPort's reset to false only takes effect on the
            // "chs", no-platform path.
            _isIDCardBound = ((GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None) || GameClient.Instance.m_strLanguage != "chs") ? true : value;
        }
    }

    public static string UserDisplayName
    {
        get
        {
            // Phone logins show the phone number; every other login type shows UserName.
            if(PP_Login_Type == m_phoneLogin)
                return Telephone;
            return UserName;
        }
    }
    public static string User_Identifier
    {
        get
        {
            // Chooses the identifier by login type: the device UDID, the phone number, or the user
            // name. Any other type gives an empty string.
            if (PP_Login_Type == m_touristLogin)
                return PP.PassportServer.UDID;
            else if (PP_Login_Type == m_phoneLogin)
            {
                return Telephone;
            }
            else if (PP_Login_Type == m_pWdLogin)
                return UserName;
            return string.Empty;
        }
    }

    public static void Init()
    {
        // Only one cache is loaded, depending on the client mode. A passport without "key" is
        // deleted from PlayerPrefs and dropped. Master data needs both stored keys, plus "GS_IP"
        // on the server blob and "uin" on the user blob.
        if (GameClient.Instance.isPassport)
        {
            if (PlayerPrefs.HasKey(UserPassportData.m_strPassPort))
            {
                m_Passprot = JsonMapper.ToObject(PlayerPrefs.GetString(UserPassportData.m_strPassPort));
            }
            if (m_Passprot != null && !m_Passprot.Contains("key"))
            {
                deletePassPort();
                m_Passprot = null;
            }
        }
        else if (GameClient.Instance.isMaster)
        {
            if (PlayerPrefs.HasKey(m_strMaster_User) && PlayerPrefs.HasKey(m_strMaster_Server))
            {
                JsonData jsUser = JsonMapper.ToObject(PlayerPrefs.GetString(UserPassportData.m_strMaster_User));
                JsonData jsServer = JsonMapper.ToObject(PlayerPrefs.GetString(UserPassportData.m_strMaster_Server));
                if (!jsServer.Contains("GS_IP") || !jsUser.Contains("uin"))
                {
                    deleteMaster();
                }
                else
                {
                    m_info = new MasterInfo(jsUser, jsServer);
                }
            }
        }
    }

    /// <summary>
    /// True when either cache is present in memory. It does not recheck PlayerPrefs the way
    /// hasLoginGameKey does.
    /// </summary>
    public static bool haveLoginCache()
    {
        if (m_Passprot != null)
            return true;
        if (m_info != null)
            return true;
        return false;
    }

    public static string GameServerID
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("GS_ID"))
                return m_Passprot["GS_ID"].ToString();
            if (m_info != null)
                return m_info.GS_ID;
            return string.Empty;
        }
    }

    public static string ChatIP
    {
        get
        {
            if (GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None && PluginConnect.Instance._m_currentServer != null)
                return PluginConnect.Instance._m_currentServer.gsChatIp;
            if (m_Passprot != null && m_Passprot.Contains("GS_CHAT_IP"))
                return (string)m_Passprot["GS_CHAT_IP"];
            if (m_info != null)
                return m_info.GS_CHAT_IP;
            return GameClient.Instance.m_strHost.Replace("http://", string.Empty).Replace("/", string.Empty);
        }
    }

    public static string ChatPort
    {
        get
        {
            // Follows the same lookup order as ChatIP, ending in a fixed "8000" instead of a
            // host-derived value.
            if (GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.None && PluginConnect.Instance._m_currentServer != null)
                return PluginConnect.Instance._m_currentServer.gsChatPort;
            if (m_Passprot != null && m_Passprot.Contains("GS_CHAT_PORT"))
                return (string)m_Passprot["GS_CHAT_PORT"];
            if (m_info != null)
                return m_info.GS_CHAT_PORT;
            return "8000";
        }
    }

    public static string ServerName //服务器显示名
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("GS_DESC"))
                return (string)m_Passprot["GS_DESC"];
            if (m_info != null)
                return m_info.GS_NAME;
            return string.Empty;
        }
    }

    public static string GameServerIP //服务器IP
    {
        get
        {
            // Like the other server getters, the passport's value is used first and MasterInfo's
            // value second.
            if (m_Passprot != null && m_Passprot.Contains("GS_IP"))
            {
                return (string)m_Passprot["GS_IP"];
            }
            if (m_info != null)
                return m_info.GS_IP;
            return string.Empty;
        }
    }

    public static string Invitation
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("invite_code"))
                return (string)m_Passprot["invite_code"];
            return string.Empty;
        }
    }


    public static string Uin
    {
        get
        {
            // Comes only from master data; a passport-only login yields an empty string.
            if (m_info != null)
                return m_info.uin;
            return string.Empty;
        }
    }

    public static string UserName
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("userName"))
                return (string)m_Passprot["userName"];
            if (m_info != null)
                return m_info.nick;
            return string.Empty;
        }
    }

    public static string Timestamp
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("timestamp"))
                return (string)m_Passprot["timestamp"];
            if (m_info != null)
                return m_info.time;
            return string.Empty;
        }
    }

    public static string Sign
    {
        get
        {
            // Returns null rather than an empty string when there is no master data. Callers
            // testing with IsNullOrEmpty handle both cases.
            if (m_info != null)
                return m_info.sign;
            return null;
        }
    }

    public static string Ppsign
    {
        get
        {
            if (m_info != null)
                return m_info.ppsign;
            return string.Empty;
        }
    }

    public static string UDID_FOR_PP
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("UDID_FOR_PP"))
                return (string)m_Passprot["UDID_FOR_PP"];
            return string.Empty;
        }
    }

    public static string Uid
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("U_ID"))
                return (string)m_Passprot["U_ID"];
            if (m_info != null)
                return m_info.MUid;
            return string.Empty;
        }
    }

    public static string Key
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("key"))
                return (string)m_Passprot["key"];
            return string.Empty;
        }
    }


    public static bool hasBindEmail
    {
        get
        {
            // Only the string "1" counts as bound. A missing field, or no passport at all, reports
            // true.
            if (m_Passprot != null && m_Passprot.Contains("uEmailState"))
                return m_Passprot["uEmailState"].ToString() == "1";
            return true;
        }
        set
        {
            // Whatever value is assigned, the field is set to "1", and only in memory. It is
            // persisted the next time writePassPort runs on the object.
            if (m_Passprot != null)
                m_Passprot["uEmailState"] = "1";
        }
    }

    public static bool writePassPort(string str)
    {
        // The cache is cleared before validation. If the input is empty or has no "key", the
        // method returns false with no passport in memory, while the previously stored PlayerPrefs
        // value stays as it was.
        m_Passprot = null;
        if (string.IsNullOrEmpty(str))
            return false;
        JsonData jsPassprot = JsonMapper.ToObject(str);
        if (!jsPassprot.Contains("key"))
            return false;
        m_Passprot = jsPassprot;
        PlayerPrefs.SetString(UserPassportData.m_strPassPort, str);
        PlayerPrefs.Save();
        // After storing, the passport is pushed into the recent-accounts array and its GS_ID is
        // saved through cachedAccounts. Listeners are notified only once both steps are done.
        addToPassportArray(jsPassprot);
        UserSettings.cachedAccounts.SaveGSID(GameServerID);
        if (m_EvSavePassPort != null)
            m_EvSavePassPort();
        return true;
    }
    public static bool writeMaster(JsonData user, JsonData server)
    {
        // As with writePassPort, any earlier master info is dropped first, so a failed write
        // leaves m_info null. Both blobs must contain their required keys before MasterInfo saves
        // them.
        m_info = null;
        if (string.IsNullOrEmpty(user.ToJson()) || string.IsNullOrEmpty(server.ToJson()))
            return false;
        if (!user.Contains("uin"))
            return false;
        if (!server.Contains("GS_IP"))
            return false;
        m_info = new MasterInfo(user, server);
        return m_info.saveMaster();
    }

    public static void deletePassPort()
    {
        // The ID-card flag is reset together with the stored passport. m_Passprot itself is not
        // cleared here; Init clears it separately.
        isIDCardBound = false;
        PlayerPrefs.DeleteKey(UserPassportData.m_strPassPort);
        PlayerPrefs.Save();
    }

    public static void deleteMaster()
    {
        PlayerPrefs.DeleteKey(m_strMaster_User);
        PlayerPrefs.DeleteKey(m_strMaster_Server);
        PlayerPrefs.Save();
    }

    public static bool hasLoginGameKey()
    {
        // Checks the stored data (not the memory cache) for the current client mode. Invalid
        // stored data is deleted as a side effect.
        if (GameClient.Instance.isPassport)
        {
            return hasPassPort();
        }
        else if (GameClient.Instance.isMaster)
        {
            return hasMaster();
        }
        return false;
    }



    /// <summary>
    /// Stricter than Init: the stored passport also needs "pp_login_type". A passport that lacks
    /// either field is deleted.
    /// </summary>
    private static bool hasPassPort()
    {
        if (!PlayerPrefs.HasKey(UserPassportData.m_strPassPort))
            return false;
        JsonData jsPassprot = JsonMapper.ToObject(PlayerPrefs.GetString(UserPassportData.m_strPassPort));
        if (!jsPassprot.Contains("key"))
        {
            deletePassPort();
            return false;
        }
        if (!jsPassprot.Contains("pp_login_type"))
        {
            deletePassPort();
            return false;
        }
        return true;
    }

    private static bool hasMaster()
    {
        if (!PlayerPrefs.HasKey(m_strMaster_User) || !PlayerPrefs.HasKey(m_strMaster_Server))
            return false;
        JsonData jsUser = JsonMapper.ToObject(PlayerPrefs.GetString(UserPassportData.m_strMaster_User));
        JsonData jsServer = JsonMapper.ToObject(PlayerPrefs.GetString(UserPassportData.m_strMaster_Server));
        if (!jsServer.Contains("GS_IP") || !jsUser.Contains("uin"))
        {
            deleteMaster();
            return false;
        }
        return true;
    }


    public static string getPassPortdel()
    {
        // Returns the raw stored JSON only after hasPassPort has validated it, which may delete
        // it.
        if (hasPassPort())
            return PlayerPrefs.GetString(UserPassportData.m_strPassPort);
        return string.Empty;
    }


    public static bool isBindType(string strType)
    {
        if (m_Passprot == null)
            return false;
        // LOGIN_TYPE may be stored as a JSON-encoded string, such as "[\"phone\",\"device\"]", or
        // as a real array. The string form is parsed before searching. Entries are compared as
        // strings with exact, case-sensitive equality.
        if (m_Passprot.Contains("LOGIN_TYPE") && m_Passprot["LOGIN_TYPE"].IsString)
        {
            JsonData check = JsonMapper.ToObject(m_Passprot["LOGIN_TYPE"].ToString());
            if (check.IsArray)
            {
                for (int i = 0; i < check.Count; ++i)
                {
                    if (check[i].ToString().Equals(strType))
                        return true;
                }
            }
        }
        else if (m_Passprot.Contains("LOGIN_TYPE") && m_Passprot["LOGIN_TYPE"].IsArray)
        {
            for (int i = 0; i < m_Passprot["LOGIN_TYPE"].Count; ++i)
            {
                if (m_Passprot["LOGIN_TYPE"][i].ToString().Equals(strType))
                    return true;
            }
        }
        return false;
    }

    public static void addLoginType(string strType)
    {
        if (m_Passprot == null)
            return;
        // When LOGIN_TYPE is missing, it starts as an empty array. A string form is parsed into an
        // array, so after this call the field is always stored as an array.
        if (!m_Passprot.Contains("LOGIN_TYPE"))
            m_Passprot["LOGIN_TYPE"] = JsonMapper.ToObject("[]");
        JsonData check = null;
        if (m_Passprot["LOGIN_TYPE"].IsString)
            check = JsonMapper.ToObject(m_Passprot["LOGIN_TYPE"].ToString());
        else if (m_Passprot["LOGIN_TYPE"].IsArray)
            check = m_Passprot["LOGIN_TYPE"];
        bool isequal = false;
        // Duplicates are skipped, but the passport is saved through writePassPort in every case,
        // including when strType was already listed.
        for (int i = 0; i < check.Count; ++i)
        {
            if (check[i].ToString().Equals(strType))
            {
                isequal = true;
                break;
            }
        }
        if (!isequal)
        {
            check.Add(strType);
            m_Passprot["LOGIN_TYPE"] = check;
        }
        writePassPort(m_Passprot.ToJson());
    }

    public static void delLoginType(string strType)
    {
        if (m_Passprot == null)
            return;
        // A missing LOGIN_TYPE or an empty array is left untouched and nothing is saved.
        if (!m_Passprot.Contains("LOGIN_TYPE") || (m_Passprot["LOGIN_TYPE"].IsArray && m_Passprot["LOGIN_TYPE"].Count == 0))
            return;

        // A fresh array is built from every entry that does not match, so all copies of strType
        // are removed. The result replaces LOGIN_TYPE in array form and is saved.
        JsonData js = JsonMapper.ToObject("[]");
        JsonData check = null;
        if (m_Passprot["LOGIN_TYPE"].IsString)
            check = JsonMapper.ToObject(m_Passprot["LOGIN_TYPE"].ToString());
        else
            check = m_Passprot["LOGIN_TYPE"];
        for (int i = 0; i < check.Count; ++i)
        {
            if (!check[i].ToString().Equals(strType))
                js.Add(check[i].ToString());
        }
        m_Passprot["LOGIN_TYPE"] = js;
        writePassPort(m_Passprot.ToJson());
    }

    /// <summary>
    /// Master-mode login data from Init or writeMaster. It is null in passport mode or when nothing
    /// valid is stored.
    /// </summary>
    static MasterInfo m_info = null;
    public static void updateServer(string gsid, string name, string gsip, string chatip, string chatport,string status)
    {
        // Has no effect unless master data is loaded. The passport cache is never changed by this
        // method.
        if (m_info != null)
            m_info.updateServer(gsid, name, gsip, chatip, chatport,status);
    }

    public static string PP_GS_USER_NAME
    {
        get
        {
            if (m_Passprot != null && m_Passprot.Contains("GS_USER_NAME"))
                return (string)m_Passprot["GS_USER_NAME"];
            return string.Empty;
        }
    }

    public static List<JsonData> getPassportArray()
    {
        List<JsonData> arr = new List<JsonData>();
        // Each element is one saved passport object, newest first. Stored data that is not an
        // array gives an empty list.
        JsonData data = JsonMapper.ToObject(PlayerPrefs.GetString(m_strPassPortArr));
        if (data != null)
        {
            if (data.IsArray)
            {
                for (int i = 0; i < data.Count; i++)
                {
                    arr.Add(data[i]);
                }
            }
        }
        return arr;
    }

    public static void addToPassportArray(JsonData data)
    {
        // Only passports carrying "GS_USER_NAME" are remembered, since that field is the identity
        // used to remove duplicates.
        if (!data.Contains("GS_USER_NAME"))
            return;
        JsonData js = JsonMapper.ToObject(PlayerPrefs.GetString(m_strPassPortArr));
        // The new passport is placed first. Older entries follow in their stored order, skipping
        // any with the same GS_USER_NAME. The list is capped at ten. Example: with ten stored
        // entries, one of them a duplicate, the result is the new entry plus the first nine
        // non-duplicates.
        JsonData fin = new JsonData();
        fin.Add(data);
        if (js != null)
        {
            if (js.IsArray)
            {
                for (int i = 0; i < js.Count; i++)
                {
                    if (fin.Count < 10)
                    {
                        if(data["GS_USER_NAME"].ToString() != js[i]["GS_USER_NAME"].ToString())
                            fin.Add(js[i]);
                    }
                }
            }
        }
        PlayerPrefs.SetString(m_strPassPortArr, fin.ToJson());
        PlayerPrefs.Save();
    }
}

/// <summary>
/// Read-only view over arena JSON. The "masterserver" object maps "1" to the exercise server and
/// "2" to the contest server.
/// </summary>
public class UserPeakOfTheWar
{
    protected JsonData m_pobjData;

    public UserPeakOfTheWar(JsonData data)
    {
        m_pobjData = data;
    }

    public string ExcerciseMaster
    {
        get
        {
            return m_pobjData["masterserver"]["1"].ToString();
        }
    }

    public string ContestMaster
    {
        get
        {
            return m_pobjData["masterserver"]["2"].ToString();
        }
    }

    /// <summary>
    /// Null until SetExcerciseData is called. The same applies to Contest with SetContestData.
    /// </summary>
    public UserPeakOfTheWar.Mode Excercise
    {
        get;
        protected set;
    }

    public UserPeakOfTheWar.Mode Contest
    {
        get;
        protected set;
    }

    public void SetExcerciseData(JsonData data)
    {
        this.Excercise = new UserPeakOfTheWar.Mode(data);
    }

    public void SetContestData(JsonData data)
    {
        this.Contest = new UserPeakOfTheWar.Mode(data);
    }

    /// <summary>
    /// Wraps one mode's JSON. Every property re-reads its field on each access, and numeric fields
    /// go through int.Parse, so a missing or non-numeric field throws at read time.
    /// </summary>
    public class Mode
    {
        protected JsonData data
        {
            get;
            set;
        }

        public Mode(JsonData data)
        {
            this.data = data;
        }

        public string matchServer
        {
            get
            {
                return this.data["pairserver"]["chathost"].ToString();
            }
        }

        public int matchPort
        {
            get
            {
                return int.Parse(this.data["pairserver"]["chatport"].ToString());
            }
        }

        public string nick
        {
            get
            {
                return this.data["NickName"].ToString();
            }
        }

        public string host
        {
            get
            {
                return this.data["Host"].ToString();
            }
        }

        public string timestamp
        {
            get
            {
                return this.data["Time"].ToString();
            }
        }

        public string sign
        {
            get
            {
                return this.data["Sign"].ToString();
            }
        }
        public int star
        {
            get
            {
                return int.Parse(this.data["Star"].ToString());
            }
        }

        public int rank
        {
            get
            {
                return int.Parse(this.data["MyRank"].ToString());
            }
        }
    }
}

public class UserRanks
{
    /// <summary>
    /// Filled by Request with at most ten entries. A slot stays null when its competitor lacks Uid,
    /// NickName or Rank.
    /// </summary>
    private User[] m_szRanks;

    /// <summary>
    /// Linear scan with exact UID matching that skips null slots. It returns null before any
    /// successful Request and when nothing matches.
    /// </summary>
    public User GetRankUser(string uid)
    {
        if (m_szRanks == null)
        {
            return null;
        }
        foreach (User info in m_szRanks)
        {
            if ((info != null) && (info.UID == uid))
            {
                return info;
            }
        }
        return null;
    }

    public void Request(Action<GameServer.Response> callback)
    {
        WWWForm param = new WWWForm();
        // Asks for 150 competitors starting at rank 1, but the response handler keeps at most the
        // first ten.
        param.AddField("Amount", "150");
        param.AddField("StartRank", "1");
        GameServer.Instance.Request("arena.php?do=GetRankUsers", param, delegate (GameServer.Response res)
        {
            if (res.Success)
            {
                // On failure m_szRanks keeps its previous contents. The callback runs for both
                // success and failure.
                int num = Mathf.Min(10, res.Data["Competitors"].Count);
                m_szRanks = new User[num];
                for (int i = 0; i < num; i++)
                {
                    if (res.Data["Competitors"][i] != null)
                    {
                        JsonData jsonData = res.Data["Competitors"][i];
                        if (((jsonData != null) && (jsonData["Uid"] != null)) && ((jsonData["NickName"] != null) && (jsonData["Rank"] != null)))
                        {
                            m_szRanks[i] = new User();
                            m_szRanks[i].UID = jsonData["Uid"].ToString();
                            m_szRanks[i].Name = jsonData["NickName"].ToString();
                            m_szRanks[i].Rank = int.Parse(jsonData["Rank"].ToString());
                        }
                    }
                }
            }
            if (callback != null)
            {
                callback(res);
            }
        });
    }

    public class User
    {
        public string UID { get; set; }

        public string Name { get; set; }

        public int Rank { get; set; }
    }
}

public class UserRuneInfo
{
    private JsonData m_pobjData;

    /// <summary>
    /// The fields are set before BaseRune is read, because BaseRune looks the rune up through
    /// "RuneId". Exp defaults to 0 and is replaced by ExpArray[level] when the rune is known, so
    /// level must be a valid index into that array.
    /// </summary>
    public UserRuneInfo(string userRuneId, string baseRuneId, int level)
    {
        m_pobjData = new JsonData();
        m_pobjData["UserRuneId"] = userRuneId;
        m_pobjData["RuneId"] = baseRuneId;
        m_pobjData["Level"] = level;
        m_pobjData["Exp"] = 0;
        RuneData baseRune = BaseRune;
        if (baseRune != null)
        {
            m_pobjData["Exp"] = baseRune.ExpArray[level];
        }
    }

    /// <summary>
    /// Wraps the given JSON object directly. UpdateRune then changes that same object.
    /// </summary>
    public UserRuneInfo(JsonData data)
    {
        m_pobjData = data;
    }

    public int Exp
    {
        get
        {
            return int.Parse(m_pobjData["Exp"].ToString());
        }
    }

    public int Level
    {
        get
        {
            return int.Parse(m_pobjData["Level"].ToString());
        }
    }

    public string UID
    {
        get
        {
            return m_pobjData["Uid"].ToString();
        }
    }

    public string UserRuneId
    {
        get
        {
            return m_pobjData["UserRuneId"].ToString();
        }
    }

    public string RuneId
    {
        get
        {
            return m_pobjData["RuneId"].ToString();
        }
    }


    public RuneData BaseRune
    {
        get
        {
            // Looked up on every access, and may return null for an unknown RuneId.
            return Singleton<RuneDataBase>.Instance.GetRuneForID(this.RuneId);
        }
    }

    public void UpdateRune(int level,int exp)
    {
        m_pobjData["Level"] = level;
        m_pobjData["Exp"] = exp;
    }

    public class ComparerByLevel : IComparer<UserRuneInfo>
    {
        /// <summary>
        /// Orders by level, then by the rune's Property parsed as an integer, then by numeric
        /// RuneId. Example: levels 3 and 5 give -2, so x sorts first. If x's base rune is unknown
        /// the result is -1; if only y's is unknown it is 1.
        /// </summary>
        public int Compare(UserRuneInfo x, UserRuneInfo y)
        {
            int level = x.Level - y.Level;
            if (level == 0)
            {
                RuneData data = Singleton<RuneDataBase>.Instance.GetRuneForID(x.RuneId);
                RuneData data2 = Singleton<RuneDataBase>.Instance.GetRuneForID(y.RuneId);
                if (data == null)
                {
                    return -1;
                }
                if (data2 == null)
                {
                    return 1;
                }
                level = int.Parse(data.Property) - int.Parse(data2.Property);
                if (level == 0)
                {
                    level = int.Parse(data.RuneId) - int.Parse(data2.RuneId);
                }
            }
            return level;
        }
    }

    public class ComparerByLevelInverted : IComparer<UserRuneInfo>
    {
        /// <summary>
        /// Reverses ComparerByLevel by negating its result, so ties still give 0.
        /// </summary>
        public int Compare(UserRuneInfo x, UserRuneInfo y)
        {
            return new UserRuneInfo.ComparerByLevel().Compare(x, y) * -1;
        }
    }

    public class ComparerByStar : IComparer<UserRuneInfo>
    {
        /// <summary>
        /// Star count comes first, with the same Property and RuneId tie-breaks as ComparerByLevel.
        /// Base-rune lookup happens before any comparison, so an unknown rune decides the result
        /// straight away.
        /// </summary>
        public int Compare(UserRuneInfo x, UserRuneInfo y)
        {
            RuneData data = Singleton<RuneDataBase>.Instance.GetRuneForID(x.RuneId);
            RuneData data2 = Singleton<RuneDataBase>.Instance.GetRuneForID(y.RuneId);
            if (data == null)
            {
                return -1;
            }
            if (data2 == null)
            {
                return 1;
            }
            int num = data.Star - data2.Star;
            if (num == 0)
            {
                num = int.Parse(data.Property) - int.Parse(data2.Property);
                if (num == 0)
                {
                    num = int.Parse(data.RuneId) - int.Parse(data2.RuneId);
                }
            }
            return num;
        }
    }

    public class ComparerByStarInverted : IComparer<UserRuneInfo>
    {
        public int Compare(UserRuneInfo x, UserRuneInfo y)
        {
            return new UserRuneInfo.ComparerByStar().Compare(x, y) * -1;
        }
    }

    public class ComparerDefault : IComparer<UserRuneInfo>
    {
        public int Compare(UserRuneInfo x, UserRuneInfo y)
        {
            return -1;
        }
    }
}

public class UserRunes
{
    /// <summary>
    /// Main store, keyed by UserRuneId. Dictionary.Add throws on a duplicate id, both here and in
    /// the constructor.
    /// </summary>
    private Dictionary<string, UserRuneInfo> m_dictUserRuneInfo = new Dictionary<string, UserRuneInfo>();
    private JsonData m_pobjData;
    /// <summary>
    /// Sorted view, built only by SetRunesSortType. It is null until that method is first called.
    /// </summary>
    private SortList<UserRuneInfo> m_listUserRuneInfo;
    private RuneSortType m_eRunesSortType;

    /// <summary>
    /// Runes are read from the "Runes" array. The sort type is not set here, so GetUserRuneIDs uses
    /// whatever value the field starts with until SetRunesSortType is called.
    /// </summary>
    public UserRunes(JsonData data)
    {
        m_pobjData = data;
        if (m_pobjData.Contains("Runes") && m_pobjData["Runes"].IsArray && m_pobjData["Runes"].Count > 0)
        {
            for (int i = 0; i < m_pobjData["Runes"].Count; i++)
            {
                UserRuneInfo temp = new UserRuneInfo(m_pobjData["Runes"][i]);
                m_dictUserRuneInfo.Add(temp.UserRuneId, temp);
            }
        }
    }

    public UserRunes()
    {
        m_pobjData = JsonMapper.ToObject("[]");
        m_dictUserRuneInfo.Clear();
        m_eRunesSortType = RuneSortType.OrderByGetTime;
    }
    public UserRuneInfo GetUserRuneInfo(string userRuneID)
    {
        if (m_dictUserRuneInfo.ContainsKey(userRuneID))
        {
            return m_dictUserRuneInfo[userRuneID];
        }
        return null;
    }
    /// <summary>
    /// The rune also joins the sorted list when one exists, keeping both views the same size. The
    /// method always returns true.
    /// </summary>
    public bool addRuneInfo(UserRuneInfo userRune)
    {
        m_dictUserRuneInfo.Add(userRune.UserRuneId, userRune);
        if (m_listUserRuneInfo != null)
            m_listUserRuneInfo.Add(userRune);
        return true;
    }

    public string[] GetUserRuneIDs()
    {
        // Sized from the dictionary. The sorted branch fills it from the list, which matches only
        // while both hold the same runes.
        string[] temp = new string[m_dictUserRuneInfo.Keys.Count];
        // Get-time order relies on the dictionary's key order; any other order uses the sorted
        // list built by SetRunesSortType.
        if (m_eRunesSortType == RuneSortType.OrderByGetTime)
        {
            m_dictUserRuneInfo.Keys.CopyTo(temp, 0);
        }
        else
        {
            // The sorted list is built by SetRunesSortType and extended by addRuneInfo.
            for (int i = 0; i < m_listUserRuneInfo.Count; i++)
            {
                temp[i] = m_listUserRuneInfo[i].UserRuneId;
            }
        }
        return temp;
    }

    public int UserRunesNum
    {
        get
        {
            return m_dictUserRuneInfo.Keys.Count;
        }
    }

    public void SetRuneSortCommonType(UIRuneSortType type)
    {
        // Up and Down variants map to the same sort type. Ascending or descending order is not
        // recorded here.
        switch (type)
        {
            case UIRuneSortType.OrderByStarUp:
            case UIRuneSortType.OrderByStarDown:
                SetRunesSortType(RuneSortType.OrderByStar);
                break;
            case UIRuneSortType.OrderByLevelUp:
            case UIRuneSortType.OrderByLevelDown:
                SetRunesSortType(RuneSortType.OrderByLevel);
                break;
            default:
                SetRunesSortType(RuneSortType.OrderByGetTime);
                break;
        }
    }
    public void SetRunesSortType(RuneSortType type)
    {
        m_eRunesSortType = type;
        // The sorted list is rebuilt from scratch from every stored rune each time this runs. A
        // fresh call is therefore the way to reorder after rune data changes.
        switch (type)
        {
            case RuneSortType.OrderByStar:
                m_listUserRuneInfo = new SortList<UserRuneInfo>(new UserRuneInfo.ComparerByStar());
                break;
            case RuneSortType.OrderByLevel:
                m_listUserRuneInfo = new SortList<UserRuneInfo>(new UserRuneInfo.ComparerByLevel());
                break;
            default:
                m_listUserRuneInfo = new SortList<UserRuneInfo>(new UserRuneInfo.ComparerByStar());
                break;
        }
        foreach (string userRuneId in m_dictUserRuneInfo.Keys)
        {
            UserRuneInfo temp = m_dictUserRuneInfo[userRuneId];
            m_listUserRuneInfo.Add(temp);
        }
    }

    public void UpdateRune(string id,int level,int exp)
    {
        if (m_dictUserRuneInfo.ContainsKey(id))
        {
            m_dictUserRuneInfo[id].UpdateRune(level, exp);
            
        }
        // The sort is rebuilt even when id is unknown, because a level change can move a rune
        // within a level-sorted list.
        SetRunesSortType(m_eRunesSortType);
    }

}

public class UserRuneAlbum 
{
    List<string> m_listUserRuneAlbum = new List<string>();
    public UserRuneAlbum(JsonData data)
    {
        // The counters start at zero and only AddNewRune raises them. Ids loaded from data are
        // listed but not counted by star.
        FourStarCount = 0;
        FiveStarCount = 0;
        for (int i = 0; i < data.Count;i++)
        {
            m_listUserRuneAlbum.Add(data[i].ToString());
        }
    }

    public void AddNewRune(string id)
    {
        // Ids already present are ignored. Star counters change only for new ids whose base rune
        // is known and has exactly 4 or 5 stars.
        if (!m_listUserRuneAlbum.Contains(id))
        {
            m_listUserRuneAlbum.Add(id);
            RuneData rune = Singleton<RuneDataBase>.Instance.GetRuneForID(id);
            if (rune != null)
            {
                if (rune.Star == 4)
                {
                    FourStarCount++;
                }
                if (rune.Star == 5)
                {
                    FiveStarCount++;
                }
            }
        }
    }

    public int Count
    {
        get
        {
            return m_listUserRuneAlbum.Count;
        }
    }

    public int FourStarCount
    {
        get;
        protected set;
    }

    public int FiveStarCount
    {
        get;
        protected set;
    }



}
