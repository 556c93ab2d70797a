/*
 * Fills one row of the rank reward list from a JSON entry and keeps the row's click areas matched
 * to its background size. Init reads Rank, AwardType, AwardValue and sometimes AwardNum, then
 * picks one of three visuals: a sprite icon, a texture loaded asynchronously, or a card or rune
 * head object. Each head object is created under m_tranCardParent the first time it is needed and
 * reused by later calls on the same row. Update then runs every frame and resizes both colliders,
 * so they follow any change in the background's scale.
 */
using UnityEngine;
using LitJson;

public class RankBattleStarExpeditionAwardTarget : MonoBehaviour
{
    /// <summary>
    /// Sized and positioned each frame from m_objBackground's scale in Update.
    /// </summary>
    public BoxCollider m_objBigCollider;
    public BoxCollider m_objSmallCollider;
    public UISprite m_objBackground;
    public UILabel m_labelRankNum;

    // 显示的数据
    JsonData m_JsData = null;
    public Transform m_tranCardParent;
    public UISprite m_sprHeaderPic;
    public UITexture m_texHeaderPic;
    public UILabel m_labelCoin;       // 金币
    public StringIDLabel m_strlabelType;     // 类型
    public UILabel m_lblAwardDetailName;
    public UILabel m_lblAwardCount;
    /// <summary>
    /// Init leaves sRank and jRank alone; the rewards list shows exactly one of them per row,
    /// depending on which ranking was requested.
    /// </summary>
    public UITexture sRank;
    public UITexture jRank;

    /// <summary>
    /// Created on the first card-type entry and after that only shown or hidden, so a row reused
    /// for many entries keeps a single card head.
    /// </summary>
    CardObject m_cardObj;
    RuneObject m_runeObj;

    /// <summary>
    /// Can be called again on the same row, so each branch re-sets the visibility of the pieces it
    /// does not use. The count label starts as "x " and the amount is appended, so AwardValue 500
    /// on a coin entry gives "x 500". AwardType must parse as an int or int.Parse throws, and a
    /// type with no case leaves the label at "x " with the icon and type text of the previous
    /// entry.
    /// </summary>
    public void Init(JsonData data)
    {
        m_labelRankNum.text = data["Rank"].ToString();
        m_JsData = data;
        m_lblAwardDetailName.text = string.Empty;
        m_lblAwardCount.text = "x ";
        // Clears the 25 degree tilt that the type 2 branch applies, so a reused row does not carry
        // it over to other icons.
        m_sprHeaderPic.transform.localEulerAngles = Vector3.zero;

        switch (int.Parse(data["AwardType"].ToString()))
        {
            // Types 1, 2, 3 and 11 treat AwardValue as the amount itself; types 4, 5, 7 and 10
            // treat it as an ID and take the amount from AwardNum.
            case 1:                 //sc
                if (m_cardObj)
                {
                    m_cardObj.gameObject.SetActive(false);
                }
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_coin_1";
                m_lblAwardCount.text += data["AwardValue"].ToString();
                m_strlabelType.stringID = "Award_1";
            break;
            case 2:             //spar
                if (m_cardObj)
                {
                    m_cardObj.gameObject.SetActive(false);
                }
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_dimond_2";
                m_sprHeaderPic.transform.localEulerAngles = new Vector3(0, 0, 25);
                m_lblAwardCount.text += data["AwardValue"].ToString();
                m_strlabelType.stringID = "Award_2";
                break;
            case 3:         // gc
                if (m_cardObj)
                {
                    m_cardObj.gameObject.SetActive(false);
                }
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_piece_1";
                m_lblAwardCount.text += data["AwardValue"].ToString();
                m_strlabelType.stringID = "Award_3";
                break;
            case 4:                 //card
                if (m_cardObj)
                {
                    m_cardObj.gameObject.SetActive(true);
                }
                else
                {
                    m_cardObj = CardObject.Create(CardObject.Type.Head, m_tranCardParent);
                }
                m_cardObj.independentPanel = false;
                m_sprHeaderPic.gameObject.SetActive(false);
                m_texHeaderPic.gameObject.SetActive(false);
                // An unknown card ID yields null: the row then shows empty name and type text, and
                // the null is still passed to the card head's Init.
                CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
                if (cardData != null)
                {
                    m_lblAwardDetailName.text = cardData.CardName;
                    m_strlabelType.stringID = "Award_4";
                }
                else
                {
                    m_lblAwardDetailName.text = string.Empty;
                    m_strlabelType.text = string.Empty;
                }
                m_cardObj.Init(cardData);
                m_cardObj.showWait = false;

                m_lblAwardCount.text += data["AwardNum"].ToString();
                break;
            case 5:                 //rune
                if (m_cardObj)
                {
                    m_cardObj.gameObject.SetActive(false);
                }
                // The rune head is created lazily and kept, so later rune rows reuse the same
                // object under m_tranCardParent.
                if (m_runeObj == null)
                {
                    m_runeObj = RuneObject.Create(RuneObject.Type.Head, m_tranCardParent);
                }
                RuneObject runeObj = m_runeObj;
                runeObj.independentPanel = false;
                m_sprHeaderPic.gameObject.SetActive(false);
                m_texHeaderPic.gameObject.SetActive(false);
                RuneData runeData = Singleton<RuneDataBase>.Instance.GetRuneForID(data["AwardValue"].ToString());
                if (runeData != null)
                {
                    m_lblAwardDetailName.text = runeData.RuneName;
                    m_strlabelType.stringID = "Award_4";
                }
                else
                {
                    m_lblAwardDetailName.text = string.Empty;
                    m_strlabelType.text = string.Empty;
                }
                runeObj.Init(runeData);
                runeObj.showHalo = false;
                m_lblAwardCount.text += data["AwardNum"].ToString();
                break;
            // Same lookup and layout as type 4, but the type label uses the chip key and the card
            // head's Init gets a second argument of true.
            case 7:                 //hero of skill
                if (m_cardObj)
                {
                    m_cardObj.gameObject.SetActive(true);
                }
                else
                {
                    m_cardObj = CardObject.Create(CardObject.Type.Head, m_tranCardParent);
                }
                m_cardObj.independentPanel = false;
                m_sprHeaderPic.gameObject.SetActive(false);
                m_texHeaderPic.gameObject.SetActive(false);
                CardData card = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
                if (card != null)
                {
                    m_lblAwardDetailName.text = card.CardName;
                    m_strlabelType.stringID = "chip";
                }
                else
                {
                    m_lblAwardDetailName.text = string.Empty;
                    m_strlabelType.text = string.Empty;
                }
                m_cardObj.Init(card, true);
                m_cardObj.showWait = false;
                m_lblAwardCount.text += data["AwardNum"].ToString();
                break;
            case 10:                 //prop
                // The texture is assigned whenever the load completes, which can be after Init
                // returns; AwardValue 37, for example, loads Imgs/props/ICON37. The texture object
                // is shown right away below, before its image arrives.
                ResourceSystem.LoadAsync("Imgs/props/ICON" + data["AwardValue"].ToString(), delegate(UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
                if (m_cardObj)
                {
                    m_cardObj.gameObject.SetActive(false);
                }
                m_texHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.gameObject.SetActive(false);
                m_lblAwardCount.text += data["AwardNum"].ToString();
                // The type text here comes directly from the prop's Name instead of a string ID.
                m_strlabelType.text = Singleton<PropDataBase>.Instance.GetPropDataForID(data["AwardValue"].ToString()).Name;
                break;
            case 11:						//体力
                // Uses a fixed icon path instead of one built from AwardValue.
                ResourceSystem.LoadAsync("Imgs/props/ICON12", delegate(UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });

                if (m_cardObj)
                {
                    m_cardObj.gameObject.SetActive(false);
                }
                m_texHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.gameObject.SetActive(false);
                m_lblAwardCount.text += data["AwardValue"].ToString();
                m_strlabelType.stringID = "ui_warehouse_Type_6";
                break;
        }
    }

    /// <summary>
    /// Recomputed every frame rather than on change. The big collider takes the background's width
    /// and its height plus 7, with its center at half that width so its left edge sits on this
    /// object's origin: a background scale of (300, 80) gives size (300, 87) and center x 150. The
    /// small collider is shifted by half its own width in the same way, and all z values are kept.
    /// </summary>
    void Update()
    {
        m_objBigCollider.size = new Vector3(m_objBackground.transform.localScale.x, m_objBackground.transform.localScale.y + 7, m_objBigCollider.size.z);
        m_objBigCollider.center = new Vector3(m_objBackground.transform.localScale.x / 2, 0, m_objBigCollider.center.z);
        m_objSmallCollider.center = new Vector3(m_objSmallCollider.size.x / 2, m_objSmallCollider.center.y, m_objSmallCollider.center.z);
    }
}
