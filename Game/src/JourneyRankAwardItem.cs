/*
 * Fills one reward-tier row from its JSON. It writes the rank range, then uses the type code to
 * choose either a sprite icon (types 1 to 3) or an async-loaded texture for a card (4 and 7) or a
 * prop (10), setting the name, type caption and "x " count. The stored data lets OnClickTex open
 * card details for type 4 tiers.
 */
using UnityEngine;
using LitJson;

public class JourneyRankAwardItem : MonoBehaviour
{
    public UISprite        m_sprHeaderPic;
    public UITexture       m_texHeaderPic;
    public UILabel         m_labelCoin;
    public UILabel         m_labelRankNum;
    public StringIDLabel   m_strlabelType;
    public UILabel         m_lblAwardDetailName;
    public UITexture       m_texHeadCover;
    public UILabel         m_lblAwardCount;

    JsonData m_JsData;

    public void Init(JsonData data )
    {
        // Equal start and end show a single rank such as "5"; otherwise the range is shown as
        // "1~3".
        if(data["range"]["start"].ToString() == data["range"]["end"].ToString())
        {
            m_labelRankNum.text = data["range"]["start"].ToString();
        }
        else
        {
            m_labelRankNum.text =  data["range"]["start"].ToString() + "~" + data["range"]["end"].ToString();
        }
        m_JsData = data;

        // Rows are filled again as the list scrolls, so these fields are reset first; otherwise
        // text from the previous tier would remain.
        m_lblAwardDetailName.text = string.Empty;
        // Each branch appends to this prefix, so a value of 20 shows "x 20". An unknown prop in
        // type 10 leaves just "x ".
        m_lblAwardCount.text = "x ";
        m_texHeadCover.gameObject.SetActive(false);

        // The type must parse as an integer. A code outside these cases changes only the reset
        // fields and keeps the earlier icon visibility.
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
            // For card and prop tiers, id names the item and value holds the count.
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["id"].ToString()) , delegate(Object asset)
            {
                m_texHeaderPic.mainTexture = asset as Texture;
            });
            m_sprHeaderPic.gameObject.SetActive(false);
            var card1   = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
            if(card1 != null)
            {
                m_lblAwardDetailName.text = card1.CardName;
                m_strlabelType.stringID = "Award_4";
            }
            else
            {
                m_lblAwardDetailName.text = string.Empty ;
                // For an unknown card, the caption is cleared by setting its text directly instead
                // of a stringID.
                m_strlabelType.text     = string.Empty;
            }
            m_lblAwardCount.text += data["value"].ToString();
            m_texHeaderPic.gameObject.SetActive(true);
            break;
        case 7:
            ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["id"].ToString()) , delegate(Object asset)
            {
                m_texHeaderPic.mainTexture = asset as Texture;
            });
            m_sprHeaderPic.gameObject.SetActive(false);
            // Only type 7 shows the cover over the head texture; the reset above hides it for the
            // other types.
            m_texHeadCover.gameObject.SetActive(true);
            var card2   = Singleton<CardDataBase>.Instance.GetCardForID(data["id"].ToString());
            if(card2 != null)
            {
                m_lblAwardDetailName.text = card2.CardName;
                m_strlabelType.stringID = "chip";
            }
            else
            {
                m_lblAwardDetailName.text = string.Empty ;
                m_strlabelType.text = string.Empty;
            }
            m_lblAwardCount.text += data["value"].ToString();
            m_texHeaderPic.gameObject.SetActive (true);
            break;
        case 10:
            var prop = Singleton<PropDataBase>.Instance.GetPropDataForID(data["id"].ToString());

            if(prop != null)
            {
                ResourceSystem.LoadAsync("Imgs/props/ICON" + prop.PropId , delegate(Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
            }
            m_sprHeaderPic.gameObject.SetActive(false);
            m_texHeadCover.gameObject.SetActive(false);
            if(prop != null)
            {
                m_lblAwardDetailName.text = prop.Name;
                m_lblAwardCount.text += data["value"].ToString();
                m_strlabelType.stringID = "items";
            }
            else
            {
                m_lblAwardDetailName.text = string.Empty ;
                m_strlabelType.text     = string.Empty;
            }
            
            m_texHeaderPic.gameObject.SetActive(true);
            break;
        }
    }

    void OnClickTex()
    {
        // Only tiers whose stored type equals the JsonData integer 4 respond; the others return at
        // once.
        if(!m_JsData["type"].Equals((JsonData)4))
            return;
        var card = Singleton<CardDataBase>.Instance.GetCardForID(m_JsData["id"].ToString());
        TiptopCardRuneDetails.ShowBaseCard(card);
    }
}
