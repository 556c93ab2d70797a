using System.Collections.Generic;
using LitJson;

/// <summary>
/// The cards a player owns (card.php?do=GetUserCards, data.Cards), looked up by user card id and
/// listed in the order chosen with SetCardsSortType.
/// </summary>
public class UserCards
{
    private Dictionary<string, UserCardInfo> m_dictUserCardInfo = new Dictionary<string, UserCardInfo>();
    private SortList<UserCardInfo> m_listUserCardInfo;
    private CardSortType m_eCardsSortType = CardSortType.OrderByGetTime;

    public UserCards(JsonData data)
    {
        if (data.Contains("Cards") && data["Cards"].IsArray)
        {
            for (int i = 0; i < data["Cards"].Count; i++)
            {
                addCardInfo(new UserCardInfo(data["Cards"][i]));
            }
        }
    }

    public UserCards()
    {
    }

    /// <summary>Highest star among the player's cards; raised when a better card is won.</summary>
    public int MaxStar { get; set; }

    public bool addCardInfo(UserCardInfo info)
    {
        m_dictUserCardInfo.Add(info.UserCardId, info);
        if (m_listUserCardInfo != null)
            m_listUserCardInfo.Add(info);
        CardData card = info.BaseCard;
        if (card != null && card.Star > MaxStar)
        {
            MaxStar = card.Star;
        }
        return true;
    }

    public UserCardInfo GetUserCardInfo(string userCardID)
    {
        UserCardInfo info;
        if (userCardID != null && m_dictUserCardInfo.TryGetValue(userCardID, out info))
        {
            return info;
        }
        return null;
    }

    /// <summary>
    /// Get-time order is the order the cards were received in; any other order ascends by the key
    /// of SetCardsSortType (the screens read it backwards for descending lists).
    /// </summary>
    public string[] GetUserCardIDs()
    {
        string[] keys = new string[m_dictUserCardInfo.Count];
        if (m_eCardsSortType == CardSortType.OrderByGetTime || m_listUserCardInfo == null)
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

    public void SetCardsSortType(CardSortType type)
    {
        m_eCardsSortType = type;
        switch (type)
        {
            case CardSortType.OrderByHp:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByHp());
                break;
            case CardSortType.OrderByCost:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByCost());
                break;
            case CardSortType.OrderByLevel:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByLevel());
                break;
            default:
                m_listUserCardInfo = new SortList<UserCardInfo>(new UserCardInfo.ComparerByAttack());
                break;
        }
        foreach (UserCardInfo info in m_dictUserCardInfo.Values)
        {
            m_listUserCardInfo.Add(info);
        }
    }

    public void UpdateCard(string id, int level, int exp)
    {
        UserCardInfo info = GetUserCardInfo(id);
        if (info != null)
        {
            info.UpdateCard(level, exp);
            // A level change can move the card, so the current order is rebuilt.
            SetCardsSortType(m_eCardsSortType);
        }
    }

    /// <summary>Evolution or wash: the card gets its new skill and one more wash.</summary>
    public void UpdateCard(string id, string skillid)
    {
        UserCardInfo info = GetUserCardInfo(id);
        if (info != null)
        {
            info.UpdateCard(skillid, true);
        }
    }
}
