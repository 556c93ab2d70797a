/*
 * Shows one store goods entry and reports clicks on it to its parents. SetGoods fills the labels,
 * price and icon and shows a banner. It uses the texture cached in UserData for that URL, or shows
 * a placeholder while the banner downloads, and OnAckGetPic caches and shows the download.
 * OnUpdateGoods re-runs SetGoods only for the same goods, and Update rewraps the description
 * labels when the screen width changes.
 */
using UnityEngine;

public class UIStoreElement : MonoBehaviour
{

    public StringIDLabel m_labelName;     //商品名称
    public UILabel m_lableNum;      //商品单价
    public UISprite m_spriteGold;   //购买商品需要的金钱
    public StringIDLabel m_lableTxt;            //商品描述
    public StringIDLabel m_lableTime;            //商品描述
    public UITexture m_texIcon;      //商品图标
    public UISprite m_sprBackGround;    //拉长背景条
    private bool m_bIsSelect;

    public UITexture m_pobjBanner;
    public UIStore.Goods Goods { get; protected set; }
    #region 显示需要的变量
    public enum GoodsType
    {
        eGold,      //Goods is a iron
        eCash,      //Goods is a diamond
        eTicket,
    }

    #endregion

    /// <summary>
    /// Starts at 0, so the first Update always sizes the labels.
    /// </summary>
    private int m_nWidthRecord;

    private const string m_cstrIconTexPath = "Imgs/Store/store_";

    public void SetGoods(UIStore.Goods gData)
    {
        Goods = gData;

        GoodsType type = GoodsType.eGold;
        int num = 0;

        // The first positive price among Coins, Cash and Ticket sets the currency icon and the
        // base price. If none is positive, gold and 0 are shown.
        if (Goods.Coins > 0)
        {
            type = GoodsType.eGold;
            num = Goods.Coins;
        }
        else if (gData.Cash > 0)
        {
            type = GoodsType.eCash;
            num = Goods.Cash;
        }
        else if (gData.Ticket > 0)
        {
            type = GoodsType.eTicket;
            num = Goods.Ticket;
        }

        string limit = LanguageSystem.Instance.IDTable.GetUIString("今天已经购买了$0个");
        string sprite = "icon_coin_1";
        switch(type)
        {
            case GoodsType.eCash: sprite = "icon_dimond_2"; break;
            case GoodsType.eTicket: sprite = "icon_piece_1"; limit = LanguageSystem.Instance.IDTable.GetUIString("今天已经兑换了$0个");break;
        }
        string[] values = new string[1];
        values[0] = Goods.Count.ToString();
        //更新商店界面
        m_lableTxt.text = Goods.Content + Common.FillString(limit, values);
        m_lableTime.text = Goods.ExtraContent;
        m_spriteGold.spriteName = sprite;
        m_labelName.text = Goods.Name;
        // The shown price grows with the day's purchases: 100 + 20 * 3 = 160.
        m_lableNum.text = (num + Goods.Add * Goods.Count).ToString();
        setIcon(Goods.GoodsId);
        // A copied material keeps this element's banner texture from changing every element that
        // shares the original.
        var mater = Instantiate(m_pobjBanner.material);
        m_pobjBanner.material = mater;
        if (UserData.Instance.m_objStoreBanner.ContainsKey(gData.Banner))
        {
            m_pobjBanner.mainTexture = UserData.Instance.m_objStoreBanner[gData.Banner] ;
        }
        else
        {
            m_pobjBanner.mainTexture = Resources.Load("UIAtlas/Store/storebanner", typeof(Texture)) as Texture;
            WebRequest.GetUrl(gData.Banner, OnAckGetPic);
        }
    }
    
    void OnAckGetPic(WWW www)
    {
        if (!string.IsNullOrEmpty(www.error))
        {
            DebugLog.Log(www.error);
            return;
        }
        // A reply is used only if it matches the current banner. A late download for earlier goods
        // is dropped without being cached.
        if (www.url == Goods.Banner)
        {
            if (www.texture != null)
            {
                UserData.Instance.AddStoreBanner(Goods.Banner, www.texture);
                if (m_pobjBanner != null)
                {
                    m_pobjBanner.mainTexture = UserData.Instance.m_objStoreBanner[Goods.Banner];
                }
            }

        }
    }

    void OnUpdateGoods(UIStore.Goods gData)
    {
        if (gData.GoodsId.Equals(Goods.GoodsId))
        {
            SetGoods(gData);
        }
    }

    public void SetSelect(bool bSelect)
    {
        m_bIsSelect = bSelect;
    }


    /// <summary>
    /// 使用缓冲池设置卡牌图标
    /// </summary>
    /// <param name="id"></param>
    private void setIcon(string id)
    {
        string cardId = id.ToString();
        
        ResourceSystem.LoadAsync(m_cstrIconTexPath + cardId, (asset) =>
        {
            m_texIcon.mainTexture = asset as Texture;
        });
    }

    /// <summary>
    /// 单机购买
    /// </summary>
    private void OnClickGood()
    {
        SetSelect(true);
        // Two messages go up in order: first the click, then the buy.
        SendMessageUpwards("OnStoreElementClick", Goods.GoodsId);
        SendMessageUpwards("OnGUIBuy", Goods.GoodsId);
    }

    void Update()
    {
        if (Screen.width != m_nWidthRecord)
        {
            m_nWidthRecord = Screen.width;
            // The resize is deferred to the next tick. A background scale of 384 gives line widths
            // of 200 and 225.
            GameClient.Instance.NextTick(() =>
            {
                float scaleX = m_sprBackGround.transform.localScale.x;
                m_lableTxt.label.lineWidth = (int)(scaleX / 1.92f);
                m_lableTime.lineWidth = (int)(scaleX / 1.7f);
            } );
        }
    }
    
}
