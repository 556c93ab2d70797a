/*
 * Fills one reward row from a JSON entry that holds a rank range, a reward type, an id and a
 * value. Init writes the rank text and resets the name, count and cover, then switches on the
 * type. Types 1 to 3 use fixed sprites, 4 (card) and 7 (card fragment) load a card head texture
 * and look up the card name, and 10 loads a prop icon and name. OnClickTex reads the entry stored
 * by Init to open a card preview.
 */
using System;


using LitJson;

using UnityEngine;

/// <summary>
/// 奖励公示页小块脚本
/// </summary>
public class ChopShopAwardItem : MonoBehaviour
{
    #region 变量
    public UISprite         m_sprHeaderPic;
    public UITexture        m_texHeaderPic;

    /// <summary>
    /// 金币UI
    /// </summary>
    public UILabel          m_labelCoin;
    /// <summary>
    /// 排名UI
    /// </summary>
    public UILabel          m_labelRankNum;
    /// <summary>
    /// 道具类型UI
    /// </summary>
    public StringIDLabel    m_strlabelType;
    public StringIDLabel    m_strName;
    /// <summary>
    /// 奖励物品UI
    /// </summary>
    public UILabel          m_lblAwardDetailName;
    public UITexture        m_texHeadCover;
    public UILabel          m_lblAwardCount;

    /// <summary>
    /// Kept from Init so OnClickTex can read the type and id later.
    /// </summary>
    private JsonData m_JsData;
    private ChopShopAwardInterface m_parent;
    #endregion

    public void Init(JsonData data, ChopShopAwardInterface parent, bool win)
    {
        m_parent = parent;
        m_strName.stringID = "shourenshangdianpaimingjiangli";
        // A single-rank tier shows one number and a span shows both ends, e.g. start 4 and end 10
        // give "4~10".
        if (data["range"]["start"].ToString() == data["range"]["end"].ToString())
        {
            m_labelRankNum.text = data["range"]["start"].ToString();
        }
        else
        {
            m_labelRankNum.text = data["range"]["start"].ToString() + "~" + data["range"]["end"].ToString();
        }
        m_JsData = data;
        // Reset before the switch, so a type with no matching case leaves only "x " and no name.
        m_lblAwardDetailName.text = string.Empty;
        m_lblAwardCount.text = "x ";
        m_texHeadCover.gameObject.SetActive(false);
        // int.Parse throws when "type" is not an integer string.
        switch (int.Parse(data["type"].ToString()))
        {
            case 1:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_coin_1";
                m_texHeaderPic.gameObject.SetActive(false);
                m_lblAwardCount.text += data["value"].ToString();
                m_strlabelType.stringID = "Award_1";
                break;
            case 2:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_dimond_2";
                m_texHeaderPic.gameObject.SetActive(false);
                m_lblAwardCount.text += data["value"].ToString();
                m_strlabelType.stringID = "Award_2";
                break;
            case 3:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_piece_1";
                m_texHeaderPic.gameObject.SetActive(false);
                m_lblAwardCount.text += data["value"].ToString();
                m_strlabelType.stringID = "Award_3";
                break;
            case 4:
                // The head texture is assigned whenever the async load completes, while the name,
                // type label and count are set right away.
                ResourceSystem.LoadAsync(
                    Common.GetCardHeadPath(data["id"].ToString()), asset =>
                    {
                        m_texHeaderPic.mainTexture = asset as Texture;
                    });

                m_sprHeaderPic.gameObject.SetActive(false);
                CardData card = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
                if (card != null)
                {
                    m_lblAwardDetailName.text = card.CardName;
                    m_strlabelType.stringID = "Award_4";
                }
                else
                {
                    // For an id missing from the card table, the name and type label are blanked
                    // but the count is still appended.
                    m_lblAwardDetailName.text = string.Empty;
                    m_strlabelType.text = string.Empty;
                }
                
                m_lblAwardCount.text += data["value"].ToString();
                m_texHeaderPic.gameObject.SetActive(true);
                break;
            case 7:
                // 卡牌碎片
                ResourceSystem.LoadAsync(
                    Common.GetCardHeadPath(data["id"].ToString()), asset =>
                    {
                        m_texHeaderPic.mainTexture = asset as Texture;
                    });

                m_sprHeaderPic.gameObject.SetActive(false);
                // A fragment differs from a whole card by showing the cover texture over the head
                // and using the "chip" type label.
                m_texHeadCover.gameObject.SetActive(true);
                CardData fragCard = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
                if (fragCard != null)
                {
                    m_lblAwardDetailName.text = fragCard.CardName;
                    m_strlabelType.stringID = "chip";
                }
                else
                {
                    m_lblAwardDetailName.text = string.Empty;
                    m_strlabelType.text = string.Empty;
                }
                m_lblAwardCount.text += data["value"].ToString();
                m_texHeaderPic.gameObject.SetActive(true);
                break;
            case 10:
                PropData prop = Singleton<PropDataBase>.Instance.GetPropDataForID(data["id"].ToString());
                // The icon is only requested when the prop id is found.
                if (prop != null)
                ResourceSystem.LoadAsync(
                    "Imgs/props/ICON" + prop.PropId, asset =>
                    {
                        m_texHeaderPic.mainTexture = asset as Texture;
                    });

                m_sprHeaderPic.gameObject.SetActive(false);
                m_texHeadCover.gameObject.SetActive(false);
                // For an unknown prop the count is left as "x " with no number.
                if (prop != null)
                {
                    m_lblAwardDetailName.text = prop.Name;
                    m_lblAwardCount.text += data["value"].ToString();
                    m_strlabelType.stringID = "items";
                }
                else
                {
                    m_lblAwardDetailName.text = string.Empty;
                    m_strlabelType.text = string.Empty;
                }
                break;


            // Any other type keeps the reset state, and the header sprite and texture keep the
            // visibility they already had.
            default:
                break;
        }
    }
    /// <summary>
    /// 预览
    /// </summary>
    void OnClickTex()
    {
        // The preview opens only for type 4 entries whose card exists, and it is shown without a
        // callback.
        if (!(m_JsData["type"].Equals(4))) { return; }
        CardData card = Singleton<CardDataBase>.Instance.GetCardForID(m_JsData["id"].ToString());
        if (card == null) { return; }
        TiptopCardRuneDetails.ShowBaseCard(card.CardId, null);
    }
}
