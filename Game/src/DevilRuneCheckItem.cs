/*
 * Shows one rune slot for a group. Init stores the group number and the configure script, then
 * setRuneID looks the rune up in the user's runes, falling back to the card group runes. On first
 * use it creates a head-type RuneObject under m_transRuneParent, and later calls reuse it. A click
 * opens the rune details view with no buttons.
 */
using UnityEngine;

public class DevilRuneCheckItem : MonoBehaviour
{
    public Transform m_transRuneParent;
    string userRuneId;
    bool bEquiped;

    DevilTrialsConfigure m_interface;
    RuneObject runeObject;

    int m_group = -1;


    public void Init(bool bLock, string userRuneId, int group, DevilTrialsConfigure script)
    {
        m_group = group;
        m_interface = script;
        this.setRuneID(userRuneId);
    }

    /// <summary>
    /// An empty or null id clears the slot and hides the existing RuneObject, which is kept for
    /// reuse by a later id. Otherwise runeInfo comes from UserData Runes, or from CardGroup when
    /// Runes has no entry.
    /// </summary>
    void setRuneID(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            if (runeObject)
            {
                runeObject.gameObject.SetActive(false);
            }

            bEquiped = false;
            userRuneId = null;
            return;
        }
        bEquiped = true;
        userRuneId = id;

        var runeInfo = UserData.Instance.Runes.GetUserRuneInfo(userRuneId);
        if (runeInfo == null)
            runeInfo = UserData.Instance.CardGroup.GetUserRuneInfo(userRuneId);

        if (runeInfo == null)
        {
            DebugLog.LogError("userruneInfo == null---: " + userRuneId);
        }

        if (!runeObject)
        {
            runeObject = RuneObject.Create(RuneObject.Type.Head, m_transRuneParent);
        }
        runeObject.gameObject.SetActive(true);
        runeObject.Init(runeInfo);
    }

    void OnClick()
    {

        TiptopCardRuneDetails.ShowUserRune(userRuneId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);

    }

    void OnBtnClicked(string id, int btnId)
    {
        switch (btnId)
        {
            case 0:
                OnDischarge();
                break;
            case 1:
                OnChangeRune();
                break;
            case 2:
                break;
            default:
                break;
        }


    }

    void OnChangeRune()
    {
        // A window opens only once Init has given a group of 0 or more; the default of -1 means no
        // group was set.
        if (m_group > -1)
        {
             UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaEditCardRune",  (layer) =>
             {

             });

        }
        else
        {
            DebugLog.Log("Group ID didn't set!");
        }

    }

    void OnDischarge()
    {

    }
}
