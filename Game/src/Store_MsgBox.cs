/*
 * A purchase box for one store item. Init sets the title, the currency icon, the single-purchase
 * cost and the ten-batch cost, and disables the ten-batch button when that batch is not allowed.
 * The buttons destroy the box and report 0 (cancel), 1 (buy one) or 10 (buy ten).
 */
using UnityEngine;

public class Store_MsgBox : UIMessageBox {

	public GameObject btn_purchaseOneTime;
	public GameObject btn_purchaseTenTimes;
	
	public UISprite sprite_costOne;
	public UILabel label_costOneTime;
	public UISprite sprite_CostTenTimes;
	public UILabel label_costTenTimes;
	
	public UILabel label_title;

	//商城物品初始化消息
	public void Init(UIStore.Goods goodData, bool canPurchaseTenTimesBatch)
	{
		label_title.text = goodData.Name;
		// The three checks are independent: when more than one currency is above 0, Ticket
		// overrides Cash, which overrides Coins. When none is above 0, the icons and single cost
		// keep their prefab values.
		if(goodData.Coins > 0)
		{
			sprite_costOne.spriteName= "icon_coin_1";
			sprite_CostTenTimes.spriteName= "icon_coin_1";
			label_costOneTime.text = (goodData.Coins).ToString();
		}
		if(goodData.Cash > 0)
		{	
			sprite_costOne.spriteName= "icon_dimond_2";
			sprite_CostTenTimes.spriteName= "icon_dimond_2";
			label_costOneTime.text = (goodData.Cash).ToString();
		}
		if(goodData.Ticket > 0)
		{	
            sprite_costOne.spriteName= "icon_piece_1";
            sprite_CostTenTimes.spriteName= "icon_piece_1";
            label_costOneTime.text = (goodData.Ticket).ToString();
		}

		// The ten-batch cost is written whatever the currency, and even when the batch is
		// disabled.
		label_costTenTimes.text = goodData.TenTimesBatchCost.ToString();

		if(canPurchaseTenTimesBatch == false)
		{
			Common.disabledBtn(btn_purchaseTenTimes);
		}
	}
    //回调取消
    private void OnCancelButton()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);

		if(m_pfunCallback!=null) {	m_pfunCallback(0);	}
	}
	//回调确定
	private void OnSureButton()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);
		if(m_pfunCallback!=null) {	m_pfunCallback(1);	}
	}
	//回调十倍确定
	private void OnSureButton10()
	{
		UISystem.Instance.DestroyMessageBox(this.gameObject);

		if(m_pfunCallback!=null) {	m_pfunCallback(10);	}
	}
}
