/*
 * Holds the normal-mode map and stage catalogue as a singleton, built from one JSON array that is
 * either cached in DataBaseStorage or fetched from the server. The constructor or OnGetStage hands
 * the raw array to Process. Process turns each entry into a MapData, which owns its StageData
 * objects, which own their Level objects. It indexes the maps by rank in an array and indexes maps
 * and stages by ID in two dictionaries. Refresh queues callbacks and sends the request; OnGetStage
 * then stores the reply, processes it and calls the queued callbacks once. Lookups of nightmare
 * maps are forwarded to MapDataBaseHard.
 */
using UnityEngine;
using System.Collections.Generic;
using LitJson;

public class MapDataBase : Singleton< MapDataBase >
{
    // 原始数据
    private bool m_bLoaded;
    /// <summary>
    /// Raw server array. Refresh sets it to null until a successful reply arrives, while the
    /// processed array and dictionaries keep their old contents.
    /// </summary>
    private JsonData m_pobjMapStages;
    private const string m_cstrMapStageKey = "AllMapStage";
    /// <summary>
    /// Callbacks queued by Refresh. Several refreshes made before a reply share that one reply, and
    /// the queue is cleared after it.
    /// </summary>
    private System.Action<GameServer.Response> m_pfunOnUpdated;

    // 地图数组
    private MapData [] m_szMaps;

    // 关卡字典
    private Dictionary< string, StageData > m_dictStages = new Dictionary<string, StageData>();

    // 地图字典
    private Dictionary< string, MapData > m_dictMaps = new Dictionary<string, MapData>();

    //关卡个数
    public int StageCount
    {
        // Number of non-maze stages over all processed maps. Process recounts it and Refresh
        // resets it to zero.
        get;
        set;
    }
    
    // 读取
    public MapDataBase()
    {
        // Cached data is processed only when it parses to a JSON array; otherwise IsLoaded stays
        // false until a Refresh succeeds. Process reads GameClient.Instance, so that must exist
        // before this singleton is first used.
        if (DataBaseStorage.HasKey(m_cstrMapStageKey))
        {
            m_pobjMapStages = JsonMapper.ToObject(DataBaseStorage.GetString(m_cstrMapStageKey));
            if (m_pobjMapStages.IsArray)
            {
                Process();
                m_bLoaded = true;
            }
        }
    }
    
    // 是否读取
    public bool IsLoaded
    {
        get{ return m_bLoaded; }
    }

    // 显示地图数组
    public MapData[] MapArray
    {
        get{ return m_szMaps; }
    }

    // 查询
    public MapData GetMapData(string mapID)
    {
        // "0" is treated as no map and gives null without any lookup.
        if(mapID == "0")
        {
            return null;
        }

        // Nightmare maps come from the hard catalogue. Their raw JSON is wrapped in a new normal
        // MapData on every call, so the result is not a cached object and its stages are parsed
        // again each time.
        if(UserData.UserMapStageManager.IsMapNightmare(mapID))
        {
            return new MapData(MapDataBaseHard.Instance.GetMapData(mapID).m_pobjData);
        }

        MapData result;
        if (m_dictMaps.TryGetValue(mapID, out result))
        {
            return result;
        }
        return null;
    }

    public StageData GetStageData(string stageID)
    {
        StageData result;
        if (m_dictStages.TryGetValue(stageID, out result))
        {
            return result;
        }
        return null;
    }
   
    // 手动刷新（普通）
    public void Refresh(System.Action<GameServer.Response> callback)
    {
        m_pfunOnUpdated += callback;
        // Only the raw data and the counter are cleared here; MapArray and the lookups keep
        // answering from the previous Process until a reply is processed.
        m_bLoaded = false;
        m_pobjMapStages = null;
        StageCount = 0;

        WWWForm form = new WWWForm();
        // The client's map limit is sent with the request, and Process applies the same limit
        // again to the reply.
        form.AddField("stageNum", GameClient.Instance.m_n32MapStageNum);
        GameServer.Instance.Request("mapstage.php?do=GetMapStageALL", form , OnGetStage);
    }

    // 刷新回调
    private void OnGetStage(GameServer.Response ret)
    {
        if (ret.Success)
        {
            // On failure nothing is stored or reprocessed, but the queued callbacks still run with
            // the failed response, so callers must check Success.
            m_pobjMapStages = ret.Data;
            DataBaseStorage.SetString(m_cstrMapStageKey, m_pobjMapStages.ToJson());
            Process();
            m_bLoaded = true;
        }
        if (m_pfunOnUpdated != null)
        {
            m_pfunOnUpdated(ret);
            m_pfunOnUpdated = null;
        }
    }

    // 处理网络数据
    public void Process()
    {
        // 初始化地图数组,取服务器返回的地图数与本地地图上限中较小的那个
        m_szMaps = new MapData[Mathf.Min(m_pobjMapStages.Count,GameClient.Instance.m_n32MapStageNum)];
        // The map array above has min(server count, client limit) slots. With 5 maps from the
        // server and a limit of 3 it has 3 slots, and the loop skips entries 3 and 4.
        m_dictMaps.Clear();
        m_dictStages.Clear();
        StageCount = 0;

        for (int n32Index = 0; n32Index < m_pobjMapStages.Count;n32Index++)
        {
            if (n32Index >= GameClient.Instance.m_n32MapStageNum)
            {
                continue;
            }
            var mapBase = m_pobjMapStages[n32Index];
            // An entry whose MapStageDetails is null ends processing: the array is cut to its
            // first n32Index slots and later entries are ignored. Example: with a limit of 3 and a
            // null entry at index 2, MapArray gets length 2 and holds whatever maps were placed by
            // rank in slots 0 and 1.
            if (mapBase["MapStageDetails"] == null)
            {
                // The server maybe return some unpublished stages, so we check again here.
                MapData[] temp = new MapData[n32Index];
                for (int iIndex = 0; iIndex < n32Index; iIndex++)
                {
                    temp[iIndex] = m_szMaps[iIndex];
                }
                m_szMaps = temp;
                break;
            }
            var map = new MapData(mapBase);
            // Maps are placed by their Rank field, not by list position, so ranks are expected to
            // be zero-based and unique. A rank at or past the array length is logged, and that map
            // is left out of both the array and the ID dictionary.
            int n32MapIndex = int.Parse(mapBase["Rank"].ToString());
            if (n32MapIndex >= m_szMaps.Length)
            {
                DebugLog.LogError("MapUI rank out of range");
                continue;
            }
            m_szMaps[n32MapIndex] = map;
            // Dictionary.Add throws on a repeated MapStageId or stage ID, which stops Process part
            // way with the lookups half filled.
            m_dictMaps.Add(mapBase["MapStageId"].ToString(), map);

            for (int n32StageIndex = 0; n32StageIndex < map.StageCount; n32StageIndex ++)
            {
                m_dictStages.Add(map.Get(n32StageIndex).ID, map.Get(n32StageIndex));
                // Maze stages are indexed for lookup but not counted in StageCount.
                if (!map.Get(n32StageIndex).isMaze)
                {
                    StageCount ++;
                }
            }
        }
        DebugLog.Log("Map count: " + MapArray.Length + " stage count: " + m_dictStages.Count);   
    }
    
    //地图数据类
    public class MapData
    {
        /// <summary>
        /// Sum of LevelCount over this map's stages, computed once in the constructor.
        /// </summary>
        private int m_n32StarMax;
        private StageData [] m_szStages;
        private JsonData m_pobjData;
        /// <summary>
        /// Ranks of the boss and maze stages, or -1 when the map has none. If several stages share
        /// a type, the last one read wins.
        /// </summary>
        private int m_n32BossStage = -1;
        private int m_n32MazeStage = -1;

        public MapData(JsonData data)
        {
            m_pobjData = data;
            m_szStages = new StageData[m_pobjData["MapStageDetails"].Count];
            JsonData items = m_pobjData["MapStageDetails"];
            for (int n32Index = 0; n32Index < items.Count; n32Index ++)
            {
                JsonData item = items[n32Index];
                StageData stage = new StageData(item);
                // Stages are slotted by their own Rank, so ranks must fall in 0 to count-1; an
                // out-of-range rank throws. Example: three details with ranks 0, 1 and 2 fill the
                // array, and level counts of 3, 3 and 0 give StarMax 6.
                m_szStages[stage.Rank] = stage;
                if (stage.isBoss)
                {
                    m_n32BossStage = stage.Rank;
                }
                if (stage.isMaze)
                {
                    m_n32MazeStage = stage.Rank;
                }
                
                m_n32StarMax += stage.LevelCount;
            }
        }

        public StageData Get(int index)
        {
            // An index at or past the end gives null instead of throwing.
            if (m_szStages == null || index >= m_szStages.Length)
            {
                return null;
            }
            return m_szStages[index];
        }

        public StageData LastStage
        {
            get
            {
                if (m_szStages == null || m_szStages.Length == 0)
                {
                    return null;
                }
                // This is the stage in the highest rank slot, not necessarily the last stage in
                // the server's list.
                return m_szStages[m_szStages.Length - 1];
            }
        }

		public string ID
        {
            get{ return m_pobjData["MapStageId"].ToString(); }
        }

		public string Name
        {
            get{ return m_pobjData["Name"].ToString(); }
        }

        public int Rank
		{
          get
			{ 
				return int.Parse(m_pobjData["Rank"].ToString());
			}
		}

        //通关奖励
        public int Reward
        {
            get{ return int.Parse(m_pobjData["EverydayReward"].ToString()); }
        }

        // 简单页的星星奖励
        public int RewardEasy
        {
            get
            {
                return int.Parse(m_pobjData["EverydayReward"].ToString());
            }
        }

        // 困难页的星星奖励
        public int RewardHard
        {
            get
            {
                return int.Parse(m_pobjData["EverydayReward"].ToString());
            }
        }

        //迷宫层数
        public int MazeFloor
        {
            get{ return int.Parse(m_pobjData["MazeCount"].ToString()); }
        }

        public int NeedStar
        {
            get{ return int.Parse(m_pobjData["NeedStar"].ToString()); }
        }

        public string Prev
		{
			get{ return m_pobjData["Prev"].ToString(); }
		}

        public string Next
		{
			get{ return m_pobjData["Next"].ToString(); }
		}

        public int StageCount
		{
            get{ return m_szStages.Length; }
		}

        public string HideChip
		{
			get{ return m_pobjData["HideChip"].ToString(); }
		}
		
        public StageData BossStage
		{
            // Null when the map has no boss stage or the recorded rank lies outside the array.
            get{ return m_n32BossStage >= 0 && m_n32BossStage < m_szStages.Length ? m_szStages[m_n32BossStage] : null; }
		}

        public StageData MazeStage
		{
            get{ return m_n32MazeStage >= 0 && m_n32MazeStage < m_szStages.Length ? m_szStages[m_n32MazeStage] : null; }
		}

        public int StarMax
		{
			get{ return m_n32StarMax; }
		}
    }

    // 关卡数据类   
    public class StageData
    {
        private Level[] m_szLevels;
        private JsonData m_pobjData;
        
        public StageData(JsonData data)
        {
            m_pobjData = data;
            // A stage whose Levels entry is null keeps no levels: LevelCount is 0, hasLevel is
            // false and GetLevel returns null.
            if (data["Levels"] == null)
            {
                return;
            }
            m_szLevels = new Level[data["Levels"].Count];
            for (int iLevelIndex = 0; iLevelIndex < m_szLevels.Length; iLevelIndex ++)
            {
                JsonData levelData = data["Levels"][iLevelIndex];
                // Server level numbers are one-based and become zero-based slots, so Level "1"
                // goes to slot 0 and GetLevel(0) returns it. A level number outside 1 to count
                // throws.
                int n32Level = int.Parse(levelData["Level"].ToString()) - 1;
                m_szLevels[n32Level] = new Level(levelData);
            }
        }
        
        public Level GetLevel(int n32Index)
        {
            if (m_szLevels == null || n32Index >= m_szLevels.Length)
            {
                return null;
            }
            return m_szLevels[n32Index];
        }
        
        public string ID
        {
            get{ return m_pobjData["MapStageDetailId"].ToString(); }
        }
        
        public string Name
        {
            get{ return m_pobjData["Name"].ToString(); }
        }

        public string MapID
        {
            get{ return m_pobjData["MapStageId"].ToString(); }
        }

        public int Rank
		{
			get{ return int.Parse(m_pobjData["Rank"].ToString()); }
		}
		
		public int Type
		{
			get{ return int.Parse(m_pobjData["Type"].ToString()); }
		}
		
		public bool isMaze
		{
			// Each of these flags compares Type against a StageItem.Type value, and Type re-parses
			// the string on every read.
			get{ return Type == (int)StageItem.Type.Maze; }
		}

        public bool isCoopMaze
        {
            get { return Type == (int)StageItem.Type.CoopMaze; }
        }
		
		public bool isTrunk
		{
			// Boss stages also count as trunk stages.
			get{ return Type == (int)StageItem.Type.Trunk || isBoss; }
		}
		
		public bool isBoss
		{
			get{ return Type == (int)StageItem.Type.Boss; }
		}
		
		public bool isBranch
		{
			get{ return Type == (int)StageItem.Type.Branch; }
		}

        public string Icon
        {
            get{ return m_pobjData["Icon"].ToString(); }
        }
		
        public string Fighter
        {
            get{ return m_pobjData["FightName"].ToString(); }
        }

        public string FighterFace
        {
            get{ return m_pobjData["FightImg"].ToString(); }
        }

        public int X
        {
            get{ return int.Parse(m_pobjData["X"].ToString()); }
        }

        public int Y
        {
            get{ return int.Parse(m_pobjData["Y"].ToString()); }
        }

        public string Prev
        {
            get{ return m_pobjData["Prev"].ToString(); }
        }

        public string Next
        {
            get{ return m_pobjData["Next"].ToString(); }
        }

        public string NextBranch
        {
            get{ return m_pobjData["NextBranch"].ToString(); }
        }

        public int LevelCount
        {
            get{ return m_szLevels == null ? 0 : m_szLevels.Length; }
        }
        
        public bool hasLevel
        {
            get{ return LevelCount != 0; }
        }

        public JsonData DialoguePrev
        {
            get{ return m_pobjData["Dialogue"]; }
        }

        public JsonData DialoguePost
        {
            get{ return m_pobjData["DialogueAfter"]; }
        }
    }
	
    //关卡内容数据类
    public class Level
	{
        private JsonData m_pobjData;
		
		public Level(JsonData data)
		{
			m_pobjData = data;
		}
		
        public string StageID
        {
            get{ return m_pobjData["MapStageDetailId"].ToString(); }
        }

        public int ID
		{
            get{ return int.Parse(m_pobjData["Level"].ToString()); }
		}

        public int HeroLevel
        {
            get{ return int.Parse(m_pobjData["HeroLevel"].ToString()); }
        }

        public string CardList
        {
            get{ return m_pobjData["CardList"].ToString(); }
        }

        public string RuneList
        {
            get{ return m_pobjData["RuneList"].ToString(); }
        }

        public string AchievementID
        {
            get{ return m_pobjData["AchievementId"].ToString(); }
        }

        public string AchievementText
        {
            get{ return m_pobjData["AchievementText"].ToString(); }
        }

        public int Energy
        {
            get{ return int.Parse(m_pobjData["EnergyExpend"].ToString()); }
        }

        public int EnergyExplore
        {
            get{ return int.Parse(m_pobjData["EnergyExplore"].ToString()); }
        }

        public string BonusWin
        {
            get{ return m_pobjData["BonusWin"].ToString(); }
        }

        public string BonusLose
        {
            get{ return m_pobjData["BonusLose"].ToString(); }
        }

        public string AddedBonus
        {
            get{ return m_pobjData["AddedBonus"].ToString(); }
        }
        
        public string FirstBonusWin
        {
            get{ return m_pobjData["FirstBonusWin"].ToString(); }
        }

		public bool FirstBlood
		{
			// True whenever FirstBonusWin is a non-empty string.
			get{ return !string.IsNullOrEmpty(FirstBonusWin); }
		}

        public string BonusExplore
        {
            get { return m_pobjData["BonusExplore"].ToString(); }
        }
		
		public string BonusChip
		{
            // Always "0" here rather than read from the data, unlike Level in the hard catalogue.
            get{ return "0"; }
		}

        public string Hint
        {
            get { return m_pobjData["Hint"].ToString(); }
        }
    }
}
