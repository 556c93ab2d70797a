/*
 * Screen for upgrading the attack or HP enhancement of one chosen card. OnLoad clears the labels,
 * lays out the attack tab and builds six material slots. It also requests the enhanceable-card
 * config (GetForces); the window counts as loaded only when that response arrives. The player
 * picks a card in SelectBase, filtered by OnCanShow, into the shared m_SelectElementData. On
 * refresh, ShowSelectCard rebuilds the card preview and requests that card's enhancement data
 * (GetUserCardForce). That data fills the current tab's levels, values, costs and materials.
 * Upgrading posts UpgradeCardForce for the current tab and opens an animation window; the result
 * window follows on a later refresh once OnEnchantOver has been called.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class EnhanceCard : UILayer
{
    /// <summary>
    /// Filled from the GetForces response and looked up by CardId in OnCanShow: cards whose CardId
    /// is not a key here are not offered for selection.
    /// </summary>
    public Dictionary<string, JsonData> enHanceCadCfg = new Dictionary<string, JsonData>();

    public UISprite m_sprBtnBgAtk;
    public UISprite m_sprBtnBgHp;
    public Transform m_tsfCardParent;

    public GameObject m_objBtnDetails;
    public GameObject m_objBtnUpgrade;

    public GameObject m_objAtkInfo;
    public GameObject m_objHpInfo;

    public UILabel m_labCurLv;
    public UILabel m_labCurValue;
    public UILabel m_labNextLv;
    public UILabel m_labNextValue;
    public GameObject m_objArrow;

    public GameObject m_objCoins;
    public UILabel m_labHaveCions;
    public UILabel m_labNeedCoins;
    public GameObject m_objStone;
    public UILabel m_labHaveStone;
    public UILabel m_labNeedStone;

    public GameObject HigestGrade;

    public UILabel m_labstatic_nextLv;
    public UILabel m_labstatic_nextATK;
    public UILabel m_labstatic_nextHP;
    public GameObject m_objBG3;
    public GameObject m_objBG4;

    /// <summary>
    /// Selection shared with SelectBase. Element 0 of m_strIDs is the card used by the preview, the
    /// force request, the upgrade and the result window.
    /// </summary>
    private SelectElementData m_SelectElementData = new SelectElementData();

    public GameObject m_preObjMaterials;
    public UIGrid m_gridItem;
    private CardObject m_targetCard;
    private List<EnhanceMaterial> m_listMaterials;

    /// <summary>
    /// True while the attack tab is shown, and sent to the server as upgrade type 0 for attack or 1
    /// for HP. Each tab handler returns early if its tab is already current, so code that must
    /// redraw a tab inverts this flag first.
    /// </summary>
    private bool m_bCurIsAtk;

    /// <summary>
    /// The preview instance; ShowSelectCard destroys it and creates a new one.
    /// </summary>
    private GameObject m_pobjElement;
    public GameObject m_objCardElement;
    public Transform m_pobjParent;


    /// <summary>
    /// The card resolved by ShowSelectCard or OnClickUpgrade. The tab handlers read its BaseCard
    /// and Level whenever cardMessage is set.
    /// </summary>
    private UserCardInfo usercardInfo;
    /// <summary>
    /// Last GetUserCardForce response, holding AtkInfo, HpInfo, Coins and Cash. Null means no card
    /// is selected, and the tab handlers then change only the layout.
    /// </summary>
    private JsonData cardMessage;
    /// <summary>
    /// UpgradeCardForce response, read by showWashResult for Level and Atk or HP.
    /// </summary>
    private JsonData EnhaceRes;
    /// <summary>
    /// Set by OnEnchantOver and consumed once by OnRefresh.
    /// </summary>
    private bool isEnchantOver;

    protected override void OnLoad(UISystem.Navigation op)
    {
        Singleton<PropDataBase>.Instance.checkNetGetProps();

        m_objBtnDetails.SetActive(false);
        m_labCurLv.text = string.Empty;
        m_labCurValue.text = string.Empty;
        m_labNextLv.text = string.Empty;
        m_labNextValue.text = string.Empty;
        m_objCoins.SetActive(false);
        m_labNeedCoins.text = string.Empty;
        m_labHaveCions.text = string.Empty;
        m_objStone.SetActive(false);
        m_labHaveStone.text = string.Empty;
        m_labNeedStone.text = string.Empty;

        // m_bCurIsAtk starts false, so this call passes the guard and lays out the attack tab.
        // cardMessage is still null here, so no values are filled in.
        OnClickATK();

        // OnSuperSelectRes finishes loading, either with OnLoadOK or by backing out on failure.
        GameServer.Instance.Request("force.php?do=GetForces", null, OnSuperSelectRes);


        // The six slots are addressed by child index 0 to 5 in ShowSelectCard and ShowMaterials,
        // so this count must match theirs. Init with "0" hides each slot until data arrives.
        for (int i = 0; i < 6; i++)
        {
            GameObject pobjElement = UnityEngine.Object.Instantiate(m_preObjMaterials) as GameObject;
            pobjElement.transform.parent = m_gridItem.transform;//!!!必须先将父对象赋值
            pobjElement.transform.localScale = Vector3.one;
            pobjElement.transform.localPosition = new Vector3(0,0,0);
            pobjElement.name = i.ToString();
            
            pobjElement.GetComponent<EnhanceMaterial>().Init("0", "0", "0");
        }

        m_gridItem.Reposition();
    }

    protected override void OnRefresh(UISystem.Navigation op)
    {
        ShowSelectCard();
        // True only after OnEnchantOver. It is cleared before showWashResult so that the result
        // window opens once.
        if (isEnchantOver)
        {
            isEnchantOver = false;
            showWashResult();
            return;
        }
    }

    private void ShowSelectCard()
    {
        bool isHaveCard = true;

        // Removes the previous preview so only one exists.
        if (null != m_pobjElement)
        {
            Destroy(m_pobjElement);
            m_pobjElement = null;
        }

        if (null == m_SelectElementData || m_SelectElementData.m_strIDs.Count == 0)
        {
            isHaveCard = false;
        }

        // Looks in Cards first and uses CardGroup only when Cards is null. If neither lookup runs,
        // usercardInfo keeps its previous value.
        if (null != UserData.Instance.Cards && m_SelectElementData.m_strIDs.Count > 0)
        {
            usercardInfo = UserData.Instance.Cards.GetUserCardInfo(m_SelectElementData.m_strIDs[0]);
        }
        else if (null != UserData.Instance.CardGroup && m_SelectElementData.m_strIDs.Count > 0)
        {
            usercardInfo = UserData.Instance.CardGroup.GetUserCardInfo(m_SelectElementData.m_strIDs[0]);
        }

        if (null == usercardInfo)
        {
            isHaveCard = false;
        }

        if (isHaveCard == false)
        {
            m_objBtnDetails.SetActive(false);
            m_objBtnUpgrade.gameObject.SetActive(false);

            cardMessage = null;
            m_labCurLv.text = string.Empty;
            m_labCurValue.text = string.Empty;
            m_labNextLv.text = string.Empty;
            m_labNextValue.text = string.Empty;
            m_labNeedCoins.text = string.Empty;
            m_objCoins.SetActive(false);
            m_objStone.SetActive(false);
            // Forced to false so that OnClickATK passes its guard and resets the screen to a blank
            // attack tab.
            m_bCurIsAtk = false;
            OnClickATK();

            // Hides all six material slots.
            for (int i = 0; i < 6; i++)
            {
                m_gridItem.transform.GetChild(i).GetComponent<EnhanceMaterial>().Init("0", "0", "0");
            }
            m_gridItem.Reposition();
            return;
        }

        m_objBtnDetails.SetActive(true);
        #region 添加选择的卡
        GameObject pobjElement = Instantiate(m_objCardElement) as GameObject;
        m_pobjElement = pobjElement;
        pobjElement.transform.parent = m_pobjParent;
        pobjElement.transform.localPosition = new Vector3(0, 0, -100f);
        pobjElement.transform.localScale = new Vector3(1f, 1f, 1f);
        pobjElement.name = "CardElement_" + m_SelectElementData.m_strIDs[0];
        // The collider is disabled so the preview does not take clicks.
        m_pobjElement.GetComponent<BoxCollider>().enabled = false;
        UICardElement CardElement = pobjElement.GetComponent<UICardElement>();
        CardElement.setCard(usercardInfo.UserCardId, usercardInfo.Level,false,false);
        #endregion

        WWWForm form = new WWWForm();
        form.AddField("userCardId", m_SelectElementData.m_strIDs[0].ToString());
        // The values are filled in by onCardForceMessage when the response arrives.
        GameServer.Instance.Request("force.php?do=GetUserCardForce", form, onCardForceMessage);
    }

    private void onCardForceMessage(GameServer.Response ret)
    {
        if (ret.Success)
        {
            cardMessage = ret.Data;
            // Both branches redraw the tab that is already current with the new data. For example,
            // on the attack tab the flag becomes false, so OnClickATK does not return early and
            // sets it back to true.
            if (m_bCurIsAtk)
            {
                m_bCurIsAtk = false;
                OnClickATK();
            }
            else
            {
                m_bCurIsAtk = true;
                OnClickHP();
            }
        }
    }

    void OnNetGetEnhanceData(GameServer.Response res)
    {
        if (res.Success == false)
        {
            UISystem.Instance.OnWindowLoadFailedAndBackward(this);
            return;
        }

        UISystem.Instance.OnLoadOK(this.gameObject);
    }

    private void OnSuperSelectRes(GameServer.Response ret)
    {
        if (ret.Success)
        {
            enHanceCadCfg = new Dictionary<string, JsonData>();
            // The JSON round trip turns the response object into a dictionary whose keys OnCanShow
            // compares with CardId.
            enHanceCadCfg = JsonMapper.ToObject<Dictionary<string, JsonData>>(ret.Data.ToJson());
            UISystem.Instance.OnLoadOK(this.gameObject);
        }
        else
        {
            UISystem.Instance.OnWindowLoadFailedAndBackward(this);
        }

    }

    private void OnClickATK()
    {
        if (m_bCurIsAtk)
        {
            return;
        }
        HigestGrade.SetActive(false);
        m_labstatic_nextLv.gameObject.SetActive(true);
        m_labstatic_nextATK.gameObject.SetActive(true);
        m_objBG3.gameObject.SetActive(true);
        m_objBG4.gameObject.SetActive(true);
        m_labNextLv.gameObject.SetActive(true);
        m_labNextValue.gameObject.SetActive(true);
            m_bCurIsAtk = true;
        
            m_sprBtnBgAtk.spriteName = "button_huodong1";

        m_sprBtnBgAtk.depth = 2;
            m_sprBtnBgHp.spriteName = "button_huodong2";
            m_sprBtnBgHp.depth = 0;
            m_objAtkInfo.SetActive(true);
            m_objHpInfo.SetActive(false);

        if (cardMessage != null)
        {
            CardData cardData = this.usercardInfo.BaseCard;
            // Base attack at the card's level, with the level clamped into the array's bounds.
            // Level 20 with a 16-entry AttackArray reads index 15.
            int curBasisAtk = cardData.AttackArray[Mathf.Clamp(this.usercardInfo.Level, 0, cardData.AttackArray.Length - 1)];
            
            // ToJson followed by removing quotes gives plain text whether the field is a JSON
            // string or a number, so "3" and 3 both show as 3.
            m_labCurLv.text = "Lv." + cardMessage["AtkInfo"]["CurLv"].ToJson().Replace("\"", string.Empty);
            int curLv = int.Parse(cardMessage["AtkInfo"]["CurLv"].ToJson().Replace("\"", string.Empty));
            m_objBtnUpgrade.gameObject.SetActive(true);
            // Level 10 or above counts as the highest grade: the next-level row and the upgrade
            // button are hidden and HigestGrade is shown.
            if (curLv >= 10)
            {
                m_labstatic_nextLv.gameObject.SetActive(false);
                m_labstatic_nextATK.gameObject.SetActive(false);
                m_objBG3.gameObject.SetActive(false);
                m_objBG4.gameObject.SetActive(false);
                m_labNextLv.gameObject.SetActive(false);
                m_labNextValue.gameObject.SetActive(false);
                HigestGrade.SetActive(true);
                m_objBtnUpgrade.gameObject.SetActive(false);
            }

            // Shown value is the base stat plus the server's enhancement bonus. Base 500 plus
            // CurAtk 40 shows 540.
            int tmpi = curBasisAtk + int.Parse(cardMessage["AtkInfo"]["CurAtk"].ToJson().Replace("\"", string.Empty));
            m_labCurValue.text = tmpi.ToString();
            
            m_labNextLv.text = "Lv." + cardMessage["AtkInfo"]["NextLv"].ToJson().Replace("\"", string.Empty);

            int tmp = curBasisAtk + int.Parse(cardMessage["AtkInfo"]["NextAtk"].ToJson().Replace("\"", string.Empty));
            m_labNextValue.text = tmp.ToString();
            m_labNeedCoins.text = "/" + cardMessage["AtkInfo"]["Coins"].ToJson().Replace("\"", string.Empty);
            m_labHaveCions.text = cardMessage["Coins"].ToJson().Replace("\"", string.Empty);
            // A cost row is shown only when its cost is above zero.
            if (int.Parse(cardMessage["AtkInfo"]["Coins"].ToJson().Replace("\"", string.Empty)) > 0)
            {
                m_objCoins.SetActive(true);
            }
            else
            {
                m_objCoins.SetActive(false);
            }
                // The owned amount turns red when the cost exceeds it. Need 1000 with 800 owned
                // shows red; need 800 with 800 owned shows green.
                if (int.Parse(cardMessage["AtkInfo"]["Coins"].ToJson().Replace("\"", string.Empty)) > int.Parse(cardMessage["Coins"].ToJson().Replace("\"", string.Empty)))
                {
                    m_labHaveCions.color = Color.red;
                }
                else
                {
                    m_labHaveCions.color = Color.green;
                }
            m_labNeedStone.text = "/" + cardMessage["AtkInfo"]["Cash"].ToJson().Replace("\"", string.Empty);
            m_labHaveStone.text = cardMessage["Cash"].ToJson().Replace("\"", string.Empty);
            if (int.Parse(cardMessage["AtkInfo"]["Cash"].ToJson().Replace("\"", string.Empty)) > 0)
            {
                m_objStone.SetActive(true);
            }
            else
            {
                m_objStone.SetActive(false);
            }
            if (int.Parse(cardMessage["AtkInfo"]["Cash"].ToJson().Replace("\"", string.Empty)) > int.Parse(cardMessage["Cash"].ToJson().Replace("\"", string.Empty)))
            {
                m_labHaveStone.color = Color.red;
            }
            else
            {
                m_labHaveStone.color = Color.green;
            }
        }

        ShowMaterials();
    }

    private void OnClickHP()
    {
        // Same steps as OnClickATK, using HpInfo, HpArray, CurHp and NextHp.
        if (!m_bCurIsAtk)
        {
            return;
        }
        m_labstatic_nextLv.gameObject.SetActive(true);
        m_labstatic_nextHP.gameObject.SetActive(true);
        m_objBG3.gameObject.SetActive(true);
        m_objBG4.gameObject.SetActive(true);
        m_labNextLv.gameObject.SetActive(true);
        m_labNextValue.gameObject.SetActive(true);
        HigestGrade.SetActive(false);
        m_bCurIsAtk = false;
        
        m_sprBtnBgHp.spriteName = "button_huodong1";
        m_sprBtnBgHp.depth = 2;
            m_sprBtnBgAtk.spriteName = "button_huodong2";
            m_sprBtnBgAtk.depth = 0;
            m_objHpInfo.SetActive(true);
            m_objAtkInfo.SetActive(false);

        if (cardMessage != null)
        {
            CardData cardData = this.usercardInfo.BaseCard;
            int curBasisHP = cardData.HpArray[Mathf.Clamp(this.usercardInfo.Level, 0, cardData.HpArray.Length - 1)];
            
            m_labCurLv.text = "Lv." + cardMessage["HpInfo"]["CurLv"].ToJson().Replace("\"", string.Empty);
            int curLv = int.Parse(cardMessage["HpInfo"]["CurLv"].ToJson().Replace("\"", string.Empty));
            m_objBtnUpgrade.gameObject.SetActive(true);
            if (curLv >= 10)
            {
                m_labstatic_nextLv.gameObject.SetActive(false);
                m_labstatic_nextHP.gameObject.SetActive(false);
                m_objBG3.gameObject.SetActive(false);
                m_objBG4.gameObject.SetActive(false);
                m_labNextLv.gameObject.SetActive(false);
                m_labNextValue.gameObject.SetActive(false);
                HigestGrade.SetActive(true);
                m_objBtnUpgrade.gameObject.SetActive(false);
            }
            
            int tmpi = curBasisHP + int.Parse(cardMessage["HpInfo"]["CurHp"].ToJson().Replace("\"", string.Empty));
            m_labCurValue.text = tmpi.ToString();
            
            m_labNextLv.text = "Lv." + cardMessage["HpInfo"]["NextLv"].ToJson().Replace("\"", string.Empty);

            int tmp = curBasisHP + int.Parse(cardMessage["HpInfo"]["NextHp"].ToJson().Replace("\"", string.Empty));
            m_labNextValue.text = tmp.ToString();
            m_labNeedCoins.text = "/" + cardMessage["HpInfo"]["Coins"].ToJson().Replace("\"", string.Empty);
            m_labHaveCions.text = cardMessage["Coins"].ToJson().Replace("\"", string.Empty);
            if (int.Parse(cardMessage["HpInfo"]["Coins"].ToJson().Replace("\"", string.Empty)) > 0)
            {
                m_objCoins.SetActive(true);
            }
            else
            {
                m_objCoins.SetActive(false);
            }
            if (int.Parse(cardMessage["HpInfo"]["Coins"].ToJson().Replace("\"", string.Empty)) > int.Parse(cardMessage["Coins"].ToJson().Replace("\"", string.Empty)))
            {
                m_labHaveCions.color = Color.red;
            }
            else
            {
                m_labHaveCions.color = Color.green;
            }
            m_labNeedStone.text = "/" + cardMessage["HpInfo"]["Cash"].ToJson().Replace("\"", string.Empty);
            m_labHaveStone.text = cardMessage["Cash"].ToJson().Replace("\"", string.Empty);
            if (int.Parse(cardMessage["HpInfo"]["Cash"].ToJson().Replace("\"", string.Empty)) > 0)
            {
                m_objStone.SetActive(true);
            }
            else
            {
                m_objStone.SetActive(false);
            }
            if(int.Parse(cardMessage["HpInfo"]["Cash"].ToJson().Replace("\"", string.Empty)) > int.Parse(cardMessage["Cash"].ToJson().Replace("\"", string.Empty)))
            {
                m_labHaveStone.color = Color.red;
            }
            else
            {
                m_labHaveStone.color = Color.green;
            }
        }

        ShowMaterials();
    }

    private void ShowMaterials()
    {
        // Without cardMessage the slots keep whatever they last showed.
        if (cardMessage != null)
        {
            JsonData data;
            if (m_bCurIsAtk)
            {
                 data = cardMessage["AtkInfo"]["Props"];
            }
            else
            {
                 data = cardMessage["HpInfo"]["Props"];
            }

            // Shows at most six props in list order. Slots past the end of the list are hidden
            // with "0".
            for (int i = 0; i < 6; i++)
            {
                if (data.Count > i)
                {
                    m_gridItem.transform.GetChild(i).GetComponent<EnhanceMaterial>().Init(data[i]["PropId"].ToJson(), data[i]["HaveNum"].ToJson().Replace("\"", string.Empty), data[i]["NeedNum"].ToJson().Replace("\"", string.Empty));
                }
                else
                {
                    m_gridItem.transform.GetChild(i).GetComponent<EnhanceMaterial>().Init("0", "0", "0");
                }
            }
            m_gridItem.Reposition();
        }
    }

    private void onSelectCard()
    {
        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/SelectBase", delegate(UILayer layer)
            {
                // Both callbacks are stored on the shared selection data before SelectBase.Init
                // receives it. The completion delegate only logs, so the picked card reaches this
                // screen through m_SelectElementData and OnRefresh.
                SelectBase scrpSelectBase = layer.GetComponent<SelectBase>();
                {
                    //设置是否合法回调
                    m_SelectElementData.m_IsCanSelectCallback = new SelectElementData.IsCanSure(OnCanSelect);
                    m_SelectElementData.m_IsCanShowCallback = new SelectElementData.IsCanSure(OnCanShow);
                }

                scrpSelectBase.Init(m_SelectElementData, false, true, SelectBase.InterfaceType.eCard, delegate(SelectElementData data)
                    {
                        DebugLog.Log(data.m_strIDs.Count);

                    });
            });
    }

    /// <summary>
    /// 查看详情卡
    /// </summary>
    private void OnGUIClickDefDetails()
    {
        UICardElement pobjCardElement = m_pobjElement.GetComponent<UICardElement>();
        // The card is looked up by the preview's cardId in Cards only. The detail view opens only
        // if that card and its base card are found, and it shows usercardInfo.
        UserCardInfo userCardInfor = UserData.Instance.Cards.GetUserCardInfo(pobjCardElement.cardId);

        if (null != userCardInfor)
        {
            CardData pData = Singleton<CardDataBase>.Instance.GetCardForID(userCardInfor.CardId);
            if (pData != null)
            {
                TiptopCardRuneDetails.ShowUserCard(this.usercardInfo, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
            }
        }
        else
        {
            DebugLog.LogWarning("not find usercard...");
        }
    }

    /// <summary>
    /// 是否可显示卡片
    /// </summary>
    /// <param name="userID"></param>
    /// <param name="bCheckbox"></param>
    /// <returns></returns>
    private bool OnCanShow(string userID, bool bCheckbox)
    {
        UserCardInfo userInfo;
        // bCheckbox chooses CardGroup as the source instead of Cards.
        if (bCheckbox)
        {
            userInfo = UserData.Instance.CardGroup.GetUserCardInfo(userID);
        }
        else
        {
            userInfo = UserData.Instance.Cards.GetUserCardInfo(userID);
        }

        if (userInfo == null)
        {
            return false;
        }
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(userInfo.CardId);
        if (userInfo == null || cardData == null)
        {
            return false;
        }
        //等级最大值<15的不可以
        if (userInfo.Level <15)
        {
            return false;
        }

        // The card's CardId must also be a key in the GetForces config.
        bool isTrue = this.enHanceCadCfg.ContainsKey(userInfo.CardId);
        if (isTrue == false)
        {
            return false;
        }

        return true;
    }

    //是否可选择
    private bool OnCanSelect(string userID, bool bCheckbox)
    {
        // Every card that is shown can be selected.
        return true;
    }

    /// <summary>
    /// 规则
    /// </summary>
    private void OnClickRule()
    {
        UISystem.Instance.CreateMessageBox("GUI/StrengthenRoom/EnhanceRule", delegate(UIMessageBox box) { });
    }

    /// <summary>
    /// 强化按钮
    /// </summary>
    private void OnClickUpgrade()
    {
        bool isHaveCard = true;

        // Resolves the card the same way ShowSelectCard does; without a card it shows a message
        // box and sends nothing.
        if (null == m_SelectElementData || m_SelectElementData.m_strIDs.Count == 0)
        {
            isHaveCard = false;
        }

        if (null != UserData.Instance.Cards && m_SelectElementData.m_strIDs.Count > 0)
        {
            usercardInfo = UserData.Instance.Cards.GetUserCardInfo(m_SelectElementData.m_strIDs[0]);
        }
        else if (null != UserData.Instance.CardGroup && m_SelectElementData.m_strIDs.Count > 0)
        {
            usercardInfo = UserData.Instance.CardGroup.GetUserCardInfo(m_SelectElementData.m_strIDs[0]);
        }

        if (null == usercardInfo)
        {
            isHaveCard = false;
        }

        if (isHaveCard == false)
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                Alpha_MsgBox info = layer.GetComponent<Alpha_MsgBox>();
                info.Init("没有强化目标", "dialog_sclose");
            });
            return;
        }

        washCard();
    }

    //请求洗牌
    void washCard()
    {
        WWWForm form = new WWWForm();
        form.AddField("userCardId", m_SelectElementData.m_strIDs[0].ToString());
        // 0 upgrades the attack enhancement and 1 the HP enhancement, following the current tab.
        form.AddField("type", m_bCurIsAtk == true ? 0 : 1);

        GameServer.Instance.Request("force.php?do=UpgradeCardForce", form, washCardRes);
    }

    void washCardRes(GameServer.Response ret)
    {
        // Card data is requested again and OnLoadOK is called whether or not the upgrade
        // succeeded.
        UserData.Instance.RequestUserCards();
        UISystem.Instance.OnLoadOK(this.gameObject);
        if (!ret.Success)
        {
            return;
        }

       this.EnhaceRes = ret.Data;


        UserCardInfo target = UserData.Instance.Cards.GetUserCardInfo(m_SelectElementData.m_strIDs[0]);

       
        // The animation window receives the updated card through InitEnchant. The result window
        // waits for OnEnchantOver and the next OnRefresh.
        UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface", delegate(UILayer layer)
        {
            CardRuneBornInterface scpipt = layer as CardRuneBornInterface;
            scpipt.InitEnchant(target);

        });
    }

    void showWashResult()
    {
        UserCardInfo target = UserData.Instance.Cards.GetUserCardInfo(m_SelectElementData.m_strIDs[0]);
        UISystem.Instance.CreateWindow("GUI/StrengthenRoom/StrengthenResult", delegate(UILayer layer)
        {
            StrengthenResult scp = layer.GetComponent<StrengthenResult>();
            // The response Level is the new level, and the previous one is taken as one lower:
            // Level 4 is shown as going from 3 to 4.
            int level = int.Parse(this.EnhaceRes["Level"].ToString());
            int orginLevel = level - 1;
            
            if (m_bCurIsAtk)
            {
                // The old value comes from m_labCurValue's text. ShowSelectCard does not clear
                // that label, and onCardForceMessage overwrites it when its response arrives.
                scp.InitEnhanceCard(target.UserCardId, m_bCurIsAtk, this.m_labCurValue.text, int.Parse(this.EnhaceRes["Atk"].ToString()), orginLevel, level);
            }
            else
            {
                scp.InitEnhanceCard(target.UserCardId, m_bCurIsAtk, this.m_labCurValue.text, int.Parse(this.EnhaceRes["HP"].ToString()), orginLevel, level);
            }
           

        });
    }
    private void OnClickClose()
    {
        UISystem.Instance.Backward(this.gameObject);
    }

    /// <summary>
    /// 强化完成
    /// </summary>
    private void OnEnchantOver()
    {
        // OnRefresh reads and clears this.
        isEnchantOver = true;
 
    }
}
