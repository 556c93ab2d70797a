/*
 * One card slot that is locked, empty, or showing an equipped card looked up by id in the user's
 * card group or card list. setLock with clean resets the slot to empty, setCardID fills it and
 * works out the card's cost from the card database, and clicking a filled slot opens the card
 * details. The Unequip or skill button pressed there is sent upward as a message carrying the card
 * id.
 */
using UnityEngine;

public class StarExpeditionSelectCard : MonoBehaviour
{
    public GameObject m_objLock;
    public GameObject m_objNornalFrame;
    public UILabel m_labelNextLevel;
    public GameObject BG;

    public CardElement cardObject;

    /// <summary>
    /// Lock state kept between calls so setCardID can clean the slot without changing it.
    /// </summary>
    bool m_bIsLock = true;
    bool m_bEquipCard = false;

    string cardId;
    int m_n32Cost = 0;

    /// <summary>
    /// Without clean only the stored flag changes; the lock and frame objects are updated only when
    /// clean is true.
    /// </summary>
    public void setLock(bool bLock, bool clean)
    {
        m_bIsLock = bLock;

        if (clean)
        {
            m_objLock.SetActive(m_bIsLock);
            m_objNornalFrame.SetActive(!m_bIsLock);

            if (cardObject)
            {
                cardObject.gameObject.SetActive(false);
            }
 
            m_labelNextLevel.gameObject.SetActive(false);

            m_bEquipCard = false;
            cardId = null;

            m_n32Cost = 0;

            BG.SetActive(true);
        }
    }


    public void setCardID ( string id)
    {
        // A null or empty id empties the slot: cleaning with the current lock state already clears
        // the card, id and cost, and the block below repeats that before returning.
        if (string.IsNullOrEmpty(id))
        {
            setLock(m_bIsLock, true);
        }
  
        if (string.IsNullOrEmpty(id))
        {
            if (cardObject)
            {
                cardObject.gameObject.SetActive(false);
            }
            m_bEquipCard = false;
            cardId = null;
            m_n32Cost = 0;
            BG.SetActive(true);
            return;
        }

        // With neither card source loaded, the slot is left exactly as it was.
        if (UserData.Instance.CardGroup == null && UserData.Instance.Cards == null)
        {
            return;
        }

        BG.SetActive(false);

        m_bEquipCard = true;//show select card
        cardId = id;
        m_n32Cost = 0;

        UserCardInfo usercardInfo = null;
        // The card group is searched first, then the full card list.
        if (UserData.Instance.CardGroup != null)
        {
            usercardInfo = UserData.Instance.CardGroup.GetUserCardInfo(cardId.ToString());
        }
        if (usercardInfo == null && UserData.Instance.Cards != null)
        {
            usercardInfo = UserData.Instance.Cards.GetUserCardInfo(cardId.ToString());
        }
        // An id found in neither source is logged; the background is already hidden and the id
        // stored, but no card is shown.
        if (usercardInfo == null)
        {
            DebugLog.LogError("usercardInfo == null---: " + id.ToString());
            return;
        }

        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(usercardInfo.CardId);
        if (cardData != null)
        {
            // Evolved cards cost EvoCost, others Cost; the cost stays 0 when the card has no
            // database entry.
            if (usercardInfo.Evolution)
                m_n32Cost = cardData.EvoCost;
            else
                m_n32Cost = cardData.Cost;
        }

        cardObject.gameObject.SetActive(true);
        cardObject.Init(cardData);
        cardObject.Active(cardData);

    }

    void OnClick()
    {
        if (string.IsNullOrEmpty(cardId))
        {
            return;
        }

        UserCardInfo temp = null;

        // Lookup order here is the reverse of setCardID: full card list first, then card group.
        if (UserData.Instance.Cards != null)
        {
            temp = UserData.Instance.Cards.GetUserCardInfo(cardId.ToString());
        }
        if (temp == null && UserData.Instance.CardGroup != null)
        {
            temp = UserData.Instance.CardGroup.GetUserCardInfo(cardId.ToString());
        }

        if (temp != null)
        {
            
            bool isArenaking = temp.IsArenaking;
            TiptopCardRuneDetails.ButtonType v = TiptopCardRuneDetails.ButtonType.None;
            // Only arena-king cards get the second ConfigureSkill button.
            if (isArenaking)
            {
                v = TiptopCardRuneDetails.ButtonType.ConfigureSkill;
            }

            
            // Unequip is always the first button; the callback forwards the chosen button to
            // parent handlers by message name.
            TiptopCardRuneDetails.ShowUserCard(cardId, TiptopCardRuneDetails.ButtonType.Unequip, v, (TiptopCardRuneDetails.ButtonType btn) =>
                {
                    if (btn == TiptopCardRuneDetails.ButtonType.Unequip)
                    {
                        SendMessageUpwards("OnGUIUnEquipCard", cardId);
                    }
                    else if (isArenaking && btn == TiptopCardRuneDetails.ButtonType.ConfigureSkill)
                    {
                        SendMessageUpwards("OnGUIEditSkill", cardId);
                    }

                }
            );
        }
    }
    

}
