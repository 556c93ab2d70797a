/*
 * Runs the boss battle screen. On load or refresh it requests the boss state from the server and
 * fills the labels, HP bar, countdowns, FeebleCard slots and portrait from the reply. It also
 * keeps the reward JSON for the ranking window. Pressing fight sends a fight request, then polls
 * the status endpoint every m_fWaitTime seconds, at most six times, through Invoke. m_bInWaiting
 * and m_n32LoopNum are shared by the polling callbacks and OnFightEnd so that the battle window
 * opens once per fight, and the battle result updates the shared UserData. RankUser wraps one
 * ranking entry's JSON and parses a field on each read.
 */
using UnityEngine;
using LitJson;

public class BossWar : UILayer
{
	public UITexture m_texBoss;
	public UILabel m_labelBossName;
	public UnityEngine.GameObject  m_spriteOver1;
	public UnityEngine.GameObject  m_spriteOver2;
	public UnityEngine.GameObject  m_spriteOver3;
	public UnityEngine.Transform  m_haemalTrans;
	/// <summary>
	/// Full x-scale of the bar, read in OnLoad before any setHp call; setHp scales it by
	/// curHp/maxHp.
	/// </summary>
	private float m_fHaemalLength;
	public TimeCountdown m_BossOverTime;
	public UILabel m_labelHP;
	public UILabel m_labelMyHonor;
	public FeebleCard[] m_FeebleCards;
	public TimeCountdown m_TimeCount;
	public UIButton m_pobjButtonAutoBattle;
	public UILabel m_labelbreachLevel;
	public UILabel m_labelbreachUpDamage;
	public UILabel m_labelbreachUpAttack;
	public UILabel m_labelCash;
	public UILabel m_labelGold;
	public BossBreath m_pobjBreath;
	public UnityEngine.GameObject m_objRulePanel;
	
	/// <summary>
	/// Count of status polls since the last fight reply; waitServerFight stops scheduling after the
	/// sixth.
	/// </summary>
	private int m_n32LoopNum = 0;
	private int m_n32FleeTime;
	private int m_n32MaxHp;
	private int m_n32MyHonor;
	/// <summary>
	/// True from a successful fight reply until the battle window is opened or polling gives up; it
	/// keeps NetSGetFightData from running twice for one fight.
	/// </summary>
	private bool m_bInWaiting = false;
	/// <summary>
	/// Delay in seconds between status polls, passed to Invoke.
	/// </summary>
	private float		m_fWaitTime = 10.0f;
	/// <summary>
	/// Fixed level used to build the boss card view in OnClickBoss.
	/// </summary>
	private static int	BossLevel = 10;
	private JsonData 	m_pobjRankAwards;
	private JsonData 	m_pobjWinAward;
	private JsonData 	m_pobjHonorAwards;
	private string m_strBossID = string.Empty;

	/// <summary>
	/// Set while the rule panel's close tweens run, so extra close clicks start no second tween.
	/// </summary>
	bool m_bClosingRule = false;
	UIWidget m_widRuleMask;
	Transform m_transRuleContent;

	protected override void OnLoad (UISystem.Navigation op)
	{
		m_pobjBreath.gameObject.SetActive (false);
		m_fHaemalLength = m_haemalTrans.localScale.x;
		m_widRuleMask = m_objRulePanel.transform.Find("BlackMask").GetComponent<UIWidget>();
		m_transRuleContent = m_objRulePanel.transform.Find("Content");

		// The loading state opened here is closed by OnLoadOK on each return path of NetRGetBoss.
		op.startLoading = true;
		NetSGetBoss ();
	}

	protected override void	OnRefresh(UISystem.Navigation op)
	{
		NetSGetBoss ();
	}
	
	public void NetSGetBoss ()
	{
		// The portrait stays invisible until the loaded texture fades it back in.
		m_texBoss.alpha = 0;
		UISystem.Instance.StartLoading (gameObject);

		GameServer.Instance.Request ("boss.php?do=GetBoss", null, NetRGetBoss);
	}

	void NetRGetBoss (GameServer.Response ret)
	{
		// A network error and a server failure are handled the same way: loading ends and the
		// screen navigates back.
		if (ret.NetError == true)
		{
			UISystem.Instance.OnLoadOK (gameObject);
			UISystem.Instance.Backward (gameObject);
			return;
		}
		if (ret.Success == false)
		{
			UISystem.Instance.OnLoadOK (gameObject);
			UISystem.Instance.Backward (gameObject);
			return;
		}

		JsonData boss 	= ret.Data["Boss"];

		//save 
		m_pobjRankAwards = boss ["RankAwards"];
		m_pobjWinAward = boss ["WinAward"];
		m_pobjHonorAwards = boss ["HonorAwards"];


		m_labelMyHonor.text = ret.Data ["MyHonor"].ToString ();
		// The honor value is kept as an int for the ranking window; a non-integer value makes
		// int.Parse throw.
		m_n32MyHonor 	= int.Parse (ret.Data ["MyHonor"].ToString ());
		m_n32MaxHp 	= int.Parse (boss ["BossHp"].ToString ());
		setHp (int.Parse (boss["BossCurrentHp"].ToString ()), m_n32MaxHp);

		//breach
		m_labelbreachLevel.text 	= ret.Data ["LevelInfo"]["Level"].ToString ();
		m_labelbreachUpDamage.text	= ret.Data ["LevelInfo"]["HpMax"].ToString ();
		m_labelbreachUpAttack.text	= ret.Data ["LevelInfo"]["AtkAdd"].ToString ();
		m_labelCash.text = ret.Data ["Cash"].ToString ();
		m_labelGold.text = ret.Data ["Coins"].ToString ();

		// Restarts the fight cooldown countdown from the server's value; OnBuyTime and the
		// auto-battle window read its remaining time.
		m_TimeCount.setTime (int.Parse (ret.Data ["CanFightTime"].ToString ()));
		
		m_n32FleeTime = int.Parse (ret.Data ["BossFleeTime"].ToString ());
		m_BossOverTime.setTime (m_n32FleeTime);
		
		// In effect, m_spriteOver3 shows while the boss has HP left, and m_spriteOver1 shows once
		// HP is zero or below.
		if (int.Parse (boss["BossCurrentHp"].ToString ()) > 0) {
			if (int.Parse (boss["BossCurrentHp"].ToString ()) > 0) {
				m_spriteOver1.SetActive (false);
				m_spriteOver2.SetActive (false);
				m_spriteOver3.SetActive (true);
			} else {
				m_spriteOver1.SetActive (false);
				m_spriteOver2.SetActive (true);
				m_spriteOver3.SetActive (false);
			}
		} else {
			m_spriteOver1.SetActive (true);
			m_spriteOver2.SetActive (false);
			m_spriteOver3.SetActive (false);
		}
		
		// Each slot takes the ID at its own index, so the reply's array needs at least
		// m_FeebleCards.Length entries.
		for (int i = 0; i < m_FeebleCards.Length; ++i) {
			m_FeebleCards [i].SetCard (boss["FeebleCardId"][i].ToString ());
		}

		m_strBossID = boss["BossCardId"].ToString();
		CardData card = Singleton<CardDataBase>.Instance.GetCardForID(m_strBossID);
		// If the ID is not in the local card database, the name and portrait are left unchanged.
		if (card != null)
		{
			m_labelBossName.text = card.CardName;

			ResourceSystem.LoadAsync("UIAtlas/bossWar/img_bossPhoto_" + m_strBossID, (UnityEngine.Object tex) => {
				// A failed load hides the texture object; a loaded texture is assigned and faded
				// from alpha 0 to 1 over one second.
				this.m_texBoss.gameObject.SetActive(tex);
				if (tex)
				{
					this.m_texBoss.mainTexture = tex as Texture;
					TweenAlpha.Begin(this.m_texBoss.gameObject, 1, 1);
				}
			});
		}
		// Loading ends here, before the async portrait load has finished.
		UISystem.Instance.OnLoadOK (gameObject);
	}

	/// <summary>
	/// Scales the bar by the HP ratio. For example, full length 2, curHp 300 and maxHp 1000 give 2
	/// * 300 / 1000 = 0.6. The float is multiplied first, so the division is not integer division.
	/// Values above max are clamped to full length. At zero or below, the Boss flag is cleared and
	/// the bar is hidden without rescaling.
	/// </summary>
	private void setHp (int curHp, int maxHp)
	{
		m_labelHP.text = curHp.ToString () + "/" + maxHp.ToString ();

		Vector3 haemalscale = m_haemalTrans.localScale;
		haemalscale.x = m_fHaemalLength * curHp / maxHp;

		if (haemalscale.x > m_fHaemalLength)
			haemalscale.x = m_fHaemalLength;

		if (haemalscale.x <= 0) {
			UserData.Instance.Info.Boss = false;

			m_haemalTrans.gameObject.SetActive (false);
		} else {
			m_haemalTrans.localScale = haemalscale;
			m_haemalTrans.gameObject.SetActive (true);
		}
	}

	private void NetSFight ()
	{
		// This loading state is closed by OnLoadOK in NetRFight's failure path, when polling gives
		// up, in NetRGetStatus's non-1 paths or in NetSGetFightData.
		UISystem.Instance.StartLoading (gameObject);
		GameServer.Instance.Request ("boss.php?do=Fight", null, NetRFight);
	}

	void NetRFight (GameServer.Response ret)
	{
		// Success restarts the countdown, resets the poll count and schedules the first poll; a
		// failure only ends loading.
		if (ret.Success == true) {
			int canFightTime = int.Parse (ret.Data ["CanFightTime"].ToString ());
			m_TimeCount.setTime (canFightTime);

			m_bInWaiting = true;
			m_n32LoopNum = 0;
			waitServerFight();
		}
		else
		{
			UISystem.Instance.OnLoadOK (gameObject);

			if (ret.ErrorType == "7")
			{
				DebugLog.Log ("in wait");
			}
		}
	}

	/// <summary>
	/// Trace: NetRFight resets the count to 0, so its call makes it 1 and schedules a poll. Each
	/// status-1 reply adds one more. The call that reaches 7 stops scheduling, ends loading and
	/// resets the state, so at most six polls run.
	/// </summary>
	private void waitServerFight()
	{
		m_n32LoopNum++;

		if (m_n32LoopNum <= 6)
		{
			Invoke ("NetSGetStatus", m_fWaitTime);
		}
		else
		{
			UISystem.Instance.OnLoadOK (gameObject);
			m_bInWaiting = false;
			m_n32LoopNum = 0;
		}
	}

	/// <summary>
	/// Invoked by name through Invoke and CancelInvoke, so renaming the method breaks those string
	/// references.
	/// </summary>
	private void NetSGetStatus()
	{
		GameServer.Instance.Request ("boss.php?do=GetStatus", null, NetRGetStatus);
	}

	/// <summary>
	/// Status 1 keeps waiting; status 2 opens the battle once and stops polling; any other status
	/// stops polling and ends loading. A failed request ends loading but leaves m_bInWaiting and
	/// the count as they are.
	/// </summary>
	void NetRGetStatus (GameServer.Response ret)
	{
		if (ret.Success == true) 
		{
			int status = int.Parse (ret.Data ["Status"].ToString ());
			if (1 == status)
			{
				waitServerFight();
			}
			else if (2 == status)
			{
				if (m_bInWaiting)
				{
					m_bInWaiting = false;
					NetSGetFightData();
				}
				CancelInvoke ("NetSGetStatus");
				m_n32LoopNum = 0;
			}
			else
			{
				CancelInvoke ("NetSGetStatus");
				m_n32LoopNum = 0;
				UISystem.Instance.OnLoadOK (gameObject);
			}
		}
		else
		{
			UISystem.Instance.OnLoadOK (gameObject);
		}
	}

	/// <summary>
	/// Runs the same finishing steps as status 2; because of m_bInWaiting, whichever runs first
	/// opens the battle and the other only cancels polling.
	/// </summary>
	private void OnFightEnd()
	{
		if (m_bInWaiting)
		{
			m_bInWaiting = false;
			NetSGetFightData();
		}
		CancelInvoke ("NetSGetStatus");
		m_n32LoopNum = 0;
	}

	/// <summary>
	/// The HP arrives as a string message and is scaled against the max HP from the last GetBoss
	/// reply.
	/// </summary>
	private void	OnBossHPChange(string str)
	{
		setHp (int.Parse (str), m_n32MaxHp);
	}

	private void NetSGetFightData()
	{
		// Loading ends before the battle window is created; OnBattleResult is passed as the
		// battle's result callback.
		UISystem.Instance.OnLoadOK (gameObject);
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround",(UILayer layer)=> {
			BattleGroundBase battleGround = layer.GetComponent<BattleGroundBase> ();
			battleGround.StartBossBattle(OnBattleResult);
		});
	}

	void OnBattleResult (bool bWin, JsonData result)
	{
		// Coins are added as a delta, while Exp and PrevExp are overwritten. NextExp falls back to
		// 0 when it is not an integer. A changed level triggers a full user info request.
		if (result == null)
			return;

		if (result.Contains ("Award")) 
		{
			JsonData userInfo	= result ["Award"];
			if (userInfo.Contains ("Coins"))
			{
				UserData.Instance.Info.Coins += int.Parse (userInfo ["Coins"].ToString ());
			}
		}

		if (result.Contains ("User")) 
		{
			JsonData userInfo	= result ["User"];
			UserData.Instance.Info.Exp = int.Parse (userInfo ["Exp"].ToString ());
			UserData.Instance.Info.PrevExp = int.Parse (userInfo ["PrevExp"].ToString ());
			int nexExp = 0;
			int.TryParse(userInfo ["NextExp"].ToString (), out nexExp);
			UserData.Instance.Info.NextExp = nexExp;
			if (UserData.Instance.Info.Level != int.Parse (userInfo ["Level"].ToString ())) {
				UserData.Instance.RequestUserInfo ();
			}
		}
	}

	private void OnFight ()
	{
		NetSFight ();
	}

	private void OnRanking ()
	{
		// If no GetBoss reply has arrived yet, the honor is 0 and the award JSON is null.
		UISystem.Instance.CreateWindow("GUI/BossWar/BossWarRanks",(UILayer layer)=> {
			BossWarRanks war = layer.GetComponent<BossWarRanks> ();
			war.Init(m_n32MyHonor, m_pobjRankAwards, m_pobjWinAward, m_pobjHonorAwards);
		});

	}

	public void OnBreach()
	{
		GameServer.Instance.Request ("boss.php?do=BreakLevel", null, onBreachRes);
	}
	
	private void onBreachRes(GameServer.Response ret)
	{
		if (ret.Success == true) {
			// On success, the whole reply goes to the BossBreath panel, which is then opened.
			m_pobjBreath.Init (ret.Data);
			m_pobjBreath.Open ();
		}
		else 
		{
				UISystem.Instance.OnLoadOK (this.gameObject);
		}
	}

	private void OnReturn ()
	{
		UISystem.Instance.Backward (gameObject);
	}
	
	private void OnStore ()
	{
		UISystem.Instance.CreateWindow("GUI/Store/UIStore");
	}
	
	private void OnCardGroup()
	{
		UISystem.Instance.CreateWindow("GUI/CardGroup/CardGroup");
	}

	void OnBuyTime ()
	{
		// Passes the countdown's remaining time along with the BossTime cooldown type.
		UserData.Instance.RequestBuyTime (UserData.ECoolTimeType.BossTime, m_TimeCount.NowTime);
	}

	/// <summary>
	/// Success zeroes the fight countdown; error type "7" clears the user's Boss flag.
	/// </summary>
	void OnBuyBossTime (GameServer.Response ret)
	{
		if (ret.Success == true) {
			m_TimeCount.setTime (0);
		}
		else
		{
			if (ret.ErrorType == "7")
			{
				UserData.Instance.Info.Boss = false;
			}
		}
	}

	void OnClickAutoBattle ()
	{
		// Users who are not card users get a message box instead of the auto-battle window.
		if (UserData.Instance.Info.isCardUser == false)
		{
			UISystem.Instance.CreateMessageBox ("GUI/CommonWindows/Alpha_MsgBox",
			                                   (UIMessageBox layer) =>
			                                   {
				Alpha_MsgBox msgBox = layer.GetComponent<Alpha_MsgBox> ();
				msgBox.Init ("notOpenAutoClearMaze", "dialog_sclose");
			});
			return;
		}

		UISystem.Instance.CreateWindow ("GUI/BossWar/AutoBossInterface", 
		                               (UILayer layer) =>
		                               {
			AutoBossInterface auto = layer.GetComponent<AutoBossInterface> ();
			auto.Init (m_strBossID, m_TimeCount.NowTime);
		});
	}


	void OnClickBoss ()
	{
		// Builds a view of the boss card at the fixed BossLevel so its details can be shown.
		UserCardInfo cardInfo = new UserCardInfo("0", m_strBossID, BossLevel, false, null, 0, 0, 0, 0);
		TiptopCardRuneDetails.ShowUserCard(cardInfo, TiptopCardRuneDetails.ButtonType.None, TiptopCardRuneDetails.ButtonType.None, null);
	}
	
	void OnClickRule ()
	{
		// The mask alpha and content scale are reset to zero first, so both tweens run from hidden
		// to full over 0.2 seconds.
		m_widRuleMask.alpha = 0;
		m_transRuleContent.localScale = Vector3.zero;
		m_objRulePanel.SetActive (true);
		TweenAlpha.Begin (m_widRuleMask.gameObject, 0.2f, 1);
		TweenScale.Begin (m_transRuleContent.gameObject, 0.2f, Vector3.one);
	}

	void OnClickCloseRule ()
	{
		// The panel is deactivated only in onFinished, after the fade completes, and that is also
		// where m_bClosingRule is released.
		if (m_bClosingRule || gameObject.activeSelf == false) return;
		m_bClosingRule = true;

		TweenScale.Begin (m_transRuleContent.gameObject, 0.2f, Vector3.zero);
		TweenAlpha.Begin (m_widRuleMask.gameObject, 0.2f, 0).onFinished = (UITweener t)=>
		{
			m_bClosingRule = false;
			m_objRulePanel.SetActive (false);
		};
	}
}


/// <summary>
/// Each property reads the stored JSON again on each access; the int properties throw if the value
/// is not an integer.
/// </summary>
public class RankUser
{
	private JsonData m_pobjData;

	public RankUser(JsonData data)
	{
		this.m_pobjData = data;
	}

	public string UID
	{
		get
		{
			return m_pobjData["Uid"].ToString();
		}
	}
	
	public string Name
	{
		get
		{
			return m_pobjData["NickName"].ToString();
		}
	}
	
	public int Level
	{
		get
		{
			return int.Parse(m_pobjData["Level"].ToString());
		}
	}
	
	public int Rank
	{
		get
		{
			return int.Parse(m_pobjData["Rank"].ToString());
		}
	}

	public string Sex
	{
		get
		{
			return m_pobjData["Sex"].ToString();
		}
	}
	
	public string Avatar
	{
		get
		{
			return m_pobjData["Avatar"].ToString();
		}
	}
	
	public int Honor
	{
		get
		{
			return int.Parse(m_pobjData["Honor"].ToString());
		}
	}
}
