/*
 * Shows one legion shop card with its honour price and a small card view. Exchanging opens a
 * confirm dialog and posts a Buy request for the card id. The reply's new cooldown and honour are
 * passed to the owning LegionShopInterface, and clicking the card opens its details.
 */
using UnityEngine;

public class ShopCard : MonoBehaviour
{
	public UILabel m_objCardHonour;

	public Transform locatorCardObject;

	private string m_n32ID;
	private GameObject m_objTabControl;
	private GameObject m_objLegionShop;

    CardObject cardObject;

	/// <summary>
	/// Any previous card view is destroyed first, so calling Init again does not stack views. The
	/// id is stored even when no card data is found, in which case no price or view is shown.
	/// </summary>
	public void Init(string id, GameObject control, GameObject LegionShop)
	{
		m_objTabControl = control;
		m_objLegionShop = LegionShop;


        CardObject.Destroy(cardObject);

		CardData cd = Singleton<CardDataBase>.Instance.GetCardForID(id);
		
		m_n32ID = id;

		if (cd != null)
		{    // 显示英雄头像
			m_objCardHonour.text = cd.Glory.ToString();

			cardObject = CardObject.Create(CardObject.Type.Small, locatorCardObject);
			cardObject.Init(cd);
			cardObject.independentPanel = false;
		}

	}

	void OnClickExChange()
	{
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(UIMessageBox layer)
        {
			Agree_Cancel_Buy_MsgBox script = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
            script.Init("buyCardLegionShopTip");
            script.SetCallback(OnExchange);
        });
		
	}

	/// <summary>
	/// The dialog passes 0 to cancel and 1 to confirm; other values are ignored.
	/// </summary>
	void OnExchange(int ret)
	{
		if (ret == 0)
		{
			return;
		}

		if (ret == 1)
		{
			WWWForm req = new WWWForm();
			req.AddField("CardId", m_n32ID);
			GameServer.Instance.Request("legion.php?do=Buy", req, OnAckExchange);
			UISystem.Instance.StartLoading(m_objTabControl);

			return;
		}

	}

	void OnAckExchange(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(m_objTabControl);

		if (res.NetError || !res.Success)
		{
			return;
		}

		LegionShopInterface script = m_objLegionShop.GetComponent<LegionShopInterface>();
		// Both fields are parsed as integers and handed to the shop, which resets its countdown
		// and honour label.
		script.BuyCardSucess(int.Parse(res.Data["BuyTime"].ToString()), int.Parse(res.Data["Honor"].ToString()));
	}

	void OnClickCard()
    {
        TiptopCardRuneDetails.ShowBaseCard(m_n32ID);
	}

}
