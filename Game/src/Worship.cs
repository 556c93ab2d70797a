/*
 * One entry on the worship screen. Init fills the player's name, avatar, today's count and score,
 * and a cooldown. While the cooldown runs, the worship button is hidden, and Update counts down
 * and restores it at zero. A worship click posts the type, shows the coin and exp reward, and asks
 * the top window to reload.
 */
using UnityEngine;
using System;

public class Worship : MonoBehaviour
{
	public string m_strType;
	public StringIDLabel m_pobjBrief;
	public UITexture m_pobjHead;
	public UILabel m_pobjName;
	public UILabel m_pobjScore;

	public StringIDLabel m_pobjCount;
	public UIButton m_pobjWorshipButton;
	public UILabel m_pobjCountDown;

	public LitJson.JsonData Data
	{
		get;
		protected set;
	}
	
	/// <summary>
	/// Remaining cooldown in seconds; it is counted down by Time.deltaTime.
	/// </summary>
	float m_fCountDown = 0.0f;
	
	public void Init( LitJson.JsonData data )
	{
		Data = data;
		
		m_pobjName.text = data["NickName"].ToString();
		
		ResourceSystem.LoadAsync( Common.GetCardHeadPath( data["Avatar"].ToString() , data["Sex"].ToString() ) , (UnityEngine.Object asset) => {
			m_pobjHead.mainTexture = asset as Texture;
		} );
		
		m_pobjCount.stringID = "worshipTodayNum$0";
		m_pobjCount.Format( data["Count"].ToString() );
		
		m_pobjScore.text = data["Value"].ToString();
		if( m_strType == "1")
			m_pobjScore.text += "%";
		
		m_fCountDown = 0.0f;
		// With no CdTime or a value of 0, the button and countdown visibility are left as they
		// already were.
		if( data.Contains("CdTime") )
			m_fCountDown = int.Parse( data["CdTime"].ToString() );
		
		if( m_fCountDown > 0.0f )
		{
			m_pobjWorshipButton.gameObject.SetActive( false );
			m_pobjCountDown.transform.parent.gameObject.SetActive( true );
			ShowCD();
		}
	}
	
	void Update()
	{
		if( m_fCountDown > 0 )
		{
			m_fCountDown -= Time.deltaTime;
			if( m_fCountDown <= 0 )
			{
				m_fCountDown = 0;
				m_pobjWorshipButton.gameObject.SetActive( true );
				m_pobjCountDown.transform.parent.gameObject.SetActive( false );
			}
			
			ShowCD();
		}
	}
	
	/// <summary>
	/// Shows whole seconds as hh:mm:ss. For example, 3725 gives "01:02:05".
	/// </summary>
	void ShowCD()
	{
		int cd = (int)m_fCountDown;
		m_pobjCountDown.text = (cd/3600).ToString("00") + ":" + (cd / 60 % 60).ToString("00") + ":" + (cd % 60).ToString("00");
	}

	public void OnClickWorship()
	{
		UISystem.Instance.StartLoading( gameObject );
		WWWForm form = new WWWForm();
		form.AddField( "Type" , m_strType );
		GameServer.Instance.Request( "worship.php?do=Worship" , form , (GameServer.Response ret) => {
			UISystem.Instance.OnLoadOK( gameObject );
			if( ret.Success == false )
				return;
			
			// A missing Coins or Exp field is shown as "0".
			string coins = "0";
			string exp   = "0";
			if( ret.Data.Contains("Coins" ) )
				coins = ret.Data["Coins"].ToString();
			if( ret.Data.Contains("Exp" ) )
				exp = ret.Data["Exp"].ToString();
			
			UISystem.Instance.CreateMessageBox("GUI/Worship/WorshipPrize" , (UIMessageBox layer) => {
				Slider_MsgBox obj = layer.GetComponent<Slider_MsgBox>();
				obj.Init();
				obj.Set( "SetCoins" , coins );
				obj.Set( "SetExp" , exp );
				
				// A JB value above 1 shows as a multiplier, such as "X 3"; otherwise the line is
				// empty.
				int JB = int.Parse( ret.Data["JB"].ToString() );
				if( JB > 1 )
					obj.Set( "SetDiscp" , "X " + JB );
				else
					obj.Set( "SetDiscp" , string.Empty );
				
				// Any button sends RequestData to the top window; WorshipInterface has that method
				// and re-fetches every entry with it.
				obj.SetCallback( (int btn) => {
					UISystem.Instance.TopWindow.SendMessage( "RequestData" );
				} );
			} );
		} );
	}
	
	/// <summary>
	/// Entries without a Uid do not open a profile.
	/// </summary>
	void OnClickAvatar()
	{
		if( Data.Contains("Uid") == false )
			return;
		PlayerInfo.ShowOther( Data["Uid"].ToString() , true );
	}
}
