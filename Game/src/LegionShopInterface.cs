/*
 * Shows the legion shop: it requests the card list from the server, builds one ShopCard per
 * returned id, and shows honour, shop level and two countdowns. A one-second InvokeRepeating timer
 * counts the buy cooldown and the shop refresh time down, and re-requests the shop when the
 * refresh time runs out. The buy cooldown can be cleared for cash after a confirmation dialog.
 * ShopCard reports purchases back through BuyCardSucess.
 */
using UnityEngine;

public class LegionShopInterface : MonoBehaviour 
{
    private GameObject m_objTabControl;

	public UILabel m_objHonour;				// 荣誉值
	public UILabel m_objCountDown;			// 倒计时
	public UILabel m_objShopLevel;			// 军团商店等级
	public UILabel m_objRefreshTime;		// 刷新时间

	public GameObject m_objLabelShopLevel;	// 军团商店等级文字描述
	public GameObject m_objGrids;			// 商品列表
	public GameObject m_objShopCardPrefab;	// 每一个card商品

	public UIDraggablePanel m_cardsPanel;
	public Transform m_transBG;

    private GameObject[] m_objShopCards;
	/// <summary>
	/// Seconds left before another card can be bought; 0 or less shows "00:00:00".
	/// </summary>
	private int m_n32BuyTime;		// 倒计时
	/// <summary>
	/// Seconds until the shop list is re-requested.
	/// </summary>
	private int m_n32RefreshTime;	// 刷新时间
	/// <summary>
	/// Last screen width the clip range was fitted to; it starts at 0, so the first Update always
	/// fits it.
	/// </summary>
	private int m_n32WidthRecord;	//窗口尺寸控制

    public void Init(GameObject control)
    {
        m_objTabControl = control;
		m_objLabelShopLevel.SetActive(false);
		m_objShopLevel.gameObject.SetActive(false);

		// The reply handler clears the loading overlay, and on failure destroys this shop window.
		GameServer.Instance.Request("legion.php?do=Shop", null, OnAckLegionShop);
		UISystem.Instance.StartLoading(m_objTabControl);
    }

    private void OnAckLegionShop(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);
        if (res.NetError || !res.Success)
        {
            Destroy(this.gameObject);
            return;
        }

		// Handles both the first load and timer-driven reloads, so any cards from a previous reply
		// are destroyed before new ones are built.
		UIGrid grid = m_objGrids.GetComponent<UIGrid>();

        if (m_objShopCards != null)
        {
			for (int i = 0; i < m_objShopCards.Length; ++i)
			{
				Destroy(m_objShopCards[i]);
			}

			// Destroy takes effect at frame end, so the children are detached at once to keep
			// grid.Reposition from laying out the old cards.
			m_objGrids.transform.DetachChildren();
			m_objShopCards = null;
		}

        m_objShopCards = new GameObject[res.Data["CardIds"].Count];

        for (int i = 0; i < m_objShopCards.Length; i++)
		{
			m_objShopCards[i] = GameObject.Instantiate(m_objShopCardPrefab) as GameObject;
			// Zero-padded names keep name order equal to index order, e.g. "000002" sorts before
			// "000010".
			m_objShopCards[i].name = i.ToString("000000");

			m_objShopCards[i].transform.parent = m_objGrids.transform;
			m_objShopCards[i].transform.localPosition = new Vector3(0f, 0f, -1f);
			m_objShopCards[i].transform.localScale = Vector3.one;

			ShopCard shopCard = m_objShopCards[i].GetComponent<ShopCard>();
			shopCard.Init(res.Data["CardIds"][i].ToString(), m_objTabControl, gameObject);
		}

        if (UserData.Instance.Legions.m_pobjData["MyInfo"].Count != 0)
        {
            m_objHonour.text = UserData.Instance.Legions.m_pobjData["MyInfo"]["Honor"].ToString();
        }

		// 显示军团商店等级
		if (UserData.Instance.Legions.m_pobjData["MyLegion"].Count != 0)
		{
			LegionTechnologyInterface script = gameObject.transform.parent.GetComponent<LegionTechnologyInterface>();
			// Level labels stay hidden, as Init left them, when the player has no legion or the
			// shop level is "0".
			if (res.Data["ShopLevel"].ToString() != "0")
			{
				m_objLabelShopLevel.SetActive(true);
				m_objShopLevel.gameObject.SetActive(true);

				m_objShopLevel.text = res.Data["ShopLevel"].ToString();
			}
		}

		// 处理倒计时
		m_n32BuyTime = int.Parse(res.Data["BuyTime"].ToString());   // 购买时间
		m_n32RefreshTime = int.Parse(res.Data["RefreshTime"].ToString());   // 刷新时间
		
		if (m_n32BuyTime <= 0)
        {
			m_objCountDown.text = "00:00:00";
        }
		else
		{
			m_objCountDown.text = ShowTime(m_n32BuyTime);
		}
		
		m_objRefreshTime.text = ShowTime(m_n32RefreshTime);

		// 背包列表位置更新
        grid.Reposition();

		// 倒计时开始
		InvokeRepeating("RefreshAllTime", 1, 1);

		m_cardsPanel.ResetPosition();
    }

	/// <summary>
	/// Runs every second. Once the refresh time has reached 0 it re-requests the shop and stops the
	/// timer; otherwise it decrements each positive countdown and redraws it.
	/// </summary>
	void RefreshAllTime()
	{
		if (m_n32RefreshTime <= 0)
		{
			GameServer.Instance.Request("legion.php?do=Shop", null, OnAckLegionShop);
			UISystem.Instance.StartLoading(m_objTabControl);
			CancelInvoke();
			return;
		}

		if (m_n32BuyTime > 0)
		{
            m_objCountDown.text = ShowTime(--m_n32BuyTime);
		}

		if (m_n32RefreshTime > 0)
		{
			m_objRefreshTime.text = ShowTime(--m_n32RefreshTime);
		}
	}

	/// <summary>
	/// Formats seconds as [HH:]MM:SS, leaving out hours when they are zero. For example, 3725 gives
	/// "01:02:05" and 59 gives "00:59", because cd stays null and null plus "00:" is "00:".
	/// </summary>
	string ShowTime(int t)
	{
		string cd = null;

		string hour   = (t / 3600).ToString();
		string minute = ((t % 3600) / 60).ToString();
		string second = ((t % 3600) % 60).ToString();
		

		// Hours with two or more digits are used as they are; a single nonzero digit gets a
		// leading zero.
		if (hour.Length >= 2)
		{
			cd = hour + ":";
		}
		else if (hour != "0" && hour.Length == 1)
		{		
			cd = "0" + hour + ":";
		}

		if (minute.Length == 2)
		{
			cd += minute + ":";
		}
		else
		{
			cd += "0" + minute + ":";
		}

		if (second.Length == 2)
		{
			cd += second;
		}
		else
		{
			cd += "0" + second;
		}


		return cd;
	}

    /// <summary>
    /// Called by ShopCard after a purchase, with the new cooldown in seconds and the new honour
    /// total from the server.
    /// </summary>
    public void BuyCardSucess(int t, int honour)
    {
		m_n32BuyTime = t;
        m_objCountDown.text = ShowTime(m_n32BuyTime);
        if (UserData.Instance.Legions.m_pobjData["MyInfo"].Count != 0)
        {
            UserData.Instance.Legions.m_pobjData["MyInfo"]["Honor"] = int.Parse(honour.ToString());
            m_objHonour.text = UserData.Instance.Legions.m_pobjData["MyInfo"]["Honor"].ToString();
        }

		GameClient.Instance.PopGeneralMessageBox("LegionShopExchanged");

    }

    /// <summary>
    /// Asks whether to pay cash to clear the buy cooldown, and does nothing when the countdown
    /// already shows zero.
    /// </summary>
    private void OnClickCountDown()
    {
        if (m_objCountDown.text == "00:00:00")
        {
            return;
        }

		//向上取整
	    int n32ClearTime = m_n32BuyTime/60 + (m_n32BuyTime%60 == 0? 0:1);
		// Rounds the minutes up to whole blocks of the configured length and charges the
		// configured cash per block. For example, 3 minutes with 2-minute blocks at 5 cash each
		// costs 2 blocks, so 10.
		int n32CashTemp = (n32ClearTime/Singleton<LegionSetting>.Instance.shop_clear_user_cd_time() + (n32ClearTime%Singleton<LegionSetting>.Instance.shop_clear_user_cd_time() == 0? 0:1) ) *
							Singleton<LegionSetting>.Instance.shop_clear_user_cd_cash();
		string[] values = new string[] { n32CashTemp.ToString() };

        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", delegate(UIMessageBox layer)
        {
			Agree_Cancel_Buy_MsgBox script = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
            script.Init("LegionShopPayTip", values);
			script.SetCallback(CountDown);
        });

    }

    /// <summary>
    /// The dialog passes 0 to cancel and 1 to confirm; other values are ignored.
    /// </summary>
    private void CountDown(int ret)
    {
        if (ret == 0)
        {
            return;
        }

        if (ret == 1)
        {
            GameServer.Instance.Request("legion.php?do=ClearBuyTime", null, OnAckCountDown);
            UISystem.Instance.StartLoading(m_objTabControl);
            return;
        }
    }

    private void OnAckCountDown(GameServer.Response res)
    {
        UISystem.Instance.OnLoadOK(m_objTabControl);

        if (res.NetError || !res.Success)
        {
            return;
        }

        // Deducts the cash the server reports as charged from the local cash, then zeroes the
        // cooldown.
        UserData.Instance.Info.Cash = UserData.Instance.Info.Cash - int.Parse(res.Data["Cash"].ToString());
        m_n32BuyTime = 0;
		m_objCountDown.text = "00:00:00";
    }

    private void OnClickBack()
    {
        Destroy(this.gameObject);
    }
    
	/// <summary>
	/// Refits the card panel's clip area to the background width whenever the screen width changes.
	/// </summary>
	void Update()
	{
		if (m_n32WidthRecord == Screen.width)
			return;

		m_n32WidthRecord = Screen.width;
		float fTemp = m_transBG.localScale.x;
		m_cardsPanel.ResetPosition();
		m_cardsPanel.panel.clipRange = new Vector4(fTemp /2, 0, fTemp-40, 400);
	}

}
