/*
 * Shows the player's hero marker on the faction map, with hero and card health bars and a battle
 * cooldown timer. Init places the marker at the map's hero station from server data. MoveTo then
 * tweens it between stations, and Battle opens the battle window and reports the result. Update
 * counts CD down and shows it as mm:ss. The clear-time button asks for confirmation, buys the
 * cooldown on the server, and sets CD to zero.
 */
using UnityEngine;
using LitJson;

public class FactionHero : MonoBehaviour {

	public UISprite m_pobjHeroHealth;				// 英雄生命值
	public UISprite m_pobjCardHealth;				// 卡牌生命值
	public UISprite m_pobjHero;						// 英雄图像
	public UILabel	m_pobjCDLabel;					// 冷却时间

	TweenPosition	m_pobjTweener;

	public JsonData Data {
		get;
		protected set;
	}

	public string Station {
		get;
		protected set;
	}

	public float CD {
		get;
		set;
	}

	/// <summary>
	/// Expects the string fields userHpRatio and cardHpRatio as fill amounts (0..1) and curPoint as
	/// the station ID. It stops any running tween so it can't pull the marker away after it is
	/// snapped to the hero station. It also keeps the marker's own z so its draw depth is
	/// unchanged.
	/// </summary>
	public void Init( JsonData data ) {
		Data							= data;
		m_pobjHeroHealth.fillAmount		= float.Parse( data["userHpRatio"].ToString() );
		m_pobjCardHealth.fillAmount		= float.Parse( data["cardHpRatio"].ToString() );
		Station							= data["curPoint"].ToString();

		//--很重要--
		if( m_pobjTweener != null  &&  m_pobjTweener.enabled ) {
			m_pobjTweener.enabled		= false;
		}
		Vector3 pos						= MapInterface.Current.HeroStation.transform.localPosition;
		pos.z							= transform.localPosition.z;
		transform.localPosition			= pos;
		m_pobjHero.spriteName			= "hero_" + UserData.Instance.MyFaction;
		//--END
		m_pobjCDLabel.transform.parent.gameObject.SetActive( false );
	}

	public void SetHP( float hero, float card ) {
		m_pobjHeroHealth.fillAmount		= hero;
		m_pobjCardHealth.fillAmount		= card;
	}

	/// <summary>
	/// Ignored while a move tween is still playing. Station is updated right away, before the tween
	/// ends. The one TweenPosition component is created on first use and reused on later moves.
	/// </summary>
	public void MoveTo( Station station, System.Action onFinish = null ) {
		if( m_pobjTweener != null  &&  m_pobjTweener.enabled )
			return;

		Station							= station.ID;

		if( m_pobjTweener == null ) {
			m_pobjTweener				= gameObject.AddComponent<TweenPosition>();
		}
		m_pobjTweener.from				= transform.localPosition;
		Vector3 p						= station.transform.localPosition;
		p.z								= transform.localPosition.z;
		m_pobjTweener.to				= p;
		m_pobjTweener.duration			= 0.15f;
		m_pobjTweener.Reset();
		m_pobjTweener.Play( true );
		m_pobjTweener.onFinished		= delegate( UITweener tween ) {
			if( onFinish != null )
				onFinish();
		};
	}

	/// <summary>
	/// callback is called only when the battle is won. The hint and map refresh happen either way,
	/// and the opponent name is filled in only when result is not null.
	/// </summary>
	public void Battle( System.Action<bool> callback ) {
		UISystem.Instance.CreateWindow( "GUI/Battle/BattleGround", delegate( UILayer layer ) {
			layer.GetComponent<BattleGroundBase>().StartFactionBattle( delegate( bool win, JsonData result ) {
				string hint;
				if( win ) {
					callback( win );
					hint			= LanguageSystem.Instance.IDTable.GetUIString( "youWin" );
				}
				else {
					hint			= LanguageSystem.Instance.IDTable.GetUIString( "youLost" );
				}
				if( result != null ) {
					hint = Common.FillString( hint, new string[] { result["opponent"].ToString() } );
					MapInterface.Current.CreateHint( hint, result["Stone"].ToString(), result["Achieve"].ToString() );
				}
				MapInterface.Current.GetMapInfo();
			});
		});
	}
	// Update is called once per frame
	void Update () {
		// CD is clamped to 0 on the last tick, so the label shows 00:00 once before it is hidden
		// on the next frame.
		if( CD > 0 ) {
			CD						-= Time.deltaTime;
			if( CD <= 0 )
				CD					= 0;
			m_pobjCDLabel.transform.parent.gameObject.SetActive( true );
			// The cast binds to CD first. For example, CD = 125.7 gives 125 / 60 % 60 = 2 and 125
			// % 60 = 5, so the label shows "02:05".
			m_pobjCDLabel.text		= ((int)CD / 60 % 60).ToString( "00" ) + ":" + ((int)CD % 60).ToString( "00" );
		}
		else {
			m_pobjCDLabel.transform.parent.gameObject.SetActive( false );
		}
	}

	void OnClickCleanTime() {
		UISystem.Instance.CreateMessageBox( "GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", delegate( UIMessageBox layer ) {
			var script = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
			script.SetCallback( OnConfirmBuyThievesTime );
			string[] pars = new string[] { ((int)CD).ToString() };
			script.Init( "clearCdTime", pars );
		});		
	}

	/// <summary>
	/// Only ret == 1 (confirm) sends the purchase. On success, CD drops to 0 and Cash is replaced
	/// with the server's value.
	/// </summary>
	void OnConfirmBuyThievesTime( int ret ) {

		if( ret == 1 ) {
			WWWForm wf = new WWWForm();
			
			// 1:买冷却时间
			wf.AddField ("Type", 1 );

			GameServer.Instance.Request( "forceBattle.php?do=BuyCD", wf, delegate( GameServer.Response ret2 ) {
				UISystem.Instance.OnLoadOK( gameObject );
				if( !ret2.Success ) return;

				CD = 0;
				UserData.Instance.Info.Cash = int.Parse( ret2.Data["Cash"].ToString() );
			});	
		}
	}

}
