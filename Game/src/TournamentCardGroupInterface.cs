/*
 * Shows a player's tournament card group as returned by the server and offers a paid reset and an
 * edit screen. Init stores the uid and type and requests GetCardGroup; OnRefresh repeats that
 * request from the stored values. OnAckTournamentCardGroup fills the labels, equips the prize and
 * other cards, and totals their attack and HP. The reset path runs OnClickChangeCards, then
 * OnClickSure, then OnAckChangeCards, gated by the remaining reset count and the player's coins or
 * cash. OnClickSetCards passes the saved response to SetCardInterface.
 */
using UnityEngine;
using System;
using LitJson;

public class TournamentCardGroupInterface : UILayer
{
    public UIGrid m_uiGrid;
    public GameObject m_objLastCardAnchor;
    public GameObject m_objSelectCard;
    public UITexture m_texHead;
    public UILabel m_labelName;
    public UILabel m_labelHeroHP;
    public UILabel m_labelHeroCost;
    public UILabel m_labelCardsATK;
    public UILabel m_labelCardsHP;
    public UILabel m_labelLevel;
    public UISprite m_uiSpriteButtonChangeCardGroup;
    public GameObject m_objButtonChangeCards;
    public StringIDLabel m_strLabelHints;
    public UISprite m_uiSpriteTitle;
    public CardGroupReadOnly m_objCardGroup;

    /// <summary>
    /// Set once a response carried a prize and other cards; until then OnClickBack refuses to close
    /// the layer.
    /// </summary>
    private bool m_bSelectsCard;
    /// <summary>
    /// Reset price from the last response; it keeps its previous value when a response has no
    /// usable ResetPrice.
    /// </summary>
    private int m_n32Spend;
    /// <summary>
    /// Remaining resets; a value of zero or less blocks OnClickChangeCards.
    /// </summary>
    private int m_n32ChangeCount;
    private string m_strUid;
    private string m_strType = string.Empty;
    /// <summary>
    /// Last GetCardGroup response, read again by OnClickSetCards.
    /// </summary>
    private JsonData m_JsData;
    
    protected override void OnLoad(UISystem.Navigation op)
    {
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
		// Requests the group again with the stored uid and type and clears the shown cards, so
		// Init must have run first.
		WWWForm form = new WWWForm();
		form.AddField("Uid", m_strUid);
		form.AddField("type", m_strType);
		GameServer.Instance.Request("melee.php?do=GetCardGroup", form, OnAckTournamentCardGroup);
		UISystem.Instance.StartLoading(gameObject);
		m_objCardGroup.cleanEquipCards();
    }

    public void Init(string uid, string type, bool being)
    {
        UISystem.Instance.StartLoading(gameObject);
        m_strType = type;
        m_strUid = uid;
        m_objCardGroup.setMaxEquipNum(7);

		WWWForm form = new WWWForm();
		form.AddField("Uid", uid);
		form.AddField("type", type);
		GameServer.Instance.Request("melee.php?do=GetCardGroup", form, OnAckTournamentCardGroup);

        //如果该界面不是本人的卡组
        if ((!String.IsNullOrEmpty(uid) && uid != UserData.Instance.Info.UID) || being)
        {
            m_uiSpriteButtonChangeCardGroup.spriteName = "rect_xiugaikazu2";
            m_uiSpriteButtonChangeCardGroup.transform.parent.GetComponent<BoxCollider>().enabled = false;
            m_objButtonChangeCards.SetActive(false);
        }
        // Only types "1" and "2" set a hint and a title; any other type keeps the prefab's.
        if (type == "1")
        {
            m_strLabelHints.stringID = "canEditGoldCardBeforeFight";
            m_uiSpriteTitle.spriteName = "jichubaodaluandoucansaikazu";
            m_uiSpriteTitle.MakePixelPerfect();
        }
        else if (type == "2")
        {
            m_strLabelHints.stringID = "canEditCardBeforeFight";
            m_uiSpriteTitle.spriteName = "mohuanbaodaluandoucansaikazu";
            m_uiSpriteTitle.MakePixelPerfect();
        }
    }
    
    public void SetHint()
    {
        // Deferred to the next tick, so the box is created after the current frame's work.
        GameClient.Instance.NextTick(() =>
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
            {           
                layer.GetComponent<Alpha_MsgBox>().Init("cardFightApplySucceed", "dialog_sclose");
            });
        });
    }
    
    private void OnAckTournamentCardGroup(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        // On any error the layer closes.
        if (res.NetError || !res.Success)
        {
            UISystem.Instance.Backward(gameObject);
            return;
        }

        // ResetPrice is optional and is parsed only when present, non-null and non-empty.
        if (res.Data.Contains("ResetPrice"))
        {
            if (res.Data["ResetPrice"] != null)
            {
                if (!String.IsNullOrEmpty(res.Data["ResetPrice"].ToString()))
                {
                    m_n32Spend = Int32.Parse(res.Data["ResetPrice"].ToString());
                }
            }
        }
        

        m_JsData = res.Data;
        // ResetTime is required and parsed with Int32.Parse, which throws if the text is not a
        // number.
        m_n32ChangeCount = Int32.Parse(res.Data["ResetTime"].ToString());

        ResourceSystem.LoadAsync(Common.GetCardHeadPath(res.Data["Avatar"].ToString(), res.Data["Sex"].ToString()),
            (texture) =>
            {
                m_texHead.mainTexture = texture as Texture;
            });

        m_labelLevel.text = res.Data["Level"].ToString();
        m_labelName.text = res.Data["NickName"].ToString();
        m_labelHeroHP.text = res.Data["HP"].ToString();
        m_labelHeroCost.text = res.Data["Cost"].ToString();
        string[] tmpAllCards = res.Data["CardAll"].ToString().Split('_');
        // 设置卡牌信息
        string[] tmpCent = res.Data["OtherCardId"].ToString().Split(new char[] { '_' }, StringSplitOptions.RemoveEmptyEntries);

        int attack = 0;
        int hp = 0;

        // Without a prize or other cards the totals show 0 and the group is cleared;
        // m_bSelectsCard is left unchanged.
        if ((res.Data["PrizeCardId"].ToString() == string.Empty) ||
            (tmpCent.Length == 0))
        {
            m_labelCardsATK.text = "0";
            m_labelCardsHP.text = "0";
            m_objCardGroup.cleanEquipCards();
            m_objCardGroup.setMaxEquipNum(7);
            m_objSelectCard.SetActive(false);
            return;
        }
        else
        {
            
            m_objCardGroup.setMaxEquipNum(7);
            m_bSelectsCard = true;
            CardData tmpData = Singleton<CardDataBase>.Instance.GetCardForID(res.Data["PrizeCardId"].ToString());
            // Every card is equipped with "10" and summed from index 10 of its attack and HP
            // arrays. For example, a prize with 120 attack plus six others with 80 each totals
            // 600.
            m_objCardGroup.EquipCard(res.Data["PrizeCardId"].ToString(), "10");
            attack += tmpData.AttackArray[10];
            hp += tmpData.HpArray[10];
            m_objSelectCard.SetActive(true);
            // 其他卡牌编号
            for (int i = 0; i < tmpCent.Length; ++i)
            {
                tmpData = Singleton<CardDataBase>.Instance.GetCardForID(tmpCent[i]);
                m_objCardGroup.EquipCard(tmpData.CardId, "10");
                attack += tmpData.AttackArray[10];
                hp += tmpData.HpArray[10];
            }
        }
        m_labelCardsATK.text = attack.ToString();
        m_labelCardsHP.text = hp.ToString();
        return;
    }

    private void Update()
    {
        // The cell width splits the space from the grid to the last-card anchor into four,
        // measured in a 640-high virtual screen. A 1136×640 screen with grid x at -500 and anchor
        // x at 400 gives (1136 + 500 + 400) / 4 = 509.
        m_uiGrid.cellWidth = (1.0f * Screen.width * 640.0f / Screen.height - (m_uiGrid.transform.localPosition.x) + m_objLastCardAnchor.transform.localPosition.x) / 4.0f;
        m_uiGrid.Reposition();
    }

    private void OnClickBack()
    {
        if (m_bSelectsCard)
        {
            UISystem.Instance.Backward(gameObject);
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
            {
                layer.GetComponent<Alpha_MsgBox>().Init("cardFightDeployCardTips", "dialog_sclose");
            });
        }
    }

    private void OnClickChangeCards()
    {
        // With no resets left, this shows a tip and stops.
        if (m_n32ChangeCount <= 0)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
            {
                layer.GetComponent<Alpha_MsgBox>().Init("cardFightNoResettimes", "dialog_sclose");
            });
            return;
        }
        // Types "1" and "2" differ only in the tip text. The box gets the remaining count as $0
        // and the price as $1, and routes the answer to OnClickSure.
        if (m_strType == "1")
        {
            string[] format = new string[2];
            format[0] = m_n32ChangeCount.ToString();
            format[1] = m_n32Spend.ToString();
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (layer) =>
            {
                Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox>();
                box.Init("$0cardFightResetCardGoldTips$1");
                box.Format(format);
                box.SetCallback(OnClickSure);
                box.m_pobjLabel.GetComponent<StringIDLabel>().text.Replace(',', '\n');
            });
        }
        else if (m_strType == "2")
        {
            string[] format = new string[2];
            format[0] = m_n32ChangeCount.ToString();
            format[1] = m_n32Spend.ToString();
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (layer) =>
            {
                Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox>();
                box.Init("$0cardFightResetCardCashTips$1");
                box.Format(format);
                box.SetCallback(OnClickSure);
                box.m_pobjLabel.GetComponent<StringIDLabel>().text.Replace(',', '\n');
            });
        }
    }
    
    private void OnClickSure(int ret)
    {
        // Only a result of 1 proceeds. A positive price must be covered by coins for type "1" or
        // by cash for type "2"; otherwise a message box stops the request.
        if (ret == 1)
        {
            if(m_strType == "1")
            {
                if(m_n32Spend > 0)
                {
                    if(UserData.Instance.Info.Coins < m_n32Spend)
                    {
                        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer) =>
                        {
                            Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
                            box.Init("没有足够的金币", null);
                        });
                        return;
                    }
                }
            }
            //消耗元宝
            else if (m_strType == "2")
            {
                if(m_n32Spend > 0)
                {
                    if(UserData.Instance.Info.Cash < m_n32Spend)
                    {
                        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Cancel_Buy_MsgBox", (layer) =>
                        {
                            Cancel_Buy_MsgBox box = layer.GetComponent<Cancel_Buy_MsgBox>();
                            box.Init("没有足够的游戏币");
                        });
                        return;
                    }
                }
            }
            UISystem.Instance.StartLoading(gameObject);

			WWWForm form = new WWWForm();
			form.AddField("type", m_strType);
			GameServer.Instance.Request("melee.php?do=ResetCardGroupAll", form, OnAckChangeCards);
        }
    }

    // 换卡确定后的返回接口
    private void OnAckChangeCards(GameServer.Response ret)
    {
        UISystem.Instance.OnLoadOK(gameObject);

        // The local balance is reduced by the price held before this reply, and only then are the
        // count and price updated from it, so the deduction uses the price that was shown. On
        // failure nothing changes.
        if (ret.Success)
        {
            if (m_strType == "1")
            {
                UserData.Instance.Info.Coins -= m_n32Spend;
            }
            else if (m_strType == "2")
            {
                UserData.Instance.Info.Cash -= m_n32Spend;
            }
            m_n32ChangeCount = Int32.Parse(ret.Data["ResetTime"].ToString());
            if (ret.Data.Contains("ResetPrice"))
            {
                if (ret.Data["ResetPrice"] != null)
                {
                    if (!String.IsNullOrEmpty(ret.Data["ResetPrice"].ToString()))
                    {
                        m_n32Spend = Int32.Parse(ret.Data["ResetPrice"].ToString());
                    }
                }
            }
            LitJson.JsonData tmpData = ret.Data;
            // Opens the change screen with the returned card pool and the new count and price.
            UISystem.Instance.CreateWindow("GUI/Arena/Tournament/ChangeCardsInterface", (UILayer layer) =>
            {
                layer.GetComponent<ChangeCardsInterface>().SetCards(m_strType, tmpData["CardAll"].ToString(), m_n32ChangeCount, m_n32Spend);
            });
        }
    }

    private void OnClickSetCards()
    {
        string selectCards = null;
        // Both fields empty means there is no saved selection. Otherwise the string is
        // OtherCardId, then "_", then PrizeCardId, putting the prize last as SetCardInterface.Init
        // expects.
        if (m_JsData["OtherCardId"].ToString() == string.Empty && m_JsData["PrizeCardId"].ToString() == string.Empty)
        {
            selectCards = null;
        }
        else
        {
            selectCards = m_JsData["OtherCardId"].ToString();
            selectCards += "_";
            selectCards += m_JsData["PrizeCardId"].ToString();
        }

        UISystem.Instance.CreateWindow("GUI/Arena/Tournament/SetCardInterface", (UILayer obj) =>
        {
            obj.GetComponent<SetCardInterface>().Init(m_JsData["CardAll"].ToString(), selectCards, m_JsData["PrizeCardId"].ToString());
        });
    }
}
