/*
 * Shows one rune slot of a peak-arena group in the configure window, displaying the equipped rune
 * if there is one, and forwards changes to PeakArenaConfigure. Init stores the group and the
 * window, then sets the slot's rune. Replacing or removing a rune first tells the window the old
 * and new ids, then redraws the slot.
 */
using UnityEngine;

public class RuneCheckItem : MonoBehaviour {
    string m_n32ID = null;
    bool isEquiped = false;

	PeakArenaConfigure 				m_interface;

	int m_group = -1;

    RuneObject runeObject;

	public void Init(bool bLock, string userId, int group, PeakArenaConfigure script)
	{
		m_group = group;
		m_interface = script;
        
		setRuneID(userId);
    }

    void setRuneID(string id)
    {
        // The old rune object is destroyed before any new one is created, so the slot shows at
        // most one.
        RuneObject.Destroy(runeObject);
        if (string.IsNullOrEmpty(id))
        {
            isEquiped = false;
            m_n32ID = null;
            return;
        }
        else
        {
            isEquiped = true;
            m_n32ID = id;
            // Looks in the player's runes first, then in the card-group data. If both miss, an
            // error is logged and the object is still created and initialised with null.
            UserRuneInfo rune = UserData.Instance.Runes.GetUserRuneInfo(m_n32ID);
            if (rune == null)
            {
                rune = UserData.Instance.CardGroup.GetUserRuneInfo(m_n32ID);
            }
            if (rune == null)
            {
                DebugLog.LogError("userruneInfo == null---: " + m_n32ID);
            }
            runeObject = RuneObject.Create(RuneObject.Type.Head, this.transform);
            runeObject.Init(rune);
        }
    }

    void OnClick()
    {
        if (!string.IsNullOrEmpty(m_n32ID))
        {
            TiptopCardRuneDetails.ShowUserRune(m_n32ID);
        }
    }

    void OnBtnClicked(string id, int btnId)
    {
        switch (btnId)
        {
            case 0:// discharge button on the message box
                OnDischarge();
                break;
            case 1:// change button on the message box
                OnChangeRune();
                break;
            // Button 2 and any unknown id do nothing.
            case 2:
                return;
            default:
                break;
        }
    }

    void OnChangeRune()
    {
		// m_group stays -1 until Init, so the edit window opens only for a slot that has been
		// initialised.
		if (m_group > -1)
		{
			UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaEditCardRune", delegate (UILayer layer) {
				layer.GetComponent<PeakArenaEditCardRune>().Init(m_interface, m_group, m_n32ID, false, gameObject);
			});
		}
		else
			DebugLog.Log("Group ID didn't set!");
        
    }

    public void RuneChanged(string newId)
    {
        // Order matters: the window is given the old m_n32ID before setRuneID overwrites it.
        m_interface.ChangeRune(m_n32ID, newId, m_group);
        setRuneID(newId);
    }
    

    void OnDischarge()
    {
		m_interface.ChangeRune(m_n32ID, null, m_group);
		setRuneID(null);
    }
}
