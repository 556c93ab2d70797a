/*
 * Shows one card slot tied to a box ID, which can be locked, empty or filled with a card view
 * created in Awake. Init sets the box and lock state and clears the slot; SetCard then fills it,
 * but does nothing while the slot is locked. UploadID turns the slot state into the value to send.
 * Clicking a shown card opens a detail popup whose unequip button sends OnGUIUnEquipCard up the
 * hierarchy. DisplayCardItemExt checks whether any slot in an array holds a given user card.
 */
using System;
using UnityEngine;

public class DisplayCardItem : MonoBehaviour
{
    public bool m_bShowBtns;

    public GameObject m_objLock;

    public GameObject m_objUnlock;

    public Transform m_tsfCardParent;

    public GameObject m_objBackground;

    private bool _isLock;

    private CardShowObject m_cardObj;

    private string m_strNeedAchievementName;

    public int AddAtk;

    public int AddHp;

    public bool IsLock
    {
        get
        {
            return this._isLock;
        }
        protected set
        {
            if (this._isLock == value)
            {
                return;
            }
            // Assigns and tests together: becoming locked clears the card, and the background, if
            // set, is grayed while locked.
            if (this._isLock = value)
            {
                this.Clear();
            }
            this.m_objLock.SetActive(value);
            this.m_objUnlock.SetActive(!value);
            if (this.m_objBackground)
            {
                Common.setGrayColor(this.m_objBackground, value);
            }
        }
    }

    public string BoxID
    {
        get;
        protected set;
    }

    public string UserCardID
    {
        get;
        protected set;
    }

    /// <summary>
    /// Null when the slot is locked or has no box, "0" for an open box with no user card, otherwise
    /// the user card ID; for example, an unlocked box holding card "a1" gives "a1".
    /// </summary>
    public string UploadID
    {
        get
        {
            return (this.IsLock || string.IsNullOrEmpty(this.BoxID)) ? null : (string.IsNullOrEmpty(this.UserCardID) ? "0" : this.UserCardID);
        }
    }

    private void Awake()
    {
        this.m_cardObj = CardShowObject.Create(CardShowObject.Type.Middle, this.m_tsfCardParent);
        this.m_cardObj.gameObject.SetActive(false);
    }

    public void Init(string boxID, bool isLock)
    {
        this.BoxID = boxID;
        this.IsLock = isLock;
        // Cleared explicitly because the IsLock setter returns early, clearing nothing, when the
        // lock state is unchanged.
        this.Clear();
    }

    public void SetCard(string userCardID)
    {
        if (this.IsLock)
        {
            return;
        }
        this.UserCardID = userCardID;
        this.m_cardObj.Init(UserData.Instance.Cards.GetUserCardInfo(userCardID));
        this.m_cardObj.gameObject.SetActive(true);
    }

    public void SetCard(CardData card, int level, bool isEvolution, string newSkill, int washTime, int superWashTime, int addAtk, int addHp)
    {
        // The bonuses are stored even when the slot is locked and the card is not shown.
        this.AddAtk = addAtk;
        this.AddHp = addHp;
        if (this.IsLock)
        {
            return;
        }
        // This is not a user card, so UserCardID stays null and UploadID reports "0" for this
        // slot.
        this.UserCardID = null;
        this.m_cardObj.Init(card, level, isEvolution, newSkill, washTime, superWashTime, addAtk, addHp);
        this.m_cardObj.gameObject.SetActive(true);
    }

    public void Clear()
    {
        this.UserCardID = null;
        this.m_cardObj.InitBack();
        this.m_cardObj.gameObject.SetActive(false);
    }

    public void SetNeedAchievementName(string achievementName)
    {
        this.m_strNeedAchievementName = achievementName;
    }

    private void OnClickLock()
    {
        if (!string.IsNullOrEmpty(this.m_strNeedAchievementName))
        {
            GameClient.Instance.PopGeneralMessageBox("ui_playerInfo_unlockTip", new string[]
            {
                this.m_strNeedAchievementName
            }, null);
        }
    }

    private void OnClickCard()
    {
        // Nothing happens if there is no card view or it has no info to show.
        UserCardInfo cardInfo = (!(this.m_cardObj != null)) ? null : this.m_cardObj.UserCardInfoForShow;
        if (cardInfo == null)
        {
            return;
        }
        // The unequip button only for a real user card and when this slot allows buttons.
        bool canUnequip = this.m_cardObj.UserCard != null && this.m_bShowBtns;
        TiptopCardRuneDetails.ButtonType btnUp = (!canUnequip) ? TiptopCardRuneDetails.ButtonType.None : TiptopCardRuneDetails.ButtonType.Unequip;
        TiptopCardRuneDetails.ButtonType btnDown = TiptopCardRuneDetails.ButtonType.None;
        TiptopCardRuneDetails.ShowUserCard(cardInfo, btnUp, btnDown, delegate(TiptopCardRuneDetails.ButtonType btn)
        {
            if (btn == TiptopCardRuneDetails.ButtonType.Unequip)
            {
                // UserCardID is read when the button is pressed, and RequireReceiver makes Unity
                // log an error if no parent handles the message.
                this.SendMessageUpwards("OnGUIUnEquipCard", this.UserCardID, SendMessageOptions.RequireReceiver);
            }
        });
    }
}

public static class DisplayCardItemExt
{
    public static bool Contains(this DisplayCardItem[] cards, string userCardID)
    {
        int i = 0;
        int count = cards.Length;
        while (i < count)
        {
            // Cleared slots have a null UserCardID, so passing null matches any empty slot.
            if (cards[i].UserCardID == userCardID)
            {
                return true;
            }
            i++;
        }
        return false;
    }
}
