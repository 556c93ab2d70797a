/*
 * Controls the player's hero marker on the cross-server faction map. Init takes server data to set
 * the two health bars and the current point, and snaps the marker to the map's hero station.
 * MoveTo tweens the marker to another station and updates Station right away. Battle opens a
 * battle window and reports a win back to the caller. A cooldown in CD counts down every frame to
 * drive an mm:ss label, and it can be cleared early through a paid server request.
 */
using UnityEngine;
using System;
using LitJson;

public class CrossServerFactionHero : MonoBehaviour 
{
	public UISprite m_pobjHeroHealth;
	public UISprite m_pobjCardHealth;
	public UISprite m_pobjHero;
	public UILabel m_pobjCDLabel;
	
	/// <summary>
	/// Added to the object on the first MoveTo and reused afterwards. Its enabled flag doubles as
	/// an "is moving" test.
	/// </summary>
	private TweenPosition m_pobjTweener;
	
	public JsonData Data
	{
		get;
		protected set;
	}
	
	public string Station
	{
		get;
		protected set;
	}
	
	public float CD
	{
		get;
		set;
	}
	
	public void Init(JsonData data)
	{
		Data = data;
		// The ratios are used directly as fill amounts, so the server is expected to send values
		// in 0..1.
		m_pobjHeroHealth.fillAmount = float.Parse(data["userHpRatio"].ToString());
		m_pobjCardHealth.fillAmount = float.Parse(data["cardHpRatio"].ToString());
		Station = data["curPoint"].ToString();
		// Stops a running move so it cannot drag the marker away after the snap below.
		if(m_pobjTweener != null && m_pobjTweener.enabled)
		{
			m_pobjTweener.enabled = false;
		}
		
		// Snaps to the map's hero station but keeps this object's own z, so draw depth is not
		// taken from the station.
		Vector3 pos = CrossServerBattleMap.Current.HeroStation.transform.localPosition;
		pos.z = transform.localPosition.z;
		transform.localPosition = pos;
		
		m_pobjHero.spriteName = "hero_" + UserData.Instance.MyCrossServerFaction;
		m_pobjCDLabel.transform.parent.gameObject.SetActive(false);
	}
	
	public void SetHP(float hero,float card)
	{
		m_pobjHeroHealth.fillAmount = hero;
		m_pobjCardHealth.fillAmount = card;
	}
	
	public void MoveTo(CrossServerStation station,Action onFinish = null)
	{
		// A move request is dropped while another is in progress, and Station is left unchanged in
		// that case.
		if(m_pobjTweener != null && m_pobjTweener.enabled)
		{
			return;
		}
		Station = station.ID;
		if(m_pobjTweener == null)
		{
			m_pobjTweener = gameObject.AddComponent<TweenPosition>();
		}
		m_pobjTweener.from = transform.localPosition;
		Vector3 pos = station.transform.localPosition;
		pos.z = transform.localPosition.z;
		m_pobjTweener.to = pos;
		m_pobjTweener.duration = 0.15f;
		m_pobjTweener.Reset();
		m_pobjTweener.Play(true);
		// The finish handler is replaced on each move, so only the latest onFinish is called.
		m_pobjTweener.onFinished = (UITweener tween) =>
		{
			if(onFinish != null)
			{
				onFinish();
			}
			
		};
		
	}
	
	public void Battle(Action<bool> callback)
	{
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround",(UILayer layer) =>
		   {
			BattleGroundBase script = layer.GetComponent<BattleGroundBase>();
			script.StartCrossServerFactionBattle((bool win,JsonData result) =>
			{
				string str;
				if(win)
				{
					// The callback is only invoked on a win. In both cases a hint is created when
					// result data exists, and the map info is requested again.
					callback(win);
					str = LanguageSystem.Instance.IDTable.GetUIString("youWin");
				}
				else
				{
					str = LanguageSystem.Instance.IDTable.GetUIString("youLost");
				}
				if(result != null)
				{
					str = Common.FillString(str,new string[]{result["opponent"].ToString()});
					CrossServerBattleMap.Current.CreateHint(str,result["Stone"].ToString());
				}
				CrossServerBattleMap.Current.GetMapInfo();
			});
		});
	}
	
	/// <summary>
	/// Counts CD down to zero. The label shows minutes and seconds; hours are dropped by the % 60
	/// on minutes.
	/// </summary>
	void Update()
	{
		if(CD > 0)
		{
			CD -= Time.deltaTime;
			if(CD <= 0)
			{
				CD = 0;
			}
			m_pobjCDLabel.transform.parent.gameObject.SetActive(true);
			// The cast applies to CD before dividing. For CD 125.7, (int)125/60 gives 2 and 125 %
			// 60 gives 5, so the label reads "02:05".
			m_pobjCDLabel.text = ((int)CD/60 % 60).ToString("00") + ":" + ((int)CD % 60).ToString("00");
		}
		else
		{
			m_pobjCDLabel.transform.parent.gameObject.SetActive(false);
		}
	}
	
	void OnClickCleanTime()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", (UIMessageBox layer) =>
		{
			
			Agree_Cancel_Buy_MsgBox Msg_ABox = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
			
			
			Msg_ABox.SetCallback(OnConfirmBuyThievesTime);   
			
			// The message box is filled with the remaining cooldown in whole seconds.
			string[] paramters = new string[1]{((int)CD).ToString()};
			
			Msg_ABox.Init("clearCdTime",paramters);
			
		});
	}

	void OnConfirmBuyThievesTime(int Result)
	{
		
		// Only a confirmed dialog result of 1 sends the request. The sign, host, time and uid
		// fields identify the player to the battle server's BuyCD action, and Type is 1.
		if(Result ==1)
		{
			WWWForm form = new WWWForm();
			form.AddField ("Sign", UserData.Instance.CrossServer.GetSign());
			form.AddField ("Domain", GameClient.Instance.m_strHost);
			form.AddField ("Time", UserData.Instance.CrossServer.Gettime());
			form.AddField("Uid",UserData.Instance.Info.UID);
			form.AddField("Type",1);
			
			GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer()+"crossServerBattle.php?do=BuyCD", form, 
			                            (GameServer.Response ret2) => 
			       {
				UISystem.Instance.OnLoadOK(gameObject);
				
				if (!ret2.Success)
				{
					GameClient.Instance.PopGeneralMessageBox(string.Empty,ret2.ErrorMessage,null);
					return;
				}
				// On success the local cooldown is cleared, and cash is replaced with the server's
				// value.
				CD = 0.0f;
				UserData.Instance.Info.Cash = int.Parse(ret2.Data["Cash"].ToString());
				
			}
			);
			
		}

	}
}
