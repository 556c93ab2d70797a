/*
 * Edits one group of a peak-arena lineup. Init copies each group's card and rune id lists from the
 * PeakArenaConfigure script, then shows the user's cards or runes in a CardLoop beside slot panels
 * for the current group. On first entry the saved group fills the slots, and half a second later
 * the loop is filled from user data, sorted and filtered by star, race or property, leaving out
 * cards held by other groups. Dialogs change the filters and rebuild the loop; clicks equip or
 * unequip through the slot panels. Saving posts the equipped ids and, on success, writes the lists
 * back and closes the layer.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class SetCardRune: UILayer
{
    public UICardPlaceMain m_UICardPlaceMain;
    public UIRunePlaceMain m_UIRunePlaceMain;
    public UnityEngine.GameObject m_objCardElement;
    public UnityEngine.GameObject m_objRuneElement;
    public UnityEngine.GameObject m_objCardSeeDetails;
    public CardLoop m_parentCardLoop;
    public StringIDLabel m_StrIDSort;
    public StringIDLabel m_StrSeeDis;
    public UILabel m_lavelEquipNum;

    /// <summary>
    /// One id list per group, indexed by group; m_NowGroupId picks the list being edited. Init
    /// fills these as new lists, so edits reach the configure script only through Refresh after a
    /// successful save.
    /// </summary>
    public List<string>[] m_peakCard { get; private set; }
    public List<string>[] m_peakRune { get; private set; }

    /// <summary>
    /// True while the loop shows cards and false for runes; the click handlers and filter callbacks
    /// check it to decide which side to act on.
    /// </summary>
    private bool m_bIsEditCards = true;
    private readonly bool m_bIsCreateNewGroud = false;
    private UnityEngine.GameObject m_LastUI;

    /// <summary>
    /// Stays true from Init until the first delayed loop fill. While it is set, equip marks come
    /// from the saved group rather than from the slot panels, and the guide entry event is fired.
    /// </summary>
    private bool m_bIsFirstIn = true;
    private int m_NowGroupId;
    /// <summary>
    /// Set once a delayed fill has run. Together with m_bIsEditCards, it makes a repeat request for
    /// the mode already shown return early.
    /// </summary>
    private bool m_bLoaded;
    /// <summary>
    /// Server group ids, index-aligned with m_peakCard and m_peakRune; the entry at m_NowGroupId is
    /// sent as GroupId.
    /// </summary>
    private string[] m_groupID;

    private PeakArenaConfigure m_Interface;
    /// <summary>
    /// Hooks the loop's drag-finish callback, then initialises the card slots with the user's
    /// leadership value and initialises the rune slots.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        m_StrIDSort.stringID = "排序";
        m_StrSeeDis.stringID = "查看详情";
        m_parentCardLoop.onFinished = OnDragFinished;
        m_UICardPlaceMain.Init(UserData.Instance.Info.LeaderShip);
        m_UIRunePlaceMain.Init();
    }

    private SelectGroup.OnClickElement m_OnClickSoftElement;

    /// <summary>
    /// These sort and filter choices live on the component and Init does not reset them, so they
    /// carry over between openings of this instance and across card/rune switches.
    /// </summary>
    private Common.UICardSortType m_eUICardSortType;
    private Common.UIRuneSortType m_eUIRuneSortType;

    private Common.UIStar m_eCardUIStar;
    private Common.UIStar m_eRuneUIStar;

    private Common.UICardRace m_eUICardRace;
    private Common.UIRuneProperty m_eUIRuneProperty;

    /// <summary>
    /// 初始化显示的卡牌或者符文
    /// </summary>
    /// <param name="bShowCards"></param>
    public void Init(bool bShowCards, int nowGroupId,
        PeakArenaConfigure script
        )
    {
        // Cleared so that the early-return guard in OnGUIGetUserCards and OnGUIGetUserRunes does
        // not skip this fresh load.
        m_bLoaded = false;
        m_bIsEditCards = bShowCards;
        // Kept so that a successful save can hand the edited lists back through Refresh.
        m_Interface = script;
        OnGUISeeDetails(false);
        m_NowGroupId = nowGroupId;
        // Without source lists, three empty groups are made. With source lists, each peakCards[i]
        // must be non-null, since its Count is read.
        if (script.peakCards != null)
        {
            m_peakCard = new List<string>[script.peakCards.Length];
        }
        else
        {
            m_peakCard = new List<string>[3];
        }
        for (int i = 0; i < m_peakCard.Length; i++)
        {
            m_peakCard[i] = new List<string>();
            if (script.peakCards != null)
            {
                for (int j = 0; j < script.peakCards[i].Count; j++)
                {
                    m_peakCard[i].Add(script.peakCards[i][j]);
                }
            }

        }
        //runes
        if (script.peakRunes != null)
        {
            m_peakRune = new List<string>[script.peakRunes.Length];
        }
        else
        {
            m_peakRune = new List<string>[3];
        }

        for (int i = 0; i < m_peakRune.Length; i++)
        {
            m_peakRune[i] = new List<string>();
            if (script.peakRunes != null)
            {
                for (int j = 0; j < script.peakRunes[i].Count; j++)
                {
                    m_peakRune[i].Add(script.peakRunes[i][j]);
                }
            }

        }
        // Holds the same array as the script, not a copy.
        m_groupID = script.m_groupId;
        // Set before the call so the slot fill and the first delayed build both see the
        // first-entry state.
        m_bIsFirstIn = true;

        if (bShowCards)
        {
            OnGUIGetUserCards();
        }
        else
        {
            OnGUIGetUserRunes();
        }
    }

    private void OnGUIGetUserCards()
    {
        // A request for cards while cards are already loaded does nothing; switching from runes,
        // or a fresh Init, gets past this check.
        if (m_bLoaded && m_bIsEditCards)
        {
            return;
        }
        ClearCardsRunes();
        m_bIsEditCards = true;
        if (m_bIsFirstIn)
        {
            setEquipCardsRunes();
        }
        // Invoke calls the method by its name after 0.5 seconds, so renaming InvokeOnGetUserCards
        // without changing this string stops the fill from running.
        Invoke("InvokeOnGetUserCards", 0.5f);
    }

    void InvokeOnGetUserCards()
    {
        m_bLoaded = true;
        setUserCardsLoop();
        if (m_bIsFirstIn)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterSetCard, m_parentCardLoop.m_CardLoopIWrapper);
        }

        // Cleared only after the fill, because setUserCardsLoop reads this flag to take equip
        // marks from the saved group.
        m_bIsFirstIn = false;
    }

    private void OnGUIGetUserRunes()
    {
        // Mirrors the card guard: a repeat rune request while runes are loaded returns early.
        if (m_bLoaded && !m_bIsEditCards)
        {
            return;
        }
        ClearCardsRunes();
        m_bIsEditCards = false;
        if (m_bIsFirstIn)
        {
            setEquipCardsRunes();
        }
        Invoke("InvokeOnGetUserRunes", 0.5f);
    }

    /// <summary>
    /// Keeps the same order as the card version: fill the loop, fire the first-entry guide event,
    /// then clear the flag.
    /// </summary>
    void InvokeOnGetUserRunes()
    {
        m_bLoaded = true;
        setUserRunesLoop();
        if (m_bIsFirstIn)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterSetRune, m_parentCardLoop.m_CardLoopIWrapper);
        }

        m_bIsFirstIn = false;
    }

    private void setEquipCardsRunes()
    {
        // Slot limits come from the player level. The loops below stop only once the index passes
        // maxSlot, so with maxSlot 5 the ids at indices 0 to 5 are offered to the panel.
        int maxSlot = UserInfo.CardSlotThatLevel(UserData.Instance.Info.Level);
        int nextMax = UserInfo.CardNextSlotLevel(UserData.Instance.Info.Level);
        m_UICardPlaceMain.setMaxEquipNum(maxSlot, nextMax);
        if (!m_bIsCreateNewGroud)
        {
            // m_NowGroupId must be a valid index into both m_peakCard and m_peakRune.
            for (int i = 0; i < m_peakCard[m_NowGroupId].Count; i++)
            {
                if (i > maxSlot)
                {
                    break;
                }
                m_UICardPlaceMain.EquipCard(m_peakCard[m_NowGroupId][i]);
            }
        }
        maxSlot = UserInfo.RuneSlotThatLevel(UserData.Instance.Info.Level);
        m_UIRunePlaceMain.setMaxEquipNum(maxSlot);
        if (!m_bIsCreateNewGroud)
        {
            for (int i = 0; i < m_peakRune[m_NowGroupId].Count; i++)
            {
                if (i > maxSlot)
                {
                    break;
                }
                m_UIRunePlaceMain.EquipRune(m_peakRune[m_NowGroupId][i]);
            }
        }
    }

    private void setUserCardsLoop()
    {
        m_parentCardLoop.Init(
            OnGUIClickCardEquip,
            OnGUISeeDetails
            );
        // The sort key is applied to user data before the id array is read; this method only
        // chooses the direction in which to walk the array.
        setCardSoft();
        var cards = UserData.Instance.Cards.GetUserCardIDs();

        // The Down variants walk the array from index 0, and every other sort type walks from the
        // end. With three ids and isUp false, the loop visits 2, 1 and 0 and stops at -1. An empty
        // array starts at its end value in either direction, so nothing is added.
        bool isUp = (m_eUICardSortType == Common.UICardSortType.OrderByAttackDown
            || m_eUICardSortType == Common.UICardSortType.OrderByCostDown
            || m_eUICardSortType == Common.UICardSortType.OrderByHpDown
            || m_eUICardSortType == Common.UICardSortType.OrderByLevelDown);
        int i = isUp ? 0 : cards.Length - 1;
        int end = isUp ? cards.Length : -1;
        while (i != end)
        {
            UserCardInfo card = UserData.Instance.Cards.GetUserCardInfo(cards[i]);
            // Skips cards with no user info or base data, cards with race 6 or higher, cards held
            // by another group, and cards outside the star and race filters. int.Parse throws on a
            // non-numeric race.
            if (card != null && card.BaseCard != null && int.Parse(card.BaseCard.Race) < 6
                && !IsInCardGroup(cards[i])
                && isSelectStar(card.CardId, true)//判断星级
                && isSelectRace(card.CardId)//判断类型
                )
            {
                bool equip = false;
                // The first fill takes the mark from the saved group list; later rebuilds ask the
                // slot panel, so unsaved equips stay marked.
                if (m_bIsFirstIn)
                {
                    if (m_bIsCreateNewGroud)
                    {
                        equip = false;
                    }
                    else
                    {
                        equip = m_peakCard[m_NowGroupId].Contains(cards[i]);
                    }
                }
                else
                {
                    equip = m_UICardPlaceMain.FindCard(cards[i]);
                }
                m_parentCardLoop.addCardElement(cards[i], card.Level, equip, true);
            }
            if (isUp)
            {
                i++;
            }
            else
            {
                i--;
            }
        }

        m_parentCardLoop.Recenter(true);
        // BroadcastMessage reaches this object and all its children, so the filter controls
        // receive the current choice; RequireReceiver makes Unity log an error if none handles it.
        gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace, SendMessageOptions.RequireReceiver);
    }

    private void setUserRunesLoop()
    {
        m_parentCardLoop.Init(
            OnGUIClickRuneEquip,
            OnGUISeeDetails
            );
        setRuneSoft();
        var cards = UserData.Instance.Runes.GetUserRuneIDs();

        bool isUp = (m_eUIRuneSortType == Common.UIRuneSortType.OrderByLevelDown
            || m_eUIRuneSortType == Common.UIRuneSortType.OrderByStarDown);
        int i = isUp ? 0 : cards.Length - 1;
        int end = isUp ? cards.Length : -1;
        while (i != end)
        {
            UserRuneInfo card = UserData.Instance.Runes.GetUserRuneInfo(cards[i]);
            // Runes are filtered only by star and property; unlike cards, a rune held by another
            // group is still listed.
            if (isSelectStar(card.RuneId, false) //判断星级
                && isSelectProperty(card.RuneId) //判断类型
                )
            {
                bool equip = false;
                if (m_bIsFirstIn)
                {
                    if (m_bIsCreateNewGroud)
                    {
                        equip = false;
                    }
                    else
                    {
                        // On the first fill, the mark checks only the current group's saved runes.
                        equip = IsInRuneGroup(cards[i]);
                    }
                }
                else
                {
                    equip = m_UIRunePlaceMain.FindRune(cards[i]);
                }
                m_parentCardLoop.addCardElement(cards[i], card.Level, equip, true);
            }
            if (isUp)
            {
                i++;
            }
            else
            {
                i--;
            }
        }
        m_parentCardLoop.Recenter(false);
        gameObject.BroadcastMessage("OnGUIStar", m_eRuneUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUIRuneProperty", m_eUIRuneProperty, SendMessageOptions.RequireReceiver);
    }


    /// <summary>
    /// 判断选中的卡牌是否在其他 类型已选择
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private bool IsInCardGroup(string id)
    {
        // Searches every group except the one being edited; with three groups and m_NowGroupId 1,
        // groups 0 and 2 are searched.
        for (int i = 0; i < m_peakCard.Length; i++)
        {
            if (i == m_NowGroupId)
            {
                continue;
            }
            if (m_peakCard[i].Contains(id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 符文是否在组里
    /// </summary>
    /// <param name="id"></param>
    /// <returns></returns>
    private bool IsInRuneGroup(string id)
    {
        return m_peakRune[m_NowGroupId].Contains(id);
    }

    #region net
    /// <summary>
    /// 确定操作 upload
    /// </summary>
    private void NetSSetCardGroup()
    {
        //检查COST

        if (m_UICardPlaceMain.NowCost > m_UICardPlaceMain.AllCost)
        {
            // When the placed cost exceeds the allowed total, the guide is notified. The save is
            // abandoned only if the loop reports an active guide; otherwise it continues.
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.LackOfCost, m_parentCardLoop.m_CardLoopIWrapper);
            if (m_parentCardLoop.m_bActivateGuide)
            {
                return;
            }
        }

        // The loading indicator is stopped either by NetRSetCardGroup or by the empty-cards branch
        // below.
        UISystem.Instance.StartLoading(gameObject);
        WWWForm newform = new WWWForm();
        string strCards = string.Empty;
        // The local group is cleared only once there are cards to rebuild it from, so a null card
        // result leaves it as it was, and nothing is sent.
        string[] cardLd = m_UICardPlaceMain.GetEquipCards();
        if (cardLd != null)
        {
            m_peakCard[m_NowGroupId].Clear();
            // Empty slots are skipped and the ids are joined with "_": slots "a", "" and "b" give
            // "a_b". The group list is rebuilt in slot order.
            for (int i = 0; i < cardLd.Length; i++)
            {
                if (!string.IsNullOrEmpty(cardLd[i]))
                {
                    if (strCards != string.Empty)
                    {
                        strCards += "_";
                    }
                    strCards += cardLd[i];
                    m_peakCard[m_NowGroupId].Add(cardLd[i]);
                }
            }
        }
        else
        {
            // The loading indicator started above is stopped before returning.
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
            {
                var script = layer.GetComponent<Alpha_MsgBox>();
                script.Init("ui_peakArena_pleaseConfigureCards", "dialog_sclose");
            });
            return;
        }
        string strRunes = string.Empty;
       
        // The rune list is cleared before the slots are read, so a null rune result saves the
        // group with no runes and sends an empty RuneIds.
        m_peakRune[m_NowGroupId].Clear();
        string[] runeLd = m_UIRunePlaceMain.GetEquipRunes();
        if (runeLd != null)
        {
            for (int i = 0; i < runeLd.Length; i++)
            {
                if (!string.IsNullOrEmpty(runeLd[i]))
                {
                    if (strRunes != string.Empty)
                    {
                        strRunes += "_";
                    }
                    strRunes += runeLd[i];
                    m_peakRune[m_NowGroupId].Add(runeLd[i]);
                }
            }
        }
       
        // The form carries the group's server id and the two joined id strings; NetRSetCardGroup
        // handles the reply.
        newform.AddField("GroupId", m_groupID[m_NowGroupId]);
        newform.AddField("CardIds", strCards);
        newform.AddField("RuneIds", strRunes);
        GameServer.Instance.Request("peakarena.php?do=SaveUserCardGroup", newform, NetRSetCardGroup);
    }
    /// <summary>
    /// 操作返回 download
    /// </summary>
    /// <param name="ret"></param>
    private void NetRSetCardGroup(GameServer.Response ret)
    {
        // Stops the loading indicator on every reply. On failure the layer stays open and the
        // configure script is not refreshed, even though m_peakCard and m_peakRune already hold
        // the new selection.
        UISystem.Instance.OnLoadOK(gameObject);
        if (ret.Success)
        {
            // Passes this layer's own lists back, so the configure script receives every group,
            // with only the current one changed by this save.
            m_Interface.Refresh(m_peakCard, m_peakRune, m_groupID);
            UISystem.Instance.Backward(gameObject);
        }
    }
    #endregion

    /// <summary>
    /// Empties the loop and hides the detail panel and the equip-count label; every load and every
    /// rebuild starts here.
    /// </summary>
    private void ClearCardsRunes()
    {
        m_parentCardLoop.Clear();
        OnGUISeeDetails(false);
    }

    public UnityEngine.GameObject LastUI
    {
        set
        {
            m_LastUI = value;
        }
        get
        {
            return m_LastUI;
        }
    }

    #region click massage
    private void OnGUICancel()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// Opens a sort menu whose element ids are the sort enum values and preselects the current one.
    /// The pick is routed by the mode that was current when the menu was built.
    /// </summary>
    private void OnGUIClickSoft()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (UIMessageBox layer) =>
        {
            var script = layer.GetComponent<SelectGroup>();
            if (m_bIsEditCards)
            {
                script.AddElement("cardArrange_1", (int)Common.UICardSortType.OrderByGetTime);
                script.AddElement("cardArrange_6", (int)Common.UICardSortType.OrderByAttackUp);
                script.AddElement("cardArrange_7", (int)Common.UICardSortType.OrderByAttackDown);
                script.AddElement("cardArrange_8", (int)Common.UICardSortType.OrderByHpUp);
                script.AddElement("cardArrange_8_5", (int)Common.UICardSortType.OrderByHpDown);
                script.AddElement("cardArrange_9", (int)Common.UICardSortType.OrderByCostUp);
                script.AddElement("cardArrange_10", (int)Common.UICardSortType.OrderByCostDown);
                script.AddElement("cardArrange_2", (int)Common.UICardSortType.OrderByLevelUp);
                script.AddElement("cardArrange_3", (int)Common.UICardSortType.OrderByLevelDown);
                script.setSelectElement((int)m_eUICardSortType);
                script.ShowGroup(OnClickCardSoftElement);
            }
            else
            {
                script.AddElement("cardArrange_1", (int)Common.UIRuneSortType.OrderByGetTime);
                script.AddElement("cardArrange_11", (int)Common.UIRuneSortType.OrderByStarUp);
                script.AddElement("cardArrange_12", (int)Common.UIRuneSortType.OrderByStarDown);
                script.AddElement("cardArrange_4", (int)Common.UIRuneSortType.OrderByLevelUp);
                script.AddElement("cardArrange_5", (int)Common.UIRuneSortType.OrderByLevelDown);
                script.setSelectElement((int)m_eUIRuneSortType);
                script.ShowGroup(OnClickRuneSoftElement);
            }
        });
    }

    private void OnClickCardSoftElement(int id)
    {
        // The pick is ignored if the screen is no longer in card mode when it arrives.
        if (m_bIsEditCards)
        {
            m_eUICardSortType = (Common.UICardSortType)id;
            ReShowCardsRunes();
        }
    }

    /// <summary>
    /// Maps each Up/Down pair to one data sort key; the direction comes from the walk order in
    /// setUserCardsLoop. Any other value, including OrderByGetTime, selects get-time order and
    /// resets the stored choice to it.
    /// </summary>
    private void setCardSoft()
    {
        switch (m_eUICardSortType)
        {
            case Common.UICardSortType.OrderByAttackUp:
            case Common.UICardSortType.OrderByAttackDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByAttack);
                break;
            case Common.UICardSortType.OrderByHpUp:
            case Common.UICardSortType.OrderByHpDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByHp);
                break;
            case Common.UICardSortType.OrderByCostUp:
            case Common.UICardSortType.OrderByCostDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByCost);
                break;
            case Common.UICardSortType.OrderByLevelUp:
            case Common.UICardSortType.OrderByLevelDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByLevel);
                break;
            default:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByGetTime);
                m_eUICardSortType = Common.UICardSortType.OrderByGetTime;
                break;
        }
    }

    private void OnClickRuneSoftElement(int id)
    {
        if (!m_bIsEditCards)
        {
            m_eUIRuneSortType = (Common.UIRuneSortType)id;
            ReShowCardsRunes();
        }
    }

    /// <summary>
    /// Same mapping for runes: the star pair and the level pair each share a key, and anything else
    /// falls back to get-time order and resets the stored choice.
    /// </summary>
    private void setRuneSoft()
    {
        switch (m_eUIRuneSortType)
        {
            case Common.UIRuneSortType.OrderByStarUp:
            case Common.UIRuneSortType.OrderByStarDown:
                UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByStar);
                break;
            case Common.UIRuneSortType.OrderByLevelUp:
            case Common.UIRuneSortType.OrderByLevelDown:
                UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByLevel);
                break;
            default:
                UserData.Instance.Runes.SetRunesSortType(RuneSortType.OrderByGetTime);
                m_eUIRuneSortType = Common.UIRuneSortType.OrderByGetTime;
                break;
        }
    }

    /// <summary>
    /// One star menu serves both modes. The id 0 entry is the all-stars choice, and ids 1 to 5 are
    /// compared directly with the data Star value in isSelectStar; the pick is stored for the
    /// current mode.
    /// </summary>
    private void OnGUIClickStar()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (UIMessageBox layer) =>
        {
            var script = layer.GetComponent<SelectGroup>();
            script.AddElement("allStartLv", 0);
            script.AddElement("startLv_1", 1);
            script.AddElement("startLv_2", 2);
            script.AddElement("startLv_3", 3);
            script.AddElement("startLv_4", 4);
            script.AddElement("startLv_5", 5);
            if (m_bIsEditCards)
            {
                script.setSelectElement((int)m_eCardUIStar);
            }
            else
            {
                script.setSelectElement((int)m_eRuneUIStar);
            }
            script.ShowGroup(OnClickStarElement);
        });
    }

    private void OnClickStarElement(int id)
    {
        if (m_bIsEditCards)
        {
            m_eCardUIStar = (Common.UIStar)id;
        }
        else
        {
            m_eRuneUIStar = (Common.UIStar)id;
        }
        // Unlike the sort and race callbacks, this one has no mode check and stores the pick for
        // whichever mode is current.
        ReShowCardsRunes();
    }

    private void OnGUIClickRaceProperty()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (UIMessageBox layer) =>
        {
            var script = layer.GetComponent<SelectGroup>();
            if (m_bIsEditCards)
            {
                // Race ids are listed out of numeric order, with 4 before 3; isSelectRace compares
                // each id with the parsed Race of the card data.
                script.AddElement("all_races", 0);
                script.AddElement("kindom", 1);
                script.AddElement("senlin", 2);
                script.AddElement("hell", 4);
                script.AddElement("manghuan", 3);
                script.AddElement("mozu", 5);
                script.setSelectElement((int)m_eUICardRace);
                script.ShowGroup(OnClickCardRaceElement);
            }
            else
            {
                // isSelectProperty compares rune property ids 1 to 4 with the parsed Property of
                // the rune data.
                script.AddElement("all_qua", 0);
                script.AddElement("g_qua", 1);
                script.AddElement("w_qua", 2);
                script.AddElement("wi_qua", 3);
                script.AddElement("f_qua", 4);
                script.setSelectElement((int)m_eUIRuneProperty);
                script.ShowGroup(OnClickRunePropertyElement);
            }

        });
    }

    private void OnClickCardRaceElement(int id)
    {
        if (m_bIsEditCards)
        {
            m_eUICardRace = (Common.UICardRace)id;
            ReShowCardsRunes();
        }
    }

    private void OnClickRunePropertyElement(int id)
    {
        if (!m_bIsEditCards)
        {
            m_eUIRuneProperty = (Common.UIRuneProperty)id;
            ReShowCardsRunes();
        }
    }


    /// <summary>
    /// 重新显示卡牌和符文
    /// </summary>
    private void ReShowCardsRunes()
    {
        // Rebuilds at once, without the 0.5 second delay or the first-entry slot fill; once the
        // first fill has run, the equip marks come from the slot panels.
        ClearCardsRunes();
        if (m_bIsEditCards)
        {
            setUserCardsLoop();
        }
        else
        {
            setUserRunesLoop();
        }
    }


    /// <summary>
    /// 是否符合星级选择
    /// </summary>
    /// <param name="userID"></param>
    /// <returns></returns>
    private bool isSelectStar(string userID, bool isCard)
    {
        // An id missing from the database passes All but fails any specific star filter. Example:
        // filter 3 keeps an item whose Star is 3.
        if (isCard)
        {
            if (m_eCardUIStar == Common.UIStar.All)
            {
                return true;
            }
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userID);
            if (cardData == null) { return false; }
            if ((int)m_eCardUIStar == cardData.Star)
            {
                return true;
            }
        }
        else
        {
            if (m_eRuneUIStar == Common.UIStar.All)
            {
                return true;
            }
            RuneData rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
            if (rune == null) { return false; }
            if ((int)m_eRuneUIStar == rune.Star)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// 是否符合卡牌种族 筛选
    /// </summary>
    /// <param name="userID"></param>
    /// <returns></returns>
    private bool isSelectRace(string userID)
    {
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userID);
        // With All, every card passes except those whose Race is "98". With a specific race, a
        // missing card fails, and int.Parse throws on a non-numeric Race.
        if (m_eUICardRace == Common.UICardRace.All)
        {
            if (cardData != null && cardData.Race == "98")
                return false;
            return true;
        }
        if (cardData != null && (int.Parse(cardData.Race)) == (int)m_eUICardRace)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// 是否符合符文类别
    /// </summary>
    /// <param name="userID"></param>
    /// <returns></returns>
    private bool isSelectProperty(string userID)
    {
        // All is checked before the lookup, so with All even unknown rune ids pass.
        if (m_eUIRuneProperty == Common.UIRuneProperty.All)
        {
            return true;
        }
        RuneData rune = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
        if (rune != null && int.Parse(rune.Property) == (int)m_eUIRuneProperty)
        {
            return true;
        }
        return false;
    }



    /// <summary>
    /// When the loop settles with an element selected, shows the detail panel and, for cards with a
    /// copy limit, the equip count.
    /// </summary>
    private void OnDragFinished()
    {
        if (m_parentCardLoop.SelectCardObj != null)
        {
            OnGUISeeDetails(true);
            showEquipNum();
        }
    }

    public void OnGUISeeDetails(bool bShow)
    {
        m_objCardSeeDetails.SetActive(bShow);
        if (!bShow)
        {
            // Hiding the details also hides the equip-count label's parent; showing them does not
            // restore it, which is left to showEquipNum.
            m_lavelEquipNum.transform.parent.gameObject.SetActive(false);
        }
    }

    private void showEquipNum()
    {
        // In rune mode the selected object may lack a UICardElement, and then nothing is shown.
        UICardElement card = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
        if (card == null)
        {
            return;
        }
        UserCardInfo ucard = UserData.Instance.Cards.GetUserCardInfo(card.cardId);
        if (ucard != null)
        {
            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(ucard.CardId);
            if (cardData != null)
            {
                // Only limits of 1 or 2 are displayed; with one copy placed and MaxInDeck 2, the
                // label reads "1/2".
                if (cardData.MaxInDeck == 1 || cardData.MaxInDeck == 2)
                {
                    m_lavelEquipNum.transform.parent.gameObject.SetActive(true);
                    int num = m_UICardPlaceMain.getSameCardNum(cardData.CardId);
                    m_lavelEquipNum.text = num.ToString() + "/" + cardData.MaxInDeck.ToString();

                }
            }
        }



    }

    /// <summary>
    /// Opens the card or rune detail window according to the mode. For cards, a button press in
    /// that window refreshes the element's lock display. A user entry without database data does
    /// nothing, and a missing user entry logs a warning.
    /// </summary>
    private void OnGUIClickDefDetails()
    {
        if (m_parentCardLoop.SelectCardObj)
        {
            if (m_bIsEditCards)
            {
                var element = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                string id = element.cardId;

                UserCardInfo ucard = UserData.Instance.Cards.GetUserCardInfo(element.cardId);
                if (ucard != null)
                {
                    CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(ucard.CardId);
                    if (cardData != null)
                    {
                        TiptopCardRuneDetails.ShowUserCard(
                            id,
                            TiptopCardRuneDetails.ButtonType.None,
                            TiptopCardRuneDetails.ButtonType.None,
                            (TiptopCardRuneDetails.ButtonType btn) =>
                            {
                                element.updateLock();
                            });
                    }
                }
                else
                {
                    DebugLog.LogWarning("not find usercard...");
                }
            }
            else
            {
                var element = m_parentCardLoop.SelectCardObj.GetComponent<UIRuneElement>();
                string id = element.runeId;

                UserRuneInfo urune = UserData.Instance.Runes.GetUserRuneInfo(element.runeId);
                if (urune != null)
                {
                    RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(urune.RuneId);
                    if (runeData != null)
                    {
                        TiptopCardRuneDetails.ShowUserRune(
                            id,
                            TiptopCardRuneDetails.ButtonType.None,
                            TiptopCardRuneDetails.ButtonType.None,
                            null);
                    }
                }
                else
                {
                    DebugLog.LogWarning("not find userRune...");
                }

            }
        }
    }

 
 
    /// <summary>
    /// 点击卡牌事件
    /// </summary>
    /// <param name="id"></param>
    /// <param name="isEquip"></param>
    /// <returns></returns>
    public bool OnGUIClickCardEquip(string id, bool isEquip)
    {
        bool res = false;
        // The value -500 marks "not counted". It stays when the card is unknown or its MaxInDeck
        // is not 1 or 2, so neither the limit check nor the label update below applies.
        int sameNum = -500;
        UserCardInfo ucard = UserData.Instance.Cards.GetUserCardInfo(id);
        CardData cardInfo = null;
        if (ucard != null)
        {
            cardInfo = Singleton<CardDataBase>.Instance.GetCardForID(ucard.CardId);
            if (cardInfo != null)
            {
                if (cardInfo.MaxInDeck == 1 || cardInfo.MaxInDeck == 2)
                {
                    sameNum = m_UICardPlaceMain.getSameCardNum(cardInfo.CardId);
                }
            }
        }
        if (isEquip)
        {
            // sameNum counts the copies already placed before this change. Example: with MaxInDeck
            // 2 and two copies placed, the limit message shows "2" and the equip is refused.
            if (cardInfo != null && cardInfo.MaxInDeck > 0 && sameNum >= cardInfo.MaxInDeck)
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
                {
                    var script = layer.GetComponent<Alpha_MsgBox>();
                    script.Init("ui_peakArena_equipLimit", "dialog_sclose");
                    script.setFormatInfo(new string[] { cardInfo.MaxInDeck.ToString() });
                });
                return false;
            }
            res = m_UICardPlaceMain.EquipCard(id);
        }
        else
        {
            res = m_UICardPlaceMain.UnEquipCard(id);
        }

        // The label shows the count taken before the equip or unequip, whether or not the panel
        // call succeeded.
        if (sameNum > -1 && cardInfo != null)
        {
            m_lavelEquipNum.text = sameNum.ToString() + "/" + cardInfo.MaxInDeck.ToString();
        }
        return res;
    }

    /// <summary>
    /// Uses the same handler as a click. Only when the panel removed the card and cards are on
    /// screen is the loop element told it is unequipped: first by a required SendMessage to the
    /// loop, then by an optional broadcast to its children.
    /// </summary>
    private void OnGUIUnEquipCard(string id)
    {
        if (OnGUIClickCardEquip(id, false))
        {
            if (m_bIsEditCards)
            {
                CardLoop.EquipStruct picStruct = new CardLoop.EquipStruct();
                picStruct.id = id;
                picStruct.equip = false;

                m_parentCardLoop.SendMessage("OnEquipElement", picStruct, SendMessageOptions.RequireReceiver);
                m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    private void OnGUIUnEquipRune(string id)
    {
        if (OnGUIClickRuneEquip(id, false))
        {
            if (!m_bIsEditCards)
            {
                CardLoop.EquipStruct picStruct = new CardLoop.EquipStruct();
                picStruct.id = id;
                picStruct.equip = false;

                m_parentCardLoop.SendMessage("OnEquipElement", picStruct, SendMessageOptions.RequireReceiver);
                m_parentCardLoop.BroadcastMessage("OnGUIDownRuneEquip", id, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Runes have no copy limit here; the result is the slot panel's own success value.
    /// </summary>
    public bool OnGUIClickRuneEquip(string id, bool isEquip)
    {
        if (isEquip)
        {
           return m_UIRunePlaceMain.EquipRune(id);
        }
        else
        {
            return m_UIRunePlaceMain.UnEquipRune(id);
        }
    }


    #endregion

    static Action<UIMessageBox> ayy;

    /// <summary>
    /// Skips empty slots and sends each id through the single-item unequip handlers. Removal is
    /// asked of both slot panels, but loop elements are updated only for the side currently shown.
    /// </summary>
    private void OnClickUnequipAll()
    {
        string[] cards = m_UICardPlaceMain.GetEquipCards();
        foreach(string card in cards)
        {
            if (string.IsNullOrEmpty(card)) continue;
            OnGUIUnEquipCard(card);
        }
        cards = m_UIRunePlaceMain.GetEquipRunes();
        foreach (string card in cards)
        {
            if (string.IsNullOrEmpty(card)) continue;
            OnGUIUnEquipRune(card);
        }
    }
}
