/*
 * Manages the row of card slots and the deck cost counter. Init locks every slot, numbers it and
 * stores the cost limit; setMaxEquipNum then opens the first num slots. EquipCard fills the first
 * open empty slot and adds that slot's cost. UnEquipCard uses m_dicEquipCards, a map from card id
 * to slot index, to find the slot, subtract its cost and clear it. Every change rewrites the
 * current-cost label and colors it red when the total is over the limit.
 */
using UnityEngine;
using System.Collections.Generic;

public class UICardPlaceMain : MonoBehaviour
{
    public UICardPlaceElement[] m_UICardPlaceElements;

    /// <summary>
    /// The number of usable slots, capped at the array length; FindCard, GetEquipCards and
    /// getSameCardNum scan only this many.
    /// </summary>
    private int m_32MaxEquipNum = 0;

    /// <summary>
    /// Maps a card id to its slot index; EquipCard adds entries and UnEquipCard removes them.
    /// </summary>
    private Dictionary<string, int> m_dicEquipCards = new Dictionary<string, int>();

    private int m_n32NowCost = 0;

    private int m_n32AllCost = 0;

    public UILabel m_uilabNowCost;
    public UILabel m_uilabAllCost;
    public void Init(int nCost)
    {
        for (int i = 0; i < m_UICardPlaceElements.Length; ++i)
        {
            m_UICardPlaceElements[i].setLock(true, true);
            m_UICardPlaceElements[i].Pos = i;
        }

        m_n32NowCost = 0;
        m_uilabNowCost.text = m_n32NowCost.ToString();

        m_n32AllCost = nCost;
        m_uilabAllCost.text = m_n32AllCost.ToString();

        // Right after a reset the current cost is 0, so the label turns red only when nCost is
        // negative. For example, Init(30) gives 0 > 30, which is false, so the label is white.
        if (m_n32NowCost > m_n32AllCost)
        {
            m_uilabNowCost.color = Color.red;
        }    
        else
        {
            m_uilabNowCost.color = Color.white;
        }
    }

    public bool FindCard(string id)
    {
        for (int i = 0; i < m_32MaxEquipNum; ++i)
        {
            if (!m_UICardPlaceElements[i].IsLock && m_UICardPlaceElements[i].IsEquipCard )
            {
                if (m_UICardPlaceElements[i].CardID == id)
                {
                    return true; 
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Scans the whole array, not just the first m_32MaxEquipNum slots, and skips locked and filled
    /// slots. The cost is read after setCardID, so it belongs to the new card. For example, with 25
    /// already used, a card costing 8 and a limit of 30, the total becomes 33 and the label turns
    /// red.
    /// </summary>
    public bool EquipCard(string id)
    {
        for (int i = 0; i < m_UICardPlaceElements.Length; ++i)
        {
            if (!m_UICardPlaceElements[i].IsLock && !m_UICardPlaceElements[i].IsEquipCard)
            {
                m_UICardPlaceElements[i].setCardID(id);
                // If the same id is equipped twice, its entry is overwritten with the newer slot.
                m_dicEquipCards[id] = i;
                m_n32NowCost += m_UICardPlaceElements[i].CardCost;
                m_uilabNowCost.text = m_n32NowCost.ToString();
                if (m_n32NowCost > m_n32AllCost)
                {
                    m_uilabNowCost.color = Color.red;
                }
                else
                {
                    m_uilabNowCost.color = Color.white;
                }
                return true;
            }
        }
        DebugLog.LogWarning("UICardPlaceMain->EquipCard err....");
        return false;
    }

    /// <summary>
    /// The id is dropped from m_dicEquipCards on removal, so a second call returns false.
    /// </summary>
    public bool UnEquipCard(string id)
    {
        if (m_dicEquipCards.ContainsKey(id))
        {
            // The cost is subtracted before the slot is cleared, because setCardID(null) resets
            // CardCost to 0.
            m_n32NowCost -= m_UICardPlaceElements[m_dicEquipCards[id]].CardCost;
            m_uilabNowCost.text = m_n32NowCost.ToString();
			if (m_n32NowCost > m_n32AllCost)
			{
				m_uilabNowCost.color = Color.red;
			}
			else
			{
				m_uilabNowCost.color = Color.white;
			}
            m_UICardPlaceElements[m_dicEquipCards[id]].setCardID(null);
            m_dicEquipCards.Remove(id);
            return true;
        }
        DebugLog.LogWarning("UICardPlaceMain->UnEquipCard err....");
        return false;
    }

    public void setMaxEquipNum(int num, int nextLevel)
    {
        // For example, 8 slots and num = 5 opens slots 0 to 4, locks slots 5 to 7 and passes
        // nextLevel to slot 5; if num is 8 or more, every slot opens and no slot gets nextLevel.
        m_32MaxEquipNum = num > m_UICardPlaceElements.Length ? m_UICardPlaceElements.Length : num;

        // Resets the total to 0 because setLock with clean set to true empties every slot below.
        m_n32NowCost = 0;

        int length = num > m_UICardPlaceElements.Length ? m_UICardPlaceElements.Length : num;
        for (int i = 0; i < length; ++i)
        {
            m_UICardPlaceElements[i].setLock(false, true);
        }

        if (length < m_UICardPlaceElements.Length)
        {
            for (int i = length; i < m_UICardPlaceElements.Length; ++i)
            {
                m_UICardPlaceElements[i].setLock(true, true);
            }

            m_UICardPlaceElements[length].SetNextLevel(nextLevel);
        }

        m_uilabNowCost.text = m_n32NowCost.ToString();

        if (m_n32NowCost > m_n32AllCost)
        {
            m_uilabNowCost.color = Color.red;
        }
        else
        {
            m_uilabNowCost.color = Color.white;
        }
    }

    public string[] GetEquipCards()
    {
        // Returns null when no slot is usable.
        if (m_32MaxEquipNum == 0)
        {
            return null;
        }

        // The array is indexed by slot, and empty slots stay null; with 3 usable slots and only
        // slot 1 filled, the result is [null, id, null].
        string[] cards = new string[m_32MaxEquipNum];

        for (int i = 0; i < m_32MaxEquipNum; ++i)
        {
            if (m_UICardPlaceElements[i].IsEquipCard)
            {
                cards[i] = m_UICardPlaceElements[i].CardID;
            }
        }
        return cards;
    }

    public int NowCost
    {
        get { return m_n32NowCost;}
    }

    public int AllCost
    {
        get { return m_n32AllCost; }
    }
    /// <summary>
    /// Counts the equipped cards whose base CardId equals id, which means copies of the same card.
    /// It uses only the Cards list, not CardGroup.
    /// </summary>
    public int getSameCardNum(string id)
    {
        int num = 0;
        for (int i = 0; i < m_32MaxEquipNum; ++i)
        {
            if (m_UICardPlaceElements[i].IsEquipCard)
            {
                UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_UICardPlaceElements[i].CardID);
                if (id == userCardInfo.CardId)
                {
                    ++num;
                }
            }
        }
        return num;
    }

    public void ChangeLayout(float ratio)
    {
        // Scales every slot evenly in x and y and leaves z at 1.
        Vector3 v = new Vector3(ratio, ratio, 1);
        int i = m_UICardPlaceElements.Length;
        while (--i > -1)
        {
            m_UICardPlaceElements[i].transform.localScale = v;
        }
    }
}
