/*
 * Shows one cross-server shop item: price, name, icon, and a description split into text and
 * status parts. Clicking it marks it selected and reports its PropId upward to a receiver such as
 * the shop.
 */
using UnityEngine;
using System;


public class CrossServerProp : MonoBehaviour 
{
	public StringIDLabel	m_labelName;
	public UILabel		m_lableNum;
	public StringIDLabel		m_lableTxt;
	public UITexture	m_texIcon;
	public UISprite		m_sprBackGround;
	private bool		m_bIsSelect = false;
	public UILabel m_labelStatus;
	public TimeCountdown m_t;

	private const string m_cstrIconTexPath = "Imgs/powerBattle/force";

	private CrossServerShop.Goods m_Goods;

	
	public void SetGoods(CrossServerShop.Goods gData)
	{
		UnityEngine.Debug.Log(gData.Description);
		m_Goods = gData;
		m_lableNum.text = gData.Cash.ToString();
		// Description must contain a '|'. For "abc|def$ghi", the text becomes "abc" and the status
		// becomes "def"; anything from '$' onward is dropped from the status.
		m_lableTxt.text = gData.Description.Split('|')[0];
		m_labelStatus.text = gData.Description.Split('|')[1];
		m_labelStatus.text = m_labelStatus.text.Split('$')[0];
		// Only prop "4" with a non-empty status starts the countdown from the goods' T value.
		if(m_Goods.PropId == "4" && m_labelStatus.text != string.Empty)
		{
			m_t.setTime(gData.T);
		}
		m_labelName.text = m_Goods.Name;
		setIcon(m_Goods.PropId);
	}
	
	private void OnUpdateGoods(CrossServerShop.Goods gData)
	{
		// Refreshes only when the update is for the same PropId as the goods this row shows.
		if(gData.PropId.Equals(m_Goods.PropId))
		{
			SetGoods(gData);
		}
	}
	
	public void SetSelect(bool bSelect)
	{
		m_bIsSelect = bSelect;
		if(bSelect)
		{
			m_sprBackGround.spriteName = "button_rect_blue";
		}
		else
		{
			m_sprBackGround.spriteName = "dialog_4";
		}
	}
	
	private void setIcon(string id)
	{
		string strProp = id.ToString();
		// The icon asset path is the fixed prefix followed directly by the prop id.
		ResourceSystem.LoadAsync(m_cstrIconTexPath + strProp,(UnityEngine.Object asset) =>
		                         {
			m_texIcon.mainTexture = asset as Texture;
		});
	}
	
	private void OnClick()
	{
		// Clicking an already selected item does nothing, so no duplicate message is sent upward.
		if(m_bIsSelect)
		{
			return ;
		}
		SetSelect(true);
		
		// RequireReceiver makes Unity report an error if no ancestor handles OnStoreElementClick.
		SendMessageUpwards("OnStoreElementClick", m_Goods.PropId, SendMessageOptions.RequireReceiver);
	}
}
