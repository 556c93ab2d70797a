/*
 * A purchase confirmation box for one GoodsData. Init fills the price, name, icon and description
 * in steps where later steps overwrite earlier ones. The steps are, in order: the platform price,
 * yibao-pay naming, the month-card or points description, blanking for product IDs containing
 * "Fortumo" or "PW", and finally a long description from Recharge.GoodsInfo. OnSureButton calls
 * OnBuy on a Recharge found under the UI root, then confirms.
 */
using UnityEngine;
using System;

public class Recharge_MsgBox : UIMessageBox {

	public UILabel m_labelNum;
	public UISprite m_sprIcon;
	public UISprite m_sprIcon1;
	public GameObject m_objIconMonthCard;

	public UILabel m_labelPrice;
	public StringIDLabel m_labelName;
	public StringIDLabel m_labelDescribe;

	GoodsData m_GoodsData;
	//玩家购买道具初始化方法
	public void Init(GoodsData parameter)
	{
		m_GoodsData = parameter;
		// For example, currency "usd" with price "4.99" shows as "USD 4.99".
		m_labelPrice.text = parameter.productDefaultCurrency.ToUpper() + " " + parameter.productDefaultPrice;

		if(GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.WEBGL_KONGREGATE)
		{
			// On Kongregate the price string is parsed and multiplied by 10, so "2" shows as 20
			// after the currency_Kongregate text.
			float price = float.Parse(parameter.productDefaultPrice);
			float k_price = price * 10;
			m_labelPrice.text = LanguageSystem.Instance.IDTable.GetUIString("currency_Kongregate") + " " + k_price.ToString();
		}

		string name = string.Empty;
		if(!parameter.payID.Equals(ExUIMenuGroups.m_YiBaoPayID))
		{
			name = parameter.productName;
			m_sprIcon.gameObject.SetActive(true);
			m_sprIcon1.gameObject.SetActive(false);
		}
		// if yb pay goods
		else
		{
			m_labelPrice.gameObject.SetActive(false);
			m_labelNum.gameObject.SetActive(false);
			string spriteName = string.Empty;
			// The loop never breaks, so if productName matches more than one entry the last match
			// wins; index 2 gives the sprite "yibaoGoods_2".
			for(int i = 0;i < ExUIMenuGroups.m_yiBaoPayName.Length;i ++)
			{
				if(ExUIMenuGroups.m_yiBaoPayName[i].Equals(m_GoodsData.productName))
				{
					spriteName = "yibaoGoods_" + i;
					name = LanguageSystem.Instance.IDTable.GetUIString("yibaoPay_" + ExUIMenuGroups.m_yiBaoPayName[i]);
				}
			}
			// With no match, name stays empty and the default icon is shown.
			if(!string.IsNullOrEmpty(spriteName))
			{
				m_sprIcon1.spriteName = spriteName;
				m_sprIcon.gameObject.SetActive(false);
				m_sprIcon1.gameObject.SetActive(true);
			}
			else
			{
				m_sprIcon.gameObject.SetActive(true);
				m_sprIcon1.gameObject.SetActive(false);
			}
		}
		m_labelName.text = name;
		if(parameter.isMonthCard)
		{
			int leftDay=0;
			// Remaining days are rounded up: 3 days 2 hours left shows 4. An expired or missing
			// card leaves 0.
			if(UserData.Instance.Info.CardExpire > UserData.Instance.Now)
			{	
				TimeSpan ts = UserData.Instance.Info.CardExpire-UserData.Instance.Now;
				leftDay = ts.Days;
				if(ts.Hours > 0 || ts.Minutes > 0 || ts.Seconds > 1)
				{ leftDay ++; }
			}

			m_labelNum.text = string.Empty;
			m_labelDescribe.stringID = "Month_Desc";
			m_labelDescribe.Format(new string[]{leftDay.ToString()});
			m_sprIcon.gameObject.SetActive(false);
			m_sprIcon1.gameObject.SetActive(false);
			m_objIconMonthCard.SetActive(true);
		}
		else
		{	
			// The format arguments are the price, the currency label and the points.
			string[] txtDescribe = new string[3];
			txtDescribe[0] = parameter.productDefaultPrice.ToString();
			txtDescribe[1] = parameter.productDefaultCurrency.ToUpper();

			// Currency codes other than these four keep the upper-cased code as their label.
			switch(parameter.productDefaultCurrency.ToUpper())
			{
			case "CNY":
				txtDescribe[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_CNY");
				break;
			case "USD":
				txtDescribe[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_USD");
				break;
			case "JPY":
				txtDescribe[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_JPY");
				break;
			case "EUR":
				txtDescribe[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_EUR");
				break;
			default:
				break;
			}

			//---- Kongregate Currency ----
			if(GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.WEBGL_KONGREGATE)
			{
				float price = float.Parse(parameter.productDefaultPrice);
				float k_price = price * 10;

				txtDescribe[0] = k_price.ToString();
				txtDescribe[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_Kongregate");
			}

			txtDescribe[2] = parameter.productPoint;
            m_labelDescribe.stringID = "rechargeGoodsDescribe";
			m_labelDescribe.Format(txtDescribe);
			m_labelNum.text = "x" + parameter.productPoint;

		}
		int index = - 1;
		index = parameter.productId.IndexOf("Fortumo");
		// Matches "Fortumo" anywhere in productId; when found, the description, count and price
		// are all blanked.
		if(index != -1)
		{
			m_labelDescribe.stringID = string.Empty;
			m_labelDescribe.text = string.Empty;
			m_labelNum.text = string.Empty;
			m_labelPrice.text = string.Empty;
		}

		index = parameter.productId.IndexOf("PW");
		if(index != -1)
		{
			m_labelDescribe.stringID = string.Empty;
			m_labelDescribe.text = string.Empty;
			m_labelNum.text = string.Empty;
			m_labelPrice.text = string.Empty;
		}
		if(Recharge.GoodsInfo!=null)
		{
			for(int i=0,icnt=Recharge.GoodsInfo.Count;i<icnt;i++)
			{
				// The first entry whose Id matches replaces the description with DescLong, turning
				// each literal backslash-n into a newline.
				if( parameter.productId == Recharge.GoodsInfo[i]["Id"].ToString() )
				{
					m_labelDescribe.stringID=string.Empty;
					m_labelDescribe.text=Recharge.GoodsInfo[i]["DescLong"].ToString().Replace("\\n","\n");
					break;
				}
			}
		}
		
	}

	private void OnCancelButton()
	{
		this.Cancel();
	}

	private void OnSureButton()
	{
		// If no Recharge component is found, the box still confirms.
		Recharge Pay = UISystem.Instance.uiRoot.GetComponentInChildren<Recharge>();
		if(Pay) {	Pay.OnBuy();	}
		Confirm();
		Debug.Log("OnSure Recharge Sure");
	}
}
