/*
 * Shows one owned card in the peak arena picker. Init resets the item to editable, rebuilds the
 * card view and locks the item if its card is already in the group being edited. The battle button
 * locks the item and reports the card to the editor through OnChange, and TakeDown unlocks it
 * again.
 */
using UnityEngine;

/// <summary>
/// One owned card in the peak arena card picker; the battle button puts it into the group being
/// edited, and cards already in that group start locked.
/// </summary>
public class CardEditItem : MonoBehaviour
{
    public UIButton m_battleButton;
    public GameObject m_objLock;

    PeakArenaEditCardRune editInterface;
    UserCardInfo m_userCardInfo;
    CardObject cardObject;
    bool canEdit = true;

    public string UserCardId
    {
        get { return m_userCardInfo.UserCardId; }
    }

    public void Init(UserCardInfo usercardInfo, PeakArenaEditCardRune script)
    {
        canEdit = true;
        editInterface = script;
        m_userCardInfo = usercardInfo;
        m_objLock.SetActive(false);
        ButtonEnable();

        // Destroys the view from an earlier Init, so an item reused for another card does not
        // stack two views.
        if (cardObject)
        {
            Destroy(cardObject.gameObject);
        }
        cardObject = CardObject.Create(CardObject.Type.Middle, this.transform);
        cardObject.Init(usercardInfo);

        // m_peakInfo is indexed by the editor's current group, so the lock reflects only that
        // group.
        if (script.m_peakInfo[script.m_group].Contains(usercardInfo.UserCardId))
        {
            SetGroup();
        }
    }

    void ButtonEnable()
    {
        // The enabled check makes repeated calls do nothing. Children 0 and 2 are swapped as the
        // enabled and disabled looks of the button.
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

    void SetGroup()
    {
        m_objLock.SetActive(true);
        ButtonDisable();
        canEdit = false;
    }

    void OnClick()
    {
        if (m_userCardInfo != null)
        {
            TiptopCardRuneDetails.ShowUserCard(m_userCardInfo.UserCardId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
        }
    }

    public void TakeDown()
    {
        m_objLock.SetActive(false);
        ButtonEnable();
        canEdit = true;
    }

    void OnClickBattle()
    {
        // After a click canEdit is false, so the same card is not reported twice until TakeDown or
        // Init.
        if (canEdit)
        {
            SetGroup();
            editInterface.OnChange(m_userCardInfo.UserCardId, this.gameObject, true);
        }
    }
}
