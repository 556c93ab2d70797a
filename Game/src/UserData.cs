using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using LitJson;

public class UserData : MonoBehaviour
{
	int m_n32CoolTime;
	public Dictionary<string, Texture2D> m_objTextureData = new Dictionary<string, Texture2D>();
    DateTime m_dtServerTime = DateTime.MinValue;
    float m_fRealTime;
    #region Getter/Setter
    UserInfo m_pobjUserInfo;
    bool isBandID = false;
    public UserInfo Info { get { return m_pobjUserInfo; } }
    public bool IsBandID
    {
        get { return isBandID; }
        set { isBandID = value; }
    }

    private CrossServerInfo m_pobjCrossServerInfo;
    public CrossServerInfo CrossServer
    {
        get { return m_pobjCrossServerInfo; }
        set { m_pobjCrossServerInfo = value; }
    }

    public UserRanks Ranks { get; protected set; }

    public DateTime Now {
        get {
            return m_dtServerTime + new TimeSpan((long)((Time.realtimeSinceStartup - m_fRealTime) * 10000000f));
        }
        set {
            m_dtServerTime   = value;
            m_fRealTime = Time.realtimeSinceStartup;
        }
    }
    public int Epoch {
        get {
#if UNITY_EDITOR
            return (int)((Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L);
#else
			return (int)((Now.ToUniversalTime().Ticks - 621355968000000000L) / 10000000L);
#endif


        }
    }

    UserStages m_pobjUserStage;
    public UserStages Stages { get { return m_pobjUserStage; } }

    UserStages m_pobjUserHardStage;
    public UserStages HardStages { get { return m_pobjUserHardStage; } }

    ThievesInfo m_pobjThievesInfo;
    public ThievesInfo Thieves { get { return m_pobjThievesInfo; } }

    UserLegion m_pobjUserLegion;
    public UserLegion Legion 
    { 
        get { return m_pobjUserLegion; } 
        set
        {
            if (value == null)
            {
                m_pobjUserLegion = null;
            }
            else
            {
                m_pobjUserLegion = value;
            }
        }
    }
	
	private UserPeakOfTheWar m_pobjUserPeakOfTheWar = null;
	public UserPeakOfTheWar PeakOfTheWarData
	{
		get { return m_pobjUserPeakOfTheWar; }
		set 
		{
			if(value == null)
			{
				m_pobjUserPeakOfTheWar = null;
			}
			else
			{
				m_pobjUserPeakOfTheWar = value;
			}
		}
	}
	

    LegionList m_objLegions;
    public LegionList Legions
    {
        get { return m_objLegions; }
    }

    UserCardGroups m_pobjCardGroups = null;
    UserCardGroups m_pobjArenakingCardGroups = null;
	
	public bool useArenaKingCardGroups { get; set; }
	
	public UserCardGroups CardGroup 
	{
		get 
		{
			return useArenaKingCardGroups ? ArenaKingCardGroup : m_pobjCardGroups ;
		}
	}
	
	public UserCardGroups ArenaKingCardGroup 
	{
		get 
		{
			return m_pobjArenakingCardGroups;
		}
	}
	
    UserCards m_pobjCards;
	UserCards m_pobjArenakingCards;
	public UserCards Cards { 
		get { 
			return useArenaKingCardGroups ? ArenaKingCards : m_pobjCards ; 
		} 
	}
	public UserCards ArenaKingCards { get { return m_pobjArenakingCards; } }

    UserRunes m_pobjRunes;
	UserRunes m_pobjArenakingRunes;
	public UserRunes Runes { 
		get { 
			return useArenaKingCardGroups ? ArenaKingRunes : m_pobjRunes ; 
		} 
	}
	public UserRunes ArenaKingRunes { get { return m_pobjArenakingRunes; } }

    UserFriends m_pobjFriends;
    public UserFriends Friends { get { return m_pobjFriends; } }

    UserCardAlbum m_JsonDataCardAlbum;
    public UserCardAlbum CardAlbum { get { return m_JsonDataCardAlbum; } }

    UserRuneAlbum m_JsonDataRuneAlbum;
    public UserRuneAlbum RuneAlbum { get { return m_JsonDataRuneAlbum; } }

    public int m_n32TagLevel_Card = 0;
    public int m_n32TagLevel_Rune = 0;

    #endregion
    #region Function
    public void UpdateCard(string id, int level, int exp)
    {
        if (m_pobjCardGroups != null)
        {
            m_pobjCardGroups.UpdateCard(id, level, exp);
        }
        if (m_pobjCards != null)
        {
            m_pobjCards.UpdateCard(id, level, exp);
        }
    }

    public void UpdateCard(string id, string skillid)
    { 
        if (m_pobjCardGroups != null)
        {
            m_pobjCardGroups.UpdateCard(id, skillid);
        }
        if (m_pobjCards != null)
        {
            m_pobjCards.UpdateCard(id, skillid);
        }
    }
    
    public void UpdateRune(string id, int level, int exp)
    {
        if (m_pobjCardGroups != null)
        {
            m_pobjCardGroups.UpdateRune(id, level, exp);
        }
        if (m_pobjRunes != null)
        {
            m_pobjRunes.UpdateRune(id, level, exp);
        }
    }
    #endregion

    public void AddTexture(string filename, Texture2D tex)
    { 
		if(!m_objTextureData.ContainsKey(filename))
		{
	        m_objTextureData.Add(filename, tex);
		}
    }

	public Dictionary<string , Texture2D> m_objStoreBanner = new Dictionary<string, Texture2D>();
	
	public void AddStoreBanner(string filename, Texture2D tex)
	{
		if(!m_objStoreBanner.ContainsKey(filename))
		{
			m_objStoreBanner.Add(filename, tex);
		}
	}

	public string MyFaction { get; set; }
	public string MyCrossServerFaction { get; set; }
    public bool InBattle { get; set; }

    public bool hasNewSignAward { get; set; }

	#region Mono
	void Awake()
	{
		if( this != Instance )
		{
			DestroyImmediate(this.gameObject);
			return;
		}
        Ranks = new UserRanks();
	}
	
    static UserData _instance = null;
    public static UserData Instance { 
		get 
		{ 
			if( _instance == null )
			{
				_instance = FindObjectOfType(typeof(UserData)) as UserData;
				
				if( _instance == null )
				{
					GameObject obj = new GameObject();
					_instance = obj.AddComponent<UserData>();
				}
				
				_instance.gameObject.name = "UserData";
				DontDestroyOnLoad(_instance.gameObject);
			}
			return _instance; 
		} 
	}
    #endregion
	
	bool m_bInRepeating = false;
	public void StartRequestUserInfo()
	{
		if( m_bInRepeating == true )
		{
			return;
		}
		m_bInRepeating = true;
		InvokeRepeating("RequestUserInfo", 300f, 300f);
        InvokeRepeating("RequestUserRanks", 300f, 300f);
	}

    public event Action m_envGetUserInfo;

    void Update()
    {
        if ( UserData.Instance.Info != null && UserData.Instance.Info.Dirty )
        {
            UserData.Instance.Info.Broadcast();
        }
    }

    public void ResuestPlayGroundState()
    {
        PlayGroundServer.Instance.Request2("login.php?do=getGameStat", null, this.OnGetPlayGroundStatus);
    }

    public void RequestUserInfo()
    {
        WWWForm form = new WWWForm();
        form.AddField("hallOpen", "true");
        GameServer.Instance.Request("user.php?do=GetUserinfo", form, this.OnAckUserinfo);
    }
    public void RequestUserRanks()
    {
        this.Ranks.Request(delegate(GameServer.Response ret)
            {
                UISystem.Instance.BroadcastMessage("OnGetUserRanks", ret);
            }
        );
    }

    public void RequestUserStage()
    {
        this.RequestUserCommonStage();
        this.RequestUserHardStage();
    }

    public void RequestUserCommonStage() 
    {
        UserMapStageManager.Reset();
        GameServer.Instance.Request("mapstage.php?do=GetUserMapStages", null, delegate(GameServer.Response ret)
        {
            if (ret.Success)
            {
                m_pobjUserStage = new UserStages(ret.Data);
            }
            UserMapStageManager.Active(ret.Success, ret);
        }
        );
    }

    public void RequestUserHardStage()
    {
        GameServer.Instance.Request("mapstagehard.php?do=GetMapHardState", null, delegate(GameServer.Response ret)
        {
            if (ret.Success)
            {
                UserMapStageManager.CreateStatus(ret.Data);
            }

            UserMapStageManager.Active(ret.Success, ret);

            GameServer.Instance.Request("mapstagehard.php?do=GetUserMapStages", null, delegate(GameServer.Response ret1)
                {
                    if (ret1.Success)
                    {
                        m_pobjUserHardStage = new UserStages(ret1.Data);
                    }

                    UserMapStageManager.Active(ret1.Success, ret);
                }
            );
        }
        );
    }

    public void updateMapHardState(Action cb = null)
    {
        GameServer.Instance.Request("mapstagehard.php?do=GetMapHardState", null, delegate(GameServer.Response ret)
        {
            if (ret.Success)
            {
                UserMapStageManager.CreateStatus(ret.Data);
            }
            if (cb != null)
                cb();
        }
        );
    }

    public void RequestThieves()
    {
        GameServer.Instance.Request("arena.php?do=GetThieves", null, OnAckThieves);
    }

    public void RequestLegion()
    {
        GameServer.Instance.Request("legion.php?do=GetUserLegion", null, OnAckUserLegion);
    }

    public void RequestUserCardGroup()
    {
        GameServer.Instance.Request("card.php?do=GetCardGroup", null, this.OnAckUserCardGroup);
    }

    public void RequestUserCards()
    {
        GameServer.Instance.Request("card.php?do=GetUserCards", null, this.OnAckUserCards);
    }

    public void RequestUserRunes()
    {
        GameServer.Instance.Request("rune.php?do=GetUserRunes", null, this.OnAckUserRunes);
    }

    public void RequestFriendList()
    {
        GameServer.Instance.Request("friend.php?do=GetFriends", null, this.OnAckUserFriends);
    }

    public void RequestUserCardAlbum()
    {
        GameServer.Instance.Request("card.php?do=GetUserCardIds", null, this.OnAckUserCardAlbum);
    }

    public void RequestUserRuneAlbum()
    {
        GameServer.Instance.Request("rune.php?do=GetUserRuneIds", null, this.OnAckUserRuneAlbum);
    }

    public void RequestLegionList()
    {
        WWWForm form = new WWWForm();
        form.AddField("Start", ((Singleton<LegionsOp>.Instance.m_n32CurListPage - 1) * Singleton<LegionsOp>.Instance.m_n32GetAmount).ToString());
        form.AddField("Amount", (Singleton<LegionsOp>.Instance.m_n32GetAmount).ToString());
        GameServer.Instance.Request("legion.php?do=GetLegions", form, OnAckLegionList);
    }

    void OnGetPlayGroundStatus(PlayGroundServer.Response res)
    {
        if (!res.Success)
        {
            return;
        }

        UISystem.Instance.BroadcastMessage("OnGetPlayGround", res);
    }

    public void RequestBuyTime(ECoolTimeType type, int time)
    {
        m_n32CoolTime = time;
        string[] msgArgs = new string[1];
        Action<int> cb = null;

        switch (type)
        {
            case ECoolTimeType.ThievesTime:
                cb = OnConfirmBuyThievesTime;
                msgArgs[0] = CalculateThievesCash();
                break;
            case ECoolTimeType.BossTime:
                cb = OnConfirmBuyBossTime;
                msgArgs[0] = CalculateBossCash();
                break;
            case ECoolTimeType.FreeBattle:
                cb = OnConfirmBuyFreeBattleTime;
                msgArgs[0] = CalculateFreeBattleCash();
                break;
            case ECoolTimeType.RankBattle:
                cb = OnConfirmBuyRankBattleTime;
                msgArgs[0] = CalculateRankBattleCash();
                break;
        }
        if (GameClient.Instance.ConsoleMode)
        {
            GameClient.Instance.PopGeneralMessageBox("clearCoolTime", msgArgs, GeneralMessageBox.Style.AgreeCancel, cb);
        }
        else
        {
            UISystem.Instance.CreateMessageBox("GUI/CommonWindows/Agree_Cancel_Buy_MsgBox",
                (UIMessageBox layer) =>
                {
                    Agree_Cancel_Buy_MsgBox msgBox = layer.GetComponent<Agree_Cancel_Buy_MsgBox>();
                    switch (type)
                    {
                        case ECoolTimeType.ThievesTime:
                            msgBox.SetCallback(OnConfirmBuyThievesTime);
                            break;
                        case ECoolTimeType.BossTime:
                            msgBox.SetCallback(OnConfirmBuyBossTime);
                            break;
                        case ECoolTimeType.FreeBattle:
                            msgBox.SetCallback(OnConfirmBuyFreeBattleTime);
                            break;
                        case ECoolTimeType.RankBattle:
                            msgBox.SetCallback(OnConfirmBuyRankBattleTime);
                            break;
                    }
                    msgBox.Init("clearCoolTime", msgArgs);
                }
            );
        }
    }

    void OnAckLegionList(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_objLegions = new LegionList(ret.Data);
        }
        UISystem.Instance.BroadcastMessage("OnGetLegionList", ret);
    }

    void OnAckUserinfo(GameServer.Response ret)
    {
        if (InBattle)
        {
            return;
        }

        if (ret.Success)
        {
			if(ret.verifyTime)
			{
            	UserData.Instance.Now = ret.ServerTime;
			}
            //Save old info
            var old = m_pobjUserInfo;

            //Update new
            m_pobjUserInfo = new UserInfo(ret.Data);
            Debug.Log("您的UID========================================================" + ret.Data["Uid"].ToString());

            //Check Change
            if (old!=null && old.Level != Info.Level)
            {
                var lvup_info = "Lvup_" + (Info.LeaderShip - old.LeaderShip).ToString() + "_"+ (Info.HP - old.HP).ToString();

                if (Info.FriendCountMax >  old.FriendCountMax)
                {
                    lvup_info = lvup_info + "_" + (Info.FriendCountMax - old.FriendCountMax).ToString();
                }

                NoticeUI.Create("恭喜您升到了$0级", new string[]{ Info.Level.ToString() }, 0f, null);

                if (BonusShow.isShowing)
                {
                    BonusShow.onShowFinished += () =>
                    {
                        Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.UserLevelUP);
                    };
                }
                else
                {
                    Singleton<GuideSystem>.Instance.OnEvent(GuideEvent.UserLevelUP);
                }

				PluginConnect.Instance.LevelUp();

            }

			hasNewSignAward = PopUserSignAward.CheckSignAward(old);
            PlayerPrefs.SetString(m_pobjUserInfo.UID + "_LastGetUserInfo", DateTime.Now.ToString());
            PlayerPrefs.SetString(m_pobjUserInfo.UID + "LoginTimes", Info.LoginTimes.ToString());
            PlayerPrefs.Save();

            if(m_n32TagLevel_Card == 0)
            {
                m_n32TagLevel_Card = Info.Level;
                m_n32TagLevel_Rune = Info.Level;
            }
			
			if( UserData.Instance.CardGroup != null )
			{
				UserData.Instance.CardGroup.DefaultGroup = UserData.Instance.Info.DefaultGroup;	
			}

			if(ret.Data.Contains("gscode"))
			{
				UIStore.isShowGSCode = bool.Parse(ret.Data["gscode"].ToString());
			}
			
			PluginConnect.Instance.EnterGame();
        }

        UISystem.Instance.BroadcastMessage("OnGetUserInfo", ret);

        if (Info != null) Info.ConsectiveDay(UserData.Instance.Now);

        if (m_envGetUserInfo != null)
        {
            m_envGetUserInfo();
        }
    }

    public void UpdateThieves(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_pobjThievesInfo = new ThievesInfo(ret.Data);
        }
    }

    void OnAckThieves(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_pobjThievesInfo = new ThievesInfo(ret.Data);
        }
        UISystem.Instance.BroadcastMessage("OnGetThieves", ret);
    }

    void OnUpDateMapHardState(GameServer.Response ret)
    {
        if (ret.Success)
        {
            UserMapStageManager.CreateStatus(ret.Data);
        }
    }

    void OnAckUserLegion(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_pobjUserLegion = new UserLegion(ret.Data);
        }
        UISystem.Instance.BroadcastMessage("OnGetUserLegion", ret);
    }

    void OnAckUserCardGroup(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_pobjCardGroups = new UserCardGroups(ret.Data);
			
			if( UserData.Instance.Info != null )
			{
				m_pobjCardGroups.DefaultGroup = UserData.Instance.Info.DefaultGroup;	
			}
        }
        UISystem.Instance.BroadcastMessage("OnGetUserCardGroup", ret);
    }

    void OnAckUserCards(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_pobjCards = new UserCards(ret.Data);
        }
        UISystem.Instance.BroadcastMessage("OnGetUserCards", ret);
    }

    void OnAckUserRunes(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_pobjRunes = new UserRunes(ret.Data);
        }
        UISystem.Instance.BroadcastMessage("OnGetUserRunes", ret);
    }

    void OnAckUserFriends(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_pobjFriends = new UserFriends(ret.Data);
        }
        UISystem.Instance.BroadcastMessage("OnGetUserFriends", ret);
        UISystem.Instance.BroadcastMessage("OnRequestFriendList", ret);
    }

    void OnAckUserCardAlbum(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_JsonDataCardAlbum = new UserCardAlbum(ret.Data["CardIds"]);
        }
        UISystem.Instance.BroadcastMessage("OnGetUserCardAlbum", ret);
    }

    void OnAckUserRuneAlbum(GameServer.Response ret)
    {
        if (ret.Success)
        {
            m_JsonDataRuneAlbum = new UserRuneAlbum(ret.Data["RuneIds"]);
        }
        UISystem.Instance.BroadcastMessage("OnGetUserRuneAlbum", ret);
    }

	public static class UserMapStageManager
	{
        static int m_nGetRequestCounter = 0;
        public struct Status
        {
            public int UpgradeCost;
            public bool HardMode;
            public bool CanUpgrade;

				public Status(bool mode, int cost, bool pass)
				{
					HardMode = mode;
					UpgradeCost = cost;
					CanUpgrade = pass;
				}
        };
        private static Dictionary<string, Status> m_pobjUserMapStatus = null;
        public static void CreateStatus(JsonData statusData)
        { 
			m_pobjUserMapStatus = new Dictionary<string, Status>();

            if (statusData == null)
            {
                return;
            }

            for (int i = 0, count = statusData.Count; i < count; i++)
            {
                m_pobjUserMapStatus.Add(statusData[i]["MapStageId"].ToString(), new Status(statusData[i]["Status"].ToString() == "1", int.Parse(statusData[i]["Coin"].ToString()), statusData[i]["Pass"].ToString() == "1"));
            }
        }

        public static UserStage GetStage(string stageID)
        { 
			if (Singleton<MapDataBase>.Instance.GetStageData (stageID) == null)
            {
                return null;
            }
            if (IsMapNightmare(Singleton<MapDataBase>.Instance.GetStageData(stageID).MapID))
            {
                return UserData.Instance.HardStages.GetStage(stageID);
            }
            else
            {
                return UserData.Instance.Stages.GetStage(stageID);
            }
        }

        public static UserMap GetMap(string mapID)
        {
            if (IsMapNightmare(mapID))
            {
                return UserData.Instance.HardStages.GetMap(mapID);
            }
            else
            {
                return UserData.Instance.Stages.GetMap(mapID);
            }
        }

        public static bool IsStageActive(string stageID)
        {
            if (Singleton<MapDataBase>.Instance.GetStageData(stageID) == null)
            {
                return false;
            }
            if (IsMapNightmare(Singleton<MapDataBase>.Instance.GetStageData(stageID).MapID))
            {
                return UserData.Instance.HardStages.IsHardStageActive(stageID);
            }
            else
            { 
                return UserData.Instance.Stages.IsStageActive(stageID);
            }
        }

		public static bool IsMapNightmare(string mapID)
		{
            if (m_pobjUserMapStatus == null)
            {
                return false;
            }
			if(m_pobjUserMapStatus.ContainsKey(mapID))
			{
				return m_pobjUserMapStatus[mapID].HardMode;
			}
            else
            {
                return UserData.Instance.Info.IsHardMap(mapID);
            }


		}
		
		public static bool IsStageNightmare(string stageID)
		{
            if (Singleton<MapDataBase>.Instance.GetStageData(stageID) == null)
            {
                return false;
            }
			return IsMapNightmare(Singleton<MapDataBase>.Instance.GetStageData(stageID).MapID);
		}

        public static int UpgradeMapCost(string mapID)
        {
            if (m_pobjUserMapStatus.ContainsKey(mapID))
            {
                return m_pobjUserMapStatus[mapID].UpgradeCost;
            }
            DebugLog.LogError("Connot Find Status of Map2: " + mapID);
            return -10086;
        }

        public static bool MapCanUpgrade(string mapID)
        {
            if (m_pobjUserMapStatus.ContainsKey(mapID))
            {
                return m_pobjUserMapStatus[mapID].CanUpgrade;
            }
            DebugLog.LogError("Connot Find Status of Map3: " + mapID);
            return false;
        }

        public static bool Prepared()
        {
            return m_pobjUserMapStatus != null && UserData.Instance.Stages != null && UserData.Instance.HardStages != null;
        }

        public static void Active(bool success, GameServer.Response ret)
        {
            if (!success)
            {
                m_bSuccess = false;
            }
            if (++m_nGetRequestCounter > 2)
            {
				UISystem.Instance.BroadcastMessage("OnStageLoaded", m_bSuccess);
                UISystem.Instance.BroadcastMessage("OnRequestUserStage", ret);
            }
        }

        public static void Reset()
        {
            m_nGetRequestCounter = 0;
            m_bSuccess = true;
        }

        static bool m_bSuccess = true;
	}

    #region Cool Time
    public enum ECoolTimeType
    {
        ThievesTime = 0,
        BossTime,
        FreeBattle,
        RankBattle
    }

    void OnConfirmBuyThievesTime(int ret)
    {
        if (ret == 1)
        {
            WWWForm form = new WWWForm();
            form.AddField("Cash", CalculateThievesCash());
            GameServer.Instance.Request("arena.php?do=BuyThievesTime", form, OnAckBuyThievesTime);
        }
    }

    string CalculateThievesCash()
    {
        int iCash = m_n32CoolTime / 600;
        iCash += m_n32CoolTime % 600 <= 0 ? 0 : 1;
        return ( iCash * 5).ToString();
    }

    void OnAckBuyThievesTime(GameServer.Response ret)
    {
        if (ret.Success)
        {
            UserData.Instance.Info.Cash -= int.Parse(ret.Data["Cash"].ToString());
        }
        UISystem.Instance.BroadcastMessage("OnBuyThievesTime", ret);
    }

    void OnConfirmBuyBossTime(int ret)
    {
        if (ret == 1)
        {
            WWWForm form = new WWWForm();
            form.AddField("Cash", CalculateBossCash());
            GameServer.Instance.Request("boss.php?do=BuyTime", form, OnAckBuyBossTime);
        }
    }

    string CalculateBossCash()
    {
        int iCash = m_n32CoolTime / 60;
        iCash += m_n32CoolTime % 60 <= 0 ? 0 : 1;
        return (iCash * 10).ToString();
    }

    void OnAckBuyBossTime(GameServer.Response ret)
    {
        if (ret.Success)
        {
            UserData.Instance.Info.Cash -= int.Parse(ret.Data["Cash"].ToString());
        }
        UISystem.Instance.BroadcastMessage("OnBuyBossTime", ret);
    }

    void OnConfirmBuyFreeBattleTime(int ret)
    {
        if (ret == 1)
        {
            GameServer.Instance.Request("arena.php?do=BuyFreeTime", null, OnAckBuyFreeBattleTime);
        }
    }

    string CalculateFreeBattleCash()
    {
        int iCash = m_n32CoolTime / 60;
        iCash += m_n32CoolTime % 60 <= 0 ? 0 : 1;
        return (iCash * 5).ToString();
    }

    void OnAckBuyFreeBattleTime(GameServer.Response res)
    {
        UISystem.Instance.BroadcastMessage("OnBuyFreeBattleTime", res);
    }

    void OnConfirmBuyRankBattleTime(int ret)
    {
        if (ret == 1)
        {
            GameServer.Instance.Request("arena.php?do=BuyTime", null, OnAckBuyRankBattleTime);
        }
    }

    string CalculateRankBattleCash()
    {
        int iCash = m_n32CoolTime / 60;
        iCash += m_n32CoolTime % 60 <= 0 ? 0 : 1;
        return iCash.ToString();
    }

    void OnAckBuyRankBattleTime(GameServer.Response res)
    {
        UISystem.Instance.BroadcastMessage("OnBuyRankBattleTime", res);
    }
    #endregion

	public void Clear()
	{
		CancelInvoke("RequestUserInfo");
        CancelInvoke("RequestUserRanks");
		m_bInRepeating = false;
		
		m_pobjUserInfo = null;
		
		m_pobjUserStage = null;
		m_pobjThievesInfo = null;
		m_pobjUserLegion = null;
		m_pobjUserPeakOfTheWar = null;
		m_objLegions = null;
		
		m_pobjCardGroups = null;
		
		m_pobjCards = null;
		
		m_pobjRunes = null;

		m_pobjFriends = null;

        InBattle = false;
        isBandID = false;
	
        m_n32TagLevel_Card = 0;
        m_n32TagLevel_Rune = 0;

        Singleton<LegionsOp>.Instance.m_n32CurListPage = 1;
        Singleton<LegionsOp>.Instance.m_n32GetAmount = 10;

		MyFaction = string.Empty;
		
		LaserUtility.WebPlugin.ClearWebCookie();
	}

    public void setArenakingCardGroup(string defGroup, JsonData cardData)
    {
        this.m_pobjArenakingCardGroups = new UserCardGroups(defGroup, cardData);
    }

	public void setArenakingCards(JsonData cardData)
    { 
        m_pobjArenakingCards = new UserCards();
		for(int i = 0 ; i < cardData.Count; i ++)
		{
			JsonData data = cardData[(i+1).ToString()];

			string newSkillId = string.Empty;
            if (data.Contains("NewSkill"))
            {
                newSkillId = data["NewSkill"].ToString();
            }

			UserCardInfo UCItem = new UserCardInfo((i+1).ToString(),  data["CardId"].ToString(), 15, true, newSkillId, 0, 0, 0, 0);
			m_pobjArenakingCards.addCardInfo(UCItem);
		}
    }

    public void setArenakingRunes( string ids )
    { 
        m_pobjArenakingRunes = new UserRunes();
        
        if (string.IsNullOrEmpty(ids))
        {
            return;
        }
        
        string[] id = ids.Split('_');
        for (int i = 0; i < id.Length; i++)
        { 
			UserRuneInfo URItem = new UserRuneInfo(id[i], id[i], 4);
		
			m_pobjArenakingRunes.addRuneInfo(URItem);
        }
    }
}
