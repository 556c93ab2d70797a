/*
 * Main hub screen layer that sets up the lobby and routes its buttons. OnLoad initializes the
 * poster girl and first-pay controllers, the bind reminders, chat, guide data, user info and
 * optional SDKs. OnAtop runs on each return to the top: it re-lays out the left button column,
 * reloads the poster girl when SetYourWifeChanged flagged it, and on its first run only checks the
 * sign-in award and any pending peak war battle. Most click handlers open a window by resource
 * path through UISystem. The bind rings set by CheckBindPhone and CheckBindIDCard feed
 * SetLeftBtnsStatusAndReposition, which decides whether the share button appears.
 */
using UnityEngine;
using PP;
using ProtoBuf;

public class MainInterface : UILayer
{
	public Transform m_pobjBackground;
	public ChatHints m_pobjChatHints;
	public GameObject m_pobjBindEmailRing;
	public GameObject m_pobjBindIDRing;
	public GameObject m_pobjBindPhoneRing;
	public GameObject m_objLastingLogin;
	public GameObject m_objAward;
	public GameObject m_objShare;
	public GameObject m_pobjRealtimeBattleHints;
	public PosterGirlController m_YourWife;
	public FirstPayController m_firstPayPanel;
	public MainInterfaceAnim m_btnAnim;
	public ActivitiesEntrance activityPanel;

	public GameObject m_objMenuParent;
	public UISprite m_sprBtnMenu;
	public AnimationCurve m_menuOpenCurve;
	public AnimationCurve m_menuCloseCurve;
	public float m_fBtnOpenTime;
	public float m_fBtnCloseTime;
	/// <summary>
	/// Backing field for MenuOpen; the menu starts closed.
	/// </summary>
	bool m_bMenuOpen = false;
	bool m_bStart = false;
	/// <summary>
	/// Set by SetYourWifeChanged and consumed once in the next OnAtop.
	/// </summary>
	bool m_bReloadYourWife = false;

	/// <summary>
	/// Non-null while a gift effect exists, which blocks another firework in OnClickGift.
	/// </summary>
	Effect m_pobjGiftEffect;
	GameObject m_pobjBackgroundCamera;

	/// <summary>
	/// True until the first OnAtop, which runs its one-time checks and clears it.
	/// </summary>
	bool bFirstBlood = true;
	

	public bool MenuOpen { 
		get { return m_bMenuOpen; } 
		protected set {
			// Setting the same value does nothing, so running tweens are not restarted.
			if (m_bMenuOpen == value) {
				return;
			}
			// The assignment stores the new state and picks the branch: opening slides the menu to
			// x 0 and closing slides it to x -820, each with its own time and curve, and the menu
			// button sprite swaps.
			if (m_bMenuOpen = value) {
                TweenPosition.Begin(m_objMenuParent,m_fBtnOpenTime, new Vector3(0, 50, 0)).animationCurve = m_menuOpenCurve;
				m_sprBtnMenu.spriteName = "xiala_shou";
			} else {
                TweenPosition.Begin(m_objMenuParent, m_fBtnCloseTime, new Vector3(-820, 50, 0)).animationCurve = m_menuCloseCurve;
				m_sprBtnMenu.spriteName = "xiala_kai";
			}
		}
	}

	protected override void OnLoad (UISystem.Navigation op)
	{
		op.startLoading = false;

		// Stores a persistent flag and saves it at once instead of waiting for a normal exit.
		PlayerPrefs.SetString("loginedGame", "true");
		PlayerPrefs.Save();
		GetComponent<UserInfoNotice>().Init();

		//创建头像
		m_YourWife.Init(this);
		// Both controllers receive this layer; FirstPayController uses its gameObject as the owner
		// of its loading indicators.
		m_firstPayPanel.Init(this);

		// The ID ring starts hidden until the asynchronous check in CheckBindIDCard reports back.
		// The phone ring is set first, so that CheckBindIDCard can hide both where binding is not
		// checked.
		m_pobjBindIDRing.SetActive(false);
		CheckBindPhone();
		CheckBindIDCard ();
        
		// Picks a random spin direction for the button background on each load and on each
		// refresh.
		m_btnAnim.ChangeRotateDirection();

		Singleton<BlackList>.Instance.Load();
		
		//检查聊天服务器状态。
		ChatServer.Instance.StartWork();
		Singleton<GuideSystem>.Instance.InitGuideData();

		UserData.Instance.StartRequestUserInfo();

		// Unity's SendMessage calls OnUpdateUserInfo on every component of this GameObject that
		// defines it.
		SendMessage("OnUpdateUserInfo");
		//微信分享
		if (!PluginConnect.Instance.isNativeTest)
		{
			if(UserData.Instance.Info.WeChatShareIsOpen)
			{
				TencentSDK.Instance.initWXSdk ("YOUR_WECHAT_APP_ID");
			}
		}

		Debug.Log("-------------初始化谷歌sdk------------");
		// The Google pay SDK is initialized only when the Facebook auth platform is present.
		if(GameClient.Instance.hasPlatform(GameClient.AuthPlatform.Facebook)){
			GooglePayPlugin.InitGooglePaySdk();
        }
    }

	protected override void OnAtop (UISystem.Navigation op)
	{
		base.OnAtop (op);
		// Left button visibility is recomputed every time the layer comes back on top.
		SetLeftBtnsStatusAndReposition ();

		if (m_bReloadYourWife) {
			m_bReloadYourWife = false;
			m_YourWife.PrepareReloadYourWife();
		}

		if (bFirstBlood) {
			bFirstBlood = false;
			
			
			if(!Singleton<GuideSystem>.Instance.hasActiveGuide()) {
			}

			// The sign award popup and the peak war check run only on the first OnAtop.
			if(UserData.Instance.hasNewSignAward) {
				PopUserSignAward.ShowSignAward();
				
			}
			if(UserData.Instance.Info.PeakWar) {
				//各国战
				GameServer.Instance.Request("peakwar.php?do=GetBattleInfo", null, OnAckGetPeakWar);
				
			}
			
			
		}
		// The guide event fires on every OnAtop, not just the first.
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterMainUI);
	}

	protected override void OnHide (UISystem.Navigation op)
	{
		ChatUI.Shutdown();
		m_YourWife.ResetClickCount();
		activityPanel.Close ();

		// The background camera is destroyed only if one exists, and the reference is cleared so
		// the check holds next time.
		if (m_pobjBackgroundCamera == null) {
			return;
		}
		Destroy(m_pobjBackgroundCamera);
		m_pobjBackgroundCamera = null;

	}

	protected override void OnRefresh (UISystem.Navigation op)
	{
		m_btnAnim.ChangeRotateDirection();
		SendMessage("OnUpdateUserInfo");

		if (m_pobjBackgroundCamera != null) {
			return;
		}


	}

	void OnDestroy ()
	{
		// Chat is shut down only in play mode.
		if (Application.isPlaying) {
			ChatUI.Shutdown ();
		}
	}

	void OnAckGetPeakWar(GameServer.Response res)
	{
		// Network errors, failed replies and replies without a data key leave the screen
		// unchanged.
		if (res.NetError || !res.Success) {
			return;
		}
		if (!res.Body.Contains ("data")) {			
			return;
		}

		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround_Match", layer =>{
			BattleGround_Match.MatchType type;
			BattleGround_Match contest = (layer as BattleGround_Match);
			// battletype "1" selects the exercise match; any other value selects the contest.
			if(res.Data["battletype"].ToString() == "1") {
				type = BattleGround_Match.MatchType.Excerise;
			}else {
				type = BattleGround_Match.MatchType.Contest;
			}
			
			
			// Fills a match-success notice from the reply fields for JoinMatchBattle; battleport
			// and time must be integer strings, or int.Parse throws.
			MatchBattleProtocol.MatchSucess_Notify tmp = new MatchBattleProtocol.MatchSucess_Notify(0);
			
			tmp.battleServer =  res.Data["battlehost"].ToString();
			tmp.battlePort = int.Parse(res.Data["battleport"].ToString());
			tmp.battleId = res.Data["battleid"].ToString();
			tmp.bsign = res.Data["bsign"].ToString();
			
			tmp.uida = res.Data["uid1"].ToString();
			tmp.nicka = res.Data["nick1"].ToString();
			
			tmp.uidb = res.Data["uid2"].ToString();
			tmp.nickb = res.Data["nick2"].ToString();
			
			tmp.timestamp = int.Parse(res.Data["time"].ToString());
			tmp.sign = res.Data["sign"].ToString();
			
			contest.Init(type, res.Data["host"].ToString(), int.Parse(res.Data["time"].ToString()), res.Data["sign"].ToString());
			contest.JoinMatchBattle(tmp, true);
		}, Color.clear);
	}
	
	public void SetYourWifeChanged()
	{
		m_bReloadYourWife = true;
	}

	void OnClickAvatar ()
	{
		PlayerInfo.ShowMyself ();
	}

	void OnSociety ()
	{
		UISystem.Instance.CreateWindow("GUI/Society/SocietyMainInterface");
	}

	void OnShop ()
	{
		UISystem.Instance.CreateWindow("GUI/Store/UIStore");
	}

	void OnSysMenu ()
	{
		UISystem.Instance.CreateWindow("GUI/GameMenu/GameMenu");
	}

	void OnClickActivity ()
	{
		UISystem.Instance.CreateWindow ("GUI/Activity/NoticeTabInterface", (layer) => {
			(layer).GetComponent<NoticeTabInterface> ().Init (NoticeTabInterface.TabType.Activity);				
		});
	}
	void OnClickArenan ()
	{
		UISystem.Instance.CreateWindow("GUI/Arena/Arena");
	}


	void OnButtonMap()
	{
		UISystem.Instance.CreateWindow("GUI/MapStage/MapSelectorUI");
	}

	void OnClickStrength ()
	{
		UISystem.Instance.CreateWindow ("GUI/StrengthenRoom/StrengthenMainInterface");
	}


	void OnClickTemple ()
	{
		UISystem.Instance.CreateWindow ("GUI/Muse/muse_main");
	}

	void OnClickBossWar ()
	{
		UISystem.Instance.CreateWindow ("GUI/BossWar/BossWar");
	}
	
	void OnClickThieveWar ()
	{
		UISystem.Instance.CreateWindow ("GUI/ThieveWar/ThieveList");
	}

	void OnRewardStore ()
	{
		UISystem.Instance.CreateWindow ("GUI/Store/UIStore");
	}

	void OnClickChopShopBtn()
	{
		UISystem.Instance.CreateWindow ("GUI/ChopShop/ChopShop");
	}

	void OnClickGame()
	{
		UISystem.Instance.CreateWindow ("GUI/PlayGround/PlayGroundInterface");
	}

	void OnClickMysticMaze()
	{
		UISystem.Instance.CreateWindow("GUI/MysticMaze/MysticMazeUI", layer => {
		});
	}

	void OnClickJourney()
	{
		UISystem.Instance.CreateWindow ("GUI/Journey/JourneyInterface", layer => {

		});
	}

	void OnWisperToFriend(string uid)
	{
		// Deferred by one tick, then a click is sent to the chat hints and the whisper to uid is
		// started.
		GameClient.Instance.NextTick(() => {
			m_pobjChatHints.SendMessage("OnClick");
			ChatUI.Instance.OnWisperToFriend(uid);
		});
	}

	void OnClickGift()
	{
		// Only one gift effect runs at a time.
		if (m_pobjGiftEffect != null) {
			return;
		}

		Effect.Create("EFF_XinNian/EFF_YanHua_Da", (effect) => {
			// Stored before the null check; the callback registered with SetCallback resets it to
			// null.
			m_pobjGiftEffect = effect;
			if (effect == null) {
				return;
			}
			// The effect is parented under the background camera and placed at the local position
			// of the camera's child with the same name, or at the origin when no such child
			// exists.
			var pos = m_pobjBackgroundCamera.transform.Find ("EFF_YanHua_Da");
			effect.transform.parent = m_pobjBackgroundCamera.transform;
			if(pos != null) {
				effect.transform.localPosition = pos.localPosition;
			}
			else {
				effect.transform.localPosition = Vector3.zero;
			}

			effect.SetCallback(() => m_pobjGiftEffect = null);
		});
	}

	void OnClickWorship()
	{
		UISystem.Instance.CreateWindow("GUI/Worship/WorshipInterface");
	}

	void OnClickForce()
	{
		UISystem.Instance.CreateWindow("GUI/PowerBattle/SignUpInterface");
	}

	void OnClickCompete()
	{
		UISystem.Instance.CreateWindow("GUI/Arenaking/ArenakingEnterGame");
	}

	void OnClickLastingLogin()
	{
		UISystem.Instance.CreateWindow("GUI/Activity/LastingLogin");
	}

	void OnClickBindIDRing()
	{
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/TiptopBindingID", box =>
        {
            
        });
	}

	void OnClickCollectCards()
	{
		UISystem.Instance.CreateWindow("GUI/CollectCard/CollectCardsInterface");
	}

	void OnClickPeakWar()
	{
		UISystem.Instance.CreateWindow("GUI/PeakOfTheWar/EntranceInterface");
	}

	void OnClickCrossServer()
	{
		UISystem.Instance.CreateWindow("GUI/CrossServerBattle/SignUpCrossServerBattle");
	}

	void OnClickInviteList()
	{
		ResourceSystem.LoadAsync("GUI/RealtimeBattle/InviteInterface", prefab =>{
			GameObject go = Instantiate(prefab) as GameObject;
			// Setting parent keeps the world scale, so local scale is reset to one after
			// reparenting under this layer.
			go.transform.parent = gameObject.transform;
			go.transform.localScale = Vector3.one;
			go.transform.localPosition = new Vector3(0, 0, -150);
		});
	}

	void SetRealtimeBattleHint(bool set)
	{
		// Skips SetActive when the hint is already in the requested state.
		if(m_pobjRealtimeBattleHints.activeSelf == set) {
			return;
		}
		m_pobjRealtimeBattleHints.SetActive(set);
	}

	void OnClickPeakArena()
	{
		UISystem.Instance.CreateWindow("GUI/PeakArena/PeakArenaInterface");
	}

    void OnClickStarExpedition()
    {
        UISystem.Instance.CreateWindow("GUI/StarExpedition/StarExpeditionInterface");
    }
    void OnClickDevilTrials()
    {
        UISystem.Instance.CreateWindow("GUI/DevilTrials/DevilTrialsInterface");
    }

	void OnClickCloseActivityPanel ()
	{
		activityPanel.Close ();
	}

	void OnClickOpenActivityPanel ()
	{
		activityPanel.updateLayout();
		activityPanel.Open ();
	}

	void OnMenu ()
	{
		// Toggles the menu and reports the click to the guide system.
		MenuOpen = !MenuOpen;
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.CilckMainMenu);
	}

	void OnClickBlank ()
	{
		// A click on the poster girl is handled by the poster girl and does not close the menu.
		if(m_YourWife.ClickedPosterGirl(Input.mousePosition)) {
			return;
		}
		// 点击屏幕空白区域的功能。
		CloseMenu ();		
	}

	public void CloseMenu ()
	{
		if (MenuOpen) {
			MenuOpen = false;
		}
	}

	void OnClickBuyGem()
	{
        // Uses the same binding rule as the first-pay recharge button: a bound ID card or phone
        // opens the recharge window.
        if (UserPassportData.isIDCardBound || UserPassportData.isPhoneBound)
        {
            UISystem.Instance.CreateWindow("GUI/Store/Recharge");
        }
        else
        {

            UISystem.Instance.CreateMessageBox("GUI/Store/ChooseBindingTypeMessagebox", box =>
            {

            });
        }
	}

	public void SetLeftBtnsStatusAndReposition()
	{
		// Without user info nothing changes.
		if (UserData.Instance.Info == null) {
			return;
		}
		m_objAward.SetActive (UserData.Instance.Info.SalaryCount > 0);
		m_objLastingLogin.SetActive (UserData.Instance.Info.LastingLogin);
	 
		//每日分享按钮
		if( UserData.Instance.Info.WeChatShareIsOpen && UserData.Instance.Info.WeChatTodayShareCount < 1)
		{
			var nBtnCount = 0;
			if(m_objAward.activeSelf) {
				nBtnCount ++;
			}

			if(m_pobjBindIDRing.activeSelf || m_pobjBindPhoneRing.activeSelf) {
				nBtnCount ++;
			}

			if(m_objLastingLogin.activeSelf) {
				nBtnCount ++;
			}

			m_objShare.SetActive(nBtnCount < 3 ? true : false);
		}
		else
		{
			m_objShare.SetActive(false);
		}
	 
		// The grid under the award button's parent is re-laid out after the visibility changes.
		m_objAward.transform.parent.GetComponent<UIGrid>().Reposition ();
	}
	
	void OnClickShare() {
		UISystem.Instance.CreateWindow ("GUI/Share/ShareInterface");
	}

    public void CheckBindPhone()
    {
        //检查是否有绑定 手机；
        if(UserPassportData.isPhoneBound){
            Debug.Log("当前用户已经绑定手机："+UserPassportData.Telephone);
            m_pobjBindPhoneRing.SetActive(false);
        }
        else
        {
            // The phone ring stays visible while no phone is bound.
            m_pobjBindPhoneRing.SetActive(true);
        }
    }

    public void HideBindPhone()
    {
        m_pobjBindPhoneRing.SetActive(false);
    }
    void OnClickBindPhoneRing()
    {
        UISystem.Instance.CreateMessageBox("GUI/CommonWindows/TiptopBindingPhone", box =>
        {

        });
    }

	public void CheckBindIDCard()
	{
		// Outside the Tencent_MSDK platform, or when the language is not "chs", the ID check is
		// skipped: the ID counts as bound and both rings are hidden, including a phone ring
		// CheckBindPhone may have shown.
		if(GameClient.Instance.m_eAuthPlatforms != GameClient.AuthPlatform.Tencent_MSDK || GameClient.Instance.m_strLanguage != "chs"){
			UserPassportData.isIDCardBound = true;
			m_pobjBindIDRing.SetActive (false);
			m_pobjBindPhoneRing.SetActive (false);
			return;
		}

		// Asynchronous result: a failed request or returnCode "0" shows the ID ring, "90424" hides
		// it and marks the ID bound, and other codes leave it unchanged; the left column is
		// re-laid out in every case except a missing returnCode.
		PP.PassportAccount.checkBindCard(UserPassportData.UserName, callback => {
			if(callback.Success == false)
			{
				m_pobjBindIDRing.SetActive (true);
				SetLeftBtnsStatusAndReposition ();
			}
			else
			{
				if (callback.data.Contains ("returnCode") && callback.data["returnCode"] != null) {
					string code = callback.data["returnCode"].ToString();
					if(code == "0") {
						m_pobjBindIDRing.SetActive (true);
					} else if(code == "90424") {
						m_pobjBindIDRing.SetActive (false);
						UserPassportData.isIDCardBound = true;
					}
					SetLeftBtnsStatusAndReposition ();
				}
			}
		});
	}
}
