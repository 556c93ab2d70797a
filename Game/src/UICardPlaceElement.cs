/*
 * Controls one slot in the row of equipped cards. A slot is either locked or open, and an open
 * slot may hold one card whose cost it caches. setLock with clean set to true resets the visuals
 * and empties the slot. setCardID unlocks the slot if needed, then fills it or empties it,
 * building a head-size CardObject under m_transCardParent. UICardPlaceMain reads CardID, CardCost,
 * IsEquipCard and IsLock to keep its cost total. Clicking a filled slot opens the details popup
 * and passes the Unequip or skill-configuration choice upward as a message.
 */
using UnityEngine;

public class UICardPlaceElement : MonoBehaviour
{
    public GameObject m_objLock;

    public GameObject m_objLockFrame;

    public GameObject m_objNornalFrame;

    public UILabel m_labelNextLevel;

    private string cardId;

    /// <summary>
    /// The cost of the card in this slot; it is 0 whenever the slot is empty.
    /// </summary>
    private int m_n32Cost = 0;

    private int m_n32Pos = -1;

    private bool m_bEquipCard = false;

    private bool m_bIsLock = true;

    public Transform m_transCardParent;

    private CardObject cardObject;

    void Awake()
    {
        // Grays out the lock frame once, when the object wakes.
        Common.setGrayColor(m_objLockFrame, true);
    }

    /// <summary>
    /// With clean set to false, only the flag changes and the visuals keep their current state.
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
        }
    }

    public void SetNextLevel(int level)
    {
    }

    public void setCardID(string id)
    {
        // Filling a locked slot first unlocks it, and because clean is true this also clears it.
        if (m_bIsLock)
        {
            setLock(false, true);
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
            return;
        }

        // With neither list available the method returns early, so whatever card and cost the slot
        // already had stay in place.
        if (UserData.Instance.CardGroup == null && UserData.Instance.Cards == null)
        {
            return;
        }

        m_bEquipCard = true;
        cardId = id;
        m_n32Cost = 0;

        UserCardInfo userCardInfo = null;
        // CardGroup is tried first here and Cards only on a miss, which is the reverse of the
        // order OnClick and UICardElement use.
        if (UserData.Instance.CardGroup != null)
        {
            userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo(cardId.ToString());
        }
        if (userCardInfo == null && UserData.Instance.Cards != null)
        {
            userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardId.ToString());
        }


        if (userCardInfo == null)
        {
            DebugLog.LogError("usercardInfo == null---: " + cardId.ToString());
        }
        CardData card = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfo.CardId);
        if (card != null)
        {
            // An evolved card uses EvoCost instead of Cost; if the card is not in the database,
            // the cost stays 0.
            if (userCardInfo.Evolution)
            {
                m_n32Cost = card.EvoCost;
            }
            else
            {
                m_n32Cost = card.Cost;
            }
        }

        // The head-size card object is created once and reactivated on every later fill.
        if (!cardObject)
        {
            cardObject = CardObject.Create(CardObject.Type.Head, m_transCardParent);
        }
        cardObject.gameObject.SetActive(true);
        cardObject.Init(userCardInfo);
    }

    public string CardID
    {
        get { return cardId; }
    }

    public int CardCost
    {
        get { return m_n32Cost; }
    }

    public int Pos
    {
        get { return m_n32Pos; }
        set { m_n32Pos = value;}
    }

    public bool IsEquipCard
    {
        get { return m_bEquipCard; }
    }

    public bool IsLock
    {
        get { return m_bIsLock; }
    }


    private void OnClick()
    {
        if (!string.IsNullOrEmpty(cardId))
        {
            UserCardInfo userCardInfo = null;
            // Cards comes first; CardGroup is used only when Cards is null.
            if (UserData.Instance.Cards != null)
            {
                userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardId.ToString());
            }
            else if (UserData.Instance.CardGroup != null)
            {
                userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo(cardId.ToString());
            }
			if (userCardInfo != null) {
                TiptopCardRuneDetails.ButtonType typePower = TiptopCardRuneDetails.ButtonType.None;
                // Arena-king cards get a second button for configuring their skill.
                if (userCardInfo.IsArenaking) {
                    typePower = TiptopCardRuneDetails.ButtonType.ConfigureSkill;
                }
				// The callback reads cardId when a button is pressed, not when the popup opens, so
				// it sends whatever id the slot holds at that moment.
				TiptopCardRuneDetails.ShowUserCard (cardId, TiptopCardRuneDetails.ButtonType.Unequip, typePower, delegate(TiptopCardRuneDetails.ButtonType btn) {
					if (btn == TiptopCardRuneDetails.ButtonType.Unequip) {
						SendMessageUpwards("OnGUIUnEquipCard", cardId, SendMessageOptions.DontRequireReceiver);
					}else if (userCardInfo.IsArenaking && btn == TiptopCardRuneDetails.ButtonType.ConfigureSkill) {
						SendMessageUpwards("OnGUIEditSkill", cardId, SendMessageOptions.DontRequireReceiver);
					}
				});			
			}
        }
    }
}
