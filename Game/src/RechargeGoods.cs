/*
 * Fills one recharge product tile from a GoodsData and, when the tile is tapped, opens the
 * recharge confirmation box for that product. InitGoods works in stages: it sets the price label,
 * then picks the name and icon by comparing payID with ExUIMenuGroups.m_YiBaoPayID, then shows
 * either the month-card days tip or the formatted price, currency and points description, and
 * finally lets matching Recharge.GoodsInfo entries replace that description. Later stages
 * overwrite labels set by earlier ones, so their order decides what the tile finally shows.
 * OnClickItem reads the m_GoodsData stored by InitGoods, so InitGoods has to run first.
 */
using UnityEngine;
using LitJson;
using System;

public class RechargeGoods : MonoBehaviour
{
	public GameObject m_objHighlight;
	public UILabel m_labelNum;
	public UILabel m_labelPrice;
	public UISprite m_sprIcon;
    public UISprite m_sprIcon1;
	public GameObject m_objIconMonthCard;

	public StringIDLabel m_labelName;
	public StringIDLabel m_labelDescribe_PP;
	public UILabel m_labelDescribe_GS;
	public UILabel m_labelDescribeEx_GS;
	public StringIDLabel m_strlabMonthCardTip;

	/// <summary>
	/// Set by InitGoods and read by OnClickItem; it is null until InitGoods has run.
	/// </summary>
	GoodsData m_GoodsData;
	bool m_bIsSelect = false;

	public void InitGoods(GoodsData parameter)
	{
		m_GoodsData = parameter;
		// Default price text: currency "usd" with price "4.99" gives "USD 4.99". The platform
		// branch below may replace it.
		m_labelPrice.text = parameter.productDefaultCurrency.ToUpper() + " " + parameter.productDefaultPrice;

        if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.WEBGL_KONGREGATE)
        {
            // The shown price is the parsed default price times ten, so "4.99" becomes 49.9.
            // float.Parse throws if the price string is not a number.
            float tempCurrency = (float.Parse(parameter.productDefaultPrice)) * 10;
            //展示价格
            m_labelPrice.text = LanguageSystem.Instance.IDTable.GetUIString("currency_Kongregate") + " " + tempCurrency.ToString();
        }

        string tempProductName = string.Empty;
        // Products on any pay channel other than ExUIMenuGroups.m_YiBaoPayID keep their own name
        // and use the default icon.
        if(!parameter.payID.Equals(ExUIMenuGroups.m_YiBaoPayID))
        {
            tempProductName = parameter.productName;
            m_sprIcon.gameObject.SetActive(true);
            m_sprIcon1.gameObject.SetActive(false);
        }
        else
        {
            // On that channel the price and count labels are hidden, and the name and icon come
            // from the product's position in ExUIMenuGroups.m_yiBaoPayName.
            m_labelPrice.gameObject.SetActive(false);
            m_labelNum.gameObject.SetActive(false);
            string tempPicId = string.Empty;
            // The loop does not stop at a match, so a name listed twice takes its last index. A
            // match at index 2 gives sprite "yibaoGoods_2" and the UI string keyed by "yibaoPay_"
            // plus that name.
            for (int i=0;i<ExUIMenuGroups.m_yiBaoPayName.Length;i++)
            {
                if (ExUIMenuGroups.m_yiBaoPayName[i].Equals(m_GoodsData.productName))
                {
                    tempPicId = "yibaoGoods_" + i.ToString();
                    tempProductName = LanguageSystem.Instance.IDTable.GetUIString("yibaoPay_" + ExUIMenuGroups.m_yiBaoPayName[i]);
                }
            }

            // With no match the name stays empty and the default icon is shown.
            if (!string.IsNullOrEmpty(tempPicId))
            {
                m_sprIcon1.spriteName = tempPicId;
                m_sprIcon.gameObject.SetActive(false);
                m_sprIcon1.gameObject.SetActive(true);
            }
            else
            {
                m_sprIcon.gameObject.SetActive(true);
                m_sprIcon1.gameObject.SetActive(false);
            }
        }
		m_labelName.text = tempProductName;
		
		if(parameter.isMonthCard)
		{
			int day = 0;
			// Remaining days are rounded up. A span of 3 days 5 hours gives 4, exactly 3 days
			// gives 3, and a leftover of only one second is not counted. An expiry at or before
			// Now leaves 0.
			if(UserData.Instance.Info.CardExpire > UserData.Instance.Now)
			{
				TimeSpan dis = UserData.Instance.Info.CardExpire - UserData.Instance.Now;
				day = dis.Days;
				if(dis.Hours > 0 || dis.Minutes > 0 || dis.Seconds > 1)
				{
					day ++;
				}
			}

			m_labelNum.text = string.Empty;

			m_labelDescribe_PP.gameObject.SetActive(false);
			// The tip's parent holds the month-card text. The count label is cleared, and both
			// product icons give way to the month-card icon.
			m_strlabMonthCardTip.transform.parent.gameObject.SetActive(true);
			m_strlabMonthCardTip.Format(day.ToString());

            m_sprIcon.gameObject.SetActive(false);
            m_sprIcon1.gameObject.SetActive(false);
            m_objIconMonthCard.SetActive( true );
		}
		else
		{
			// Format arguments for the "rechargeGoodsDescribe" string, in this order: price,
			// currency text, points.
			string[] param = new string[3];
			param[0] = parameter.productDefaultPrice;

			param[1] = parameter.productDefaultCurrency.ToUpper();
            
			// Only these four codes map to localized currency names; any other code is shown as
			// its upper-cased code.
			switch(parameter.productDefaultCurrency.ToUpper())
			{
			    case "CNY": param[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_CNY");break;
			    case "USD": param[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_USD");break;
			    case "JPY": param[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_JPY");break;
			    case "EUR": param[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_EUR");break;
				default:break;
			}

            // Same platform rule as above: the price times ten and the platform currency string
            // replace both arguments.
            if (GameClient.Instance.m_eAuthPlatforms == GameClient.AuthPlatform.WEBGL_KONGREGATE)
            {
                float tempCurrency = (float.Parse(parameter.productDefaultPrice)) * 10;
                //展示价格
                param[0] = tempCurrency.ToString();
                param[1] = LanguageSystem.Instance.IDTable.GetUIString("currency_Kongregate");

            }

			param[2] = parameter.productPoint;

			m_labelDescribe_PP.stringID = "rechargeGoodsDescribe";
			m_labelDescribe_PP.Format(param);

			// A productPoint of "300" is shown as "x300".
			m_labelNum.text = "x" + parameter.productPoint;
		}

        int tempIndex = -1;

		//Fortumo充值
		tempIndex = parameter.productId.IndexOf ("Fortumo");
		// Product ids containing either substring checked here get an empty description, count and
		// price. The description's stringID is cleared as well as its text.
		if (tempIndex != -1) {
			m_labelDescribe_PP.stringID = string.Empty;
			m_labelDescribe_PP.text = string.Empty;
			m_labelNum.text = string.Empty;
			m_labelPrice.text = string.Empty;
		}	

		//PW充值
		tempIndex = parameter.productId.IndexOf ("PW");
		if (tempIndex != -1) {
			m_labelDescribe_PP.stringID = string.Empty;
			m_labelDescribe_PP.text = string.Empty;
			m_labelNum.text = string.Empty;
            m_labelPrice.text = string.Empty;
		}

		// A Recharge.GoodsInfo entry whose "Id" equals this product id switches the tile to the
		// two server-text labels and hides the formatted description. If several entries match,
		// the text of the last one stays.
		if (Recharge.GoodsInfo != null) {
			for (int i = 0, max = Recharge.GoodsInfo.Count; i < max; i ++) {
				if (parameter.productId == Recharge.GoodsInfo[i]["Id"].ToString()) {
					m_labelDescribe_PP.gameObject.SetActive (false);
					m_labelDescribe_GS.gameObject.SetActive (true);
					m_labelDescribeEx_GS.gameObject.SetActive (true);
					m_labelDescribe_GS.text = Recharge.GoodsInfo [i] ["Desc"].ToString ();
					m_labelDescribeEx_GS.text = Recharge.GoodsInfo [i] ["DescExt"].ToString ();
				}
			}
		}

		// Any UIPanel on the tile is removed once setup is done, so the tile's widgets fall under
		// the nearest UIPanel higher in the hierarchy.
		UIPanel panel = gameObject.GetComponent<UIPanel>();
		if(panel != null){
			Destroy(panel);
		}
	}
	
	void OnClickItem()
	{
		// With RequireReceiver, Unity logs an error if no ancestor handles OnClickRechargeGoods.
		// The stored index tells the receiver which tile was tapped.
		SendMessageUpwards("OnClickRechargeGoods",m_GoodsData.index,SendMessageOptions.RequireReceiver);
		Debug.Log ("Select RechargeGoods" + m_GoodsData.productName);
		
		// The confirmation box is initialised with the same GoodsData this tile was built from.
		UISystem.Instance.CreateMessageBox("GUI/Store/Recharge_MsgBox",(UIMessageBox layer) => {
			Recharge_MsgBox msgBox = layer.GetComponent<Recharge_MsgBox>();
			msgBox.Init(m_GoodsData);
		});            
	}
}
