/*
 * Runs a timed roulette round screen against the server's roulette.php requests. OnLoad calls
 * Init, which sets the ring corners and initialises the child BetPanel and RouletteRoller, then
 * Open fetches the current round, restores antes already placed, and either opens betting or
 * locks. Update drives the states Open, Lock, WaitResult and Result: counting down, polling
 * getPrize, and starting the next round once the prize display time passes. Bets collect in
 * m_dictBetTable through Bet, Repeat and Reset, Apply sends them with setAnte, and bet buttons
 * redraw their counts when OnRefreshTokens is broadcast.
 */
using System;
using System.Collections.Generic;
using LitJson;
using UnityEngine;

public class RouletteInterface : UILayer
{
	protected void Init()
	{
		// Corner holds the ring index where each side starts; with the defaults Width 8 and Height
		// 7 this gives 3, 10, 16 and 23, so 0-2 and 23 onward are the left side, 3-9 top, 10-15
		// right and 16-22 bottom. RouletteItem.Init reads these to place itself.
		Corner[0] = Height / 2;
		Corner[1] = Corner[0] + Width - 1;
		Corner[2] = Corner[1] + Height - 1;
		Corner[3] = Corner[2] + Width - 1;

		m_pobjBetPanel = GetComponentInChildren<BetPanel>();
		m_pobjRoller = GetComponentInChildren<RouletteRoller>();
		Roller.Init(this);
		Panel.Init(this);

		if(m_pobjHint != null)
		{
			m_pobjHint.gameObject.SetActive(false);
		}
	}

	protected override void OnLoad (UISystem.Navigation op)
	{
		Init();
		op.startLoading = true;
		Open();
	}

	protected override void OnHide (UISystem.Navigation op)
	{
		ChatUI.Shutdown();
	}

	void OnDestroy()
	{
		ChatUI.Shutdown();
	}

	int TotalBetTokens
	{
		get
		{
			// Returns 0 whenever betting is closed or confirmed, so the shown balance is then
			// m_n32Tokens alone, which Apply replaces with the server's leftToken.
			if( !CanBet )  { return 0; }
			int total = 0;	
			foreach(var item in m_dictBetTable)
			{
				total += item.Value;
			}
			return total;
		}
	}

	void OnGetUserInfo()
	{	
		UISystem.Instance.OnLoadOK (gameObject);				
	}

	void Open()
	{
		m_dictBetTable.Clear();

        m_pobjTokens.text = PlayGroundData.Instance.m_n32Tokens.ToString();

		WWWForm form = new WWWForm();
		form.AddField("suid", PlayGroundData.Instance.m_strSuid);
		PlayGroundServer.Instance.Request2 ("roulette.php?do=openRoulette", form, delegate(PlayGroundServer.Response ret) {

			UISystem.Instance.OnLoadOK (gameObject);
			if (ret.Success == false) {
				UISystem.Instance.Backward (gameObject);
				return;
			}
			DebugLog.Log("Roulette Open, " + ret.Data.ToJson());

			// A stats value that is present and not 1 shows a closing message and backs out when
			// it is dismissed.
			if(ret.Data["stats"] != null && !ret.Data["stats"].Equals(1))
			{
				UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer)=>{
					Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
					box.Init("arcade_10007", "dialog_sclose");
					box.SetCallback(delegate(int btn) {
						UISystem.Instance.Backward(gameObject);
					});
				});		
				return;
			}

			IdleTime = int.Parse(ret.Data["interval"].ToString());
			m_nBetLimit = int.Parse(ret.Data["limit"].ToString());
			m_nRoundID = (int)ret.Data["id"];
			m_fLockTime = Time.time + (int)ret.Data["lefttime"];

			int wait = int.Parse(ret.Data["waittime"].ToString());
			// A positive waittime means betting has already closed: the round locks at once (the
			// state is still OffLine, so Lock's Apply sends nothing) and the result is requested
			// after wait seconds, overriding Lock's random delay.
			if(wait > 0)
			{
				m_fLockTime = Time.time;				// auto Lock
				Lock();
				m_fRequestTime = Time.time + wait;
			}else
			{
				BeginRound();
			}

			//前置下注
			if(!ret.Data["antes"].Equals(-1))		
			{
				// These antes are written after any BeginRound has replaced the table, and
				// m_bConfirmed is set after it cleared the flag, so the restored stake stays and
				// no more bets are taken this round; non-positive entries are skipped.
				for(int i = 0; i < ret.Data["antes"].Count; ++i)
				{
					int token = (int)ret.Data["antes"][i]["token"];
					if( token <= 0) { continue; }
					m_dictBetTable[(int)ret.Data["antes"][i]["id"]] = token;
				}
				BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
				m_bConfirmed = true;
			}   
		});
	}

	protected void SetBetTable(int id, int bet)
	{
		m_dictBetTable[id] = bet;
	}

	void Update ()
	{
		// Skipped while a setAnte request is pending; otherwise the label shows the balance minus
		// unconfirmed bets.
		if(flag)
			m_pobjTokens.text = (PlayGroundData.Instance.m_n32Tokens - TotalBetTokens).ToString();

		if(m_eCurrState == Status.Stat_Open)
		{
			float left = m_fLockTime - Time.time;
			m_pobjTimeCounter.text = LanguageSystem.Instance.IDTable.GetUIString("arcade_g1_countdown");
			// Example: 3725 seconds left shows 01:02:05.
			m_pobjTimeCounter.text += ((int)(left / 3600)).ToString("00") + ":" + ((int)(left / 60 % 60)).ToString("00") + ":" + ((int)(left % 60)).ToString("00");

			// Lock also submits any unconfirmed bets through Apply.
			if(left <= 0)
			{
				Lock();
			}
		}else if(m_eCurrState == Status.Stat_Lock)
		{
			m_pobjTimeCounter.text = "00:00:00";
			if(Time.time >= m_fRequestTime)
			{
				DebugLog.Log("Round "+ m_nRoundID +" getting result");

				WWWForm form = new WWWForm();
				form.AddField("id", m_nRoundID);
				form.AddField("suid", PlayGroundData.Instance.m_strSuid);

				PlayGroundServer.Instance.Request2 ("roulette.php?do=getPrize", form, delegate(PlayGroundServer.Response ret) {
					UISystem.Instance.OnLoadOK (gameObject);
					// Failure drops back to Lock with the deadline pushed three seconds on, so a
					// later Update requests again.
					if (ret.Success == false) {
						m_eCurrState = Status.Stat_Lock;
						m_fRequestTime += 3;
						return;
					}
					DebugLog.Log("Round "+ m_nRoundID +" Roll to " + ret.Data["prize"]["id"]);

					// The next round's id and lock deadline are stored now, but BeginRound only
					// runs after the roller stops and ResultTime passes, so m_dictBetTable still
					// holds this round's bets for OnRollStop.
					m_nRoundID = (int)ret.Data["nextId"];
					m_fLockTime = Time.time + (int)ret.Data["nextTime"];					
					PlayGroundData.Instance.m_n32Tokens = int.Parse(ret.Data["leftToken"].ToString());
					
					m_pobjResult = ret.Data;
					// 获得 prize id
					Roller.StopRoll(int.Parse(ret.Data["prize"]["id"].ToString()) - 101);
				});

				m_eCurrState = Status.Stat_WaitResult;					// block Update()
			}
		}
		else if(m_eCurrState == Status.Stat_Result)
		{
			if(Time.time >= m_fBeginTime)		// prize show over
			{
				BeginRound();
			}
		}	
	}

	public void Clear(bool newRound)
	{	
		// newRound is passed straight to Panel and Roller; Apply's failure path calls this with
		// false.
		Panel.Clear(newRound);
		Roller.Clear(newRound);
		if(m_pobjResultBox != null)
		{
			m_pobjResultBox.SendMessage("OnClick");   // torlate OnMessageBox()
			m_pobjResultBox = null;
		}

		if(m_pobjHint != null)
			m_pobjHint.gameObject.SetActive(false);
	}

	public void BeginRound()
	{
		Clear(true);

		// A negative round id (the initial -1, or a negative nextId) closes the roulette and
		// leaves after the message.
		if(m_nRoundID < 0)
		{
			m_eCurrState = Status.Stat_Close;
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (layer)=>{
				Alpha_MsgBox box = layer.GetComponent<Alpha_MsgBox>();
				box.Init("arcade_10007", "dialog_sclose");
				box.SetCallback(delegate(int btn) {
					UISystem.Instance.Backward(gameObject);
				});
			});
			return;
		}

		// The finished round's table is kept, not copied, for Repeat, and a fresh one takes its
		// place.
		m_dictLastBets = m_dictBetTable;
		m_dictBetTable = new Dictionary<int, int>();
		m_bConfirmed = false;
		m_eCurrState = Status.Stat_Open;
		
		DebugLog.Log("Round "+ m_nRoundID +" Open");

		Panel.UpdateStatus();
	}

	/// <summary>
	/// Adds one chip of CurrToken to betID and returns that id's new total, or its unchanged total
	/// when the spendable balance is below one chip; the chip is trimmed to stop at m_nBetLimit.
	/// Example: limit 500, existing 450, chip 100 gives cnt 50 and returns 500. Returns 0 when
	/// betting is closed.
	/// </summary>
	public int Bet(int betID)	
	{
		if(!CanBet)	{
			return 0;
		}

		int total = PlayGroundData.Instance.m_n32Tokens - TotalBetTokens;
		int bet = 0;
		m_dictBetTable.TryGetValue(betID, out bet);

		if(total < CurrToken) {
			return bet;
		}

		int cnt = CurrToken;
		if(bet + CurrToken > m_nBetLimit) {
			cnt = m_nBetLimit - bet;
		}

		total -= cnt;
		bet += cnt;

		m_dictBetTable[betID] = bet;
		Panel.UpdateStatus();
		m_pobjTokens.text = total.ToString();

		return bet;
	}

	public void Repeat()
	{
		// CanRepeat needs betting open, a previous table, and no bets yet this round.
		if( !CanRepeat ) { return; }

		foreach(var bet in m_dictLastBets)
		{
			m_dictBetTable[bet.Key] = bet.Value;
		}

		BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
		Panel.UpdateStatus();
	}

	public void Reset()
	{
		if(!CanBet) { return; }

		// A new empty table plus the broadcast makes each bet button and ring item hide its count.
		m_dictBetTable = new Dictionary<int, int>();

		BroadcastMessage("OnRefreshTokens", SendMessageOptions.DontRequireReceiver);
		Panel.UpdateStatus();
	}

	public void Confirm()
	{		
		if( !CanConfirm ) { return; }
		
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (layer) =>
		{
			Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox>();
			m_pobjConfirmBox = box;
			box.Init("arcade_g1_confirm");
			// Button 0 does nothing and any other sends the bets; the box is remembered so Apply,
			// when reached from Lock, can close it first.
			box.SetCallback( delegate(int btn) {
				m_pobjConfirmBox = null;
				if(btn == 0) {return; }
				Apply();
			});
		});   
	}

	void Apply()
	{
		if(m_pobjConfirmBox != null)
		{
			m_pobjConfirmBox.Cancel();
		}
		// Checked after the box is closed, so a timeout with an empty table still dismisses a
		// pending confirmation.
		if(!CanConfirm ) { return; }
		
		// Set before the request so CanBet turns false and no more bets are added while it is
		// pending.
		m_bConfirmed = true;
		
		WWWForm form = new WWWForm();
		form.AddField("suid", PlayGroundData.Instance.m_strSuid);
		form.AddField("id", m_nRoundID);
		JsonData data = JsonMapper.ToObject("[]");
		foreach(var item in m_dictBetTable)
		{
			JsonData js = JsonMapper.ToObject("{}");
			js["id"] = item.Key;
			js["token"] = item.Value;
			
			data.Add(js);
		}			
		form.AddField("antes", data.ToJson());
		
		flag = false;
		
		PlayGroundServer.Instance.Request2 ("roulette.php?do=setAnte", form, delegate(PlayGroundServer.Response ret) {
			flag = true;
			
			if (ret.Success == false) {
				Clear(false);
				m_pobjTokens.text = PlayGroundData.Instance.m_n32Tokens.ToString();
				return;
			}   				
			PlayGroundData.Instance.m_n32Tokens = int.Parse(ret.Data["leftToken"].ToString());
			
			m_pobjHint.gameObject.SetActive(true);
		});
		
		Panel.UpdateStatus(); 
	}

	public void Lock()
	{
		// Apply runs while the state is still Open; after the change below CanConfirm would be
		// false and nothing would be sent.
		Apply();
        
		m_eCurrState = Status.Stat_Lock;
		Panel.Lock();
		// With IdleTime 15 the result request waits a random 10 to 16 seconds.
		m_fRequestTime = Time.time + UnityEngine.Random.Range(10.0f, IdleTime + 1);

		Roller.StartRoll(); 
		
		DebugLog.Log("Round "+ m_nRoundID +" Lock");
	}

	public void OnRollStop()
	{
		// Moving to Result makes Update begin the next round ResultTime seconds from now.
		m_eCurrState = Status.Stat_Result;
		m_fBeginTime = Time.time + ResultTime;		
        
        m_pobjTokens.text = PlayGroundData.Instance.m_n32Tokens.ToString();

		UISystem.Instance.CreateMessageBox("GUI/PlayGround/Roulette/RoulettePrize", delegate(UIMessageBox layer) {
			Slider_MsgBox box = layer.GetComponent<Slider_MsgBox>();
			m_pobjResultBox = box;
			box.Init();
			
			// A prize without a token entry counts as 0 and gets the second, monochrome title.
			int gold = 0;
			if(m_pobjResult["prize"].Contains("token")){
				gold = int.Parse(m_pobjResult["prize"]["token"].ToString());
			}
			box.Set("StepNumber", gold);

			if(gold > 0) {
				box.Set("SetTitle", "arcade_g1_result1");
				box.Set("ShowTexture2", true);
			}else{
				box.Set("SetTitle", "arcade_g1_result2");
				box.Set("ShowTexture2", false);
				box.Set("SetMonochrome", true);
			}

			int bigPrize = int.Parse(m_pobjResult["prize"]["bigPrize"].ToString());
			if( bigPrize > 0){
				box.Set("SetTitle2", "arcade_g1_result4");
				box.Set("FillTitle2", new string[]{ bigPrize.ToString() });
				// The winning-bet title replaces the general one only when this round's table
				// holds a stake on the prize id.
				if(m_dictBetTable.ContainsKey(int.Parse(m_pobjResult["prize"]["id"].ToString())))
				{
					box.Set("SetTitle", "arcade_g1_result3");
					box.Set("FillTitle", new string[]{ bigPrize.ToString() });
					box.Set("SetParticle", true);
				}
			}else{
				box.Set("SetTitle2", string.Empty);
			}
			
			box.SetCallback( delegate(int btn) {
			});
		});

	}
	
	GameObject m_pobjHelp = null;
	/// <summary>
	/// Toggles the help overlay; the loaded help's button is wired back to ShowHelp, so pressing it
	/// destroys the overlay.
	/// </summary>
	void ShowHelp()
	{
		if(m_pobjHelp != null) { 
			Destroy(m_pobjHelp);
			m_pobjHelp = null;
			return;
		} 
		
		ResourceSystem.LoadAsync("GUI/PlayGround/Roulette/RouletteHelp", delegate(UnityEngine.Object asset) {
			GameObject obj = (Instantiate(asset) as GameObject);
			m_pobjHelp = obj;
			obj.transform.parent = gameObject.transform;
			obj.transform.localScale = Vector3.one;
			obj.transform.localPosition = new Vector3(0, 0, -350);
			
			UIButtonMessage message = obj.transform.GetComponentInChildren<UIButtonMessage>();
			message.target = gameObject;
			message.functionName = "ShowHelp";
		});
	}

	void OnClickQuit()
	{
		// With unconfirmed bets the player is asked first and leaves only on button 1.
		if(CanConfirm)
		{
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", (layer) =>
			{
				Agree_Cancel_MsgBox box = layer.GetComponent<Agree_Cancel_MsgBox>();
				box.Init("arcade_g1_cancel");
				box.SetCallback(delegate(int btn) {
					if (btn == 1) {
						UISystem.Instance.Backward(gameObject);
					}
				});
			});
		}else
		{
			UISystem.Instance.Backward(this.gameObject);
		}
	}

	void OnAddToken()
	{	
		ResourceSystem.LoadAsync("GUI/PlayGround/AddTokenInterface", delegate(UnityEngine.Object prefab) {
			GameObject token = GameObject.Instantiate(prefab) as GameObject;
			token.transform.parent = gameObject.transform;
			token.transform.localScale = Vector3.one;
			token.transform.localPosition = new Vector3(0, 0, -50);
		});	
	}

	void OnMyRecords()
	{
		UISystem.Instance.CreateWindow("GUI/PlayGround/Roulette/RouletteMyRecords", new Color());
	}

	void OnClickRecords()
	{
		UISystem.Instance.CreateWindow("GUI/PlayGround/Roulette/RouletteRecords", delegate(UILayer layer) {
			layer.GetComponent<RouletteRecords>().SetParent(this);	
		}, new Color());
	}

	// fileds

	public float IdleTime = 15;			// 等待时间
	public float ResultTime = 6; 		// 游戏结果
	
	public int Width = 8;
	public int Height = 7;
	/// <summary>
	/// Filled by Init from Width and Height, so it is hidden from the inspector.
	/// </summary>
	[HideInInspector]
	public int[] Corner = new int[4];
	
	public bool CanBet
	{
		get
		{
			// m_bConfirmed is cleared only by BeginRound, so after Apply no bets are accepted for
			// the rest of the round.
			return m_eCurrState == Status.Stat_Open && !m_bConfirmed;
		}
	}
	
	public bool HasBet
	{
		get
		{
			return m_dictBetTable.Count > 0;
		}
	}
	
	public bool CanRepeat
	{
		get
		{
			return CanBet && m_dictLastBets != null && m_dictLastBets.Count > 0 && m_dictBetTable.Count == 0;
		}
	}
	
	public bool CanConfirm
	{
		get
		{
			return CanBet && m_dictBetTable.Count > 0; 
		}
	}
	
	private Status m_eCurrState = Status.Stat_OffLine;
	
	public StringIDLabel m_pobjTimeCounter;		// 本轮游戏剩余时间
	
	public StringIDLabel m_pobjHint;
	
	public UILabel m_pobjTokens;				// 当前代币

	/// <summary>
	/// Chip values, indexed by the panel's CurrentToken selection.
	/// </summary>
	private int[] m_szTokens = {10, 50, 100, 500};
	public int CurrToken
	{
		get
		{
			return m_szTokens[m_pobjBetPanel.CurrentToken];
		}
	}


	private	bool m_bConfirmed = false;					// 已发送确认
	private int m_nBetLimit = 0;						// 单局下注上限
	private int m_nRoundID = -1;						// 本局游戏ID
	private float m_fBeginTime = 0;						// "轮盘停止"倒计时
	private float m_fLockTime = 0;						// "停止下注"倒计时
	private float m_fRequestTime = 0;					// "请求结果"倒计时
	
	private JsonData m_pobjResult;						// 游戏结果
	private UIMessageBox m_pobjResultBox;				// 结果弹出框
	private UIMessageBox m_pobjConfirmBox;				// 确认弹出框

	public Dictionary<int, int> m_dictBetTable = new Dictionary<int, int>();
	/// <summary>
	/// Null until the first BeginRound, then the previous round's table, which Repeat copies.
	/// </summary>
	private Dictionary<int, int> m_dictLastBets = null;

	enum Status
	{
		Stat_OffLine,
		Stat_Open,
		Stat_Lock,
		Stat_WaitResult,		// 等待服务器响应而阻塞
		Stat_Result,
		Stat_Close,								// 轮盘已关闭
	}
	
	bool flag = true;
	
	public BetPanel Panel
	{
		get
		{
			return m_pobjBetPanel;
		}
	}
	protected BetPanel m_pobjBetPanel;
	
	public RouletteRoller Roller
	{
		get
		{
			return m_pobjRoller;
		}
	}
	protected RouletteRoller m_pobjRoller;
}
