/*
 * SkillData wraps one skill JSON object and reads each field on access. Integer fields use
 * int.Parse, so a missing or non-numeric field throws, while DescNew and DescExtra return empty
 * when absent. SkillDataBase is a singleton that loads a stored non-empty array at construction.
 * Refresh fetches the array through RequestNoFilter, saves non-empty results and rebuilds the id
 * dictionary. Callbacks collected before the reply fire once with it.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class SkillData
{
    private JsonData m_pobjData;

    public SkillData(JsonData data)
    {
        m_pobjData = data;
    }

    public string SkillId
    {
        get
        {
            return m_pobjData["SkillId"].ToString();
        }
    }

    public string Name
    {
        get
        {
            return m_pobjData["Name"].ToString();
        }
    }

    public int Type
    {
        get
        {
            return int.Parse(m_pobjData["Type"].ToString());
        }
    }

    public int LanchType
    {
        get
        {
            return int.Parse(m_pobjData["LanchType"].ToString());
        }
    }

    public int LanchCondition
    {
        get
        {
            return int.Parse(m_pobjData["LanchCondition"].ToString());
        }
    }

    public int LanchConditionValue
    {
        get
        {
            return int.Parse(m_pobjData["LanchConditionValue"].ToString());
        }
    }

    public int AffectType
    {
        get
        {
            return int.Parse(m_pobjData["AffectType"].ToString());
        }
    }

    public int AffectValue
    {
        get
        {
            return int.Parse(m_pobjData["AffectValue"].ToString());
        }
    }

    public int AffectValue2
    {
        get
        {
            return int.Parse(m_pobjData["AffectValue2"].ToString());
        }
    }

    /*
     * 0：一般技能
     * 1：英灵技能
     * 2：非英灵随机技能
     */
    public int SkillCategory
    {
        get
        {
            return int.Parse(m_pobjData["SkillCategory"].ToString());
        }
    }

    public string Desc
    {
        get
        {
            return m_pobjData["Desc"].ToString();
        }
    }

    public string DescNew
    {
        get
        {
            return m_pobjData.Contains("DESCRIBE_NEW") ? m_pobjData["DESCRIBE_NEW"].ToString() : string.Empty;
        }
    }

    public string DescExtra
    {
        get
        {
            return m_pobjData.Contains("DESCRIBE_EXTRA") ? m_pobjData["DESCRIBE_EXTRA"].ToString() : string.Empty;
        }
    }

    public int RacePacketRoll
    {
        get
        {
            return int.Parse(m_pobjData["RacePacketRoll"].ToString());
        }
    }
}

public class SkillDataBase : Singleton<SkillDataBase>
{
    /// <summary>
    /// Local storage key for the cached skill array.
    /// </summary>
    private const string m_cstrSkillDatasKey = "\\AllSkills";
    private bool m_bLoaded = false;
    private JsonData m_szSkillDatas;
    private Dictionary<string, SkillData> m_dictSkillDatas = new Dictionary<string, SkillData>();

    private Action<GameServer.Response> m_pfunOnUpdated;
    public SkillDataBase()
    {
        // A stored copy counts only if it is a non-empty array; otherwise IsLoaded stays false
        // until Refresh.
        if (DataBaseStorage.HasKey(m_cstrSkillDatasKey))
        {
            string buf = DataBaseStorage.GetString(m_cstrSkillDatasKey);
            m_szSkillDatas = JsonMapper.ToObject(buf);
            if (m_szSkillDatas.IsArray && m_szSkillDatas.Count > 0)
            {
                m_bLoaded = true;
                InitSkillDatas();
            }
        }
    }

    public bool IsLoaded
    {
        get
        {
            return m_bLoaded;
        }
    }

    public void Refresh(Action <GameServer.Response> callback)
    {
        // Callbacks accumulate, and the first reply invokes all of them.
        m_pfunOnUpdated += callback;
        NetSGetAllSkill();
    }

    private void NetSGetAllSkill()
    {
        // IsLoaded reads false while the request is outstanding.
        m_bLoaded = false;
        m_szSkillDatas = null;

        GameServer.Instance.RequestNoFilter("card.php?do=GetAllSkill", null, NetRGetAllSkill);
    }

    private void NetRGetAllSkill(GameServer.Response ret)
    {
        // On failure the previous dictionary is kept, so GetSkillData still returns old entries
        // while IsLoaded is false.
        if (ret.Success)
        {
            m_bLoaded = true;
            m_szSkillDatas = ret.Data["Skills"];
            InitSkillDatas();
            DebugLog.Log("Skills:" + m_szSkillDatas.Count);
            if (m_szSkillDatas.IsArray && m_szSkillDatas.Count > 0)
            {
                DataBaseStorage.SetString(m_cstrSkillDatasKey, m_szSkillDatas.ToJson());
            }
        }

        if (m_pfunOnUpdated != null)
        {
            m_pfunOnUpdated(ret);
            m_pfunOnUpdated = null;
        }
    }

    private void InitSkillDatas()
    {
        // Add throws if two skills share a SkillId.
        m_dictSkillDatas.Clear();
        for (int i = 0; i < m_szSkillDatas.Count; ++i)
        {
            SkillData data = new SkillData(m_szSkillDatas[i]);
            m_dictSkillDatas.Add(data.SkillId, data);
        }
    }

    public SkillData GetSkillData(string id)
    {
        // A null or empty id returns null, as GetSkill passes for levels outside 0 to 4.
        if (m_dictSkillDatas != null && !string.IsNullOrEmpty(id) && m_dictSkillDatas.ContainsKey(id))
        {
            return m_dictSkillDatas[id];
        }
        return null;
    }
}
