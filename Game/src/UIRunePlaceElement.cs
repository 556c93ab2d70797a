/*
 * Controls one rune slot. A slot is either locked or open and may hold one rune, shown by a
 * head-size RuneObject under m_transRuneParent. setLock empties the slot and hides the rune on
 * every call. setRuneID unlocks a locked slot first, then fills it, or empties it when the id is
 * null or empty. Clicking a filled slot opens the rune details popup with an Unequip button and
 * sends OnGUIUnEquipRune upward when that button is chosen.
 */
using UnityEngine;

public class UIRunePlaceElement : MonoBehaviour
{
    public GameObject m_objLock;

    public GameObject m_objLockFrame;

    public GameObject m_objNormalFrame;

    /// <summary>
    /// The equipped rune's id, or null when the slot is empty.
    /// </summary>
    private string m_n32ID;

    private int m_n32Pos = -1;

    private bool m_bEquipRune = false;

    private bool m_bIsLock = true;

    public Transform m_transRuneParent;

    private RuneObject m_runeObj;

    void Awake()
    {
        // Grays out the lock frame once, when the object wakes.
        Common.setGrayColor(m_objLockFrame, true);
    }

    public void setLock(bool bLock)
    {
        // Stores the lock flag in the same expression that shows or hides the lock icon. Unlike
        // the card slot there is no clean flag, so every call also empties the slot.
        m_objLock.SetActive(m_bIsLock = bLock);
        m_objNormalFrame.SetActive(!bLock);

        if (m_runeObj)
        {
            m_runeObj.gameObject.SetActive(false);
        }

        m_bEquipRune = false;
        m_n32ID = null;
    }

    public void setRuneID(string id)
    {
        if (m_bIsLock)
        {
            setLock(false);
        }

        if (string.IsNullOrEmpty(id))
        {
            if (m_runeObj)
            {
                m_runeObj.gameObject.SetActive(false);
            }
            m_bEquipRune = false;
            m_n32ID = null;
            return;
        }

        // The slot counts as filled before the lookup, so it stays marked as equipped even if no
        // info is found.
        m_bEquipRune = true;
        m_n32ID = id;

        UserRuneInfo userRuneInfo = null;
        // CardGroup is tried first and Runes only on a miss, which is the reverse of the order
        // OnClick uses.
        if (UserData.Instance.CardGroup != null)
        {
            userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(m_n32ID);
        }
        if (userRuneInfo == null && UserData.Instance.Runes != null)
        {
            userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(m_n32ID);
        }

        if (userRuneInfo == null)
        {
            DebugLog.LogError("userruneInfo == null---: " + m_n32ID);
        }

        if (userRuneInfo == null)
        {
            DebugLog.LogError("userruneInfo == null---: " + m_n32ID);
        }

        if (!m_runeObj)
        {
            // Created once and reactivated on every later fill.
            m_runeObj = RuneObject.Create(RuneObject.Type.Head, m_transRuneParent);
        }
        m_runeObj.gameObject.SetActive(true);
        m_runeObj.Init(userRuneInfo);
    }


    public string RuneID
    {
        get { return m_n32ID; }
    }

    public int Pos
    {
        get { return m_n32Pos; }
        set { m_n32Pos = value; }
    }

    public bool IsEquipRune
    {
        get { return m_bEquipRune; }
    }

    public bool IsLock
    {
        get { return m_bIsLock; }
    }

    private void OnClick()
    {
        if (!string.IsNullOrEmpty(m_n32ID))
        {
            UserRuneInfo userRuneInfo = null;
            // Runes comes first; CardGroup is used only when Runes is null.
            if (UserData.Instance.Runes != null)
            {
                userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(m_n32ID.ToString());
            }
            else if (UserData.Instance.CardGroup != null)
            {
                userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(m_n32ID.ToString());
            }
			if (userRuneInfo != null) {
				// The callback reads m_n32ID when a button is pressed, so it sends the id the slot
				// holds at that moment.
				TiptopCardRuneDetails.ShowUserRune (m_n32ID, TiptopCardRuneDetails.ButtonType.Unequip, TiptopCardRuneDetails.ButtonType.None, delegate(TiptopCardRuneDetails.ButtonType btn) {
					if (btn == TiptopCardRuneDetails.ButtonType.Unequip) {
						SendMessageUpwards("OnGUIUnEquipRune", m_n32ID, SendMessageOptions.DontRequireReceiver);
					}
				});
			}
        }
    }
}
