/*
 * Lets the player choose which owned cards fill a fixed row of display slots, and uploads that
 * choice. Init fills the slots from the server's box data, records the starting selection and asks
 * for the user's cards. OnGetUserCards then builds the scrolling CardLoop, filtered by star and
 * race and ordered by the chosen sort. CardLoop calls back into OnGUIClickCardEquip to put cards
 * into slots or take them out, and OnGUISelectCards sends the new selection only when it differs
 * from the record. The sort and filter fields are shared by the menu handlers and the loop
 * builder, and every change rebuilds the loop through ReShowCardsRunes.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DisplayCardsSet : UILayer
{
    /// <summary>
    /// Update scales this to fit the screen shape.
    /// </summary>
    public Transform m_tsfSelectedCardsParent;
    public DisplayCardItem[] m_selectedCards;
    public GameObject m_objCardSeeDetails;
    public CardLoop m_parentCardLoop;
    /// <summary>
    /// Called after the server accepts a changed selection, so the opener can refresh.
    /// </summary>
    Action m_funcOnCardsChanged;
    /// <summary>
    /// Holds "Id_UploadID|" entries for the unlocked slots as loaded by Init. It starts null and
    /// grows by concatenation, which C# treats as starting from empty. OnGUISelectCards compares
    /// against it to skip an upload when nothing changed.
    /// </summary>
    string m_strCardsRecord;

    /// <summary>
    /// Marks the window as loading, and it stays that way until OnGetUserCards reports success or
    /// failure. Hooking onFinished here lets a drag that settles on a card show the details button,
    /// which starts hidden.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        m_parentCardLoop.onFinished = OnDragFinished;
        OnGUISeeDetails(false);
    }

    /// <summary>
    /// Walks every slot, not every box entry: slots past the end of cardsData become empty locked
    /// slots, and entries beyond the slot count are ignored. A box with Status "0" is locked and
    /// gets no card, while an unlocked box takes its first listed card, if any. For example, with 4
    /// slots and 2 entries, slots 2 and 3 get Init(null, true).
    /// </summary>
    public void Init(LitJson.JsonData cardsData, Action OnCardsChanged)
    {
        for (int i = 0, count = cardsData.Count, len = m_selectedCards.Length; i < len; ++i)
        {
            if (i >= count)
            {
                m_selectedCards[i].Init(null, true);
                continue;
            }

            bool isLock = (i < count) && cardsData[i]["Status"].ToString() == "0";
            m_selectedCards[i].Init(cardsData[i]["Id"].ToString(), isLock);
            m_selectedCards[i].SetNeedAchievementName(cardsData[i]["AchievementName"].ToString());
            if (!isLock)
            {
                if (cardsData[i].Contains("Cards") && cardsData[i]["Cards"].Count > 0)
                {
                    m_selectedCards[i].SetCard(cardsData[i]["Cards"][0]["UserCardId"].ToString());
                }
                // Only unlocked boxes enter the record, including those that have no card.
                this.m_strCardsRecord += (cardsData[i]["Id"].ToString() + '_' + m_selectedCards[i].UploadID + '|');
            }
        }
        // Stored here so it is in place whenever the selection is later saved.
        m_funcOnCardsChanged = OnCardsChanged;
        // The window finishes loading in OnGetUserCards, not here.
        UserData.Instance.RequestUserCards();
    }
    /// <summary>
    /// On failure the window is taken back one tick later through NextTick rather than inside this
    /// callback. On success loading ends and the card loop is built.
    /// </summary>
    void OnGetUserCards(GameServer.Response ret)
    {
        if (false == ret.Success)
        {
            GameClient.Instance.NextTick(() => UISystem.Instance.OnWindowLoadFailedAndBackward(this));
            return;
        }
        UISystem.Instance.OnLoadOK(gameObject);
        setUserCardsLoop();
    }
    /// <summary>
    /// Fills the loop from the user's cards. ReShowCardsRunes clears the loop before calling this,
    /// so elements are not added twice.
    /// </summary>
    void setUserCardsLoop()
    {
        m_parentCardLoop.Init(new CardLoop.OnGUIClickEquip(OnGUIClickCardEquip), OnGUISeeDetails);

        //set order by
        setCardSoft();
        // setCardSoft has already set the store's sort type before this list is read.
        string[] userCardIDs = UserData.Instance.Cards.GetUserCardIDs();
        // The Down sort types walk the IDs front to back, and all other types walk back to front.
        // With three IDs and OrderByCostUp, nIndex goes 2, 1, 0 and stops at -1. With no IDs, both
        // directions start at their end index, so nothing is added.
        bool bUp = (m_eUICardSortType == Common.UICardSortType.OrderByAttackDown ||
                   m_eUICardSortType == Common.UICardSortType.OrderByCostDown ||
                   m_eUICardSortType == Common.UICardSortType.OrderByHpDown ||
                   m_eUICardSortType == Common.UICardSortType.OrderByLevelDown);
        int nIndex = bUp ? 0 : (userCardIDs.Length - 1);
        int nEndIndex = bUp ? userCardIDs.Length : -1;
        int nOffsetIndex = bUp ? 1 : -1;
        while (nIndex != nEndIndex)
        {
            UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(userCardIDs[nIndex]);
            
            // Skips cards that have no user info or that fail the star or race filter.
            if (userCard != null && isSelectStar(userCard.CardId) && isSelectRace(userCard.CardId))
            {
                m_parentCardLoop.addCardElement(userCardIDs[nIndex], userCard.Level, m_selectedCards.Contains(userCardIDs[nIndex]), true);
            }
            nIndex += nOffsetIndex;
        }
        m_parentCardLoop.Recenter();

        // Pushes the current star and race choices to child objects that handle these messages.
        gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar);
        gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace);
    }
    /// <summary>
    /// Builds the current selection from every slot that has an UploadID and compares it with
    /// m_strCardsRecord; if they are equal, the window closes without a request. Otherwise the
    /// trailing '|' is trimmed and the string is sent, and NetRSelectCards ends the loading state.
    /// </summary>
    void OnGUISelectCards()
    {
        var tmpRecord = string.Empty;
        for (int i = 0, count = m_selectedCards.Length; i < count; ++i)
        {
            if (string.IsNullOrEmpty(m_selectedCards[i].UploadID))
            {
                continue;
            }
            tmpRecord += (m_selectedCards[i].BoxID + '_' + m_selectedCards[i].UploadID + '|');
        }
        if (tmpRecord == m_strCardsRecord)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        UISystem.Instance.StartLoading(gameObject);
        var form = new WWWForm();
        form.AddField("Id_Str", tmpRecord.TrimEnd(new char[] { '|' }));
        GameServer.Instance.Request("peruser.php?do=SelectCard", form, NetRSelectCards);
    }
    void NetRSelectCards(GameServer.Response ret)
    {
        // Loading ends whether or not the request succeeded; on failure the window stays open.
        UISystem.Instance.OnLoadOK(gameObject);

        if (!ret.Success)
            return;
        if (m_funcOnCardsChanged != null)
            m_funcOnCardsChanged();
        UISystem.Instance.Backward(gameObject);
    }
    /// <summary>
    /// Also hides the details button, since the selected card goes away with the loop contents.
    /// </summary>
    void ClearCardsRunes()
    {
        m_parentCardLoop.Clear();
        OnGUISeeDetails(false);
    }
    void OnGUICancel()
    {
        UISystem.Instance.Backward(gameObject);
    }

    #region 排序关联
    /// <summary>
    /// OnClickCardSoftElement casts each element id straight to Common.UICardSortType, so every id
    /// must equal the enum value of the sort it labels. The order of the AddElement calls only sets
    /// the display order.
    /// </summary>
    private void OnGUIClickSoft()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate (UIMessageBox layer)
        {
            var subUI = layer.GetComponent<SelectGroup>();
            subUI.AddElement("cardArrange_1", 0);
            subUI.AddElement("cardArrange_6", 1);
            subUI.AddElement("cardArrange_7", 2);
            subUI.AddElement("cardArrange_8", 3);
            subUI.AddElement("cardArrange_8_5", 4);

            subUI.AddElement("cardArrange_9", 5);
            subUI.AddElement("cardArrange_10", 6);

            subUI.AddElement("cardArrange_2", 7);
            subUI.AddElement("cardArrange_3", 8);

            // Highlights the current sort so the menu opens on it.
            subUI.setSelectElement((int)m_eUICardSortType);
            subUI.ShowGroup(OnClickCardSoftElement);
        });
    }
    private void OnClickCardSoftElement(int id)
    {
        m_eUICardSortType = (Common.UICardSortType)id;
        ReShowCardsRunes();
    }
    /// <summary>
    /// Maps each Up/Down pair onto one store sort type, and setUserCardsLoop applies the direction
    /// through its walk. Any other value, OrderByGetTime included, falls back to sorting by get
    /// time and resets the field, so the menu and later walks agree.
    /// </summary>
    void setCardSoft()
    {
        switch (m_eUICardSortType)
        {
            case Common.UICardSortType.OrderByAttackUp:
            case Common.UICardSortType.OrderByAttackDown:
                {
                    UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByAttack);
                    break;
                }
            case Common.UICardSortType.OrderByHpUp:
            case Common.UICardSortType.OrderByHpDown:
                {
                    UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByHp);
                    break;
                }
            case Common.UICardSortType.OrderByCostUp:
            case Common.UICardSortType.OrderByCostDown:
                {
                    UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByCost);
                    break;
                }
            case Common.UICardSortType.OrderByLevelUp:
            case Common.UICardSortType.OrderByLevelDown:
                {
                    UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByLevel);
                    break;
                }
            default:
                {
                    UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByGetTime);
                    m_eUICardSortType = Common.UICardSortType.OrderByGetTime;
                    break;
                }
        }
    }
    #endregion

    #region 碎片星级关联
    /// <summary>
    /// Ids 0 to 5 become Common.UIStar; 0 is the all-stars choice, which isSelectStar lets through
    /// without a lookup.
    /// </summary>
    private void OnGUIClickStar()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate (UIMessageBox layer)
        {
            var subUI = layer.GetComponent<SelectGroup>();
            subUI.AddElement("allStartLv", 0);//全部星级
            subUI.AddElement("startLv_1", 1);//1星
            subUI.AddElement("startLv_2", 2);//2星
            subUI.AddElement("startLv_3", 3);//3星
            subUI.AddElement("startLv_4", 4);//4星
            subUI.AddElement("startLv_5", 5);//5星

            subUI.setSelectElement((int)m_eCardUIStar);
            subUI.ShowGroup(OnClickStarElement);
        });
    }
    private void OnClickStarElement(int id)
    {
        m_eCardUIStar = (Common.UIStar)id;
        ReShowCardsRunes();
    }
    #endregion

    #region 碎片种族属性筛选关联
    /// <summary>
    /// The id, not the list position, becomes Common.UICardRace, so 4 can be listed before 3.
    /// </summary>
    private void OnGUIClickRaceProperty()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate (UIMessageBox layer)
        {
            SelectGroup subUI = layer.GetComponent<SelectGroup>();
            subUI.AddElement("all_races", 0);//all
            subUI.AddElement("kindom", 1);//人類
            subUI.AddElement("senlin", 2);//精靈
            subUI.AddElement("hell", 4);//惡魔
            subUI.AddElement("manghuan", 3);//芒獸
            subUI.AddElement("mozu", 5);//魔族

            subUI.setSelectElement((int)m_eUICardRace);
            subUI.ShowGroup(OnClickCardRaceElement);
        });
    }

    /// <summary>
    /// Race strings accepted by the All filter; a card whose Race is not in this list stays hidden
    /// even when all races are chosen.
    /// </summary>
    readonly List<string> RacesCanSelect = new List<string>() { "1", "2", "3", "4", "5", "98"};

    private void OnClickCardRaceElement(int id)
    {
        m_eUICardRace = (Common.UICardRace)id;
        ReShowCardsRunes();
    }
    #endregion

    private Common.UICardSortType m_eUICardSortType;//碎片排序
    private Common.UIStar m_eCardUIStar;//碎片星级
    private Common.UICardRace m_eUICardRace; //种族属性

    /// <summary>
    /// Each filter or sort change discards the loop contents and rebuilds them from scratch.
    /// </summary>
    void ReShowCardsRunes()
    {
        ClearCardsRunes();
        setUserCardsLoop();
    }
    /// <summary>
    /// A specific star needs card data whose Star equals the enum's number, so cards missing from
    /// CardDataBase are dropped.
    /// </summary>
    bool isSelectStar(string cardID)
    {
        if (m_eCardUIStar == Common.UIStar.All)
            return true;

        var cardData = Singleton<CardDataBase>.Instance.GetCardForID(cardID);
        return cardData != null && (int)m_eCardUIStar == cardData.Star;
    }

    /// <summary>
    /// Unlike isSelectStar, this looks up the card even for All. For a specific race, Race is
    /// parsed as an integer and compared with the enum value, and int.Parse throws on a non-numeric
    /// Race.
    /// </summary>
    bool isSelectRace(string cardID)
    {
        var cardData = Singleton<CardDataBase>.Instance.GetCardForID(cardID);
        if (m_eUICardRace == Common.UICardRace.All)
        {
            return cardData != null && RacesCanSelect.Contains(cardData.Race);
        }
        return cardData != null && (int.Parse(cardData.Race) == (int)m_eUICardRace);
    }

    /// <summary>
    /// Runs when CardLoop reports a finished drag. The details button appears only if a card ended
    /// up selected; otherwise it is left as it was.
    /// </summary>
    void OnDragFinished()
    {
        if (m_parentCardLoop.SelectCardObj != null)
        {
            OnGUISeeDetails(true);
        }
    }

    public void OnGUISeeDetails(bool bShow)
    {
        m_objCardSeeDetails.SetActive(bShow);
    }
    /// <summary>
    /// Opens the detail view of the selected card, and the element refreshes its lock mark when a
    /// button there is used. Missing card info only logs a warning.
    /// </summary>
    void OnGUIClickDefDetails()
    {
        if (!m_parentCardLoop.SelectCardObj)
            return;
        UICardElement ele = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();

        UserCardInfo info = UserData.Instance.Cards.GetUserCardInfo(ele.cardId);
        if (info == null || info.BaseCard == null)
        {
            DebugLog.LogWarning("cannot find card data...");
            return;
        }
        TiptopCardRuneDetails.ShowUserCard(info, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, (btn) =>
        {
            ele.updateLock();
        });
    }

    /// <summary>
    /// CardLoop calls this to equip or unequip. Equipping fills the first slot that is both empty
    /// and unlocked, and returns false if there is none; unequipping clears the first slot holding
    /// id, and returns false if no slot does. For example, slots [locked, filled, empty] put the
    /// card in slot 2.
    /// </summary>
    public bool OnGUIClickCardEquip(string id, bool isEquip)
    {
        if (isEquip)
        {
            for (int i = 0, count = m_selectedCards.Length; i < count; ++i)
            {
                if (string.IsNullOrEmpty(m_selectedCards[i].UserCardID) && !m_selectedCards[i].IsLock)
                {
                    m_selectedCards[i].SetCard(id);
                    return true;
                }
            }
        }
        else
        {
            for (int i = 0, count = m_selectedCards.Length; i < count; ++i)
            {
                if (m_selectedCards[i].UserCardID == id)
                {
                    m_selectedCards[i].Clear();
                    return true;
                }
            }
        }
        return false;
    }
    /// <summary>
    /// Clears the slot first; only if a slot held the card is the loop told, through OnEquipElement
    /// and OnGUIDownCardEquip, to show it as unequipped.
    /// </summary>
    void OnGUIUnEquipCard(string id)
    {
        if (!OnGUIClickCardEquip(id, false))
        {
            return;
        }
        CardLoop.EquipStruct eInfo = new CardLoop.EquipStruct();
        eInfo.id = id;
        eInfo.equip = false;
        m_parentCardLoop.SendMessage("OnEquipElement", eInfo);
        m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// Reads UserCardID before OnGUIUnEquipCard clears that slot, so each filled slot is handled
    /// once.
    /// </summary>
    void OnClickUnequipAll()
    {
        for (int i = 0, count = m_selectedCards.Length; i < count; ++i)
        {
            if (!string.IsNullOrEmpty(m_selectedCards[i].UserCardID))
                OnGUIUnEquipCard(m_selectedCards[i].UserCardID);
        }
    }

    /// <summary>
    /// Starts at 0, so the first Update always computes a scale.
    /// </summary>
    int m_nWidthRecord;
    /// <summary>
    /// Rescales only when the width changes. A height/width ratio above 0.59375 gives 0.9: 768/1024
    /// = 0.75 scales to 0.9, while 1080/1920 = 0.5625 keeps 1.
    /// </summary>
    void Update()
    {
        base.Update();
        if (Screen.width == m_nWidthRecord)
            return;

        m_nWidthRecord = Screen.width;
        float ratio = (float)Screen.height / (float)Screen.width;
        ratio = ratio > 0.59375f ? 0.9f : 1f;
        m_tsfSelectedCardsParent.localScale = new Vector3(ratio, ratio, 1f);
    }
}
