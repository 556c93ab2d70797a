/*
 * One shop entry in the power battle store. It shows a price, name, text, icon and status, with an
 * optional countdown. Clicking it selects the entry and sends its PropId up the hierarchy.
 * OnUpdateGoods refreshes the entry when a goods update has the same PropId.
 */
using UnityEngine;

public class ForceProp : MonoBehaviour {
	public StringIDLabel m_labelName;
	public UILabel m_lableNum;
	public StringIDLabel m_lableTxt;
	public UITexture m_texIcon;
	public UISprite m_sprBackGround;	
	private bool m_bIsSelect;
	public UILabel m_labelStatus;
	public TimeCountdown m_t;
	private PowerBattleShop.Goods m_Goods;
	
	private const string m_cstrIconTexPath = "Imgs/powerBattle/force";
	
	/// <summary>
	/// Description must hold at least one '|'. Text before it becomes the text label, and the part
	/// after it, cut at the first '$', becomes the status. Only PropId "4" with a non-empty status
	/// starts the countdown from T.
	/// </summary>
	public void SetGoods( PowerBattleShop.Goods gData )
	{
		m_Goods							= gData;
		m_lableNum.text					= gData.Cash.ToString();
		m_lableTxt.text					= gData.Description.Split('|')[0];
		m_labelStatus.text				= gData.Description.Split('|')[1];
		m_labelStatus.text				= m_labelStatus.text.Split('$')[0];
		if(m_Goods.PropId == "4"
			&& m_labelStatus.text != string.Empty )
			m_t.setTime(gData.T);
		
		m_labelName.text				= m_Goods.Name;
		
		setIcon( m_Goods.PropId );
	}
	
	void OnUpdateGoods( PowerBattleShop.Goods gData ) {
		if( gData.PropId.Equals( m_Goods.PropId ) )
			SetGoods( gData );
			
	}
	
	public void SetSelect( bool bSelect )
	{
		m_bIsSelect						= bSelect;
		if( bSelect )
		{
			m_sprBackGround.spriteName		= "button_rect_blue";			
		}
		else
		{
			m_sprBackGround.spriteName		= "dialog_4";
		}
	}
	
	private void setIcon( string id )
	{
			string szIcon = id.ToString();
			// The path is the fixed prefix plus the ID, so PropId "4" loads
			// "Imgs/powerBattle/force4".
			ResourceSystem.LoadAsync( m_cstrIconTexPath + szIcon,  delegate( Object asset ) {
			m_texIcon.mainTexture			= asset as Texture;
		} );		
	}
	
	/// <summary>
	/// A selected entry ignores clicks, so the message goes up only once per selection.
	/// </summary>
	private void OnClick()
	{
		if( m_bIsSelect ) return;
		
		SetSelect( true );
		SendMessageUpwards("OnStoreElementClick",m_Goods.PropId );
	}
}
