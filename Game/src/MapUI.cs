/*
 * Drives the single-map screen. OnLoad builds one selector button per MapDataBase map.
 * OnStageLoaded, reached directly or through openMapUIByMapId, picks the map to show, and LoadMap
 * rebuilds that map's instance, labels, award and nightmare widgets. Stage clicks go through
 * LoadStage, which plays any pre-stage dialogue and then opens a maze, co-op maze, stage window or
 * counter battle. StartBattle only records a pending stage, which OnRefresh opens, and
 * OnBattleResult applies stars, unlocks, energy, experience and bonuses from the battle's JSON. A
 * separate explore loop is toggled by ExporeCounter and keeps re-sending Explore through
 * OnGetExplore and FuncWaitClick until stopExplore is set.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using LitJson;

public class MapUI : UILayer
{
	public UIGrid m_pobjGrid;
	public GameObject m_pobjButtonMapPrefab;
	public GameObject m_pobjMapInstancePrefab;
	public UITexture m_pobjBackground;

	public UILabel m_pobjLabelName;
	public GameObject SelectMapInvade;
	public GameObject normalModeIcon;
	public UILabel m_pobjStarCount;
	public UILabel m_pobjAward;
	public UITexture m_pobjCounter;
	public UIButton m_pobjButtonClearCounter;
	public UIButton m_pobjButtonExplore;
	public GameObject m_objNightmare;
	public GameObject m_objChip;
	public UITexture m_texCard;
	public StarNumManager m_cardStar;

	public UITexture m_texExploreMask;
	public UITexture m_texExploreTxt;
	public UITexture m_texExploreBg1;
	/// <summary>
	/// Index into m_szobjButtons of the highlighted map button, taken from the map's Rank; -1 until
	/// the first LoadMap, which makes LoadMap skip the un-highlight step.
	/// </summary>
	private int m_n32LastSelected = -1;
	public GameObject shineAttention;

	private string m_strStageID;
	/// <summary>
	/// Null or empty until a map is loaded; LoadMap returns early when asked for the map already
	/// stored here.
	/// </summary>
	private string m_strSelectMapID;         //- map id
	/// <summary>
	/// Set by StartBattle and StartCounterBattle so OnBattleResult knows which stage the result
	/// belongs to.
	/// </summary>
	private string m_strBattleStageID;       //- battle stage id
	/// <summary>
	/// One button per MapArray entry, created in array order; LoadMap and OnBattleResult index it
	/// by a map's Rank.
	/// </summary>
	private ButtonMap[] m_szobjButtons;
	private MapInstance m_pobjMapInstance;
	private bool m_bInited;
	/// <summary>
	/// Handed to the guide system with the MazeStageUnlock event; while it reports paused,
	/// LoadStage opens no stage window.
	/// </summary>
	private MapUIWrapper m_pobjWrapper = new MapUIWrapper();

	private MapSelectorUI mapSelectorUI;
	private int m_n32StarCount;
	private int m_n32ExploreEnergy;

	/// <summary>
	/// Write-only; shows or hides the clear-counter button and does nothing when that button is not
	/// assigned.
	/// </summary>
	public bool hasCounter
	{
		set
		{
			if (m_pobjButtonClearCounter == null)
			{
				return;
			}
			
			m_pobjButtonClearCounter.gameObject.SetActive(value);
		}
	}

	/// <summary>
	/// When the language is "en" the button stays hidden whatever value is set; otherwise showing
	/// it also calls LoadExploreBtn(true), which loads the first texture pair and hides the mask.
	/// </summary>
	public bool hasExplore
	{
		get
		{
			return m_pobjButtonExplore.gameObject.activeInHierarchy;
		}

		set
		{
			if (m_pobjButtonExplore == null)
			{
				return;
			}

			if (GameClient.Instance.m_strLanguage == "en")
			{
				m_pobjButtonExplore.gameObject.SetActive(false);
			}
			else{
				m_pobjButtonExplore.gameObject.SetActive(value);
				if (value) {
					LoadExploreBtn(true);
				}
			}
		}
	}
	
	public string SelectMapID
	{
		get
		{
			return m_strSelectMapID;
		}
	}

	public bool CurrentIsNightmare
	{
		get {
			// Yields false for an empty selection instead of asking the stage manager.
			return SelectMapID == string.Empty ? false : UserData.UserMapStageManager.IsMapNightmare (SelectMapID);
		}
	}

	public int CurrentUpgradeCost
	{
		get {
			// Returns -10086 without querying the manager when the selection is empty;
			// OnUpgradeMap formats this value into the upgrade prompt.
			return SelectMapID == string.Empty ? -10086 : UserData.UserMapStageManager.UpgradeMapCost (SelectMapID);
		}
	}

	protected override void OnLoad(UISystem.Navigation op)
	{
		//----------------------------------------------------------------------
		//- Create Map Buttons
		//----------------------------------------------------------------------
		m_szobjButtons = new ButtonMap[Singleton<MapDataBase>.Instance.MapArray.Length];
		// Buttons are named after the prefab plus a three-digit index, so i = 0 gives
		// "<prefab>001" with ID "1"; OnStageLoaded later overwrites each ID with the matching
		// MapArray entry's ID.
		for (int i = 0; i < m_szobjButtons.Length; i++ )
		{
			GameObject instantiatedButton = (GameObject)GameObject.Instantiate(m_pobjButtonMapPrefab);
			instantiatedButton.transform.parent = m_pobjGrid.transform;
			instantiatedButton.transform.localPosition = Vector3.zero;
			instantiatedButton.transform.localScale = Vector3.one;
			instantiatedButton.name = m_pobjButtonMapPrefab.name + (i + 1).ToString("000");
			m_szobjButtons[i] = instantiatedButton.GetComponent<ButtonMap>();
			m_szobjButtons[i].ID = (i + 1).ToString();
		}

		//----------------------------------------------------------------------
		//- Configure UIGrid
		//----------------------------------------------------------------------
		m_pobjGrid.Reposition();

		// Uses the setters, so the clear-counter button is hidden and the explore button goes
		// through the language check and texture load.
		hasCounter = false;
		hasExplore = true;

		shineAttention.SetActive(false);
		// The grid is filled and laid out but kept inactive.
		m_pobjGrid.gameObject.SetActive(false);

		// When a MapSelectorUI exists under the UI camera, it gets a reference to this layer.
		// Otherwise stage data is requested and op.startLoading is set; OnStageLoaded calls
		// OnLoadOK for this layer.
		mapSelectorUI = UISystem.Instance.uiCamera.cachedCamera.GetComponentInChildren<MapSelectorUI>();
		if (mapSelectorUI != null)
		{
			mapSelectorUI.setMapUI(this);
		} 
		else 
		{
			UserData.Instance.RequestUserStage();
			op.startLoading = true;
		}
	}

	/// <summary>
	/// v is a local position in shineAttention's parent space, as computed by
	/// CreateUnlockStageEffect.
	/// </summary>
	public void showAttention(bool bl, Vector3 v)
	{
		shineAttention.SetActive(bl);
		shineAttention.transform.localPosition = v;
	}

	/// <summary>
	/// Set by StartBattle and consumed once by OnRefresh; empty means no battle is waiting.
	/// </summary>
	private string pendingAttackStageId = string.Empty;

	protected override void OnRefresh(UISystem.Navigation op)
	{
		// The battle window is opened on refresh rather than inside StartBattle, and the field is
		// cleared afterwards so a later refresh does not start the same battle again.
		if (! string.IsNullOrEmpty(pendingAttackStageId))
		{
			UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer)
			{
				var battleGroundBase = layer.GetComponent<BattleGroundBase>();
				battleGroundBase.StartStageBattle(this.pendingAttackStageId, this.OnBattleResult);
			});

			pendingAttackStageId = string.Empty;
		}
	}

	public void openMapUIByMapId(string mapId)
	{
		// The requested ID is read by OnStageLoaded as the first choice before it falls back to
		// the saved preference.
		m_strSelectMapID = mapId;
		OnStageLoaded(true);
	}

    void OnGetUserInfo(GameServer.Response ret)
    {
    }

	private void OnStageLoaded(bool success)
	{
		// Loading is ended before the success check, so a failed load still clears the loading
		// state and then leaves the layer.
		m_bInited = true;

		UISystem.Instance.OnLoadOK(this.gameObject);

		if (!success || UserData.Instance.Stages == null)
		{
			UISystem.Instance.Backward(this.gameObject);
			return;
		}

		// Every button is given its real map ID, but only buttons for active maps are unlocked;
		// the others keep their prefab state.
		for (int i = 0; i < m_szobjButtons.Length; i++)
		{
			// Both the button array and MapArray come from the same array in OnLoad, so this break
			// only matters if MapArray changes size in between.
			if (i >= Singleton<MapDataBase>.Instance.MapArray.Length)
			{
				break;
			}
			MapDataBase.MapData mapData = Singleton<MapDataBase>.Instance.MapArray[i];
			var userMap = UserData.UserMapStageManager.GetMap(mapData.ID);
			m_szobjButtons[i].ID = mapData.ID;
			
			if (userMap.isActive)
			{
				m_szobjButtons[i].SetUnLock(this);
			}
		}

		// Selection order is the ID passed to openMapUIByMapId, then the "SelectMapID" PlayerPrefs
		// value, then MapArray[0] when the chosen map is unknown or not active.
		string mapID = m_strSelectMapID;
		if (string.IsNullOrEmpty(mapID) && PlayerPrefs.HasKey("SelectMapID"))
		{
			mapID = PlayerPrefs.GetString("SelectMapID");
		}
		MapDataBase.MapData curMapData = null;
		if (!string.IsNullOrEmpty(mapID))
		{
			curMapData = Singleton<MapDataBase>.Instance.GetMapData(mapID);
		}
		
		if (curMapData == null || ! UserData.UserMapStageManager.GetMap(curMapData.ID).isActive )
		{
			curMapData = Singleton<MapDataBase>.Instance.MapArray[0];
		}

		// Cleared so that LoadMap's same-ID early return cannot skip loading when the chosen map
		// equals the one stored before.
		m_strSelectMapID = null;
		LoadMap(curMapData.ID);

		Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterMapUI);
	}

    public void LoadMap(string mapID)
    {
        if (mapID == m_strSelectMapID) return;

        // destroy
        if (m_pobjMapInstance != null)
        {
            GameObject.Destroy(m_pobjMapInstance.gameObject);
            m_pobjMapInstance = null;
        }

        m_strSelectMapID = mapID;
        // Saved immediately so OnStageLoaded can restore the same map the next time the screen
        // opens.
        PlayerPrefs.SetString("SelectMapID", m_strSelectMapID);
        PlayerPrefs.Save();

        MapDataBase.MapData mapData = Singleton<MapDataBase>.Instance.GetMapData(SelectMapID);
        var userMap = UserData.UserMapStageManager.GetMap(mapData.ID);

        m_pobjLabelName.text = mapData.Name;
        m_pobjStarCount.text = userMap.Star + " / " + mapData.StarMax;

        // award
        if (userMap.hasCounter)
        {
            m_pobjAward.text = "0";
            m_pobjCounter.gameObject.SetActive(true);
        }
        else
        {
            int baseAward = mapData.Reward;
            // Integer division of Reward scaled by stars earned; for example Reward 300, Star 4,
            // StarMax 9 gives 1200 / 9 = 133.
            m_pobjAward.text = ((baseAward * userMap.Star) / mapData.StarMax).ToString();
            m_pobjCounter.gameObject.SetActive(false);
        }

        //----------------------------------------------------------------------
        //- Load Map
        //----------------------------------------------------------------------
        ResourceSystem.LoadAsync("Imgs/Maps/img_map_" + SelectMapID, delegate(UnityEngine.Object asset)
        {
            // The background changes only if the texture loads; otherwise the previous map's image
            // stays.
            if (asset != null)
            {
                m_pobjBackground.mainTexture = asset as Texture;
            }
        });

		// A fresh MapInstance is created for every map switch, parented to this layer, and
		// initialised with a reference back to it.
		GameObject instantiatedMapInstance = (GameObject)GameObject.Instantiate(m_pobjMapInstancePrefab);
        instantiatedMapInstance.transform.parent = this.transform;
		instantiatedMapInstance.transform.localPosition = Vector3.zero;
		instantiatedMapInstance.transform.localScale = Vector3.one;
        instantiatedMapInstance.name = "Map_" + mapID;

        m_pobjMapInstance = instantiatedMapInstance.GetComponent<MapInstance>();
        m_pobjMapInstance.Init(this);

		// The range check protects the -1 start value and any stale index.
		if (m_n32LastSelected >= 0 && m_n32LastSelected < m_szobjButtons.Length) {
			m_szobjButtons[m_n32LastSelected].OnSelected(false);
		}

		// The highlight index is the map's Rank.
		m_n32LastSelected = Singleton<MapDataBase>.Instance.GetMapData(m_strSelectMapID).Rank;
		m_szobjButtons[m_n32LastSelected].OnSelected(true);

		// Nightmare mode swaps the icons. The hidden-chip card art loads whenever HideChip is set
		// and is not "0", but the chip object appears only once the map is finished and has all
		// its stars.
		if (CurrentIsNightmare) {
			normalModeIcon.SetActive(false);
			SelectMapInvade.SetActive(true);

			bool isShowChip = ! userMap.isFinish;
			//点亮星探支线开启的碎片
			string hideChip = mapData.HideChip;
			if (! string.IsNullOrEmpty(hideChip) && hideChip != "0") {
				CardData cardData = Singleton<CardDataBase>.Instance.GetCardForID(hideChip);
				// An unknown card shows zero stars.
				m_cardStar.setStarNum(cardData == null ? 0 : cardData.Star);

				ResourceSystem.LoadAsync (Common.GetCardHeadPath(hideChip), delegate(UnityEngine.Object tex) {
					m_texCard.mainTexture = tex as Texture;
				});
			}
			if (! isShowChip && userMap.Star >= mapData.StarMax && ! string.IsNullOrEmpty(hideChip) 
			    && hideChip != "0") {
				m_objChip.SetActive(true);
			} else {
				m_objChip.SetActive(false);
			}

			m_objNightmare.SetActive (true);
		} else {
			// Outside nightmare mode the normal-mode icon is shown only when OpenStatus equals 1.
			if (userMap.OpenStatus == 1) {
				SelectMapInvade.SetActive (false);
				normalModeIcon.SetActive (true);
			} else {
				SelectMapInvade.SetActive (false);
				normalModeIcon.SetActive (false);
			}
			m_objNightmare.SetActive (false);
		}
    }

    public void LoadStage(string stageID)
    {
		// Stage IDs must be numeric, because int.Parse is applied to them below and throws
		// FormatException otherwise.
		var mapData = Singleton<MapDataBase>.Instance.GetStageData(stageID);
		var userStage = UserData.UserMapStageManager.GetStage(stageID);
		// Per-user high-water mark of the highest stage ID whose pre-stage dialogue was handled,
		// stored under "<UID>_LastDialogue".
		int lastDialogue = PlayerPrefs.GetInt(UserData.Instance.Info.UID.ToString() + "_LastDialogue", 0);
		// Pre-stage dialogue is queued only for a stage the user has no record of, that has
		// dialogue lines, and whose ID is above the mark; with a mark of 12, stage "13" qualifies
		// and stage "5" does not.
		if (userStage == null && mapData.DialoguePrev != null && mapData.DialoguePrev.Count > 0
		    && int.Parse(stageID) > lastDialogue)
		{
			DialogueShow.Add(mapData.DialoguePrev);
		}
        // The callback always runs the stage-opening logic, whether or not any dialogue was
        // queued.
        DialogueShow.Show((int ret) =>
        {
			if (int.Parse(stageID) > lastDialogue)
			{
				PlayerPrefs.SetInt(UserData.Instance.Info.UID.ToString() + "_LastDialogue", int.Parse(stageID));
				PlayerPrefs.Save();
			}

			// A stage with a pending counter goes straight to a counter battle and skips the stage
			// windows.
			if (userStage != null && userStage.hasCounter)
			{
				this.StartCounterBattle(stageID);
			}
			else
			{
				// The guide event fires only for maze stages on map "2" and may pause
				// m_pobjWrapper, which blocks the window below.
				if (mapData.isMaze && mapData.MapID == "2")
				{
					Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.MazeStageUnlock, m_pobjWrapper);
				}

				if (!m_pobjWrapper.IsPaused())
				{
					if (mapData.isMaze)
					{
						UISystem.Instance.CreateWindow("GUI/Maze/MazeUI", delegate(UILayer layer)
						{
							var mazeUI = layer.GetComponent<MazeUI>();
							mazeUI.Init(stageID);
						});
					}
					else if (mapData.isCoopMaze)
					{
						UISystem.Instance.CreateWindow("GUI/CoopMaze/CoopMazePortalInterface", delegate(UILayer layer)
						{
							var coopMazePortalInterface = (layer as CoopMazePortalInterface);
							coopMazePortalInterface.Init(stageID);
						});
					}
					else
					{
						UISystem.Instance.CreateWindow("GUI/MapStage/StageUI", delegate(UILayer layer)
						{
							var stageUI = layer.GetComponent<StageUI>();
							stageUI.Init(stageID, this.CurrentIsNightmare);
						});
					}
				}
			}
		});
    }

    public void ClearCounter()
    {
        // Users without the isCardUser flag only get a message box, and no request is sent.
        if (!UserData.Instance.Info.isCardUser)
        {
			UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Alpha_MsgBox", delegate(UIMessageBox layer)
            {
                var msgBox = layer.GetComponent<Alpha_MsgBox>();
                msgBox.Init("notOpenAutoClearMaze", "dialog_sclose");
            });
            return;
        }

        UISystem.Instance.StartLoading(this.gameObject);
        // On failure only the loading state is ended. On success the counter button is hidden,
        // stage and user info are re-requested, and the returned Coins and Exp are shown as one
        // "CoinsExp_<coins>_<exp>" bonus.
        GameServer.Instance.Request("mapstage.php?do=ClearMonster", null, delegate(GameServer.Response ret)
        {
            if (!ret.Success)
            {
                UISystem.Instance.OnLoadOK(this.gameObject);
                return;
            }
            Debug.Log(ret.Data.ToJson());
            this.hasCounter = false;
            UserData.Instance.RequestUserStage();
            UserData.Instance.RequestUserInfo();
            BonusShow.AddBonus("CoinsExp_" + ret.Data["Coins"] + "_" + ret.Data["Exp"]);
            BonusShow.Show(null);
        });
    }

    public void StartCounterBattle(string stageID)
    {
		// Unlike StartBattle, this opens the battle window immediately and passes OnBattleResult
		// as the completion callback.
		m_strBattleStageID = stageID;
        // enter battle
        UISystem.Instance.CreateWindow("GUI/Battle/BattleGround", delegate(UILayer layer)
        {
            var battleGroundBase = layer.GetComponent<BattleGroundBase>();
			battleGroundBase.StartStageCounterBattle(stageID, this.OnBattleResult);
        });
    }

    public void StartBattle(string stageID)
    {
		// Only records the stage; the battle window is created by OnRefresh.
		pendingAttackStageId = stageID;
        m_strBattleStageID = stageID;
    }

    private void OnBattleResult(bool bWin, JsonData result)
    {
        // A null result returns before any energy, experience or bonus update.
        if (result == null)
        {
            DebugLog.LogWarning("Battle result is null when back to MapUI");
            return;
        }

		// The stage comes from m_strBattleStageID and the map from the current selection, so both
		// must still describe the battle that just ended.
		var stageData = Singleton<MapDataBase>.Instance.GetStageData(m_strBattleStageID);
		var oriUserStage = UserData.UserMapStageManager.GetStage(m_strBattleStageID);
		var mapData = Singleton<MapDataBase>.Instance.GetMapData(SelectMapID);
		var userMap = UserData.UserMapStageManager.GetMap(SelectMapID);
        bool bDialogue = false;
        bool bMapClear = false;

        bool bNormalAttack = true;
		// Counter battles set bNormalAttack to false, which skips the energy deduction further
		// down.
		if (oriUserStage != null && oriUserStage.hasCounter)
        {
            bNormalAttack = false;
        }

        if (bWin)
        {
			// Winning a counter battle clears the stage's flag. If the map has none left, the
			// award is recomputed and every map is scanned to decide whether the clear-counter
			// button stays visible.
			if (oriUserStage != null && oriUserStage.hasCounter)
			{
				oriUserStage.hasCounter = false;
				if (userMap.hasCounter)
				{
					m_pobjAward.text = "0";
					m_pobjCounter.gameObject.SetActive(true);
				}
				else
				{
					int baseAward = CurrentIsNightmare ? mapData.Reward : mapData.RewardEasy;
					m_pobjAward.text = ((baseAward * userMap.Star) / mapData.StarMax).ToString();
					m_pobjCounter.gameObject.SetActive(false);
					this.hasCounter = false;
					for (int i = 0; i < Singleton<MapDataBase>.Instance.MapArray.Length; i++)
					{
						var map = Singleton<MapDataBase>.Instance.MapArray[i];
						var em = UserData.UserMapStageManager.GetMap(map.ID);
						if (em != null && em.hasCounter)
						{
							this.hasCounter = true;
							break;
						}
					}
				}
        
				m_pobjMapInstance.Init(this);
				m_szobjButtons[m_n32LastSelected].SetUnLock(this);
			}
			else if (int.Parse(result["StarUp"].ToString() ) == 1)
			{
				if (oriUserStage == null)
				{
					bDialogue = true;
					oriUserStage = CurrentIsNightmare ? UserData.Instance.HardStages.CreateStage(m_strBattleStageID) :
						UserData.Instance.Stages.CreateStage(m_strBattleStageID);

					var next = Singleton<MapDataBase>.Instance.GetStageData(stageData.Next);
					// Beating a boss stage marks the map cleared and unlocks the next map's
					// button, indexed by Rank, when that map is already active.
					if (stageData.isBoss)
					{
						bMapClear = true;
						var nextMap = UserData.UserMapStageManager.GetMap(mapData.Next);
						var nextMapData = Singleton<MapDataBase>.Instance.GetMapData(mapData.Next);
						if (nextMap != null && nextMap.isActive)
						{
							m_szobjButtons[nextMapData.Rank].UnLock(this);
						}
					}
					if (next != null)
					{
						//解锁副本提示
						NoticeUI.Create("stageUnlocked", new string[]{next.Name}, 0, null);

						 //解锁了副本星形图标动画效果
                        if(next.MapID == stageData.MapID){
                            this.CreateUnlockStageEffect(next);
                        }
					}
				}
				else
				{
					oriUserStage.Star++;
				}

				// unlock branch
				if (oriUserStage.Star >= stageData.LevelCount)
				{
					var nextBranch = Singleton<MapDataBase>.Instance.GetStageData(stageData.NextBranch);
					if (nextBranch != null)
					{
						NoticeUI.Create("stageUnlocked", new string[]{nextBranch.Name}, 0, null);
                        
                        if(nextBranch.MapID == stageData.MapID){
                            this.CreateUnlockStageEffect(nextBranch);
                        }
					}
				}

				// refresh UI
				m_pobjMapInstance.Init(this);
				m_pobjStarCount.text = userMap.Star + " / " + mapData.StarMax;
                int baseAward = CurrentIsNightmare ? mapData.Reward : mapData.RewardEasy;
                m_pobjAward.text = ((baseAward * userMap.Star) / mapData.StarMax).ToString();

				// Lets other open layers refresh their stage display.
				UISystem.Instance.BroadcastMessage("OnUserStageUpdate");
			}
        }

		int energy = 0;
		// oriUserStage may have been created or incremented above, so the energy level used
		// reflects this battle's star change; with Star 2 the cost comes from GetLevel(1).
		if (oriUserStage == null)
		{
			energy = stageData.GetLevel(0).Energy;
		}
		else
		{
			energy = stageData.GetLevel(oriUserStage.Star - 1).Energy;
		}

		//update exp 
		try {
			UserData.Instance.Info.Exp = int.Parse( result["Exp"].ToString());
			UserData.Instance.Info.PrevExp = int.Parse( result["PrevExp"].ToString());
			int nextExp = 0;
			int.TryParse(result["NextExp"].ToString(), out nextExp );
			UserData.Instance.Info.NextExp = nextExp;
		}catch(Exception e){
			
		}

		if (bNormalAttack)
		{
			UserData.Instance.Info.Energy = UserData.Instance.Info.Energy - energy;
		}
		int coins = 0;
		CardData hightShareCard = null;
		// Up to three optional bonus lists are processed in order: "Bonus", "FirstBonusWin",
		// "addBonus"; null or empty lists are skipped.
		Queue<JsonData> bonusQueue = new Queue<JsonData>();
		if (result.Contains ("Bonus")) {
			bonusQueue.Enqueue (result ["Bonus"]);
		}

		if (result.Contains ("FirstBonusWin"))
		{
			bonusQueue.Enqueue( result ["FirstBonusWin"]);
		}

		if (result.Contains ("addBonus"))
		{
			bonusQueue.Enqueue( result ["addBonus"]);
		}
		
		while(bonusQueue.Count > 0)
		{
			JsonData currBonus = bonusQueue.Dequeue();
			if (currBonus == null || currBonus.Count == 0)
			{
				continue;
			}
			
			for (int i = 0; i < currBonus.Count; i++)
			{
				string bonus = currBonus[i].ToString();
				// Coin entries such as "Coins_50" and "Coins_20" add up to 70 coins and are not
				// displayed individually. Exp entries are dropped here because experience was
				// already taken from the result fields.
				if (bonus.StartsWith("Coins") || bonus.StartsWith("Exp"))
				{
					if (bonus.StartsWith("Coins"))
					{
						coins += int.Parse( bonus.Split(new char[]{'_'})[1]);
					}
				}
				else
				{
					if (bonus.StartsWith("Card"))
					{
						// For "Card_<id>" entries, a known card can raise the user's recorded
						// MaxStar; every non-coin, non-exp entry is queued for display.
						var cardStr = bonus.Split(new char[]{'_'})[1];
						CardData card = Singleton<CardDataBase>.Instance.GetCardForID(cardStr);
						if (card != null)
						{
							if (card.Star >= Common.Elite_Star_For_Share) {
								hightShareCard = card;
							}

							if (card.Star > UserData.Instance.Cards.MaxStar)
							{
								UserData.Instance.Cards.MaxStar = card.Star;
							}
						}
					}
					BonusShow.AddBonus(bonus);
				}
			}
		}

		UserData.Instance.Info.Coins += coins;
        
        // After the bonuses are shown, the post-stage dialogue is queued and a map-clear award
        // request is sent. Once the dialogue finishes, a cleared map with an active next map
        // leaves this layer and asks the selector to play the unlock animation.
        BonusShow.Show( (int ret1)=>{

			//show dialogue
			if (bDialogue)
			{
				if (stageData.DialoguePost != null && stageData.DialoguePost.Count > 0)
				{
					DialogueShow.Add(stageData.DialoguePost);
				}
			}
            //is all clear
            if (bMapClear)
            {
                var req_1 = new WWWForm();
                req_1.AddField("MapStageId", mapData.ID);
                GameServer.Instance.Request("mapstage.php?do=AwardClear", req_1, delegate(GameServer.Response ret2){
                    if (!ret2.Success)
                    {
                        return;
                    }
                    UserData.Instance.RequestUserInfo ();
                });
            }

			DialogueShow.Show ((int ret3) => {

				Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.EnterMapUI);

				// A higher UserLevel in the result triggers a user info refresh.
				if (int.Parse(result["UserLevel"].ToString()) > UserData.Instance.Info.Level)
				{
					UserData.Instance.RequestUserInfo();
				}

				var nextMap = UserData.UserMapStageManager.GetMap(mapData.Next);
				if (bMapClear && nextMap != null && nextMap.isActive)
				{
					UISystem.Instance.Backward(this.gameObject);
					if (this.mapSelectorUI != null) this.mapSelectorUI.playUnlockAnimationByMapId(nextMap.ID);
				}
			});
        });

		if (CurrentIsNightmare) {
            bool isShowChip = ! userMap.isFinish;

			//点亮星探支线开启的碎片
			string hideChip = mapData.HideChip ;
			// Here the chip object is only switched on, once the nightmare map is finished with
			// full stars and a HideChip is set.
			if (! isShowChip && userMap.Star >= mapData.StarMax && ! string.IsNullOrEmpty (hideChip) 
			    && hideChip != "0") {
				m_objChip.SetActive (true);
			}

		}

		// Earning all stars on a normal map asks UserData to update the map's hard state.
		if (userMap.Star >= mapData.StarMax && ! CurrentIsNightmare ) {
		 	UserData.Instance.updateMapHardState (null);
		}
    }

    public void Backward()
    {
		// The selector view is refreshed before this layer is popped.
		if (mapSelectorUI != null)
		{
			this.mapSelectorUI.updateCurrentMapView();
		}
        UISystem.Instance.Backward(this.gameObject);
    }

    #region map upgrade

    private void OnClickSureMapUpGrade(int ret) {
        // Only ret == 1 from the confirmation box sends the upgrade request. On success, the coins
        // the server reports under "Coin" are subtracted and stage data is re-requested.
        if (ret == 1)
        {
            UISystem.Instance.StartLoading(this.gameObject);
            var req = new WWWForm();
            req.AddField("MapStageId", SelectMapID);
            GameServer.Instance.Request("mapstagehard.php?do=SetMapHardState", req, delegate(GameServer.Response res)
            {
                if (!res.Success)
                {
                    UISystem.Instance.OnLoadOK(this.gameObject);
                    return;
                }
                //提示消息
                GameClient.Instance.PopGeneralMessageBox("HD_map_upgradeSuccess", string.Empty, null);
                UserData.Instance.Info.Coins -= int.Parse(res.Data["Coin"].ToString());
                UserData.Instance.RequestUserStage();
            });
        }
    }

	void OnUpgradeMap() {
		DebugLog.Log ("你点击了打开噩梦");
		// Already-nightmare maps ignore the click, and maps failing MapCanUpgrade get a
		// requirement message instead of the confirmation box.
		if (CurrentIsNightmare) {
			return;
		}

		if (! UserData.UserMapStageManager.MapCanUpgrade (SelectMapID)) {
			GameClient.Instance.PopGeneralMessageBox ("HD_map_upgradeRequire", string.Empty, null);
			return;
		}

		UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_MsgBox", delegate(UIMessageBox layer)
		           {
			Agree_Cancel_MsgBox msgBox = layer.GetComponent<Agree_Cancel_MsgBox>();
			msgBox.Init("HD_map_upgradeTip");
			// The cost from CurrentUpgradeCost is formatted into the confirmation text.
			msgBox.Format( new string[]{CurrentUpgradeCost.ToString() } );
            msgBox.SetCallback(this.OnClickSureMapUpGrade);
		});
	}
	#endregion

    void CreateUnlockStageEffect(MapDataBase.StageData stage) {
        // The lookup runs through GameClient.NextTick rather than immediately, and applies only to
        // stage buttons whose numeric ID is 3 or more.
        GameClient.Instance.NextTick(()=>{
            var buttonStage = m_pobjMapInstance.getButtonStage(stage.ID);
            if (buttonStage != null && int.Parse(buttonStage.m_strStageID) >= 3) {
                //副本title
                Transform title = buttonStage.transform.Find("bg");
                // The "bg" child's world position is converted into shineAttention's parent space
                // and moved 70 units down before the highlight is shown.
                Vector3 pos = shineAttention.transform.parent.InverseTransformPoint(title.position);
                pos.y -= 70;
                this.showAttention(true, pos);
            }
        });
    }
    public void ExporeCounter() {
        // hasClick ignores further clicks until the 4.0f NextTick callback resets it. Each
        // accepted click flips stopExplore, and a click that stops exploring only swaps the button
        // art.
        if (this.hasClick)
        {
            return;
        }
        this.hasClick = true;
        stopExplore = !stopExplore;

        LoadExploreBtn(stopExplore);

        GameClient.Instance.NextTick(()=>{
            this.hasClick = false;
        }, 4.0f);
        if (stopExplore) {
            return;
        }

        UISystem.Instance.StartLoading(this.gameObject);
        var req = new WWWForm();
        var stages = UserData.Instance.Stages;
        // Exploration runs on the stage named by UserData.Instance.Stages.stageID. Its per-explore
        // energy comes from that stage's current star level, and m_n32ExploreEnergy keeps its
        // previous value when the stage has no record or no stars.
        m_strStageID = stages.stageID;
        var userStage = UserData.UserMapStageManager.GetStage(m_strStageID);
        var mapData = Singleton<MapDataBase>.Instance.GetStageData(m_strStageID);
        if (userStage != null)
        {
            m_n32StarCount = userStage.Star;

            if (m_n32StarCount > 0)
            {
                 m_n32ExploreEnergy = mapData.GetLevel(userStage.Star - 1).EnergyExplore;
            }
        }
        req.AddField("MapStageDetailId", m_strStageID);

		if (! stopExplore) {
			// The endpoint prefix depends on nightmare mode, and the same choice is repeated in
			// FuncWaitClick.
			GameServer.Instance.Request((CurrentIsNightmare ? "mapstagehard" : "mapstage")+ ".php?do=Explore", req, OnGetExplore);
		}
    }

    /// <summary>
    /// true loads one pair of localized textures from the current language folder and hides the
    /// mask; false loads the other pair and shows the mask.
    /// </summary>
    void LoadExploreBtn(bool isExploreing) {
        if (isExploreing)
        {
            ResourceSystem.LoadAsync("Localization/" + GameClient.Instance.m_strLanguage + "/textures/text/yijiantansuo_zi", delegate(UnityEngine.Object a)
            {
                if (a != null)
                {
                    this.m_texExploreTxt.mainTexture = a as Texture;
                }
            });

            ResourceSystem.LoadAsync("Localization/" + GameClient.Instance.m_strLanguage + "/textures/text/yijiantansuo_icon", delegate(UnityEngine.Object a)
            {
                if (a != null)
                {
                    this.m_texExploreBg1.mainTexture = a as Texture;
                }
            });

        }
        else
        {
            ResourceSystem.LoadAsync("Localization/" + GameClient.Instance.m_strLanguage + "/textures/text/zanting_zi", delegate(UnityEngine.Object a)
            {
                if (a != null)
                {
                    this.m_texExploreTxt.mainTexture = a as Texture;
                }
            });

            ResourceSystem.LoadAsync("Localization/" + GameClient.Instance.m_strLanguage + "/textures/text/yijiantansuozanting_icon", delegate(UnityEngine.Object a)
            {
                if (a != null)
                {
                    this.m_texExploreBg1.mainTexture = a as Texture;
                }
            });
        }
		m_texExploreMask.gameObject.SetActive (!isExploreing);
    }

    void OnGetExplore (GameServer.Response ret)
	{
        // Every response ends loading. A failure stops the loop, and a ThievesInfo or JourneyInfo
        // response stops it and opens the matching window.
        UISystem.Instance.OnLoadOK(this.gameObject);

		if (!ret.Success)
		{
            stopExplore = true;
            LoadExploreBtn(stopExplore);
			return;
		}

        if (ret.Data.Contains("ThievesInfo"))
        {
            this.stopExplore = true;
            LoadExploreBtn(stopExplore);
            UISystem.Instance.CreateWindow("GUI/ThieveWar/ThieveWar", delegate(UILayer layer)
            {
                var thieveWar = layer.GetComponent<ThieveWar>();
                Thief thief = new Thief(ret.Data["ThievesInfo"]);
                // The thief window gets the server's Countdown value parsed as an integer.
                thieveWar.SetThief(thief, int.Parse(ret.Data["Countdown"].ToString()));
            });
        }

        if (ret.Data.Contains("JourneyInfo"))
        {
            stopExplore = true;
            LoadExploreBtn(true);
            UISystem.Instance.CreateWindow("GUI/Journey/JourneyShow", delegate(UILayer layer)
            {
                var JourneyShow = layer.GetComponent<JourneyShow>();
                JourneyShow.Init(ret.Data["JourneyInfo"]);
            });
        }
        
		// Unlike OnBattleResult, these parses are not wrapped in a try block, so a missing Exp or
		// PrevExp throws here.
		if (int.Parse( ret.Data["UserLevel"].ToString() ) > UserData.Instance.Info.Level)
		{
			UserData.Instance.RequestUserInfo();
		}

		//update exp 
		UserData.Instance.Info.Exp = int.Parse( ret.Data["Exp"].ToString());
		UserData.Instance.Info.PrevExp = int.Parse( ret.Data["PrevExp"].ToString());
		int nextExp = 0;
		int.TryParse(ret.Data["NextExp"].ToString(), out nextExp);
		UserData.Instance.Info.NextExp = nextExp;
		
		//update energy
		if (UserData.Instance.Info.Energy < m_n32ExploreEnergy) {
            this.stopExplore = true;
            LoadExploreBtn(true);
		}
        UserData.Instance.Info.Energy = UserData.Instance.Info.Energy - m_n32ExploreEnergy;

        //update bonus
        string coins = "0";
        string exp = "0";
        string chips = "0";
        CardData hightShareCard = null;

		// The first pass keeps the last Coins, Exp and Chip values, so "Coins_30" sets coins to
		// "30"; coins and exp are shown together as one entry like "CoinsExp_30_12".
		for (int i = 0; i < ret.Data["Bonus"].Count; i++)
		{
            var str = ret.Data["Bonus"][i].ToString();
            if (str.StartsWith("Coins"))
            {
                coins = str.Split(new char[] { '_' })[1];
            }
            else if (str.StartsWith("Exp"))
            {
                exp = str.Split(new char[] { '_' })[1];
            }
            else if (str.StartsWith("Chip"))
            {
                chips = str.Split(new char[] { '_' })[1];
                DebugLog.Log("get chips" + chips);
            }
		}

        UserData.Instance.Info.Coins += int.Parse( coins );

        string coinExp = "CoinsExp_" + coins + "_" + exp;
        BonusShow.AddBonus(coinExp);
        // Chips are shown as "CardChip_<n>_1" in nightmare mode and as "Chip_<n>" otherwise.
        if (int.Parse(chips) > 0)
        {
            if (CurrentIsNightmare)
            {
                BonusShow.AddBonus("CardChip_" + chips + "_1");
            }
            else
            {
                BonusShow.AddBonus("Chip_" + chips);
            }
        }
		
        // The second pass queues every remaining entry for display, and card entries are also
        // looked up against the share star threshold.
        for (int i = 0; i < ret.Data["Bonus"].Count; i++)
        {
            var str = ret.Data["Bonus"][i].ToString();
            if (str.StartsWith("Coins") || str.StartsWith("Exp") || str.StartsWith("Chip"))
            {
                continue;
            }
            else if (str.StartsWith("Card"))
            {
                var cardStr = str.Split(new char[] { '_' })[1];
                CardData card = Singleton<CardDataBase>.Instance.GetCardForID(cardStr);
                if (card != null && card.Star >= Common.Elite_Star_For_Share)
                {
                    hightShareCard = card;
                }
            }
            BonusShow.AddBonus(str);
        }

        BonusShow.Show((int res)=>{
        }); 

        // After FadeTime, FuncWaitClick starts working through the queued bonus messages.
        GameClient.Instance.NextTick(()=>{
            FuncWaitClick();
        }, FadeTime);
	}

    /// <summary>
    /// Clicks one queued bonus message every FadeTime. Once the queue is empty, it sends the next
    /// Explore request unless stopExplore is set, so the loop continues until something stops it.
    /// </summary>
    void FuncWaitClick() {
       
        if (BonusShow.m_queueMsg.Count > 0) {
            BonusShow.m_queueMsg.Dequeue().OnClick();
            GameClient.Instance.NextTick(()=>{
                FuncWaitClick();
            }, FadeTime);
         
        }
        else if(!stopExplore)
        {
            UISystem.Instance.StartLoading(this.gameObject);
            var req = new WWWForm();
            req.AddField("MapStageDetailId", m_strStageID);
            GameServer.Instance.Request((CurrentIsNightmare ? "mapstagehard" : "mapstage")+ ".php?do=Explore", req, OnGetExplore);
        }
    }

    /// <summary>
    /// Pause flag handed to the guide system through LoadStage; Control ignores its message.
    /// </summary>
    class MapUIWrapper : IUIWrapper
    {
        public bool m_bPaused;

        public void Pause()
        {
            m_bPaused = true;
        }

        public void Resume()
        {
            m_bPaused = false;
        }

        public bool IsPaused()
        {
            return m_bPaused;
        }

        public void Control(string msg)
        {
        }
    }

    private bool hasClick = false;            //是否已经点击
    /// <summary>
    /// Starts true so no explore loop runs until ExporeCounter is clicked.
    /// </summary>
    private bool stopExplore = true;          //正在探索 ? false
    /// <summary>
    /// Delay passed to NextTick between bonus auto-clicks and before the next explore request.
    /// </summary>
    private float FadeTime = 0.65f;
}
