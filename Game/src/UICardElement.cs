/*
 * Shows one card tile in a scrolling list and turns clicks into equip toggles. setCard looks up
 * the player's card info, builds a middle-size CardObject child the first time, and copies the
 * selection and lock state onto it. On a click, OnClick first closes details through
 * m_OnGUISeeDetails, then asks m_OnGUIClickCardEquip whether the toggle is allowed. Only when that
 * returns true does it flip bChecked, update the check mark and send OnEquipElement upward;
 * OnClickCard is sent upward on every click. setCard must run before isalive, updateLock or any
 * click, because they all use cardObject.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class UICardElement : MonoBehaviour
{
    /// <summary>
    /// The handler gets the card id and the state the user asks for, and returns whether that
    /// change is accepted; OnClick flips the check mark only on true.
    /// </summary>
    public delegate bool OnGUIClickCardEquip(string id, bool isEquip);

    public delegate void OnGUISeeDetails(bool bShow);

    private bool _isalive = false;

    public string cardId
    {
        get;
        protected set;
    }

    public bool bChecked
    {
        get;
        protected set;
    }

    /// <summary>
    /// Reads back the last value set; the setter also changes how the card looks.
    /// </summary>
    public bool isalive
    {
        get { return _isalive; }
        set
        {
            _isalive = value;
            // A card that is not alive is drawn in monochrome, so isalive = false turns the tile
            // gray.
            cardObject.monochrome = !value;
        }
    }

    public OnGUIClickCardEquip m_OnGUIClickCardEquip;

    public OnGUISeeDetails m_OnGUISeeDetails;

    public CardLoop.CardLoopIWrapper m_CardLoopIWrapper;

    private bool m_bShowLock = false;

    /// <summary>
    /// Created by the first setCard call and reused by every later call, so one element never holds
    /// two card objects.
    /// </summary>
    private CardObject cardObject;

    public void setCard(string userCardId, int level, bool isSelect, bool showLock)
    {
        // Forwards with bEvolution set to false.
        setCard(userCardId, level, isSelect, showLock, false);
    }

    public void setCard(string userCardId, int level, bool isSelect, bool showLock, bool bEvolution)
    {
        // Cards takes precedence: CardGroup is consulted only when Cards is null, not when Cards
        // has no entry for the id.
        UserCardInfo userCardInfo = null;
        if (UserData.Instance.Cards != null)
        {
            userCardInfo = UserData.Instance.Cards.GetUserCardInfo(userCardId);
        }
        else if (UserData.Instance.CardGroup != null)
        {
            userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo(userCardId);
        }

        if (userCardInfo == null)
        {
            // Logging does not stop the method: the id is still stored and the visuals are still
            // updated.
            DebugLog.LogError("usercardInfo == null---: " + userCardId);
        }

        cardId = userCardId;


        // Uses Unity's object truth test, so a destroyed card object also counts as missing and is
        // recreated.
        if (!cardObject)
        {
            cardObject = CardObject.Create(CardObject.Type.Middle, gameObject.transform);
            // Removes the new card's own UIPanel so that its widgets are drawn by the panel above
            // it.
            Destroy(cardObject.GetComponent<UIPanel>());
        }

        // When no info is found, Init is skipped and the card object keeps whatever it showed
        // before.
        if (userCardInfo != null && userCardInfo.BaseCard != null)
        {
            cardObject.Init(userCardInfo);
        }

        bChecked = isSelect;
        cardObject.check = bChecked;

        m_bShowLock = showLock;
        // A missing userCardInfo is treated as unlocked; logging above does not stop execution.
        if (showLock && userCardInfo != null && userCardInfo.Lock)
        {
            cardObject.locked = true;
        }
        else
        {
            cardObject.locked = false;
        }

        // transform.parent must exist; the wrapper is replaced only when the parent has a
        // CardLoop, otherwise the old value stays.
        CardLoop ground = transform.parent.GetComponent<CardLoop>();
        if (ground != null) m_CardLoopIWrapper = ground.m_CardLoopIWrapper;
    }

    /// <summary>
    /// Overload for a plain CardData with no player record: it sets no lock state and does not
    /// touch m_bShowLock.
    /// </summary>
    public void setCard(string userCardId, int level, bool isSelect, CardData cardData)
    {
        cardId = userCardId;

        bChecked = isSelect;

        if (!cardObject)
        {
            cardObject = CardObject.Create(CardObject.Type.Middle, gameObject.transform);
            Destroy(cardObject.GetComponent<UIPanel>());
        }
        cardObject.Init(cardData);

        cardObject.check = bChecked;

        CardLoop ground = transform.parent.GetComponent<CardLoop>();
        if (ground != null) m_CardLoopIWrapper = ground.m_CardLoopIWrapper;
    }

    /// <summary>
    /// Re-applies the lock using the showLock flag from the last setCard call; if the card can no
    /// longer be found, the current lock icon is left as it is.
    /// </summary>
    public void updateLock()
    {
        UserCardInfo userCardInfo = null;
        if (UserData.Instance.Cards != null)
        {
            userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardId);
        }
        else if (UserData.Instance.CardGroup != null)
        {
            userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo(cardId);
        }

        if (userCardInfo == null)
        {
            return;
        }

        if (m_bShowLock && userCardInfo.Lock)
        {
            cardObject.locked = true;
        }
        else
        {
            cardObject.locked = false;
        }
    }

    /// <summary>
    /// Trigger transforms keyed by an integer id; SetCardTrigger adds and removes them, and
    /// CleanTrigger empties the map.
    /// </summary>
    private Dictionary<int, Transform> m_dictTrigger = new Dictionary<int, Transform>();

    /// <summary>
    /// The scale that is restored when trigger 0 is removed.
    /// </summary>
    private Vector3 m_vecBaseScale = new Vector3(0.5f, 0.5f, 1f);

    public void CleanTrigger()
    {
        m_dictTrigger.Clear();
    }

    /// <summary>
    /// A null transform removes the entry for id; removing id 0 also sets the tile back to scale
    /// (0.5, 0.5, 1). A non-null transform adds or replaces the entry.
    /// </summary>
    public void SetCardTrigger(Transform cardtrigger, bool chgPos, int id)
    {
        if (cardtrigger == null)
        {
            if (m_dictTrigger.ContainsKey(id))
            {
                if (id == 0)
                {
                    transform.localScale = m_vecBaseScale;
                }
                else if (id == 1)
                {
                }

                m_dictTrigger.Remove(id);
            }
            return;
        }

        m_dictTrigger[id] = cardtrigger;
    }

    private void OnClick()
    {

        // Any open details view is closed before the equip toggle is handled.
        if (m_OnGUISeeDetails != null)
        {
            m_OnGUISeeDetails(false);
        }

        if (m_OnGUIClickCardEquip != null)
        {
            // Passes the target state, which is the opposite of the current one, so the handler
            // can refuse it.
            if (m_OnGUIClickCardEquip(cardId, !bChecked))
            {
                bChecked = !bChecked;
                cardObject.check = bChecked;

				CardLoop.EquipStruct s = new CardLoop.EquipStruct();
				s.id = cardId;
				s.equip = bChecked;
                // DontRequireReceiver: no error is raised if no parent handles OnEquipElement.
                SendMessageUpwards("OnEquipElement", s, SendMessageOptions.DontRequireReceiver);

            }
        }
        // RequireReceiver makes Unity log an error if no object up the hierarchy has OnClickCard.
        SendMessageUpwards("OnClickCard", transform, SendMessageOptions.RequireReceiver);
    }

    private void OnPress(bool pressed)
    {

        if (pressed)
        {
            if (m_OnGUISeeDetails != null)
            {
            }
        }
    }

    /// <summary>
    /// Starting a drag closes the details view.
    /// </summary>
    private void OnDrag(Vector2 delta)
    {
        if (m_OnGUISeeDetails != null)
        {
            m_OnGUISeeDetails(false);
        }
    }

    /// <summary>
    /// Message handlers that set or clear the check mark from elsewhere; only the element whose
    /// cardId equals id reacts.
    /// </summary>
    private void OnGUIUpCardEquip(string id)
    {
        if (id.Equals(cardId))
        {
            bChecked = true;
            cardObject.check = bChecked;
        }
    }

    private void OnGUIDownCardEquip(string id)
    {
        if (id.Equals(cardId))
        {
            bChecked = false;
            cardObject.check = bChecked;
        }
    }
}
