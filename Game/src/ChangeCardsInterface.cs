/*
 * Lists the cards offered for a paid reset and lets the player reset them for coins (type "1") or
 * cash (type "2"). SetCards stores the type, the remaining reset count and the price, then builds
 * the grid. A click checks the count, asks for confirmation, checks the balance locally and then
 * posts the reset request. A successful reply updates the balances, the count, optionally the
 * price, and the card list; a failed reply closes the layer. Leaving reopens the card-setting
 * window with the latest card string.
 */
using UnityEngine;

public class ChangeCardsInterface : UILayer {
	private string m_strType;
	private int m_n32ChangeCount;
	private int m_n32Spend;
	
	public GameObject m_StoreCard;
	public UIDraggablePanel m_UIDraggablePanel;
	public UIGrid m_UIGrid;
	
	public UILabel m_labelCoins;
	public UILabel m_labelCash;
	public UILabel m_labelTicket;

	private string m_strCards;

	/// <summary>
	/// Balances are shown once on load and refreshed only after a successful reset.
	/// </summary>
	protected override void OnLoad (UISystem.Navigation op)
	{
		m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
		m_labelCash.text = UserData.Instance.Info.Cash.ToString();
		m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();
	}
	
	/// <summary>
	/// type selects the currency branch; for any value other than "1" or "2", the reset button does
	/// nothing once the count check has passed.
	/// </summary>
	public void SetCards(string type, string strCards, int count, int spend)
	{
		m_strType = type;
		m_n32Spend = spend;
		m_n32ChangeCount = count;
		
		m_strCards = strCards;
		
		UpdateCardList(strCards);
	}
	
	void UpdateCardList( string strCards )
	{
		
		// Destroy takes effect only at the end of the frame, so the children are also detached,
		// letting the grid lay out only the new cards.
		for (int i = 0; i < m_UIGrid.transform.childCount; ++i)
		{
			Destroy(m_UIGrid.transform.GetChild(i).gameObject);
		}
		
		m_UIGrid.transform.DetachChildren();
		
		string[] stringseparators = new string[] {"_"};
		// strCards holds card ids joined by underscores, so "12_34" gives two cards; None keeps
		// empty pieces, so an empty string still yields one card with an empty id.
		string[] array = strCards.Split(stringseparators, System.StringSplitOptions.None);
		
		for (int i = 0; i < array.Length; ++i)
		{
			GameObject storecard = GameObject.Instantiate(m_StoreCard) as GameObject;
			storecard.transform.parent = m_UIGrid.transform;
			storecard.transform.localPosition = Vector3.zero;
			storecard.transform.localScale = Vector3.one;
			StoreCard scrip_storecard = storecard.GetComponent<StoreCard>();
			scrip_storecard.SetCardID( array[i] );
		}
		
		// Scroll back to the top and lay out the grid in the same frame so the new cards appear in
		// place.
		m_UIDraggablePanel.ResetPosition();
		m_UIGrid.repositionNow = true;
		m_UIGrid.Reposition();
	}
	
	private void OnClickChangeCards()
	{
		// A count of zero or less shows the no-resets notice and returns before any price prompt.
		if (m_n32ChangeCount <= 0)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate( UIMessageBox layer ){ 
				Alpha_MsgBox msg_box = layer.GetComponent<Alpha_MsgBox> ();
				msg_box.Init ("cardFightNoResettimes", "dialog_sclose");
			});
			return;
		}
		if (m_strType == "1")
		{
			string[] values = new string[2];
			values[0] = m_n32ChangeCount.ToString();
			values[1] = m_n32Spend.ToString();
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate (UIMessageBox layer ){
				Agree_Cancel_MsgBox msgbox = layer.GetComponent<Agree_Cancel_MsgBox>();
				// The prompt receives the remaining count and the price through Format, in that
				// order.
				msgbox.Init("$0cardFightResetCardGoldTips$1");
				msgbox.Format(values);
				msgbox.SetCallback(OnClickSureCoin);
			});
		}
		else if (m_strType == "2")
		{
			string[] values = new string[2];
			values[0] = m_n32ChangeCount.ToString();
			values[1] = m_n32Spend.ToString();
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate (UIMessageBox layer){
				Agree_Cancel_MsgBox msgbox = layer.GetComponent<Agree_Cancel_MsgBox>();
				msgbox.Init("$0cardFightResetCardCashTips$1");
				msgbox.Format(values);
				msgbox.SetCallback(OnClickSureCash);
			});
		}
		
	}
	
	private void OnClickSureCoin(int ret)
	{
		if (ret == 1)
		{
			// A price of zero skips the balance check, so a free reset goes through even with no
			// coins.
			if (m_n32Spend > 0 && UserData.Instance.Info.Coins < m_n32Spend)
			{
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate( UIMessageBox layer ){
					Alpha_MsgBox msgbox = layer.GetComponent<Alpha_MsgBox>();
					msgbox.Init("没有足够的金币",null);
				});
				return;
			}
			
			// Loading starts here, before the request, and OnAckChangeCards ends it.
			UISystem.Instance.StartLoading(this.gameObject);
			WWWForm form = new WWWForm();
			form.AddField("type", "1");
			GameServer.Instance.Request("melee.php?do=ResetCardGroupAll", form, OnAckChangeCards);
		}
	}
	
	private void OnClickSureCash(int ret)
	{
		if (ret == 1)
		{
			if (m_n32Spend > 0 && UserData.Instance.Info.Cash < m_n32Spend)
			{
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Cancel_Buy_MsgBox", delegate(UIMessageBox layer ) {
					Cancel_Buy_MsgBox msgbox = layer.GetComponent<Cancel_Buy_MsgBox>();
					msgbox.Init("没有足够的游戏币");
				});
				return;
			}
			
			UISystem.Instance.StartLoading(this.gameObject);
			WWWForm form = new WWWForm();
			form.AddField("type", "2");
			GameServer.Instance.Request("melee.php?do=ResetCardGroupAll", form, OnAckChangeCards);
		}
	}
	
	private void OnAckChangeCards(GameServer.Response ret)
	{
		// Loading ends before the result is checked, so the screen becomes usable again on both
		// branches.
		UISystem.Instance.OnLoadOK(this.gameObject);
		
		
		if (ret.Success)
		{
			if (m_strType == "1")
			{
				// The local balance is debited by the price the player confirmed, before the reply
				// can replace m_n32Spend.
				UserData.Instance.Info.Coins -= m_n32Spend;
			}
			else if (m_strType == "2")
			{
				UserData.Instance.Info.Cash -= m_n32Spend;
			}

			m_labelCoins.text = UserData.Instance.Info.Coins.ToString();
			m_labelCash.text = UserData.Instance.Info.Cash.ToString();
			m_labelTicket.text = UserData.Instance.Info.Ticket.ToString();
			
			// A successful reply must carry ResetTime as an integer string; ResetPrice is
			// optional, and when it is missing, null or empty the old price is kept.
			m_n32ChangeCount = int.Parse(ret.Data["ResetTime"].ToString());
			
			if( ret.Data.Contains("ResetPrice") && ret.Data["ResetPrice"] != null && ret.Data["ResetPrice"].ToString() != string.Empty )
			{
				m_n32Spend = int.Parse(ret.Data["ResetPrice"].ToString());
			}
			
			LitJson.JsonData jsdata = ret.Data;
			
			// The new card string is kept so that leaving passes the refreshed list to
			// SetCardInterface.
			m_strCards = jsdata["CardAll"].ToString();
			UpdateCardList(jsdata["CardAll"].ToString());
		}
		else
		{
			UISystem.Instance.Backward(this.gameObject);
		}
	}
	
	private void OnGUIRetrun()
	{
		// This layer closes first; then the card-setting window is created and initialised with
		// the last card string.
		UISystem.Instance.Backward(this.gameObject);
		UISystem.Instance.CreateWindow("GUI/Arena/Tournament/SetCardInterface", delegate (UILayer obj) {
			SetCardInterface instance = obj.GetComponent<SetCardInterface>();
			instance.Init(m_strCards, null, null);
		});
	}
}
