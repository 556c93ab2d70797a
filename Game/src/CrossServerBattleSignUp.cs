/*
 * Drives the cross-server battle sign-up screen from one status request. OnLoad and OnRefresh both
 * fetch the activity's team info, and OnGetStatus routes on the returned openStatus code to show
 * or hide the sign-up button, status label, team panel and bet button. The countdown widget calls
 * TimeOver when it ends, which repeats the request so the screen follows the activity's phases.
 * The parsed response is stored in UserData.Instance.CrossServer, and the bet flow later reads the
 * battle type and id from there. The team info is kept in m_JsTeamInfo so the bet window can be
 * given it.
 */
using UnityEngine;
using System;
using LitJson;

public class CrossServerBattleSignUp : UILayer
{
	public GameObject m_btnBet;
	public GameObject m_btnSignUp;
	public UILabel m_teamServer1;
	public UILabel m_teamServerName1;
	public UILabel m_teamServer2;
	public UILabel m_teamServerName2;
	public TimeCountdown m_time;
	public StringIDLabel m_TimeCountHint;
	public GameObject m_objTeamInfo;
	public StringIDLabel m_strlabelStatus;
	
	/// <summary>
	/// Holds the teamInfo node from the last response that carried one. It stays null until such a
	/// response arrives, and it is handed to the bet window as-is.
	/// </summary>
	public JsonData m_JsTeamInfo;
	
	protected override void OnLoad (UISystem.Navigation op)
	{
		// On first load the navigation op starts the loading indicator. On refresh it is started
		// explicitly, and every exit path of OnGetStatus ends it with OnLoadOK.
		op.startLoading = true;
		GameServer.Instance.Request("crossServerBattle.php?do=GetActTeamInfo",null,new Action<GameServer.Response>(OnGetStatus));
	}
	protected override void OnRefresh (UISystem.Navigation op)
	{
		UISystem.Instance.StartLoading(gameObject);
		GameServer.Instance.Request("crossServerBattle.php?do=GetActTeamInfo",null,new Action<GameServer.Response>(OnGetStatus));
	}

	void OnGetStatus(GameServer.Response res)
	{
		// A failed or network-errored request closes this screen rather than showing stale
		// buttons.
		if(!res.Success || res.NetError)
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}
		m_strlabelStatus.gameObject.SetActive(false);
		// Status "0" means the player cannot take part. The layer is closed, and a message box
		// explains why.
		if(res.Data["actTeamInfo"]["actStatus"]["openStatus"].ToString() == "0")
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
			                                   {
				Alpha_MsgBox Msg = layer.GetComponent<Alpha_MsgBox>();
				Msg.Init("bunengcanjiakuafuzhan","dialog_sclose");
				//show lable:当前不能参加跨服战
			});
			
			return;
		}
		// Status "1" and "5" use the same layout: only the status label is shown, and the
		// countdown callback is cleared so no further auto-refresh happens.
		if(res.Data["actTeamInfo"]["actStatus"]["openStatus"].ToString() == "1")
		{
			UISystem.Instance.OnLoadOK(gameObject);
			m_btnSignUp.SetActive(false);
			m_strlabelStatus.gameObject.SetActive(true);
			m_objTeamInfo.SetActive(false);
			m_btnBet.SetActive(false);
			m_time.SetCallback(null);
			return;
		}
		// The response is stored before the level check because OpenLevel is read from it, and the
		// bet flow later reads the battle type and id from it. OpenLevel must parse as an int.
		UserData.Instance.CrossServer = new CrossServerInfo(res.Data);
		if(UserData.Instance.Info.Level < int.Parse(UserData.Instance.CrossServer.OpenLevel()))
		{

			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", (UIMessageBox layer) =>
			                                   {
				Alpha_MsgBox Msg = layer.GetComponent<Alpha_MsgBox>();
				Msg.Init("bunengcanjiakuafuzhan","dialog_sclose");
				//show lable:当前不能参加跨服战
			});
			return;
		}
		// A non-negative countDown restarts the timer, and its expiry calls TimeOver to re-request
		// the status. Status "4" below clears this callback again, so in that phase the timer only
		// counts down.
		if(res.Data["actTeamInfo"]["actStatus"].Contains("countDown") && int.Parse(res.Data["actTeamInfo"]["actStatus"]["countDown"].ToString()) >= 0)
		{
			m_time.setTime(int.Parse(res.Data["actTeamInfo"]["actStatus"]["countDown"].ToString()));
			m_time.SetCallback(new TimeCountdown.TimeCallback(TimeOver));
		}
		// Status "2", "3" and "4" do not return, so they go on to the team-info and bet-button
		// handling below. As a result, the team panel can be re-shown or re-hidden after these
		// branches run.
		if(res.Data["actTeamInfo"]["actStatus"]["openStatus"].ToString() == "2")
		{
			m_btnSignUp.SetActive(false);
			m_strlabelStatus.gameObject.SetActive(true);
			m_objTeamInfo.SetActive(false);
		}
		if(res.Data["actTeamInfo"]["actStatus"]["openStatus"].ToString() == "3")
		{
			m_btnSignUp.SetActive(true);
		}
		if(res.Data["actTeamInfo"]["actStatus"]["openStatus"].ToString() == "4")
		{
			m_TimeCountHint.stringID = "zhandoudaojishi";
			m_btnSignUp.SetActive(true);
			m_strlabelStatus.gameObject.SetActive(false);
			m_objTeamInfo.SetActive(true);
			m_time.SetCallback(null);
		}
		if(res.Data["actTeamInfo"]["actStatus"]["openStatus"].ToString()  == "5")
		{
			UISystem.Instance.OnLoadOK(gameObject);
			m_btnSignUp.SetActive(false);
			m_strlabelStatus.gameObject.SetActive(true);
			m_objTeamInfo.SetActive(false);
			m_btnBet.SetActive(false);
			m_time.SetCallback(null);
			return;
		}
		// Without teamInfo the panel is hidden even in status "4", and m_JsTeamInfo keeps its
		// previous value.
		if(!res.Data["actTeamInfo"]["actStatus"].Contains("teamInfo"))
		{
			m_objTeamInfo.SetActive(false);
		}
		else
		{
			m_teamServer1.text = res.Data["actTeamInfo"]["actStatus"]["teamInfo"]["BlueTeam"]["Server"].ToString();
			m_teamServerName1.text = res.Data["actTeamInfo"]["actStatus"]["teamInfo"]["BlueTeam"]["ServerName"].ToString();
			
			m_teamServer2.text = res.Data["actTeamInfo"]["actStatus"]["teamInfo"]["RedTeam"]["Server"].ToString();
			m_teamServerName2.text = res.Data["actTeamInfo"]["actStatus"]["teamInfo"]["RedTeam"]["ServerName"].ToString();

			m_objTeamInfo.SetActive(true);
			
			m_JsTeamInfo = res.Data["actTeamInfo"]["actStatus"]["teamInfo"];
		}
		// Betting needs both the server flag betStatus "1" and a battle id on the stored
		// CrossServer data.
		if(res.Data["actTeamInfo"]["betStatus"].ToString() == "1" && UserData.Instance.CrossServer.GetBattleId() != null)
		{
			m_btnBet.SetActive(true);
		}
		else
		{
			m_btnBet.SetActive(false);
		}
		UISystem.Instance.OnLoadOK(gameObject);
	}
	
	void TimeOver()
	{
		// Passes a null op, so a refresh triggered by the timer takes the same path as a manual
		// refresh.
		OnRefresh(null);
	}
	void OnClickSignUp()
	{
		UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossServerBattleMap",(UILayer layer) =>
		   {
			
		});
	}
	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}
	void OnClickRule()
	{
		ResourceSystem.LoadAsync("GUI/CrossServerBattle/CrossServerRule",(UnityEngine.Object prefab) =>
		                         {
			GameObject obj = UnityEngine.Object.Instantiate(prefab) as GameObject;
			obj.transform.parent = gameObject.transform;
			obj.transform.localScale = Vector3.one;
			// The rule popup is parented under this layer at unit scale with a z offset of -100
			// from the layer.
			obj.transform.localPosition = new Vector3(0.0f,0.0f,-100.0f);
		});
	}
	void OnClickProcess()
	{
		UISystem.Instance.CreateWindow("GUI/CrossServerBattle/ProcessImterface",(UILayer layer) =>
		                               {
			
		});
	}
	void OnClickBet()
	{
		WWWForm form = new WWWForm();
		// Both the battle type and the id are required form fields, so the odds request is not
		// sent if either is missing.
		if(UserData.Instance.CrossServer.GetBattleType() == null)
		{
			return;
		}
		if(UserData.Instance.CrossServer.GetBattleId() == null)
		{
			return;
		}
		form.AddField ("Type", UserData.Instance.CrossServer.GetBattleType());
		form.AddField("BattleId",UserData.Instance.CrossServer.GetBattleId());
		
		UISystem.Instance.StartLoading(null);
		
		GameServer.Instance.Request("bet.php?do=GetOdds", form, new Action<GameServer.Response>(OnGetOdds));
       
	}
	void OnGetOdds(GameServer.Response res)
	{
		// Loading ends before the result is checked. On failure this whole screen is closed, not
		// just the bet attempt.
		UISystem.Instance.OnLoadOK(gameObject);
		if(!res.Success || res.NetError)
		{
			UISystem.Instance.Backward(gameObject);
			return;
		}
		UISystem.Instance.CreateWindow("GUI/CrossServerBattle/BetInterface",(UILayer layer) =>
		                               {
			// The bet window receives the odds data together with the team info saved by the last
			// status response.
			layer.GetComponent<BetInterface>().Init(UserData.Instance.CrossServer.GetBattleType()
				                                    ,UserData.Instance.CrossServer.GetBattleId(),res.Data,m_JsTeamInfo);
		});
	}
}
