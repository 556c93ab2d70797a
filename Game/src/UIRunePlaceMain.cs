/*
 * Manages the row of rune slots; unlike the card row, it keeps no cost total. Init locks and
 * numbers every slot, and setMaxEquipNum opens the first num of them. EquipRune refuses a rune
 * whose RuneId matches an already equipped rune's and shows a message box instead. Otherwise it
 * fills the first open empty slot and records id to slot in m_dicEquipRunes, which UnEquipRune
 * uses to find the slot to clear.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIRunePlaceMain : MonoBehaviour
{
    /// <summary>
    /// The number of usable slots, capped at the array length; FindRune and GetEquipRunes scan only
    /// this many.
    /// </summary>
    private int m_32MaxEquipNum = 0;

    public UIRunePlaceElement[] m_UIRunePlaceElements;

    /// <summary>
    /// Maps a user rune id to its slot index; EquipRune adds entries, and UnEquipRune and clean
    /// remove them.
    /// </summary>
    private Dictionary<string, int> m_dicEquipRunes = new Dictionary<string, int>();

    public void Init()
    {
        for (int i = 0; i < m_UIRunePlaceElements.Length; ++i)
        {
            m_UIRunePlaceElements[i].setLock(true);
            m_UIRunePlaceElements[i].Pos = i;
        }
    }

    public bool FindRune(string id)
    {
        for (int i = 0; i < m_32MaxEquipNum; ++i)
        {
            if (!m_UIRunePlaceElements[i].IsLock && m_UIRunePlaceElements[i].IsEquipRune)
            {
                if (m_UIRunePlaceElements[i].RuneID == id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public bool EquipRune(string id)
    {
        DebugLog.Log("UIRunePlaceMain->EquipRune: " + id);
        // Remembers the first empty slot while still scanning every slot for a duplicate, so the
        // duplicate check covers the whole row before any slot is filled.
        bool hasEmpty = false;
        int emptyID = -1;
        for (int i = 0; i < m_UIRunePlaceElements.Length; ++i)
        {
            if (!m_UIRunePlaceElements[i].IsLock && m_UIRunePlaceElements[i].IsEquipRune)
            {
                // A rune that neither list knows matches nothing.
                UserRuneInfo info = FindUserRuneInfo(m_UIRunePlaceElements[i].RuneID);
                UserRuneInfo curInfo = FindUserRuneInfo(id);
                // Compares RuneId, the kind of rune, not the user rune id, so two copies of the
                // same rune are refused. For example, if slot 0 holds rune X and slot 1 is empty,
                // equipping another X fails.
                if (info != null && curInfo != null && info.RuneId == curInfo.RuneId)
                {
                    // The message box is set up in the creation callback, and the method returns
                    // false right away.
                    UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer) {
                        Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox>();
                        msgBox.Init("相同符文", "dialog_sclose");
                    });
                    return false;
                }
            }
            if (!hasEmpty && !m_UIRunePlaceElements[i].IsLock && !m_UIRunePlaceElements[i].IsEquipRune)
            {
                hasEmpty = true;
                emptyID = i;
            }
        }
        if (hasEmpty)
        {
            m_UIRunePlaceElements[emptyID].setRuneID(id);
            // Re-equipping an id that is already mapped overwrites its slot index.
            m_dicEquipRunes[id] = emptyID;
        }
        return hasEmpty;
    }

    /// <summary>
    /// The player's runes first, the card groups' runes on a miss, as RuneCheckItem looks them up.
    /// </summary>
    static UserRuneInfo FindUserRuneInfo(string userRuneId)
    {
        UserRuneInfo info = UserData.Instance.Runes != null ? UserData.Instance.Runes.GetUserRuneInfo(userRuneId) : null;
        return info != null ? info : UserData.Instance.CardGroup.GetUserRuneInfo(userRuneId);
    }

    /// <summary>
    /// The id is dropped from the map on unequipping, so a second call returns false.
    /// </summary>
    public bool UnEquipRune(string id)
    {
        DebugLog.Log("UIRunePlaceMain->UnEquipRune: " + id);
        if (m_dicEquipRunes.ContainsKey(id))
        {
            m_UIRunePlaceElements[m_dicEquipRunes[id]].setRuneID(null);
            m_dicEquipRunes.Remove(id);
            return true;
        }
        DebugLog.LogWarning("UIRunePlaceMain->UnEquipRune err....");
        return false;
    }

    /// <summary>
    /// Opens the first num slots (capped at the array length) and locks the rest, which also clears
    /// their runes.
    /// </summary>
    public void setMaxEquipNum(int num)
    {
        m_32MaxEquipNum = num > m_UIRunePlaceElements.Length ? m_UIRunePlaceElements.Length : num;

        int length = num > m_UIRunePlaceElements.Length ? m_UIRunePlaceElements.Length : num;
        for (int i = 0; i < length; ++i)
        {
            m_UIRunePlaceElements[i].setLock(false);
        }

        if (length < m_UIRunePlaceElements.Length)
        {
            for (int i = length; i < m_UIRunePlaceElements.Length; ++i)
            {
                m_UIRunePlaceElements[i].setLock(true);
            }
        }
    }

    public void clean()
    {
        // Empties only the map: slots keep their runes, and UnEquipRune returns false for them
        // afterwards.
        m_dicEquipRunes.Clear();
    }

    public string[] GetEquipRunes()
    {
        if (m_32MaxEquipNum == 0)
        {
            return null;
        }

        // Indexed by slot, with null for empty slots, in the same way as the card version.
        string[] cards = new string[m_32MaxEquipNum];

        for (int i = 0; i < m_32MaxEquipNum; ++i)
        {
            if (m_UIRunePlaceElements[i].IsEquipRune)
            {
                cards[i] = m_UIRunePlaceElements[i].RuneID;
            }
        }
        return cards;
    }

    public void ChangeLayout(float ratio)
    {
        // Scales every slot evenly in x and y and leaves z at 1.
        Vector3 v = new Vector3(ratio, ratio, 1);
        int i = m_UIRunePlaceElements.Length;
        while (--i > -1)
        {
            m_UIRunePlaceElements[i].transform.localScale = v;
        }
    }
}
