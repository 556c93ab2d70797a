/*
 * Drives the strengthen screen, where one owned card or rune (the target) is fed other owned cards
 * or runes (materials) to gain experience. m_bIsCard is set in Init and picks the card or rune
 * branch in most methods. m_SelectData holds the target ID at index 0 and m_MaterialData holds the
 * material IDs; both are handed to the SelectBase picker, the auto-select routine and the remove
 * handlers, and SetStrengthenOpData redraws the target, exp bar, material strip and coin price
 * from them. The strengthen and preview buttons post these IDs to streng.php; a real strengthen
 * stores the before and after values in fields and plays an animation window, and OnRefresh shows
 * the result window once OnEnchantOver has set isEnchantOver.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

/// <summary>
/// The destroy and details code read only child 0 of m_Cardparent, so that parent is treated as
/// holding at most the single big target element.
/// </summary>
public class CardRuneMsg : UILayer
{
    /// <summary>
    /// Parent of the big target element; OnGUIClickDefDetails and the rune branch of
    /// SetStrengthenOpData read or destroy its child 0.
    /// </summary>
    public Transform m_Cardparent = null;
    /// <summary>
    /// Prefabs instantiated under m_Cardparent for a card target or, with m_objRuneElement, a rune
    /// target; they must carry a UICardElement or UIRuneElement component respectively.
    /// </summary>
    public GameObject m_objCardElement = null;
    public GameObject m_objRuneElement = null;

    /// <summary>
    /// Shown only while a target that is valid and below its level cap is displayed.
    /// </summary>
    public GameObject m_objCardSeeDetails = null;
    public GameObject m_objMaterialCard = null;
    public UIGrid m_MaterialCardGrid = null;
    /// <summary>
    /// Holds the exp bar, level label and exp numbers; it is hidden whenever there is no target or
    /// the target is at its cap.
    /// </summary>
    public GameObject m_objExpLine = null;
    /// <summary>
    /// Filled bar whose x scale shows progress; its prefab width is captured into m_fExpLength in
    /// OnLoad.
    /// </summary>
    public UISprite m_uisprExpRed = null;
    public UILabel m_uilabLevel = null;
    public UILabel m_labeExpNum = null;
    /// <summary>
    /// Player's coin balance, refreshed from UserData in Init and in OnRefresh.
    /// </summary>
    public UILabel m_uilabCoin = null;
    /// <summary>
    /// Strengthen cost as text, produced by calculateCardPrice or calculateRunePrice.
    /// </summary>
    public UILabel m_uilabPrice = null;

    /// <summary>
    /// Init shows it, truncated to int, as the starting price of 0, and calculateRunePrice also
    /// resets it.
    /// </summary>
    float m_f32Price = 0;

    /// <summary>
    /// Filled from the StrengExpAdd field in NetRGetUserLegion.
    /// </summary>
    int m_n32LegionExpAdd = 0;

    //保存大卡牌对象
    GameObject m_pobjLeftElement = null;

    /// <summary>
    /// Its m_CreateObjCallback is set to AddObjCallBack in Init, and it receives the JSON array of
    /// material IDs built in DynamisAddCards.
    /// </summary>
    public DynamisObj m_DynamisObj;

    /// <summary>
    /// Prompt textures over the target slot and the material slot, swapped by setCardOrRune.
    /// </summary>
    public UITexture selectObj = null;
    public UITexture materialObj = null;

    //选择的强化卡牌
    SelectElementData m_SelectData = new SelectElementData();
    //选择的强化材料，这里是卡牌材料
    SelectElementData m_MaterialData = new SelectElementData();
    /// <summary>
    /// True for card mode and false for rune mode; set by Init and used to choose the branch in
    /// most methods below.
    /// </summary>
    bool m_bIsCard = true;
    /// <summary>
    /// Set by OnClickAutoSelect and cleared by the first OnGetUserCards or OnGetUserRunes call that
    /// sees it, so only the reply after an auto-select request triggers material picking.
    /// </summary>
    private bool m_bRequesting = false;

    /// <summary>
    /// Full x scale of the exp bar, read in OnLoad before the bar is collapsed; SetStrengthenOpData
    /// multiplies it by the 0..1 progress.
    /// </summary>
    private float m_fExpLength;
    /// <summary>
    /// exp, level, oldLevel, preExp and pendingShowCardRuneId hold the server result of the last
    /// strengthen together with the target's values before it, and ShowEnchantResultWindow reads
    /// them after the animation.
    /// </summary>
    private int exp;
    private int level;
    private int oldLevel;
    private int preExp;
    private string pendingShowCardRuneId = string.Empty;

    // When a cardrune enchant is over, we want to animate it and after that we show Before/After strengthen results.
    // When animation started, the isEnchantOver will be set as true;
    // When animation ended, this flag will be set as false and we show Before/After strengthen results.
    // Detailed logic is in function OnRefresh.
    private bool isEnchantOver = false;

    /// <summary>
    /// Marks the screen as loading and prepares the exp bar before asking for the player's card
    /// group.
    /// </summary>
    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;

        // Captures the bar's configured width before zeroing it, so the bar starts empty until a
        // target is drawn.
        Vector3 localScale = m_uisprExpRed.transform.localScale;
        m_fExpLength = localScale.x;
        localScale.x = 0;
        m_uisprExpRed.transform.localScale = localScale;

        // OnGetUserCardGroup handles a card group reply by ending the loading state, or by leaving
        // the screen if the request failed.
        UserData.Instance.RequestUserCardGroup();
    }

    //After the level-up animation, we show the strengthen results of card/rune.
    private void ShowEnchantResultWindow()
    {
        // Runs only from OnRefresh after the animation. m_bIsCard picks InitCard or InitRune, and
        // both get the new exp, the exp before, the level before and the new level, in that order.
        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/StrengthenResult", delegate(UILayer layer)
        {
            StrengthenResult strengthenResult = layer.GetComponent<StrengthenResult>();
            if (m_bIsCard)
            {
                strengthenResult.InitCard(pendingShowCardRuneId, exp, preExp, oldLevel, level);
            }
            else
            {
                strengthenResult.InitRune(pendingShowCardRuneId, exp, preExp, oldLevel, level);
            }
        });
    }

    /// <summary>
    /// Has two modes. Right after a strengthen animation it only opens the result window and clears
    /// the flag, so the next refresh redraws normally. Otherwise it redraws the coins and the whole
    /// target and material panel, then fires the guide event.
    /// </summary>
    protected override void OnRefresh(UISystem.Navigation op)
    {
        if (isEnchantOver == true)
        {
            isEnchantOver = false;
            
            ShowEnchantResultWindow();

            return;
        }
        m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();

        SetStrengthenOpData();

        // To call guide when enter CardRune message
        GuideSystem.Instance.OnEvent(GuideEvent.EnterStrengthCard);
    }

    /// <summary>
    /// Must run before the screen is used: it fixes card or rune mode, hooks the material strip
    /// callback, tells child components the mode and resets the panel to an empty state.
    /// </summary>
    public void Init(bool isCard)
    {
        m_bIsCard = isCard;
        // 设置回调
        m_DynamisObj.m_CreateObjCallback = AddObjCallBack;
        // Children with an OnMsgType receiver get 0 in card mode and 1 in rune mode;
        // DontRequireReceiver stops Unity from logging errors for children that have no such
        // receiver.
        int ret = isCard ? 0 : 1;
        this.gameObject.BroadcastMessage("OnMsgType", ret, SendMessageOptions.DontRequireReceiver);

        m_objCardSeeDetails.SetActive(false);
        m_objExpLine.SetActive(false);

        m_uilabCoin.text = UserData.Instance.Info.Coins.ToString();

        m_f32Price = 0;
        // m_f32Price was just set to 0, so the label shows "0".
        m_uilabPrice.text = ((int)(m_f32Price)).ToString();

        setCardOrRune(isCard);
    }

    /// <summary>
    /// Loads both prompt images from the chs localization folder under Resources; if a texture is
    /// absent, Resources.Load returns null and mainTexture becomes null.
    /// </summary>
    public void setCardOrRune(bool isCardMsg)
    {
        string selectPath = "Localization/chs/textures/text/" + (isCardMsg ? "text_xuanzemubiaokapai" : "text_xuanzeqianghuafuwen");
        string materialPath = "Localization/chs/textures/text/" + (isCardMsg ? "text_xuanzecailiaokapai" : "text_xuanzecailiaofuwen");
        selectObj.mainTexture = Resources.Load(selectPath, typeof(UnityEngine.Texture)) as Texture;
        materialObj.mainTexture = Resources.Load(materialPath, typeof(UnityEngine.Texture)) as Texture;
    }

    void NetSGetUserLegion()
    {
        // The reply goes to NetRGetUserLegion.
        GameServer.Instance.Request("legion.php?do=GetUserLegion", null, NetRGetUserLegion);
    }

    /// <summary>
    /// Requests the card group first, whatever the outcome, and only then parses StrengExpAdd on
    /// success; int.Parse throws if that field is not an integer string.
    /// </summary>
    void NetRGetUserLegion(GameServer.Response ret)
    {
		// 现在强化材料不需要显示军团经验增加值
        UserData.Instance.RequestUserCardGroup();

        if (ret.Success)
        {
            m_n32LegionExpAdd = int.Parse(ret.Data["StrengExpAdd"].ToString ());
        }
    }

    /// <summary>
    /// Ends the loading started in OnLoad and leaves the screen if the request failed at the
    /// network or server level; otherwise it fires the guide event.
    /// </summary>
    void OnGetUserCardGroup(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);

        if (ret.NetError || !ret.Success)
        {
            UISystem.Instance.Backward(this.gameObject);
            return;
        }

        // To call guide when enter CardRune message
        GuideSystem.Instance.OnEvent(GuideEvent.EnterStrengthCard);
    }

    /// <summary>
    /// 强化操作界面逻辑
    /// </summary>
    public void SetStrengthenOpData()
    {
        // 设置左边大卡牌
        if (m_bIsCard == true)
        {
            // The previous big card is destroyed before a new one is made, so the card branch
            // keeps at most one tracked element under m_Cardparent.
            if (m_pobjLeftElement != null)
            {
                Destroy(m_pobjLeftElement);
                m_pobjLeftElement = null;
            }

            // m_strIDs[0] is the target; an empty list means no target is chosen.
            if (m_SelectData.m_strIDs.Count != 0)
            {
                UserCardInfo userCard = null;
                // Looks in the full Cards collection first and falls back to CardGroup only when
                // Cards is null.
                if (UserData.Instance.Cards != null)
                {
                    userCard = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
                }
                else if (UserData.Instance.CardGroup != null)
                {
                    userCard = UserData.Instance.CardGroup.GetUserCardInfo(m_SelectData.m_strIDs[0]);
                }

                // Returning here skips DynamisAddCards and the price update, so the strip and
                // price from the previous draw stay on screen.
                if (userCard == null)
                {
                    DebugLog.LogError("userCard == null");
                    return;
                }

                #region 当卡牌达到满级时，不让强化
                // A target at its cap is dropped from the selection instead of being shown. After
                // the alert, the code still reaches DynamisAddCards and calculateCardPrice, which
                // now returns "0" because the selection is empty.
                if (userCard.Level >= userCard.CurrentMaxLevel)
                {
                    m_SelectData.m_strIDs.Clear();
                    m_objExpLine.SetActive(false);

                    UISystem.Instance.CreateMessageBox(
                        "GUI/CommonWindows/Alpha_MsgBox",
                        delegate(UIMessageBox layer)
                        {
                            Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                            msgbox.Init("card_strengMax", "dialog_sclose");
                        }
                    );
                }
                #endregion
                else
                {
                    m_objCardSeeDetails.SetActive(true);

                    // A local z of -1 and unit scale place the clone at the parent's origin,
                    // whatever the prefab's own transform is.
                    GameObject cardElement = GameObject.Instantiate(m_objCardElement) as GameObject;
                    m_pobjLeftElement = cardElement;
                    cardElement.transform.parent = m_Cardparent;
                    cardElement.transform.localPosition = new Vector3(0, 0, -1);
                    cardElement.transform.localScale = new Vector3(1, 1, 1);
                    cardElement.name = "CardElement_" + this.m_SelectData.m_strIDs[0];

                    UICardElement elementCard = cardElement.GetComponent<UICardElement>();
                    elementCard.setCard(userCard.UserCardId, userCard.Level, false, false);

                    //显示经验
                    m_objExpLine.SetActive(true);
                    m_uilabLevel.text = userCard.Level.ToString();
                    CardData cardData = CardDataBase.Instance.GetCardForID(userCard.CardId);
                    // Without template data, the exp bar keeps its previous scale and the strip
                    // and price are not refreshed.
                    if (cardData == null)
                        return;

                    Vector3 v3 = m_uisprExpRed.transform.localScale;
                    // ExpArray holds the cumulative exp needed for each level, so progress is (Exp
                    // - ExpArray[Level]) / (ExpArray[Level+1] - ExpArray[Level]), clamped to 0..1.
                    // Example: Level 3, ExpArray[3]=100, ExpArray[4]=250 and Exp=160 give 60/150 =
                    // 0.4, so the bar gets 0.4 of m_fExpLength and the label reads 60/150.
                    v3.x = m_fExpLength * Mathf.Clamp01((Convert.ToSingle(userCard.Exp - cardData.ExpArray[userCard.Level])) / (Convert.ToSingle(cardData.ExpArray[userCard.Level + 1] - cardData.ExpArray[userCard.Level])));
                    m_uisprExpRed.transform.localScale = v3;
                    m_labeExpNum.text = (userCard.Exp - cardData.ExpArray[userCard.Level]).ToString() + "/"
                        + (cardData.ExpArray[userCard.Level + 1] - cardData.ExpArray[userCard.Level]).ToString();

                    // 从材料列表中去除当前被强化的卡牌
                    if (m_MaterialData.m_strIDs.Contains(m_SelectData.m_strIDs[0]))
                    {
                        // If the target had been picked as a material earlier, it is removed here,
                        // before DynamisAddCards and the price run, so neither counts it.
                        m_MaterialData.m_strIDs.Remove(m_SelectData.m_strIDs[0]);
                    }
                }
            }
            else
            {
                m_objCardSeeDetails.SetActive(false);
                m_objExpLine.SetActive(false); 
               
            }

            // Runs in every case except the two early returns and rebuilds the material strip.
            DynamisAddCards();

            m_uilabPrice.text = calculateCardPrice();
        }
        else
        {
            // The rune element is not tracked in a field; the first child of m_Cardparent is
            // destroyed instead.
            if (m_Cardparent.childCount > 0)
            {
                Destroy(m_Cardparent.GetChild(0).gameObject);
            }

            if (m_SelectData.m_strIDs.Count != 0)
            {
                UserRuneInfo userRune = null;
                // Same lookup order as for cards: Runes first, and CardGroup only when Runes is
                // null.
                if (UserData.Instance.Runes != null)
                {
                    userRune = UserData.Instance.Runes.GetUserRuneInfo(m_SelectData.m_strIDs[0]);
                }
                else if (UserData.Instance.CardGroup != null)
                {
                    userRune = UserData.Instance.CardGroup.GetUserRuneInfo(m_SelectData.m_strIDs[0]);
                }

                if (userRune == null)
                {
                    DebugLog.LogError("userruneInfo == null");
                    return;
                }

                #region 当符文达到满级时，不让强化
                // RuneData.MaxLevel is one cap shared by all runes, unlike the per-card
                // CurrentMaxLevel used in the card branch.
                if (userRune.Level >= RuneData.MaxLevel)
                {
                    m_SelectData.m_strIDs.Clear();
                    m_objExpLine.SetActive(false);

                    UISystem.Instance.CreateMessageBox(
                        "GUI/CommonWindows/Alpha_MsgBox",
                        delegate(UIMessageBox layer)
                        {
                            Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                            msgbox.Init("rune_strengMax", "dialog_sclose");
                        }
                    );
                }
                #endregion
                else
                {
                    m_objCardSeeDetails.SetActive(true);

                    GameObject runeElement = GameObject.Instantiate(m_objRuneElement) as GameObject;
                    runeElement.transform.parent = m_Cardparent;
                    runeElement.transform.localPosition = new Vector3(0, 0, -1);
                    runeElement.transform.localScale = new Vector3(1, 1, 1);
                    runeElement.name = "RuneElement_" + this.m_SelectData.m_strIDs[0];

                    UIRuneElement elementRune = runeElement.GetComponent<UIRuneElement>();
                    elementRune.setRune(userRune.UserRuneId, userRune.Level, false);

                    //显示经验
                    m_objExpLine.SetActive(true);
                    m_uilabLevel.text = userRune.Level.ToString();
                    RuneData runeData = RuneDataBase.Instance.GetRuneForID(userRune.RuneId);

                    Vector3 v3 = m_uisprExpRed.transform.localScale;
                    if (userRune.Level >= RuneData.MaxLevel)
                    {
                        v3.x = m_fExpLength;
                        m_labeExpNum.text = "max";
                    }
                    else
                    {
                        // Same progress formula as for cards, using the rune template's ExpArray.
                        v3.x = m_fExpLength * Mathf.Clamp01((Convert.ToSingle(userRune.Exp - runeData.ExpArray[userRune.Level])) / (Convert.ToSingle(runeData.ExpArray[userRune.Level + 1] - runeData.ExpArray[userRune.Level])));
                        m_labeExpNum.text = (userRune.Exp - runeData.ExpArray[userRune.Level]).ToString() + "/"
                            + (runeData.ExpArray[userRune.Level + 1] - runeData.ExpArray[userRune.Level]).ToString();
                    }

                    m_uisprExpRed.transform.localScale = v3;

                    // 从材料列表中去除当前被强化的卡牌
                    if (m_MaterialData.m_strIDs.Contains(m_SelectData.m_strIDs[0]))
                    {
                        m_MaterialData.m_strIDs.Remove(m_SelectData.m_strIDs[0]);
                    }
                }
            }
            else
            {
                m_objCardSeeDetails.SetActive(false);
                m_objExpLine.SetActive(false); 
               
            }

            DynamisAddCards();
            
            // Returns "0" when the selection was just cleared because the rune is at its cap.
            m_uilabPrice.text = calculateRunePrice();
        }
    }

    /// <summary>
    /// Drops one material ID if present, recalculates the price and rebuilds the strip; an unknown
    /// ID changes nothing but still triggers both redraws.
    /// </summary>
    void OnRemoveCard(string id)
    {
        if (m_MaterialData.m_strIDs.Contains(id))
        {
            m_MaterialData.m_strIDs.Remove(id);
        }

        m_uilabPrice.text = calculateCardPrice();
        DynamisAddCards();
    }

    /// <summary>
    /// Rune counterpart of OnRemoveCard, using the rune price.
    /// </summary>
    void OnRemoveRune(string id)
    {
        if (m_MaterialData.m_strIDs.Contains(id))
        {
            m_MaterialData.m_strIDs.Remove(id);
        }

        m_uilabPrice.text = calculateRunePrice();
        DynamisAddCards();
    }

    /// <summary>
    /// 显示大卡牌或者符文详细界面
    /// </summary>
    void OnGUIClickDefDetails()
    {
        // Acts only when a target element exists. It expects child 0 to carry UICardElement in
        // card mode and UIRuneElement in rune mode, as SetStrengthenOpData creates them.
        if (this.m_Cardparent.childCount > 0)
        {
            if (this.m_bIsCard)
            {
				UICardElement card = m_Cardparent.GetChild(0).GetComponent<UICardElement>();
				TiptopCardRuneDetails.ShowUserCard(card.cardId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null); 
            }
            else
            {
                UIRuneElement rune = m_Cardparent.GetChild(0).GetComponent<UIRuneElement>();
				TiptopCardRuneDetails.ShowUserRune(rune.runeId, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null); 
			}
        }
    }

    /// <summary>
    /// 选择强化卡牌
    /// </summary>
    void OnClickSelectCard()
    {
        //打开卡牌背包界面，且打开选择操作方式
        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SelectBase", delegate(UILayer layer)
        {
            SelectBase selectbase = layer.GetComponent<SelectBase>();
            if (m_bIsCard == true)
            {
                // The picker receives m_SelectData itself, with a show filter that hides capped
                // cards and no select filter. The completion delegate only logs the count, so this
                // screen sees the choice when SetStrengthenOpData next reads m_SelectData.
                m_SelectData.m_IsCanShowCallback = this.OnCanShow_CardSelect;
                m_SelectData.m_IsCanSelectCallback = null;
                selectbase.Init(m_SelectData, false, true, SelectBase.InterfaceType.eCard,
					delegate(SelectElementData data)
					{
						DebugLog.Log(data.m_strIDs.Count);
					});
            }
            else
            {
                // The rune show filter hides runes at RuneData.MaxLevel.
                m_SelectData.m_IsCanShowCallback = this.OnCanShow_RuneSelect;
                m_SelectData.m_IsCanSelectCallback = null;
                selectbase.Init(m_SelectData, false, true, SelectBase.InterfaceType.eRune,
					delegate(SelectElementData data)
					{
						DebugLog.Log(data.m_strIDs.Count);
					});
            }
			
        });
    }

    /// <summary>
    /// 选择强化材料
    /// </summary>
    void OnClickSelectMaterial()
    {
        //打开卡牌背包界面，且打开选择操作方式
        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SelectBase", delegate(UILayer layer)
        {
            SelectBase selectbase = layer.GetComponent<SelectBase>();
            if (m_bIsCard == true)
            {
                // Material picking uses both a show filter and a select filter; the rules are in
                // OnCanShow_CardMaterial and OnCanSelect_CardMaterial.
                m_MaterialData.m_IsCanShowCallback = this.OnCanShow_CardMaterial;
                m_MaterialData.m_IsCanSelectCallback = this.OnCanSelect_CardMaterial;
				// for auto-select
				m_MaterialData.rankByLevelAndExp = true;
				
                selectbase.Init(m_MaterialData, true, true, SelectBase.InterfaceType.eCardMaterial,
				delegate(SelectElementData data)
				{
					DebugLog.Log(data.m_strIDs.Count);
				});
            }
            else
            {
                // rankByLevelAndExp is set only in card mode and never cleared in this class, so
                // it stays true on the shared object after the first card material pick.
                m_MaterialData.m_IsCanShowCallback = this.OnCanShow_RuneMaterial;
                m_MaterialData.m_IsCanSelectCallback = this.OnCanSelect_RuneMaterial;
                selectbase.Init(m_MaterialData, true, true, SelectBase.InterfaceType.eRuneMaterial,
					delegate(SelectElementData data)
					{
						DebugLog.Log(data.m_strIDs.Count);
					});
            }

        });
    }

    /// <summary>
    /// 关闭本界面
    /// </summary>
    void OnClickBackButton()
    {
        UISystem.Instance.Backward(this.gameObject);
    }
    /// <summary>
    /// 强化
    /// </summary>
    void OnButtonStrengthen()
    {
        if (this.m_bIsCard == true)
        {
            OnButtonStrengthenCard();
        }
        else
        {
            OnButtonStrengthenRune();
        }
    }

    void OnButtonPreview()
    {
        if (this.m_bIsCard == true)
        {
            OnButtonPreviewCard();
        }
        else
        {
            OnButtonPreviewRune();
        }
    }

    /// <summary>
    /// Runs the same checks as a real strengthen but calls the CardPreview action and changes no
    /// local state; OnAckPreviewCard shows the predicted result.
    /// </summary>
    void OnButtonPreviewCard()
    {
        // Both checks stop with an alert box before any request is sent; the alert text is passed
        // as written.
        if (this.m_SelectData.m_strIDs.Count == 0)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("没有强化目标", "dialog_sclose");
                }
            );

            return;
        }

        if (this.m_MaterialData.m_strIDs.Count <= 0)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("没有强化材料", "dialog_sclose");
                }
            );

            return;
        }

        // Loading starts here and ends in OnAckPreviewCard.
        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm form = new WWWForm();
        // UserCardId2 carries all material IDs joined by underscores (see getPreyCards), and
        // UserCardId1 carries the target.
        form.AddField("UserCardId2", getPreyCards());
        form.AddField("UserCardId1", this.m_SelectData.m_strIDs[0]);
        GameServer.Instance.Request("streng.php?do=CardPreview", form, OnAckPreviewCard);
    }

    /// <summary>
    /// Checks for a target and materials, then asks for confirmation when haveEliteStarCard finds a
    /// valuable material; otherwise it sends the request directly.
    /// </summary>
    void OnButtonStrengthenCard()
    {
        if (this.m_SelectData.m_strIDs.Count == 0)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("没有强化目标", "dialog_sclose");
                }
            );

            return;
        }

        if (this.m_MaterialData.m_strIDs.Count <= 0)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("没有强化材料", "dialog_sclose");
                }
            );

            return;
        }

		if (haveEliteStarCard())
		{
			UISystem.Instance.CreateMessageBox (
				"GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer) {
				Agree_Cancel_MsgBox tempAgree = layer.GetComponent<Agree_Cancel_MsgBox>();
				tempAgree.Init("强化材料包含4星卡牌提示");
				// The confirm box calls SendStrengthCard with its result, and only the value 1
				// sends the request.
				tempAgree.SetCallback(SendStrengthCard);
				}
			);
		}
		else
		{
			// Passing 1 takes the confirmed path without showing a dialog.
			SendStrengthCard(1);
		}
    }

	/// <summary>
	/// The ret guard lets a non-1 dialog result cancel the request; the form layout matches the
	/// preview but posts to the Card action.
	/// </summary>
	void SendStrengthCard(int ret)
	{
		if (ret == 1)
		{
			UISystem.Instance.StartLoading(this.gameObject);
			WWWForm form = new WWWForm();
			form.AddField("UserCardId2", getPreyCards());
			form.AddField("UserCardId1", this.m_SelectData.m_strIDs[0]);
			GameServer.Instance.Request("streng.php?do=Card", form, OnAckStrengthenCard);
		}
	}

    /// <summary>
    /// Rune version of OnButtonPreviewCard, posting to RunePreview with UserRuneId1 and
    /// UserRuneId2.
    /// </summary>
    void OnButtonPreviewRune()
    {
        if (this.m_SelectData.m_strIDs.Count == 0)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("没有强化目标", "dialog_sclose");
                }
            );

            return;
        }

        if (this.m_MaterialData.m_strIDs.Count <= 0)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("没有强化材料", "dialog_sclose");
                }
            );

            return;
        }

        UISystem.Instance.StartLoading(this.gameObject);
        WWWForm form = new WWWForm();
        form.AddField("UserRuneId2", getPreyRunes());
        form.AddField("UserRuneId1", this.m_SelectData.m_strIDs[0]);
        GameServer.Instance.Request("streng.php?do=RunePreview", form, OnAckPreviewRune);
    }

    /// <summary>
    /// Rune version of OnButtonStrengthenCard; haveEliteStarRune decides whether to ask for
    /// confirmation.
    /// </summary>
    void OnButtonStrengthenRune()
    {
        if (this.m_SelectData.m_strIDs.Count == 0)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("没有强化目标", "dialog_sclose");
                }
            );

            return;
        }

        if (this.m_MaterialData.m_strIDs.Count <= 0)
        {
            UISystem.Instance.CreateMessageBox(
                "GUI/CommonWindows/Alpha_MsgBox",
                delegate(UIMessageBox layer)
                {
                    Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
                    msgbox.Init("没有强化材料", "dialog_sclose");
                }
            );

            return;
        }

		if (haveEliteStarRune())
		{   
			UISystem.Instance.CreateMessageBox (
				"GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer) {
					Agree_Cancel_MsgBox tempAgree = layer.GetComponent<Agree_Cancel_MsgBox>();
					tempAgree.Init("材料包含4星或以上符文提示");
					tempAgree.SetCallback(SendStrengthRune);
				}
			);
		}
		else
		{
			SendStrengthRune(1);
		}
    }

	/// <summary>
	/// Posts to the Rune action when ret is 1, and OnAckStrengthenRune handles the reply.
	/// </summary>
	void SendStrengthRune(int ret)
	{
		if ( ret == 1)
		{    
			UISystem.Instance.StartLoading(this.gameObject);
			WWWForm form = new WWWForm();
			form.AddField("UserRuneId2", getPreyRunes());
			form.AddField("UserRuneId1", this.m_SelectData.m_strIDs[0]);
			GameServer.Instance.Request("streng.php?do=Rune", form, OnAckStrengthenRune);
		}
	}

    /// <summary>
    /// On success, order matters. Coins are reduced, the target's old Exp and Level are copied from
    /// the cache, the materials are cleared, and the animation window gets the info object before
    /// UpdateCard runs inside its callback.
    /// </summary>
    void OnAckStrengthenCard(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);

        DebugLog.Log("UserCards " + ret.ToJson());
        if (ret.Success)
        {
            // Coins in the reply is the amount spent, so it is subtracted from the local balance
            // rather than replacing it.
            UserData.Instance.Info.Coins -= int.Parse(ret.Data["Coins"].ToString());
            
			// Read from Cards rather than CardGroup, so the target must be present in Cards at
			// this point.
			UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(this.m_SelectData.m_strIDs[0]);

			preExp = userCardInfo.Exp;
			exp = int.Parse(ret.Data["Exp"].ToString());
			level = int.Parse(ret.Data["CardLevel"].ToString());
            oldLevel = userCardInfo.Level;
			pendingShowCardRuneId = userCardInfo.UserCardId;
            // Cleared because the materials were consumed, so the next SetStrengthenOpData shows
            // an empty strip and a price of 0.
            m_MaterialData.m_strIDs.Clear();

            // When start to load the animation of confirm, we call it.
            GuideSystem.Instance.OnEvent(GuideEvent.EnterStrengthResult);

            UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface",
               delegate(UILayer layer)
               {
                   // 得到动画对象 
                   CardRuneBornInterface uc = layer as CardRuneBornInterface;
                   // InitEnchant receives the info object before the UpdateCard call below writes
                   // the new level and exp.
                   uc.InitEnchant(userCardInfo);
                   // 由于上面销毁厉害，所以在这里改掉数据
                   UserData.Instance.UpdateCard(userCardInfo.UserCardId, level, exp);
               });
        }
    }
    //强化动画的回调
    void OnEnchantOver()
    {
        // Read and cleared by OnRefresh, which then opens the result window from the values stored
        // in OnAckStrengthenCard or OnAckStrengthenRune instead of redrawing the panel.
        isEnchantOver = true;
    }

    /// <summary>
    /// Shows the predicted outcome from the preview reply without touching coins, the material list
    /// or the cached card.
    /// </summary>
    void OnAckPreviewCard(GameServer.Response ret)
    {
        DebugLog.Log("PreviewCard " + ret.ToJson());
        UISystem.Instance.OnLoadOK(this.gameObject);

        if (ret.Success)
        {
            UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(this.m_SelectData.m_strIDs[0]);
			UISystem.Instance.CreateWindow("GUI/StrengthenRoom/StrengthenResult",
				delegate(UILayer layer)
				{
					StrengthenResult strengthenResult = layer.GetComponent<StrengthenResult>();
					// Argument order matches ShowEnchantResultWindow: new exp, current exp,
					// current level, new level.
					strengthenResult.InitCard(userCardInfo.UserCardId, int.Parse(ret.Data["Exp"].ToString()), userCardInfo.Exp, userCardInfo.Level,  int.Parse(ret.Data["CardLevel"].ToString()));
				});
        }
    }

    /// <summary>
    /// Rune counterpart of OnAckStrengthenCard, reading RuneLevel from the reply; it fires no guide
    /// event.
    /// </summary>
    void OnAckStrengthenRune(GameServer.Response ret)
    {
        DebugLog.Log("UserCards " + ret.ToJson());
        UISystem.Instance.OnLoadOK(this.gameObject);

        if (ret.Success)
        {
            UserData.Instance.Info.Coins -= int.Parse(ret.Data["Coins"].ToString());
            
            UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(this.m_SelectData.m_strIDs[0]);
            
			// 显示强化动画
			exp = int.Parse (ret.Data ["Exp"].ToString ());
			// preExp and oldLevel are taken from the cache before UpdateRune runs in the window
			// callback.
			preExp = userRuneInfo.Exp;
			level = int.Parse(ret.Data["RuneLevel"].ToString());
            oldLevel = userRuneInfo.Level;
			pendingShowCardRuneId = userRuneInfo.UserRuneId;
            m_MaterialData.m_strIDs.Clear();

            UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface",
                    delegate(UILayer layer)
                    {
                        // 得到动画对象 
                        CardRuneBornInterface uc = layer as CardRuneBornInterface;
                        uc.InitEnchant(userRuneInfo);

                        // 为了数据展示同步
                        UserData.Instance.UpdateRune(userRuneInfo.UserRuneId, level, exp);
                        
                    });
        }
    }

    /// <summary>
    /// Rune preview reply, shown the same way as OnAckPreviewCard but through InitRune.
    /// </summary>
    void OnAckPreviewRune(GameServer.Response ret)
    {
        DebugLog.Log("PreviewCard " + ret.ToJson());
        UISystem.Instance.OnLoadOK(this.gameObject);

        if (ret.Success)
        {
            UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(this.m_SelectData.m_strIDs[0]);
			UISystem.Instance.CreateWindow("GUI/StrengthenRoom/StrengthenResult",
				delegate(UILayer layer)
				{
					StrengthenResult strengthenResult = layer.GetComponent<StrengthenResult>();
					strengthenResult.InitRune(userRuneInfo.UserRuneId, int.Parse(ret.Data["Exp"].ToString()), userRuneInfo.Exp, userRuneInfo.Level, 
						int.Parse(ret.Data["RuneLevel"].ToString()));
				});
        }  
    }

	/// <summary>
	/// Determines whether have elite star card.
	/// </summary>
	/// <returns><c>true</c> if have elite star card; otherwise, <c>false</c>.</returns>
	bool haveEliteStarCard()
	{
		// Returns on the first material that is above 3 stars or at level 5 or higher, and an
		// empty list returns false. Every material must exist in Cards and in the card database,
		// because neither lookup is null-checked.
		for (int i = 0; i < m_MaterialData.m_strIDs.Count; i++)
		{
			UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(m_MaterialData.m_strIDs[i]);
			CardData cardData = CardDataBase.Instance.GetCardForID(userCardInfo.CardId);
			if (cardData.Star > 3)
			{
				return true;
			}
			
			// 等级大于等于5级后，警告
			if(userCardInfo.Level >= 5)
			{
				return true;
			}
		}
		return false;
	}
	
	/// <summary>
	/// Determines whether have elite star rune.
	/// </summary>
	/// <returns><c>true</c> if have elite star rune; otherwise, <c>false</c>.</returns>
	bool haveEliteStarRune()
	{
		// Only 4 stars or more triggers the rune warning; rune level is not checked.
		for (int i = 0; i < m_MaterialData.m_strIDs.Count; i++)
		{
			UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(m_MaterialData.m_strIDs[i]);
			RuneData runeData = RuneDataBase.Instance.GetRuneForID(userRuneInfo.RuneId);
			if (runeData.Star >= 4)
			{
				return true;
			}
		}
		return false;
	}

    /// <summary>
    /// Joins material IDs with underscores in list order, so ["12","34","56"] becomes "12_34_56";
    /// one ID gives just that ID, and an empty list gives an empty string.
    /// </summary>
    string getPreyCards()
    {
        string ret = string.Empty;

        for (int i = 0; i < m_MaterialData.m_strIDs.Count; i++)
        {
            if (i != 0)
            {
                ret += "_";
            }

            ret += m_MaterialData.m_strIDs[i];
        }

        return ret;
    }

    /// <summary>
    /// Same joining as getPreyCards, used for the rune form field.
    /// </summary>
    string getPreyRunes()
    {
        string ret = string.Empty;

        for (int i = 0; i < m_MaterialData.m_strIDs.Count; i++)
        {
            if (i != 0)
            {
                ret += "_";
            }

            ret += m_MaterialData.m_strIDs[i];
        }

        return ret;
    }
	
	

	#region price calc

	/// <summary>
	/// Returns the coin cost as text. With no target the result is "0", and with a target but no
	/// materials the sum stays 0, so the result is also "0".
	/// </summary>
	string calculateCardPrice()
	{
		if (m_SelectData.m_strIDs.Count == 0) 
		{
			return "0";
		}
		
        // Legion bonus as a percentage, read from UserData.
        int n32LegionExpAdd = UserData.Instance.Legion.StrengExpAdd;
		int n32ExpAdd = 0;
		
        foreach (string strID in m_MaterialData.m_strIDs)
        {
            UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(strID);
            CardData carddata = CardDataBase.Instance.GetCardForID(userCard.CardId);

            // Each material adds (BaseExp + Exp) raised by the legion percent and truncated, then
            // scaled by the m_zn32CardBaseExp entry for its star and truncated again. Star must be
            // at least 1 for the index to be valid.
            int n32AddExp = (int)((carddata.BaseExp + userCard.Exp) * (1.0f + n32LegionExpAdd / 100.0f));
            n32ExpAdd += (int)(n32AddExp * CardData.m_zn32CardBaseExp[carddata.Star - 1]);
        }

        // 在这里算一下消耗，算法
		UserCardInfo userCardSelect = UserData.Instance.Cards.GetUserCardInfo(this.m_SelectData.m_strIDs[0]);
		CardData cardDataSelect = CardDataBase.Instance.GetCardForID(userCardSelect.CardId);

        int n32Price = n32ExpAdd;
		// Cost is the exp total times the target's star factor, divided by 10 with integer
		// division and multiplied back by 10, which rounds down to a multiple of 10. Example:
		// total 1234 with factor 3 gives 3702 / 10 = 370, then 3700.
		int n32ChgRank = n32Price * CardData.m_zn32CardBaseChg[cardDataSelect.Star - 1] / 10;
		n32ChgRank *= 10;
		
		return n32ChgRank.ToString();
	}

	/// <summary>
	/// Rune price: there is no per-material star factor, and the legion bonus is applied as
	/// n32LegionExpAdd * 0.01f.
	/// </summary>
	string calculateRunePrice()
	{
		if (m_SelectData.m_strIDs.Count == 0) 
		{
			return "0";
		}
		
		int n32LegionExpAdd = UserData.Instance.Legion.StrengExpAdd;
        m_f32Price = 0;
		int n32ExpAdd = 0;
		
        foreach (string strID in m_MaterialData.m_strIDs)
        {
            UserRuneInfo userRune = UserData.Instance.Runes.GetUserRuneInfo(strID);
            RuneData runeData = RuneDataBase.Instance.GetRuneForID(userRune.RuneId);

            // Example: Exp 30, BaseExp 200 and a legion bonus of 0 give 230.
            n32ExpAdd += (int)((userRune.Exp + runeData.BaseExp) * (1.0f + n32LegionExpAdd * 0.01f));
        }

        // 在这里算一下消耗，算法
		UserRuneInfo userRuneSelect = UserData.Instance.Runes.GetUserRuneInfo(this.m_SelectData.m_strIDs[0]);
		RuneData runeDataSelect = RuneDataBase.Instance.GetRuneForID(userRuneSelect.RuneId);

        int n32Price = n32ExpAdd;
		// Rounds down to a multiple of 10 as the card price does, using the target rune's factor
		// from m_zn32RuneBaseChg.
		int n32ChgRank = n32Price * RuneData.m_zn32RuneBaseChg[runeDataSelect.Star - 1] / 10;
		n32ChgRank *= 10;
		
		return n32ChgRank.ToString();
	}

	#endregion

    /// <summary>
    /// Rebuilds the material strip by handing m_DynamisObj a JSON array of the material IDs in
    /// selection order; an empty selection still passes an empty array.
    /// </summary>
    void DynamisAddCards()
    {
        // 先获得列表
        JsonData jd = LitJson.JsonMapper.ToObject("[]");

        string[] strId = null;
        if (this.m_bIsCard)
        {
            //显示选择的材料列表
            strId = this.m_MaterialData.m_strIDs.ToArray();
        }
        else
        {
            //显示选择的材料列表
            strId = this.m_MaterialData.m_strIDs.ToArray();
        }

        if (strId.Length > 0)
        {
            for (int i = 0; i < strId.Length; i++)
            {
                jd.Add(strId[i]);
            }
        }

        // 传送
        m_DynamisObj.Init(jd);
    }

    /// <summary>
    /// Receives one strip object with its JSON element, whose string form is a material user ID
    /// from DynamisAddCards, and fills the object's PreyCardRune as a card or a rune depending on
    /// the mode.
    /// </summary>
    void AddObjCallBack(GameObject obj, JsonData data)
    {
        string dataStr = data.ToString();
        if (m_bIsCard)
        {
            PreyCardRune preyCard = obj.GetComponent<PreyCardRune>();
            preyCard.SetCard(dataStr);
        }
        else
        {
            PreyCardRune preyCard = obj.GetComponent<PreyCardRune>();
            preyCard.SetRune(dataStr);
        }
    }

    /// <summary>
    /// Target filter. bCheckbox makes CardGroup the source instead of Cards. Missing cards and
    /// cards at their cap are hidden; the cap is MaxLevelAfterEvolution for evolved cards and
    /// MaxLevel otherwise.
    /// </summary>
    bool OnCanShow_CardSelect(string userID, bool bCheckbox)
    {
        UserCardInfo userCardInfo = null;
        if (bCheckbox)
        {
            userCardInfo = UserData.Instance.CardGroup.GetUserCardInfo(userID);
        }
        else
        {
            userCardInfo = UserData.Instance.Cards.GetUserCardInfo(userID);
        }

        if (userCardInfo == null)
        {
            return false;
        }

        CardData carddata = CardDataBase.Instance.GetCardForID(userCardInfo.CardId);
        if (userCardInfo.Evolution && userCardInfo.Level >= CardData.MaxLevelAfterEvolution)
        {
            return false;
        }

        if (!userCardInfo.Evolution && userCardInfo.Level >= CardData.MaxLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Card material show filter: hides missing cards, the current target and any card in
    /// CardGroup, and with bCheckbox also any card above level 0.
    /// </summary>
    bool OnCanShow_CardMaterial(string userID, bool bCheckbox)
    {
        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(userID);
        CardData carddata = userCardInfo == null ? null : CardDataBase.Instance.GetCardForID(userCardInfo.CardId);
        // A card that is missing from Cards or from the card database is not shown.
        if (userCardInfo == null || carddata == null)
        {
            return false;
        }

        //选择界面的不能使用
        if (bCheckbox == true)
        {
            if (userCardInfo.Level > 0)
            {
                return false;
            }
        }

        // The Count check comes first, so no index is read from an empty selection.
        if ((this.m_SelectData.m_strIDs.Count > 0) && (userID.Equals(this.m_SelectData.m_strIDs[0])))
        {
            return false;
        }

        if (UserData.Instance.CardGroup.GetUserCardInfo(userID) != null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rune target filter, using the same bCheckbox choice of source as for cards; only runes below
    /// RuneData.MaxLevel are shown.
    /// </summary>
    bool OnCanShow_RuneSelect(string userID, bool bCheckbox)
    {
        UserRuneInfo userRuneInfo = null;
        if (bCheckbox)
        {
            userRuneInfo = UserData.Instance.CardGroup.GetUserRuneInfo(userID);
        }
        else
        {
            userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(userID);
        }

        if (userRuneInfo == null)
        {
            return false;
        }

        RuneData carddata = RuneDataBase.Instance.GetRuneForID(userRuneInfo.RuneId);
        if (userRuneInfo.Level >= RuneData.MaxLevel)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rune material show filter with the same rules as OnCanShow_CardMaterial, checked against the
    /// card group's runes.
    /// </summary>
    bool OnCanShow_RuneMaterial(string userID, bool bCheckbox)
    {
        UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(userID);
        RuneData carddata = userRuneInfo == null ? null : RuneDataBase.Instance.GetRuneForID(userRuneInfo.RuneId);
        if (userRuneInfo == null || carddata == null)
        {
            return false;
        }

        //选择界面的不能使用
        if (bCheckbox == true)
        {
            if (userRuneInfo.Level > 0)
            {
                return false;
            }
        }

        if ((this.m_SelectData.m_strIDs.Count > 0) && (userID.Equals(this.m_SelectData.m_strIDs[0])))
        {
            return false;
        }

        if (UserData.Instance.CardGroup.GetUserRuneInfo(userID) != null)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Rejects, in this order: cards in CardGroup, cards missing from Cards or the database, level
    /// 5 or more, 4 stars or more, level above 0 when bCheckbox is set, and locked cards.
    /// GenerateCardMaterialList calls it with bCheckbox true, so auto-select takes only level-0
    /// cards.
    /// </summary>
    bool OnCanSelect_CardMaterial(string userID, bool bCheckbox)
    {
        if (UserData.Instance.CardGroup.GetUserCardInfo(userID) != null)
        {
            return false;
        }

        UserCardInfo userCardInfo = UserData.Instance.Cards.GetUserCardInfo(userID);
        CardData carddata = userCardInfo == null ? null : CardDataBase.Instance.GetCardForID(userCardInfo.CardId);
        if (userCardInfo == null || carddata == null)
        {
            return false;
        }
                
        if (userCardInfo.Level >= 5)
        {
            return false;
        }

        if (carddata.Star >= 4)
        {
            return false;
        }

        if (bCheckbox == true)
        {
            if (userCardInfo.Level > 0)
            {
                return false;
            }
        }

        if (userCardInfo.Lock)
        {
            return false;
        }

        return true;
    }
    /// <summary>
    /// Rejects runes in the card group, missing runes, level 4 or more, 4 stars or more, and with
    /// bCheckbox any rune above level 0.
    /// </summary>
    bool OnCanSelect_RuneMaterial(string userID, bool bCheckbox)
    {
        if (UserData.Instance.CardGroup.GetUserRuneInfo(userID) != null)
        {
            return false;
        }

        UserRuneInfo userRuneInfo = UserData.Instance.Runes.GetUserRuneInfo(userID);
        RuneData carddata = userRuneInfo == null ? null : RuneDataBase.Instance.GetRuneForID(userRuneInfo.RuneId);
        if (userRuneInfo == null || carddata == null)
        {
            return false;
        }

        if (userRuneInfo.Level >= 4)
        {
            return false;
        }

        if (carddata.Star >= 4)
        {
            return false;
        }

        if (bCheckbox == true)
        {
            if (userRuneInfo.Level > 0)
            {
                return false;
            }
        }

        return true;
    }

	/// <summary>
	/// Raises the click auto select event.
	/// 智能选择材料
	/// </summary>
	void OnClickAutoSelect()
	{
		// 未指定强化目标
		if (m_SelectData.m_strIDs.Count == 0)
		{
			UISystem.Instance.CreateMessageBox (
				"GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer) {
				Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
				msgbox.Init("没有强化目标", "dialog_sclose");}
			);
			return;
		}

		// Refreshes the full card or rune list so auto-select works on current data; loading stays
		// on until OnGetUserCards or OnGetUserRunes ends it.
		m_bRequesting = true;
		UISystem.Instance.StartLoading (this.gameObject);
		
		if (m_bIsCard) 
		{
			UserData.Instance.RequestUserCards ();
		} else 
		{
			UserData.Instance.RequestUserRunes();
		}
	}

	/// <summary>
	/// Acts only while an auto-select is pending, and clears the flag first so a later reply does
	/// nothing. On failure only the loading state ends and the materials stay as they were.
	/// </summary>
	void OnGetUserCards(GameServer.Response ret)
	{
		if (!m_bRequesting)
		{
			return ;
		}
		m_bRequesting = false;

        // 因为不是用界面打开，所以只关闭LoadOK就ok了
		UISystem.Instance.OnLoadOK (this.gameObject);

		if (ret.Success)
		{
			SelectCardMaterialsAuto();
		}
	}

	/// <summary>
	/// Rune counterpart of OnGetUserCards.
	/// </summary>
	void OnGetUserRunes(GameServer.Response ret)
	{
		if (!m_bRequesting)
		{
			return ;
		}
		m_bRequesting = false;
		
        // 因为不是用界面打开，所以只关闭LoadOK就ok了
		UISystem.Instance.OnLoadOK (this.gameObject);
		
		if (ret.Success)
		{
			SelectRuneMaterialsAuto();
		}
	}

	/// <summary>
	/// One auto-select candidate: exp is its computed contribution, id its card template ID (cards
	/// only, used for the dog-food check), userID the owned instance ID and star its star count
	/// (runes only).
	/// </summary>
	public struct MaterialInfo
	{
		public int exp;
		public string id;
		public string userID;
		public int star;
	}

    /// <summary>
    /// Orders card candidates: those whose template ID is in CardDataBase.DogFoodIDs come first,
    /// then higher exp before lower, then higher numeric userID first.
    /// </summary>
    public class ComparerCardExp : IComparer<MaterialInfo>
    {
        //经验从多到少排序
        public int Compare(MaterialInfo x, MaterialInfo y)
        {
            // When both or neither candidate is dog food, the comparison falls through to exp.
            if (CardDataBase.DogFoodIDs.Contains(x.id))
            {
                if (!CardDataBase.DogFoodIDs.Contains(y.id))
                {
                    return -1;
                }
            }
            else if(CardDataBase.DogFoodIDs.Contains(y.id))
            {
                return 1;
            }

            // y minus x gives descending order; exp 70 against 40 returns -30, which puts 70
            // first.
            int ret = y.exp - x.exp;
            if (ret == 0)
            {
                // userID must parse as an int, or int.Parse throws.
                ret = int.Parse(y.userID) - int.Parse(x.userID);
            }
            return ret;
        }
    }

    /// <summary>
    /// Orders rune candidates: higher exp first, then higher star, then higher numeric userID.
    /// </summary>
    public class ComparerRuneExp : IComparer<MaterialInfo>
    {
        public int Compare(MaterialInfo x, MaterialInfo y)
        {
			int ret = y.exp - x.exp;
			if (ret == 0)
			{
				ret = y.star - x.star;
				if (ret == 0)
				{
					ret = int.Parse(y.userID) - int.Parse(x.userID);
				}
			}
			return ret;
        }
    }

    /// <summary>
    /// Builds the sorted card candidate list from all owned cards. A candidate must pass
    /// OnCanSelect_CardMaterial with bCheckbox true and have Exp 0.
    /// </summary>
    SortList<MaterialInfo> GenerateCardMaterialList()
    {
        SortList<MaterialInfo> ret = new SortList<MaterialInfo>(new ComparerCardExp());

        string[] cardIDs = UserData.Instance.Cards.GetUserCardIDs();
        if (cardIDs == null)
        {
            DebugLog.LogError("Found No Card!");
            return ret;
        }

        int count = cardIDs.Length;
        int expAdd = UserData.Instance.Legion.StrengExpAdd;
        // The legion bonus is treated as at least 1 percent here.
        if (expAdd < 1)
        {
            expAdd = 1;
        }

        // --count > -1 visits indexes Length-1 down to 0.
        while(--count > -1)
        {
            string id = cardIDs[count];
            if (!OnCanSelect_CardMaterial(id, true))
            {
                continue;
            }
            UserCardInfo userCard = UserData.Instance.Cards.GetUserCardInfo(id);
            
            if(userCard.Exp > 0)
            {
                continue;
            }
            
            CardData cardData = CardDataBase.Instance.GetCardForID(userCard.CardId);
            if (userCard == null || cardData == null)
            {
                continue;
            }
			if (cardData.Star > 3 && !CardDataBase.DogFoodIDs.Contains (userCard.CardId))
			{
				continue;
			}

			// Example: BaseExp 100, Exp 0, bonus 1 and Star 2 give 100 * 1.01 * 0.7 = 70.7,
			// truncated to 70. Candidates worth 0 or less are dropped.
			int n32AddExp = (int)((userCard.Exp + cardData.BaseExp) * (1.0f + expAdd * 0.01f) * (0.5f+0.1f* cardData.Star));
            if (n32AddExp > 0)
            {
                ret.Add(new MaterialInfo
                {
                    id = cardData.CardId,
                    exp = n32AddExp,
                    userID = id,
                });
            }
        }

        return ret;
    }

    //自动选择卡牌材料
    void SelectCardMaterialsAuto()
    {
        // Replaces the material selection with a greedy pick from the sorted candidates that tries
        // to bring the target to its level cap.
        if (m_SelectData.m_strIDs.Count < 1)
        {
            return;
        }

        UserCardInfo target = UserData.Instance.Cards.GetUserCardInfo(m_SelectData.m_strIDs[0]);
        if (target == null)
        {
            DebugLog.LogError("Target cannot found! UserID:"+m_SelectData.m_strIDs[0]);
            return;
        }

        CardData targetData = CardDataBase.Instance.GetCardForID(target.CardId);
        if (targetData == null)
        {
            DebugLog.LogError("Card Not Exist In DataBase! ID:" + target.CardId);
            return;
        }

        SortList<MaterialInfo> list = GenerateCardMaterialList();
        int count = list.Count;
        // With no candidates, the current material selection is left unchanged.
        if (count < 1)
        {
          //如果卡牌列表为空，弹出提示框
            GameClient.Instance.PopGeneralMessageBox("HD_enchant_noAvailable");
            return;
        }

        m_MaterialData.m_strIDs.Clear();

        // n32Sum starts as the exp still missing up to the cap, taken from the cumulative ExpArray
        // entry at MaxLevelAfterEvolution or MaxLevel.
        int n32Sum = targetData.ExpArray[target.Evolution ? CardData.MaxLevelAfterEvolution : CardData.MaxLevel] - target.Exp;
        for (int i = 0; i < count; ++i)
        {
            // A candidate is taken if it overshoots the remaining need by less than 10. Example:
            // with a need of 100 and exps 60, 50, 30, 15, it takes 60 (40 left), skips 50 (would
            // be -10), takes 30 (10 left), takes 15 (-5) and stops.
            if ((n32Sum - list[i].exp) > -10)
            {
                n32Sum -= list[i].exp;
                m_MaterialData.m_strIDs.Add(list[i].userID);

                if (n32Sum <= 0)
                {
                    break;
                }
            }
        }

        int nowCount = m_MaterialData.m_strIDs.Count;
        // If the need is still not met, the last and lowest-ranked candidate is appended unless it
        // was the last one added, and the panel is then redrawn with the new strip and price.
        if (n32Sum > 0)
        {
            // 如果还差，就把最后一个补上
            if ((nowCount < 1) || !(m_MaterialData.m_strIDs[nowCount - 1].Equals(list[count - 1].userID)))
            {
                m_MaterialData.m_strIDs.Add(list[count - 1].userID);
            }
        }

        SetStrengthenOpData();
    }

    /// <summary>
    /// Rune candidate list: filtered like the card list but with OnCanSelect_RuneMaterial, and only
    /// runes of 3 stars or fewer are kept; exp has no star factor.
    /// </summary>
    SortList<MaterialInfo> GenerateRuneMaterialList()
    {
		SortList<MaterialInfo> ret = new SortList<MaterialInfo>(new ComparerRuneExp());

        string[] runeIDs = UserData.Instance.Runes.GetUserRuneIDs();
        if (runeIDs == null)
        {
            DebugLog.LogError("Found No Rune!");
            return ret;
        }

        int count = runeIDs.Length;
        int expAdd = UserData.Instance.Legion.StrengExpAdd;
        if (expAdd < 1)
        {
            expAdd = 1;
        }

        while (--count > -1)
        {
            string id = runeIDs[count];
            if (!OnCanSelect_RuneMaterial(id, true))
            {
                continue;
            }
            UserRuneInfo userRune = UserData.Instance.Runes.GetUserRuneInfo(id);
            if (userRune.Exp > 0)
            {
                continue;
            }

            RuneData runeData = RuneDataBase.Instance.GetRuneForID(userRune.RuneId);
            if (userRune == null || runeData == null)
            {
                continue;
            }
            if (runeData.Star > 3)
            {
                continue;
            }

            // Example: BaseExp 50, Exp 0 and the minimum bonus of 1 give 50 * 1.01 = 50.5,
            // truncated to 50.
            int n32AddExp = (int)((userRune.Exp + runeData.BaseExp) * (1.0f + expAdd * 0.01f));
            if (n32AddExp > 0)
            {
                ret.Add(new MaterialInfo
                {
					star = runeData.Star,
                    exp = n32AddExp,
                    userID = id,
                });
            }
        }

        return ret;
    }

    //自动选择符文材料
    void SelectRuneMaterialsAuto()
    {
        // Same greedy pick as for cards, aimed at ExpArray[RuneData.MaxLevel].
        if (m_SelectData.m_strIDs.Count < 1)
        {
            return;
        }

        UserRuneInfo target = UserData.Instance.Runes.GetUserRuneInfo(m_SelectData.m_strIDs[0]);
        if (target == null)
        {
            DebugLog.LogError("Target cannot found! UserID:" + m_SelectData.m_strIDs[0]);
            return;
        }

        RuneData targetData = RuneDataBase.Instance.GetRuneForID(target.RuneId);
        if (targetData == null)
        {
            DebugLog.LogError("Card Not Exist In DataBase! ID:" + target.RuneId);
            return;
        }

        SortList<MaterialInfo> list = GenerateRuneMaterialList();
        int count = list.Count;
        if (count < 1)
        {
            //符文列表为空，弹出提示框
            GameClient.Instance.PopGeneralMessageBox("HD_enchant_noAvailable");
            return;
        }

        m_MaterialData.m_strIDs.Clear();

        // Runes have no evolution variant, so the cap used here is RuneData.MaxLevel.
        int n32Sum = targetData.ExpArray[RuneData.MaxLevel] - target.Exp;
        for (int i = 0; i < count; ++i)
        {
            if ((n32Sum - list[i].exp) > -10)
            {
                n32Sum -= list[i].exp;
                m_MaterialData.m_strIDs.Add(list[i].userID);

                if (n32Sum <= 0)
                {
                    break;
                }
            }
        }

        int nowCount = m_MaterialData.m_strIDs.Count;
        if (n32Sum > 0)
        {
            // 如果还差，就把最后一个补上
            if ((nowCount < 1) || !(m_MaterialData.m_strIDs[nowCount - 1].Equals(list[count - 1].userID)))
            {
                m_MaterialData.m_strIDs.Add(list[count - 1].userID);
            }
        }

        SetStrengthenOpData();
    }
}
