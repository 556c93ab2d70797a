/*
 * Holds a player's cards together with read-only wrappers over server JSON for cross-server
 * battles, legion paging and thieves. CardsContainer stores UserCardInfo objects in a dictionary
 * keyed "0", "1", … in the order AddCard assigns them. Whenever SetCardsSortType runs, it copies
 * them into a SortList built with one of UserCardInfo's nested comparers. Attack, energy and cost
 * totals are recomputed on every call by looking up static CardData through CardDataBase.
 * UserCardInfo and the other wrappers read each field from their JsonData on access, so writes
 * made through UpdateCard or Lock show up immediately.
 */
using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 玩家拥有的卡牌
/// 包含卡牌等级 经验
/// </summary>
public class CardsContainer
{
    int m_n32MaxStar;       //玩家拥有的卡牌的最大星级
    /// <summary>
    /// Starts at the enum's default value and decides whether GetUserCardIDs reads the dictionary
    /// or the sorted list.
    /// </summary>
    CardSortType m_eCardsSortType;

    /// <summary>
    /// Stays null until SetCardsSortType first runs, and is replaced wholesale on each later call.
    /// </summary>
    SortList<UserCardInfo> m_listUserCardInfo;
    /// <summary>
    /// Keys are the decimal insertion index, so with no single-entry removal here they stay "0" to
    /// Count-1, which GetUserCardIDs(string[]) relies on.
    /// </summary>
    Dictionary<string, UserCardInfo> m_dictUserCardInfo = new Dictionary<string, UserCardInfo>();
    public int MaxStar
    {
        get
        {
            return m_n32MaxStar;
        }
    }

    /// <summary>
    /// The new card takes the current count as both its key and its UserCardId; with two cards
    /// held, the next one becomes "2". Exp is preset to the level's ExpArray entry only when the
    /// level is a valid index; otherwise it stays 0. The sorted list is not updated here.
    /// </summary>
    public void AddCard(string cardID, int level)
    {
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(cardID);
        JsonData json = new JsonData();
        json["UserCardId"] = m_dictUserCardInfo.Count;
        json["Uid"] = "0";
        json["CardId"] = cardID;
        json["Level"] = level;
        json["Exp"] = 0;
        if (cardData != null && level >= 0 && level < cardData.ExpArray.Length)
        {
            json["Exp"] = cardData.ExpArray[level];
        }
        UserCardInfo info = new UserCardInfo(json);
        m_dictUserCardInfo.Add(m_dictUserCardInfo.Count.ToString(), info);
    }

    /// <summary>
    /// Rebuilding with the stored sort type empties the sorted list too, so it does not keep the
    /// cleared cards.
    /// </summary>
    public void Clear()
    {
        m_dictUserCardInfo.Clear();
        if (m_listUserCardInfo != null)
        {
            SetCardsSortType(m_eCardsSortType);
        }
    }

    public UserCardInfo GetUserCardInfo(string userCardID)
    {
        if (m_dictUserCardInfo.ContainsKey(userCardID))
        {
            return m_dictUserCardInfo[userCardID];
        }
        return null;
    }

    /// <summary>
    /// The returned array is sized from the dictionary; the sorted path fills it from whatever the
    /// list held at its last rebuild.
    /// </summary>
    public string[] GetUserCardIDs()
    {
        string[] keys = null;
        keys = new string[m_dictUserCardInfo.Keys.Count];
        // OrderByGetTime reads the dictionary keys directly; every other type reads the sorted
        // list, which only exists after SetCardsSortType has been called.
        if (m_eCardsSortType == CardSortType.OrderByGetTime)
        {
            m_dictUserCardInfo.Keys.CopyTo(keys, 0);
        }
        else
        {
            for (int i = 0; i < m_listUserCardInfo.Count; i++)
            {
                keys[i] = m_listUserCardInfo[i].UserCardId;
            }
        }
        return keys;
    }

    /// <summary>
    /// Maps each requested base card ID to a distinct owned card key, taking the first match whose
    /// slot is not yet used. For example, cardIds [A, A, B] against 0:A, 1:B, 2:A give ["0", "2",
    /// "1"]. An ID with no free match leaves null in its position.
    /// </summary>
    public string[] GetUserCardIDs(string[] cardIds)
    {
        string[] ids = new string[cardIds.Length];
        // Marks dictionary slots already handed out, indexed the same way as the keys.
        int[] bUserCard = new int[m_dictUserCardInfo.Count];
        for (int i = 0; i < cardIds.Length; i++)
        {
            for (int j = 0; j < m_dictUserCardInfo.Count; j++)
            {
                if (cardIds[i] == m_dictUserCardInfo[j.ToString()].CardId && bUserCard[j] == 0)
                {
                    ids[i] = j.ToString();
                    bUserCard[j] = 1;
                    break;
                }
            }
        }
        return ids;
    }

    /// <summary>
    /// 玩家拥有的所有卡牌数
    /// </summary>
    public int UserCardsNum
    {
        get
        {
            return m_dictUserCardInfo.Keys.Count;
        }
    }

    /// <summary>
    /// The result always has seven slots, so the input must hold at most seven keys; unused slots
    /// stay null.
    /// </summary>
    public string[] GetCardIdsToArray(string[] userCardids)
    {
        string[] ids = new string[7];
        for (int i = 0; i < userCardids.Length; i++)
        {
            ids[i] = m_dictUserCardInfo[userCardids[i]].CardId;
        }
        return ids;
    }

    /// <summary>
    /// Joins base card IDs with underscores, for example keys ["0", "1"] holding A and B give
    /// "A_B". The input must have at least one key, because the last one is read outside the loop.
    /// </summary>
    public string GetCardIdsToString(string[] userCardids)
    {
        string ids = string.Empty;
        for (int i = 0; i < userCardids.Length-1; i++)
        {
            ids += m_dictUserCardInfo[userCardids[i]].CardId + "_";
        }
        ids += m_dictUserCardInfo[userCardids[userCardids.Length - 1]].CardId;
        return ids;
    }

    /// <summary>
    /// Indexes the dictionary directly, so a missing key throws, whereas GetUserCardInfo returns
    /// null.
    /// </summary>
    public string GetCardId(string pos)
    {
        return m_dictUserCardInfo[pos].CardId;
    }

    /// <summary>
    /// 获取攻击力,不是所有卡牌的攻击力,只与当前上阵的卡牌
    /// </summary>
    /// <returns></returns>
    public int GetAttack()
    {
        // Adds the level's base attack for every card in the dictionary; AddAtk from washing is
        // not included.
        int attack = 0;
        foreach (var it in m_dictUserCardInfo.Values)
        {
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(it.CardId);
            attack += cardData.AttackArray[it.Level];
        }
        return attack;
    }

    /// <summary>
    /// 获取能量,不是所有卡牌的能量,只与当前上阵的卡牌
    /// </summary>
    /// <returns></returns>
    public int GetEnergy()
    {
        // Adds the level's base HP for every held card, without AddHp.
        int hp = 0;
        foreach (var it in m_dictUserCardInfo.Values)
        {
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(it.CardId);
            hp += cardData.HpArray[it.Level];
        }
        return hp;
    }

    /// <summary>
    /// 获取当前出战的竞技场卡牌的总消耗
    /// </summary>
    /// <returns></returns>
    public int GetCost()
    {
        // Evolved cards count their EvoCost and others their Cost.
        int cost = 0;
        foreach (var it in m_dictUserCardInfo.Values)
        {
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(it.CardId);
            if (it.Evolution)
            {
                cost += cardData.EvoCost;
            }
            else
            {
                cost += cardData.Cost;
            }
        }
        return cost;
    }

    /// <summary>
    /// OrderByGetTime and any other unlisted type fall into the default and use the attack comparer
    /// for the list, though GetUserCardIDs bypasses the list for OrderByGetTime.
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
        // Every card in the dictionary is added to the fresh list, so this must be called again
        // after AddCard for new cards to appear in it.
        foreach (string key in m_dictUserCardInfo.Keys)
        {
            UserCardInfo cardInfo = m_dictUserCardInfo[key];
            m_listUserCardInfo.Add(cardInfo);
        }
    }

    /// <summary>
    /// An unknown id is ignored without error.
    /// </summary>
    public void UpdateCard(string id, int level, int exp)
    {
        if (m_dictUserCardInfo.ContainsKey(id))
        {
            m_dictUserCardInfo[id].UpdateCard(level, exp);
        }
    }
}
/// <summary>
/// 跨服战 信息
/// </summary>
public class CrossServerInfo
{
    /// <summary>
    /// All getters read below the "actTeamInfo" node of this object.
    /// </summary>
    public CrossServerInfo(LitJson.JsonData data)
    {
        m_pobjData = data;
    }
    public LitJson.JsonData m_pobjData;
    /// <summary>
    /// 获取战斗活动类型
    /// </summary>
    /// <returns></returns>
    public string GetBattleType()
    {
        // Returns null only when "Type" is absent; the parent nodes are expected to exist.
        if (m_pobjData["actTeamInfo"]["actInfo"].Contains("Type"))
        {
            return m_pobjData["actTeamInfo"]["actInfo"]["Type"].ToString();
        }
        return null;
    }
    /// <summary>
    /// 获取战斗ID
    /// </summary>
    /// <returns></returns>
    public string GetBattleId()
    {
        // The presence of "teamInfo" gates this getter and the other teamInfo readers; the fields
        // inside it are read unchecked.
        if (m_pobjData["actTeamInfo"]["actStatus"].Contains("teamInfo"))
        {
            return m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["BattleId"].ToString();
        }
        return null;
    }
    /// <summary>
    /// 是否是铜战
    /// </summary>
    /// <returns></returns>
    public bool isGold()
    {
        // A BetType of "1" means false; any other value, including a missing-looking string, means
        // true.
        if (m_pobjData["actTeamInfo"]["actInfo"]["BetType"].ToString() == "1")
        {
            return false;
        }
        return true;
    }
    /// <summary>
    /// 获取战斗类型
    /// </summary>
    public string GetBetType()
    {
        return m_pobjData["actTeamInfo"]["actInfo"]["BetType"].ToString();
    }
    /// <summary>
    /// 获取阵局中的队伍信息
    /// </summary>
    /// <returns></returns>
    public LitJson.JsonData GetTeamInfo()
    {
        if (m_pobjData["actTeamInfo"]["actStatus"].Contains("teamInfo"))
        {
            return m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"];
        }
        return null;
    }
    /// <summary>
    /// 获取跨服战IP
    /// </summary>
    /// <returns></returns>
    public string GetBattleServer()
    {
        if (m_pobjData["actTeamInfo"]["actStatus"].Contains("teamInfo"))
        {
            return m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["BattleServer"]["Domain"].ToString();
        }
        return null;
    }
    /// <summary>
    /// 获取跨服战模式我的服名字
    /// </summary>
    string myServerName
    {
        get
        {
            return GetMyTeam()["ServerName"].ToString();
        }
    }
    /// <summary>
    /// 获取我的跨服UID
    /// </summary>
    public string myCrossUID
    {
        // Joins server name and uid with a pipe, for example "S1" and "1001" give "S1|1001".
        get
        {
            return myServerName + "|" + UserData.Instance.Info.UID;
        }
    }
    /// <summary>
    /// 获取我的跨服名字
    /// </summary>
    public string myCrossName
    {
        get
        {
            return myServerName + "|" + UserData.Instance.Info.NickName;
        }
    }

    /// <summary>
    /// 获取跨服战端口
    /// </summary>
    /// <returns></returns>
    public string GetBattleServerPort()
    {
        if (m_pobjData["actTeamInfo"]["actStatus"].Contains("teamInfo"))
        {
            return m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["BattleServer"]["Port"].ToString();
        }
        return null;
    }
    /// <summary>
    /// 获取开启时间
    /// </summary>
    /// <returns></returns>
    public string Gettime()
    {
        // Reads "time" directly under actTeamInfo, not under actInfo or actStatus.
        if(m_pobjData["actTeamInfo"].Contains("time"))
        {
            return m_pobjData["actTeamInfo"]["time"].ToString();
        }
        return null;
    }
    /// <summary>
    /// 获取验证
    /// </summary>
    /// <returns></returns>
    public string GetSign()
    {
        if (m_pobjData["actTeamInfo"].Contains("sign"))
        {          
            return m_pobjData["actTeamInfo"]["sign"].ToString();
        }
        return null;
    }
    /// <summary>
    /// 获取我的队伍信息
    /// </summary>
    /// <returns></returns>
    public LitJson.JsonData GetMyTeam()
    {
        // Faction "1" picks RedTeam and "2" picks BlueTeam; an empty or other faction gives null.
        if (!string.IsNullOrEmpty(UserData.Instance.MyCrossServerFaction))
        {
            if (UserData.Instance.MyCrossServerFaction == "1")
            {
                return m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["RedTeam"];
            }
            else if (UserData.Instance.MyCrossServerFaction == "2")
            {
                return m_pobjData["actTeamInfo"]["actStatus"]["teamInfo"]["BlueTeam"];
            }
        }
        return null;
    }

    /// <summary>
    /// Unlike the getters above, this and OpenLevel check for no keys before reading.
    /// </summary>
    public string GetActRound()
    {
        return m_pobjData["actTeamInfo"]["actInfo"]["Round"].ToString();
    }

    public string OpenLevel()
    {
        return m_pobjData["actTeamInfo"]["actInfo"]["OpenLevel"].ToString();
    }
}


/// <summary>
/// Singleton holding paging state for legion list requests: the page being viewed and the page
/// size.
/// </summary>
public class LegionsOp : Singleton<LegionsOp>
{                   // 军团管理
    public int m_n32CurListPage = 1;            // 某个操作的当前页（在操作面板是看到第几页的军团列表）
    public int m_n32GetAmount = 10;             // 一个请求的军团的数量
}
//============================================军团列表
public class LegionList
{
    public LitJson.JsonData m_pobjData;
    public LegionList(LitJson.JsonData data)
    {
        m_pobjData = data;
    }
}
/// <summary>
/// Read-only view of one thief record; each property reads and parses its JSON field on every
/// access, and int.Parse throws if a field is not an integer string.
/// </summary>
public class Thief
{
    LitJson.JsonData m_pobjData;

    public Thief(LitJson.JsonData data)
    {
        m_pobjData = data;
    }
    /// <summary>
    /// 编号
    /// </summary>
    public string ID
    {
        get
        {
            return m_pobjData["UserThievesId"].ToString();
        }
    }
    /// <summary>
    /// 倭寇性别
    /// </summary>
    public string Sex
    {
        get
        {
            return m_pobjData["Sex"].ToString();
        }
    }
    /// <summary>
    /// 倭寇头像
    /// </summary>
    public string Avatar
    {
        get
        {
            return m_pobjData["Avatar"].ToString();
        }
    }
    /// <summary>
    /// 倭寇类型
    /// </summary>
    public string TypeID
    {
        get
        {
            return m_pobjData["ThievesId"].ToString();
        }
    }
    /// <summary>
    /// 玩家的Uid
    /// </summary>
    public string UID
    {
        get
        {
            return m_pobjData["Uid"].ToString();
        }
    }
    /// <summary>
    /// 玩家昵称
    /// </summary>
    public string NickName
    {
        get
        {
            return m_pobjData["NickName"].ToString();
        }
    }
    /// <summary>
    /// 击杀后获得金币掉落消失时间
    /// </summary>
    public int FleeTime
    {
        get
        {
            return int.Parse(m_pobjData["FleeTime"].ToString());
        }
    }
    /// <summary>
    /// 存在时间（持续时间）
    /// </summary>
    public int Time
    {
        get
        {
            return int.Parse(m_pobjData["Time"].ToString());
        }
    }
    /// <summary>
    /// 倭寇状态
    /// </summary>
    public int Status
    {
        get
        {
            return int.Parse(m_pobjData["Status"].ToString());
        }
    }
    /// <summary>
    /// 是否是死亡状态
    /// </summary>
    public bool isDead
    {
        get
        {
            // Status 2 counts as dead and Status 0 as not yet attacked; any other value is
            // neither.
            return Status == 2;
        }
    }
    /// <summary>
    /// 是否未被攻击
    /// </summary>
    public bool isNew
    {
        get
        {
            return Status == 0;
        }
    }
    /// <summary>
    /// 造成伤害最大玩家的Uid
    /// </summary>
    public string MaxAttackUid
    {
        get
        {
            return m_pobjData["MaxAttackUid"].ToString();
        }
    }
    /// <summary>
    /// 造成伤害最大玩家的昵称
    /// </summary>
    public string MaxAttackName
    {
        get
        {
            return m_pobjData["MaxAttackName"].ToString();
        }
    }
    /// <summary>
    /// 最后攻击者的 Uid
    /// </summary>
    public string LastAttackerUid
    {
        get
        {
            return m_pobjData["LastAttackerUid"].ToString();
        }
    }
    /// <summary>
    /// 最后攻击者的昵称
    /// </summary>
    public string LastAttackerName
    {
        get
        {
            // Falls back to "--" when the name is missing, whereas LastAttackerUid needs its key
            // to be present.
            if (m_pobjData.Contains("LastAttackerName"))
            {
                return m_pobjData["LastAttackerName"].ToString();
            }
            else
            {
                return "--";
            }
        }
    }
    /// <summary>
    /// 倭寇宝箱
    /// </summary>
    public string[] Awards
    {
        get
        {
            // An empty Awards array returns null, not an empty array, and each non-empty read logs
            // the raw JSON.
            if (m_pobjData["Awards"].Count > 0)
            {
                string[] awards = new string[m_pobjData["Awards"].Count];
                for (int i = 0; i < m_pobjData["Awards"].Count; i++)
                {
                    awards[i] = m_pobjData["Awards"][i].ToString();
                }
                Debug.Log(m_pobjData["Awards"].ToJson());
                return awards;
            }
            return null;
        }
    }
    /// <summary>
    /// 倭寇剩余最大生命值
    /// </summary>
    public int HPMax
    {
        get
        {
            return int.Parse(m_pobjData["HPCount"].ToString());
        }
    }
    /// <summary>
    /// 倭寇当前生命值
    /// </summary>
    public int HP
    {
        get
        {
            return int.Parse(m_pobjData["HPCurrent"].ToString());
        }
    }
    /// <summary>
    /// 倭寇生命类型
    /// </summary>
    public int Type
    {
        get
        {
            return int.Parse(m_pobjData["Type"].ToString());
        }
    }
    /// <summary>
    /// 是否是精英倭寇
    /// </summary>
    public bool isElite
    {
        get
        {
            // Type 2 marks an elite thief.
            return Type == 2;
        }
    }
    /// <summary>
    /// 第几次或过倭寇
    /// </summary>
    public int Round
    {
        get
        {
            return int.Parse(m_pobjData["Round"].ToString());
        }
    }
}
public class ThievesInfo
{
    Thief[] m_szThieves;
    Dictionary<string, Thief> m_dictThieves;
    LitJson.JsonData m_pobjData;

    /// <summary>
    /// The array and the dictionary are built only when "Thieves" is a non-empty array; otherwise
    /// both stay null and Get and GetByID return null. Two thieves with the same ID would make
    /// Dictionary.Add throw.
    /// </summary>
    public ThievesInfo(LitJson.JsonData data)
    {
        m_pobjData = data;
        if (m_pobjData["Thieves"].IsArray &&
            m_pobjData["Thieves"].Count > 0)
        {
            m_szThieves = new Thief[m_pobjData["Thieves"].Count];
            m_dictThieves = new Dictionary<string, Thief>();
            for (int i = 0; i < m_pobjData["Thieves"].Count; i++)
            {
                m_szThieves[i] = new Thief(m_pobjData["Thieves"][i]);
                m_dictThieves.Add(m_szThieves[i].ID, m_szThieves[i]);
            }
        }
    }
    public int CoolDown
    {
        get
        {
            return int.Parse(m_pobjData["Countdown"].ToString());
        }
    }
    public int Count
    {
        // Reads the JSON directly, so it works even when no thieves were parsed.
        get { return m_pobjData["Thieves"].Count; }
    }
    public Thief Get(int n32Index)
    {
        // Returns null when nothing was parsed or the index is at or past the end.
        return (m_szThieves == null ||
            n32Index >= m_szThieves.Length) ?
            (null) : (m_szThieves[n32Index]);
    }
    public Thief GetByID(string thiefID)
    {
        Thief thief;
        if (m_dictThieves != null && m_dictThieves.TryGetValue(thiefID, out thief))
        {
            return thief;
        }
        return null;
    }
}
/// <summary>
/// 玩家拥有的每一张卡片
/// </summary>
public class UserCardInfo
{
    LitJson.JsonData m_pobjData;
    /// <summary>
    /// Set only by the field-based constructor; JSON-wrapped cards leave it false.
    /// </summary>
    bool m_bIsArenaking;
    /// <summary>
    /// Builds the same JSON shape the server sends, so the getters work for both constructors. Exp
    /// is read from ExpArray at level without a range check, so level must be a valid index
    /// whenever the card data exists. WashTime and SuperWashTime are stored as strings and parsed
    /// back by their getters.
    /// </summary>
    public UserCardInfo(string userCardId, string baseCardId, int level, bool isEvolution = false, string newSkill = null, int washTime = 0, int superWashTime = 0, int addatk = 0, int addhp = 0)
    {
        m_bIsArenaking = true;
        m_pobjData = new JsonData();
        m_pobjData["UserCardId"] = userCardId;
        m_pobjData["CardId"] = baseCardId;
        m_pobjData["Level"] = level;
        m_pobjData["Exp"] = 0;
        CardData cardData = BaseCard;
        if (cardData != null)
        {
            m_pobjData["Exp"] = cardData.ExpArray[level];
        }
        m_pobjData["Evolution"] = isEvolution ? 1 : 0;
        m_pobjData["SkillNew"] = newSkill;
        m_pobjData["WashTime"] = washTime.ToString();
        m_pobjData["SuperWashTime"] = superWashTime.ToString();
        m_pobjData["AddAtk"] = addatk;
        m_pobjData["AddHp"] = addhp;
    }
    /// <summary>
    /// Wraps the given JsonData without copying, so later writes through this object change that
    /// same data.
    /// </summary>
    public UserCardInfo(LitJson.JsonData data)
    {
        m_pobjData = data;
    }
    /// <summary>
    /// 玩家拥有的卡牌编号
    /// </summary>
    public string UserCardId
    {
        get
        {
            return m_pobjData["UserCardId"].ToString();
        }
    }
    /// <summary>
    /// 卡牌ID
    /// </summary>
    public string CardId
    {
        get
        {
            return m_pobjData["CardId"].ToString();
        }
    }
    /// <summary>
    /// 卡牌等级
    /// </summary>
    public int Level
    {
        get
        {
            return int.Parse(m_pobjData["Level"].ToString());
        }
    }
    /// <summary>
    /// 卡牌经验
    /// </summary>
    public int Exp
    {
        get
        {
            return int.Parse(m_pobjData["Exp"].ToString());
        }
    }
    /// <summary>
    /// 卡牌基础静态数据
    /// </summary>
    public CardData BaseCard
    {
        get
        {
            return Singleton<CardDataBase>.Instance.GetCardForID(CardId);
        }
    }
    /// <summary>
    /// 卡牌的攻击洗练后增加值
    /// </summary>
    public int AddAtk
    {
        get
        {
            // A missing or null field reads as 0, which the wash-related getters below follow as
            // well.
            if (m_pobjData.Contains("AddAtk") &&
                m_pobjData["AddAtk"] != null)
            {
                return int.Parse(m_pobjData["AddAtk"].ToString());
            }
            return 0;
        }
    }

    /// <summary>
    /// 卡牌的生命洗练后增加值
    /// </summary>
    public int AddHp
    {
        get
        {
            if (m_pobjData.Contains("AddHp") &&
                m_pobjData["AddHp"] != null)
            {
                return int.Parse(m_pobjData["AddHp"].ToString());
            }
            return 0;
        }
    }
    /// <summary>
    /// 卡牌的技能编号(洗练客户端用)
    /// </summary>
    public string SkillNew
    {
        get
        {
            if (m_pobjData.Contains("SkillNew") && m_pobjData["SkillNew"] != null)
            {
                return m_pobjData["SkillNew"].ToString();
            }
            return null;
        }
    }
    /// <summary>
    /// 卡牌是否进化
    /// </summary>
    public bool Evolution
    {
        get
        {
            if (m_pobjData.Contains("Evolution") &&
                m_pobjData["Evolution"] != null)
            {
                // Any value but "0" counts as evolved; the constructor stores 1 or 0 and
                // UpdateCard stores "1", both of which print as expected.
                return !m_pobjData["Evolution"].ToString().Equals("0");
            }
            return false;
        }
    }
    /// <summary>
    /// 计算当前等级上限（区分是否进化）
    /// </summary>
    public int CurrentMaxLevel
    {

        get
        {
            // Picks between two static CardData limits depending on Evolution.
            return Evolution ? CardData.MaxLevelAfterEvolution : CardData.MaxLevel;
        }
    }
    /// <summary>
    /// 卡牌洗练次数(不包含副卡的次数)
    /// </summary>
    public int WashTime
    {
        get
        {
            if (m_pobjData.Contains("WashTime") &&
                m_pobjData["WashTime"] != null)
            {
                return int.Parse(m_pobjData["WashTime"].ToString());
            }
            return 0;
        }
    }
    /// <summary>
    /// 卡牌超级洗练次数(不包含副卡的次数)
    /// </summary>
    public int SuperWashTime
    {
        get
        {
            if (m_pobjData.Contains("SuperWashTime") &&
                m_pobjData["SuperWashTime"] != null)
            {
                return int.Parse(m_pobjData["SuperWashTime"].ToString());
            }
            return 0;
        }
    }
    /// <summary>
    /// 卡牌锁定状态
    /// </summary>
    public bool Lock
    {
        get
        {
            // A missing Lock field reads as unlocked.
            if (m_pobjData.Contains("Lock") &&
                m_pobjData["Lock"].ToString() != "0")
            {
                return true;
            }
            return false;
        }
        set
        {
            // Writes only when the value actually changes, storing "1" or "0" as strings.
            if (Lock != value)
            {
                if (value)
                {
                    m_pobjData["Lock"] = "1";
                }
                else
                {
                    m_pobjData["Lock"] = "0";
                }
            }
        }
    }
    /// <summary>
    /// 更新卡等级和经验
    /// </summary>
    /// <param name="level"></param>
    /// <param name="exp"></param>
    public void UpdateCard(int level, int exp)
    {
        m_pobjData["Level"] = level;
        m_pobjData["Exp"] = exp;
    }
    /// <summary>
    /// 卡进化  可能从主卡切换副卡。
    /// </summary>
    public void UpdateCard(string skillid, bool bWashTime)
    {
        // Marks the card evolved and sets its new skill; with bWashTime, the wash count goes up by
        // one, for example 3 becomes 4, stored as an int.
        m_pobjData["Evolution"] = "1";
        m_pobjData["SkillNew"] = skillid;
        if (bWashTime)
        {
            m_pobjData["WashTime"] = WashTime + 1;
        }
    }

    /// <summary>
    /// 竞技场卡
    /// </summary>
    public bool IsArenaking
    {
        get
        {
            return m_bIsArenaking;
        }
    }

    // 按按攻击力排序
    public class ComparerByAttack : IComparer<UserCardInfo>
    {
        /// <summary>
        /// Sorts ascending by base attack at the card's level plus AddAtk, then by Race, then by
        /// CardId, with both parsed as integers, so they must be numeric strings. For example,
        /// 100+5 against 98+7 ties at 105, so Race decides. A card whose base data is missing sorts
        /// first, and x wins that check if both are missing.
        /// </summary>
        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            CardData cardBaseA = Singleton<CardDataBase>.Instance.GetCardForID(x.CardId);
            CardData cardBaseB = Singleton<CardDataBase>.Instance.GetCardForID(y.CardId);
            if (cardBaseA == null)
            {
                return -1;
            }
            if (cardBaseB == null)
            {
                return 1;
            }
            int dValue = cardBaseA.AttackArray[x.Level] + x.AddAtk - cardBaseB.AttackArray[y.Level] - y.AddAtk;
            if (dValue == 0)
            {
                dValue = int.Parse(cardBaseA.Race) - int.Parse(cardBaseB.Race);
                if (dValue == 0)
                {
                    dValue = int.Parse(x.CardId) - int.Parse(y.CardId);
                }
            }
            return dValue;
        }
    }

    // 按生命值排序
    public class ComparerByHp : IComparer<UserCardInfo>
    {
        /// <summary>
        /// Same chain as the attack comparer, using HpArray plus AddHp.
        /// </summary>
        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            CardData cardBaseA = Singleton<CardDataBase>.Instance.GetCardForID(x.CardId);
            CardData cardBaseB = Singleton<CardDataBase>.Instance.GetCardForID(y.CardId);
            if (cardBaseA == null)
            {
                return -1;
            }
            if (cardBaseB == null)
            {
                return 1;
            }
            int dValue = cardBaseA.HpArray[x.Level] + x.AddHp - cardBaseB.HpArray[y.Level] - y.AddHp;
            if (dValue == 0)
            {
                dValue = int.Parse(cardBaseA.Race) - int.Parse(cardBaseB.Race);
                if (dValue == 0)
                {
                    dValue = int.Parse(x.CardId) - int.Parse(y.CardId);
                }
            }
            return dValue;
        }
    }


    // 按消耗排序
    public class ComparerByCost : IComparer<UserCardInfo>
    {
        /// <summary>
        /// Compares the cost each card would actually use, EvoCost when evolved, before the Race
        /// and CardId tie-breaks.
        /// </summary>
        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            CardData cardBaseA = Singleton<CardDataBase>.Instance.GetCardForID(x.CardId);
            CardData cardBaseB = Singleton<CardDataBase>.Instance.GetCardForID(y.CardId);
            if (cardBaseA == null)
            {
                return -1;
            }
            if (cardBaseB == null)
            {
                return 1;
            }
            int dValue = (x.Evolution ? cardBaseA.EvoCost : cardBaseA.Cost) - (y.Evolution ? cardBaseB.EvoCost : cardBaseB.Cost);
            if (dValue == 0)
            {
                dValue = int.Parse(cardBaseA.Race) - int.Parse(cardBaseB.Race);
                if (dValue == 0)
                {
                    dValue = int.Parse(x.CardId) - int.Parse(y.CardId);
                }
            }
            return dValue;
        }
    }

    // 按消耗排序（大到小)
    public class ComparerByCostInverted : IComparer<UserCardInfo>
    {
        /// <summary>
        /// Negates the ascending result, so a return of 3 becomes -3 and larger costs come first.
        /// </summary>
        public int Compare(UserCardInfo x, UserCardInfo y)
        {

            int ret = new ComparerByCost().Compare(x, y) * -1;

            return ret;

        }
    }

    // 按等级排序
    public class ComparerByLevel : IComparer<UserCardInfo>
    {
        /// <summary>
        /// Level decides first; base data is looked up only on a tie, so missing data matters only
        /// between cards of equal level.
        /// </summary>
        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            int dValue = x.Level - y.Level;
            if (dValue == 0)
            {
                CardData cardBaseA = Singleton<CardDataBase>.Instance.GetCardForID(x.CardId);
                CardData cardBaseB = Singleton<CardDataBase>.Instance.GetCardForID(y.CardId);
                if (cardBaseA == null)
                {
                    return -1;
                }
                if (cardBaseB == null)
                {
                    return 1;
                }
                dValue = int.Parse(cardBaseA.Race) - int.Parse(cardBaseB.Race);
                if (dValue == 0)
                {
                    dValue = int.Parse(x.CardId) - int.Parse(y.CardId);
                }
            }
            return dValue;
        }
    }

    // 按等级排序（大到小)
    public class ComparerByLevelInverted : IComparer<UserCardInfo>
    {
        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            int ret = new ComparerByLevel().Compare(x, y) * -1;

            return ret;
        }
    }

    // 按星级排序
    public class ComparerByStar : IComparer<UserCardInfo>
    {
        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            int dValue = x.Level - y.Level;

            CardData cardBaseA = Singleton<CardDataBase>.Instance.GetCardForID(x.CardId);
            CardData cardBaseB = Singleton<CardDataBase>.Instance.GetCardForID(y.CardId);

            if (cardBaseA == null)
            {
                return -1;
            }
            if (cardBaseB == null)
            {
                return 1;
            }

            // Star rating of the base card decides the order, followed by the same Race and CardId
            // tie-breaks.
            dValue = cardBaseA.Star - cardBaseB.Star;

            if (dValue == 0)
            {
                dValue = int.Parse(cardBaseA.Race) - int.Parse(cardBaseB.Race);
                if (dValue == 0)
                {
                    dValue = int.Parse(x.CardId) - int.Parse(y.CardId);
                }
            }

            return dValue;
        }
    }

    // 按星级排序（大到小)
    public class ComparerByStarInverted : IComparer<UserCardInfo>
    {
        /// <summary>
        /// Reverses the star order so that higher stars come first.
        /// </summary>
        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            int ret = new ComparerByStar().Compare(x, y) * -1;

            return ret;
        }
    }

    // 不排序
    public class ComParerDefault : IComparer<UserCardInfo>
    {
        /// <summary>
        /// Returns -1 whatever the arguments are.
        /// </summary>
        public int Compare(UserCardInfo x, UserCardInfo y)
        {
            return -1;
        }
    }
}
