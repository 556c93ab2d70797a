/*
 * Shows one card slot in a devil trials setup screen. Init stores the slot's group and its owning
 * DevilTrialsConfigure and shows the given card, and clicks open the card's details. Changing or
 * removing a card reports the old and new IDs for this group to the configure script before the
 * slot shows the new card.
 */
using UnityEngine;

public class DevilCheckItem : MonoBehaviour
{
    public Transform m_transCardParent;

    private string userCardId;

    int m_group = -1;   //组别
    DevilTrialsConfigure m_interface;         //界面脚本
    CardObject cardObject;

    public bool bEquiped
    {
        get;
        protected set;
    }

    /// <summary>
    /// 初始化
    /// </summary>
    /// <param name="bLock">False</param>
    /// <param name="userId">Null</param>
    public void Init(bool bLock, string userId, int group, DevilTrialsConfigure script)
    {
        m_group = group;    //设置组别
        m_interface = script;      //设置界面脚本
        // A null or empty id leaves the slot empty.
        setCardID(userId);
    }

    private void setCardID(string id)
    {
        // The card object is hidden instead of destroyed, so a later card reuses it.
        if (string.IsNullOrEmpty(id))
        {
            if (cardObject)
            {
                cardObject.gameObject.SetActive(false);
            }
            bEquiped = false;
            userCardId = null;
        }
        else
        {
            bEquiped = true;
            userCardId = id;
            // Looks in the owned cards first and then in the card groups. If neither knows the ID,
            // the method returns with bEquiped already true and the previous card display
            // unchanged.
            UserCardInfo u = UserData.Instance.Cards.GetUserCardInfo(userCardId);
            if (u == null)
            {
                u = UserData.Instance.CardGroup.GetUserCardInfo(userCardId);
            }
            if (u == null)
            {
                return;
            }
            CardData c = Singleton<CardDataBase>.Instance.GetCardForID(u.CardId);
            if (!cardObject)
            {
                // Created once on first use under m_transCardParent and reused after that.
                cardObject = CardObject.Create(CardObject.Type.Small, m_transCardParent);
            }
            cardObject.gameObject.SetActive(true);
            cardObject.Init(u);
        }
    }

    /// <summary>
    /// 点装备按钮调用
    /// </summary>
    void OnClick()
    {
        if (!string.IsNullOrEmpty(userCardId))
        {
            TiptopCardRuneDetails.ShowUserCard(userCardId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
        }
    }

    /// <summary>
    /// 更换或卸下
    /// </summary>
    /// <param name="id"></param>
    /// <param name="btnId">2：取消、1：更换、0：卸下</param>
    void OnBtnClicked(string id, int btnId)
    {
        switch (btnId)
        {
            case 0://卸下
                OnDischarge();
                break;
            case 1://更换
                OnChangeCard();
                break;
            case 2://取消
                break;
        }
    }

    /// <summary>
    /// 调用编辑卡牌界面
    /// </summary>
    void OnChangeCard()
    {
        // Editing opens only once a group is set, which means Init was given a group of 0 or more.
        if (m_group > -1)   //设置了组别
        {
            UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaEditCardRune", delegate(UILayer layer)
            {
            });
        }
        else
        {
            DebugLog.Log("Group ID didn't set!");
        }
    }

    /// <summary>
    /// 编辑卡牌后的结果
    /// </summary>
    /// <param name="newId"></param>
    public void CardChanged(string newId)
    {
        // Reports the old ID before setCardID overwrites it. Swapping these two lines would pass
        // the new ID as the old one.
        m_interface.ChangeCard(userCardId, newId, m_group);   //向界面脚本发送调用信息
        setCardID(newId);
    }

    /// <summary>
    /// 卸下卡牌
    /// </summary>
    void OnDischarge()
    {
        // A null new ID tells the configure script that the slot is now empty.
        m_interface.ChangeCard(userCardId, null, m_group);
        setCardID(null);
    }

}
