/*
 * Presents collection activities: a cycling list of target cards, the materials needed for the
 * selected one, and an exchange button. Loading requests the activity list. Its reply fills rows
 * through Callback and selects an activity via ChangeSelect, which regrays rows, requests that
 * activity's materials and sets up the button. The materials reply rebuilds the material grid from
 * CardMaterialItem objects. After an exchange a fresh list is requested, and its reply reselects
 * the current activity so counts and the button update. m_Select is the shared state that rows and
 * methods compare against.
 */
using System;
using UnityEngine;

public class CollectCardsInterface : UILayer {

    public UIGrid           m_objGrids;
    public UIGrid         m_objGridsMetrial;
    public ListCycle        m_Cycle;

    public GameObject       m_objMetrialCardPrefab;

    /// <summary>
    /// Material objects built from the latest details reply; they are destroyed and rebuilt on each
    /// reply.
    /// </summary>
    private GameObject[]    m_objMetrialCards;

	public UILabel          m_labelMaterialInfo;

    public SmallCardAward   m_ItemCard;

    private LitJson.JsonData       m_JsData;
    /// <summary>
    /// Separates the first list reply, which selects entry 0, from later refreshes, which reselect
    /// the current activity.
    /// </summary>
    bool m_bInit = false;
    public UILabel m_btnInfo;
    public struct SelectItem
    {
        public     string                   m_strActivityId;
        public     string                   m_strCardId;
    };
    /// <summary>
    /// The current selection. Empty strings mean nothing is selected, and ChangeSelect ignores a
    /// reselect of the same activity.
    /// </summary>
    public SelectItem m_Select;

    protected override void OnLoad(UISystem.Navigation op) {
        m_Select.m_strActivityId = string.Empty;
        m_Select.m_strCardId = string.Empty;

        // The success path of OnGetCollectCards does not call OnLoadOK itself; OnGetMaterials
        // does, after the selected activity's details arrive.
        op.startLoading = true;
        GameServer.Instance.Request("collectCard.php?do=CollectInfo", null, OnGetCollectCards);

    }

    void OnGetCollectCards( GameServer.Response res ) {
        // Any failed list reply, including the refresh after an exchange, ends loading and
        // navigates back out of this window.
        if (!res.Success) {
            UISystem.Instance.OnLoadOK(gameObject);
            UISystem.Instance.Backward(gameObject);
            return;
        }
        m_ItemCard.gameObject.SetActive(true);
        m_JsData = res.Data;
        
        // The cycle fills each row by index through Callback, which reads m_JsData, so the data is
        // assigned before this call.
        m_Cycle.Init(res.Data.Count, Callback);
        

        if (!m_bInit)
        {
            m_bInit = true;
            ChangeSelect(res.Data[0]["ActivityId"].ToString(), res.Data[0]["CollectCardId"].ToString(), res.Data[0]);
        }
        else
        {
            for (int a = 0; a < res.Data.Count; a++)
            {
                // The selection is cleared before reselecting so that ChangeSelect's same-activity
                // guard does not skip the refresh. If the activity is no longer listed, nothing is
                // reselected.
                if (res.Data[a]["ActivityId"].ToString() == m_Select.m_strActivityId)
                {
                    m_Select.m_strActivityId = string.Empty;
                    m_Select.m_strCardId = string.Empty;
                    ChangeSelect(res.Data[a]["ActivityId"].ToString(), res.Data[a]["CollectCardId"].ToString(), res.Data[a]);
                }
            }
        }

    }

    void GetSelectInfo(string activityId, string collectCardId) {
        m_labelMaterialInfo.text = string.Empty;
        WWWForm form = new WWWForm();
        form.AddField("ActivityId", activityId);
        UISystem.Instance.StartLoading();
        GameServer.Instance.Request("collectCard.php?do=CollectDetail", form, OnGetMaterials);

        // The top card is initialized from the stored selection, which ChangeSelect sets before
        // calling here.
        m_ItemCard.Init(m_Select.m_strCardId);
    }

    void UpdateItemBK()
    {
        for (int a = 0; a < m_Cycle.m_objRecords.Count; a++)
        {
            // Rows are matched by activity id, not card id, so only the selected activity's row
            // keeps full color.
            if (m_Cycle.m_objRecords[a].m_pobjGameObject.GetComponent<CardsItem>().m_strActivityId == m_Select.m_strActivityId)
            {
                Common.setGrayColor(m_Cycle.m_objRecords[a].m_pobjGameObject.GetComponent<CardsItem>().m_spriteBK.gameObject, false);
            }
            else
            {
                Common.setGrayColor(m_Cycle.m_objRecords[a].m_pobjGameObject.GetComponent<CardsItem>().m_spriteBK.gameObject, true);
            }
        }
    }

    void OnGetMaterials(GameServer.Response res) {

        UISystem.Instance.OnLoadOK(gameObject);
        if (!res.Success) return;

        if (m_objMetrialCards != null) {
            for (int i = 0; i < m_objMetrialCards.Length; ++i) Destroy(m_objMetrialCards[i]);

            // Destroy takes effect later in the frame, so detaching the children first keeps
            // Reposition from laying out the old objects.
            m_objGridsMetrial.transform.DetachChildren();
            m_objMetrialCards = null;
        }

        m_objMetrialCards = new GameObject[res.Data.Count];

        for (int i = 0; i < m_objMetrialCards.Length; ++i) {
            m_objMetrialCards[i] = GameObject.Instantiate(m_objMetrialCardPrefab) as GameObject;
            // Zero-padded names such as "000009" and "000010" keep alphabetical order equal to
            // index order.
            m_objMetrialCards[i].name = i.ToString("000000");
            m_objMetrialCards[i].transform.parent = m_objGridsMetrial.transform;
            m_objMetrialCards[i].transform.localPosition = new Vector3(0, 0, -1);
            m_objMetrialCards[i].transform.localScale = Vector3.one;

            CardMaterialItem item = m_objMetrialCards[i].GetComponent<CardMaterialItem>();
            item.Init(res.Data [i]["MaterialCardId"].ToString(), res.Data[i], this);
        }

        m_objGridsMetrial.Reposition();
    }

    void Callback( int index, GameObject obj ) {
        obj.GetComponent<CardsItem>().Init(m_JsData[index] , this);
    }

    void setExchangeBtnEnable(bool enabled)
    {
        // The label's parent carries the UIButton, which is enabled and ungrayed, or disabled and
        // grayed, together. Nothing happens when the label reference is missing or destroyed.
        if (m_btnInfo)
        {
            m_btnInfo.gameObject.transform.parent.gameObject.GetComponent<UIButton>().isEnabled = enabled;
            Common.setGrayColor(m_btnInfo.transform.parent.gameObject, !enabled);
        }
    }

    public void ChangeSelect(string activityId, string cardId, LitJson.JsonData data)
    {
        if (activityId == m_Select.m_strActivityId) return;

        m_Select.m_strActivityId = activityId;
        m_Select.m_strCardId = cardId;


        UpdateItemBK();


        GetSelectInfo(activityId, cardId);

        // A finished activity (RemainCount "0" and ExchangeCount above zero) disables the button,
        // shows the completion text and skips the rest.
        if (data["RemainCount"].ToString() == "0" && int.Parse(data["ExchangeCount"].ToString()) > 0)
        {
            m_btnInfo.text = LanguageSystem.Instance.IDTable.GetUIString("duihuanwancheng");
            setExchangeBtnEnable( false );
            return;
        }
        if (data["ExchangeCount"].ToString() == "1")
        {
            m_btnInfo.text = LanguageSystem.Instance.IDTable.GetUIString("duihuan");
        }

        // The button is enabled only when enough material cards are owned. In both cases the label
        // shows which exchange comes next, ExchangeCount − RemainCount + 1; for example,
        // ExchangeCount 3 and RemainCount 2 give 2.
        if (int.Parse(data["HavedCount"].ToString()) >= int.Parse(data["TotalCount"].ToString()))
        {
            setExchangeBtnEnable( true );
            m_btnInfo.text = LanguageSystem.Instance.IDTable.GetUIString("duihuandi")+(int.Parse(data["ExchangeCount"].ToString())- int.Parse(data["RemainCount"].ToString()) + 1).ToString()+ LanguageSystem.Instance.IDTable.GetUIString("zhang");
        }
        else
        {
            setExchangeBtnEnable( false );
            m_btnInfo.text = LanguageSystem.Instance.IDTable.GetUIString("duihuandi") + (int.Parse(data["ExchangeCount"].ToString()) - int.Parse(data["RemainCount"].ToString()) + 1).ToString() + LanguageSystem.Instance.IDTable.GetUIString("zhang");
        }
    }


    void OnClose() {
        UISystem.Instance.Backward(gameObject);
    }

    void OnClickItem() {
    }

    void OnCallback( string id, int btnid ) {
    }

    void OnClickExchange() {
        if (string.IsNullOrEmpty(m_Select.m_strCardId) || string.IsNullOrEmpty(m_Select.m_strActivityId)) {
            return;
        } else {
            WWWForm form = new WWWForm();
            form.AddField("ActivityId", m_Select.m_strActivityId);

            // The card data is fetched before the request so the compose window can be shown with
            // it when the reply arrives.
            CardData cardData = CardDataBase.Instance.GetCardForID(m_Select.m_strCardId);

            UISystem.Instance.StartLoading();
            GameServer.Instance.Request("collectCard.php?do=Exchange", form, (ret) => {
                UISystem.Instance.OnLoadOK(gameObject);
                // The list is requested again whatever the outcome, and its reply reselects the
                // current activity to refresh counts and the button.
                GameServer.Instance.Request("collectCard.php?do=CollectInfo", null, OnGetCollectCards);
                                                  
                if (!ret.Success) {
                    return;
                }
                // Only a successful exchange opens the compose window with the captured card data.
                UISystem.Instance.CreateWindow("GUI/CardRuneObject/CardRuneBornInterface", (layer) => {
                    var script = layer as CardRuneBornInterface;
                    script.InitCompose(cardData);
                });
            } );

        }
    }
}
