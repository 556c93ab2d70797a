/*
 * Shows one entry of the stone exchange shop and runs its exchange. Init fills it from an
 * exchangeShop JSON item, a click asks for confirmation, OnExchange sends ExchangeStone with the
 * entry's exchangeId, and the reply updates the parent MysteriousStore's stone count and reloads
 * the whole shop.
 */
using UnityEngine;
using LitJson;

public class MysteriousCardPrefab : MonoBehaviour
{

	public Transform locatorCardObject;
	
	public UILabel m_labelCnt;
	
	public UISprite m_blow;
	
    public UILabel labelCount;
    
    private string cardId;

	public GameObject m_btn0;
	public GameObject m_btn1;

	public UISprite m_close;
	
	private JsonData m_JsData;
	
    private GameObject m_parent;

	private CardObject cardObject;

	/// <summary>
	/// Destroys any card object from an earlier Init so a refresh can reuse the entry. When itemId
	/// matches no card it returns after setting the cost, so count and buttons keep their earlier
	/// state. isOpen "1" shows m_blow and m_btn1 and enables the collider on the buttons' parent;
	/// any other value shows m_btn0 and m_close and disables that collider.
	/// </summary>
	public void Init(JsonData data, GameObject parent)
	{
		CardObject.Destroy(cardObject);
		m_parent = parent;
		m_JsData = data;
		CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(data["itemId"].ToString());
        cardId = data["exchangeId"].ToString();
		m_labelCnt.text = data["stoneNum"].ToString();
		if (cardData == null)
		{
			return;
		}
	    cardObject = CardObject.Create(CardObject.Type.Middle, locatorCardObject);
		cardObject.Init(cardData);
        cardObject.independentPanel = false;
		// Type 1 marks a fragment; when Num is missing the count shows "1x".
		cardObject.isFragment = data.Contains("Type") && data["Type"].Equals(1);
		if (data.Contains("Num"))
		{
			labelCount.text = data["Num"] + "x";
		}
		else
		{
			labelCount.text = "1x";
		}

        if(data["isOpen"].ToString() == "1")
        {
            m_blow.gameObject.SetActive(true);
		    m_btn0.SetActive(false);
		    m_btn1.SetActive(true);
		    m_close.gameObject.SetActive(false);
			m_btn0.gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = true;
        }
        else
        {
            m_blow.gameObject.SetActive(false);
		    m_btn0.SetActive(true);
		    m_btn1.SetActive(false);
		    m_close.gameObject.SetActive(true);
			m_btn0.gameObject.transform.parent.gameObject.GetComponent<BoxCollider>().enabled = false;
        }
	}

	/// <summary>
	/// MysteriousStore calls this on the last entry to make m_blow invisible.
	/// </summary>
	public void Last()
	{
		m_blow.alpha = 0;
	}

	/// <summary>
	/// The confirmation names the card, falls back to the raw itemId when no card matches, and for
	/// Type 1 wraps the name in the cardFragment text with its count, such as " x3".
	/// </summary>
	void OnClickExChange()
	{
        
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
		{

			var msg = layer.GetComponent<Agree_Cancel_MsgBox>();
			var objs = new string[2];
			var card = Singleton<CardDataBase>.Instance.GetCardForID(m_JsData["itemId"].ToString());
			objs[0] = m_JsData["stoneNum"].ToString();
			objs[1] = card != null ? card.CardName : m_JsData["itemId"].ToString();
			if (m_JsData.Contains("Type") && m_JsData["Type"].Equals(1))
			{
				objs[1] = Common.FillString(LanguageSystem.Instance.IDTable.GetUIString("cardFragment"), new string[] { objs[1] }) + " x" + (m_JsData.Contains("Num") ? m_JsData["Num"].ToString() : "1");
			}
			msg.Init("exchangeWarning");
			msg.Format(objs);
			msg.SetCallback(OnExchange);
		});
	}
    
    /// <summary>
    /// Result 1 confirms; 0 or any other value does nothing. m_parent must already be set by Init.
    /// </summary>
    void OnExchange(int ret)
    {
        if(ret == 0)
        {
            return;
        }
        else if(ret == 1)
        {
            WWWForm form = new WWWForm();
            form.AddField("ExchangeId", cardId);
            GameServer.Instance.Request("forceBattle.php?do=ExchangeStone", form, OnAckExchange);
            UISystem.Instance.StartLoading(m_parent);
        }
        
    }
    
    /// <summary>
    /// m_parent must carry a MysteriousStore; the new stone total is written there before Refresh
    /// reloads every entry.
    /// </summary>
    void OnAckExchange(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_parent);
        if (res.NetError || !res.Success)
        {
            return;
        }
		m_parent.GetComponent<MysteriousStore>().m_labelStoneCnt.text = res.Data["stoneNum"].ToString();
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
        {

            var msg = layer.GetComponent<Alpha_MsgBox>();
            msg.Init("LegionShopExchanged", "dialog_sclose");
        });
		m_parent.GetComponent<MysteriousStore>().Refresh();
    }

	void OnClickCard()
	{
		TiptopCardRuneDetails.ShowBaseCard(m_JsData["itemId"].ToString());
	}
}
