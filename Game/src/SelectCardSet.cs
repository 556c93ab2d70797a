/*
 * Tracks which slots hold a card through each SelectCardItem's UserCardId, where null means empty.
 * Equipping, unequipping, counting and listing look only at the first m_n32MaxEquipNum slots,
 * while the flag-clearing methods cover every slot. Init resets that limit to 0, so setMaxEquipNum
 * has to be called after it or EquipCard keeps returning false. Slots report clicks to their
 * parent through SendMessageUpwards with "SetPrize" or "OnGUIUnEquipCard".
 */
using UnityEngine;

/// <summary>
/// The row of card slots a tournament deck is built in (SetCardInterface). The first setMaxEquipNum slots
/// are open; a card fills the first empty one. Clicking a filled slot takes its card off, or, while the
/// set flag is on, makes it the prize card.
/// </summary>
public class SelectCardSet : MonoBehaviour
{
    public SelectCardItem[] m_objCards;

    /// <summary>
    /// The number of open slots; it stays 0 after Init until setMaxEquipNum runs.
    /// </summary>
    int m_n32MaxEquipNum = 0;

    public void Init()
    {
        m_n32MaxEquipNum = 0;
        for (int i = 0; i < m_objCards.Length; ++i)
        {
            m_objCards[i].SetCard(null, null);
            m_objCards[i].m_objSelectFlag.SetActive(false);
            m_objCards[i].m_objSetFlag.SetActive(false);
        }
    }

    public void setMaxEquipNum(int num)
    {
        // Clamped so the loops never index past the array: asking for 10 slots with 8 items gives
        // 8. A negative num makes every limited loop run zero times.
        m_n32MaxEquipNum = Mathf.Min(num, m_objCards.Length);
    }

    public bool EquipCard(string userCardId, string cardId)
    {
        // The lowest empty index is filled first, so a gap left by UnEquipCard is reused. For
        // example, with slots 0, 1 and 2 filled and slot 1 unequipped, the next card goes to slot
        // 1.
        for (int i = 0; i < m_n32MaxEquipNum; ++i)
        {
            if (m_objCards[i].UserCardId == null)
            {
                m_objCards[i].SetCard(userCardId, cardId);
                return true;
            }
        }
        return false;
    }

    public bool UnEquipCard(string userCardId)
    {
        for (int i = 0; i < m_n32MaxEquipNum; ++i)
        {
            // Only the first slot with this id is cleared. A null id matches the first empty slot,
            // so the call returns true with nothing changed.
            if (m_objCards[i].UserCardId == userCardId)
            {
                m_objCards[i].SetCard(null, null);
                return true;
            }
        }
        return false;
    }

    public int ValidCard()
    {
        int count = 0;
        for (int i = 0; i < m_n32MaxEquipNum; ++i)
        {
            if (m_objCards[i].UserCardId != null)
            {
                ++count;
            }
        }
        return count;
    }

    /// <summary>
    /// The user card ids of the filled slots, in slot order.
    /// </summary>
    public string[] GetEquipUserCards()
    {
        // ValidCard uses the same range and the same null test, so n never passes the array's
        // length.
        string[] ids = new string[ValidCard()];
        int n = 0;
        for (int i = 0; i < m_n32MaxEquipNum; ++i)
        {
            if (m_objCards[i].UserCardId != null)
            {
                ids[n++] = m_objCards[i].UserCardId;
            }
        }
        return ids;
    }

    public string[] GetEquipCardIDs()
    {
        // Uses the same filter and order as GetEquipUserCards, so index i of both arrays comes
        // from the same slot.
        string[] ids = new string[ValidCard()];
        int n = 0;
        for (int i = 0; i < m_n32MaxEquipNum; ++i)
        {
            if (m_objCards[i].UserCardId != null)
            {
                ids[n++] = m_objCards[i].CardId;
            }
        }
        return ids;
    }

    public void HideSelectFlag()
    {
        for (int i = 0; i < m_objCards.Length; ++i)
        {
            m_objCards[i].m_objSelectFlag.SetActive(false);
        }
    }

    public void EnableSetFlag()
    {
        for (int i = 0; i < m_n32MaxEquipNum; ++i)
        {
            // Only filled slots inside the limit show the set flag. Slots past the limit keep
            // whatever state they had.
            m_objCards[i].m_objSetFlag.SetActive(m_objCards[i].UserCardId != null);
        }
    }

    public void DisableSetFlag()
    {
        for (int i = 0; i < m_objCards.Length; ++i)
        {
            m_objCards[i].m_objSetFlag.SetActive(false);
        }
    }
}

/// <summary>
/// One slot of SelectCardSet.
/// </summary>
public class SelectCardItem : MonoBehaviour
{
    public GameObject m_objSelectFlag;
    public GameObject m_objSetFlag;
    public Transform m_transCardParent;

    /// <summary>
    /// Created on the first fill and then reused; emptying the slot only hides it.
    /// </summary>
    CardObject cardObject;

    public string UserCardId { get; private set; }
    public string CardId { get; private set; }

    public void SetCard(string userCardId, string cardId)
    {
        UserCardId = userCardId;
        CardId = cardId;
        if (userCardId == null)
        {
            if (cardObject)
            {
                cardObject.gameObject.SetActive(false);
            }
            return;
        }
        if (!cardObject)
        {
            cardObject = CardObject.Create(CardObject.Type.Small, m_transCardParent);
        }
        cardObject.gameObject.SetActive(true);
        // The card's display is rebuilt from its data record on every fill, even when the object
        // is reused.
        cardObject.Init(Singleton<CardDataBase>.Instance.GetCardForID(cardId));
    }

    void OnClick()
    {
        if (UserCardId == null)
        {
            return;
        }
        // The set flag, turned on by EnableSetFlag, decides between picking a prize and taking the
        // card off. Marks shown on earlier picks stay until HideSelectFlag runs.
        if (m_objSetFlag.activeSelf)
        {
            SendMessageUpwards("SetPrize", UserCardId, SendMessageOptions.DontRequireReceiver);
            m_objSelectFlag.SetActive(true);
        }
        else
        {
            SendMessageUpwards("OnGUIUnEquipCard", UserCardId, SendMessageOptions.DontRequireReceiver);
        }
    }
}
