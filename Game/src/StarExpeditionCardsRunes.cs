/*
 * Lets the player pick up to maxCardsCount cards for a team and saves the picks to the server. The
 * owned cards fill m_parentCardLoop after sorting and star and race filtering. selectCardID holds
 * the picks in order and is mirrored into m_selectedCardsLoop and the count labels after every
 * change. Sort, star and race choices come from SelectGroup pop-ups, and each choice rebuilds the
 * owned-card list. Init stores a change callback that fires only after a successful save, just
 * before the layer closes. Any reference to this class from other code fails to compile, because
 * the Obsolete attribute's error flag is true.
 */
using static Common;
using UnityEngine;
using System;
using System.Collections.Generic;


[Obsolete("This class is duplicated with StarExpeditionCreaTeam", true)]
public class StarExpeditionCardsRunes : UILayer
{
    public Transform        m_tsfSelectedCardsParent;
    public CardLoop         m_selectedCardsLoop;
    public GameObject       m_objCardSeeDetails;

    public CardLoop         m_parentCardLoop;
    public UILabel          m_MaxCardsCount;
    public UILabel          m_CardsCount;

    /// <summary>
    /// Picked card IDs in pick order; the selected loop, the counts and the saved string all follow
    /// this order. OnGUIClickCardEquip keeps duplicates out.
    /// </summary>
    [HideInInspector]
    public List<string>     selectCardID = new List<string>();
    [HideInInspector]
    public int              maxCardsCount;

    private Action          m_funcOnCardsChanged;
    private string          m_strCardsRecord;
    /// <summary>
    /// Screen width that Update last handled; it starts at 0, so the first frame always computes
    /// the scale.
    /// </summary>
    private int             m_nWidthRecord;
    private UICardSortType  m_eUICardSortType;
    private UIStar          m_eCardUIStar;
    private UICardRace      m_eUICardRace;
    /// <summary>
    /// Race codes accepted when the race filter is All; a card whose Race is not in this list stays
    /// hidden under All.
    /// </summary>
    private readonly List<string> RacesCanSelect = new List<string> { "1", "2", "3", "4", "5", "98" };

    /// <summary>
    /// Hides the details panel and shows 0 of 40 before any card data arrives; OnGetUserCards ends
    /// the loading state.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        m_parentCardLoop.onFinished = OnDragFinished;

        OnGUISeeDetails(false);

        maxCardsCount = 40;

        ShowCount();
    }
    public void Init(Action OnCardsChanged)
    {
        m_funcOnCardsChanged = OnCardsChanged;

        UserData.Instance.RequestUserCards();
    }
    //成功获取卡片列表
    private void OnGetUserCards(GameServer.Response ret)
    {
        if( !ret.Success )
        {
            // On failure the window closes on the next tick rather than inside the response
            // handler.
            GameClient.Instance.NextTick(() =>
            {
                UISystem.Instance.OnWindowLoadFailedAndBackward(this);
            });
            return;
        }

        UISystem.Instance.OnLoadOK(gameObject);

        setUserCardsLoop();

        UpSelectedCardsLoopData();
    }
    /// <summary>
    /// Calls setCardSoft first so the card store is sorted before the IDs are read. Down orders
    /// walk the IDs front to back and all other orders back to front: for IDs [a, b, c],
    /// OrderByHpDown adds a, b, c and OrderByHpUp adds c, b, a. A card must pass both the star and
    /// race filters, and cards already picked are added flagged through the third argument.
    /// </summary>
    private void setUserCardsLoop()
    {
        m_parentCardLoop.Init(OnGUIClickCardEquip, OnGUISeeDetails);
        setCardSoft();
        string[] ids = UserData.Instance.Cards.GetUserCardIDs();
        bool isDescByAtk =
            m_eUICardSortType == UICardSortType.OrderByAttackDown ||
            m_eUICardSortType == UICardSortType.OrderByCostDown ||
            m_eUICardSortType == UICardSortType.OrderByHpDown ||
            m_eUICardSortType == UICardSortType.OrderByLevelDown;
        for (int i = isDescByAtk ? 0 : ids.Length - 1, end = isDescByAtk ? ids.Length : -1, step = isDescByAtk ? 1 : -1; i != end; i += step)
        {
            UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(ids[i]);
            if (userCardInfo != null && isSelectStar(userCardInfo.CardId) && isSelectRace(userCardInfo.CardId))
            {
                m_parentCardLoop.addCardElement(ids[i], userCardInfo.Level, selectCardID.Contains(ids[i]), true);
            }
        }
        m_parentCardLoop.Recenter(true);
        // Broadcasts the current star and race filters to this object and its children; with
        // RequireReceiver, Unity logs an error if nothing handles them.
        gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar, SendMessageOptions.RequireReceiver);
        gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace, SendMessageOptions.RequireReceiver);
    }

    private void ClearCardsRunes()
    {
        m_parentCardLoop.Clear();
        OnGUISeeDetails(false);
    }

    private void OnClickCardSoftElement( int id )
    {
        m_eUICardSortType = (UICardSortType)id;
        ReShowCardsRunes();
    }
    /// <summary>
    /// Up and Down variants share one store sort type, and the direction comes from the loop order
    /// in setUserCardsLoop. Any other value, including an unlisted id from the pop-up, falls back
    /// to get-time order and resets the field to match.
    /// </summary>
    private void setCardSoft()
    {
        switch( m_eUICardSortType )
        {
            case UICardSortType.OrderByAttackUp:
            case UICardSortType.OrderByAttackDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByAttack);
                break;
            case UICardSortType.OrderByHpUp:
            case UICardSortType.OrderByHpDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByHp);
                break;
            case UICardSortType.OrderByCostUp:
            case UICardSortType.OrderByCostDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByCost);
                break;
            case UICardSortType.OrderByLevelUp:
            case UICardSortType.OrderByLevelDown:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByLevel);
                break;
            default:
                UserData.Instance.Cards.SetCardsSortType(CardSortType.OrderByGetTime);
                m_eUICardSortType = UICardSortType.OrderByGetTime;
                break;
        }
    }
    private void OnClickStarElement(int id)
    {
        m_eCardUIStar = (UIStar)id;
        ReShowCardsRunes();
    }
    private void OnClickCardRaceElement(int id)
    {
        m_eUICardRace = (UICardRace)id;
        ReShowCardsRunes();
    }
    private void ReShowCardsRunes()
    {
        ClearCardsRunes();
        setUserCardsLoop();
    }
    /// <summary>
    /// All passes without a lookup. Otherwise the card's Star must equal the enum's int value, and
    /// an unknown card ID fails.
    /// </summary>
    private bool isSelectStar(string cardID)
    {
        if (m_eCardUIStar == UIStar.All)
            return true;

        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(cardID);
        return cardData != null && (int)m_eCardUIStar == cardData.Star;
    }
    /// <summary>
    /// Under All, only races in RacesCanSelect pass. Otherwise Race is parsed as an int and
    /// compared with the enum value, so a non-numeric Race throws.
    /// </summary>
    private bool isSelectRace(string cardID)
    {
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(cardID);
        
        if (m_eUICardRace == UICardRace.All)
            return cardData != null && RacesCanSelect.Contains(cardData.Race);
        else
            return cardData != null && int.Parse(cardData.Race) == (int)m_eUICardRace;
    }

    /// <summary>
    /// Shows the details panel only if the drag ended with a card selected.
    /// </summary>
    private void OnDragFinished()
    {
        if( m_parentCardLoop.SelectCardObj != null)
        {
            OnGUISeeDetails(true);
        }
    }
    public void OnGUISeeDetails( bool bShow )
    {
        m_objCardSeeDetails.SetActive( bShow );
    }
    //看卡片详情
    private void OnGUIClickDefDetails()
    {
        if (!m_parentCardLoop.SelectCardObj)
            return;

        UICardElement element = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();

        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(element.cardId);

        if (userCardInfo == null || userCardInfo.BaseCard == null)
        {
            DebugLog.LogWarning("cannot find card data...");
        }
        else
        {
            // After any button in the detail window, the element's lock state is refreshed,
            // whichever button was pressed.
            TiptopCardRuneDetails.ShowUserCard(userCardInfo, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None,
                // 刷新
                (btn) =>
                {
                    element.updateLock();
                }
                );
        }
    }
    //卡片装备事件
    public bool OnGUIClickCardEquip(string id, bool isEquip)
    {
        //true 是选择序列器里的卡片  false是反过来
        if (isEquip && !selectCardID.Contains(id) && selectCardID.Count < maxCardsCount)
        {
            // Reached only for a new ID while fewer than maxCardsCount are picked: with 40 picked,
            // a 41st equip skips this branch and returns false.
            selectCardID.Add(id);
            UpSelectedCardsLoopData();

            ShowCount();
            return true;
        }
        // An unequip returns true even when the ID was not picked, because Find then gives null
        // and nothing is removed; OnGUIUnEquipCard still goes on to update the owned-card loop in
        // that case.
        if(!isEquip)
        {
            //如果是卸载的话
            selectCardID.Remove(selectCardID.Find(x => x == id));
            UpSelectedCardsLoopData();

            ShowCount();
            return true;
        }

        return false;
    }
    //刷新队伍信息
    public void UpSelectedCardsLoopData()
    {
        // Re-inits the selected loop and adds every picked ID unflagged in pick order, so the loop
        // always shows selectCardID as a whole.
        m_selectedCardsLoop.Init(OnSelectedGUIClickCardEquip, OnSelectedGUISeeDetails);

        for (int i = 0; i < selectCardID.Count; ++i)
        {
            m_selectedCardsLoop.addCardElement(selectCardID[i], UserData.Instance.Cards.GetUserCardInfo(selectCardID[i]).Level, false, true);
        }
        m_selectedCardsLoop.Recenter(true);
    }
    //装备事件
    public bool OnSelectedGUIClickCardEquip(string id, bool isEquip)
    {
        // Looks the card up in Cards, or in CardGroup when Cards is null, then opens its details
        // with an Unequip button, plus ConfigureSkill for IsArenaking cards. The buttons act
        // through SendMessageUpwards, which also reaches this layer's own OnGUIUnEquipCard. Every
        // path returns false, so the click itself makes no equip change in the selected loop.
        if (!string.IsNullOrEmpty(id))
        {
            UserCardInfo cardInfo = null;
            if (UserData.Instance.Cards != null)
            {
                cardInfo = UserData.Instance.Cards.GetUserCardInfo(id.ToString());
            }
            else if (UserData.Instance.CardGroup != null)
            {
                cardInfo = UserData.Instance.CardGroup.GetUserCardInfo(id.ToString());
            }

            if (cardInfo != null)
            {
                TiptopCardRuneDetails.ButtonType configureBtnType = TiptopCardRuneDetails.ButtonType.None;
                if (cardInfo.IsArenaking)
                {
                    configureBtnType = TiptopCardRuneDetails.ButtonType.ConfigureSkill;
                }

                TiptopCardRuneDetails.ShowUserCard(id, TiptopCardRuneDetails.ButtonType.Unequip, configureBtnType, (btn) =>
                {
                    if(btn == TiptopCardRuneDetails.ButtonType.Unequip)
                        SendMessageUpwards("OnGUIUnEquipCard", id);
                    else if (cardInfo.IsArenaking && btn == TiptopCardRuneDetails.ButtonType.ConfigureSkill)
                        SendMessageUpwards("OnGUIEditSkill", id);
                });
            }
        }
        return false;
    }
    public void OnSelectedGUISeeDetails(bool bShow)
    {
        return;
    }

    //卸载卡片特殊接口
    private void OnGUIUnEquipCard(string id)
    {
        // Stops if OnGUIClickCardEquip refuses. Otherwise it tells the owned-card loop that the
        // card is no longer equipped and broadcasts the same ID to that loop's children, none of
        // which has to handle it.
        if (!OnGUIClickCardEquip(id, false))
            return;

        CardLoop.EquipStruct cardEquipStruct = new CardLoop.EquipStruct();
        cardEquipStruct.id = id;
        cardEquipStruct.equip = false;

        m_parentCardLoop.SendMessage("OnEquipElement", cardEquipStruct);        //设置不能选中的card
        m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
    }
    private void ShowCount()
    {
        m_MaxCardsCount.text = maxCardsCount.ToString();
        m_CardsCount.text = selectCardID.Count.ToString();
    }
    /// <summary>
    /// Does work only when the screen width changes, and the height/width ratio picks the
    /// selected-cards scale. For example, 1024x768 gives 0.75, which is above 0.59375, so the scale
    /// is 0.9; 1920x1080 gives 0.5625, so the scale is 1.
    /// </summary>
    void Update()
    {
        base.Update();

        if (Screen.width == m_nWidthRecord)
            return;
        m_nWidthRecord = Screen.width;

        float width = ((float)Screen.height) / Screen.width;
        width = width > 0.59375f ? 0.9f : 1f;

        m_tsfSelectedCardsParent.localScale = new Vector3(width, width, 1f);
    }
    //----------------点击事件
    private void OnCardSave()
    {
        // Joins the picked IDs with underscores and trims the last one: [12, 7] builds 12_7_ and
        // sends 12_7. With nothing picked, the layer just closes and no request is made.
        System.Text.StringBuilder builder = new System.Text.StringBuilder();
        for (int i = 0; i < selectCardID.Count; i++)
        {
            builder.Append(selectCardID[i].ToString() + "_");
        }
        if (builder.ToString() == string.Empty)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }
        UISystem.Instance.StartLoading(gameObject);
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField(String.Empty, builder.ToString().TrimEnd(new char[] { '_' }));
        GameServer.Instance.Request("/pve.php?do=SetUserCardOption", wwwForm, NetRSelectCards);
    }

    /// <summary>
    /// On failure the layer stays open with the picks intact; on success the change callback runs
    /// before the layer closes.
    /// </summary>
    private void NetRSelectCards(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!ret.Success)
        {
            return;
        }

        if (m_funcOnCardsChanged != null)
            m_funcOnCardsChanged();

        UISystem.Instance.Backward(gameObject);
    }
    private void OnGUIClickSoft()
    {
        // Each pop-up lists its options, preselects the current value and sends the chosen int to
        // the matching OnClick*Element handler, which stores it and rebuilds the owned-card list.
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();
            group.AddElement("cardArrange_1", (int)UICardSortType.OrderByGetTime);
            group.AddElement("cardArrange_6", (int)UICardSortType.OrderByHpUp);
            group.AddElement("cardArrange_7", (int)UICardSortType.OrderByHpDown);
            group.AddElement("cardArrange_8", (int)UICardSortType.OrderByAttackUp);
            group.AddElement("cardArrange_8_5", (int)UICardSortType.OrderByAttackDown);
            group.AddElement("cardArrange_9", (int)UICardSortType.OrderByCostUp);
            group.AddElement("cardArrange_10", (int)UICardSortType.OrderByCostDown);
            group.AddElement("cardArrange_2", (int)UICardSortType.OrderByLevelUp);
            group.AddElement("cardArrange_3", (int)UICardSortType.OrderByLevelDown);

            group.setSelectElement((int)m_eUICardSortType);
            group.ShowGroup(OnClickCardSoftElement);
        });
    }
    private void OnGUIClickStar()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();
            group.AddElement("allStartLv", (int)UIStar.All);
            group.AddElement("startLv_1", (int)UIStar.Star_1);
            group.AddElement("startLv_2", (int)UIStar.Star_2);
            group.AddElement("startLv_3", (int)UIStar.Star_3);
            group.AddElement("startLv_4", (int)UIStar.Star_4);
            group.AddElement("startLv_5", (int)UIStar.Star_5);

            group.setSelectElement((int)m_eCardUIStar);
            group.ShowGroup(OnClickStarElement);
        });
    }
    private void OnGUIClickRaceProperty()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup", (layer) =>
        {
            SelectGroup group = layer.GetComponent<SelectGroup>();
            group.AddElement("all_races", (int)UICardRace.All);
            group.AddElement("kindom", (int)UICardRace.KingDom);
            group.AddElement("senlin", (int)UICardRace.ShenLin);
            group.AddElement("hell", (int)UICardRace.Hell);
            group.AddElement("manghuan", (int)UICardRace.MangHuan);
            group.AddElement("mozu", (int)UICardRace.MoZu);
            group.setSelectElement((int)m_eUICardRace);
            group.ShowGroup(OnClickCardRaceElement);
        });
    }
    //一键卸载
    private void OnClickUnequipAll()
    {
        // Does nothing when nothing is picked. Otherwise it clears the picks and rebuilds both
        // loops, so no owned card stays flagged as picked.
        if (selectCardID.Count == 0)
            return;
        selectCardID.Clear();
        UpSelectedCardsLoopData();

        ShowCount();
        setUserCardsLoop();
    }

    private void OnGUICancel()
    {
        // Closes without saving, so picks made on this screen are not sent.
        UISystem.Instance.Backward(gameObject);
    }
}
