/*
 * Runs the arena card-draft window. On load it asks the server (EnterSelect) for the extra-card
 * count, the cards already chosen and the current offer. It shows chosen cards as heads in m_grid
 * and offered cards in the m_animationCards slots. Picking an offer sends SelectCard; on success
 * the card slides toward the grid, and once its head is added the counter is refreshed and the
 * offer stored in m_nextCards is dealt. In hall mode the chosen cards come from EnterConfigure and
 * the user's stored arena cards, and ExtraCard draws more. EnterSelect reads m_bIsHall, so Init
 * must have set it by the time the response arrives.
 */
using UnityEngine;
using LitJson;
 
public class UIArenakingGetCard : UILayer
{
    public StringIDLabel m_LabelTopTxt;
    public StringIDLabel m_CardGroup;
    public StringIDLabel m_GetCardNum;

    public animationCard[] m_animationCards;
    public UIGrid m_grid;

    public GameObject m_objFangpai;
    public GameObject m_objNexthui;
    public GameObject m_objNextliang;
    public GameObject m_objGuideEffect;

    string m_RuneList;
    /// <summary>
    /// Id of the pick awaiting a server reply; while it is non-empty, further picks are ignored.
    /// </summary>
    string m_selectCardID;
    /// <summary>
    /// Offer received with the last successful pick, held until the moved card's head is in the
    /// grid; "-1" means none.
    /// </summary>
    string m_nextCards;
    /// <summary>
    /// Remaining extra-card draws, counted down by NetRExtraCard.
    /// </summary>
    int m_strExtraCount;
    bool m_bIsHall;
    string m_strImageHeadPath = "GUI/Arenaking/cardHeadElement";

    /// <summary>
    /// 1 while an offer is on screen, 0 otherwise; added to the total shown on the card counter.
    /// </summary>
    int m_nOptionalCard = 0;
    JsonData m_data;

    Effect m_objEffect;

    /// <summary>
    /// Sets the mode, the matching buttons and the top text; data is kept for the rule panel.
    /// </summary>
    public  void Init(JsonData data,bool isHall)
    {
        m_data = data;
        m_RuneList = data["usableRuneIds"].ToString();
        m_bIsHall = isHall;

        if (isHall)
        {
            m_objFangpai.SetActive(true);
            m_objNextliang.SetActive(false);
            m_objNexthui.SetActive(false);
            m_LabelTopTxt.stringID = "extraCardTips";
        }
        else
        {
            m_objFangpai.SetActive(false);
            m_objNextliang.SetActive(false);
            m_objNexthui.SetActive(true);
            m_LabelTopTxt.stringID = "createGroupTips";
        }
    }

    protected override void OnLoad(UISystem.Navigation op)
    {
        op.startLoading = true;
        WWWForm form = new WWWForm();
        GameServer.Instance.Request("arenaking.php?do=EnterSelect", form, EnterSelect);
    }

    /// <summary>
    /// When no chosen ids are sent (not a string), the grid starts empty. In hall mode the load
    /// only completes after EnterConfigure answers; otherwise the underscore-separated ids are
    /// shown. A missing offer is passed on as "-1". A failed request closes the window and goes
    /// back.
    /// </summary>
    void EnterSelect(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_strExtraCount = int.Parse(ret.Data["ExtraCount"].ToString());
            m_GetCardNum.Format(m_strExtraCount.ToString());
            if(!ret.Data["SelectedCardIds"].IsString)
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                InitImageHead(null);
            }
            else if (m_bIsHall)
            {
                WWWForm form = new WWWForm();
                GameServer.Instance.Request("arenaking.php?do=EnterConfigure", form, NetREnterConfigure);
            }
            else
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                InitImageHead(ret.Data["SelectedCardIds"].ToString());
            }
   

            if(!ret.Data["OptionalCardIds"].IsString)
            {
                OptionalCardIds("-1");
                m_nOptionalCard = 0;
            }
            else
            {
                OptionalCardIds(ret.Data["OptionalCardIds"].ToString());
            }

            // A draft with no picks yet, outside the hall, opens the rule panel first.
            if(string.IsNullOrEmpty(ret.Data["SelectedCardIds"].ToString()) && !m_bIsHall)
            {
                OnShowRulePanel();
            }
        }
        else
        {
            UISystem.Instance.OnWindowLoadFailedAndBackward(this);
        }
    }

    void NetREnterConfigure(GameServer.Response ret)
    {
        // Loading ends whether or not the request succeeded.
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (ret.Success)
        {
            if (ret.Data.Contains("CardInfos"))
            {
                UserData.Instance.setArenakingCards(ret.Data["CardInfos"]);
                InitImageHeadArrayUser(UserData.Instance.ArenaKingCards.GetUserCardIDs());
            }
        }
    }


    void NetSSelectCard(string id)
    {
        m_selectCardID = id;
        UISystem.Instance.StartLoading(gameObject);
        WWWForm form = new WWWForm();
        form.AddField("CardId", m_selectCardID);
        GameServer.Instance.Request("arenaking.php?do=SelectCard", form, NetRSelectCard);
    }

    /// <summary>
    /// On success the chosen card is animated, the pick lock is released and the next offer is kept
    /// for OnMoveCardEnd. A non-string reply becomes "-1", so no new offer is dealt.
    /// </summary>
    void NetRSelectCard(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (ret.Success)
        {
            OnMoveCard(m_selectCardID);
            m_selectCardID = string.Empty;
            m_nOptionalCard = 0;

            if (!ret.Data.IsString)
            {
                m_nextCards = "-1";        
            }
            else
            {
                m_nextCards = ret.Data.ToString();
            }
        }
        else{
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
                        {
                            Alpha_MsgBox msg = layer.GetComponent<Alpha_MsgBox>();
                            msg.Init("http_io", "dialog_sclose");
                            // On failure the lock is only released when the message box is built,
                            // so picking stays blocked until then.
                            m_selectCardID = string.Empty;
                        });
        }
    }


    void SelectedCardIds(string ids)
    {
        if(string.IsNullOrEmpty(ids))
            return;

        string[] strIds = ids.Split('_');

    }

    /// <summary>
    /// Deals an underscore-separated offer into the slots, or hides the offer row for empty or
    /// "-1".
    /// </summary>
    void OptionalCardIds(string ids)
    {
        if (m_objEffect != null)
        {
            GameObject.Destroy(m_objEffect.gameObject);
        }

        if (string.IsNullOrEmpty(ids) || ids == "-1")
        {
            // Once the grid holds 10 heads outside the hall, the next button is lit and the guide
            // effect fades to full over 0.7 s, then pulses between that and 0.7 alpha.
            if (m_grid.transform.childCount == 10 && !m_bIsHall)
            {
                m_objNextliang.SetActive(true);
                m_objNexthui.SetActive(false);
                TweenAlpha ta = TweenAlpha.Begin(m_objGuideEffect, 0.7f, 1f);
                ta.method = UITweener.Method.EaseInOut;
                ta.onFinished = delegate(UITweener t)
                {
                    ta = TweenAlpha.Begin(m_objGuideEffect, 0.7f, 0.7f);
                    ta.method = UITweener.Method.EaseInOut;
                    ta.style = UITweener.Style.PingPong;
                };
            }

            // show no card function
            m_animationCards[0].transform.parent.gameObject.SetActive(false);
            return;
        }

        m_nOptionalCard = 1;
        string[] strIds = ids.Split('_');
        // Ids beyond the number of slots are dropped. Each slot starts 0.5 s after the previous
        // one, so three ids land at 0, 0.5 and 1 s.
        int count = (strIds.Length <= m_animationCards.Length) ? strIds.Length : m_animationCards.Length;

        for (int i = 0; i < count; i++)
        {
            m_animationCards[i].Init(strIds[i],i*0.5f);
        }

    }

    void OnSelectCard(string id)
    {
        if (!string.IsNullOrEmpty(m_selectCardID))
        {
            return;
        }

        NetSSelectCard(id);

    }

    void OnMoveCard(string id)
    {
        // Every slot is told; the matching one slides away and the others discard their cards.
        for (int i = 0; i < m_animationCards.Length; i++)
        {
            m_animationCards[i].MoveCardEndpos(id);
        }
    }

    /// <summary>
    /// Called by animationCard once its move tween ends. The grid count grows only after
    /// addImageHead's async load, so the count and next offer are shown once the new card is in.
    /// </summary>
    void OnMoveCardEnd(string id)
    {
        string nextCards = m_nextCards;
        addImageHead(id, delegate()
        {
            m_CardGroup.Format(m_grid.transform.childCount.ToString(), (Mathf.Max(m_grid.transform.childCount, 10) + m_strExtraCount + m_nOptionalCard).ToString());
            m_grid.repositionNow = true;
            OptionalCardIds(nextCards);
        });
    }


    void InitImageHead(string ids)
    {
        if (string.IsNullOrEmpty(ids))
        {
            // With no ids the counter shows 0 and a total of at least 10 plus the extra and
            // offered counts, e.g. 10 + 2 + 1 = 13.
            m_CardGroup.Format("0", (Mathf.Max(m_grid.transform.childCount, 10) + m_strExtraCount + m_nOptionalCard).ToString());
            return;
        }

        string[] strIds = ids.Split('_');
        InitImageHeadArray(strIds);
    }

    void InitImageHeadArrayUser(string[] ids)
    {
        foreach (string id in ids)
        {
            // The stored user card ids are turned into card ids for the heads.
            addImageHead(UserData.Instance.ArenaKingCards.GetUserCardInfo(id).CardId);
        }

        // The count comes from ids.Length because the heads load asynchronously and are not yet in
        // the grid.
        m_CardGroup.Format(ids.Length.ToString(), (Mathf.Max(m_grid.transform.childCount, 10) + m_strExtraCount + m_nOptionalCard).ToString());
        m_grid.repositionNow = true;
    }


    void InitImageHeadArray(string[] ids)
    {
        foreach (string id in ids)
        {
            addImageHead(id);
        }

        m_CardGroup.Format(ids.Length.ToString(), (Mathf.Max(m_grid.transform.childCount, 10) + m_strExtraCount + m_nOptionalCard).ToString());
        m_grid.repositionNow = true;
    }

    void addImageHead(string id)
    {
        addImageHead(id, null);
    }

    /// <summary>
    /// Loads the head prefab, parents it to the grid and names it from the child count after
    /// parenting, so the third head becomes "97_" plus the id. onAdded runs after the head is set
    /// up, which OnMoveCardEnd relies on.
    /// </summary>
    void addImageHead(string id, System.Action onAdded)
    {
        ResourceSystem.LoadAsync(m_strImageHeadPath, delegate(UnityEngine.Object cardElement)
        {
            GameObject card = Instantiate(cardElement) as GameObject;
            card.transform.parent = m_grid.transform;
            card.name = (100 - m_grid.transform.childCount).ToString() + "_" + id;

            card.transform.localScale = Vector3.one;
            card.transform.localPosition = new Vector3(0, 0, -10);
            card.GetComponent<UIArenakingCardPlaceElement>().setCardID(id);
            if (onAdded != null)
            {
                onAdded();
            }
        });
    }


    void OnGUICancel()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    void OnShowRulePanel()
    {
        UISystem.Instance.CreateMessageBox("GUI/Arenaking/RuleMsgBox", delegate(UIMessageBox layer)
        {
            UIRulePanel orderRule = layer.GetComponent<UIRulePanel>();
            orderRule.SetData(m_data);
        });
    }

    void OnShowRunes( )
    {
        UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingRunes", delegate(UILayer layer)
            {
                ArenakingRunes runeMain = layer.GetComponent<ArenakingRunes>();
                runeMain.Init(m_RuneList);
            });
    }


    void OnGetNewCard()
    {
        WWWForm form = new WWWForm();
        GameServer.Instance.Request("arenaking.php?do=ExtraCard", form, NetRExtraCard);
    }

    /// <summary>
    /// A successful draw uses one extra, marks an offer as shown, deals it and shows the offer row
    /// hidden earlier.
    /// </summary>
    void NetRExtraCard(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (ret.Success)
        {
            m_strExtraCount--;
            m_nOptionalCard = 1;
            m_GetCardNum.Format(m_strExtraCount.ToString());
            OptionalCardIds(ret.Data.ToString());
            m_animationCards[0].transform.parent.gameObject.SetActive(true);
        }
    }

 

    /// <summary>
    /// Going back returns the layer now on top; if it is the rules window, its schedule is
    /// refreshed.
    /// </summary>
    void OnNext()
    {
        UILayer topugiLayer = UISystem.Instance.Backward(this.gameObject);
        UIArenakingRule handlerRule = topugiLayer as UIArenakingRule;
        if (handlerRule != null)
        {
            handlerRule.UpdateSchedule();
        }
    }

}
