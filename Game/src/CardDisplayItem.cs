/*
 * Shows one card slot that is either locked or holds a card view built in Awake under
 * m_tsfCardParent. Callers fill it with Init, from a user card ID or from raw card data, and empty
 * it with Clear. Locking the slot clears it and swaps the lock and unlock objects. A click on the
 * lock pops up the tip set by SetUnlockTip.
 */
using UnityEngine;

public class CardDisplayItem : MonoBehaviour
{
    public GameObject m_objLock;

    public GameObject m_objUnlock;

    public Transform m_tsfCardParent;

    private bool _isLock;

    private CardShowObject m_cardObj;

    private string m_strUnlockTip;

    public bool IsLock
    {
        get
        {
            return this._isLock;
        }
        set
        {
            if (this._isLock == value)
            {
                return;
            }
            // Assigns and tests in one step, so only a change to locked clears the card.
            if (this._isLock = value)
            {
                this.Clear();
            }
            this.m_objLock.SetActive(value);
            this.m_objUnlock.SetActive(!value);
        }
    }

    public string UserCardID
    {
        get;
        protected set;
    }

    private void Awake()
    {
        this.m_cardObj = CardShowObject.Create(CardShowObject.Type.Middle, this.m_tsfCardParent);
        this.m_cardObj.IndependentPanel = false;
        this.m_cardObj.gameObject.SetActive(false);
    }

    public void Init(string userCardID)
    {
        this.UserCardID = userCardID;
        this.m_cardObj.Init(UserData.Instance.Cards.GetUserCardInfo(userCardID));
        this.m_cardObj.gameObject.SetActive(true);
    }

    public void Init(CardData card, int level, bool isEvolution, string newSkill, int washTime, int superWashTime)
    {
        // No user card backs this view, so UserCardID is reset to null.
        this.UserCardID = null;
        this.m_cardObj.Init(card, level, isEvolution, newSkill, washTime, superWashTime, 0, 0);
        this.m_cardObj.gameObject.SetActive(true);
    }

    public void Clear()
    {
        this.UserCardID = null;
        this.m_cardObj.InitBack();
        this.m_cardObj.gameObject.SetActive(false);
    }

    public void SetUnlockTip(string tip)
    {
        this.m_strUnlockTip = tip;
    }

    private void OnClickLock()
    {
        // With no tip set, clicking the lock does nothing.
        if (!string.IsNullOrEmpty(this.m_strUnlockTip))
        {
            GameClient.Instance.PopGeneralMessageBox(string.Empty, this.m_strUnlockTip, null);
        }
    }
}
