/*
 * Lets the player pick a capped set of owned four-star and five-star cards for a star expedition
 * and send that pick to the server. OnLoad asks the server for the four-star, five-star and total
 * caps. The owned-cards list is built from the user's cards, filtered by star and race and ordered
 * by the chosen sort, and its clicks go through OnGUIClickCardEquip, which checks the caps before
 * changing selectCardID. Every change to selectCardID rebuilds the selected-cards list and
 * recounts the per-star totals in ShowCount. Saving asks for confirmation, joins the ids with
 * underscores and, on a reply status of "1", runs the callback given to Init and closes the
 * window.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using static UISystem;
using UnityEngine;

public class StarExpeditionCreaTeam : UILayer
{
    public Transform m_tsfSelectedCardsParent;
    public StarExpeditionSelectCardLoop m_selectedCardsLoop;
    public GameObject m_objCardSeeDetails;
    public CardLoop m_parentCardLoop;
    public UILabel m_card4starCount;
    public UILabel m_card5starCount;
    public UISprite maskSprite;
    /// <summary>
    /// Count of four-star entries in selectCardID, recomputed by ShowCount; the equip check
    /// compares it with card4starMax.
    /// </summary>
    [HideInInspector]
    public int card4star = 0;

    /// <summary>
    /// The caps come from the GetOptionLimit reply and stay 0 until it arrives; while a cap is 0,
    /// every equip of that star is refused, and while cardMax is 0, every equip is refused.
    /// </summary>
    public int card4starMax = 0;

    public int card5star = 0;

    public int card5starMax = 0;

    /// <summary>
    /// Cap on four-star plus five-star picks together, checked after the per-star cap.
    /// </summary>
    public int cardMax = 0;

    /// <summary>
    /// One picked card: its user card id and the star read from card data when it was equipped;
    /// ShowCount counts by this stored star.
    /// </summary>
    public class selectCard
    {
        public string id;
        public int star = 0;
    }
    [HideInInspector]
    public List<selectCard> selectCardID = new List<selectCard>();

    /// <summary>
    /// Race codes accepted when the race filter is All; a card whose race is not in this list stays
    /// hidden even then.
    /// </summary>
    private readonly List<string> RacesCanSelect = new List<string> { "1", "2", "3", "4", "5", "98" };


    /// <summary>
    /// Callback stored by Init; it runs only after a successful save, just before the window goes
    /// back.
    /// </summary>
    private Action m_funcOnCardsChanged;
    string m_strCardsRecord;
    int m_nWidthRecord;
    /// <summary>
    /// Current sort, star filter and race filter, set by the SelectGroup click handlers;
    /// setCardSoft also rewrites an unmatched sort to OrderByGetTime.
    /// </summary>
    Common.UICardSortType m_eUICardSortType;
    Common.UIStar m_eCardUIStar;
    Common.UICardRace m_eUICardRace;

    protected override void OnLoad(Navigation op)
    {
        // The window stays in its loading state here; OnGetUserCards calls OnLoadOK on success or
        // backs out on a failed reply.
        op.startLoading = true;
        // When a drag ends with a card selected, the details button is shown.
        m_parentCardLoop.onFinished = OnDragFinished;
        OnGUISeeDetails(false);
        GameServer.Instance.Request("/pve.php?do=GetOptionLimit", new WWWForm(), IniCardsMax);
    }
    /// <summary>
    /// Parses the three caps from the reply with int.Parse, so a non-numeric value throws here,
    /// then refreshes the count labels so they show the new maxima.
    /// </summary>
    public void IniCardsMax(GameServer.Response ret) {
        card4starMax = int.Parse(ret.Body["fourStar"].ToString());
        card5starMax = int.Parse(ret.Body["fiveStar"].ToString());
        cardMax = int.Parse(ret.Body["total"].ToString());

        ShowCount();

    }

    /// <summary>
    /// 进入界面、刷新注入卡牌的接口
    /// </summary>
    /// <param name="OnCardsChanged"></param>
    public void Init(Action OnCardsChanged)
    {
        // Stores the callback for a later successful save and asks UserData to fetch the user's
        // cards.
        m_funcOnCardsChanged = OnCardsChanged;

        UserData.Instance.RequestUserCards();
    }

    /// <summary>
    /// Handles the card reply: on failure it backs out on the next tick; on success it ends loading
    /// and builds both the owned-cards list and the selected-cards list.
    /// </summary>
    void OnGetUserCards(GameServer.Response ret)
    {
        if (!ret.Success)
        {
            GameClient.Instance.NextTick(() =>
            {
                UISystem.Instance.OnWindowLoadFailedAndBackward(this);
            });
            return;
        }
        UISystem.Instance.OnLoadOK(this.gameObject);
        setUserCardsLoop();

        UpSelectedCardsLoopData();
    }

    /// <summary>
    /// Fills the owned-cards loop with each user card whose data passes the star and race filters,
    /// marking cards already in selectCardID as selected. The sort kind is set on UserData before
    /// the ids are fetched; the four Down sorts add ids in array order, and all other sorts, Up and
    /// get-time alike, add them in reverse order.
    /// </summary>
    private void setUserCardsLoop()
    {
        // The click and details handlers are registered again on every rebuild.
        m_parentCardLoop.Init(OnGUIClickCardEquip, OnGUISeeDetails);
        setCardSoft();
        string[] cards = UserData.Instance.Cards.GetUserCardIDs();
        if (m_eUICardSortType == Common.UICardSortType.OrderByAttackDown || m_eUICardSortType == Common.UICardSortType.OrderByCostDown
            || m_eUICardSortType == Common.UICardSortType.OrderByHpDown || m_eUICardSortType == Common.UICardSortType.OrderByLevelDown)
        {
            for (int i = 0; i < cards.Length; ++i)
            {
                UserCardInfo cardInfo = UserData.Instance.Cards.GetUserCardInfo(cards[i]);
                if (cardInfo != null && isSelectStar(cardInfo.CardId) && isSelectRace(cardInfo.CardId))
                {
                    m_parentCardLoop.addCardElement(cards[i], cardInfo.Level, selectCardID.Any(a => a.id == cards[i]), true);
                }
            }
        }
        else
        {
            for (int i = cards.Length - 1; i >= 0; --i)
            {
                UserCardInfo cardInfo = UserData.Instance.Cards.GetUserCardInfo(cards[i]);
                if (cardInfo != null && isSelectStar(cardInfo.CardId) && isSelectRace(cardInfo.CardId))
                {
                    m_parentCardLoop.addCardElement(cards[i], cardInfo.Level, selectCardID.Any(a => a.id == cards[i]), true);
                }
            }
        }
        m_parentCardLoop.Recenter();

        // Tells the filter buttons below this object the current star and race; with
        // RequireReceiver, Unity reports an error if nothing handles the message.
        this.gameObject.BroadcastMessage("OnGUIStar", m_eCardUIStar, SendMessageOptions.RequireReceiver);
        this.gameObject.BroadcastMessage("OnGUICardRace", m_eUICardRace, SendMessageOptions.RequireReceiver);
    }

    /// <summary>
    /// Empties the owned-cards loop and hides the details button before a rebuild.
    /// </summary>
    void ClearCardsRunes()
    {
        m_parentCardLoop.Clear();
        OnGUISeeDetails(false);
    }

    #region  搜索

    /// <summary>
    /// The id is the UICardSortType value passed to AddElement in OnGUIClickSoft.
    /// </summary>
    void OnClickCardSoftElement(int id)
    {
        m_eUICardSortType = (Common.UICardSortType)id;
        ReShowCardsRunes();
    }


    /// <summary>
    /// Maps the UI sort to UserData's sort kind. Up and Down share one kind and differ only in the
    /// iteration order in setUserCardsLoop; any other value maps to get-time order and is stored
    /// back as OrderByGetTime.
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

    void OnClickStarElement(int id)
    {
        m_eCardUIStar = (Common.UIStar)id;
        ReShowCardsRunes();
    }
    void OnClickCardRaceElement(int id)
    {
        m_eUICardRace = (Common.UICardRace)id;
        ReShowCardsRunes();
    }

    /// <summary>
    /// Selection survives the rebuild because it is kept in selectCardID, not in the loop's
    /// elements.
    /// </summary>
    void ReShowCardsRunes()
    {
        ClearCardsRunes();
        setUserCardsLoop();
    }

    /// <summary>
    /// All passes every card without a data lookup; otherwise the card must have data whose Star
    /// equals the enum's integer value, so an unknown id fails.
    /// </summary>
    bool isSelectStar(string cardID)
    {
        if (m_eCardUIStar == Common.UIStar.All)
            return true;
        CardData cardData = CardDataBase.Instance.GetCardForID(cardID);
        return cardData != null && (int)m_eCardUIStar == cardData.Star;
    }
    /// <summary>
    /// With All, the race string must be in RacesCanSelect; otherwise it is parsed to int and
    /// compared with the enum's value, so a non-numeric race makes int.Parse throw.
    /// </summary>
    bool isSelectRace(string cardID)
    {
        CardData cardData = CardDataBase.Instance.GetCardForID(cardID);
        if (m_eUICardRace == Common.UICardRace.All)
            return cardData != null && RacesCanSelect.Contains(cardData.Race);
        return cardData != null && int.Parse(cardData.Race) == (int)m_eUICardRace;
    }
    #endregion
    /// <summary>
    /// The button is only shown here; nothing in this method hides it.
    /// </summary>
    void OnDragFinished()
    {
        if (m_parentCardLoop.SelectCardObj != null)
            OnGUISeeDetails(true);
    }

    public void OnGUISeeDetails(bool bShow)
    {
        m_objCardSeeDetails.SetActive(bShow);
    }

    /// <summary>
    /// Opens the detail view for the card selected in the owned list; its callback refreshes that
    /// element's lock state.
    /// </summary>
    void OnGUIClickDefDetails()
    {
        if (!m_parentCardLoop.SelectCardObj)
            return;
        UICardElement elementInfo = m_parentCardLoop.SelectCardObj.GetComponent<UICardElement>();
        UserCardInfo usercardInfo = UserData.Instance.Cards.GetUserCardInfo(elementInfo.cardId);
        if (usercardInfo == null || usercardInfo.BaseCard == null)
        {
            DebugLog.LogWarning("cannot find card data...");
            return;
        }
        TiptopCardRuneDetails.ShowUserCard(usercardInfo, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, btn =>
        {
            elementInfo.updateLock();
        });
    }

    /// <summary>
    /// Equip or unequip request from the owned list, also called by OnGUIUnEquipCard; the returned
    /// bool tells the caller whether the change was accepted. The card is looked up in CardGroup
    /// first, then in Cards.
    /// </summary>
    public bool OnGUIClickCardEquip(string cardId, bool isEquip)
    {
        UserCardInfo usercardInfo = null;
        if (UserData.Instance.CardGroup != null)
        {
            usercardInfo = UserData.Instance.CardGroup.GetUserCardInfo(cardId);
        }
        if (usercardInfo == null && UserData.Instance.Cards != null)
        {
            usercardInfo = UserData.Instance.Cards.GetUserCardInfo(cardId);

        }
        if (usercardInfo == null)
        {
            DebugLog.LogError("usercardInfo == null---: " + cardId);
        }
        CardData cdt = CardDataBase.Instance.GetCardForID(usercardInfo.CardId);
        var cardStar = cdt.Star;
        // Only four-star and five-star cards can be equipped. Example with caps 3, 2 and 4 and
        // with two four-stars and two five-stars picked: a new four-star passes its own cap (2 <
        // 3) but is refused by the total (2 + 2 >= 4).
        if (isEquip)
        {
            switch (cardStar)
            {
                case 4:
                    if (card4star >= card4starMax)
                        return false;
                    break;
                case 5:
                    if (card5star >= card5starMax)
                        return false;
                    break;
                default:
                    return false;
            }
            if (card4star + card5star >= cardMax)
                return false;
        }

        // An id already in selectCardID falls through to return false, so it is never added twice.
        // An accepted change rebuilds the selected list and recounts before returning true.
        if (isEquip && !selectCardID.Any(a => a.id == cardId))
        {
            selectCardID.Add(new selectCard { id = cardId, star = cardStar });
            UpSelectedCardsLoopData();
            ShowCount();
            return true;
        }
        else if (!isEquip)
        {
            // Removes the first entry with this id; the result is true even when no entry matched.
            selectCardID.Remove(selectCardID.Find(x => x.id == cardId));
            UpSelectedCardsLoopData();
            ShowCount();
            return true;
        }
        return false;
    }

    /// <summary>
    /// Rebuilds the selected-cards loop from selectCardID in list order, each element marked
    /// selected and given its level from UserData.Cards; clicks go to OnSelectedGUIClickCardEquip.
    /// </summary>
    public void UpSelectedCardsLoopData()
    {
        m_selectedCardsLoop.Init(this.OnSelectedGUIClickCardEquip);
        m_selectedCardsLoop.Clear();
        for (int i = 0; i < selectCardID.Count; i++)
        {
            m_selectedCardsLoop.AddCardElement(new StarExpeditionSelectCardLoop.CardElementStruct()
            {
                id = selectCardID[i].id,
                level = UserData.Instance.Cards.GetUserCardInfo(selectCardID[i].id).Level,
                isSelect = true
            });
        }
        m_selectedCardsLoop.Recenter();
    }

    /// <summary>
    /// Click on a selected card: opens its detail view with an Unequip button, plus ConfigureSkill
    /// for IsArenaking cards, and sends the chosen action upward as OnGUIUnEquipCard or
    /// OnGUIEditSkill. The lookup prefers Cards and uses CardGroup only when Cards is null. It
    /// returns false in every case, so the click itself never changes the selection.
    /// </summary>
    public bool OnSelectedGUIClickCardEquip(string id, bool isEquip)
    {
        if (!string.IsNullOrEmpty(id))
        {
            UserCardInfo usercardInfo = null;
            if (UserData.Instance.Cards != null)
            {
                usercardInfo = UserData.Instance.Cards.GetUserCardInfo(id);
            }
            else if (UserData.Instance.CardGroup != null)
            {
                usercardInfo = UserData.Instance.CardGroup.GetUserCardInfo(id);
            }

            if (usercardInfo != null)
            {
                var rightButtonType = TiptopCardRuneDetails.ButtonType.None;
                if (usercardInfo.IsArenaking)
                {
                    rightButtonType = TiptopCardRuneDetails.ButtonType.ConfigureSkill;
                }
                TiptopCardRuneDetails.ShowUserCard(id, TiptopCardRuneDetails.ButtonType.Unequip, rightButtonType, (btn) =>
                {
                    if (btn == TiptopCardRuneDetails.ButtonType.Unequip)
                    {
                        // SendMessageUpwards also reaches this object's own OnGUIUnEquipCard, not
                        // only its parents.
                        SendMessageUpwards("OnGUIUnEquipCard", id, SendMessageOptions.RequireReceiver);
                    }
                    else if (usercardInfo.IsArenaking && btn == TiptopCardRuneDetails.ButtonType.ConfigureSkill)
                    {
                        SendMessageUpwards("OnGUIEditSkill", id, SendMessageOptions.RequireReceiver);
                    }
                }
                );
                return false;
            }
        }
        return false;
    }
    public void OnSelectedGUISeeDetails(bool bShow)
    {

    }

    /// <summary>
    /// Removes the card from selectCardID and, only if that was accepted, marks it unequipped in
    /// the owned-cards loop and broadcasts OnGUIDownCardEquip to its elements.
    /// </summary>
    void OnGUIUnEquipCard(string id)
    {
        if (!OnGUIClickCardEquip(id, false))
            return;

        CardLoop.EquipStruct info = new CardLoop.EquipStruct();
        info.id = id;
        info.equip = false;
        m_parentCardLoop.SendMessage("OnEquipElement", info, SendMessageOptions.RequireReceiver);
        m_parentCardLoop.BroadcastMessage("OnGUIDownCardEquip", id, SendMessageOptions.DontRequireReceiver);
    }
    /// <summary>
    /// 显示当前所选的卡的数量
    /// </summary>
    private void ShowCount()
    {
        // Counts are recomputed from the stored stars instead of being adjusted; two four-stars
        // picked under a cap of 3 show as "(2/3)".
        card4star = (selectCardID.Where(a => a.star == 4)).Count();
        card5star = (selectCardID.Where(a => a.star == 5)).Count();

        m_card4starCount.text = "(" + card4star + "/" + card4starMax + ")";
        m_card5starCount.text = "(" + card5star + "/" + card5starMax + ")";
    }
    #region 按钮响应
    /// <summary>
    /// Does nothing when no card is picked; otherwise masks the screen and asks for confirmation,
    /// with the four-star plus five-star total as the message argument.
    /// </summary>
    void OnCardSave()
    {
        if (selectCardID.Count == 0)
            return;
        maskSprite.gameObject.SetActive(true);
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox",
                        layer =>
                        {
                            var script = layer.GetComponent<Agree_Cancel_MsgBox>();
                            script.Init("StarExpeditioSaveCards");
                            script.Format((card5star + card4star).ToString());
                            script.SetCallback(OnClickSureCardSave);
                        }
                        );
    }
    /// <summary>
    /// The mask is hidden for any answer, but only ret 1 saves. Ids are joined with underscores and
    /// the trailing one trimmed, so ids 12 and 34 are sent as "12_34".
    /// </summary>
    void OnClickSureCardSave(int ret)
    {
        maskSprite.gameObject.SetActive(false);
        if (ret == 1)
        {
            StringBuilder sb = new StringBuilder();
            for (int i = 0; i < selectCardID.Count; i++)
            {
                sb.Append(selectCardID[i].id.ToString() + "_");
            }

            UISystem.Instance.StartLoading(gameObject);

            WWWForm form = new WWWForm();
            form.AddField("CardIds", sb.ToString().TrimEnd('_'));
            GameServer.Instance.Request("/pve.php?do=SetUserCardOption", form, NetRSelectCards);
        }
    }
    /// <summary>
    /// A failed request or a status other than "1" leaves the window open with nothing shown;
    /// success runs the Init callback and goes back.
    /// </summary>
    void NetRSelectCards(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);
        if (!ret.Success || ret.Body["status"].ToString() != "1")
        {
            return;
        }

        if (m_funcOnCardsChanged != null)
            m_funcOnCardsChanged();
        UISystem.Instance.Backward(gameObject);

    }
    /// <summary>
    /// Sort picker: each entry carries a UICardSortType value that is returned to
    /// OnClickCardSoftElement, and the current sort is preselected.
    /// </summary>
    void OnGUIClickSoft()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup",
                layer =>
                {
                    var script = layer.GetComponent<SelectGroup>();
                    script.AddElement("cardArrange_1", (int)Common.UICardSortType.OrderByGetTime);  //时间
                    script.AddElement("cardArrange_6", (int)Common.UICardSortType.OrderByAttackDown); //攻击
                    script.AddElement("cardArrange_7", (int)Common.UICardSortType.OrderByHpDown);    //血量
                    script.AddElement("cardArrange_8", (int)Common.UICardSortType.OrderByCostDown);   //费用
                    script.AddElement("cardArrange_8_5", (int)Common.UICardSortType.OrderByLevelDown);   //等级
                    script.AddElement("cardArrange_9", (int)Common.UICardSortType.OrderByAttackUp);   //攻击
                    script.AddElement("cardArrange_10", (int)Common.UICardSortType.OrderByHpUp);  //血量
                    script.AddElement("cardArrange_2", (int)Common.UICardSortType.OrderByCostUp);    //费用
                    script.AddElement("cardArrange_3", (int)Common.UICardSortType.OrderByLevelUp);    //等级

                    script.setSelectElement((int)m_eUICardSortType);
                    script.ShowGroup(OnClickCardSoftElement);
                }
            );
    }

    /// <summary>
    /// Star filter picker, built like the sort picker; the chosen UIStar value goes to
    /// OnClickStarElement.
    /// </summary>
    void OnGUIClickStar()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup",
                layer =>
                {
                    var script = layer.GetComponent<SelectGroup>();
                    script.AddElement("allStartLv", (int)Common.UIStar.All);
                    script.AddElement("startLv_1", (int)Common.UIStar.Star_1);
                    script.AddElement("startLv_2", (int)Common.UIStar.Star_2);
                    script.AddElement("startLv_3", (int)Common.UIStar.Star_3);
                    script.AddElement("startLv_4", (int)Common.UIStar.Star_4);
                    script.AddElement("startLv_5", (int)Common.UIStar.Star_5);
                    script.setSelectElement((int)m_eCardUIStar);
                    script.ShowGroup(OnClickStarElement);
                }
            );
    }

    /// <summary>
    /// Race filter picker; the chosen UICardRace value goes to OnClickCardRaceElement.
    /// </summary>
    void OnGUIClickRaceProperty()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/SelectGroup",
                layer =>
                {
                    var script = layer.GetComponent<SelectGroup>();
                    script.AddElement("all_races", (int)Common.UICardRace.All);
                    script.AddElement("kindom", (int)Common.UICardRace.KingDom);
                    script.AddElement("senlin", (int)Common.UICardRace.ShenLin);
                    script.AddElement("hell", (int)Common.UICardRace.Hell);
                    script.AddElement("manghuan", (int)Common.UICardRace.MangHuan);
                    script.AddElement("mozu", (int)Common.UICardRace.MoZu);

                    script.setSelectElement((int)m_eUICardRace);
                    script.ShowGroup(OnClickCardRaceElement);
                }
            );
    }

    /// <summary>
    /// Clears every pick, then refreshes the selected list and the counts, and refills the owned
    /// list from the now empty selection.
    /// </summary>
    void OnClickUnequipAll()
    {
        if (selectCardID.Count == 0)
            return;
        selectCardID.Clear();
        UpSelectedCardsLoopData();
        ShowCount();
        setUserCardsLoop();
    }

    void OnGUICancel()
    {
        // Sends ResetPve; the window goes back once any reply arrives, whatever its result.
        GameServer.Instance.Request("/pve.php?do=ResetPve", new WWWForm(), RequestReset);

    }

    void RequestReset(GameServer.Response obj)
    {
        UISystem.Instance.Backward(gameObject);
    }
    #endregion
}
