/*
 * Fills one reward row from a JSON entry and lets the player open a card's details from it. Init
 * reads the parent's m_type once. With 0 the row shows a rank range, and otherwise a winning-side
 * or losing-side title with no rank. The entry's "type" then picks the icon: 1 to 3 show a named
 * sprite, while 4 and 7 load a card head texture and look up the card's name. OnClickTex reuses
 * the entry stored by Init, so it relies on Init having run first.
 */
using System;
using UnityEngine;
using LitJson;
public class CrossServerAwardPersonItem : MonoBehaviour 
{
    public UISprite m_sprHeaderPic;
    public UITexture m_texHeaderPic;
    public UILabel m_labelCoin;
    public UILabel m_labelRankNum;
    public StringIDLabel m_strlabelType;
    public UILabel m_lblAwardDetailName;
    public UITexture m_texHeadCover;
    public UILabel m_lblAwardCount;
    public StringIDLabel m_strName;

    private JsonData m_JsData;
    private CrossServerAwardInterface m_parent;
    public void Init(JsonData data, CrossServerAwardInterface parent,bool win)
    {
        m_parent = parent;
        if (m_parent.m_type == 0)
        {
            m_strName.stringID = "kuafuzhangerenpaimingjingli";
            // The two bounds are compared as text. For example, start 1 and end 1 shows "1", while
            // start 4 and end 10 shows "4~10".
            if (data["range"]["start"].ToString() == data["range"]["end"].ToString())
            {
                m_labelRankNum.text = data["range"]["start"].ToString();
            }
            else
            {
                m_labelRankNum.text = data["range"]["start"].ToString() + "~" + data["range"]["end"].ToString();
            }
        }
        else 
        {
            if (win)
            {
                m_strName.stringID = "kuafuzhanshenglifangjiangli";
            }
            else 
            {
                m_strName.stringID = "kuafuzhanshibaifangjiangli";
            }
           
            m_labelRankNum.text = string.Empty;
        }

        m_JsData = data;
        // These defaults are set before the switch. A type outside the listed cases leaves the
        // count as "x " and the icons as the prefab has them.
        m_lblAwardDetailName.text = string.Empty;
        m_lblAwardCount.text = "x ";
        m_texHeadCover.gameObject.SetActive(false);
        // int.Parse throws if "type" is not an integer string, and the row is then left half
        // filled.
        switch(int.Parse(data["type"].ToString()))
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
                // The texture is assigned only when the asynchronous load calls back, so the row
                // can show before its icon does.
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["id"].ToString()), delegate(UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
                m_sprHeaderPic.gameObject.SetActive(false);
                CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
                // If the card id is unknown, both labels are cleared, but the count and texture
                // are still shown.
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
                m_lblAwardCount.text += data["value"].ToString();
                m_texHeaderPic.gameObject.SetActive(true);
                break;
            case 7:
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["id"].ToString()), delegate(UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
                m_sprHeaderPic.gameObject.SetActive(false);
                // Type 7 differs from type 4 by showing the cover texture and using the "chip"
                // label.
                m_texHeadCover.gameObject.SetActive(true);
                CardData cardData1 = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
                if (cardData1 != null)
                {
                    m_lblAwardDetailName.text = cardData1.CardName;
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
        }
    }

    void OnClickTex()
    {
        // Only type 4 entries open details. Type 7 rows also show a card texture but ignore the
        // click.
        if (!m_JsData["type"].Equals((JsonData)4))
            return;
        CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(m_JsData["id"].ToString());

        TiptopCardRuneDetails.ShowBaseCard(cardData,null);
    }
}
