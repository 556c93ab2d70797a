/*
 * Drives the cross-server battle map screen. On load it registers one station per map texture,
 * asks the battle server to join the player's camp, then fetches map info and switches panels to
 * match the activity status it returns. The map-info response and the string-content handlers for
 * map changes, attacks and notices all update the same state: the station dictionary, the red and
 * blue stone labels and the honor label, and each redraws the stone bars and buff icons from it.
 * Pop-up hints are shown one at a time, with later ones queued and drained by Update. The fullsize
 * toggle switches the map between a fitted scale and a draggable double scale centred on the
 * hero's station.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LitJson;

public class CrossServerBattleMap : UILayer
{
	public StringIDLabel m_strlabelTimeHint;
	
	public UILabel m_RedTeamServer;
	public UILabel m_BlueTeamServer;
	
	public GameObject m_objR;
	public GameObject m_objB;
	
	public GameObject m_objAnchor;
	public GameObject m_objBk;
	
	public GameObject m_objmapParent;
	public CrossServerFactionHero m_pobjHero;
	public CrossServerFactionMapPointer m_pobjPointer;
	public UILabel m_labelStribe;
	public UILabel m_labelAlliance;
	public UILabel m_labelHonor;
	
	/// <summary>
	/// Both arrays hold 21 entries. The parent of each texture becomes a station in OnLoad, and
	/// OnFactionMapChanged reads label i from the i-th entry of the server's mapPoints, so the two
	/// lists must be in the same order.
	/// </summary>
	public UILabel[] m_labelMaps = new UILabel[21];
	public UITexture[] m_texMaps = new UITexture[21];
	
	public TimeCountdown m_time0;
	public TimeCountdown m_time1;
	public TimeCountdown m_timeHide;
	
	public UISprite m_pobjFullsizeButton;
	public GameObject m_pobjBuffAttack;
	public GameObject m_pobjBuffHeal;
	public GameObject m_pobjBuffCompanion;
	public UIGrid m_pobjBuffGrid;
	
	/// <summary>
	/// Set in OnLoad so other components can reach the open map screen.
	/// </summary>
	public static CrossServerBattleMap Current { get; private set; }
	
	/// <summary>
	/// Keyed by the numeric station ID as a string without leading zeros. The ID comes from each
	/// station GameObject's name in OnLoad.
	/// </summary>
	private Dictionary<string, CrossServerStation> m_dictStations = new Dictionary<string, CrossServerStation>();
	private JsonData m_JsMapsInfo;
	public string m_strCampName;
	private float m_fCollectCD;
	private bool m_bFullsized;
	private Vector3 m_vec3CachedScale;
	private UIDraggablePanel m_pobjDragPanel;
	
	/// <summary>
	/// The dictionary indexer throws if the hero reports a station that was never registered in
	/// OnLoad.
	/// </summary>
	public CrossServerStation HeroStation {
		get {
			return m_dictStations[m_pobjHero.Station];
		}
	}
	
	/// <summary>
	/// Becomes true only after the first successful map-info response. OnFactionMapChanged ignores
	/// updates until then.
	/// </summary>
	public bool isInited { get ; protected set; }
	
	public UILabel m_strLabelResult;
	
	public GameObject m_objEffect;
	public GameObject m_obj1_Collect;
	public GameObject m_obj1_Rule;
	public GameObject m_obj1_Rank;
	public GameObject m_obj2_Prop;
	public GameObject m_obj2_Award;
	public GameObject m_obj3_Rank;
	public GameObject m_obj3_Records;
	public GameObject m_objPowerBattleEnterHint;
	
	/// <summary>
	/// Total width shared by the blue and red stone bars in UpdateStoneCount. The two bar widths
	/// always add up to about this value.
	/// </summary>
	private int m_energy = 226;

	/// <summary>
	/// Queued hints waiting for the current one to close. A one-element list is a plain notice; a
	/// two-element list holds a text and a stone change.
	/// </summary>
	private List<List<string>> m_hintList = new List<List<string>>();
	public bool Fullsize {
		get {
			return m_bFullsized;
		}
		// The cached scale is the map parent's scale saved in OnLoad, so its z, and its y when not
		// fullsize, always come from that original value.
		set {
			m_bFullsized = value;
			var cachedScale = m_vec3CachedScale;
			if (value) {
				cachedScale.x = cachedScale.y = 2;
			} else {
				var anchorPos = m_objAnchor.transform.localPosition;
				// Fitted width is the anchor's x divided by the background width. For example, an
				// anchor at 500 and a background 1000 wide give a scale of 0.5.
				cachedScale.x = anchorPos.x * 1f / m_objBk.transform.localScale.x;
			}
			m_objmapParent.transform.localScale = cachedScale;
			
			if (!value) {
				// 回复坐标
				m_pobjDragPanel.ResetPosition();
				m_pobjFullsizeButton.spriteName = "max";
			} else {
				m_pobjFullsizeButton.spriteName = "min";
				// Centring on the hero is deferred to the next tick, after the new scale has been
				// applied above. Dragging is enabled only in fullsize.
				GameClient.Instance.NextTick(() => {
					var pos = GetRelativeOffset(HeroStation);
					m_pobjDragPanel.SetDragAmount(pos.x, pos.y, false);
				});
			}
			m_pobjDragPanel.enabled = value;
			
		
		}
	}
	/// <summary>
	/// Turns a station's local position into a 0..1 drag fraction across the background, assuming
	/// the background is centred on the origin. y is flipped so that the top is 0. Example: a width
	/// of 1000, a height of 800 and a position of (250,100) give x=(250+500)/1000=0.75 and
	/// y=(400-100)/800=0.375.
	/// </summary>
	public Vector2 GetRelativeOffset(CrossServerStation station) {
		Debug.Log(station.Data["name"]);
		var pos = station.gameObject.transform.localPosition;
		var width = m_objBk.transform.localScale.x;
		var height = m_objBk.transform.localScale.y;
		var posAll = new Vector2(pos.x + width / 2, height / 2 - pos.y);
		posAll.x = posAll.x / width;
		posAll.y = posAll.y / height;
		return posAll;
		
	}
	protected override void OnLoad (UISystem.Navigation op)
	{
		Current = this;
		op.startLoading = true;
		
		var form = new WWWForm();
		// Without the cross-server sign and time, no request can be signed, so the screen finishes
		// loading and goes back at once.
		if (UserData.Instance.CrossServer.GetSign() == null
			|| UserData.Instance.CrossServer.Gettime() == null) 
		{
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}
		form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
		form.AddField("Domain", GameClient.Instance.m_strHost);
		form.AddField("Time", UserData.Instance.CrossServer.Gettime() );	
		form.AddField ("Uid", UserData.Instance.Info.UID);
		// 取回跨服阵营数据
		GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() +"crossServerBattle.php?do=JoinCrossServerBattle", form, OnGetBasicInfo);
		m_vec3CachedScale = m_objmapParent.transform.localScale;
		m_pobjDragPanel = NGUITools.FindInParents<UIDraggablePanel>(m_objmapParent);
		// Stations are registered in the same call that issues the join request; both response
		// handlers look them up here. Each station object's name must parse as an int, so "09"
		// becomes ID "9". A duplicate name makes Dictionary.Add throw.
		for (int i = 0; i < m_texMaps.Length; i++) {
			var objStation = m_texMaps[i].transform.parent.gameObject;
			var script = objStation.AddComponent<CrossServerStation>();
			script.ID = int.Parse(objStation.name).ToString();

			script.Index = i;
			m_dictStations.Add(script.ID, script);
		}
		m_pobjPointer.gameObject.SetActive(false);
	}
	
	protected override void OnRefresh (UISystem.Navigation op)
	{
		GetMapInfo();
	}
	
	protected override void OnHide (UISystem.Navigation op)
	{
		ChatUI.Shutdown();	// 关闭心跳包,每次OnHide需要关闭聊天通道.		
	}
	
	private void OnDestroy()
	{
		// 跳出跨服战
		// 关闭心跳包
		ChatUI.Shutdown();
		ChatServer.CloseCrossServer();
	}
	
	/// <summary>
	/// Handles the join response. It records the player's camp, starts cross-server chat on the
	/// battle server's host and port, fills the team server names, and then chains into GetMapInfo.
	/// </summary>
	private void OnGetBasicInfo(GameServer.Response res)
	{
		if (!res.Success || res.NetError) {
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			GameClient.Instance.PopGeneralMessageBox(string.Empty, res.ErrorMessage);
			return;
		}
		UserData.Instance.MyCrossServerFaction = res.Data["campId"].ToString();
		string strServerIP = res.Data["teamInfo"]["BattleServer"]["Domain"].ToString();
		int iPort = int.Parse(res.Data["teamInfo"]["BattleServer"]["Port"].ToString());
		
		// 仅当跨服和长链接不在一个服务器的时候进入跨服模式
		if (strServerIP != UserPassportData.GameServerIP && strServerIP != UserPassportData.ChatIP || iPort.ToString() != UserPassportData.ChatPort) {
			ChatServer.CrossServer.isCrossStandalone = true;
		} else {
			ChatServer.CrossServer.isCrossStandalone = false;
		}
		
		ChatServer.CrossServer.StartWorkCrossChat(strServerIP, iPort);
		
		m_strCampName = res.Data["joinCamp"].ToString();
		
		ChatServer.Instance.EnterFactionChannel();
		if (res.Data.Contains("teamInfo"))
		{
			m_RedTeamServer.text = res.Data["teamInfo"]["RedTeam"]["Server"].ToString();
			m_BlueTeamServer.text = res.Data["teamInfo"]["BlueTeam"]["Server"].ToString();
		}
		GetMapInfo();
	}
	
	/// <summary>
	/// Sends the same signed form as the join request. OnGetMapInfo handles the reply. The phase-3
	/// countdown also calls this as its callback.
	/// </summary>
	public void GetMapInfo()
	{
		UISystem.Instance.StartLoading(gameObject);
		var form = new WWWForm();
		form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
		form.AddField("Domain", GameClient.Instance.m_strHost);
		form.AddField("Time", UserData.Instance.CrossServer.Gettime() );	
		form.AddField("Uid", UserData.Instance.Info.UID);
		GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetMapInfo", form, OnGetMapInfo);
	}
	
	private void SignUpTimeOver()
	{
		UISystem.Instance.StartLoading(gameObject);
		var form = new WWWForm();
		form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
		form.AddField("Domain", GameClient.Instance.m_strHost);
		form.AddField("Time", UserData.Instance.CrossServer.Gettime() );	
		form.AddField("Uid", UserData.Instance.Info.UID);
		GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=GetMapInfo", form, OnGetMapInfo);
	}
	/// <summary>
	/// Plays the win effect under m_objEffect. When the effect ends, it shows the result panel with
	/// the server name of the side with more stones. A tie goes to red, because blue must be
	/// strictly greater.
	/// </summary>
	private void GameOver()
	{
		Effect.Create("LegionBattle/fx_legionbattle_win", (Effect effect) => {
			effect.transform.parent = m_objEffect.transform;
			effect.transform.localScale = Vector3.one;
			effect.transform.localPosition = new Vector3(0, 0, -60);
			effect.SetCallback(() => {
				m_strLabelResult.gameObject.transform.parent.gameObject.SetActive(true);
				if (int.Parse(m_labelAlliance.text) > int.Parse(m_labelStribe.text)) {
					m_strLabelResult.text = m_BlueTeamServer.text;
				} else {
					m_strLabelResult.text = m_RedTeamServer.text;
				}
			});
			
		});
	}
	/// <summary>
	/// Rebuilds the whole screen from a map-info response. Fullsize is reset to the fitted view
	/// first. The stone counts and bars are refreshed next, then panels are switched by openStatus.
	/// After that, stations, buffs, timers, the hero and the honor label are filled in.
	/// </summary>
	private void OnGetMapInfo(GameServer.Response res)
	{
		UISystem.Instance.OnLoadOK(gameObject);
		if (!res.Success || res.NetError) {
			UISystem.Instance.Backward(gameObject);
			GameClient.Instance.PopGeneralMessageBox(string.Empty, res.ErrorMessage);
			return;
		}
		Fullsize = false;
		m_labelStribe.text = res.Data["mapInfo"]["stoneCnt"]["redForce"].ToString();
		m_labelAlliance.text = res.Data["mapInfo"]["stoneCnt"]["blueForce"].ToString();
		
		UpdateStoneCount();
		
		// Status "3" is the sign-up countdown. Its timer refreshes map info when it expires, and
		// the enter hint is shown so that the collect button opens the rules.
		if (res.Data["mapInfo"]["actStatus"]["openStatus"].ToString() == "3") {
			m_strlabelTimeHint.stringID = "applyTime"; //"报名倒计时";
			m_obj1_Collect.SetActive(false);
			m_obj1_Rank.SetActive(false);
			m_obj1_Rule.SetActive(true);
			m_obj2_Prop.SetActive(true);
			m_obj2_Award.SetActive(false);
			m_obj3_Rank.SetActive(false);
			m_obj3_Records.SetActive(false);
			m_obj3_Records.gameObject.transform.parent.gameObject.SetActive(false);
			m_objPowerBattleEnterHint.SetActive(true);
			
			m_time0.SetCallback(GetMapInfo);
		} else if (res.Data["mapInfo"]["actStatus"]["openStatus"].ToString() == "4") {
			m_obj1_Collect.SetActive(true);
			m_obj1_Rank.SetActive(false);
			m_obj1_Rule.SetActive(false);
			m_obj2_Prop.SetActive(true);
			m_obj2_Award.SetActive(false);
			m_obj3_Rank.SetActive(true);
			m_obj3_Records.SetActive(false);
			m_obj3_Records.gameObject.transform.parent.gameObject.SetActive(true);
			m_strlabelTimeHint.stringID = "kuafuzhanshijian";
			m_objPowerBattleEnterHint.SetActive(false);
			m_time0.SetCallback(GameOver);
		} else if (res.Data["mapInfo"]["actStatus"]["openStatus"].ToString() == "5") {
			m_obj1_Collect.SetActive(false);
			m_obj1_Rank.SetActive(true);
			m_obj1_Rule.SetActive(false);
			m_obj2_Prop.SetActive(false);
			m_obj2_Award.SetActive(true);
			m_obj3_Rank.SetActive(false);
			m_obj3_Records.SetActive(true);
			m_obj3_Records.gameObject.transform.parent.gameObject.SetActive(true);
			m_strlabelTimeHint.stringID = "overTime";
			m_objPowerBattleEnterHint.SetActive(false);
			m_time0.SetCallback(null);
		} else {
			UISystem.Instance.OnLoadOK(gameObject);
			UISystem.Instance.Backward(gameObject);
			return;
		}
		// While this timer is above zero, stations show their user counts as a "(n)" suffix.
		// HideTOver strips the suffix when it runs out.
		m_timeHide.setTime(int.Parse(res.Data["mapInfo"]["userInfo"]["mapPropExpire"].ToString()));
		m_timeHide.SetCallback(HideTOver);
		if (res.Data["mapInfo"]["actStatus"].Contains("countDown")) {
			m_time0.setTime( int.Parse( res.Data["mapInfo"]["actStatus"]["countDown"].ToString()));
		}
		m_JsMapsInfo = res.Data["mapInfo"]["mapPoints"];
		for (int i = 0; i < res.Data["mapInfo"]["mapPoints"].Count; ++i) {
			var stationID = res.Data["mapInfo"]["mapPoints"][i]["point"].ToString();
			CrossServerStation station;
			// Points from the server with no matching station object are skipped.
			if (!m_dictStations.TryGetValue(stationID, out station))
				continue;
			station.Init(res.Data["mapInfo"]["mapPoints"][i]);
			if (m_timeHide.NowTime > 0) {
				station.AddCount();
			}
		}
		UpdateStatus(res.Data["mapInfo"]);
		
		m_time1.setTime(int.Parse(res.Data["mapInfo"]["cdTime"]["collectCD"].ToString()));
		m_pobjHero.Init(res.Data["mapInfo"]["userInfo"]);
		m_pobjHero.CD = int.Parse(res.Data["mapInfo"]["cdTime"]["moveCD"].ToString());
		m_labelHonor.text = res.Data["mapInfo"]["userInfo"]["stone"].ToString();
		CrossServerStation.UnSelected();
		isInited = true;
	}
	
	/// <summary>
	/// Keeps only the text before the first '(' on each label. For example, "Fort(12)" becomes
	/// "Fort".
	/// </summary>
	void HideTOver() {
		for (int i = 0; i < m_labelMaps.Length; ++i) {
			m_labelMaps[i].text = m_labelMaps[i].text.Split(new char[]{'(' })[0];
		}
	}
	
	/// <summary>
	/// Applies a JSON map-change message: it updates the stone counts, bars and station status.
	/// While the count timer runs, it rewrites each label's "(n)" suffix. This needs at least 21
	/// mapPoints, in label order.
	/// </summary>
	private void OnFactionMapChanged(string content)
	{
		if (!isInited)
			return;
		
		JsonData data = JsonMapper.ToObject(content);
		m_labelStribe.text = data["stoneCnt"]["redForce"].ToString();
		m_labelAlliance.text = data["stoneCnt"]["blueForce"].ToString();
		
		UpdateStoneCount();
		
		UpdateStatus(data);
		if (m_timeHide.NowTime > 0) {
			for (int i = 0; i < m_labelMaps.Length; ++i) {
				var strs = m_labelMaps[i].text.Split(new char[] {'('});
				m_labelMaps[i].text = strs[0] + "(" + data["mapPoints"][i]["userCnt"].ToString() + ")";
			}
		}
	}
	
	/// <summary>
	/// Updates every known station from mapPoints. It counts stations not of type "1" whose status
	/// equals the player's faction. Any such station with status "0" clears bOpen. Stations "9" and
	/// "13" show the attack and heal buffs when the player's faction holds them.
	/// </summary>
	private void UpdateStatus(JsonData data)
	{
		if (data.Contains("mapPoints") && data["mapPoints"] != null) {
			int count = 0;
			bool bOpen = true;
			for (int i = 0; i < data["mapPoints"].Count; ++i) {
				var strPoint = data["mapPoints"][i]["point"].ToString();
				if (m_dictStations.ContainsKey(strPoint)) {
					CrossServerStation station = m_dictStations[strPoint];
					station.OnChange(data["mapPoints"][i]);
					if (station.Type != "1" && station.Status == UserData.Instance.MyCrossServerFaction) {
						count++;
					}
					if (station.Type != "1" && station.Status == "0") {
						bOpen = false;
					}
					if (station.ID == "9") {
						if (station.Status == UserData.Instance.MyCrossServerFaction) {
							m_pobjBuffAttack.SetActive(true);
						} else {
							m_pobjBuffAttack.SetActive(false);
						}
					}
					if (station.ID == "13") {
						if (station.Status == UserData.Instance.MyCrossServerFaction) {
							m_pobjBuffHeal.SetActive(true);
						} else {
							m_pobjBuffHeal.SetActive(false);
						}
					}
				}
			}
			// Example: with no type-other-than-"1" station at status "0" and 4 of them held by the
			// player, the companion buff shows. With 6 held, or any one at "0", it hides.
			if (bOpen && count <= 5) {
				m_pobjBuffCompanion.SetActive(true);
			} else {
				m_pobjBuffCompanion.SetActive(false);
			}
			m_pobjBuffGrid.Reposition();
		}
	}
	
	/// <summary>
	/// Handles a battle message. If the hero's point changed, the hero moves there. HP, honor and
	/// move cooldown are updated from the optional keys. Then a win or loss hint is built. isWin,
	/// stone and opponent must be present.
	/// </summary>
	private void OnCrossServerBattleUnderAttack(string content)
	{
		JsonData data = JsonMapper.ToObject(content);
		if (data.Contains("point") && data["point"].ToString() != HeroStation.ID) {
			m_pobjHero.MoveTo(m_dictStations[data["point"].ToString()], null);
			CrossServerStation.UnSelected();
		}
		
		
		if (data.Contains("userHpRatio")) {
			m_pobjHero.SetHP(float.Parse(data["userHpRatio"].ToString()), float.Parse(data["cardHpRatio"].ToString()));
		}
		
		if (data.Contains("achievePoint")) {
			m_labelHonor.text = (int.Parse(m_labelHonor.text) + int.Parse(data["achievePoint"].ToString())).ToString();
		}
		if (data.Contains("collectStone")) {
			m_labelHonor.text = (int.Parse(m_labelHonor.text) + int.Parse(data["collectStone"].ToString())).ToString();
		}
		
		if (data.Contains("moveCD")) {
			m_pobjHero.CD = int.Parse(data["moveCD"].ToString());
		}
		string str;
		string stone;
		if (data["isWin"].Equals((JsonData)1)) {
			str = LanguageSystem.Instance.IDTable.GetUIString("youWin");
			// The change is measured against the label after the achievePoint and collectStone
			// additions above. Example: label 100 plus collectStone 10 gives 110; a win with stone
			// 130 shows "20", and a loss with stone 90 shows "-20".
			stone = (int.Parse(data["stone"].ToString()) - int.Parse(m_labelHonor.text)).ToString();

		} else {
			str = LanguageSystem.Instance.IDTable.GetUIString("youLost");
			stone = "-" + (int.Parse(m_labelHonor.text) - int.Parse(data["stone"].ToString())).ToString();

		}
		m_labelHonor.text = data["stone"].ToString();
		str = Common.FillString(str, data["opponent"].ToString());
		CreateHint(str, stone);
		
	}
	
	private void OnFactionNotice(string content)
	{
		CreateHint(content);
	}
	
	
	/// <summary>
	/// Splits m_energy between the blue and red bars in proportion to their stones, using integer
	/// division. Example: blue 30 and red 70 give 226*30/100=67 and 226*70/100=158. Both zero gives
	/// 113 each. One zero gives that side width 1 and the other 225, which keeps the proportional
	/// branch from dividing by zero.
	/// </summary>
	private void UpdateStoneCount()
	{
		if ((int.Parse(m_labelAlliance.text) == 0||int.Parse(m_labelStribe.text) == 0)) 
		{
			if (int.Parse(m_labelAlliance.text) == 0 && int.Parse(m_labelStribe.text) == 0) {
				m_objB.transform.localScale = new Vector3(m_energy/2, m_objB.transform.localScale.y, m_objB.transform.localScale.z);
				m_objR.transform.localScale = new Vector3(m_energy/2, m_objR.transform.localScale.y, m_objR.transform.localScale.z);
			} else if (int.Parse(m_labelAlliance.text) == 0) {
				m_objB.transform.localScale = new Vector3(1, m_objB.transform.localScale.y, m_objB.transform.localScale.z);
				m_objR.transform.localScale = new Vector3(m_energy-1, m_objR.transform.localScale.y, m_objR.transform.localScale.z);
			} else if (int.Parse(m_labelStribe.text) == 0) {
				m_objR.transform.localScale = new Vector3(1, m_objR.transform.localScale.y, m_objR.transform.localScale.z);
				m_objB.transform.localScale = new Vector3(m_energy-1, m_objB.transform.localScale.y, m_objB.transform.localScale.z);
			}
		} 
		else 
		{
			m_objB.transform.localScale = new Vector3(m_energy*int.Parse(m_labelAlliance.text)/(int.Parse(m_labelAlliance.text) + int.Parse(m_labelStribe.text)), m_objB.transform.localScale.y, m_objB.transform.localScale.z); 
			m_objR.transform.localScale = new Vector3(m_energy*int.Parse(m_labelStribe.text)/ (int.Parse(m_labelAlliance.text) + int.Parse(m_labelStribe.text)), m_objR.transform.localScale.y, m_objR.transform.localScale.z); 
		}
		
		
	}
	
	/// <summary>
	/// True while a hint is loading or on screen. Clearing it in CrossServerHintDestroy lets Update
	/// show the next queued hint.
	/// </summary>
	private bool bHintLive = false;
	private GameObject m_objHintNow;
	private bool m_bMessageBox;
	
	/// <summary>
	/// Shows a plain notice at once if no hint is live; otherwise queues it as a one-element entry.
	/// </summary>
	public void CreateHint(string info)
	{
		if (!bHintLive) {
			bHintLive = true;
			ResourceSystem.LoadAsync(
			"GUI/CrossServerBattle/CrossServerHint0",
			(UnityEngine.Object prefab) => {
				GameObject obj = Instantiate(prefab) as GameObject;
				obj.transform.parent = this.gameObject.transform;
				obj.transform.localPosition = new Vector3(0, 0, -50);
				obj.transform.localScale = Vector3.one;
				obj.GetComponent<Hint>().m_strID.text = info;
			});
		} else {
			List<string> temp = new List<string>();
			temp.Add(info);
			m_hintList.Add(temp);
		}

	}
	
	/// <summary>
	/// Same as the single-text overload but uses the prefab with a stone field, and queues a
	/// two-element entry.
	/// </summary>
	public void CreateHint(string info, string stone)
	{
		if (!bHintLive) {
			bHintLive = true;
			ResourceSystem.LoadAsync(
			"GUI/CrossServerBattle/CrossServerHint1",
			(UnityEngine.Object prefab) => {
				GameObject obj = Instantiate(prefab) as GameObject;
				obj.transform.parent = this.gameObject.transform;
				obj.transform.localPosition = new Vector3(0, 0, -50);
				obj.transform.localScale = Vector3.one;
				obj.GetComponent<Hint>().m_strID.text = info;
				obj.GetComponent<Hint>().m_stone.text = stone;
			});
		} else 
		{
		List<string> temp = new List<string>();
		temp.Add(info);
		temp.Add(stone);
		m_hintList.Add(temp);
		}
	}
	
	private void CrossServerHintDestroy()
	{
		bHintLive = false;
	}
	
	/// <summary>
	/// Shows at most one queued hint at a time. bHintLive is set before the async load, so later
	/// frames wait. The head entry is removed only inside the load callback, after its text has
	/// been read.
	/// </summary>
	void Update() {
		if (bHintLive) {
			return;
		}
		if (m_hintList.Count > 0) {
			bHintLive = true;
			if (m_hintList[0].Count == 1) 
			{
				ResourceSystem.LoadAsync(
				"GUI/CrossServerBattle/CrossServerHint0",
				(UnityEngine.Object prefab) => {
					GameObject obj = Instantiate(prefab) as GameObject;
					obj.transform.parent = this.gameObject.transform;
					obj.transform.localPosition = new Vector3(0, 0, -50);
					obj.transform.localScale = Vector3.one;
					obj.GetComponent<Hint>().m_strID.text = m_hintList[0][0];
					m_hintList.RemoveAt(0);
				});
			} else {
				ResourceSystem.LoadAsync(
				"GUI/CrossServerBattle/CrossServerHint1",
				(UnityEngine.Object prefab) => {
					GameObject obj = Instantiate(prefab) as GameObject;
					obj.transform.parent = this.gameObject.transform;
					obj.transform.localPosition = new Vector3(0, 0, -50);
					obj.transform.localScale = Vector3.one;
					obj.GetComponent<Hint>().m_strID.text = m_hintList[0][0];
					obj.GetComponent<Hint>().m_stone.text = m_hintList[0][1];
					m_hintList.RemoveAt(0);
				});
			}
		}
	}
	#region UI Action
	/// <summary>
	/// The visible panel decides the action. With the enter hint (status 3), the button opens the
	/// rules. With collect (status 4), it sends a collect request for the hero's station. With rank
	/// (status 5), it opens the ranking.
	/// </summary>
	void OnClickCollect() 
	{
		// 活动时间，点击消耗资源
		if (m_objPowerBattleEnterHint.activeSelf) {
			ResourceSystem.LoadAsync("GUI/CrossServerBattle/CrossServerRule",
				(UnityEngine.Object prefab) => {
					GameObject obj =  Instantiate(prefab) as GameObject;
					obj.transform.parent = this.gameObject.transform;
					obj.transform.localScale = Vector3.one;
					obj.transform.localPosition = new Vector3(-70, -16, -100);
				});
			return;
		}
		if (m_obj1_Collect.activeSelf) {
			UISystem.Instance.StartLoading(gameObject);
			var form = new WWWForm();
			form.AddField("Sign", UserData.Instance.CrossServer.GetSign());
			form.AddField("Domain", GameClient.Instance.m_strHost);
			form.AddField("Time", UserData.Instance.CrossServer.Gettime() );	
			form.AddField("Uid", UserData.Instance.Info.UID);
			form.AddField("point", m_pobjHero.Station);
			GameServer.Instance.Request(UserData.Instance.CrossServer.GetBattleServer() + "crossServerBattle.php?do=CollectStone", form, (GameServer.Response ret) => {
				UISystem.Instance.OnLoadOK(gameObject);
				if (!ret.Success) {					
					GameClient.Instance.PopGeneralMessageBox(string.Empty, ret.ErrorMessage);
					return;
				}
				// The server's cooldown is parsed as an int and restarts the collect timer. The
				// collected stones are added to the honor label and shown as a bonus.
				m_fCollectCD = int.Parse(ret.Data["cdTime"].ToString());
				m_time1.setTime((int)m_fCollectCD);
				BonusShow.AddBonus("CrossServerStone_" + ret.Data["collectStone"].ToString());
				BonusShow.Show((int r) => {
					
				});
				m_labelHonor.text = (int.Parse(m_labelHonor.text) + int.Parse(ret.Data["collectStone"].ToString())).ToString();
			});
			return;
		}
		// 活动结束，查看排行
		if (m_obj1_Rank.activeSelf) {
			UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossServerRankInterface");
		}
	}
	/// <summary>
	/// Records are shown after the battle (status 5), and the ranking during it (status 4).
	/// </summary>
	void OnClickRank() 
	{
		// 活动超过统计时间，查看战报
		if (m_obj3_Records.activeSelf) {
			UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossServerRecordsInterface");
			return;
		}
		// 活动未超过统计时间，查看排行
		if (m_obj3_Rank.activeSelf) {
			UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossServerRankInterface");
		}
	}
	void OnClickBack()
	{
		UISystem.Instance.Backward(gameObject);
	}
	
	void OnClickFullsize()
	{
		Fullsize = !Fullsize;
	}
	
	/// <summary>
	/// The shop opens while the prop panel is shown (statuses 3 and 4); otherwise the award window
	/// opens.
	/// </summary>
	void OnClickProp() 
	{
		if (m_obj2_Prop.activeSelf) {
			UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossServerShop");
		} else {
			UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossserverAwardInterface");
		}
	}
	
	/// <summary>
	/// Acts only while the result label is active. It hides the label, destroys the effect
	/// container, and opens the result window with the red and then the blue stone counts.
	/// </summary>
	void OnClickResult()
	{
		if (m_strLabelResult.gameObject.transform.gameObject.activeSelf) {
			m_strLabelResult.gameObject.transform.gameObject.SetActive(false);
			Destroy(m_objEffect);
			UISystem.Instance.CreateWindow("GUI/CrossServerBattle/CrossServerResult", (UILayer Layer) => {
				Layer.GetComponent<CrossServerResult>().Init(m_labelStribe.text, m_labelAlliance.text);
			});
		}
	}
	#endregion
	
}
