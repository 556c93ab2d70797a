using UnityEngine;

/// <summary>
/// One card slot in a peak arena defence group; an empty or null id means the slot is empty.
/// </summary>
public class CardCheckItem : MonoBehaviour
{
    public Transform m_transCardParent;

    string m_n32ID = null;

    PeakArenaConfigure m_interface;

    /// <summary>
    /// -1 means Init has not set a group; changing the card is refused until it has.
    /// </summary>
    int m_group = -1;

    CardObject cardObject;

    public void Init(bool bLock, string userId, int group, PeakArenaConfigure script)
    {
        m_group = group;
        m_interface = script;
        setCardID(userId);
    }

    void setCardID(string id)
    {
        if (string.IsNullOrEmpty(id))
        {
            if (cardObject)
            {
                cardObject.gameObject.SetActive(false);
            }
            m_n32ID = null;
            return;
        }
        m_n32ID = id;
        UserCardInfo u = UserData.Instance.Cards.GetUserCardInfo(m_n32ID);
        if (u == null)
        {
            u = UserData.Instance.CardGroup.GetUserCardInfo(m_n32ID);
        }
        if (u == null)
        {
            DebugLog.LogError("usercardInfo == null---: " + m_n32ID);
            return;
        }
        if (!cardObject)
        {
            cardObject = CardObject.Create(CardObject.Type.Small, m_transCardParent);
        }
        cardObject.gameObject.SetActive(true);
        cardObject.Init(u);
    }

    void OnClick()
    {
        if (!string.IsNullOrEmpty(m_n32ID))
        {
            TiptopCardRuneDetails.ShowUserCard(m_n32ID, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
        }
    }

    /// <summary>
    /// btnId 0 takes the card off, 1 opens the editor to change it, 2 cancels.
    /// </summary>
    void OnBtnClicked(string id, int btnId)
    {
        switch (btnId)
        {
            case 0:
                OnDischarge();
                break;
            case 1:
                OnChangeCard();
                break;
            default:
                break;
        }
    }

    void OnChangeCard()
    {
        if (m_group > -1)
        {
            UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaEditCardRune", delegate (UILayer layer) {
                layer.GetComponent<PeakArenaEditCardRune>().Init(m_interface, m_group, m_n32ID, true, gameObject);
            });
        }
        else
            DebugLog.Log("Group ID didn't set!");
    }

    /// <summary>
    /// Reports the old and new id before updating the slot, because ChangeCard needs the id
    /// currently held.
    /// </summary>
    public void CardChanged(string newId)
    {
        m_interface.ChangeCard(m_n32ID, newId, m_group);
        setCardID(newId);
    }

    void OnDischarge()
    {
        m_interface.ChangeCard(m_n32ID, null, m_group);
        setCardID(null);
    }
}
