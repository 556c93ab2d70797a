/*
 * Runs the ranked-battle lobby. It loads the opponents, the cooldown, the player's rank and the
 * price for extra attempts, then starts a fight against the selected opponent in a battle window.
 * After each fight it applies the returned experience and coins, restarts the cooldown, spends one
 * attempt and reloads the opponents on a win. Buying more attempts goes through a confirmation box
 * and a server call that updates the shared UserData counters. Each request starts the loading
 * screen, and its reply handler ends it with OnLoadOK.
 */
using UnityEngine;
using System;
using LitJson;

public class RankBattle : UILayer 
{
	public UIGrid m_objGrids;
	public GameObject m_objRankBattleTargetRecord;
	RankBattleTarget m_objSelectRecord;
	public TimeCountdown m_labelCDTime;
	public UILabel m_objMyRank;
	public UILabel m_objBattleCnt;
	
	string m_strCash;
	
	GameObject[] m_objRankRecords;
	
	// draggble panel
	private UIDraggablePanel m_objDraggablePanel;
	
	protected override void OnLoad(UISystem.Navigation op)
	{
		m_objDraggablePanel = m_objGrids.gameObject.transform.parent.GetComponent<UIDraggablePanel>();
		
		op.startLoading = true;
		GameServer.Instance.Request("arena.php?do=GetRankCompetitors", null, OnAckGetRankCompetitor);
	}
	
	void OnAckGetRankCompetitor(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if(res.NetError || !res.Success)
		{	
			UISystem.Instance.Backward(gameObject);
			return;
		}
		
		// destroy prev prefab instance
		if (m_objRankRecords != null)
		{
			for( int i = 0; i < m_objRankRecords.Length; i++)
			{
				// Destroy only takes effect at the end of the frame. The old rows are therefore
				// detached from the grid right away, so Reposition below does not lay them out
				// with the new ones.
				GameObject.Destroy (m_objRankRecords[i]);
			}
			m_objGrids.gameObject.transform.DetachChildren();
			m_objRankRecords = null;
		}
		
		m_objRankRecords = new GameObject[res.Data["Competitors"].Count];
		for(int i = 0; i < res.Data["Competitors"].Count; ++i)
		{
			m_objRankRecords[i] = GameObject.Instantiate(m_objRankBattleTargetRecord) as GameObject;
			m_objRankRecords[i].transform.parent = m_objGrids.transform;
			m_objRankRecords[i].transform.localPosition = new Vector3(0, 0, 0);
			m_objRankRecords[i].transform.localScale = Vector3.one;
			m_objRankRecords[i].name = i.ToString("000");
			m_objRankRecords[i].GetComponent<RankBattleTarget>().Init(res.Data["Competitors"][i], this.gameObject, "RankBattle");
			// Init show first competitor detail
			if( i == 0 )
			{
				m_objRankRecords[i].GetComponent<RankBattleTarget>().OnClickRecord();
			}
		}
		
		m_objGrids.Reposition();
		
		int NowCountdown = int.Parse(res.Data["Countdown"].ToString());
		m_labelCDTime.setTime(NowCountdown);
		
		// The cash value is kept as text and used only as the format argument of the buy-attempts
		// dialog.
		m_strCash = res.Data["Cash"].ToString();
		m_objMyRank.text = res.Data["Rank"].ToString();
		// The attempt count comes from the shared UserData, not from this reply, so local changes
		// to it survive reloads of the list.
		m_objBattleCnt.text = UserData.Instance.Info.RankTimes.ToString();
		
		// The scroll reset is deferred through NextTick, so it runs after this handler rather than
		// while the rows are being built.
		GameClient.Instance.NextTick(ListRefresh);
		
		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterRankBattleInterface);
	}
	
	void ListRefresh()
	{
		m_objDraggablePanel.ResetPosition();
		m_objGrids.Reposition();
	}
	
	public void SelectRecord(RankBattleTarget obj)
	{
		if(obj == m_objSelectRecord)
		{
			return;
		}
		if(m_objSelectRecord != null)
		{
			m_objSelectRecord.Cancel();	
		}
		
		m_objSelectRecord = obj;
	}
	
	void OnClickFight()
	{
		// Get Select Rank Competitor
		if(m_objSelectRecord == null)
		{		
			return;
		}
		
		// Check Attack Cd Time, if not show messagebox
		if(m_labelCDTime.NowTime > 0)
		{
			GameClient.Instance.PopGeneralMessageBox("bossLineupCdTip",string.Empty);
			return;
		}
		
		// Create Battle Scene
		UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", 
		delegate (UILayer layer) 
		{
			BattleGroundBase battle = layer.GetComponent<BattleGroundBase>();
			// The chosen opponent's rank is passed to the battle, and the result comes back
			// through OnBattleResult.
			battle.StartRankBattle(OnBattleResult, m_objSelectRecord.GetRank());
		});
	}
	
	void OnAckRankBattle(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if(res.NetError || !res.Success)
		{
			return;
		}
	}
	
	void OnBattleResult(bool bWin, JsonData result)
	{
		// A null result skips everything, including the cooldown and attempt updates.
		if(result == null)
			return;
		
		//Set Attack Cd Timer, Attack Count - 1
		if( m_labelCDTime.NowTime <= 0 )
		{
			m_labelCDTime.setTime(10 * 60);
			if( UserData.Instance.Info.RankTimes > 0 )
			{
				--UserData.Instance.Info.RankTimes;
				m_objBattleCnt.text = UserData.Instance.Info.RankTimes.ToString();
			}
		}
		
		if(result.Contains("User") && result.Contains("Award"))
		{
			// A level-up reloads the whole user profile. The experience fields are overwritten
			// with the server's values, while coins are added to the current total.
			if(int.Parse(result["User"]["Level"].ToString()) > UserData.Instance.Info.Level)
			{
				UserData.Instance.RequestUserInfo();
			}
			
			UserData.Instance.Info.Exp = int.Parse(result["User"]["Exp"].ToString());
			UserData.Instance.Info.PrevExp = int.Parse(result["User"]["PrevExp"].ToString());
			int result_next_exp = 0;
            // A NextExp that is not a number leaves 0.
            int.TryParse(result["User"]["NextExp"].ToString(),out result_next_exp);
			UserData.Instance.Info.NextExp = result_next_exp;
			UserData.Instance.Info.Coins += int.Parse(result["Award"]["Coins"].ToString());
		}
		
		// Refresh Rank Data
		if(bWin)
		{
			UISystem.Instance.StartLoading(gameObject);
			GameServer.Instance.Request("arena.php?do=GetRankCompetitors", null, OnAckGetRankCompetitor);
		}
	}
	
	void OnClickRank()
	{
		UISystem.Instance.CreateWindow("GUI/Arena/RankBattle/RankInterface");
	}
	
	void OnClickRecord()
	{
		UISystem.Instance.CreateWindow("GUI/Arena/RankBattle/BattleRecordsInterface");
	}
	
	void OnBuyTime()
	{
		// The remaining cooldown is sent along with the purchase request.
		UserData.Instance.RequestBuyTime(UserData.ECoolTimeType.RankBattle, m_labelCDTime.NowTime);
	}
	
	void OnBuyRankBattleTime(GameServer.Response res)
	{
		if(res.Success)
		{
			m_labelCDTime.setTime(0);
			// The reply's "Cash" field is taken as the amount spent and subtracted.
			UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
		}
	}
	
	void OnClickAddCnt()
	{
		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox", 
        delegate (UIMessageBox layer)
        {
            Agree_Cancel_Buy_MsgBox trainMsg = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
			// The dialog shows the price read from the competitor reply.
			trainMsg.Init("addChallengeNum",new string[] { m_strCash });
            trainMsg.SetCallback(MessageBoxCallback);
        });
	}
	
	void MessageBoxCallback(int ret)
	{
		// A value of 1 means the player confirmed; any other value does nothing.
		if(ret == 1)
		{
			UISystem.Instance.StartLoading(gameObject);
			GameServer.Instance.Request("arena.php?do=BuyRankTime", null, OnAckBuyRankTimes);
		}
	}
	
	// Buy Rank Times
	void OnAckBuyRankTimes(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if(res.NetError || !res.Success)
		{
			return;
		}
		// On success one attempt is added, and the reply's "Cash" is subtracted as the cost.
		UserData.Instance.Info.RankTimes++;
		m_objBattleCnt.text = UserData.Instance.Info.RankTimes.ToString();
		
		UserData.Instance.Info.Cash -= int.Parse(res.Data["Cash"].ToString());
	}
	
	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}
}
