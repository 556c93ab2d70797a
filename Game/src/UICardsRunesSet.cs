/*
 * Drives the screen where the player equips owned cards or runes into a card group and saves the
 * group to the server. Init picks cards or runes mode and asks UserData for the owned list. On a
 * successful response, after a half-second Invoke delay, the owned ids are filtered by star and by
 * race or property, walked in an order set by the sort choice, and added to the shared CardLoop,
 * each flagged when it is already held. Clicks in the loop call back into the equip methods, which
 * update UICardPlaceMain or UIRunePlaceMain. NetSSetCardGroup joins the equipped ids and posts
 * them, and a successful reply stores the returned group id as the default and leaves the screen.
 */
using System;
using UnityEngine;

public class UICardsRunesSet : UILayer
{
    public UICardPlaceMain m_UICardPlaceMain;   // 我的牌组
    public UIRunePlaceMain m_UIRunePlaceMain;   // 我的符文
    public GameObject m_objCardElement;    // 我拥有的牌
    public GameObject m_objRuneElement;    // 我拥有的符文
    public GameObject m_objCardSeeDetails; // 查看卡牌详细信息
    /// <summary>
    /// One scrolling list serves both cards and runes; it is cleared and re-initialised with the
    /// matching callbacks whenever the mode or a filter changes.
    /// </summary>
    public CardLoop m_parentCardLoop;

    /// <summary>
    /// Its parent object is shown only while a centred card has MaxInDeck of 1 or 2.
    /// </summary>
    public UILabel m_lavelEquipNum;  // 装备数量, 限制装备型卡牌数量
    /// <summary>
    /// When true, no ids are prefilled from the default group, the save sends
    /// UserCardGroups.m_strTmpName instead of a GroupId, and a successful save resets it to false.
    /// </summary>
    private bool m_bIsCreateNewGroud;
    private GameObject m_LastUI;
    /// <summary>
    /// Sent as GroupId when an existing group is saved; Init sets it after starting the request.
    /// </summary>
    private string m_strNowGroupId;
    /// <summary>
    /// Set once a load completes; together with m_bIsEditCards it lets a repeat request for the
    /// same mode return early. Init resets it so entering the screen always loads.
    /// </summary>
    private bool m_bLoaded = false;

    /// <summary>
    /// True while the loop shows cards and false for runes; every sort, filter and equip callback
    /// checks it to pick the matching state.
    /// </summary>
    private bool m_bIsEditCards = true;
    /// <summary>
    /// True until the first load finishes; while set, slots are prefilled and held flags come from
    /// the saved default group rather than from the place panels.
    /// </summary>
    private bool m_bIsFirstIn = true;
    /// <summary>
    /// Screen width used by the last layout pass, so Update rescales only when the width changes;
    /// the starting value of 0 forces a first pass.
    /// </summary>
    private int m_nWidthRecord = 0;
    private SelectGroup.OnClickElement m_OnClickSoftElement;

    /// <summary>
    /// Sent as the Type field of the save request.
    /// </summary>
    private int m_GroupType;

    // 卡牌组 排序类型
    private Common.UICardSortType m_eUICardSortType = Common.UICardSortType.OrderByGetTime;
    /// <summary>
    /// Sort and filter choices are kept separately for cards and runes, so switching modes keeps
    /// each mode's own choices.
    /// </summary>
    private Common.UIRuneSortType m_eUIRuneSortType = Common.UIRuneSortType.OrderByGetTime;      
    private Common.UIStar m_eCardUIStar = Common.UIStar.All;
    private Common.UIStar m_eRuneUIStar = Common.UIStar.All;
    private Common.UICardRace m_eUICardRace = Common.UICardRace.All;
    private Common.UIRuneProperty m_eUIRuneProperty = Common.UIRuneProperty.All;

    /// <summary>
    /// Hooks the end of a drag in the loop to show details and sets up both place panels; the card
    /// panel receives the player's LeaderShip value.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;

        m_parentCardLoop.onFinished = OnDragFinished;

        m_UICardPlaceMain.Init(UserData.Instance.Info.LeaderShip);
        m_UIRunePlaceMain.Init();

    }

    /// <summary>
    /// Entry point for the screen. It resets m_bLoaded so the request below always goes out, and it
    /// sets m_bIsFirstIn so the first load prefills the slots.
    /// </summary>
    public void Init(bool bShowCards, string nowGroupId,int type)
    {
        m_bLoaded = false;

        // 注意！有可能是装备界面进入的...
        m_bIsEditCards = bShowCards;
        m_GroupType = type;

        // Hides any details panel and equip-count label left over from a previous visit.
        OnGUISeeDetails(false);

        m_bIsFirstIn = true;
        if (bShowCards)
            RequestUserCards();
        else
            RequestUserRunes();

        m_strNowGroupId = nowGroupId;
    }

    #region 请求卡牌
    /// <summary>
    /// Starts the loading spinner, clears the loop, switches to cards mode and requests the owned
    /// cards; the list itself is built later, when the response arrives.
    /// </summary>
    private void RequestUserCards()
    {
        // Skips the request when cards are already loaded and cards are still the mode on show.
        if (m_bLoaded && m_bIsEditCards)      // 已经加载过 不用再加载
            return;
        // 请求数据.
        UISystem.Instance.StartLoading(gameObject);

        ClearCardsRunes();
        m_bIsEditCards = true;

        // Slots are filled only on first entry, so later reloads keep the equips made during this
        // visit.
        if (m_bIsFirstIn)
            setEquipCardsRunes();

        // 先请求数据 拿到数据后 放入Loop
        UserData.Instance.RequestUserCards();
    }

    /// <summary>
    /// On a network error or failure, stops the spinner and goes back; otherwise the list is built
    /// after a 0.5 second delay through the method named in Invoke.
    /// </summary>
    private void OnGetUserCards(GameServer.Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // 其他操作..
        Invoke("InvokeOnGetUserCards", 0.5f);   // 延时处理
    }

    /// <summary>
    /// Finishes a card load: stops the spinner, marks the data as loaded and builds the list. Only
    /// on first entry does it raise the guide event with the loop's wrapper.
    /// </summary>
    void InvokeOnGetUserCards()
    {
        UISystem.Instance.OnLoadOK(gameObject);

        m_bLoaded = true;                         // 请求完成
        setUserCardsLoop();

        if (m_bIsFirstIn)
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterSetCard, m_parentCardLoop.m_CardLoopIWrapper);

        // Cleared only here, after the list is built, so setUserCardsLoop above still reads held
        // flags from the default group.
        m_bIsFirstIn = false;
    }
    #endregion 请求卡牌

    #region 请求符文
    /// <summary>
    /// Rune counterpart of RequestUserCards, skipped when runes are already loaded and the mode is
    /// still runes.
    /// </summary>
    private void RequestUserRunes()
    {
        if (m_bLoaded && !m_bIsEditCards)      // 已经加载过 不用再加载
            return;

        // 请求数据(符文)
        UISystem.Instance.StartLoading(gameObject);

        ClearCardsRunes();
        m_bIsEditCards = false;

        if (m_bIsFirstIn)
            setEquipCardsRunes();

        UserData.Instance.RequestUserRunes();
    }

    /// <summary>
    /// Same failure handling as the card response; success defers to InvokeOnGetUserRunes.
    /// </summary>
    private void OnGetUserRunes(GameServer.Response ret)
    {
        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // 其他操作..
        Invoke("InvokeOnGetUserRunes", 0.5f);   // 延时处理
    }

    void InvokeOnGetUserRunes()
    {
        UISystem.Instance.OnLoadOK(gameObject);

        m_bLoaded = true;                         // 请求完成
        setUserRunesLoop();

        if (m_bIsFirstIn)
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterSetRune, m_parentCardLoop.m_CardLoopIWrapper);

        m_bIsFirstIn = false;
    }
    #endregion 请求符文

    /// <summary>
    /// Applies the slot counts unlocked at the player's level to both panels. Unless a new group is
    /// being made, it also equips the card and rune ids of the default group. The card panel
    /// receives both the slot count and the level at which the next slot opens.
    /// </summary>
    private void setEquipCardsRunes()
    {
        // 设置可以装备位置
        int num = UserInfo.CardSlotThatLevel(UserData.Instance.Info.Level);
        int nextLevel = UserInfo.CardNextSlotLevel(UserData.Instance.Info.Level);
        m_UICardPlaceMain.setMaxEquipNum(num, nextLevel);
        // 已经装备的卡牌
        if (m_bIsCreateNewGroud == false)           // 如果是创建新的卡牌库 就没有已装备
        {
            // Reads the group named by Info.DefaultGroup, not m_strNowGroupId.
            string[] cardIds = UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).GetUserCardIDs();
            for (int i = 0; i < cardIds.Length; i++)
            {
                m_UICardPlaceMain.EquipCard(cardIds[i]);
            }
        }

        num = UserInfo.RuneSlotThatLevel(UserData.Instance.Info.Level);
        m_UIRunePlaceMain.setMaxEquipNum(num);
        // 已经装备的卡牌
        if (m_bIsCreateNewGroud == false)           // 如果是创建新的卡牌库 就没有已装备
        {
            string[] runeIds = UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup).GetUserRuneIDs();
            for (int i = 0; i < runeIds.Length; i++)
            {
                m_UIRunePlaceMain.EquipRune(runeIds[i]);
            }
        }
    }

    /// <summary>
    /// Rebuilds the card list. It re-initialises the loop with the card callbacks, sets the sort
    /// key in UserData, then walks the owned ids and adds each one that passes the star and race
    /// filters.
    /// </summary>
    private void setUserCardsLoop()
    {
        // 设置Loop
        m_parentCardLoop.Init(OnGUIClickCardEquip, OnGUISeeDetails);

        // card的排序类型
        setCardSoft();

        string[] arrayID = UserData.Instance.Cards.GetUserCardIDs();

        // setCardSoft passes only a key to UserData, so the direction comes from the walk order
        // here: the Down types walk from the front and every other type walks from the back. For 3
        // ids, a Down type visits 0,1,2, while Up or get-time visits 2,1,0.
        bool bForward = m_eUICardSortType == Common.UICardSortType.OrderByAttackDown
            || m_eUICardSortType == Common.UICardSortType.OrderByCostDown
            || m_eUICardSortType == Common.UICardSortType.OrderByHpDown
            || m_eUICardSortType == Common.UICardSortType.OrderByLevelDown;

        int start = bForward ? 0 : arrayID.Length - 1;
        int end = bForward ? arrayID.Length : -1;

        UserCardGroup nowCardGroup = UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup);
        // start steps toward end one at a time. An empty array never enters the loop because start
        // already equals end (0 and 0, or -1 and -1).
        while (start != end)
        {
            UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(arrayID[start]);
            if (userCardInfo != null && isSelectStar(userCardInfo.CardId, true) && isSelectRace(userCardInfo.CardId))
            {
                bool bHave = false;
                // On first entry the held flag comes from the saved default group; afterwards it
                // comes from the card panel, which reflects equips made in this session.
                if (m_bIsFirstIn)
                {
                    if (m_bIsCreateNewGroud)
                        bHave = false;
                    else
                        bHave = nowCardGroup.GetUserCardInfo(arrayID[start]) != null;
                }
                else
                {
                    bHave = m_UICardPlaceMain.FindCard(arrayID[start]);
                }
                m_parentCardLoop.addCardElement(arrayID[start], userCardInfo.Level, bHave, true);
            }
            if (bForward)
                start++;
            else
                start--;
        }

        m_parentCardLoop.Recenter(true);
        // Tells the filter buttons under this object the current choices; RequireReceiver makes
        // Unity log an error if no component handles the message.
        gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Rune counterpart of setUserCardsLoop: it filters by star and property and reads held flags
    /// from the rune panel.
    /// </summary>
    private void setUserRunesLoop()
    {
        // 设置Loop
        m_parentCardLoop.Init(OnGUIClickRuneEquip, OnGUISeeDetails);

        // rune的排序类型
        setRuneSoft();

        string[] arrayID = UserData.Instance.Runes.GetUserRuneIDs();

        // Only the two Down types walk forward; the Up types and get-time walk from the last id.
        bool bForward = m_eUIRuneSortType == Common.UIRuneSortType.OrderByLevelDown || m_eUIRuneSortType == Common.UIRuneSortType.OrderByStarDown;

        int start = bForward ? 0 : arrayID.Length - 1;
        int end = bForward ? arrayID.Length : -1;

        UserCardGroup nowCardGroup = UserData.Instance.CardGroup.GetUserCardGroup(UserData.Instance.Info.DefaultGroup);
        while (start != end)
        {
            UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(arrayID[start]);
            if (isSelectStar(userRuneInfo.RuneId, false) && isSelectProperty(userRuneInfo.RuneId))
            {
                bool bHave = false;
                if (m_bIsFirstIn)
                {
                    if (m_bIsCreateNewGroud)
                        bHave = false;
                    else
                        bHave = nowCardGroup.GetUserRuneInfo(arrayID[start]) != null;
                }
                else
                {
                    bHave = m_UIRunePlaceMain.FindRune(arrayID[start]);
                }

                m_parentCardLoop.addCardElement(arrayID[start], userRuneInfo.Level, bHave, true);
            }
            if (bForward)
                start++;
            else
                start--;
        }

        m_parentCardLoop.Recenter(false);
        gameObject.BroadcastMessage("OnGUIStar", m_eRuneUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUIRuneProperty", m_eUIRuneProperty, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Saves the equipped cards and runes as the group. If NowCost exceeds AllCost, the LackOfCost
    /// guide event is raised, and the save stops only when the loop's guide flag is set; otherwise
    /// it continues.
    /// </summary>
    private void NetSSetCardGroup()
    {
        // 队伍消耗超过上限
        if (m_UICardPlaceMain.NowCost > m_UICardPlaceMain.AllCost)
        {
            Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.LackOfCost, m_parentCardLoop.m_CardLoopIWrapper);
            if (m_parentCardLoop.m_bActivateGuide)
                return;
        }

        // 请求数据.
        UISystem.Instance.StartLoading(gameObject);
        WWWForm form = new WWWForm();

        // Empty slot entries are skipped and the ids are joined with underscores; for example,
        // slots a, empty, b give "a_b".
        string CardIDs = string.Empty;
        string[] arrayCards = m_UICardPlaceMain.GetEquipCards();
        if (arrayCards != null)
        {
            for (int i = 0; i < arrayCards.Length; i++)
            {
                if (!string.IsNullOrEmpty(arrayCards[i]))
                {
                    if (CardIDs != string.Empty) CardIDs += "_";
                    CardIDs += arrayCards[i];
                }
            }
        }
        string RuneIDs = string.Empty;
        string[] arrayRunes = m_UIRunePlaceMain.GetEquipRunes();
        if (arrayRunes != null)
        {
            for (int i = 0; i < arrayRunes.Length; i++)
            {
                if (!string.IsNullOrEmpty(arrayRunes[i]))
                {
                    if (RuneIDs != string.Empty) RuneIDs += "_";
                    RuneIDs += arrayRunes[i];
                }
            }
        }

        form.AddField("Type", m_GroupType);
        form.AddField("Cards", CardIDs);

        // An existing group sends its id and, if it has one, its stored name. A new group sends
        // only the temporary name, and the reply may carry the new GroupId.
        if (m_bIsCreateNewGroud == false)
        {
            form.AddField("GroupId", m_strNowGroupId);
            UserCardGroup ucGroup = UserData.Instance.CardGroup.GetUserCardGroup(m_strNowGroupId);
            if (ucGroup != null && !string.IsNullOrEmpty(ucGroup.Name))
            {
                form.AddField("Name", ucGroup.Name);
            }
        }
        else
            form.AddField("Name", UserCardGroups.m_strTmpName);

        form.AddField("Runes", RuneIDs);

        GameServer.Instance.Request("card.php?do=SetCardGroup", form, NetRSetCardGroup);
    }

    // 设置队伍回调函数
    void GuideFinish_SettingCard(bool complete)
    {
        // Acts only on a completed guide step, then sends three EditLostPoint requests with
        // LostPoint values 8, 9 and 10 and ignores their replies.
        if (!complete)
            return;

        WWWForm form = new WWWForm();
        form.AddField("LostPoint", "8");
        GameServer.Instance.Request("user.php?do=EditLostPoint", form, null);
        form.AddField("LostPoint", "9");
        GameServer.Instance.Request("user.php?do=EditLostPoint", form, null);
        form.AddField("LostPoint", "10");
        GameServer.Instance.Request("user.php?do=EditLostPoint", form, null);
    }

    /// <summary>
    /// Stops the spinner in every case. Only on success does it clear the new-group flag, adopt a
    /// returned GroupId as the default group and leave the screen; a failed save stays on the
    /// screen.
    /// </summary>
    private void NetRSetCardGroup(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        if (ret.Success)
        {
            m_bIsCreateNewGroud = false;

            if (ret.Body.Contains("data") && ret.Data.Contains("GroupId")) //设置出战
            {
                UserData.Instance.Info.DefaultGroup = ret.Data["GroupId"].ToString();
            }

            UISystem.Instance.Backward(gameObject);
        }
    }

    #region Cards OnGUI
    /// <summary>
    /// Called before every rebuild so that stale entries and details do not remain.
    /// </summary>
    private void ClearCardsRunes()
    {
        m_parentCardLoop.Clear();
        OnGUISeeDetails(false);
    }

    private void OnGUICancel()
    {
        UISystem.Instance.Backward(gameObject);
    }

    /// <summary>
    /// Opens the shared selection box with the sort choices for the current mode, marks the active
    /// choice and routes the pick to the card or rune handler.
    /// </summary>
    private void OnGUIClickSoft()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
        {
            SelectGroup selectGroup = layer.GetComponent<SelectGroup>();

            // 在这里把要是显示的加入..
            if (m_bIsEditCards)
            {
                selectGroup.AddElement("cardArrange_1", (int)Common.UICardSortType.OrderByGetTime);
                selectGroup.AddElement("cardArrange_6", (int)Common.UICardSortType.OrderByAttackUp);
                selectGroup.AddElement("cardArrange_7", (int)Common.UICardSortType.OrderByAttackDown);
                selectGroup.AddElement("cardArrange_8", (int)Common.UICardSortType.OrderByHpUp);
                selectGroup.AddElement("cardArrange_8_5", (int)Common.UICardSortType.OrderByHpDown);
                selectGroup.AddElement("cardArrange_9", (int)Common.UICardSortType.OrderByCostUp);
                selectGroup.AddElement("cardArrange_10", (int)Common.UICardSortType.OrderByCostDown);
                selectGroup.AddElement("cardArrange_2", (int)Common.UICardSortType.OrderByLevelUp);
                selectGroup.AddElement("cardArrange_3", (int)Common.UICardSortType.OrderByLevelDown);

                selectGroup.setSelectElement((int)m_eUICardSortType);// 将已经选择过的加入..
                selectGroup.ShowGroup(OnClickCardSoftElement);
            }
            else
            {
                selectGroup.AddElement("cardArrange_1", (int)Common.UIRuneSortType.OrderByGetTime);
                selectGroup.AddElement("cardArrange_11", (int)Common.UIRuneSortType.OrderByStarUp);
                selectGroup.AddElement("cardArrange_12", (int)Common.UIRuneSortType.OrderByStarDown);
                selectGroup.AddElement("cardArrange_4", (int)Common.UIRuneSortType.OrderByLevelUp);
                selectGroup.AddElement("cardArrange_5", (int)Common.UIRuneSortType.OrderByLevelDown);

                selectGroup.setSelectElement((int)m_eUIRuneSortType);// 将已经选择过的加入..
                selectGroup.ShowGroup(OnClickRuneSoftElement);
            }
        });
    }

    /// <summary>
    /// Ignored unless cards are on show; otherwise it stores the choice and rebuilds the list from
    /// the loaded data.
    /// </summary>
    private void OnClickCardSoftElement(int id)
    {
        if (m_bIsEditCards)
        {
            m_eUICardSortType = (Common.UICardSortType)id;
            ReShowCardsRunes();
        }
    }

    /// <summary>
    /// Maps each Up/Down pair to one UserData sort key. Any other value falls back to get-time, and
    /// that fallback is written back so the walk in setUserCardsLoop matches it.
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
    #endregion Cards OnGUI
    #region Runes OnGUI
    /// <summary>
    /// Ignored unless runes are on show; otherwise it stores the choice and rebuilds.
    /// </summary>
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
    /// becomes get-time.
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
    #endregion Runes OnGUI

    #region 稀有度
    /// <summary>
    /// The star choices are the same in both modes, but the marked choice and the stored result
    /// follow the current mode.
    /// </summary>
    private void OnGUIClickStar()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
        {
            SelectGroup selectGroup = layer.GetComponent<SelectGroup>();

            // 在这里把要是显示的加入..
            selectGroup.AddElement("allStartLv", (int)Common.UIStar.All);
            selectGroup.AddElement("startLv_1", (int)Common.UIStar.Star_1);
            selectGroup.AddElement("startLv_2", (int)Common.UIStar.Star_2);
            selectGroup.AddElement("startLv_3", (int)Common.UIStar.Star_3);
            selectGroup.AddElement("startLv_4", (int)Common.UIStar.Star_4);
            selectGroup.AddElement("startLv_5", (int)Common.UIStar.Star_5);

            if (m_bIsEditCards)
                selectGroup.setSelectElement((int)m_eCardUIStar); // 将已经选择过的加入..
            else
                selectGroup.setSelectElement((int)m_eRuneUIStar); // 将已经选择过的加入..
            selectGroup.ShowGroup(OnClickStarElement);
        });
    }

    private void OnClickStarElement(int id)
    {
        if (m_bIsEditCards)
            m_eCardUIStar = (Common.UIStar)id;
        else
            m_eRuneUIStar = (Common.UIStar)id;
        ReShowCardsRunes();
    }
    #endregion 稀有度

    #region 种族 & 性格
    /// <summary>
    /// Offers race choices in cards mode and property choices in runes mode, each with its own
    /// handler.
    /// </summary>
    private void OnGUIClickRaceProperty()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", delegate(UIMessageBox layer)
        {
            SelectGroup selectGroup = layer.GetComponent<SelectGroup>();

            // 在这里把要是显示的加入..
            if (m_bIsEditCards)
            {
                selectGroup.AddElement("all_races", (int)Common.UICardRace.All);
                selectGroup.AddElement("kindom", (int)Common.UICardRace.KingDom);
                selectGroup.AddElement("senlin", (int)Common.UICardRace.ShenLin);
                selectGroup.AddElement("hell", (int)Common.UICardRace.Hell);
                selectGroup.AddElement("manghuan", (int)Common.UICardRace.MangHuan);
                selectGroup.AddElement("mozu", (int)Common.UICardRace.MoZu);

                selectGroup.setSelectElement((int)m_eUICardRace); // 将已经选择过的加入..
                selectGroup.ShowGroup(OnClickCardRaceElement);
            }
            else
            {
                selectGroup.AddElement("all_qua", (int)Common.UIRuneProperty.All);
                selectGroup.AddElement("g_qua", (int)Common.UIRuneProperty.Good);
                selectGroup.AddElement("w_qua", (int)Common.UIRuneProperty.Bad);
                selectGroup.AddElement("wi_qua", (int)Common.UIRuneProperty.Weird);
                selectGroup.AddElement("f_qua", (int)Common.UIRuneProperty.Fly);

                selectGroup.setSelectElement((int)m_eUIRuneProperty);
                selectGroup.ShowGroup(OnClickRunePropertyElement);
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
    #endregion 种族 & 性格

    #region 卡牌显示
    /// <summary>
    /// Rebuilds from the data already held in UserData without a server request; it runs after each
    /// sort or filter change.
    /// </summary>
    private void ReShowCardsRunes()
    {
        ClearCardsRunes();
        if (m_bIsEditCards)
            setUserCardsLoop();
        else
            setUserRunesLoop();
    }

    /// <summary>
    /// Passes everything when the filter is All. Otherwise it looks the id up in the card or rune
    /// table and compares the enum's int value with Star; an id missing from the table fails.
    /// Example: Star_3 keeps a card only if (int)Star_3 equals its Star.
    /// </summary>
    private bool isSelectStar(string userID, bool isCard)
    {
        if (isCard)
        {
            if (m_eCardUIStar == Common.UIStar.All)
                return true;

            CardData cardData = CardDataBase.Instance.GetCardForID(userID);
            if (cardData == null) return false;
            if ((int)m_eCardUIStar == cardData.Star)
                return true;
        }
        else
        {
            if (m_eRuneUIStar == Common.UIStar.All)
                return true;

            RuneData card = RuneDataBase.Instance.GetRuneForID(userID);
            if (card == null) return false;
            if ((int)m_eRuneUIStar == card.Star)
                return true;
        }

        return false;
    }

    /// <summary>
    /// Unlike the other filters, All still requires the id to exist in the card table. Race is
    /// stored as a string and is parsed with int.Parse before being compared with the enum value.
    /// </summary>
    private bool isSelectRace(string userID)
    {
        CardData cardData = CardDataBase.Instance.GetCardForID(userID);
        if (m_eUICardRace == Common.UICardRace.All)
            return cardData != null;

        if (cardData != null && int.Parse(cardData.Race) == (int)m_eUICardRace)
            return true;

        return false;
    }

    /// <summary>
    /// All passes even an id missing from the rune table; otherwise the parsed Property must equal
    /// the enum value.
    /// </summary>
    private bool isSelectProperty(string userID)
    {
        if (m_eUIRuneProperty == Common.UIRuneProperty.All)
            return true;

        RuneData card = RuneDataBase.Instance.GetRuneForID(userID);
        if (card != null && int.Parse(card.Property) == (int)m_eUIRuneProperty)
            return true;

        return false;
    }
    #endregion 卡牌显示

    #region 查看卡牌详细信息
    /// <summary>
    /// When a drag ends with an element centred, shows its details and, for a limited card, its
    /// equip count.
    /// </summary>
    private void OnDragFinished()
    {
        if (m_parentCardLoop.SelectCardObj != null) // 显示正中心的卡牌的信息
        {
            OnGUISeeDetails(true);
            showEquipNum();
        }
    }

    /// <summary>
    /// Hiding also hides the equip-count label's parent; showing does not reveal it, because
    /// showEquipNum does that for limited cards only.
    /// </summary>
    public void OnGUISeeDetails(bool bShow)
    {
        m_objCardSeeDetails.SetActive(bShow);
        if (!bShow) m_lavelEquipNum.transform.parent.gameObject.SetActive(false);
    }

    /// <summary>
    /// Shows count/limit for cards with MaxInDeck 1 or 2; for example, one copy equipped with
    /// MaxInDeck 2 shows "1/2".
    /// </summary>
    private void showEquipNum()
    {
        UICardElement cardEle = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
        if (cardEle == null)
            return;

        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardEle.cardId);
        if (userCardInfo != null)
        {
            CardData cardData = CardDataBase.Instance.GetCardForID(userCardInfo.CardId);
            if (cardData != null)
            {
                if (cardData.MaxInDeck == 1 || cardData.MaxInDeck == 2)     // 装备型卡牌
                {
                    m_lavelEquipNum.transform.parent.gameObject.SetActive(true);

                    int num = m_UICardPlaceMain.getSameCardNum(cardData.CardId);
                    m_lavelEquipNum.text = num.ToString() + "/" + cardData.MaxInDeck.ToString();
                }
            }
        }
    }

    /// <summary>
    /// Opens the detail popup for the centred card or rune with no action buttons; for a card,
    /// closing the popup refreshes the element through updateLock.
    /// </summary>
    private void OnGUIClickDefDetails()
    {
        if (m_parentCardLoop.SelectCardObj)
        {
            if (m_bIsEditCards)
            {
                UICardElement cardElement = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
                string userCID = cardElement.cardId;

                UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(cardElement.cardId);
                if (userCardInfo != null)
                {
                    CardData cardData = CardDataBase.Instance.GetCardForID(userCardInfo.CardId);
                    if (cardData != null)
                    {
                     TiptopCardRuneDetails.ShowUserCard(userCID, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, delegate(TiptopCardRuneDetails.ButtonType btn)
                    {
                        cardElement.updateLock();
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
                UIRuneElement runeElement = m_parentCardLoop.SelectCardObj.GetComponent<UIRuneElement>();
                string runeIDd = runeElement.runeId;

                UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(runeElement.runeId);
                if (userRuneInfo != null)
                {
                    RuneData cardData = RuneDataBase.Instance.GetRuneForID(userRuneInfo.RuneId);
                    if (cardData != null)
                    {
                        TiptopCardRuneDetails.ShowUserRune(runeIDd, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
                    }
                }
                else
                {
                    DebugLog.LogWarning("not find userRune...");
                }
            }
        }
    }
    #endregion 查看卡牌详细信息

    #region 装备选中卡牌
    /// <summary>
    /// Equips or unequips in the card panel and returns the panel's result. For limited cards, the
    /// count label is refreshed whether or not the panel accepted the change.
    /// </summary>
    public bool OnGUIClickCardEquip(string id, bool isEquip)
    {

        bool bIsEquip = false;
        if (isEquip)
        {
            bIsEquip = m_UICardPlaceMain.EquipCard(id);
        }
        else
        {
            bIsEquip = m_UICardPlaceMain.UnEquipCard(id);
        }

        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(id);
        if (userCardInfo != null)
        {
            CardData cardData = CardDataBase.Instance.GetCardForID(userCardInfo.CardId);
            if (cardData != null)
            {
                if (cardData.MaxInDeck == 1 || cardData.MaxInDeck == 2)     // 装备型卡牌
                {
                    int num = m_UICardPlaceMain.getSameCardNum(cardData.CardId);
                    m_lavelEquipNum.text = num.ToString() + "/" + cardData.MaxInDeck.ToString();
                }
            }
        }
        return bIsEquip;
    }

    /// <summary>
    /// Unequips from the panel side. When that succeeds and cards are on show, it tells the loop
    /// and its children that the card is no longer equipped, so the list matches the panel.
    /// </summary>
    void OnGUIUnEquipCard(string id)
    {
        if (OnGUIClickCardEquip(id, false))
        {
            if (m_bIsEditCards)
            {
                CardLoop.EquipStruct es = new CardLoop.EquipStruct();
                es.id = id;
                es.equip = false;
                m_parentCardLoop.SendMessage("OnEquipElement", es, SendMessageOptions.RequireReceiver);

                m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Rune version of OnGUIUnEquipCard; the loop is told only while runes are on show.
    /// </summary>
    void OnGUIUnEquipRune(string id)
    {
        if (OnGUIClickRuneEquip(id, false))
        {
            if (!m_bIsEditCards)
            {
                CardLoop.EquipStruct es = new CardLoop.EquipStruct();
                es.id = id;
                es.equip = false;
                m_parentCardLoop.SendMessage("OnEquipElement", es, SendMessageOptions.RequireReceiver);

                m_parentCardLoop.BroadcastMessage("OnGUIDownRuneEquip", id, SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Forwards to the rune panel and returns whether the change was made.
    /// </summary>
    public bool OnGUIClickRuneEquip(string id, bool isEquip)
    {
        if (isEquip)
            return m_UIRunePlaceMain.EquipRune(id);
        else
            return m_UIRunePlaceMain.UnEquipRune(id);
    }
    #endregion 装备选中卡牌

    public GameObject LastUI
    {
        get { return m_LastUI; }
        set { m_LastUI = value; }
    }

    /// <summary>
    /// Set it before Init, because the first load reads it to decide whether to prefill the slots.
    /// </summary>
    public bool IsCreateNewGroud { set { m_bIsCreateNewGroud = value; } }


    /// <summary>
    /// Unequips every filled card slot and then every filled rune slot; loop entries are updated
    /// only for the mode on show.
    /// </summary>
    void OnClickUnequipAll()
    {
        string[] arrayEquipCards = m_UICardPlaceMain.GetEquipCards();
        foreach (string cardId in arrayEquipCards)
        {
            if (string.IsNullOrEmpty(cardId)) continue;
            OnGUIUnEquipCard(cardId);
        }

        arrayEquipCards = m_UIRunePlaceMain.GetEquipRunes();
        foreach (string equipId in arrayEquipCards)
        {
            if (string.IsNullOrEmpty(equipId)) continue;
            OnGUIUnEquipRune(equipId);
        }
    }

    /// <summary>
    /// Rescales both panels when the screen width changes: the scale is 0.9 when height/width
    /// exceeds 0.59375 and 1.0 otherwise. Example: 1024x768 gives 0.75 and thus 0.9, while
    /// 1920x1080 gives 0.5625 and thus 1.0.
    /// </summary>
    private void Update()
    {
        base.Update();
        if (UnityEngine.Screen.width == m_nWidthRecord)
            return;

        m_nWidthRecord = UnityEngine.Screen.width;

        float ratio = (float)UnityEngine.Screen.height / UnityEngine.Screen.width;
        ratio = ratio > 0.59375f ? 0.9f : 1.0f;

        m_UICardPlaceMain.ChangeLayout(ratio);
        m_UIRunePlaceMain.ChangeLayout(ratio);
    }
}
