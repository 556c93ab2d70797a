using System.Collections.Generic;
using LitJson;

/// <summary>
/// The player's record of one stage: stars won (0 = unlocked but not won yet) and whether an
/// enemy counter-attack is waiting on it.
/// </summary>
public class UserStage
{
    public UserStage(string stageID, string mapID, int star, bool counter)
    {
        ID = stageID;
        MapID = mapID;
        Star = star;
        hasCounter = counter;
    }

    public string ID { get; private set; }
    public string MapID { get; private set; }
    public int Star { get; set; }
    public bool hasCounter { get; set; }
}

/// <summary>
/// The player's record of one map: unlocked or not, whether its hidden chip is taken (isFinish),
/// its open status, and, from its stages, the stars won and any waiting counter-attack.
/// </summary>
public class UserMap
{
    private readonly UserStages m_pobjStages;
    private readonly JsonData m_pobjData;

    public UserMap(UserStages stages, JsonData data)
    {
        m_pobjStages = stages;
        m_pobjData = data;
    }

    public string ID { get { return m_pobjData["MapStageId"].ToString(); } }
    public bool isActive { get { return m_pobjData["Status"].ToString() != "0"; } }
    public bool isFinish { get { return m_pobjData.Contains("Finish") && m_pobjData["Finish"].ToString() == "1"; } }
    public int OpenStatus { get { return m_pobjData.Contains("OpenStatus") ? int.Parse(m_pobjData["OpenStatus"].ToString()) : 0; } }

    public int Star
    {
        get
        {
            int star = 0;
            foreach (UserStage stage in m_pobjStages.StagesOfMap(ID))
                star += stage.Star;
            return star;
        }
    }

    public bool hasCounter
    {
        get
        {
            foreach (UserStage stage in m_pobjStages.StagesOfMap(ID))
                if (stage.hasCounter) return true;
            return false;
        }
    }
}

/// <summary>
/// The player's progress on the maps of one mode (mapstage.php / mapstagehard.php
/// ?do=GetUserMapStages): data.Maps[] {MapStageId, Status, Finish, OpenStatus} and data.Stages[]
/// {MapStageDetailId, MapStageId, Star, Counter}. A stage is playable when it has a record or
/// when the stage before it has been won.
/// </summary>
public class UserStages
{
    private Dictionary<string, UserStage> m_dictStages = new Dictionary<string, UserStage>();
    private Dictionary<string, UserMap> m_dictMaps = new Dictionary<string, UserMap>();

    /// <summary>The player's latest stage: the last one in the reply, or the last one won since.</summary>
    public string stageID { get; private set; }

    public UserStages(JsonData data)
    {
        if (data.Contains("Maps"))
        {
            for (int i = 0; i < data["Maps"].Count; i++)
            {
                UserMap map = new UserMap(this, data["Maps"][i]);
                m_dictMaps[map.ID] = map;
            }
        }
        if (data.Contains("Stages"))
        {
            for (int i = 0; i < data["Stages"].Count; i++)
            {
                JsonData s = data["Stages"][i];
                string id = s["MapStageDetailId"].ToString();
                stageID = id;
                m_dictStages[id] = new UserStage(id, s["MapStageId"].ToString(), int.Parse(s["Star"].ToString()),
                    s.Contains("Counter") && s["Counter"].ToString() == "1");
            }
        }
    }

    public UserStage GetStage(string stageID)
    {
        UserStage stage;
        if (stageID != null && m_dictStages.TryGetValue(stageID, out stage))
            return stage;
        return null;
    }

    public UserMap GetMap(string mapID)
    {
        UserMap map;
        if (mapID != null && m_dictMaps.TryGetValue(mapID, out map))
            return map;
        return null;
    }

    /// <summary>Records the first win of a stage (one star).</summary>
    public UserStage CreateStage(string stageID)
    {
        MapDataBase.StageData data = Singleton<MapDataBase>.Instance.GetStageData(stageID);
        UserStage stage = new UserStage(stageID, data == null ? string.Empty : data.MapID, 1, false);
        m_dictStages[stageID] = stage;
        this.stageID = stageID;
        return stage;
    }

    public bool IsStageActive(string stageID)
    {
        return IsActive(stageID, Singleton<MapDataBase>.Instance.GetStageData(stageID));
    }

    public bool IsHardStageActive(string stageID)
    {
        return IsActive(stageID, Singleton<MapDataBaseHard>.Instance.GetStageData(stageID));
    }

    private bool IsActive(string stageID, MapDataBase.StageData data)
    {
        return GetStage(stageID) != null || (data != null && PrevWon(data.Prev));
    }

    private bool PrevWon(string prevID)
    {
        UserStage prev = GetStage(prevID);
        return prev != null && prev.Star > 0;
    }

    public IEnumerable<UserStage> StagesOfMap(string mapID)
    {
        foreach (UserStage stage in m_dictStages.Values)
            if (stage.MapID == mapID) yield return stage;
    }
}
