/*
 * Shop item row filled from one JSON entry: title, description, icon and OccultId are set for
 * every entry. Status "1" then shows the remaining count and hides the price and buy button; any
 * other status shows the price, stores it in Price and points the buy button at the given object.
 */
using System;
using UnityEngine;

public class StarExpeditionShopItem : MonoBehaviour, IShopItem
{
    public UITexture m_titleImage;
    public UILabel m_titleText;
    public UILabel m_introduce;
    public UILabel m_const;
    public StringIDLabel m_remainder;
    public GameObject m_SXObj;
    public UIButtonMessage m_btnBuy;
    public LitJson.JsonData item;

    private string occultId;

    public void Init(LitJson.JsonData data, GameObject ob)
    {
        m_titleText.text = data["title"].ToString();
        m_introduce.text = data["info"].ToString();
        occultId = data["OccultId"].ToString();
        ResourceSystem.LoadAsync("UIAtlas/StarExpedition/shopIcon/icon_" + data["iconId"].ToString(), a => m_titleImage.mainTexture = a as Texture);

        if (data["status"].ToString() == "1")
        {
            m_remainder.Format(new string[] { data["validNum"].ToString() });

            m_const.transform.parent.gameObject.SetActive(false);
            m_SXObj.SetActive(true);
            m_btnBuy.gameObject.SetActive(false);
        }
        else
        {
            m_const.text = data["price"].ToString();
            // Int32.Parse throws if price is not an integer string; items with status "1" keep
            // Price at 0.
            Price = Int32.Parse(data["price"].ToString());
            m_remainder.transform.parent.gameObject.SetActive(false);
            m_SXObj.SetActive(false);
            m_btnBuy.gameObject.SetActive(true);
            // The buy button sends its message to ob, the object that created this item.
            m_btnBuy.target = ob;
        }
    }
    public string GetID()
    {
        return occultId;
    }

    public int Price { get; private set; }
}
