/*
 * Edits one card and rune group for DevilTrialsConfigure. Init copies that script's per-group card
 * and rune ID lists and equips the current group's entries on the placement panels. After a
 * half-second delay it fills the scrolling CardLoop with the user's cards or runes, filtered by
 * star, race or property and ordered by the chosen sort. Equip and unequip go through
 * OnGUIClickCardEquip and OnGUIClickRuneEquip, which change only the placement panels.
 * NetSSetCardGroup writes the placed IDs back into the copied lists, sends them to the server and,
 * on success, hands them to m_Interface.Refresh.
 */
using Protocol;
using System.Collections.Generic;
using System;
using UnityEngine;


#region

public class DevilSetCardRune : UILayer
{
    public UICardPlaceMain m_UICardPlaceMain;
    public UIRunePlaceMain m_UIRunePlaceMain;

    public GameObject m_objCardElement;
    public GameObject m_objRuneElement;
    public GameObject m_objCardSeeDetails;

    public CardLoop m_parentCardLoop;
    public UILabel m_lavelEquipNum;

    private readonly bool m_bIsCreateNewGroud = false;

    /// <summary>
    /// True while the loop shows cards and false for runes; the sort and filter callbacks ignore
    /// choices for the kind not shown.
    /// </summary>
    bool m_bIsEditCards = true;

    private GameObject m_LastUI = null;
    int m_NowGroupId = 0;
    /// <summary>
    /// Set only when the delayed fill runs; together with m_bIsEditCards it lets OnGUIGetUserCards
    /// and OnGUIGetUserRunes skip rebuilding the kind already on screen.
    /// </summary>
    bool m_bLoaded = false;
    /// <summary>
    /// Server group-type keys, indexed like m_peakCard and m_peakRune, so m_NowGroupId must be a
    /// valid index into all three.
    /// </summary>
    string[] m_groupID;

    /// <summary>
    /// Per-group card ID lists owned by this layer: Init fills them with copies, and
    /// NetSSetCardGroup rewrites the current group before saving.
    /// </summary>
    public List<string>[] m_peakCard
    {
        get;
        private set;
    }

    public List<string>[] m_peakRune
    {
        get;
        private set;
    }

    DevilTrialsConfigure m_Interface;
    /// <summary>
    /// Last screen width seen by Update; starting at 0 makes the first frame apply a layout.
    /// </summary>
    int m_nWidthRecord;
    SelectGroup.OnClickElement m_OnClickSoftElement = null;
    Common.UICardSortType m_eUICardSortType = Common.UICardSortType.OrderByGetTime;
    Common.UIRuneSortType m_eUIRuneSortType = Common.UIRuneSortType.OrderByGetTime;
    Common.UIStar m_eCardUIStar = Common.UIStar.All;
    Common.UIStar m_eRuneUIStar = Common.UIStar.All;
    Common.UICardRace m_eUICardRace = Common.UICardRace.All;
    Common.UIRuneProperty m_eUIRuneProperty = Common.UIRuneProperty.All;

    /// <summary>
    /// Race a card must have to be listed; cards of race 5 are listed whatever this holds.
    /// </summary>
    int show_race;

    /// <summary>
    /// True until the first delayed fill finishes. While true, list highlighting comes from the
    /// stored group lists and the guide system receives its enter event.
    /// </summary>
    bool m_bIsFirstIn = true;

    /// <summary>
    /// Hooks drag-end handling and prepares both placement panels; the card panel gets the user's
    /// LeaderShip value.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        m_parentCardLoop.onFinished = OnDragFinished;
        m_UICardPlaceMain.Init(UserData.Instance.Info.LeaderShip);
        m_UIRunePlaceMain.Init();
    }

    /// <summary>
    /// Prepares editing of group nowGroupId. Each group list is rebuilt as a new List holding the
    /// script's IDs, so edits here leave script.peakCards and script.peakRunes as they were until
    /// Refresh. When the script has no lists, three empty groups are made. bShowCards picks which
    /// list the loop shows first.
    /// </summary>
    public void Init(bool bShowCards, int nowGroupId, DevilTrialsConfigure script, int race)
    {
        show_race = race;
        m_bLoaded = false;
        m_bIsEditCards = bShowCards;
        m_Interface = script;

        OnGUISeeDetails(false);
        
        m_NowGroupId = nowGroupId;
        
        if (script.peakCards != null)
            m_peakCard = new List<string>[script.peakCards.Length];
        else
            m_peakCard = new List<string>[3];
        
        for (int i = 0; i < m_peakCard.Length; ++i)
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

        if (script.peakRunes != null)
            m_peakRune = new List<string>[script.peakRunes.Length];
        else
            m_peakRune = new List<string>[3];

        for (int i = 0; i < m_peakRune.Length; ++i)
        {
            m_peakRune[i] = new List<string>();
            if (script.peakRunes != null)
            {
                for (int j = 0; j < script.peakRunes[i].Count; ++j)
                {
                    m_peakRune[i].Add(script.peakRunes[i][j]);
                }
            }
        }

        m_groupID = script.m_groupId;

        if (bShowCards)
            OnGUIGetUserCards();
        else
            OnGUIGetUserRunes();

        // Set after the list request, so the delayed fill scheduled above reads it as true and
        // treats its build as the first entry.
        m_bIsFirstIn = true;
    }

    /// <summary>
    /// Returns early when cards are already loaded and shown. Otherwise it clears the loop and
    /// switches to card mode. On first entry it also equips the stored group on the panels. The
    /// fill is deferred by 0.5 seconds, and m_bLoaded stays false until that fill runs.
    /// </summary>
    void OnGUIGetUserCards()
    {
        if (m_bLoaded && m_bIsEditCards)
            return;

        ClearCardsRunes();
        m_bIsEditCards = true;

        if (m_bIsFirstIn)
            setEquipCardsRunes();

        Invoke("InvokeOnGetUserCards", 0.5f);
    }

    /// <summary>
    /// Reached by name through Invoke, so renaming it breaks the delayed fill. Clearing
    /// m_bIsFirstIn afterwards makes later rebuilds highlight from the panel instead of the stored
    /// group.
    /// </summary>
    void InvokeOnGetUserCards()
    {
        m_bLoaded = true;
        setUserCardsLoop();

        if (m_bIsFirstIn)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterSetCard, m_parentCardLoop.m_CardLoopIWrapper);
        }
        m_bIsFirstIn = false;
    }
    /// <summary>
    /// Same flow as OnGUIGetUserCards for runes; the early return applies when runes are already
    /// loaded and shown.
    /// </summary>
    void OnGUIGetUserRunes()
    {
        if (m_bLoaded && !m_bIsEditCards)
            return;

        ClearCardsRunes();
        m_bIsEditCards = false;

        if (m_bIsFirstIn)
            setEquipCardsRunes();

        Invoke("InvokeOnGetUserRunes", 0.5f);
    }
    /// <summary>
    /// Also reached by name through Invoke; the guide event here is EnterSetRune.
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

    /// <summary>
    /// Reads the card and rune slot counts for the user's level and passes them to the panels. It
    /// then equips the current group's stored cards and runes in list order, stopping once the
    /// index passes the slot count.
    /// </summary>
    void setEquipCardsRunes()
    {
        int nLimitNum = UserInfo.CardSlotThatLevel(UserData.Instance.Info.Level);
        int nLimitLv = UserInfo.CardNextSlotLevel(UserData.Instance.Info.Level);
        m_UICardPlaceMain.setMaxEquipNum(nLimitNum, nLimitLv);
        if (!m_bIsCreateNewGroud)
        {
            for (int i = 0; i < m_peakCard[m_NowGroupId].Count; ++i)
            {
                if (i > nLimitNum)
                    break;
                m_UICardPlaceMain.EquipCard(m_peakCard[m_NowGroupId][i]);
            }
        }

        nLimitNum = UserInfo.RuneSlotThatLevel(UserData.Instance.Info.Level);
        m_UIRunePlaceMain.setMaxEquipNum(nLimitNum);
        if (!m_bIsCreateNewGroud)
        {
            for (int i = 0; i < m_peakRune[m_NowGroupId].Count; ++i)
            {
                if (i > nLimitNum)
                    break;
                m_UIRunePlaceMain.EquipRune(m_peakRune[m_NowGroupId][i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the card list. setCardSoft sets the sort key on UserData's card store before
    /// GetUserCardIDs is read. The Down sort types are walked from index 0 upward and all others
    /// from the last index down, so each up/down pair shares one key and differs only in walk
    /// direction.
    /// </summary>
    void setUserCardsLoop()
    {
        m_parentCardLoop.Init(OnGUIClickCardEquip, OnGUISeeDetails);

        setCardSoft();

        string[] ids = UserData.Instance.Cards.GetUserCardIDs();
        bool bIsOrderByUp = (m_eUICardSortType == Common.UICardSortType.OrderByAttackDown || m_eUICardSortType == Common.UICardSortType.OrderByCostDown ||
            m_eUICardSortType == Common.UICardSortType.OrderByHpDown || m_eUICardSortType == Common.UICardSortType.OrderByLevelDown);

        // Example: with 4 IDs and AttackDown, i runs 0,1,2,3 and stops at j = 4; with AttackUp it
        // runs 3,2,1,0 and stops at j = -1. An empty array ends at once in both directions because
        // i starts equal to j.
        int i = bIsOrderByUp ? 0 : ids.Length - 1;
        int j = bIsOrderByUp ? ids.Length : -1;
        while (i != j)
        {
            var cardInfo = UserData.Instance.Cards.GetUserCardInfo(ids[i]);
            // Each skip path must step i itself, because continue bypasses the step at the end of
            // the loop.
            if (cardInfo == null || cardInfo.BaseCard == null)
            {
                if (bIsOrderByUp)
                    ++i;
                else
                    --i;
                continue;
            }

            // Race is stored as a string and parsed here; race 5 passes whatever show_race is.
            if (int.Parse(cardInfo.BaseCard.Race) != show_race && int.Parse(cardInfo.BaseCard.Race) != 5)
            {
                if (bIsOrderByUp)
                    ++i;
                else
                    --i;
                continue;
            }

            // A card is listed only when no other group holds it and it passes the star and race
            // filters.
            if (!IsInCardGroup(ids[i]) && isSelectStar(cardInfo.CardId, true) && isSelectRace(cardInfo.CardId))
            {
                bool bDpwn = false;
                // On first entry the equipped mark comes from the saved group; afterwards it comes
                // from the placement panel, so unsaved equips stay marked after a re-sort or
                // filter change.
                if (m_bIsFirstIn)
                {
                    if (m_bIsCreateNewGroud)
                        bDpwn = false;
                    else
                        bDpwn = m_peakCard[m_NowGroupId].Contains(ids[i]);
                }
                else
                {
                    bDpwn = m_UICardPlaceMain.FindCard(ids[i]);
                }
                m_parentCardLoop.addCardElement(ids[i], cardInfo.Level, bDpwn, true);
            }

            if (bIsOrderByUp)
                ++i;
            else
                --i;

        }
        m_parentCardLoop.Recenter(true);

        // Sends the current card star and race filters to components under this object that define
        // these methods; RequireReceiver makes Unity log an error when none does.
        gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace, SendMessageOptions.RequireReceiver);

    }

    /// <summary>
    /// Rune version of setUserCardsLoop: only LevelDown and StarDown walk from index 0. Runes are
    /// filtered by star and property, but not by group membership, race or show_race.
    /// </summary>
    void setUserRunesLoop()
    {
        m_parentCardLoop.Init(OnGUIClickRuneEquip, OnGUISeeDetails);

        setRuneSoft();

        string[] ids = UserData.Instance.Runes.GetUserRuneIDs();

        bool bIsOrderByUp = (m_eUIRuneSortType == Common.UIRuneSortType.OrderByLevelDown || m_eUIRuneSortType == Common.UIRuneSortType.OrderByStarDown);

        int i = bIsOrderByUp ? 0 : ids.Length - 1;
        int j = bIsOrderByUp ? ids.Length : -1;
        while (i != j)
        {
            UserRuneInfo info = UserData.Instance.Runes.GetUserRuneInfo(ids[i]);
            if (isSelectStar(info.RuneId, false) && isSelectProperty(info.RuneId))
            {
                bool bDpwn = false;
                // First entry marks the current group's stored runes; later builds ask the rune
                // panel.
                if (m_bIsFirstIn)
                {
                    if (m_bIsCreateNewGroud)
                        bDpwn = false;
                    else
                        bDpwn = IsInRuneGroup(ids[i]);
                }
                else
                {
                    bDpwn = m_UIRunePlaceMain.FindRune(ids[i]);
                }
                m_parentCardLoop.addCardElement(ids[i], info.Level, bDpwn, true);
            }

            if (bIsOrderByUp)
                ++i;
            else
                --i;
        }
        m_parentCardLoop.Recenter(false);


        gameObject.BroadcastMessage("OnGUIStar", m_eRuneUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUIRuneProperty", m_eUIRuneProperty, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Checks every group except the current one, so a card placed in another group is hidden from
    /// this list while the current group's cards stay selectable.
    /// </summary>
    bool IsInCardGroup(string id)
    {

        for (var i = 0; i < m_peakCard.Length; i++)
        {
            if (i == m_NowGroupId) continue;

            if (m_peakCard[i].Contains(id))
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Looks only at the current group, so runes are not kept out of the list when another group
    /// holds them.
    /// </summary>
    bool IsInRuneGroup(string id)
    {

         return m_peakRune[m_NowGroupId].Contains(id);
    }

    /// <summary>
    /// Saves the current group. When placed cost exceeds AllCost, the guide gets LackOfCost, and
    /// the save stops only if the loop's guide became active; otherwise it goes on. The loading
    /// indicator starts before the request, and NetRSetCardGroup stops it.
    /// </summary>
    void NetSSetCardGroup()
    {

        if (m_UICardPlaceMain.NowCost > m_UICardPlaceMain.AllCost)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.LackOfCost, m_parentCardLoop.m_CardLoopIWrapper);
            if (m_parentCardLoop.m_bActivateGuide)
                return;
        }

        UISystem.Instance.StartLoading(this.gameObject);

        var req = new WWWForm();
        // Non-empty IDs are joined with underscores, so slots "c1", "", "c2" give "c1_c2"; the
        // same IDs replace the current group's list.
        string strCards = string.Empty;
        string[] listCard = m_UICardPlaceMain.GetEquipCards();
        if (listCard != null)
        {
            m_peakCard[m_NowGroupId].Clear();
            for (int i = 0; i < listCard.Length; ++i)
                if (!string.IsNullOrEmpty(listCard[i]))
                {
                    if (strCards != string.Empty)
                        strCards += "_";
                    strCards += listCard[i];
                    m_peakCard[m_NowGroupId].Add(listCard[i]);
                }
        }
        else
        {
            UISystem.Instance.OnLoadOK(this.gameObject);
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
            {

                var script = layer.GetComponent<Alpha_MsgBox>();
                script.Init("ui_peakArena_pleaseConfigureCards", "dialog_sclose");
            });

            // Returning here leaves the group as it was; the loading indicator is stopped above.
            // Runes are not touched on this path.
            return;
        }

        // The rune list is cleared and refilled before the request is sent; a null result from
        // GetEquipRunes leaves the group with no runes and sends an empty RuneIds.
        string strRunes = string.Empty;
        m_peakRune[m_NowGroupId].Clear();
        string[] listRune = m_UIRunePlaceMain.GetEquipRunes();
        if (listRune != null)
        {
            for (int i = 0; i < listRune.Length; ++i)
                if (!string.IsNullOrEmpty(listRune[i]))
                {
                    if (strRunes != string.Empty)
                        strRunes += "_";
                    strRunes += listRune[i];
                    m_peakRune[m_NowGroupId].Add(listRune[i]);
                }
        }

        // GroupType is the server key for the edited group, taken from the array that Init copied
        // from script.m_groupId.
        req.AddField("GroupType", m_groupID[m_NowGroupId]);
        req.AddField("CardIds", strCards);
        req.AddField("RuneIds", strRunes);

        GameServer.Instance.Request("bosstower.php?do=SetUserCardGroup", req, NetRSetCardGroup);
    }
    /// <summary>
    /// Stops the loading indicator in every case. Only on success are the edited lists handed to
    /// m_Interface.Refresh and the layer closed; on failure the layer stays open with its lists
    /// already rewritten.
    /// </summary>
    void NetRSetCardGroup(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (ret.Success)
        {
            m_Interface.Refresh(m_peakCard, m_peakRune, m_groupID);
            UISystem.Instance.Backward(this.gameObject);
        }
    }

    /// <summary>
    /// Empties the loop and hides the details panel together with the equip count background.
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

    /// <summary>
    /// Opens the sort picker with the options for the kind being shown and marks the current
    /// choice. Element ids are enum values, which the callbacks cast back.
    /// </summary>
    void OnGUIClickSoft()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup",  (layer) =>
        {
            var script = layer.GetComponent<SelectGroup>();
            if (m_bIsEditCards)
            {
                script.AddElement("cardArrange_1", (int)Common.UICardSortType.OrderByGetTime);
                script.AddElement("cardArrange_6", (int)Common.UICardSortType.OrderByAttackDown);
                script.AddElement("cardArrange_7", (int)Common.UICardSortType.OrderByHpDown);
                script.AddElement("cardArrange_8", (int)Common.UICardSortType.OrderByCostDown);
                script.AddElement("cardArrange_8_5", (int)Common.UICardSortType.OrderByLevelDown);
                script.AddElement("cardArrange_9", (int)Common.UICardSortType.OrderByAttackUp);
                script.AddElement("cardArrange_10", (int)Common.UICardSortType.OrderByHpUp);
                script.AddElement("cardArrange_2", (int)Common.UICardSortType.OrderByCostUp);
                script.AddElement("cardArrange_3", (int)Common.UICardSortType.OrderByLevelUp);
                script.setSelectElement((int)m_eUICardSortType);
                script.ShowGroup(OnClickCardSoftElement);
            }
            else
            {
                script.AddElement("cardArrange_1", (int)Common.UIRuneSortType.OrderByGetTime);
                script.AddElement("cardArrange_11", (int)Common.UIRuneSortType.OrderByStarDown);
                script.AddElement("cardArrange_12", (int)Common.UIRuneSortType.OrderByLevelDown);
                script.AddElement("cardArrange_4", (int)Common.UIRuneSortType.OrderByStarUp);
                script.AddElement("cardArrange_5", (int)Common.UIRuneSortType.OrderByLevelUp);
                script.setSelectElement((int)m_eUIRuneSortType);
                script.ShowGroup(OnClickRuneSoftElement);
            }
        });
    }

    /// <summary>
    /// Ignored if the layer has switched to runes; otherwise it stores the sort and rebuilds the
    /// list.
    /// </summary>
    void OnClickCardSoftElement(int id)
    {
        if (m_bIsEditCards)
        {
            m_eUICardSortType = (Common.UICardSortType)id;
            ReShowCardsRunes();
        }
    }

    /// <summary>
    /// Maps each up/down pair to one CardSortType, and setUserCardsLoop applies the direction
    /// through its walk. Any other value, including OrderByGetTime, sets the field back to
    /// OrderByGetTime.
    /// </summary>
    void setCardSoft()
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

    void OnClickRuneSoftElement(int id)
    {
        if (!m_bIsEditCards)
        {
            m_eUIRuneSortType = (Common.UIRuneSortType)id;
            ReShowCardsRunes();
        }
    }

    /// <summary>
    /// Rune version of setCardSoft with star and level pairs; other values fall back to
    /// OrderByGetTime.
    /// </summary>
    void setRuneSoft()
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
    /// Star picker shared by both kinds. Element ids 0 to 5 are cast to Common.UIStar, and the
    /// highlighted choice is the card or rune filter depending on the mode.
    /// </summary>
    void OnGUIClickStar()
    {

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup",  (layer) =>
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

    /// <summary>
    /// Writes the star filter of whichever kind is shown, then rebuilds the list.
    /// </summary>
    void OnClickStarElement(int id)
    {
        if (m_bIsEditCards)
            m_eCardUIStar = (Common.UIStar)id;
        else
            m_eRuneUIStar = (Common.UIStar)id;

        ReShowCardsRunes();
    }

    /// <summary>
    /// Element ids are compared with parsed race or property numbers in isSelectRace and
    /// isSelectProperty, so they must match those data values rather than menu order.
    /// </summary>
    void OnGUIClickRaceProperty()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup",  (layer) =>
        {
            var script = layer.GetComponent<SelectGroup>();
            if (m_bIsEditCards)
            {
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

    void OnClickCardRaceElement(int id)
    {
        if (m_bIsEditCards)
        {
            m_eUICardRace = (Common.UICardRace)id;
            ReShowCardsRunes();
        }
    }
    void OnClickRunePropertyElement(int id)
    {
        if (!m_bIsEditCards)
        {
            m_eUIRuneProperty = (Common.UIRuneProperty)id;
            ReShowCardsRunes();
        }
    }

    void ReShowCardsRunes()
    {
        ClearCardsRunes();

        if (m_bIsEditCards)
            setUserCardsLoop();
        else
            setUserRunesLoop();
    }

    /// <summary>
    /// For both kinds, the All filter passes everything. Otherwise base data must exist and its
    /// Star must equal the filter's integer value, so IDs with no data are dropped.
    /// </summary>
    bool isSelectStar(string userID, bool isCard)
    {
        if (isCard)
        {
            if (m_eCardUIStar == Common.UIStar.All)
                return true;

            CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userID);
            if (cardData == null)
                return false;

            if ((int)m_eCardUIStar == cardData.Star)
                return true;
        }
        else
        {
            if (m_eRuneUIStar == Common.UIStar.All)
                return true;

            RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
            if (runeData == null)
                return false;
            if ((int)m_eRuneUIStar == runeData.Star)
                return true;
        }

        return false;
    }

    /// <summary>
    /// With the All filter, every card passes except one whose race string is "98", and a card with
    /// no base data passes too. A specific race needs base data whose parsed race equals the filter
    /// value.
    /// </summary>
    bool isSelectRace(string userID)
    {
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userID);

        if (m_eUICardRace == Common.UICardRace.All)
        {
            if (cardData != null && cardData.Race == "98")
                return false;

            return true;
        }
        else if (cardData != null && int.Parse(cardData.Race) == (int)m_eUICardRace)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Rune data that is missing passes only under the All filter.
    /// </summary>
    bool isSelectProperty(string userID)
    {
        if (m_eUIRuneProperty == Common.UIRuneProperty.All)
            return true;

        RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(userID);
        if (runeData != null && int.Parse(runeData.Property) == (int)m_eUIRuneProperty)
            return true;

        return false;
    }

    /// <summary>
    /// After a drag stops on a selected element, shows the details panel and the copy count when
    /// that element is a card.
    /// </summary>
    void OnDragFinished()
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
        if (bShow == false)
        {
            //隐藏 数量显示 背景
            m_lavelEquipNum.transform.parent.gameObject.SetActive(bShow);
        }
    }

    /// <summary>
    /// Returns early when the selected element has no UICardElement. Only cards with MaxInDeck 1 or
    /// 2 show a count; with one copy placed and MaxInDeck 2 the label reads "1/2".
    /// </summary>
    void showEquipNum()
    {
        var uiElement = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
        if (uiElement == null) return;

        var cardInfo = UserData.Instance.Cards.GetUserCardInfo(uiElement.cardId);
        if (cardInfo != null)
        {
            var data = Singleton<CardDataBase>.Instance.GetCardForID(cardInfo.CardId);
            if (data != null)
            {
                if (data.MaxInDeck == 1 || data.MaxInDeck == 2)
                {
                    m_lavelEquipNum.transform.parent.gameObject.SetActive(true);
                    int nSameCardNum = m_UICardPlaceMain.getSameCardNum(data.CardId);
                    m_lavelEquipNum.text = nSameCardNum.ToString() + "/" + data.MaxInDeck.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Opens the details view for the selected loop element, reading UICardElement in card mode or
    /// UIRuneElement in rune mode; the card view's callback refreshes the element's lock display.
    /// </summary>
    void OnGUIClickDefDetails()
    {
        if (m_parentCardLoop.SelectCardObj)
        {
            if (m_bIsEditCards)
            {
                UICardElement element = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                string id = element.cardId;
                var cardInfo = UserData.Instance.Cards.GetUserCardInfo(element.cardId);
                if (cardInfo != null)
                {
                    CardData dataCard = Singleton<CardDataBase>.Instance.GetCardForID(cardInfo.CardId);
                    if (dataCard != null)
                    {
                        TiptopCardRuneDetails.ShowUserCard(id, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None,(btn)=>{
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
                UIRuneElement element = m_parentCardLoop.SelectCardObj.GetComponent<UIRuneElement>();
                string id = element.runeId;
                var runeInfo = UserData.Instance.Runes.GetUserRuneInfo(element.runeId);
                if (runeInfo != null)
                {
                    RuneData dataRune = Singleton<RuneDataBase>.Instance.GetRuneForID(runeInfo.RuneId);
                    if (dataRune != null)
                    { 
                        TiptopCardRuneDetails.ShowUserRune(id,TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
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
    /// Called by the loop when an element is equipped or unequipped. nSameCardNum stays at -500
    /// unless the card has MaxInDeck 1 or 2, in which case it holds the count already on the panel.
    /// Equipping is refused when that count has reached MaxInDeck: with MaxInDeck 2 and two copies
    /// placed, a message naming 2 appears and false is returned.
    /// </summary>
    public bool OnGUIClickCardEquip(string id, bool isEquip)
    {
        bool bResult = false;
        int nSameCardNum = -500;

        var cardInfo = UserData.Instance.Cards.GetUserCardInfo(id);
        CardData dataCard = null;
        if (cardInfo != null)
        {
            dataCard = Singleton<CardDataBase>.Instance.GetCardForID(cardInfo.CardId);
            if (dataCard != null)
            {
                if (dataCard.MaxInDeck == 1 || dataCard.MaxInDeck == 2)
                {
                    nSameCardNum = m_UICardPlaceMain.getSameCardNum(dataCard.CardId);
                }
            }
        }

        if (isEquip)
        {
            if (dataCard.MaxInDeck > 0 && nSameCardNum >= dataCard.MaxInDeck)
            {
                UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox",  (layer) =>
                {
                    var script = layer.GetComponent<Alpha_MsgBox>();
                    script.Init("ui_peakArena_equipLimit", "dialog_sclose");
                    script.setFormatInfo(new string[] { dataCard.MaxInDeck.ToString() });
                });

                return false;
            }
            bResult = m_UICardPlaceMain.EquipCard(id);
        }
        else
        {
            bResult = m_UICardPlaceMain.UnEquipCard(id);
        }

        // The label changes only when a count was taken, that is, for cards limited to 1 or 2
        // copies.
        if (nSameCardNum > -1 && dataCard != null)
        {
            m_lavelEquipNum.text = nSameCardNum.ToString() + "/" + dataCard.MaxInDeck.ToString();
        }

        return bResult;
    }

    /// <summary>
    /// Unequips through the same path as the loop. Only in card mode does it then tell the loop and
    /// its elements, so their equipped marks clear; otherwise only the panel changes.
    /// </summary>
    void OnGUIUnEquipCard(string id)
    {
        if (OnGUIClickCardEquip(id, false) && m_bIsEditCards)
        {
            var msg = new CardLoop.EquipStruct();
            msg.id = id;
            msg.equip = false;
            m_parentCardLoop.SendMessage("OnEquipElement", msg, SendMessageOptions.RequireReceiver);
            m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Rune version of OnGUIUnEquipCard: the loop is told only while runes are shown.
    /// </summary>
    void OnGUIUnEquipRune(string id)
    {
        if (OnGUIClickRuneEquip(id, false) && !m_bIsEditCards)
        {
            var msg = new CardLoop.EquipStruct();
            msg.id = id;
            msg.equip = false;
            m_parentCardLoop.SendMessage("OnEquipElement", msg, SendMessageOptions.RequireReceiver);
            m_parentCardLoop.BroadcastMessage("OnGUIDownRuneEquip", id, SendMessageOptions.DontRequireReceiver);
        }
    }

    /// <summary>
    /// Both equip and unequip go straight to the rune panel, with no copy limit checked here.
    /// </summary>
    public bool OnGUIClickRuneEquip(string id, bool isEquip)
    {
        if (isEquip)
            return m_UIRunePlaceMain.EquipRune(id);

        return m_UIRunePlaceMain.UnEquipRune(id);
    }


    public GameObject LastUI
    {
        get { return m_LastUI; }
        set { m_LastUI = value; }
    }

    /// <summary>
    /// Unequips every placed card and rune. The loop is updated only for the kind currently shown,
    /// because OnGUIUnEquipCard and OnGUIUnEquipRune check the mode.
    /// </summary>
    void OnClickUnequipAll()
    {
        // card
        string[] equipCards = m_UICardPlaceMain.GetEquipCards();
        foreach (var cardId in equipCards)
        {
            if (string.IsNullOrEmpty(cardId)) continue;
            OnGUIUnEquipCard(cardId);
        }
        // rune
        string[] equipRunes = m_UIRunePlaceMain.GetEquipRunes();
        foreach (var runeId in equipRunes)
        {
            if (string.IsNullOrEmpty(runeId)) continue;
            OnGUIUnEquipRune(runeId);
        }
    }


    /// <summary>
    /// Lays out both panels again only when the screen width changes.
    /// </summary>
    void Update()
    {
        base.Update();
        if (Screen.width != m_nWidthRecord)
        {
            m_nWidthRecord = Screen.width;
            // The 0.59375 threshold lies midway between the 16:9 and 16:10 ratios: 1920x1080 gives
            // 0.5625 and scale 1, while 1280x800 gives 0.625 and scale 0.9.
            float rate = (float)Screen.height / Screen.width;
            rate = rate > 0.59375f ? 0.9f : 1f;   // 16:9  0.5625f  //16:10  0.625f
            m_UICardPlaceMain.ChangeLayout(rate);
            m_UIRunePlaceMain.ChangeLayout(rate);
        }
    }
}
#endregion
