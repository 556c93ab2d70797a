/*
 * Fills one reward exchange entry from a JSON object. It stores goodsId for GetID, points the buy
 * button at the given list object, and shows the remaining purchase count and the point price. It
 * then picks the icon and quantity by AwardType: types 1 to 3 use atlas sprites with AwardValue as
 * the count, types 4 and 7 load a card head texture with AwardNum as the count, and type 10 loads
 * a prop icon, also counted by AwardNum.
 */
using System;
using UnityEngine;
using LitJson;

public class StarExpeditionJiangliItem : MonoBehaviour, IShopItem
{
    public UISprite m_sprHeaderPic;
    public UITexture m_texHeaderPic;
    public UILabel m_lblAwardCount;

    //道具边框
    public UITexture m_texHeadCover;
    public StringIDLabel const_xn;
    public GameObject const_bg;
    public UILabel const_je;
    public UIButtonMessage buy;
    string occultId;
    /// <summary>
    /// strCount is a field and is set only when the count key exists. Otherwise the label keeps the
    /// text from an earlier Init on this item, or null on the first.
    /// </summary>
    string strCount;
    public string GetID()
    {
        return occultId;
    }

    public int Price
    {
        get; private set;
    }

    public void Init(JsonData data, GameObject ob)
    {
        buy.target = ob;
        occultId = data["goodsId"].ToString();
        const_xn.stringID = "StarExpeditionRemainder3";
        // buyTimes "max" hides the remaining-count label and its background. "0" switches the
        // label to another string ID, and any other value is formatted into the
        // StarExpeditionRemainder3 text.
        if (data["buyTimes"].ToString() == "max")
        {
            const_xn.gameObject.SetActive(false);
            const_bg.SetActive(false);
        }
        else if (data["buyTimes"].ToString() == "0")
        {
            const_xn.stringID = "StarExpeditionRemainder2";
        }
        else
        {
            const_xn.Format(data["buyTimes"].ToString());
        }
        const_je.text = data["point"].ToString();

        switch (int.Parse(data["AwardType"].ToString()))
        {
            case 1:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_coin_1";
                m_texHeaderPic.gameObject.SetActive(false);
                // For coin, diamond and piece rewards the count comes from AwardValue, giving for
                // example x500.
                if (data.Contains("AwardValue"))
                {
                    strCount = "x";
                    strCount += data["AwardValue"].ToString();
                }
                break;
            case 2:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_dimond_2";
                m_texHeaderPic.gameObject.SetActive(false);
                if (data.Contains("AwardValue"))
                {
                    strCount = "x";
                    strCount += data["AwardValue"].ToString();
                }
                break;
            case 3:
                m_sprHeaderPic.gameObject.SetActive(true);
                m_sprHeaderPic.spriteName = "icon_piece_1";
                m_texHeaderPic.gameObject.SetActive(false);
                if (data.Contains("AwardValue"))
                {
                    strCount = "x";
                    strCount += data["AwardValue"].ToString();
                }
                break;
            case 4:
                // The card head texture arrives asynchronously, so the texture object is shown
                // right away and the image fills in when loading ends.
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["AwardValue"].ToString()), delegate (UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
                m_sprHeaderPic.gameObject.SetActive(false);

                CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());

                if (data.Contains("AwardNum"))
                {
                    strCount = "x";
                    strCount += data["AwardNum"].ToString();
                }

                m_texHeaderPic.gameObject.SetActive(true);
                break;
            case 7:
                ResourceSystem.LoadAsync(Common.GetCardHeadPath(data["AwardValue"].ToString()), delegate (UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
                m_sprHeaderPic.gameObject.SetActive(false);
                // Type 7 differs from type 4 only in showing the head cover frame.
                m_texHeadCover.gameObject.SetActive(true);

                CardData cardDat = Singleton<CardDataBase>.Instance.GetCardForID(data["AwardValue"].ToString());


                if (data.Contains("AwardNum"))
                {
                    strCount = "x";
                    strCount += data["AwardNum"].ToString();
                }

                m_texHeaderPic.gameObject.SetActive(true);
                break;
            case 10:

                PropData prop = Singleton<PropDataBase>.Instance.GetPropDataForID(data["AwardValue"].ToString());
                // The icon path is Imgs/props/ICON followed by the PropId of the record returned
                // for AwardValue.
                ResourceSystem.LoadAsync("Imgs/props/ICON" + prop.PropId, delegate (UnityEngine.Object asset)
                {
                    m_texHeaderPic.mainTexture = asset as Texture;
                });
                m_sprHeaderPic.gameObject.SetActive(false);
                m_texHeadCover.gameObject.SetActive(false);
                if (data.Contains("AwardNum"))
                {
                    strCount = "x";
                    strCount += data["AwardNum"].ToString();
                }
                break;

        }

        // An AwardType not listed above sets no icon and leaves strCount unchanged.
        m_lblAwardCount.text = strCount;
    }
}
