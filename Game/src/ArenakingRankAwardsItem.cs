/*
 * Fills one reward row. Init first sets the rank text and, only when that text is empty, shows the
 * zone's texture, title key and sprite; it then picks the icon, type label, detail name and count
 * from AwardType. Coins, diamonds and fragments use fixed sprites with the count taken from
 * AwardValue, cards and card chips load the card head texture and take the count from AwardNum,
 * and props load their icon by prop ID. Only card rewards (type 4) respond to a click, by opening
 * the card details.
 */
using System;
using System.Security.Cryptography;
using UnityEngine;
using LitJson;
using System.Security.Cryptography.X509Certificates;

public class ArenakingRankAwardsItem : MonoBehaviour
{

    public UISprite m_sprHeaderPic;
    public UITexture m_texHeaderPic;
    public UILabel m_labelCoin;
    public UILabel m_labelRankNum;
    public StringIDLabel m_strlabelType;

    public UILabel m_lblAwardDetailName;

    public UITexture m_texHeadCover;
    public UILabel m_lblAwardCount;

    private JsonData m_JsData;

    public UITexture m_objSprTxt;
    public UILabel m_objSprLabel;
    public UISprite m_objSprZone;
    public Texture[] m_txts;
    public string[] m_str;

    public void Init(int warZoneID, string numTxt,JsonData data)
    {
        m_JsData = data;
        m_labelRankNum.text = numTxt;

        string[] zoneTxts = { "warzone_1", "warzone_2", "warzone_3", "warzone_4", "warzone_5", "warzone_6" };

        // warZoneID is 1-based and indexes both m_txts and the zone keys, e.g. zone 2 uses
        // m_txts[1] and "warzone_2"; IDs outside 1..m_txts.Length hide the zone sprite.
        if (string.IsNullOrEmpty( numTxt) &&  warZoneID > 0 && warZoneID <= m_txts.Length)
        {
            m_objSprTxt.mainTexture = m_txts[warZoneID -1];
            m_objSprLabel.GetComponent<StringIDLabel>().stringID = zoneTxts[warZoneID - 1];
            m_objSprTxt.MakePixelPerfect();
            // After the texture is resized to its pixel size it is moved 100 units right, and the
            // label takes the same position.
            Vector3 v = m_objSprTxt.transform.localPosition;
            v.x += 100;
            m_objSprTxt.transform.localPosition = v;
            m_objSprLabel.transform.localPosition = v;
            m_objSprZone.spriteName = "jjc" + warZoneID.ToString();
            m_objSprZone.gameObject.SetActive(true);
        }
        else
        {
            m_objSprZone.gameObject.SetActive(false);
        }
        

        // Detail name and cover are reset first, so a type that sets neither leaves them empty and
        // hidden; an AwardType that is not an integer makes int.Parse throw.
        m_lblAwardDetailName.text = string.Empty;
        string strCount = String.Empty;
        m_texHeadCover.gameObject.SetActive(false);
        // Types other than 1, 2, 3, 4, 6 and 10 change no icon or label and leave the count empty.
        switch (int.Parse(data["AwardType"].ToString()))
        {
            case 1:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_coin_1";
                m_texHeaderPic.gameObject.SetActive(false);
                m_strlabelType.stringID = "Award_1";
                if (data.Contains("AwardValue"))
                {
                    // The count reads as "x " plus the value, e.g. "x 500"; without AwardValue it
                    // stays empty.
                    strCount = "x ";
                    strCount += data["AwardValue"].ToString();
                }
                break;
            case 2:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_dimond_2";
                m_texHeaderPic.gameObject.SetActive(false);
                m_strlabelType.stringID = "Award_2";
                if (data.Contains("AwardValue"))
                {
                    strCount = "x ";
                    strCount += data["AwardValue"].ToString();
                }
                break;
            case 3:     // 碎片
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_piece_1";
                m_texHeaderPic.gameObject.SetActive(false);
                m_strlabelType.stringID = "Award_3";
                if (data.Contains("AwardValue"))
                {
                    strCount = "x ";
                    strCount += data["AwardValue"].ToString();
                }
                break;
            case 4:
                // The head texture arrives asynchronously, so it may appear after Init returns.
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["AwardValue"].ToString()), delegate(UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
                m_sprHeaderPic.gameObject.SetActive(false);
                CardData cd = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
                // An unknown card ID leaves the name and type label empty while the texture load
                // is still attempted.
                if (cd != null)
                {
                    m_lblAwardDetailName.text = cd.CardName;
                    m_strlabelType.stringID = "Award_4";
                }
                else
                {
                    m_lblAwardDetailName.text = String.Empty;
                    m_strlabelType.text = String.Empty;
                }
                if (data.Contains("AwardNum"))
                {
                    strCount = "x ";
                    strCount += data["AwardNum"].ToString();
                }
                m_texHeaderPic.gameObject.SetActive(true);
                break;
                case 6: // 卡片碎片
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["AwardValue"].ToString()), delegate(UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
                m_sprHeaderPic.gameObject.SetActive(false);
                // Card chips differ from whole cards only in showing the cover over the head and
                // using the "chip" type key.
                m_texHeadCover.gameObject.SetActive(true);
                CardData chipCD = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());
                    if (chipCD != null)
                    {
                        m_lblAwardDetailName.text = chipCD.CardName;
                        m_strlabelType.stringID = "chip";
                    }
                    else
                    {
                        m_lblAwardDetailName.text = String.Empty;
                        m_strlabelType.text = String.Empty;
                    }
                    if (data.Contains("AwardNum"))
                    {
                        strCount = "x ";
                        strCount += data["AwardNum"].ToString();
                    }
                m_texHeaderPic.gameObject.SetActive(true);
                break;
            case 10:
                PropData pd = Singleton<PropDataBase>.Instance.GetPropDataForID(data["AwardValue"].ToString());
                // The prop icon is loaded only for a known prop; otherwise the texture keeps
                // whatever it showed before.
                if (pd != null)
                {
                    ResourceSystem.LoadAsync("Imgs/props/ICON" + pd.PropId, delegate(UnityEngine.Object asset)
                    {
                        m_texHeaderPic.mainTexture = asset as Texture;
                    });
                }
                m_sprHeaderPic.gameObject.SetActive(false);
                m_texHeadCover.gameObject.SetActive(false);
                if (pd != null)
                {
                    m_lblAwardDetailName.text = pd.Name;
                    m_strlabelType.stringID = "items";
                }
                else
                {
                    m_lblAwardDetailName.text = String.Empty;
                    m_strlabelType.text = String.Empty;
                }
                if (data.Contains("AwardNum"))
                {
                    strCount = "x ";
                    strCount += data["AwardNum"].ToString();
                }
                break;
            default:
                break;
        }

        m_lblAwardCount.text = strCount;
    }

    /// <summary>
    /// Only type 4 rewards whose AwardValue names a known card open the card details; all other
    /// clicks are ignored.
    /// </summary>
    void OnClickTex()
    {
        if (!m_JsData["AwardType"].ToString().Equals("4"))
        {
            return;
        }
        if (!m_JsData.Contains("AwardValue"))
        {
            return;
        }
        CardData cd = Singleton<CardDataBase>.Instance.GetCardForID(m_JsData["AwardValue"].ToString());
        if (cd == null)
        {
            return;
        }
        TiptopCardRuneDetails.ShowBaseCard(cd.CardId, null);
    }
}
