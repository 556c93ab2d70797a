/*
 * RuneData wraps one rune JSON object and reads each field on access; int.Parse makes a missing or
 * non-numeric field throw. RuneDataBase is a singleton that fills from local storage at
 * construction when a non-empty array is stored, or from the server through Refresh. Refresh also
 * saves non-empty results, and InitRuneDatas rebuilds an array and an id-keyed dictionary. Lookups
 * cover id, name, raw JSON by numeric id, and a filtered list sorted by star, property and id.
 * Skill names come from SkillDataBase, so Condition shows "????" until skills are loaded.
 */
using LitJson;
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

public class RuneData
{
    /// <summary>
    /// Matches the highest level GetSkill maps, since levels 0 to 4 select LockSkill1 to
    /// LockSkill5.
    /// </summary>
    public static int MaxLevel = 4;
    private JsonData m_pobjData;
    /// <summary>
    /// Parsed once in the constructor; null when "ExpArray" is missing or empty.
    /// </summary>
    private int[] m_zn32ExpArray;
    public static readonly int[]  m_zn32RuneBaseChg = new int[] {10,12,20,30,40};//英灵强化表

    public RuneData(JsonData data)
    {
        m_pobjData = data;

        if (m_pobjData.Contains("ExpArray") && m_pobjData["ExpArray"].Count > 0)
        {
            m_zn32ExpArray = new int[m_pobjData["ExpArray"].Count];
            for (int i = 0; i < m_pobjData["ExpArray"].Count; ++i)
            {
                m_zn32ExpArray[i] = int.Parse(m_pobjData["ExpArray"][i].ToString());
            }
        }
    }

    public string RuneId
    {
        get
        {
            return m_pobjData["RuneId"].ToString();
        }
    }

    public string RuneName
    {
        get
        {
            return m_pobjData["RuneName"].ToString();
        }
    }

    /// <summary>
    /// Star is read from the "Color" field.
    /// </summary>
    public int Star
    {
        get
        {
            return int.Parse(m_pobjData["Color"].ToString());
        }
    }

    public string Property
    {
        get
        {
            return m_pobjData["Property"].ToString();
        }
    }

    public string LockSkill1
    {
        get
        {
            return m_pobjData["LockSkill1"].ToString();
        }
    }

    public string LockSkill2
    {
        get
        {
            return m_pobjData["LockSkill2"].ToString();
        }
    }

    public string LockSkill3
    {
        get
        {
            return m_pobjData["LockSkill3"].ToString();
        }
    }

    public string LockSkill4
    {
        get
        {
            return m_pobjData["LockSkill4"].ToString();
        }
    }

    public string LockSkill5
    {
        get
        {
            return m_pobjData["LockSkill5"].ToString();
        }
    }

    public SkillData GetSkill(int level)
    {
        string skillID = string.Empty;
        // Any level outside 0 to 4 leaves the id empty, and GetSkillData returns null for an empty
        // id.
        if (level == 0)
        {
            skillID = LockSkill1;
        }
        else if (level == 1)
        {
            skillID = LockSkill2;
        }
        else if (level == 2)
        {
            skillID = LockSkill3;
        }
        else if (level == 3)
        {
            skillID = LockSkill4;
        }
        else if (level == 4)
        {
            skillID = LockSkill5;
        }
        return SkillDataBase.Instance.GetSkillData(skillID);
    }

    public int SkillTimes
    {
        get
        {
            return int.Parse(m_pobjData["SkillTimes"].ToString());
        }
    }

    public string Condition(int level)
    {
        // The template is passed through the UI string table as a lookup key. Its $0, $1 and $2
        // slots are filled in order with the condition, the skill name and SkillTimes.
        string strFormat = "$0时,发动$1(每局最多发动$2次)" ;
        string[] contents = new string[3];
        contents[0] = m_pobjData["Condition"].ToString();
        SkillData skill = GetSkill(level);
        contents[1] = skill == null ? "????" : skill.Name;
        contents[2] = SkillTimes.ToString();
        return Common.FillString(LanguageSystem.Instance.IDTable.GetUIString(strFormat), contents);
    }

    public int Price
    {
        get
        {
            return int.Parse(m_pobjData["Price"].ToString());
        }
    }

    public int BaseExp
    {
        get
        {
            return int.Parse(m_pobjData["BaseExp"].ToString());
        }
    }

    public string Fragment
    {
        get
        {
            return m_pobjData["Fragment"].ToString();
        }
    }

    //英灵等级表
    public int[] ExpArray
    {
        get
        {
            return m_zn32ExpArray;
        }
    }

    public class ComparerByStar : IComparer<RuneData>
    {
        public int Compare(RuneData x, RuneData y)
        {
            // Sorts by star, then Property, then RuneId, all of which must be integer strings.
            // E.g. star 3 against star 2 adds 100000 and outweighs the other terms, provided
            // property and id differences stay small enough not to cross the 1000 and 100000
            // weights.
            int value = x.Star - y.Star;
            int valueProperty = int.Parse(x.Property) - int.Parse(y.Property);
            int valueID = int.Parse(x.RuneId) - int.Parse(y.RuneId);
            return value * 100000 + valueProperty * 1000 + valueID;
        }
    }
}

public class RuneDataBase : Singleton<RuneDataBase>
{
    private bool m_bLoaded = false;
    private JsonData m_szRuneDatas;
    private const string m_cstrRuneDatasKey = "AllRunes";

    private RuneData[] m_RuneInfos;
    /// <summary>
    /// Filled by InitRuneDatas; a duplicate RuneId makes Add throw.
    /// </summary>
    private Dictionary<string, RuneData> m_dictRuneInfos = new Dictionary<string, RuneData>();

    /// <summary>
    /// Callbacks from every Refresh made before a reply are all invoked by the first reply, then
    /// cleared.
    /// </summary>
    private Action<GameServer.Response> m_pfunOnUpdated;

    public RuneDataBase()
    {
        // A stored copy counts only if it is a non-empty array; otherwise the database stays
        // unloaded until Refresh.
        if (DataBaseStorage.HasKey(m_cstrRuneDatasKey))
        {
            string buf = DataBaseStorage.GetString(m_cstrRuneDatasKey);
            m_szRuneDatas = JsonMapper.ToObject(buf);
            if (m_szRuneDatas.IsArray && m_szRuneDatas.Count > 0)
            {
                m_bLoaded = true;
                InitRuneDatas();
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

    public JsonData GetAllRunes()
    {
        return m_szRuneDatas;
    }

    public RuneData GetRuneForID(string runeID)
    {
        if (runeID == null)
            return null;

        if (m_dictRuneInfos.ContainsKey(runeID))
        {
            return m_dictRuneInfos[runeID];
        }
        return null;
    }

    public RuneData GetRuneForName(string runeName)
    {
        // Linear scan that returns the first match in dictionary enumeration order.
        foreach (RuneData data in m_dictRuneInfos.Values)
        {
            if (data.RuneName.Equals(runeName))
                return data;
        }
        return null;
    }

    public JsonData GetRuneDataForID(int runeID)
    {
        if (!m_bLoaded)
            return null;
        for (int i = 0; i < m_szRuneDatas.Count; ++i)
        {
            // The cast requires RuneId to be a JSON string; the match compares it with the
            // number's decimal text.
            string jsonRuneID = (string)m_szRuneDatas[i]["RuneId"];
            if (string.Equals(jsonRuneID, runeID.ToString()))
                return m_szRuneDatas[i];
        }
        DebugLog.Log("not find rune, id: " + runeID.ToString());
        return null;
    }

    public void Refresh(Action <GameServer.Response> callback)
    {
        m_pfunOnUpdated += callback;
        NetSGetAllRunes();
    }

    private void NetSGetAllRunes()
    {
        // IsLoaded reads false while the request is outstanding.
        m_bLoaded = false;
        m_szRuneDatas = null;

        GameServer.Instance.Request("rune.php?do=GetAllRune", null, NetRGetAllRunes);
    }

    private void NetRGetAllRunes(GameServer.Response ret)
    {
        // On failure IsLoaded stays false, but m_dictRuneInfos keeps the previous entries, so
        // GetRuneForID still answers.
        if (ret.Success)
        {
            m_bLoaded = true;
            m_szRuneDatas = ret.Data["Runes"];
            InitRuneDatas();
            DebugLog.Log("Runes: " + m_szRuneDatas.Count);
            if (m_szRuneDatas.IsArray && m_szRuneDatas.Count > 0)
            {
                DataBaseStorage.SetString(m_cstrRuneDatasKey, m_szRuneDatas.ToJson());
            }
        }

        if (m_pfunOnUpdated != null)
        {
            m_pfunOnUpdated(ret);
            m_pfunOnUpdated = null;
        }
    }

    private void InitRuneDatas()
    {
        // Both structures are rebuilt from scratch from m_szRuneDatas.
        m_RuneInfos = new RuneData[m_szRuneDatas.Count];
        m_dictRuneInfos.Clear();
        for (int i = 0; i < m_RuneInfos.Length; ++i)
        {
            m_RuneInfos[i] = new RuneData(m_szRuneDatas[i]);
            m_dictRuneInfos.Add(m_RuneInfos[i].RuneId, m_RuneInfos[i]);
        }
    }

    public RuneData[] GetRunes(RuneMask mask)
    {
        var list = new SortList<RuneData>(new RuneData.ComparerByStar());
        foreach (string id in this.m_dictRuneInfos.Keys)
        {
            var data = this.m_dictRuneInfos[id];
            // Each rune gets at most one property bit and one star bit; an unrecognised property
            // or star adds no bit.
            RuneMask runeMask = (RuneMask)0;
            switch (data.Property)
            {
                case "1":
                    runeMask |= RuneMask.Property_1;
                    break;
                case "2":
                    runeMask |= RuneMask.Property_2;
                    break;
                case "3":
                    runeMask |= RuneMask.Property_3;
                    break;
                case "4":
                    runeMask |= RuneMask.Property_4;
                    break;
            }

            switch (data.Star)
            {
                case 1:
                    runeMask |= RuneMask.Star_1;
                    break;
                case 2:
                    runeMask |= RuneMask.Star_2;
                    break;
                case 3:
                    runeMask |= RuneMask.Star_3;
                    break;
                case 4:
                    runeMask |= RuneMask.Star_4;
                    break;
                case 5:
                    runeMask |= RuneMask.Star_5;
                    break;
            }

            // A rune passes when all its bits are in the filter. E.g. Property_2|Star_3|Star_4
            // accepts property 2 with star 4, but not property 1. A rune with mask 0 always
            // passes.
            if ((mask & runeMask) == runeMask)
            {
                list.Add(data);
            }
        }

        RuneData[] v = new RuneData[list.Count];
        list.CopyTo(v, 0);
        return v;
    }

    public static string GetRuneRaceStringId(string race)
    {
        switch (race)
        {
            case "1":
                return LanguageSystem.Instance.IDTable.GetUIString("地");
            case "2":
                return LanguageSystem.Instance.IDTable.GetUIString("水");
            case "3":
                return LanguageSystem.Instance.IDTable.GetUIString("风");
            case "4":
                return LanguageSystem.Instance.IDTable.GetUIString("火");
            default:
                return string.Empty;
        }
    }
}
