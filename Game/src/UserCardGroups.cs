/*
 * Holds a player's card groups (decks) as read from server JSON, and indexes every card and rune
 * they contain by its id. One constructor handles normal accounts. It separates a single type-1
 * defense group from numbered user groups and fills in localized names where the server sent none.
 * A second constructor builds the arenaking variant from an object keyed by 1-based strings. Group
 * lookups and stat getters read the group dictionary. The sorted card and rune lists exist only
 * after SetCardsSortType or SetRunesSortType, so those must run before GetUserCardIDs or
 * GetUserRuneIDs.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;
using System;

public class UserCardGroups
{
    public static string m_strTmpName = string.Empty;
    public static string defenseGroupNameId = "对战卡组";
    /// <summary>
    /// Localization keys for default group names; entry k-1 names the k-th user group, so there are
    /// 20 possible default names.
    /// </summary>
    private static string[] g_szCardGroupTxtKey = {
        "第一卡组", "第二卡组", "第三卡组", "第四卡组", "第五卡组", "第六卡组", "第七卡组", "第八卡组", "第九卡组", "第十卡组",
        "cardGroundName11", "cardGroundName12", "cardGroundName13", "cardGroundName14", "cardGroundName15", "cardGroundName16", "cardGroundName17", "cardGroundName18", "cardGroundName19", "cardGroundName20"
    };

    public static string CardGroupName(int index)
    {
        // Index is 1-based: valid values are 1 to 20, and 0 or 21 yields an empty string instead
        // of an out-of-range lookup.
        if ((index > g_szCardGroupTxtKey.Length) || (index < 1)) return string.Empty;
        return LanguageSystem.Instance.IDTable.GetUIString(g_szCardGroupTxtKey[index - 1]);
    }

    public static string defenseGroupName
    {
        get
        {
            return LanguageSystem.Instance.IDTable.GetUIString(defenseGroupNameId);
        }
    }

    /// <summary>
    /// Keyed by GroupId; Dictionary.Add throws if the server sends two groups with the same id.
    /// </summary>
    private Dictionary<string, UserCardGroup> m_dictUserCardGroups = new Dictionary<string, UserCardGroup>();
    /// <summary>
    /// Flat index of cards across all groups; a card id found in several groups keeps the info from
    /// the last group read.
    /// </summary>
    private Dictionary<string, UserCardInfo> m_dictUserCards = new Dictionary<string, UserCardInfo>();
    private Dictionary<string, UserRuneInfo> m_dictUserRunes = new Dictionary<string, UserRuneInfo>();
    private SortList<UserCardInfo> m_listUserCardInfo;      //用于客户端界面排序
    private SortList<UserRuneInfo> m_listUserRuneInfo;      //用于UI排序

    private CardSortType m_eCardsSortType;
    private RuneSortType m_eRunesSortType;

    JsonData m_pobjData = null;

    // arenaking use
    bool m_bIsArenaking = false;
    string m_sDefaultGroupId = string.Empty;

	public UserCardGroups(JsonData data)
    {
        m_pobjData = data;
		if ((m_pobjData.Contains("Groups"))
            && (m_pobjData["Groups"].IsArray)
            && (m_pobjData["Groups"].Count > 0))
        {
            defenseGroupId = string.Empty;
            // Counts non-defense groups seen so far, giving them indices 1, 2, 3… while the type-1
            // group always gets 0.
            int nActiveGroupIndex = 0;
            for (int i = 0; i < m_pobjData["Groups"].Count; i++)
            {
                int index = 0;
                JsonData json = m_pobjData["Groups"][i];
                if (json.Contains("Type") && (json["Type"].ToString() == "1"))
                {
                    index = 0;
                }
                else
                {
                    nActiveGroupIndex ++;
                    index = nActiveGroupIndex;
                }
                UserCardGroup group = new UserCardGroup(m_pobjData["Groups"][i],index);
                
                if (string.IsNullOrEmpty(group.Name))
                {
                    if(group.Type == 1)
                    {
                        group.Name = LanguageSystem.Instance.IDTable.GetUIString(defenseGroupNameId);
                        defenseGroupId = group.GroupId;
                    }
                    else if (i < g_szCardGroupTxtKey.Length)
                    {
                        // The default name follows the group's position in the array, skipping the
                        // defense slot if it came earlier. For [defense, A, B], A (i=1) uses key 0
                        // and B uses key 1. For [A, defense, B], A uses key 0 and B (i=2) uses key
                        // 1.
                        int nKeyIndex = i;
                        if (!string.IsNullOrEmpty(defenseGroupId)) nKeyIndex -= 1;
                        group.Name = LanguageSystem.Instance.IDTable.GetUIString(g_szCardGroupTxtKey[nKeyIndex]);
                    }
                }
                
                m_dictUserCardGroups.Add(group.GroupId, group);
                
                // Set again here because the branch above only runs when the server sent no name.
                if(group.Type == 1)
                {
                    defenseGroupId = group.GroupId;
                }

                string[] arrCardIDs = group.GetUserCardIDs();

                foreach (string strUserCardID in arrCardIDs)
                {
                    m_dictUserCards[strUserCardID] = group.GetUserCardInfo(strUserCardID);
                }

                string[] arrRuneIDs = group.GetUserRuneIDs();
                foreach (string strUserRuneID in arrRuneIDs)
                {
                    m_dictUserRunes[strUserRuneID] = group.GetUserRuneInfo(strUserRuneID);
                }
            }
            // With three user groups this is 4, so NextAvailableName gives the fourth default
            // name. With no Groups array it stays at the default 0, which CardGroupName maps to an
            // empty string.
            NextAvailableIndex = nActiveGroupIndex + 1;
        }
    }
    /// <summary>
    /// Arenaking variant: the data is an object whose keys are "1" to data.Count, read in that
    /// order. No defense group or NextAvailableIndex is derived here. A null data leaves the
    /// instance empty but still flagged as arenaking.
    /// </summary>
    public UserCardGroups(string defGroup,JsonData data)
    {
        m_bIsArenaking = true;
        m_sDefaultGroupId = defGroup;
        // An empty JSON array is stored so m_pobjData is never null in this mode.
        m_pobjData = LitJson.JsonMapper.ToObject("[]");
        if (data == null) return;

        for (int i = 0; i < data.Count; i++)
        {
            UserCardGroup group = new UserCardGroup(data[(i + 1).ToString()],true);
            m_dictUserCardGroups.Add(group.GroupId, group);

            string[] arrCardIDs = group.GetUserCardIDs();

            foreach (string strUserCardID in arrCardIDs)
            {
                m_dictUserCards[strUserCardID] = group.GetUserCardInfo(strUserCardID);
            }

            string[] arrRuneIDs = group.GetUserRuneIDs();
            foreach (string strUserRuneID in arrRuneIDs)
            {
                m_dictUserRunes[strUserRuneID] = group.GetUserRuneInfo(strUserRuneID);
            }
        }
    }

    public int NextAvailableIndex { get; protected set; }
    public string NextAvailableName { get { return CardGroupName(NextAvailableIndex); } }
    public string defenseGroupId { get; protected set; }

    public int TotalGroupNums
    {
        get
        {
            return m_dictUserCardGroups.Count;
        }
    }
    public int UserGroupNums
    {
        get
        {
            // Subtracts one for the defense group because it is stored in the same dictionary as
            // the user groups.
            return hasDefenseGroup? TotalGroupNums - 1 : TotalGroupNums;
        }
    }
    public bool hasDefenseGroup
    {
        // Null (never assigned) and empty both mean no defense group.
        get { return !string.IsNullOrEmpty(defenseGroupId); }
    }

    public bool defenseGroupActive {
        get {
            // True only when the player's current level allows more than one card group.
            return UserInfo.CardGroupNumThatLevel(UserData.Instance.Info.Level) > 1;
        }
    }

    // arenaking image
    public string DefaultGroup {
        get {
            return m_sDefaultGroupId;
        }set {
            m_sDefaultGroupId = value;
        }
    }

    public UserCardGroup GetDefenseGroup()
    {
        // Returns null when there is no defense group, since GetUserCardGroup rejects a null or
        // empty id.
        return GetUserCardGroup(defenseGroupId);
    }

    public UserCardGroup GetUserCardGroup(string groupID)
    {
        if (string.IsNullOrEmpty(groupID)) return null;
        if (m_dictUserCardGroups != null && m_dictUserCardGroups.Count > 0 && m_dictUserCardGroups.ContainsKey(groupID))
        {
            return m_dictUserCardGroups[groupID];
        }
        return null;
    }

    public UserCardInfo GetUserCardInfo(string userCardID)
    {
        if (m_dictUserCards != null && m_dictUserCards.ContainsKey(userCardID))
        {
            return m_dictUserCards[userCardID];            
        }
        
        return null;
    }

    public UserRuneInfo GetUserRuneInfo(string userRuneID)
    {
        if (m_dictUserRunes != null && m_dictUserRunes.ContainsKey(userRuneID))
        {
            return m_dictUserRunes[userRuneID];
        }
        return null;
    }
    
    /// <summary>
    /// Combines the group's attack with the player's max energy and HP, then scales by half of each
    /// of star, cost and skill count, times 0.005. Example: attack 1000, energy 100, HP 900 gives
    /// 2000; star 10, cost 20 and 4 skills give 2000·5·10·2·0.005 = 1000. The cast truncates toward
    /// zero, and an unknown id gives 0.
    /// </summary>
    public int GetPower(string groupID)
    {
        if (m_dictUserCardGroups != null && m_dictUserCardGroups.ContainsKey(groupID))
        {
            double dPower = (m_dictUserCardGroups[groupID].GetAttack() + UserData.Instance.Info.EnergyMax + UserData.Instance.Info.HP) * m_dictUserCardGroups[groupID].GetStar() * 0.5 * m_dictUserCardGroups[groupID].GetCost() * 0.5 * m_dictUserCardGroups[groupID].GetSkillNum() * 0.5 * 0.005;
            return (int)dPower;
        }
        return 0;
    }

    public int GetAttack(string groupID)
    {
        if (m_dictUserCardGroups != null && m_dictUserCardGroups.ContainsKey(groupID))
        {
            return m_dictUserCardGroups[groupID].GetAttack();
        }
        return 0;
    }
    public int GetEnergy(string groupID)
    {
        if (m_dictUserCardGroups != null && m_dictUserCardGroups.ContainsKey(groupID))
        {
            return m_dictUserCardGroups[groupID].GetEnergy();
        }
        return 0;
    }

    /// <summary>
    /// Linear scan of every group, stopping at the first group that holds the card.
    /// </summary>
    public bool IsInOneGroupForCard(string userCardId)
    {
        foreach(KeyValuePair<string,UserCardGroup> pair in m_dictUserCardGroups)
        {
            if (pair.Value.HasCard(userCardId))
            {
                return true;
            }
        }
        return false;
    }

    public bool IsInOneGroupForRune(string userRuneId)
    {
        foreach (KeyValuePair<string, UserCardGroup> pair in m_dictUserCardGroups)
        {
            if (pair.Value.HasRune(userRuneId))
            {
                return true;
            }
        }
        return false;
    }
    
    public int GetCost(string groupID)
    {
        if (m_dictUserCardGroups != null && m_dictUserCardGroups.ContainsKey(groupID))
        {
            return m_dictUserCardGroups[groupID].GetCost();
        }
        return 0;
    }

    public string[] GetUserCardGroupIDs()
    {
        // The array is sized from UserGroupNums, and only groups whose isFightGroup is false are
        // written into it.
        string[] arrRet = new string[UserGroupNums];
        int nIndex = 0;
        foreach (KeyValuePair<string, UserCardGroup> pair in m_dictUserCardGroups)
        {
            if (!pair.Value.isFightGroup)
            {
                arrRet[nIndex] = pair.Key;
                nIndex++;
            }
        }
        return arrRet;
    }

    public string[] GetUserCardIDs()
    {
        // m_listUserCardInfo is only created by SetCardsSortType, so the order of the result
        // follows the last sort type chosen.
        string[] arrRet = new string[m_listUserCardInfo.Count];

        for (int i = 0; i < m_listUserCardInfo.Count; i++)
        {
            arrRet[i] = m_listUserCardInfo[i].UserCardId;
        }

        return arrRet;
    }

    public string[] GetUserRuneIDs()
    {
        string[] arrRet = new string[m_listUserRuneInfo.Count];

        for (int i = 0; i < m_listUserRuneInfo.Count; i++)
        {
            arrRet[i] = m_listUserRuneInfo[i].UserRuneId;
        }

        return arrRet;
    }

    /// <summary>
    /// Rebuilds the sorted list from scratch with a comparer for the chosen type; unknown types
    /// sort by attack. Cards added to m_dictUserCards later will not appear until this is called
    /// again.
    /// </summary>
    public void SetCardsSortType(CardSortType type)
    {
        m_eCardsSortType = type;
        switch (type)
        {
            case CardSortType.OrderByAttack:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByAttack());
                break;
            case CardSortType.OrderByCost:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByCost());
                break;
            case CardSortType.OrderByHp:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByHp());
                break;
            case CardSortType.OrderByLevel:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByLevel());
                break;
            default:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByAttack());
                break;
        }

        foreach (UserCardInfo cardInfo in m_dictUserCards.Values)
        {
            m_listUserCardInfo.Add(cardInfo);
        }
    }

    /// <summary>
    /// Same rebuild as for cards, using star order for unknown types.
    /// </summary>
    public void SetRunesSortType(RuneSortType type)
    {
        m_eRunesSortType = type;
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

        foreach (UserRuneInfo runeInfo in m_dictUserRunes.Values)
        {
            m_listUserRuneInfo.Add(runeInfo);
        }        
    }

    /// <summary>
    /// Each group gets the new level and exp, and so does the flat-index entry if the card is
    /// there. Ids not in any group are ignored.
    /// </summary>
    public void UpdateCard(string id, int level, int exp)
    {        
        foreach (UserCardGroup userCardGroup in m_dictUserCardGroups.Values)
        {
            userCardGroup.UpdateCard(id,level,exp);
        }        
        if (m_dictUserCards.ContainsKey(id))
            m_dictUserCards[id].UpdateCard(level, exp);
    }
    /// <summary>
    /// Only forwards the skill change to each group; the flat card index is not touched here.
    /// </summary>
    public void UpdateCard(string id, string skillid)
    {
        foreach (UserCardGroup userCardGroup in m_dictUserCardGroups.Values)
        {
            userCardGroup.UpdateCard(id,skillid);
        }
    }
    /// <summary>
    /// Only forwards to each group; m_dictUserRunes is not updated here.
    /// </summary>
    public void UpdateRune(string id, int level, int exp)
    {
        foreach (UserCardGroup userCardGroup in m_dictUserCardGroups.Values)
        {
            userCardGroup.UpdateRune(id,level,exp);
        }
    }

    /// <summary>
    /// True only for instances built with the arenaking constructor.
    /// </summary>
    public bool IsArenaking
    {
        get
        {
            return m_bIsArenaking;
        }
    }
}
