using System.Collections.Generic;
using LitJson;

/// <summary>
/// One deck of the player (an entry of card.php?do=GetCardGroup data.Groups): GroupId, Type (0 a
/// normal deck, 1 the arena defense deck), Name, and the deck's cards and runes as full records
/// in UserCardInfo[] and UserRuneInfo[], in slot order.
/// </summary>
public class UserCardGroup
{
    private JsonData m_pobjData;
    private List<UserCardInfo> m_listCards = new List<UserCardInfo>();
    private List<UserRuneInfo> m_listRunes = new List<UserRuneInfo>();

    public UserCardGroup(JsonData data, int index)
    {
        m_pobjData = data;
        if (data.Contains("UserCardInfo"))
        {
            for (int i = 0; i < data["UserCardInfo"].Count; i++)
            {
                m_listCards.Add(new UserCardInfo(data["UserCardInfo"][i]));
            }
        }
        if (data.Contains("UserRuneInfo"))
        {
            for (int i = 0; i < data["UserRuneInfo"].Count; i++)
            {
                m_listRunes.Add(new UserRuneInfo(data["UserRuneInfo"][i]));
            }
        }
    }

    /// <summary>An arena-king deck: the same record, with no deck number.</summary>
    public UserCardGroup(JsonData data, bool isArenaking)
        : this(data, 0)
    {
    }

    public string GroupId { get { return m_pobjData["GroupId"].ToString(); } }

    public int Type
    {
        get { return m_pobjData.Contains("Type") ? int.Parse(m_pobjData["Type"].ToString()) : 0; }
    }

    /// <summary>The arena defense deck, which is not one of the player's numbered decks.</summary>
    public bool isFightGroup { get { return Type == 1; } }

    public string Name
    {
        get { return m_pobjData.Contains("Name") && m_pobjData["Name"] != null ? m_pobjData["Name"].ToString() : string.Empty; }
        set { m_pobjData["Name"] = value; }
    }

    public string[] GetUserCardIDs()
    {
        string[] ids = new string[m_listCards.Count];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = m_listCards[i].UserCardId;
        }
        return ids;
    }

    public string[] GetUserRuneIDs()
    {
        string[] ids = new string[m_listRunes.Count];
        for (int i = 0; i < ids.Length; i++)
        {
            ids[i] = m_listRunes[i].UserRuneId;
        }
        return ids;
    }

    public UserCardInfo GetUserCardInfo(string userCardId)
    {
        return m_listCards.Find(c => c.UserCardId == userCardId);
    }

    public UserRuneInfo GetUserRuneInfo(string userRuneId)
    {
        return m_listRunes.Find(r => r.UserRuneId == userRuneId);
    }

    public bool HasCard(string userCardId)
    {
        return GetUserCardInfo(userCardId) != null;
    }

    public bool HasRune(string userRuneId)
    {
        return GetUserRuneInfo(userRuneId) != null;
    }

    /// <summary>Sum of the cards' attack at their level, washes included.</summary>
    public int GetAttack()
    {
        int attack = 0;
        foreach (UserCardInfo info in m_listCards)
        {
            CardData card = info.BaseCard;
            if (card != null)
                attack += card.AttackArray[info.Level] + info.AddAtk;
        }
        return attack;
    }

    /// <summary>Sum of the cards' HP at their level, washes included.</summary>
    public int GetEnergy()
    {
        int hp = 0;
        foreach (UserCardInfo info in m_listCards)
        {
            CardData card = info.BaseCard;
            if (card != null)
                hp += card.HpArray[info.Level] + info.AddHp;
        }
        return hp;
    }

    /// <summary>Deck cost; evolved cards count EvoCost.</summary>
    public int GetCost()
    {
        int cost = 0;
        foreach (UserCardInfo info in m_listCards)
        {
            CardData card = info.BaseCard;
            if (card != null)
                cost += info.Evolution ? card.EvoCost : card.Cost;
        }
        return cost;
    }

    public int GetStar()
    {
        int star = 0;
        foreach (UserCardInfo info in m_listCards)
        {
            CardData card = info.BaseCard;
            if (card != null)
                star += card.Star;
        }
        return star;
    }

    /// <summary>Skills the cards have at their level: the base skill, the two level-locked ones, the evolution skill.</summary>
    public int GetSkillNum()
    {
        int num = 0;
        foreach (UserCardInfo info in m_listCards)
        {
            CardData card = info.BaseCard;
            if (card == null)
                continue;
            if (!string.IsNullOrEmpty(card.Skill)) num++;
            if (!string.IsNullOrEmpty(card.LockSkill1) && info.Level >= CardData.m_cn32SkillLevel1) num++;
            if (!string.IsNullOrEmpty(card.LockSkill2) && info.Level >= CardData.m_cn32SkillLevel2) num++;
            if (info.Evolution && !string.IsNullOrEmpty(info.SkillNew)) num++;
        }
        return num;
    }

    /// <summary>True when a card of the deck has no evolution skill set yet.</summary>
    public bool HaveNullSkillNew()
    {
        return m_listCards.Exists(c => string.IsNullOrEmpty(c.SkillNew));
    }

    public void UpdateCard(string id, int level, int exp)
    {
        UserCardInfo info = GetUserCardInfo(id);
        if (info != null)
            info.UpdateCard(level, exp);
    }

    public void UpdateCard(string id, string skillid)
    {
        UserCardInfo info = GetUserCardInfo(id);
        if (info != null)
            info.UpdateCard(skillid, true);
    }

    public void UpdateRune(string id, int level, int exp)
    {
        UserRuneInfo info = GetUserRuneInfo(id);
        if (info != null)
            info.UpdateRune(level, exp);
    }
}
