/*
 * Shows one rune in the edit window's list as a medium rune object, with a battle button and a
 * lock mark. A rune already in the selected group's list starts locked, with its button switched
 * to the disabled look. Pressing the button locks the rune and calls the window's OnChange with
 * the rune's id, and TakeDown unlocks it again.
 */
using UnityEngine;

public class RuneEditItem : MonoBehaviour
{
    public UIButton m_battleButton;
    public GameObject m_objLock;

    PeakArenaEditCardRune editInterface;
    UserRuneInfo m_userRuneInfo;
    RuneObject runeObject;
    bool canEdit = true;

    public string UserRuneId
    {
        get { return m_userRuneInfo.UserRuneId; }
    }

    public void Init(UserRuneInfo userruneInfo, PeakArenaEditCardRune script)
    {
        canEdit = true;
        editInterface = script;
        m_userRuneInfo = userruneInfo;
        m_objLock.SetActive(false);
        ButtonEnable();

        RuneObject.Destroy(runeObject);
        runeObject = RuneObject.Create(RuneObject.Type.Middle, this.transform);
        runeObject.Init(userruneInfo);

        // m_peakInfo is indexed by the window's m_group; a match means this rune is already in
        // that group.
        if (script.m_peakInfo[script.m_group].Contains(userruneInfo.UserRuneId))
        {
            SetGroup(script.m_group);
        }
    }

    void ButtonEnable()
    {
        // Children 0 and 2 of the button are swapped between the enabled and disabled looks. The
        // enabled check makes repeated calls do nothing.
        if (!m_battleButton.enabled)
        {
            m_battleButton.enabled = true;
            m_battleButton.transform.GetChild(0).gameObject.SetActive(true);
            m_battleButton.transform.GetChild(2).gameObject.SetActive(false);
        }
    }
    void ButtonDisable()
    {
        if (m_battleButton.enabled)
        {
            m_battleButton.enabled = false;
            m_battleButton.transform.GetChild(0).gameObject.SetActive(false);
            m_battleButton.transform.GetChild(2).gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// change to equiped state
    /// </summary>
    void SetGroup(int group)
    {
        m_objLock.SetActive(true);
        ButtonDisable();
        canEdit = false;
    }

    void OnClick()
    {
        if (m_userRuneInfo != null)
        {
            TiptopCardRuneDetails.ShowUserRune(m_userRuneInfo.UserRuneId);
        }
    }

    /// <summary>
    /// change to deequiped state
    /// </summary>
    public void TakeDown()
    {
        m_objLock.SetActive(false);
        ButtonEnable();
        canEdit = true;
    }

    void OnClickBattle()
    {
        // canEdit blocks a second press after locking, until TakeDown or Init clears it.
        if (canEdit)
        {
            SetGroup(editInterface.m_group);
            editInterface.OnChange(m_userRuneInfo.UserRuneId, this.gameObject, false);
        }
    }
}
